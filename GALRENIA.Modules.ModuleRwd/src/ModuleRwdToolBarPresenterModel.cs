/*
 * Links a toolbar view to the toolbar manager. The constructor sets itself as the view's Model and
 * then adds itself to the manager's ToolBars collection, so building an instance is enough to
 * register it. ID, View and Product then expose fixed strings and the same view object the
 * constructor received.
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.PageManager.Core;
using IToolBar = GALRENIA.Modules.PageManager.Core.IToolBar;

namespace GALRENIA.Modules.ModuleRwd
{
    public class ModuleRwdToolBarPresenterModel : IModuleRwdToolBarPresenterModel, IToolBar
    {
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IModuleRwdToolBarView m_view;
        private readonly IToolBarManager m_toolBarManager;

        public ModuleRwdToolBarPresenterModel(IUnityContainer container, IEventAggregator eventAggregator, IModuleRwdToolBarView view, IToolBarManager toolBarManager)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_view = view;
            m_view.Model = this;
            m_toolBarManager = toolBarManager;
            // This adds another entry on each construction, with no duplicate check, so a second
            // instance would be a second toolbar.
            m_toolBarManager.ToolBars.Add(this);
        }

        public string ID
        {
            get { return "Readers"; }
        }

        public object View
        {
            get { return m_view; }
        }

        public string Product
        {
            get { return "MIFARE, PCSC"; }
        }
    }
}
