/*
 * Dockable DES EV2 pane that keeps a four-bit key-settings value in step between four checkboxes
 * and the editable combo box cmbKeySettings. Ticking or clearing a checkbox rebuilds the value
 * from bits 3..0 and selects its formatted string in the combo, adding it first if absent.
 * Choosing or typing a combo value parses it back, checks that it lies in 0x00–0x0F, and sets each
 * checkbox from its bit. Separately, when the DataContext becomes a
 * CreateDelegatedApplicationModel, key-store changes from that model are copied onto the items of
 * _KeyStoreCtrDAMEnc.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Practices.Unity;
using Microsoft.Win32;
using GALRENIA.Resources;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Log;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using AvalonDock;


namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for CreateDelegatedApplication.xaml
    /// </summary>
    public partial class CreateDelegatedApplication : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Title must be set before the last step, because the XAML content is then replaced by a
        /// text block built from Title.
        /// </summary>
        public CreateDelegatedApplication(IUnityContainer container)
        {
            this.InitializeComponent();

            m_container = container;
            this.Title = "Create Delegated Application";
            // Subscribes when DataContext changes; a DataContext that is not a
            // CreateDelegatedApplicationModel (or null) is skipped.
            var dataContextDescriptor = TypeDescriptor.GetProperties(this)["DataContext"];
            // Each DataContext change that yields a CreateDelegatedApplicationModel attaches one
            // more KeyStoreChanged handler to that model.
            dataContextDescriptor.AddValueChanged(this, (sender, e) =>
            {
                var root = DataContext as CreateDelegatedApplicationModel;
                if (root == null)
                    return;

                // Copies KeyNrAndName, Va, Vb and Vc from the event's KeyStoreSWModel entries onto
                // the KeyStoreSWModel items already in _KeyStoreCtrDAMEnc, pairing them by
                // position.
                root.KeyStoreChanged += (sender2, e2) =>
                {
                    var listOfKeyStoreSw = _KeyStoreCtrDAMEnc.Items.OfType<KeyStoreSWModel>().ToList();
                    var listOfKeyStoreModel = e2.KeyStoreContainer.OfType<KeyStoreSWModel>().ToList();
                    // Pairing by index only holds when both lists have the same length, so on any
                    // count mismatch nothing is copied.
                    if (listOfKeyStoreModel.Count != listOfKeyStoreSw.Count)
                        return;
                    for (int i = 0; i < listOfKeyStoreModel.Count; i++)
                    {
                        // Each property is assigned only when it differs, so unchanged items get
                        // no setter calls.
                        if (!listOfKeyStoreSw[i].KeyNrAndName.Equals(listOfKeyStoreModel[i].KeyNrAndName))
                            listOfKeyStoreSw[i].KeyNrAndName = listOfKeyStoreModel[i].KeyNrAndName;
                        if (listOfKeyStoreSw[i].Va != listOfKeyStoreModel[i].Va)
                            listOfKeyStoreSw[i].Va = listOfKeyStoreModel[i].Va;
                        if (listOfKeyStoreSw[i].Vb != listOfKeyStoreModel[i].Vb)
                            listOfKeyStoreSw[i].Vb = listOfKeyStoreModel[i].Vb;
                        if (listOfKeyStoreSw[i].Vc != listOfKeyStoreModel[i].Vc)
                            listOfKeyStoreSw[i].Vc = listOfKeyStoreModel[i].Vc;


                    }
                };
            });



            this.Content = null;
            // The text block from NavigatorModule replaces whatever InitializeComponent placed in
            // Content.
            this.Content = NavigatorModule.CreateTxtBlockWithMsg(Title);
        }

        public String CommandName
        {
            get
            {
                return "Create Delegated Application";
            }
        }

        public DateTime LastActivationTime { get; set; }

        public string ProductName
        {
            get { return "DES EV2"; }
        }

        /// <summary>
        /// Sums one flag per checkbox: config change is bit 3, create/delete without key is bit 2,
        /// directory access without key is bit 1 and master key change is bit 0. For example,
        /// config change plus directory access gives 8 + 2 = 10 (0x0A). The formatted string for
        /// that byte is then selected, and added to the items first if it is not yet present.
        /// </summary>
        public void updateComboBoxDisplayValue()
        {
            try
            {
                byte newDoubledValue;
                int configChangeSettingFlag = cbConfigChange.IsChecked.Value ? 1 << 3 : 0;
                int cpyAndDelSettingFlag = cbCreateDelWithoutKey.IsChecked.Value ? 1 << 2 : 0;
                int dirAccessSettingFlag = cbDirAccessWithoutKey.IsChecked.Value ? 1 << 1 : 0;
                int changeKeyFlag = cbMKeyChange.IsChecked.Value ? 1 << 0 : 0;
                var settingValue = configChangeSettingFlag
                                + cpyAndDelSettingFlag
                                + dirAccessSettingFlag
                                + changeKeyFlag;
            
                newDoubledValue = (byte)settingValue;
                if (!cmbKeySettings.Items.Contains(HexStringConverter.ByteToString(newDoubledValue, MaskType.KEYSETTINGS)))
                {
                    cmbKeySettings.Items.Add(HexStringConverter.ByteToString(newDoubledValue, MaskType.KEYSETTINGS));
                    cmbKeySettings.SelectedItem = HexStringConverter.ByteToString(newDoubledValue, MaskType.KEYSETTINGS);
                }
                else
                    cmbKeySettings.SelectedIndex = cmbKeySettings.Items.IndexOf(HexStringConverter.ByteToString(newDoubledValue, MaskType.KEYSETTINGS));
            }
            catch (Exception ex)
            {
                SingletonLogger.Instance.Error("\nException Message : " + ex.Message);
                SingletonLogger.Instance.Debug("\nException Stack Trace : " + ex.StackTrace);
            }
        }

    private void keySettingsCheckBox_Checked(object sender, RoutedEventArgs e)
    {
      updateComboBoxDisplayValue();
    }

    private void keySettingsCheckBox_Unchecked(object sender, RoutedEventArgs e)
    {
      updateComboBoxDisplayValue();
    }


    /// <summary>
    /// Reverse of updateComboBoxDisplayValue: reads a byte from the combo and drives the checkboxes
    /// from it, using the same bit positions.
    /// </summary>
    private void cmbKeySettings_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        //Validate the KeySettings Range
        byte[] cardKeySettings;
        // A selected item is preferred, and the typed text is used only when nothing is selected.
        if (cmbKeySettings.SelectedValue != null)
        {
          cardKeySettings = HexStringConverter.StringToByteArray(cmbKeySettings.SelectedValue.ToString(), MaskType.KEYSETTINGS);
        }
        else
        {
          // Typed text is parsed only once it has exactly four characters, so partial input is
          // ignored without the red border.
          if (cmbKeySettings.m_textBox == null || cmbKeySettings.m_textBox.Text.Length != 4)
          {
            return;
          }

          cardKeySettings = HexStringConverter.StringToByteArray(cmbKeySettings.m_textBox.Text.ToString(), MaskType.KEYSETTINGS);
        }

        // In range, for example 0x05: the border is reset, the value is added to the items if new,
        // the expander opens, and bits 0 and 2 tick master key change and create/delete without
        // key while the other two boxes are cleared.
        if (cardKeySettings.Count() >= 1 &&
            cardKeySettings[0] >= 0x00 &&
            cardKeySettings[0] <= 0x0F
            )
        {
          cmbKeySettings.ClearValue(BorderBrushProperty);
          if (!cmbKeySettings.Items.Contains(HexStringConverter.ByteToString(cardKeySettings[0], MaskType.KEYSETTINGS)))
          {
            cmbKeySettings.Items.Add(HexStringConverter.ByteToString(cardKeySettings[0], MaskType.KEYSETTINGS));
          }

          LabelKeySettingsRange.Visibility = Visibility.Hidden;
          ExpanderKeySettings.IsExpanded = true;

          if (((1 << 0) & cardKeySettings[0]) == 0)
          {
            cbMKeyChange.IsChecked = false;
          }
          else
          {
            cbMKeyChange.IsChecked = true;
          }

          if (((1 << 1) & cardKeySettings[0]) == 0)
          {
            cbDirAccessWithoutKey.IsChecked = false;
          }
          else
          {
            cbDirAccessWithoutKey.IsChecked = true;
          }

          if (((1 << 2) & cardKeySettings[0]) == 0)
          {
            cbCreateDelWithoutKey.IsChecked = false;
          }
          else
          {
            cbCreateDelWithoutKey.IsChecked = true;
          }

          if (((1 << 3) & cardKeySettings[0]) == 0)
          {
            cbConfigChange.IsChecked = false;
          }
          else
          {
            cbConfigChange.IsChecked = true;
          }
        }
        else
        {
          // Out of range, for example 0x10: the border turns red, the checkbox expander collapses
          // and the range label appears, and the checkboxes keep their previous state.
          cmbKeySettings.BorderBrush = Brushes.Red;
          ExpanderKeySettings.IsExpanded = false;
          LabelKeySettingsRange.Visibility = Visibility.Visible;
        }
      }
      catch (Exception ex)
      {
        SingletonLogger.Instance.Error("\nException Message : " + ex.Message);
        SingletonLogger.Instance.Debug("\nException StackTrace : " + ex.StackTrace);
      }
    }
  }
}
