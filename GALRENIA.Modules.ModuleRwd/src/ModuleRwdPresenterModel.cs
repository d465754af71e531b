using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleRwd
{
    /// <summary>
    /// Presenter for the "Readers" page: the command tree, and one model per tree entry, keyed by
    /// the entry's name, which the page view sets as the DataContext of the document it opens.
    /// </summary>
    public class ModuleRwdPresenterModel : IModuleRwdPresenterModel, IPage, IRwdCommandTreeViewModel
    {
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IModuleRwdView m_view;
        private readonly IPageManager m_pageManager;
        private readonly IRwdCommandTreeViewModel m_treeViewModel;

        /// <summary>
        /// Keys are the tree entries' names, which are also the documents' CommandName. The
        /// "KeyStore" document has no model here: its key list brings its own.
        /// </summary>
        private readonly Dictionary<string, BaseModel> m_rwdModels = new Dictionary<string, BaseModel>();

        public ModuleRwdPresenterModel(IUnityContainer container, IEventAggregator eventAggregator, IModuleRwdView view, IPageManager pageManager, IRwdCommandTreeViewModel treeViewModel)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_view = view;
            m_treeViewModel = treeViewModel;

            m_pageManager = pageManager;
            m_pageManager.Pages.Add(this);

            m_rwdModels.Add("MICORE 1, 2", m_container.Resolve<IMICOREModel>() as BaseModel);
            m_rwdModels.Add("RD701 Register Set (RC632)", m_container.Resolve<IRd701RegisterSetModel>() as BaseModel);
            m_rwdModels.Add("RD710 Register Set (RC523)", m_container.Resolve<IRd710RegisterSetModel>() as BaseModel);
            m_rwdModels.Add("PCSC", m_container.Resolve<IPCSCModel>() as BaseModel);
            m_rwdModels.Add("Show Cards", m_container.Resolve<IShowCardsModel>() as BaseModel);

            m_view.Model = this;
        }

        /// <summary>
        /// The model of a tree entry, or null for an entry without one.
        /// </summary>
        public BaseModel GetModel(string commandName)
        {
            BaseModel model;
            return m_rwdModels.TryGetValue(commandName, out model) ? model : null;
        }

        #region IPage Members

        public String ID
        {
            get { return "Readers"; }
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
            get { return "MIFARE, PCSC"; }
        }

        #endregion

        #region IRwdCommandTreeViewModel Members

        public IRwdCommandTreeViewModel TreeViewModel
        {
            get { return m_treeViewModel; }
        }

        public ReadOnlyCollection<RwdCommandViewModel> FirstCommand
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
