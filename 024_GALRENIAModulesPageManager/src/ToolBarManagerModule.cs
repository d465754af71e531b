using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.PageManager
{
    /// <summary>
    /// Registers the toolbar manager and shows the selected toolbar in the shell's
    /// "ToolBarRegion".
    /// </summary>
    [Module(ModuleName = "ToolBarManagerModule")]
    public class ToolBarManagerModule : IModule
    {
        private readonly IUnityContainer m_container;
        private readonly IRegionManager m_regionManager;
        private readonly IEventAggregator m_eventAggregator;
        private RegionView m_toolBarRegion;

        public ToolBarManagerModule(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            m_container = container;
            m_regionManager = regionManager;
            m_eventAggregator = eventAggregator;
        }

        public void Initialize()
        {
            m_container.RegisterType<IToolBarManager, ToolBarManager>(new ContainerControlledLifetimeManager());
            m_container.Resolve<IToolBarManager>();

            m_toolBarRegion = new RegionView(m_regionManager, "ToolBarRegion");
            m_eventAggregator.GetEvent<ToolBarSelectedEvent>().Subscribe(OnToolBarSelected, ThreadOption.UIThread, true);
        }

        private void OnToolBarSelected(IToolBar toolBar)
        {
            m_toolBarRegion.Show(toolBar.View);
        }
    }
}
