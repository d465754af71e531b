using System.Collections.Generic;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.PageManager
{
    /// <summary>
    /// The page, menu and toolbar manager modules: each registers its manager as a container
    /// singleton, so the manager stays alive for its weak subscription and every module adds to
    /// the same list, and shows the view of each selected item in one shell region.
    /// </summary>
    public abstract class ManagerModule<TManager, TManagerImpl, TSelectedEvent, TItem> : IModule
        where TManagerImpl : TManager
        where TSelectedEvent : CompositePresentationEvent<TItem>, new()
    {
        private readonly IUnityContainer m_container;
        private readonly IRegionManager m_regionManager;
        private readonly IEventAggregator m_eventAggregator;
        private readonly string m_regionName;
        private readonly List<object> m_addedViews = new List<object>();
        private IRegion m_region;

        protected ManagerModule(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator, string regionName)
        {
            m_container = container;
            m_regionManager = regionManager;
            m_eventAggregator = eventAggregator;
            m_regionName = regionName;
        }

        public void Initialize()
        {
            m_container.RegisterType<TManager, TManagerImpl>(new ContainerControlledLifetimeManager());
            m_container.Resolve<TManager>();

            m_region = m_regionManager.Regions[m_regionName];
            // Held strongly: nothing else keeps this module alive.
            m_eventAggregator.GetEvent<TSelectedEvent>().Subscribe(OnSelected, ThreadOption.UIThread, true);
        }

        protected abstract object ViewOf(TItem item);

        /// <summary>
        /// Each view is added to the region once, then activated whenever its item is selected.
        /// </summary>
        private void OnSelected(TItem item)
        {
            object view = ViewOf(item);
            if (!m_addedViews.Contains(view))
            {
                m_region.Add(view);
                m_addedViews.Add(view);
            }
            m_region.Activate(view);
        }
    }
}
