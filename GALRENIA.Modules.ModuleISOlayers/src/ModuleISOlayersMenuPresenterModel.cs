using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.PageManager.Core;
using GALRENIA.Modules.ProfileManager.Core;



namespace GALRENIA.Modules.ModuleISOlayers
{
    /// this model will be our accessing point to triggering
    /// actions within our Module
    public class ModuleISOlayersMenuPresenterModel : IModuleISOlayersMenuPresenterModel, IMenu
    {

        #region Member

        /// <summary>
        /// Stored but never read in the shown code.
        /// </summary>
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IModuleISOlayersMenuView m_view;
        private readonly IMenuManager m_menuManager;
        private readonly IISOlayersMenuModel m_isoLayersMenuModel;

        #endregion

        /// <summary>
        /// constructor
        /// 
        /// </summary>
        /// <param name="container"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="view"></param>
        /// <param name="menuManager"></param>
        /// <param name="isoLayersMenuModel"></param>
        public ModuleISOlayersMenuPresenterModel(IUnityContainer container, IEventAggregator eventAggregator, IModuleISOlayersMenuView view, IMenuManager menuManager, IISOlayersMenuModel isoLayersMenuModel)
        {
            // store parameters
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_isoLayersMenuModel = isoLayersMenuModel;

            // store view and set it's model to this
            m_view = view;
            // The view gets its model before the menu is registered, so the menu manager never
            // receives a view without a model.
            m_view.Model = this;

            // store the menu manager
            m_menuManager = menuManager;

            // register at the menu manager
            m_menuManager.Menus.Add(this);
        }
      
        #region IModuleISOlayersMenuPresenterModel


        public IISOlayersMenuModel ISOlayersMenuModel
        {
            get
            {
                return m_isoLayersMenuModel;
            }

        }

        #endregion

        #region IMenu

        /// <summary>
        /// The menu manager tells menus apart by this ID, so two menus returning "Protocol" would
        /// clash.
        /// </summary>
        public string ID
        {
            get { return "Protocol"; }
        }

        /// <summary>
        /// the view of this menu, used by the MenuManager within MainMenu
        /// </summary>
        public object View
        {
            get { return m_view; }
        }

        /// <summary>
        /// Always empty, so this menu carries no product name.
        /// </summary>
        public string Product
        {
            get { return ""; }
        }

        #endregion
    }
}
