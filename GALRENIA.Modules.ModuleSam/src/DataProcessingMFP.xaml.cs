using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using AvalonDock;

using Microsoft.Practices.Unity;



namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Interaction logic for DataProcessingMFP.xaml
    /// </summary>
    public partial class DataProcessingMFP : DocumentContent, ISamCommand
    {

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="container">DI-Container.</param>
        public DataProcessingMFP(IUnityContainer container)
        {
            this.InitializeComponent();

            this.m_container = container;

            // The XAML content is replaced by a message block built from the title, so the groups
            // laid out in XAML are not shown.
            this.Content = null;
            this.Content = GALRENIA.Modules.Navigator.NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }

        #endregion Constructor



        #region ISamCommand

        /// <summary>
        /// Gets the name of the command. This name is shown in Navigator.
        /// </summary>
        public string CommandName
        {
            // This text is the command's label in the navigator.
            get
            {
                return "Data Processing MFP";
            }
        }

        public DateTime LastActivationTime { get; set; }

        #endregion ISamCommand



        #region Private

        private readonly IUnityContainer m_container;

        #endregion Private
    }
}
