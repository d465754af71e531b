/*
 * Defines the Keys & KeySet document pane, which links a data grid, two key store views and a
 * key-settings editor to a view model taken from DataContext. When a KeysAndKeySettingModel
 * becomes the DataContext, its key store change event copies names and values into the existing
 * old-key store items by position. The grid selection is passed to the view model as a list of
 * security data entries. The key-settings value is kept in step both ways: four checkboxes build
 * the combo box value, and a chosen or typed combo value sets the checkboxes back.
 */
using AvalonDock;
using Microsoft.Practices.Unity;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.Navigator;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    public partial class KeysAndKeySettings : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Hooks up the grid selection handler and a DataContext watcher before replacing the
        /// pane's content with a text block built from the title.
        /// </summary>
        public KeysAndKeySettings(IUnityContainer container)
        {
            this.InitializeComponent();

            m_container = container;

            this.Title = "Keys & KeySet ";
            _DataGrid.SelectionChanged += DataGrid_SelectionChanged;
            // Watches DataContext through its property descriptor. Each time it changes to a
            // KeysAndKeySettingModel, another KeyStoreChanged handler is attached to that model.
            // Any other value is ignored.
            var prop = TypeDescriptor.GetProperties(this)["DataContext"];
            prop.AddValueChanged(this, (sender, e) =>
            {
                var vm = DataContext as KeysAndKeySettingModel;
                if (vm == null) return;

                vm.KeyStoreChanged += (sender2, e2) =>
                {
                    // Only KeyStoreSWModel entries take part, both from the old-key control's
                    // items and from the event's new container.
                    var old = _KeyStoreCtrlOld.Items.OfType<KeyStoreSWModel>().ToList();
                    var neww = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();

                    // Items are paired by index, so lists of different lengths cannot be matched
                    // and the old list is left untouched; for example, 3 old items and 4 new ones
                    // means no update at all.
                    if (neww.Count != old.Count) return;

                    for (var i = 0; i < neww.Count; i++)
                    {
                        // The existing old-store objects are updated in place rather than
                        // replaced, and each of the four properties is assigned only when it
                        // differs from the new value.
                        if (!old[i].KeyNrAndName.Equals(neww[i].KeyNrAndName))
                            old[i].KeyNrAndName = neww[i].KeyNrAndName;

                        if (old[i].Va != neww[i].Va)
                            old[i].Va = neww[i].Va;

                        if (old[i].Vb != neww[i].Vb)
                            old[i].Vb = neww[i].Vb;

                        if (old[i].Vc != neww[i].Vc)
                            old[i].Vc = neww[i].Vc;
                    }
                };
            });

            this.Content = null;
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }

        #region Etc.

        public string CommandName
        {
            get { return "Keys & KeySet "; }
        }

        public DateTime LastActivationTime
        {
            get;
            set;
        }

        public string ProductName
        {
            get { return "DES EV2"; }
        }

        #endregion Etc.

        #region Cross Referencing Key StoreCtrls update event handler methods

        /// <summary>
        /// Copies the grid's current selection to the view model, dropping selected rows that are
        /// not DESFireSecurityData. It does nothing if the sender is not a DataGrid or if
        /// DataContext does not implement IKeysAndKeySettingModel.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dg = sender as DataGrid;
            if (dg == null) return;

            var vm = DataContext as IKeysAndKeySettingModel;
            if (vm == null) return;

            vm.SelectedDesSecurityData = dg.SelectedItems.OfType<DESFireSecurityData>().ToList();
        }

        #endregion Cross Referencing Key StoreCtrls update event handler methods

        #region Internal Methods

        #region Overrides

        /// <summary>
        /// Once the template is applied, hides the reference key number, version and
        /// hardware/software store choices on both the old and new side, so only the software key
        /// stores remain shown.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Hide SL control from the view
            lblOldRefKeyNo.Visibility = Visibility.Collapsed;
            cboOldRefKeyNo.Visibility = Visibility.Collapsed;
            lblOldRefKeyVer.Visibility = Visibility.Collapsed;
            cboOldRefKeyVer.Visibility = Visibility.Collapsed;
            rdbtnOldHWKeyStore.Visibility = Visibility.Collapsed;
            rdbtnOldSWKeyStore.Visibility = Visibility.Collapsed;

            //hide sl uicontrol inside UI
            lblNewRefKeyNo.Visibility = Visibility.Collapsed;
            cboNewRefKeyNo.Visibility = Visibility.Collapsed;
            lblNewRefKeyVer.Visibility = Visibility.Collapsed;
            cboNewRefKeyVer.Visibility = Visibility.Collapsed;
            rdbtnNewHWKeyStore.Visibility = Visibility.Collapsed;
            rdbtnNewSWKeyStore.Visibility = Visibility.Collapsed;

            //adjust ui view
            lblOldRefKeySW.Margin = new Thickness(2, 28, 0, 0);
            lblNewRefKeySW.Margin = new Thickness(2, 28, 0, 0);
            _KeyStoreCtrlOld.Margin = new Thickness(6, 51, 0, 0);
            _KeyStoreCtrlNew.Margin = new Thickness(6, 51, 0, 0);
        }

        #endregion Overrides

        #region For Changing Collection view of Datagrid

        /// <summary>
        /// Relabels the first two grid columns for KeySet entries and then selects the first row.
        /// Each header gets a new template holding one text block. The unchecked handler below does
        /// the same with Key labels, so both need the grid to have at least two columns.
        /// </summary>
        private void checkBox12_Checked(object sender, RoutedEventArgs e)
        {
            var templateNo = new DataTemplate();
            templateNo.VisualTree = new FrameworkElementFactory(typeof(TextBlock));
            templateNo.VisualTree.SetValue(TextBlock.TextProperty, "KeySet No.");
            _DataGrid.Columns[0].HeaderTemplate = templateNo;

            var templateVer = new DataTemplate();
            templateVer.VisualTree = new FrameworkElementFactory(typeof(TextBlock));
            templateVer.VisualTree.SetValue(TextBlock.TextProperty, "KeySet Ver");
            _DataGrid.Columns[1].HeaderTemplate = templateVer;

            _DataGrid.SelectedIndex = 0;
        }

        private void checkBox12_Unchecked(object sender, RoutedEventArgs e)
        {
            var templateNo = new DataTemplate();
            templateNo.VisualTree = new FrameworkElementFactory(typeof(TextBlock));
            templateNo.VisualTree.SetValue(TextBlock.TextProperty, "Key No.");
            _DataGrid.Columns[0].HeaderTemplate = templateNo;

            var templateVer = new DataTemplate();
            templateVer.VisualTree = new FrameworkElementFactory(typeof(TextBlock));
            templateVer.VisualTree.SetValue(TextBlock.TextProperty, "Key Ver");
            _DataGrid.Columns[1].HeaderTemplate = templateVer;

            _DataGrid.SelectedIndex = 0;
        }

        #endregion For Changing Collection view of Datagrid

        #region Key Settings

        private void DesEV2_keySettingsCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            updateComboBoxDisplayValue();
        }

        private void DesEV2_keySettingsCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            updateComboBoxDisplayValue();
        }

        /// <summary>
        /// Packs the four checkboxes into one value, one bit each, and selects its formatted string
        /// in the combo box, adding the string first if it is not listed yet.
        /// </summary>
        public void updateComboBoxDisplayValue()
        {
            try
            {
                // IsChecked.Value throws if a checkbox is in its null (indeterminate) state; the
                // catch below then logs the error, and the combo box is left as it was.
                var configChg = (cbConfigChange.IsChecked.Value) ? (byte)1 : (byte)0;
                var createDeleteWOAuth = (cbCreateDelWithoutKey.IsChecked.Value) ? (byte)1 : (byte)0;
                var freeDirAccessWOAuth = (cbDirAccessWithoutKey.IsChecked.Value) ? (byte)1 : (byte)0;
                var changeMK = (cbMKeyChange.IsChecked.Value) ? (byte)1 : (byte)0;

                // cbMKeyChange is bit 0, cbDirAccessWithoutKey bit 1, cbCreateDelWithoutKey bit 2
                // and cbConfigChange bit 3. For example, cbMKeyChange plus cbConfigChange gives 1
                // + 8 = 9, so the result always lies between 0 and 15.
                var ks = (int)changeMK + ((int)freeDirAccessWOAuth << 1) + ((int)createDeleteWOAuth << 2) + ((int)configChg << 3);
                var byteVal = Convert.ToByte(ks);
                if (!cmbKeySettings.Items.Contains(HexStringConverter.ByteToString(byteVal, MaskType.M8BL)))
                {
                    cmbKeySettings.Items.Add(HexStringConverter.ByteToString(byteVal, MaskType.M8BL));
                    cmbKeySettings.SelectedItem = HexStringConverter.ByteToString(byteVal, MaskType.M8BL);
                }
                else
                {
                    cmbKeySettings.SelectedIndex = cmbKeySettings.Items.IndexOf(HexStringConverter.ByteToString(byteVal, MaskType.M8BL));
                }
            }
            catch (Exception ex)
            {
                GALRENIA.Log.SingletonLogger.Instance.Error("\nException Message : " + ex.Message);
                GALRENIA.Log.SingletonLogger.Instance.Debug("\nException Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads the key-settings bytes from the selected item, or else from the combo's text box
        /// when its text is exactly four characters long. Anything else, including shorter typed
        /// text, returns with no change.
        /// </summary>
        private void DesEV2_cmbKeySettings_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                byte[] keySettings;
                if (cmbKeySettings.SelectedValue != null)
                    keySettings = HexStringConverter.StringToByteArray(cmbKeySettings.SelectedValue.ToString(), MaskType.M8BL);
                else if (cmbKeySettings.m_textBox != null && cmbKeySettings.m_textBox.Text.Length == 4)
                    keySettings = HexStringConverter.StringToByteArray(cmbKeySettings.m_textBox.Text.ToString(), MaskType.M8BL);
                else
                    return;

                // Accepts only a non-empty result whose first byte is at most 15, the range the
                // four checkboxes can express; a value such as 16 goes to the else branch.
                if (keySettings.Count() >= 1 &&
                    keySettings[0] >= 0 && keySettings[0] <= 15)
                {
                    cmbKeySettings.ClearValue(Control.BorderBrushProperty);

                    // A valid value that was typed rather than picked is added to the items list.
                    if (!cmbKeySettings.Items.Contains(HexStringConverter.ByteToString(keySettings[0], MaskType.M8BL)))
                    {
                        cmbKeySettings.Items.Add(HexStringConverter.ByteToString(keySettings[0], MaskType.M8BL));
                    }
                    LabelKeySettingsRange.Visibility = Visibility.Hidden;

                    ExpanderKeySettings.IsExpanded = true;

                    // Sets each checkbox from its bit, the reverse of updateComboBoxDisplayValue;
                    // for example, 9 checks cbMKeyChange and cbConfigChange and clears the other
                    // two.
                    if ((keySettings[0] & 0x01) == 0x00) cbMKeyChange.IsChecked = false; else cbMKeyChange.IsChecked = true;
                    if ((keySettings[0] & 0x02) == 0x00) cbDirAccessWithoutKey.IsChecked = false; else cbDirAccessWithoutKey.IsChecked = true;
                    if ((keySettings[0] & 0x04) == 0x00) cbCreateDelWithoutKey.IsChecked = false; else cbCreateDelWithoutKey.IsChecked = true;
                    if ((keySettings[0] & 0x08) == 0x00) cbConfigChange.IsChecked = false; else cbConfigChange.IsChecked = true;
                }
                else
                {
                    // Out-of-range input gets a red border, collapses the checkbox expander and
                    // shows the range label, while the checkboxes keep their previous state.
                    cmbKeySettings.BorderBrush = Brushes.Red;
                    ExpanderKeySettings.IsExpanded = false;
                    LabelKeySettingsRange.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                // Any exception raised while parsing or updating the controls is logged, the
                // message as an error and the stack trace at debug level, and is not rethrown.
                GALRENIA.Log.SingletonLogger.Instance.Error("\nException Message : " + ex.Message);
                GALRENIA.Log.SingletonLogger.Instance.Debug("\nException StackTrace : " + ex.StackTrace);
            }
        }

        #endregion Key Settings

        #endregion Internal Methods
    }
}
