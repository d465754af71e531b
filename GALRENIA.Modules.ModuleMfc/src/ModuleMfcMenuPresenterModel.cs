using System;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;

using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Modules.ModuleMfc.Core;

namespace GALRENIA.Modules.ModuleMfc
{
    /// <summary>
    /// Menu presenter of the "Classic" page; constructing it wires the view to the menu model and
    /// registers the menu with the menu manager.
    /// </summary>
    public class ModuleMfcMenuPresenterModel : IModuleMfcMenuPresenterModel, IMenu
    {
        public ModuleMfcMenuPresenterModel(IUnityContainer container, IEventAggregator eventAggregator, IModuleMfcMenuView view, IMenuManager menuManager, IMfcMenuModel mfcMenuModel)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_mfcMenuModel = mfcMenuModel;

            m_view = view;
            // The view gets this presenter as its model before the menu is listed.
            m_view.Model = this;
            m_menuManager = menuManager;
            m_menuManager.Menus.Add(this);
        }

        /// <summary>
        /// What the menu view binds to.
        /// </summary>
        public IMfcMenuModel MfcMenuModel
        {
            get { return m_mfcMenuModel; }
        }

        public string ID
        {
            get { return "Classic"; }
        }

        public Object View
        {
            get { return m_view; }
        }

        public string Product
        {
            get { return "MIFARE"; }
        }

        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IModuleMfcMenuView m_view;
        private readonly IMenuManager m_menuManager;
        private readonly IMfcMenuModel m_mfcMenuModel;
    }
}
