using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.PageManager
{
    /// <summary>
    /// Registers the menu manager and shows the selected menu in the shell's "MenuRegion".
    /// </summary>
    [Module(ModuleName = "MenuManagerModule")]
    public class MenuManagerModule : IModule
    {
        private readonly IUnityContainer m_container;
        private readonly IRegionManager m_regionManager;
        private readonly IEventAggregator m_eventAggregator;
        private RegionView m_menuRegion;

        public MenuManagerModule(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            m_container = container;
            m_regionManager = regionManager;
            m_eventAggregator = eventAggregator;
        }

        public void Initialize()
        {
            m_container.RegisterType<IMenuManager, MenuManager>(new ContainerControlledLifetimeManager());
            m_container.Resolve<IMenuManager>();

            m_menuRegion = new RegionView(m_regionManager, "MenuRegion");
            m_eventAggregator.GetEvent<MenuSelectedEvent>().Subscribe(OnMenuSelected, ThreadOption.UIThread, true);
        }

        private void OnMenuSelected(IMenu menu)
        {
            m_menuRegion.Show(menu.View);
        }
    }
}
