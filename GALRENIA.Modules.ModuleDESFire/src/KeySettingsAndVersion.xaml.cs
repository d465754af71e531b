/*
 * Code-behind for the DESFire "Keys & Key Settings" document, which reports the fixed product name
 * "DES EV1". It copies key store updates from the attached KeySettingsAndVersionModel onto
 * _KeyStoreCtrl1 by position, and it forwards the data grid's selected DESFireSecurityData rows to
 * the model. It also keeps four key-settings checkboxes and the cmbKeySettings combo consistent.
 * Checkbox changes pack the boxes into a value from 0x00 to 0x0F that is selected in the combo, or
 * added to it first if it is not listed. Picking or typing a combo value unpacks its bits back
 * onto the checkboxes, or marks the value as out of range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

// wpf imports
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AvalonDock;
using System.Windows.Media;
using GALRENIA.Log;
using GALRENIA.Resources;
using System.Collections;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for KeySettingsAndVersion.xaml
    /// </summary>
    public partial class KeySettingsAndVersion : DocumentContent , IDESFireCommand, IDesfireProductName
    {
        private readonly IUnityContainer m_container;
        public KeySettingsAndVersion(IUnityContainer container)
        {
            this.InitializeComponent();
            this.m_container = container;
            // The selection handler reads DataContext at the moment of each change, so it serves
            // whichever model is assigned later.
            this._DataGrid.SelectionChanged += DataGrid_SelectionChanged;

            this.Title = "Keys & Key Settings";

            DependencyPropertyDescriptor.FromProperty(DataContextProperty, typeof(KeySettingsAndVersion)).AddValueChanged(this, (sender, events) =>
            {
                KeySettingsAndVersionModel viewModel = (DataContext as KeySettingsAndVersionModel);
                if (viewModel == null)
                {
                    return;
                }
                viewModel.KeyStoreChanged += (sender2, events2) =>
                {
                    List<KeyStoreSWModel> slavesLst = (this._KeyStoreCtrl1.Items.OfType<KeyStoreSWModel>()).ToList();
                    List<KeyStoreSWModel> masterLst = (events2.KeyStoreContainer.OfType<KeyStoreSWModel>()).ToList();
                    // Entries are matched by index, so lists of different lengths leave the
                    // control untouched rather than partly updated.
                    if (masterLst.Count != slavesLst.Count)
                    {
                        return;
                    }
                    for (int i = 0; i < masterLst.Count; i++)
                    {
                        if (!slavesLst[i].KeyNrAndName.Equals(masterLst[i].KeyNrAndName))
                        {
                            slavesLst[i].KeyNrAndName = masterLst[i].KeyNrAndName;
                        }
                        if (slavesLst[i].Va != masterLst[i].Va)
                        {
                            slavesLst[i].Va = masterLst[i].Va;
                        }
                        if (slavesLst[i].Vb != masterLst[i].Vb)
                        {
                            slavesLst[i].Vb = masterLst[i].Vb;
                        }
                        if (slavesLst[i].Vc != masterLst[i].Vc)
                        {
                            slavesLst[i].Vc = masterLst[i].Vc;
                        }
                    }

                };
            });
            this.Content = null;
            this.Content = Navigator.NavigatorModule.CreateTxtBlockWithMsg(this.Title);
        }

        public string CommandName
        {
            get { return "Keys & Key Settings"; }
        }

        public DateTime LastActivationTime { get; set; }

        #region IDesfireProductName Members

        public string ProductName
        {
            get { return "DES EV1"; }
        }

        #endregion
          
        /// <summary>
        /// On every selection change, the model's SelectedDesSecurityData is replaced with a new
        /// list of the selected rows. OfType drops items of any other type, and an empty selection
        /// yields an empty list.
        /// </summary>
        void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid != null)
            {
                IKeySettingsAndVersionModel dataContext = DataContext as IKeySettingsAndVersionModel;
                if (dataContext != null)
                {
                    dataContext.SelectedDesSecurityData = dataGrid.SelectedItems.OfType<DESFireSecurityData>().ToList();
                }
            }
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

        }

        private void General_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

        }
        
        /// <summary>
        /// Packs the checkboxes into the low nibble: bit 0 is cbMKeyChange, bit 1 is
        /// cbDirAccessWithoutKey, bit 2 is cbCreateDelWithoutKey and bit 3 is cbConfigChange. For
        /// example, only cbMKeyChange and cbConfigChange checked gives 1 + (1 &lt;&lt; 3) = 0x09.
        /// </summary>
        public void updateComboBoxDisplayValue()
        {
            try
            {
                Byte tempStore;
                // IsChecked.Value throws when a checkbox is in the indeterminate null state; the
                // catch below then logs the error and the combo keeps its previous selection.
                Byte GeneralMasterKeySettingsMask = ((cbConfigChange.IsChecked.Value == true) ? (byte)0x01 : (byte)0x00);
                Byte AuthenticationWithAnyKey=((cbCreateDelWithoutKey.IsChecked.Value == true) ? (byte)0x01 : (byte)0x00);
                Byte DirectoryConfigurationWithoutAuthentication=((cbDirAccessWithoutKey.IsChecked.Value == true) ? (byte)0x01 : (byte)0x00);
                Byte MasterKeyIsChangeable=((cbMKeyChange.IsChecked.Value == true) ? (byte)0x01 : (byte)0x00);
    
                Int32 tempflags = MasterKeyIsChangeable+(DirectoryConfigurationWithoutAuthentication<<1)+(AuthenticationWithAnyKey<<2)+(GeneralMasterKeySettingsMask<<3);
                tempStore=(byte)tempflags;
                // The combo items are strings formatted by HexStringConverter, so the lookup
                // compares formatted text, and any combination not yet listed is appended before
                // being selected.
                if (cmbKeySettings.Items.Contains(HexStringConverter.ByteToString(tempStore, MaskType.Array)))
                {
                    cmbKeySettings.SelectedIndex = cmbKeySettings.Items.IndexOf(HexStringConverter.ByteToString(tempStore, MaskType.Array));
                }
                else
                {
                    cmbKeySettings.Items.Add(HexStringConverter.ByteToString(tempStore, MaskType.Array));
                    cmbKeySettings.SelectedItem = HexStringConverter.ByteToString(tempStore, MaskType.Array);
                }
            }
            catch (Exception Exception)
            {
                SingletonLogger.Instance.Error("\nException Message : " + Exception.Message);
                SingletonLogger.Instance.Debug("\nException Stack Trace : " + Exception.StackTrace);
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
        /// Does the reverse of updateComboBoxDisplayValue: it takes the chosen or typed value and
        /// sets each checkbox from its bit.
        /// </summary>
        private void cmbKeySettings_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Byte[] tempStore;

                // With nothing selected, text typed into the combo's text box is used only when it
                // is exactly 4 characters long; any other length returns without changing
                // anything.
                if (cmbKeySettings.SelectedValue == null)
                {
                    if ((cmbKeySettings.m_textBox != null) && (cmbKeySettings.m_textBox.Text.Length == 4))
                    {
                        tempStore = HexStringConverter.StringToByteArray(cmbKeySettings.m_textBox.Text.ToString(), MaskType.Array);
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    tempStore = HexStringConverter.StringToByteArray(cmbKeySettings.SelectedValue.ToString(), MaskType.Array);
                }


                // Only the first byte is examined, and it is accepted up to 0x0F, the four bits
                // the checkboxes cover. A value such as 0x1F takes the else branch instead.
                if ((tempStore.Count() >= 1) && (tempStore[0] >= (byte)0x00 && tempStore[0] <= (byte)0x0F))
                {
                    cmbKeySettings.ClearValue(ComboBox.BorderBrushProperty);
                    // A valid value that was typed rather than picked is added to the list in its
                    // formatted form, so it can be selected later.
                    if (cmbKeySettings.Items.Contains(HexStringConverter.ByteToString(tempStore[0], MaskType.Array)) == false)
                    {
                        cmbKeySettings.Items.Add(HexStringConverter.ByteToString(tempStore[0], MaskType.Array));
                    }

                    // For a valid value, any earlier out-of-range marking is undone: the red
                    // border is cleared above, the range label is hidden, and the settings
                    // expander is opened.
                    LabelKeySettingsRange.Visibility = Visibility.Hidden;
                    ExpanderKeySettings.IsExpanded = true;
                    // Each bit maps to one checkbox, in the same order as the packing in
                    // updateComboBoxDisplayValue. For example, 0x05 checks cbMKeyChange and
                    // cbCreateDelWithoutKey and clears the other two boxes.
                    if ((tempStore[0] & (byte)0x01) == 0)
                    {
                        this.cbMKeyChange.IsChecked = false;
                    }
                    else
                    {
                        this.cbMKeyChange.IsChecked = true;
                    }

                    if ((tempStore[0] & (byte)0x02) == 0)
                    {
                        this.cbDirAccessWithoutKey.IsChecked = false;
                    }
                    else
                    {
                        this.cbDirAccessWithoutKey.IsChecked = true;
                    }


                    if ((tempStore[0] & (byte)0x04) == 0)
                    {
                        this.cbCreateDelWithoutKey.IsChecked = false;
                    }
                    else
                    {
                        this.cbCreateDelWithoutKey.IsChecked = true;
                    }


                    if ((tempStore[0] & (byte)0x08) == 0)
                    {
                        this.cbConfigChange.IsChecked = false;
                    }
                    else
                    {
                        this.cbConfigChange.IsChecked = true;
                    }
                }
                else
                {
                    // An out-of-range value leaves the checkboxes as they were, and the user is
                    // warned through a red border, a collapsed expander and the visible range
                    // label.
                    cmbKeySettings.BorderBrush = Brushes.Red;
                    ExpanderKeySettings.IsExpanded = false;
                    LabelKeySettingsRange.Visibility = Visibility.Visible;
                }


            }
            catch (Exception Exception)
            {
                // Conversion or control errors are only logged, so a malformed entry leaves the
                // combo and the checkboxes in their last state.
                SingletonLogger.Instance.Error("\nException Message : " + Exception.Message);
                SingletonLogger.Instance.Debug("\nException StackTrace : " + Exception.StackTrace);
            }
        }

    }
}
