using System.Windows;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleSam.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Presents the SAM toolbar to the page manager and relays changes on the toolbar model to it;
    /// it registers itself with the toolbar manager on construction.
    /// </summary>
    public class ModuleSamToolBarPresenterModel : IModuleSamToolBarPresenterModel, IToolBar
    {
        #region fields

        /// <summary>
        /// DI Container dieses Moduls.
        /// Wird bei Modulinitialisierung von außen als erster Konstruktorparameter benötigt und dann
        /// ohne Veränderungen weitergereicht.
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// EventAggregator. Früher zum Empfangen und Senden, wird nachrangig benutzt.
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// View für die XAML Anzeige.
        /// Wird bei Modulinitialisierung von außen als zweiter Konstruktorparameter 
        /// benötigt.
        /// </summary>
        private readonly IModuleSamToolBarView m_view;

        /// <summary>
        /// ToolBarManager Schnittstelle aus df Module PageManager
        /// </summary>
        private readonly IToolBarManager m_toolBarManager;

        /// <summary>
        /// ToolBar Model für die ToolBar
        /// </summary>
        private readonly ISamToolBarModel m_SamToolBarModel;

        /// <summary>
        /// Kept in a field so the property handlers stay attached for the lifetime of this
        /// presenter.
        /// </summary>
        private PropertyObserver<SamToolBarModel> m_observer;

        #endregion

        /// <summary>
        /// Standard ctor des Inter Module Manager.
        /// </summary>
        /// <param name="view"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="container"></param>
        /// <param name="toolBarManager"></param>
        /// <param name="samToolBarModel"></param>
        public ModuleSamToolBarPresenterModel(IUnityContainer container,
                                              IEventAggregator eventAggregator,
                                              IModuleSamToolBarView view,
                                              IToolBarManager toolBarManager,
                                              ISamToolBarModel samToolBarModel)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_view = view;
            // The view receives this presenter as its model before the toolbar is handed to the
            // manager, so the view is already wired when the manager sees it.
            m_view.Model = this;
            m_toolBarManager = toolBarManager;
            // Registration happens inside the constructor, so every constructed instance adds one
            // more entry to the manager's toolbar list.
            m_toolBarManager.ToolBars.Add(this);
            // The observer below casts this to the concrete SamToolBarModel, so any other
            // ISamToolBarModel implementation throws InvalidCastException here.
            m_SamToolBarModel = samToolBarModel;
            //uebernimmt alle eigenschaften die Geändert und im Fenster verwendet werden
            m_observer = new PropertyObserver<SamToolBarModel> ((SamToolBarModel)m_SamToolBarModel)
                .RegisterHandler(n => n.SelectedLogicalChannel, LogicalChannelChanged)
                .RegisterHandler(n => n.AV1ModeChecked, AVModeChanged)
                .RegisterHandler(n => n.AV2ModeChecked, AVModeChanged);
        }

        #region Implementation of IModuleSamToolBarPresenterModel

        public ISamToolBarModel SamToolBarModel
        {
            get { return m_SamToolBarModel; }
        }

        #endregion

        #region Implementation of IToolBar

        /// <summary>
        /// Titel von PageManager Modul besorgt.
        /// </summary>
        public string ID
        {
            // Fixed identifier under which the page manager lists this toolbar.
            get { return "SAM"; }
        }

        public object View
        {
            get { return m_view; }
        }

        /// <summary>
        /// Titel von PageManager Modul besorgt.
        /// </summary>
        public string Product
        {
            get { return "MIFARE"; }
        }

        #endregion

        #region event handling

        /// <summary>
        /// The argument is ignored; the change is always applied to the injected model.
        /// </summary>
        private void LogicalChannelChanged(SamToolBarModel toolBarModel)
        {
            ((SamToolBarModel)m_SamToolBarModel).ChangeLogicalChannel();
        }

        /// <summary>
        /// Both AV1ModeChecked and AV2ModeChecked lead here, so toggling between them may call
        /// ChangeAVMode once for each flag.
        /// </summary>
        private void AVModeChanged(SamToolBarModel toolBarModel)
        {
            ((SamToolBarModel)m_SamToolBarModel).ChangeAVMode();
        }

        #endregion
    }
}
