/*
 * Shows the page manager's pages to the navigator view in four filtered groups, and passes on the
 * menus and toolbars unchanged. Clicks in the view arrive as view events and leave as
 * PageRequestEvent, MenuRequestEvent or ToolBarRequestEven. When a PageSelectedEvent arrives, it
 * sets the view's selected item and is passed on as AppKeyStoreSelectedEvent. The page groups are
 * rebuilt on each read, so a change to the page list is announced as a change to every property.
 */
using System;
using System.Linq;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using System.Collections.ObjectModel;
using System.ComponentModel;
using GALRENIA.Modules.PageManager.Core;


namespace GALRENIA.Modules.Navigator
{
    public class NavigatorPresentationModel : INavigatorPresentationModel, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public NavigatorPresentationModel(INavigatorView view, IPageManager pageManager, IMenuManager menuManager, IToolBarManager toolBarManager, IEventAggregator eventAggregator)
        {
            m_view = view;
            m_pageManger = pageManager;
            m_menuManager = menuManager;
            m_toolBarManager = toolBarManager;
            m_eventAggregator = eventAggregator;

            // Each handler only unwraps its event arguments and hands the page, menu or toolbar to
            // a publisher below.
            m_view.ItemChangeRequest += new EventHandler<PageEventArgs>(m_view_ItemChangeRequest);
            m_view.MenuChangeRequest += new EventHandler<MenuEventArgs>(m_view_MenuChangeRequest);
            m_view.ToolBarChangedRequest += new EventHandler<ToolBarEventArgs>(m_view_ToolBarChangedRequest);

            m_view.Model = this;

            // UIThread delivery lets these handlers set view state even when the event is
            // published from another thread.
            m_eventAggregator.GetEvent<PageSelectedEvent>().Subscribe(this.OnPageSelected, ThreadOption.UIThread);
            m_eventAggregator.GetEvent<MenuSelectedEvent>().Subscribe(this.OnMenuSelected, ThreadOption.UIThread);
            m_eventAggregator.GetEvent<ToolBarSelectedEvent>().Subscribe(this.OnToolBarSelected, ThreadOption.UIThread);

            // The card modules add their pages after the navigator starts, so the view reads the
            // four page groups again whenever the page list changes.
            m_pageManger.Pages.CollectionChanged += (sender, e) =>
            {
                // An empty property name tells data bindings that every property changed, so all
                // four page groups are read again.
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
            };
        }

        public INavigatorView View
        {
            get { return m_view; }
        }

        public ObservableCollection<IPage> Pages
        {
            get
            {
                // Keeps MIFARE pages but leaves out Key Store and SAM, which show in SpecialPages
                // and PageSam instead. Each read builds a new collection, so edits to it do not
                // reach the page manager.
                var x = from p in m_pageManger.Pages
                        where p.Product == "MIFARE" && p.ID != "Key Store" && p.ID != "SAM"
                        select p;
                return new ObservableCollection<IPage>(x);
            }
        }

        public ObservableCollection<IPage> PagesSet2
        {
            get
            {
                // Keeps every ICODE or NTAG page whatever its ID, so an NTAG page with ID
                // "Readers" shows both here and in PageSam.
                var x = from p in m_pageManger.Pages
                        where p.Product == "ICODE" || p.Product == "NTAG"
                        select p;
                return new ObservableCollection<IPage>(x);
            }
        }

        public ObservableCollection<IPage> PageSam
        {
            get
            {
                // A MIFARE page with ID "SAM" moves here from Pages. A MIFARE page with ID
                // "Protocol" shows in both groups.
                var x = from p in m_pageManger.Pages
                        where p.ID == "Protocol" || p.Product == "NFC Forum" || p.ID == "Readers" || p.ID == "SAM"
                        select p;
                return new ObservableCollection<IPage>(x);
            }
        }

        public ObservableCollection<IPage> SpecialPages
        {
            get
            {
                // Matched by ID alone, so a Key Store page of any product shows here. A page that
                // matches none of the four filters shows in no group.
                var x = from p in m_pageManger.Pages
                        where p.ID == "Key Store"
                        select p;
                return new ObservableCollection<IPage>(x);
            }
        }

        public ObservableCollection<IMenu> Menus
        {
            get { return m_menuManager.Menus; }
        }

        public ObservableCollection<IToolBar> ToolBars
        {
            get { return m_toolBarManager.ToolBars; }
        }

        private void m_view_ItemChangeRequest(object sender, PageEventArgs e)
        {
            this.OnItemChangeRequest(e.Page);
        }

        private void m_view_MenuChangeRequest(object sender, MenuEventArgs e)
        {
            this.OnMenuChangedRequest(e.Menu);
        }

        private void m_view_ToolBarChangedRequest(object sender, ToolBarEventArgs e)
        {
            this.OnToolBarChangedRequest(e.ToolBar);
        }
     
        private void OnPageSelected(IPage page)
        {
            // Every selected page is republished, not only the Key Store page.
            m_view.SelectedItem = page;
            m_eventAggregator.GetEvent<AppKeyStoreSelectedEvent>().Publish(page);
        }

        private void OnMenuSelected(IMenu menu)
        {
        }

        private void OnToolBarSelected(IToolBar toolBar)
        {
        }

        private void OnItemChangeRequest(IPage page)
        {
            m_eventAggregator.GetEvent<PageRequestEvent>().Publish(page);
        }

        private void OnMenuChangedRequest(IMenu menu)
        {
            m_eventAggregator.GetEvent<MenuRequestEvent>().Publish(menu);
        }

        private void OnToolBarChangedRequest(IToolBar toolBar)
        {
            m_eventAggregator.GetEvent<ToolBarRequestEven>().Publish( toolBar );
        }

        /// <summary>
        /// All collaborators are set once in the constructor and never replaced.
        /// </summary>
        readonly INavigatorView m_view;
        readonly IPageManager m_pageManger;
        readonly IMenuManager m_menuManager;
        readonly IToolBarManager m_toolBarManager;
        readonly IEventAggregator m_eventAggregator;
    }
}
