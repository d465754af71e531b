/*
 * Sets up the change-key pane and titles it "Change Key". It hides the switch between hardware and
 * software key stores and the number and version pickers for the old and new reference keys. It
 * then moves the old-key and new-key group boxes and their software key store controls into the
 * freed space. CommandName and ProductName return fixed strings, and LastActivationTime is a plain
 * property that nothing here sets.
 */
using System;
using AvalonDock;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Interaction logic for NTAG424DNA_ChangeKey.xaml
    /// </summary>
    public partial class NTAG424DNA_ChangeKey : DocumentContent, INtagi2cCommand, INtagProductName
    {
        private readonly IUnityContainer m_container;

        public NTAG424DNA_ChangeKey(IUnityContainer container)
        {
            InitializeComponent();
            m_container = container;
            Title       = "Change Key";

            lblHWSWkeystore.  Visibility        = System.Windows.Visibility.Hidden;
            keystoreSlider.   Visibility        = System.Windows.Visibility.Hidden;

            // Both the old-key and new-key groups lose their reference key number and version
            // controls, so only their software key store selectors stay visible.
            lblOldRefKeyNo.   Visibility        = System.Windows.Visibility.Hidden;
            lblOldRefKeyVer.  Visibility        = System.Windows.Visibility.Hidden;
            lblNewRefKeyNo.   Visibility        = System.Windows.Visibility.Hidden;
            lblNewRefKeyVer.  Visibility        = System.Windows.Visibility.Hidden;
            cboOldRefKeyNo.   Visibility        = System.Windows.Visibility.Hidden;
            cboOldRefKeyVer.  Visibility        = System.Windows.Visibility.Hidden;
            cboNewRefKeyNo.   Visibility        = System.Windows.Visibility.Hidden;
            cboNewRefKeyVer.  Visibility        = System.Windows.Visibility.Hidden;

            // The two groups are placed side by side at fixed left offsets of 119 and 362, both 4
            // units from the top.
            groupBoxOldkey.Margin               = new System.Windows.Thickness(119, 4, 0, 0);
            groupBoxNewkey.Margin               = new System.Windows.Thickness(362, 4, 0, 0);

            // The old and new groups get the same label and control margins, so their software key
            // store selectors line up with each other.
            lblOldRefKeySW.Margin               = new System.Windows.Thickness(2,9, 0, 0);
            _KeyStoreCtrlOld.Margin             = new System.Windows.Thickness(6, 30, 0, 0);

            lblNewRefKeySW.Margin               = new System.Windows.Thickness(2, 9, 0, 0);
            _KeyStoreCtrlNew.Margin             = new System.Windows.Thickness(6, 30, 0, 0);

        }
        public string CommandName
        {
            get { return "Change Key"; }
        }

        public DateTime LastActivationTime { get; set; }

        public string ProductName
        {
            get { return "NTAG424DNA"; }
        }
    }
}
