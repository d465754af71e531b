/*
 * Registers the Ultralight toolbar with the toolbar manager and gives its view the toolbar model
 * to bind to. The constructor does both, which is why the module resolves this presenter at start;
 * the presenter itself only carries the view, the model, an ID and a Product.
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleUlc.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// Toolbar of the "Ultralight" page, shown by the toolbar manager through the View property;
    /// its view binds to UlcToolBarModel.
    /// </summary>
    public class ModuleUlcToolBarPresenterModel : IModuleUlcToolBarPresenterModel, IToolBar
    {
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IModuleUlcToolBarView m_view;
        private readonly IToolBarManager m_toolBarManager;
        private readonly IUlcToolBarModel m_ulcToolBarModel;

        public ModuleUlcToolBarPresenterModel(IUnityContainer container, IEventAggregator eventAggregator, IModuleUlcToolBarView view, IToolBarManager toolBarManager, IUlcToolBarModel ulcToolBarModel)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_ulcToolBarModel = ulcToolBarModel;
            m_view = view;
            // The view's Model setter reads UlcToolBarModel from this presenter for its
            // DataContext, so m_ulcToolBarModel has to be assigned before this line.
            m_view.Model = this;
            m_toolBarManager = toolBarManager;
            m_toolBarManager.ToolBars.Add(this);
        }

        public IUlcToolBarModel UlcToolBarModel
        {
            get { return m_ulcToolBarModel; }
        }

        #region IToolBar

        public string ID
        {
            // Same ID and Product as the page presenter.
            get { return "Ultralight"; }
        }

        public object View
        {
            get { return m_view; }
        }

        public string Product
        {
            get { return "MIFARE"; }
        }

        #endregion
    }
}
