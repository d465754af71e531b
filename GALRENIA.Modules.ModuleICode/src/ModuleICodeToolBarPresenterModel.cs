/*
 * Wires the ICODE toolbar together. The constructor stores the injected services, makes itself the
 * view's model and adds itself to the toolbar manager's ToolBars list, so the manager reaches the
 * view only through this object. Its model is exposed read-only.
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleICode.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Toolbar of the "ICODE" page, shown by the toolbar manager through the View property; its
    /// view binds to ICodeToolBarModel.
    /// </summary>
    public class ModuleICodeToolBarPresenterModel : IModuleICodeToolBarPresenterModel, IToolBar
    {
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IModuleICodeToolBarView m_view;
        private readonly IToolBarManager m_toolBarManager;
        private readonly IICodeToolBarModel m_ICodeToolBarModel;

        public ModuleICodeToolBarPresenterModel(IUnityContainer container, IEventAggregator eventAggregator, IModuleICodeToolBarView view, IToolBarManager toolBarManager, IICodeToolBarModel ICodeToolBarModel)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_ICodeToolBarModel = ICodeToolBarModel;
            m_view = view;
            // The view is given its model before the toolbar is registered.
            m_view.Model = this;
            m_toolBarManager = toolBarManager;
            // Each construction adds another entry to the shared list, and nothing in this class
            // removes it.
            m_toolBarManager.ToolBars.Add(this);
        }

        public IICodeToolBarModel ICodeToolBarModel
        {
            get { return m_ICodeToolBarModel; }
        }

        #region IToolBar

        /// <summary>
        /// ID and Product return the same fixed "ICODE" string, so both match the page of that
        /// name.
        /// </summary>
        public string ID
        {
            get { return "ICODE"; }
        }

        public object View
        {
            get { return m_view; }
        }

        public string Product
        {
            get { return "ICODE"; }
        }

        #endregion
    }
}
