/*
 * Registers the MIFARE "Plus" page's toolbar with the toolbar manager and hands its view the
 * toolbar model to bind to.
 */
using GALRENIA.Modules.ModuleMfp.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Toolbar of the "Plus" page, shown by the page manager through the View property.
    /// </summary>
    public class ModuleMfpToolBarPresenterModel : IModuleMfpToolBarPresenterModel, IToolBar
    {
        private readonly IModuleMfpToolBarView m_view;
        private readonly IMfpToolBarModel m_mfpToolBarModel;

        public ModuleMfpToolBarPresenterModel(IModuleMfpToolBarView view, IToolBarManager toolBarManager, IMfpToolBarModel mfpToolBarModel)
        {
            // Must be set before the view gets its model: ModuleMfpToolBarView casts the presenter
            // and takes MfpToolBarModel as its DataContext at that moment, so a later assignment
            // would leave the DataContext null.
            m_mfpToolBarModel = mfpToolBarModel;
            m_view = view;
            m_view.Model = this;
            toolBarManager.ToolBars.Add(this);
        }

        public IMfpToolBarModel MfpToolBarModel
        {
            get { return m_mfpToolBarModel; }
        }

        public string ID
        {
            get { return "Plus"; }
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
