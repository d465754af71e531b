/*
 * Defines a dockable page for value file access on the "DES Light" product. Its constructor hides
 * the diversification-key and keystore controls and then moves the remaining controls up to fill
 * the space. The page reports its fixed command name and product name through the two interfaces
 * it implements.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for ValueFileAccess.xaml
    /// </summary>
    public partial class DESLightValueFileAccess : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        #region FIELDS
        /// <summary>
        /// Stored at construction. Nothing else in this class reads it.
        /// </summary>
        private readonly IUnityContainer m_container = null;
        #endregion

        #region CONSTRUCTORS
        public DESLightValueFileAccess(IUnityContainer container)
        {
            InitializeComponent();

            this.m_container = container;
            // The title matches the CommandName string, including its surrounding spaces.
            this.Title = " Value File Access ";

            #region Visibility *Default*
            //Default

            //Diversification Key                        
            lblRefKeyNo.Visibility = Visibility.Collapsed;
            // All reference and RAM key labels and selectors are collapsed here. This page has no
            // code that shows them again.
            lblRefKeyVersion.Visibility = Visibility.Collapsed;
            lblRamKeyNo.Visibility = Visibility.Collapsed;
            lblRamKeyVersion.Visibility = Visibility.Collapsed;

            cboRefKeyNo.Visibility = Visibility.Collapsed;
            cboRefKeyVersion.Visibility = Visibility.Collapsed;
            cboRamKeyNo.Visibility = Visibility.Collapsed;
            cboRamKeyVersion.Visibility = Visibility.Collapsed;
            keystoreSlider.Visibility = Visibility.Collapsed;

            lblHWKeystore.Visibility = Visibility.Collapsed;
            lblSWKeystore.Visibility = Visibility.Collapsed;
            #endregion

            // These fixed positions move the label, key store control, TMV button, its tooltip and
            // the result box up into the area that the collapsed controls left empty.
            label6.Margin = new Thickness(9, 158, 0, 0);
            this._KeyStoreCtrl.Margin = new Thickness(11, 179, 0, 0);
            this.btnCalculateTMV.Margin = new Thickness(11, 219, 0, 0);
            this.tooltipCalculateTMV.Margin = new Thickness(61, 220, 0, 0);//tooltipCalculateTMV
            this.txtCalculateTMV.Margin = new Thickness(11, 247, 0, 0);

        }

        #endregion

        #region METHODS

        #region IDESFireCommand Properties

        #region CommandName
        public string CommandName
        {
            get { return " Value File Access "; }
        }
        #endregion

        #region LastActivationTime
        /// <summary>
        /// This is not set in this class. It keeps whatever value callers assign.
        /// </summary>
        public DateTime LastActivationTime
        {
            get;
            set;
        }
        #endregion        

        #endregion

        #region IDesfireProductName Members

        public string ProductName
        {
            // The product name groups this page under DES Light, independent of its command name.
            get { return "DES Light"; }
        }

        #endregion
        #endregion
    }
}
