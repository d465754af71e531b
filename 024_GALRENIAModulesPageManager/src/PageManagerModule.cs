using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.PageManager
{
    /// <summary>
    /// Registers the page manager and shows the selected page's view in the shell's "PageRegion".
    /// </summary>
    [Module(ModuleName = "PageManagerModule")]
    public class PageManagerModule : IModule
    {
        private readonly IUnityContainer m_container;
        private readonly IRegionManager m_regionManager;
        private readonly IEventAggregator m_eventAggregator;
        private RegionView m_pageRegion;

        public PageManagerModule(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            m_container = container;
            m_regionManager = regionManager;
            m_eventAggregator = eventAggregator;
        }

        public void Initialize()
        {
            // A singleton, so the manager stays alive for its weak subscription and every module
            // adds its page to the same list.
            m_container.RegisterType<IPageManager, PageManager>(new ContainerControlledLifetimeManager());
            m_container.Resolve<IPageManager>();

            m_pageRegion = new RegionView(m_regionManager, "PageRegion");
            // Held strongly: nothing else keeps this module alive.
            m_eventAggregator.GetEvent<PageSelectedEvent>().Subscribe(OnPageSelected, ThreadOption.UIThread, true);
        }

        private void OnPageSelected(IPage page)
        {
            m_pageRegion.Show(page.View);
        }
    }
}
