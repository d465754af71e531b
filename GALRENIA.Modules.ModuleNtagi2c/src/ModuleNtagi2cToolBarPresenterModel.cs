/*
 * Creates the NTAG toolbar. The constructor hands itself to the toolbar view, whose setter casts
 * it back and binds to the injected INtagi2cToolBarModel. It then adds itself to the toolbar
 * manager's list. ID and Product are both the constant "NTAG", the same values the menu presenter
 * reports.
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Toolbar of the "NTAG" page, shown by the toolbar manager through the View property; its
    /// view binds to Ntagi2cToolBarModel.
    /// </summary>
    public class ModuleNtagi2cToolBarPresenterModel : IModuleNtagi2cToolBarPresenterModel, IToolBar
    {
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IModuleNtagi2cToolBarView m_view;
        private readonly IToolBarManager m_toolBarManager;
        private readonly INtagi2cToolBarModel m_ntagi2cToolBarModel;

        public ModuleNtagi2cToolBarPresenterModel(IUnityContainer container, IEventAggregator eventAggregator, IModuleNtagi2cToolBarView view, IToolBarManager toolBarManager, INtagi2cToolBarModel ntagi2cToolBarModel)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_ntagi2cToolBarModel = ntagi2cToolBarModel;
            // The view's Model setter casts to ModuleNtagi2cToolBarPresenterModel, so a presenter
            // of any other type would fail that cast.
            m_view = view;
            // The view is given its model before the toolbar is registered.
            m_view.Model = this;
            m_toolBarManager = toolBarManager;
            // Each construction adds one more entry to ToolBars, so building a second presenter
            // would register "NTAG" twice.
            m_toolBarManager.ToolBars.Add(this);
        }

        public INtagi2cToolBarModel Ntagi2cToolBarModel
        {
            get { return m_ntagi2cToolBarModel; }
        }

        #region IToolBar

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
