/*
 * Presents a menu entry backed by an injected view and menu model. On construction it sets the
 * view's Model to itself and adds itself to the menu manager's Menus collection, so each instance
 * registers one more menu; other members only return fixed strings or the injected objects.
 */
using System;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleRwd
{
    public class ModuleRwdMenuPresenterModel : IModuleRwdMenuPresenterModel, IMenu
    {
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IModuleRwdMenuView m_view;
        private readonly IMenuManager m_menuManager;
        private readonly IRwdMenuModel m_rwdMenuModel;

        public ModuleRwdMenuPresenterModel(IUnityContainer container,
                                           IEventAggregator eventAggregator,
                                           IModuleRwdMenuView view,
                                           IMenuManager menuManager,
                                           IRwdMenuModel rwdMenuModel)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_rwdMenuModel = rwdMenuModel;
            m_view = view;
            // Set before registration, so the view already refers to this presenter when the
            // manager receives it.
            m_view.Model = this;
            m_menuManager = menuManager;
            m_menuManager.Menus.Add(this);
        }

        public IRwdMenuModel RwdMenuModel
        {
            get
            {
                return m_rwdMenuModel;
            }
        }


        public String ID
        {
            // Constant, so every registered instance reports the same ID.
            get { return "Readers"; }
        }

        public object View
        {
            // Typed as object, so callers must cast it to reach the view's interface.
            get { return m_view; }
        }

        public String Product
        {
            get
            {
                // Both products are named in one comma-separated string, not a collection.
                return "MIFARE, PCSC";
            }
        }
    }
}
