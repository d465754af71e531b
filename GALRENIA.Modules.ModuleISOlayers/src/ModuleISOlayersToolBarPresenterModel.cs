/*
 * Builds the protocol page's toolbar. The constructor stores the injected toolbar model and gives
 * itself to the view as its model. It then adds itself to the toolbar manager's list. From then on
 * the manager reaches the view through View, and the view reaches its data through
 * ISOlayersToolBarModel.
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleISOlayers
{
    /// <summary>
    /// Toolbar of the "Protocol" page, shown by the toolbar manager through the View property; its
    /// view binds to ISOlayersToolBarModel.
    /// </summary>
    public class ModuleISOlayersToolBarPresenterModel : IModuleISOlayersToolBarPresenterModel, IToolBar
    {
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IModuleISOlayersToolBarView m_view;
        private readonly IToolBarManager m_toolBarManager;
        private readonly IISOlayersToolBarModel m_isoLayersToolBarModel;

        public ModuleISOlayersToolBarPresenterModel(IUnityContainer container, IEventAggregator eventAggregator, IModuleISOlayersToolBarView view, IToolBarManager toolBarManager, IISOlayersToolBarModel isoLayersToolBarModel)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // Assigned before the view receives this presenter, so a view that reads
            // ISOlayersToolBarModel inside its Model setter gets the injected model rather than
            // null.
            m_isoLayersToolBarModel = isoLayersToolBarModel;
            m_view = view;
            // The view is given its model before the toolbar is registered.
            m_view.Model = this;
            m_toolBarManager = toolBarManager;
            m_toolBarManager.ToolBars.Add(this);
        }

        public IISOlayersToolBarModel ISOlayersToolBarModel
        {
            get { return m_isoLayersToolBarModel; }
        }

        #region IToolBar

        public string ID
        {
            get { return "Protocol"; }
        }

        public object View
        {
            get { return m_view; }
        }

        public string Product
        {
            get { return ""; }
        }

        #endregion
    }
}
