/*
 * Keeps a list of menus and tracks which one is current, driven by the event aggregator. A
 * MenuRequestEvent sets the current menu and is then republished as MenuSelectedEvent, so
 * listeners to that event see CurrentMenu already updated. Menus is the live collection, so
 * callers add and remove menus on it directly.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.PageManager
{
    public class MenuManager : IMenuManager, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private readonly IEventAggregator m_eventAggregator;
        private ObservableCollection<IMenu> m_menus = new ObservableCollection<IMenu>();
        public MenuManager(IEventAggregator eventAggregator)
        {
            m_eventAggregator = eventAggregator;
            // With ThreadOption.UIThread, OnMenuSelected runs on the UI thread whichever thread
            // published the request.
            m_eventAggregator.GetEvent<MenuRequestEvent>().Subscribe(OnMenuSelected, ThreadOption.UIThread);
        }
        #region IMenuManager Members
        public ObservableCollection<IMenu> Menus
        {
            get
            {
                return m_menus;
            }
        }
        private IMenu m_currentMenu;
        public IMenu CurrentMenu
        {
            get { return m_currentMenu; }
        }
        public IMenu GetMenu(string menuId)
        {
            // Finds the first menu with an equal ID (case-sensitive), or null if none; with
            // duplicate IDs the earliest wins.
            return m_menus.Where(menu => menu.ID == menuId).FirstOrDefault();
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
        private void OnMenuSelected(IMenu menu)
        {
            m_currentMenu = menu;
            m_eventAggregator.GetEvent<MenuSelectedEvent>().Publish(menu);
        }
        #endregion
    }
}
