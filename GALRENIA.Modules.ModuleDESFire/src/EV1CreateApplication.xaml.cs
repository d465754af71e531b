/*
 * Sets up the page for a DES EV1 create-application command and keeps four key-setting checkboxes
 * and an editable key-settings combo box in step. Checking or clearing any box rebuilds a byte
 * from the four flags and selects its hex text in the combo, adding the entry if it is new.
 * Choosing or typing a combo value goes the other way: it parses the hex, accepts only 0x00 to
 * 0x0F, and sets each checkbox from one bit. Any exception in either direction is logged and
 * swallowed, so the controls simply keep their previous state.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Security.Cryptography;

using Microsoft.Win32;
using BraviNor;
using AvalonDock;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using Microsoft.Practices.Unity;
using GALRENIA.Resources;
using GALRENIA.Log;
using GALRENIA.Modules.PageManager;
using GALRENIA.Modules.PageManager.Core;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Interaction logic for EV1CreateApplication.xaml
    /// </summary>
    public partial class EV1CreateApplication : DocumentContent, IDESFireCommand, IDesfireProductName
    {
        /// <summary>
        /// Container received at construction and kept for the page's lifetime.
        /// </summary>
        private readonly IUnityContainer m_container;

        #region IDESFireCommand Members
        /// <summary>
        /// Fixed command label, the same text the constructor puts in the page Title.
        /// </summary>
        public string CommandName
        {
            get
            {
                return "Create Application";
            }
        }

        /// <summary>
        /// Plain auto-property with no logic here; it holds whatever time a caller assigns.
        /// </summary>
        public DateTime LastActivationTime
        {
            get;
            set;
        }
        #endregion

        #region IDesfireProductName Members

        public string ProductName
        {
            get { return "DES EV1"; }
        }

        #endregion


        public EV1CreateApplication(IUnityContainer container)
        {
            // InitializeComponent runs first so the XAML-declared controls exist before the Title
            // is set and any handler can run.
            InitializeComponent();
            m_container = container;
            this.Title = "Create Application";
        }

        /// <summary>
        /// Packs the four checkboxes into the low four bits of a byte and makes the combo box show
        /// that byte's hex text, so the result is always in the 0x00 to 0x0F range.
        /// </summary>
        public void updateComboBoxDisplayValue()
        {
            try
            {
                Byte cKeySettings;
                Byte cb0 = ((bool)cbMKeyChange.IsChecked ? (byte)0x01 : (byte)0x00);
                Byte cb1 = ((bool)cbDirAccessWithoutKey.IsChecked ? (byte)0x01 : (byte)0x00);
                Byte cb2 = ((bool)cbCreateDelWithoutKey.IsChecked ? (byte)0x01 : (byte)0x00);
                Byte cb3 = ((bool)cbConfigChange.IsChecked ? (byte)0x01 : (byte)0x00);

                // Each checkbox gives one bit: for example, cbMKeyChange and cbCreateDelWithoutKey
                // checked with the other two clear gives 1 + 4 = 5, so 0x05 is selected.
                Int32 value = (Int32)(cb0 + (cb1 * 2) + (cb2 * 4) + (cb3 * 8));

                cKeySettings = System.Convert.ToByte(value);

                // New values are appended and selected; values already listed are selected by
                // index so the list never gets a duplicate entry.
                if (!cmbKeySettings.Items.Contains(HexStringConverter.ByteToString(cKeySettings, MaskType.DesFireTypesMask)))
                {
                    cmbKeySettings.Items.Add(HexStringConverter.ByteToString(cKeySettings, MaskType.DesFireTypesMask));
                    cmbKeySettings.SelectedItem = HexStringConverter.ByteToString(cKeySettings, MaskType.DesFireTypesMask);
                }
                else
                {
                    cmbKeySettings.SelectedIndex = cmbKeySettings.Items.IndexOf(HexStringConverter.ByteToString(cKeySettings, MaskType.DesFireTypesMask));
                }
            }
            catch (Exception ex)
            {
                // A null IsChecked makes the bool cast throw; the error is only logged, and the
                // combo keeps its old selection.
                SingletonLogger.Instance.Error("\nException Message : " + ex.Message);
                SingletonLogger.Instance.Debug("\nException Stack Trace : " + ex.StackTrace);
            }
        }

        #region --------------------------------------MISC--------------------------------------------------------------------------
        /// <summary>
        /// Checked and Unchecked both call the same recompute, so every toggle re-derives the whole
        /// byte rather than flipping a single bit.
        /// </summary>
        private void keySettingsCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            updateComboBoxDisplayValue();
        }

        private void keySettingsCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            updateComboBoxDisplayValue();
        }

        /// <summary>
        /// The reverse of updateComboBoxDisplayValue: reads the combo value as hex and sets the
        /// four checkboxes from its bits.
        /// </summary>
        private void cmbKeySettings_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Byte[] val;

                // A selected item is preferred; typed text is parsed only when there is no
                // selection and it is exactly four characters long.
                if (cmbKeySettings.SelectedValue != null)
                {
                    val = HexStringConverter.StringToByteArray(cmbKeySettings.SelectedValue.ToString(), MaskType.DesFireTypesMask);
                }
                else if (cmbKeySettings.m_textBox != null && cmbKeySettings.m_textBox.Text.Length == 4)
                {
                    val = HexStringConverter.StringToByteArray(cmbKeySettings.m_textBox.Text.ToString(), MaskType.DesFireTypesMask);
                }
                else
                {
                    // Nothing complete to parse yet, so the border, label and checkboxes stay as
                    // they are.
                    return;
                }

                // Only the first byte is used, and it must fit in four bits; an empty array also
                // falls through to the error branch.
                if (val.Count() >= 1 && val[0] >= 0x00 && val[0] <= 0x0F)
                {
                    cmbKeySettings.ClearValue(BorderBrushProperty);

                    // A valid typed value becomes a list entry, so it can be selected again later.
                    if (!cmbKeySettings.Items.Contains(HexStringConverter.ByteToString(val[0], MaskType.DesFireTypesMask)))
                    {
                        cmbKeySettings.Items.Add(HexStringConverter.ByteToString(val[0], MaskType.DesFireTypesMask));
                    }

                    LabelKeySettingsRange.Visibility = Visibility.Hidden;
                    ExpanderKeySettings.IsExpanded = true;

                    // Example: 0x0A sets cbDirAccessWithoutKey (0x02) and cbConfigChange (0x08)
                    // and clears the other two boxes.
                    if ((val[0] & 0x01) == 0x00)
                    {
                        cbMKeyChange.IsChecked = false;
                    }
                    else
                    {
                        cbMKeyChange.IsChecked = true;
                    }

                    if ((val[0] & 0x02) == 0x00)
                    {
                        cbDirAccessWithoutKey.IsChecked = false;
                    }
                    else
                    {
                        cbDirAccessWithoutKey.IsChecked = true;
                    }

                    if ((val[0] & 0x04) == 0x00)
                    {
                        cbCreateDelWithoutKey.IsChecked = false;
                    }
                    else
                    {
                        cbCreateDelWithoutKey.IsChecked = true;
                    }

                    if ((val[0] & 0x08) == 0x00)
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
                    // Out of range (such as 0x1F) or empty: a red border marks the combo, the
                    // checkbox expander collapses and the range hint is shown.
                    cmbKeySettings.BorderBrush = System.Windows.Media.Brushes.Red;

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

        #endregion
    }
}
