using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleMfc.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleMfc
{
    /// <summary>
    /// Toolbar of the "Classic" page, shown by the toolbar manager through the View property; its
    /// view binds to MfcToolBarModel.
    /// </summary>
    public class ModuleMfcToolBarPresenterModel : IModuleMfcToolBarPresenterModel, IToolBar
    {
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IModuleMfcToolBarView m_view;
        private readonly IToolBarManager m_toolBarManager;
        private readonly IMfcToolBarModel m_mfcToolBarModel;

        public ModuleMfcToolBarPresenterModel(IUnityContainer container, IEventAggregator eventAggregator, IModuleMfcToolBarView view, IToolBarManager toolBarManager, IMfcToolBarModel mfcToolBarModel)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_mfcToolBarModel = mfcToolBarModel;
            m_view = view;
            // The view is given its model before the toolbar is registered.
            m_view.Model = this;
            m_toolBarManager = toolBarManager;
            m_toolBarManager.ToolBars.Add(this);
        }

        public IMfcToolBarModel MfcToolBarModel
        {
            get { return m_mfcToolBarModel; }
        }

        #region IToolBar

        public string ID
        {
            get { return "Classic"; }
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
