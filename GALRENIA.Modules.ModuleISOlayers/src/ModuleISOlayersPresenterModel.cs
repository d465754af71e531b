/*
 * Runs the protocol page. On construction it adds itself to the page manager's pages and resolves
 * three models from the container, storing each under the same name it was registered by. Last, it
 * hands itself to the view as its model. GetModel looks up a model by tree entry name. The tree
 * members forward to the injected tree view model, so one object serves the view as both page and
 * tree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleISOlayers
{
    /// <summary>
    /// Presenter for the "Protocol" page: the command tree and one model per tree entry, keyed by
    /// the entry's name, which is also the name the model is registered under.
    /// </summary>
    public class ModuleISOlayersPresenterModel : IModuleISOlayersPresenterModel, IPage, IISOlayersCommandTreeViewModel
    {
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IModuleISOlayersView m_view;
        private readonly IPageManager m_pageManager;
        private readonly IISOlayersCommandTreeViewModel m_treeViewModel;

        /// <summary>
        /// Filled once in the constructor and never changed afterwards; Add throws on a repeated
        /// key, so each name can appear only once.
        /// </summary>
        private readonly Dictionary<string, BaseModel> m_isoLayersModels = new Dictionary<string, BaseModel>();

        public ModuleISOlayersPresenterModel(IUnityContainer container, IEventAggregator eventAggregator, IModuleISOlayersView view, IPageManager pageManager, IISOlayersCommandTreeViewModel treeViewModel)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_view = view;

            m_pageManager = pageManager;
            m_pageManager.Pages.Add(this);

            // The registration name and the dictionary key are the same literal, so a lookup by
            // tree entry name finds the model resolved under that name.
            m_isoLayersModels.Add("ISO14443A Layer 3", m_container.Resolve<IISO14443AL3Model>("ISO14443A Layer 3") as BaseModel);
            m_isoLayersModels.Add("ISO14443A Layer 4", m_container.Resolve<IISO14443AL4Model>("ISO14443A Layer 4") as BaseModel);
            m_isoLayersModels.Add("ISO15693", m_container.Resolve<IISO15693Model>("ISO15693") as BaseModel);

            m_treeViewModel = treeViewModel;

            // Comes last so that the dictionary and m_treeViewModel are set before the view can
            // read FirstCommand or call GetModel through this object; earlier, FirstCommand would
            // dereference a null tree model.
            m_view.Model = this;
        }

        /// <summary>
        /// The model of a tree entry, or null for an entry without one (the key store).
        /// </summary>
        public BaseModel GetModel(string commandName)
        {
            BaseModel model;
            // When the name is absent, TryGetValue leaves model null, so an unknown name such as
            // the key store returns null instead of throwing.
            m_isoLayersModels.TryGetValue(commandName, out model);
            return model;
        }

        #region IPage Members

        public String ID
        {
            get { return "Protocol"; }
        }

        public Single Position
        {
            get { return 60; }
        }

        public Object View
        {
            get { return m_view; }
        }

        public String Product
        {
            get { return ""; }
        }

        #endregion

        #region IISOlayersCommandTreeViewModel Members

        public ReadOnlyCollection<ISOlayersCommandViewModel> FirstCommand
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
