using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleDESFire.Core;
using GALRENIA.Modules.PageManager.Core;
using IToolBar = GALRENIA.Modules.PageManager.Core.IToolBar;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Toolbar of the DESFire page (UID, selected application, authenticated key and the field and
    /// activation commands), shown by the page manager through the View property. The view's
    /// DataContext is the DESFire toolbar model.
    /// </summary>
    public class ModuleDESFireToolBarPresenterModel : IModuleDESFireToolBarPresenterModel, IToolBar
    {
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IModuleDESFireToolBarView m_view;
        private readonly IToolBarManager m_toolBarManager;
        private readonly IDESFireToolBarModel m_desFireToolBarModel;

        public ModuleDESFireToolBarPresenterModel(IUnityContainer container, IEventAggregator eventAggregator, IModuleDESFireToolBarView view,
            IToolBarManager toolBarManager, IDESFireToolBarModel desFireToolBarModel)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_desFireToolBarModel = desFireToolBarModel;
            // The toolbar model is set before the view reads it through Model.
            m_view = view;
            m_view.Model = this;
            m_toolBarManager = toolBarManager;
            m_toolBarManager.ToolBars.Add(this);
        }

        public IDESFireToolBarModel DESFireToolBarModel
        {
            get { return m_desFireToolBarModel; }
        }

        public string ID
        {
            get { return "DESFire"; }
        }

        public object View
        {
            get { return m_view; }
        }

        public string Product
        {
            get { return "MIFARE"; }
        }
    }
}
