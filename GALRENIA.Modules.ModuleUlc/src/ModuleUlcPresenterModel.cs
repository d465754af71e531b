/*
 * Presents the Ultralight page and pairs each command tree entry with its model. The constructor
 * registers the presenter with the page manager, resolves the three container-wide page models and
 * files them by entry name, then hands itself to the view. ModuleUlcView keeps this presenter as
 * its DataContext and calls GetModel with a chosen entry's name to give a new document its model.
 * The tree members only forward to the injected tree view model, so bindings through the presenter
 * and through that model share one tree and one search state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleUlc.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// Presenter for the "Ultralight" page: the command tree and one model per tree entry, keyed by
    /// the entry's name.
    /// </summary>
    public class ModuleUlcPresenterModel : IModuleUlcPresenterModel, IPage, IUlcCommandTreeViewModel
    {
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IModuleUlcView m_view;
        private readonly IPageManager m_pageManager;
        private readonly IUlcCommandTreeViewModel m_treeViewModel;

        /// <summary>
        /// Filled once in the constructor; the keys must equal the tree entries' names exactly,
        /// trailing space included, as in ModuleUlcView's view table.
        /// </summary>
        private readonly Dictionary<string, BaseModel> m_ulcModels = new Dictionary<string, BaseModel>();

        public ModuleUlcPresenterModel(IUnityContainer container, IEventAggregator eventAggregator, IModuleUlcView view, IPageManager pageManager, IUlcCommandTreeViewModel treeViewModel)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_view = view;

            m_pageManager = pageManager;
            m_pageManager.Pages.Add(this);

            m_ulcModels.Add("Ultralight ", m_container.Resolve<UltralightCModel>());
            m_ulcModels.Add("Ultralight EV1", m_container.Resolve<IUltralightEV1Model>() as BaseModel);
            m_ulcModels.Add("Ultralight NANO", m_container.Resolve<IUltralightNANOModel>() as BaseModel);

            m_treeViewModel = treeViewModel;

            // From here on the view uses this presenter as the DataContext of its tree bindings.
            m_view.Model = this;
        }

        /// <summary>
        /// The model of a tree entry, or null for an entry without one (the root, the key store).
        /// </summary>
        public BaseModel GetModel(string commandName)
        {
            BaseModel model;
            // A missing name leaves model null, so the caller gets null; a null name throws
            // ArgumentNullException.
            m_ulcModels.TryGetValue(commandName, out model);
            return model;
        }

        #region IPage Members

        /// <summary>
        /// "Ultralight": the other pages test the navigator's module name for "ULTRALIGHT".
        /// </summary>
        public String ID
        {
            get { return "Ultralight"; }
        }

        public Single Position
        {
            get { return 10; }
        }

        public Object View
        {
            get { return m_view; }
        }

        public String Product
        {
            get { return "MIFARE"; }
        }

        #endregion

        #region IUlcCommandTreeViewModel Members

        public ReadOnlyCollection<UlcCommandViewModel> FirstCommand
        {
            get { return m_treeViewModel.FirstCommand; }
        }

        public ICommand SearchCommand
        {
            get { return m_treeViewModel.SearchCommand; }
        }

        public String SearchText
        {
            get { return m_treeViewModel.SearchText; }
            set { m_treeViewModel.SearchText = value; }
        }

        #endregion
    }
}
