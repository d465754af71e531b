using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleMfc.Core;
using GALRENIA.Modules.ModuleMfp;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleMfc
{
    /// <summary>
    /// Presenter for the "Classic" page: the command tree, and one model per tree entry, keyed by
    /// the entry's name, which the page view sets as the DataContext of the document it opens.
    /// </summary>
    public class ModuleMfcPresenterModel : IModuleMfcPresenterModel, IPage, IMfcCommandTreeViewModel
    {
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;
        private readonly IModuleMfcView m_view;
        private readonly IPageManager m_pageManager;
        private readonly IMfcCommandTreeViewModel m_treeViewModel;

        /// <summary>
        /// Keys are the container registration names, which are also the tree entries and the
        /// documents' CommandName.
        /// </summary>
        private readonly Dictionary<string, BaseModel> m_mfcModels = new Dictionary<string, BaseModel>();

        public ModuleMfcPresenterModel(IUnityContainer container, IEventAggregator eventAggregator, IModuleMfcView view, IPageManager pageManager, IMfcCommandTreeViewModel treeViewModel)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_view = view;
            m_treeViewModel = treeViewModel;

            m_pageManager = pageManager;
            m_pageManager.Pages.Add(this);

            m_mfcModels.Add("Data Processing", m_container.Resolve<ISL1Model>("Data Processing") as BaseModel);
            m_mfcModels.Add("Originality Check ( MFC1C14_x )", m_container.Resolve<IVerifySignatureModel>("Originality Check ( MFC1C14_x )") as BaseModel);

            m_view.Model = this;
        }

        /// <summary>
        /// The model of a tree entry, or null for an entry without one.
        /// </summary>
        public BaseModel GetModel(string commandName)
        {
            BaseModel model;
            return m_mfcModels.TryGetValue(commandName, out model) ? model : null;
        }

        #region IPage Members

        /// <summary>
        /// The Plus module's data page (SL1) tells the Classic page by this ID.
        /// </summary>
        public String ID
        {
            get { return "Classic"; }
        }

        public Single Position
        {
            get { return 25; }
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

        #region IMfcCommandTreeViewModel Members

        public IMfcCommandTreeViewModel TreeViewModel
        {
            get { return m_treeViewModel; }
        }

        public ReadOnlyCollection<MfcCommandViewModel> FirstCommand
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
