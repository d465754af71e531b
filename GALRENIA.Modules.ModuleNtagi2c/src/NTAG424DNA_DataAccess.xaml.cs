/*
 * Hosts the NTAG424DNA "Data Access" page as a dockable document and keeps its txtStdFile box to
 * hex digits. Typed text with any character outside 0-9, a-f or A-F is rejected before it reaches
 * the box, and space key presses are swallowed. When the box loses focus, an odd-length entry gets
 * a trailing "0", so it always splits into whole bytes. The page gives its command and product
 * names through the two interfaces.
 */
using System;
using System.Windows.Controls;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities;
using System.Windows.Input;
using System.Text.RegularExpressions;
using ActionService;

using System.Linq;

using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;


namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG424DNA_DataAccess.xaml
    /// </summary>
    public partial class NTAG424DNA_DataAccess : DocumentContent, INtagi2cCommand, INtagProductName
    {
        #region Private Members
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Only stored here; other code sets and reads it.
        /// </summary>
        DateTime m_LastActivationTime;
        //! A private member to store input values which are not valid hex characters 
        //! i.e it allows the charecters which are not from [0-9a-fA-F]
        private string mInvalidCharPattern = "[^0-9a-fA-F]";

        #endregion

        #region Constructor
        public NTAG424DNA_DataAccess(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title = "Data Access";
        }

        #endregion
        #region INtagi2cCommand implementation
        public string CommandName
        {
            get
            {
                return "Data Access";
            }
        }

        #endregion
        # region LastActivationTime
        public DateTime LastActivationTime
        {
            get
            {
                return m_LastActivationTime;
            }
            set
            {
                m_LastActivationTime = value;
            }
        }
        #endregion
        # region INtagProductName implementation


        public string ProductName
        {
            get
            {
                return "NTAG424DNA";
            }
        }
        #endregion

        #region Event Handles
        /// <summary>
        /// Example: "ABC" becomes "ABC0", read as bytes AB and C0; even lengths are left as they
        /// are.
        /// </summary>
        private void TextBoxLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (txtStdFile.Text.Length % 2 != 0)
            {
                txtStdFile.Text = txtStdFile.Text.Insert(txtStdFile.Text.Length, "0");
            }
        }

        /// <summary>
        /// Spaces are stopped at key-down so that none can enter the box.
        /// </summary>
        private void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
                e.Handled = true;
        }

        private void TextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            //e.Handled = true to ignore the input if it holds any invalid character.
            if (!ValidateTextInput(e.Text))
                e.Handled = true;         
        }
        /// <summary>
        /// The pattern matches any single non-hex character, so a match means invalid: "1F" passes,
        /// while "1G" fails on "G". Null input is rejected.
        /// </summary>
        private bool ValidateTextInput(string aTextInput)
        {
            if (aTextInput == null)
                return false;

            Match match = Regex.Match(aTextInput, mInvalidCharPattern);
            return (!match.Success);
        }
        #endregion
    }
}
