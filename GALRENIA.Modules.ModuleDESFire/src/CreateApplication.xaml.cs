/*
 * Turns the application key-settings value into four checkboxes and a combo box and keeps the two
 * in step. Checking or unchecking a box packs the four boxes into one byte and selects that byte
 * in the combo box, adding it first if it is new. Choosing or typing a value in the combo box
 * unpacks the byte back into the boxes, or marks the value invalid if it is outside 0x00–0x0F.
 * Errors in either direction are logged and leave the controls as they were.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AvalonDock;
using Microsoft.Practices.Unity;
using GALRENIA.Log;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.Navigator;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Create Application
    /// </summary>
   public partial class CreateApplication : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        /// <summary>
        /// Kept from construction and not read anywhere in this class.
        /// </summary>
        private readonly IUnityContainer m_container;

        public CreateApplication(IUnityContainer container)
        {
            // Required to initialize variables
            InitializeComponent();

            m_container = container;

            Title = "Create Application ";
        }

        #region IDESFireCommand Members
        public string CommandName
        {
            get { return "Create Application "; }
        }
        #endregion

        #region IDesfireProductName Members
        public DateTime LastActivationTime { get; set; }
        
        public string ProductName
        {
            get { return "DES EV2"; }
        }
        #endregion
       
        /// <summary>
        /// Called from both checkbox handlers, so the combo box reflects the boxes after every
        /// toggle.
        /// </summary>
        public void updateComboBoxDisplayValue()
        {
            try
            {
                Byte keySetting = 0x00;
                // IsChecked.Value throws when a box's state is null; that exception goes to the
                // catch below, so nothing is selected for that toggle.
                Byte FreeCreateDelete = cbConfigChange.IsChecked.Value ? (byte)0x01 : (byte)0x00;
                Byte NeedToAuthenticateToCreateDelete = cbCreateDelWithoutKey.IsChecked.Value ? (byte)0x01 : (byte)0x00;
                Byte FileAccessNeedsAuthentication = cbDirAccessWithoutKey.IsChecked.Value ? (byte)0x01 : (byte)0x00;
                Byte rightsCanBeChanged = cbMKeyChange.IsChecked.Value ? (byte)0x01 : (byte)0x00;
                // Bit layout: cbMKeyChange is bit 0, cbDirAccessWithoutKey bit 1,
                // cbCreateDelWithoutKey bit 2, cbConfigChange bit 3. For example, with only
                // cbMKeyChange and cbConfigChange checked, 1 + (1 << 3) gives 9. The result always
                // fits in 0x00–0x0F.
                int i = (int)rightsCanBeChanged + (FileAccessNeedsAuthentication << 1) + (NeedToAuthenticateToCreateDelete << 2) + (FreeCreateDelete << 3);
                keySetting = (byte)i;
                // Each value is added only once, so toggling back and forth does not fill the list
                // with duplicates.
                if (!cmbKeySettings.Items.Contains(HexStringConverter.ByteToString(keySetting)))
                {
                    cmbKeySettings.Items.Add(HexStringConverter.ByteToString(keySetting));
                    cmbKeySettings.SelectedItem = HexStringConverter.ByteToString(keySetting);
                }
                else
                {
                    cmbKeySettings.SelectedIndex = cmbKeySettings.Items.IndexOf(HexStringConverter.ByteToString(keySetting));
                }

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
        /// Reverse direction: reads a byte from the combo box and sets the four checkboxes from its
        /// low four bits, using the same bit layout as updateComboBoxDisplayValue.
        /// </summary>
        private void cmbKeySettings_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Byte[] byteArr;
                // A selected list item takes priority. Typed text is parsed only when nothing is
                // selected and the text is exactly four characters long. Any other case returns
                // without changing anything.
                if (cmbKeySettings.SelectedValue != null)
                {
                    byteArr = HexStringConverter.StringToByteArray(cmbKeySettings.SelectedValue.ToString());
                }
                else
                if ((cmbKeySettings.m_textBox != null) && (cmbKeySettings.m_textBox.Text.Length == 0x04))
                {
                    byteArr = HexStringConverter.StringToByteArray(cmbKeySettings.m_textBox.Text.ToString());
                }
                else
                {
                    return;
                }
                // Only the first parsed byte is used. Values above 0x0F would set bits that have
                // no checkbox, so they go to the invalid branch instead.
                if ((byteArr.Count() >= 0x01) && (byteArr[0] >= 0x00 && byteArr[0] <= 0x0F))
                {
                    // Clears any red border left by an earlier invalid entry.
                    cmbKeySettings.ClearValue(System.Windows.Controls.Control.BorderBrushProperty);
                    if (!cmbKeySettings.Items.Contains(HexStringConverter.ByteToString(byteArr[0])))
                    {
                        // A valid typed value is added to the list so that later matches find it.
                        cmbKeySettings.Items.Add(HexStringConverter.ByteToString(byteArr[0]));
                    }

                    LabelKeySettingsRange.Visibility = Visibility.Visible;
                    ExpanderKeySettings.IsExpanded = true;

                    // Mask 0x01 is bit 0. For example, 0x09 sets cbMKeyChange and cbConfigChange
                    // and clears the other two boxes.
                    if ((byteArr[0] & 0x01) == 0)
                    {
                        cbMKeyChange.IsChecked = false;
                    }
                    else
                    {
                        cbMKeyChange.IsChecked = true;

                    }

                    if ((byteArr[0] & 0x02) == 0)
                    {
                        cbDirAccessWithoutKey.IsChecked = false;
                    }
                    else
                    {
                        cbDirAccessWithoutKey.IsChecked = true;

                    }

                    if ((byteArr[0] & 0x04) == 0)
                    {
                        cbCreateDelWithoutKey.IsChecked = false;
                    }
                    else
                    {
                        cbCreateDelWithoutKey.IsChecked = true;

                    }

                    if ((byteArr[0] & 0x08) == 0)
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
                    // Out-of-range input is shown with a red border, and the settings detail is
                    // collapsed and hidden until a valid value is entered.
                    cmbKeySettings.BorderBrush = Brushes.Red;
                    ExpanderKeySettings.IsExpanded = false;
                    LabelKeySettingsRange.Visibility = Visibility.Hidden;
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
