/*
 * Holds a live collection of toolbars and records the current one from requests arriving through
 * the event aggregator. A ToolBarRequestEven request, delivered on the UI thread, stores the
 * toolbar as current before republishing it as ToolBarSelectedEvent, so handlers of that event
 * read the new CurrentToolBar.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using GALRENIA.Modules.PageManager.Core;
using System;

namespace GALRENIA.Modules.PageManager
{
    public class ToolBarManager : IToolBarManager, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private readonly IEventAggregator m_eventAggregator;
        /// <summary>
        /// Set once here and never reassigned, so anything bound to ToolBars stays attached to the
        /// same collection.
        /// </summary>
        private ObservableCollection<IToolBar> m_toolBars = new ObservableCollection<IToolBar>();
        public ToolBarManager(IEventAggregator eventAggregator)
        {
            m_eventAggregator = eventAggregator;
            m_eventAggregator.GetEvent<ToolBarRequestEven>().Subscribe(OnToolBarSelected, ThreadOption.UIThread);
        }
        #region IToolBarManager Members
        public ObservableCollection<IToolBar> ToolBars
        {
            get
            {
                return m_toolBars;
            }
        }
        private IToolBar m_currentToolBar;
        public  IToolBar CurrentToolBar
        {
            get { return m_currentToolBar; }
        }
        /// <summary>
        /// Although the parameter is named pageId, it is matched against each toolbar's ID; returns
        /// the first case-sensitive match, or null when none exists.
        /// </summary>
        public IToolBar GetToolBar(string pageId)
        {
            return m_toolBars.Where(toolBar => toolBar.ID == pageId).FirstOrDefault();
        }
        #endregion
        #region Private members
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        private void OnToolBarSelected(IToolBar toolBar)
        {
            m_currentToolBar = toolBar;
            m_eventAggregator.GetEvent<ToolBarSelectedEvent>().Publish(toolBar);
        }
        #endregion
    }
}
