/*
 * Registers the NTAG menu with the menu manager under the ID and product "NTAG", and hands itself
 * to its view. The view's setter binds the markup to Ntagi2cMenuModel. The constructor does all
 * the work in a fixed order: the view gets its model first, then the menu is added to
 * m_menuManager.Menus. The view therefore already has its data context when the manager receives
 * the menu.
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public class ModuleNtagi2cMenuPresenterModel : IModuleNtagi2cMenuPresenterModel, IMenu
    {
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IModuleNtagi2cMenuView m_view;
        private readonly IMenuManager m_menuManager;

        private readonly INtagi2cMenuModel m_Ntagi2cMenuModel;

        public ModuleNtagi2cMenuPresenterModel(IUnityContainer container, IEventAggregator eventAggregator, IModuleNtagi2cMenuView view, IMenuManager menuManager, INtagi2cMenuModel Ntagi2cMenuModel)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_Ntagi2cMenuModel = Ntagi2cMenuModel;

            m_view = view;
            // The view's setter casts the value to ModuleNtagi2cPresenterModel, so this concrete
            // type must be the one passed.
            m_view.Model = this;

            m_menuManager = menuManager;
            m_menuManager.Menus.Add(this);

        }


        public INtagi2cMenuModel Ntagi2cMenuModel
        {
            get { return m_Ntagi2cMenuModel; }
        }

        #region IMenu implementation

        public string ID
        {
            get { return "NTAG"; }
        }

        public object View
        {
            get { return m_view; }
        }

        


        public string Product
        {
            get { return "NTAG"; }
        }

        #endregion
    }
}
