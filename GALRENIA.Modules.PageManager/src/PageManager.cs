using System.Collections.ObjectModel;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.PageManager
{
    /// <summary>
    /// Holds the pages the modules add and the page last requested by the navigator. Registered
    /// as a container singleton, so IPageManager and PageManager resolve to this one instance.
    /// </summary>
    public class PageManager : IPageManager
    {
        private readonly IEventAggregator m_eventAggregator;
        private ObservableCollection<IPage> m_pages = new ObservableCollection<IPage>();
        private IPage m_currentPage;

        public PageManager(IEventAggregator eventAggregator)
        {
            m_eventAggregator = eventAggregator;
            m_eventAggregator.GetEvent<PageRequestEvent>().Subscribe(OnPageSelected, ThreadOption.UIThread);
        }

        #region IPageManager Members
        public ObservableCollection<IPage> Pages
        {
            get { return m_pages; }
        }

        public IPage CurrentPage
        {
            get { return m_currentPage; }
        }
        #endregion

        private void OnPageSelected(IPage page)
        {
            // Stored before publishing so PageSelectedEvent handlers see the new CurrentPage.
            m_currentPage = page;
            m_eventAggregator.GetEvent<PageSelectedEvent>().Publish(page);
        }
    }
}
