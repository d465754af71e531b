using AvalonDock;
using Microsoft.Practices.Unity;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.History;
using GALRENIA.Log;
namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// This class is used to handle the Code AES Security Settings Commands and
    /// their execution.
    /// </summary>
    public partial class ICodeAESSecuritySettings : DocumentContent, IICodeCommand
    {
        /// <summary>
        /// Kept from construction.
        /// </summary>
        private readonly IUnityContainer m_container;

        #region Member variables

        
        /// <summary>
        /// Inventory data for the tag; AssignValues does nothing while it is null.
        /// </summary>
        public ICodeInventoryData m_IcodeInvData;

        #endregion

        public ICodeAESSecuritySettings(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            // Matches the text returned by CommandName.
            Title = "ICODE AES Security Settings";
        }

        #region IICodeCommand members
        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public string CommandName
        {
            get { return "ICODE AES Security Settings"; }
        }

        #endregion

        /// <summary>
        /// This method is used to assign the values corresponding to the user memory data.
        /// </summary>
        public void AssignValues()
        {
            // Takes no action whether or not inventory data is set.
            if (m_IcodeInvData != null)
            {
            }
        }
    }
}
