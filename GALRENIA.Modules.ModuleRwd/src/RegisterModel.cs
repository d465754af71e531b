/*
 * Models one register row: BitFields decodes the two-hex-digit Value into labelled bit fields, and
 * the four commands move that value between the row and the reader. Read and Write build an
 * RwdData carrying Address as a byte, then hand it with a command name to the provider registered
 * as "RwdProvider" in RegisterControl.Container. A successful read assigns Value, which raises
 * change notices for both Value and BitFields. Every command is enabled only while the container
 * is set and the resolved NewProfileModel reports ReaderOpen as false, and each command object is
 * rebuilt lazily after deserialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleRwd
{
    /// <summary>
    /// One row of a reader register set: where the register sits, its bit fields, which of its
    /// controls are shown and enabled, and its value. Reading and writing go through the reader
    /// provider that RegisterControl.Container holds ("Read Register" / "Write Register"; the
    /// EEPROM copy through "Load Register" / "Store Register").
    /// </summary>
    [Serializable]
    public class RegisterModel : INotifyPropertyChanged
    {
        #region Data Members
        /// <summary>
        /// Two hex digits with no prefix; BitFields and Write both parse this text as a hex byte.
        /// </summary>
        private string m_value = "00";
        private bool m_isEEPROMAccessEnabled;
        private bool m_isShowBitNamesChecked;

        /// <summary>
        /// Command fields are skipped by serialization; the null-coalescing getters below rebuild
        /// them on first use after deserialization.
        /// </summary>
        [NonSerialized]
        private RelayCommand m_readCommand;
        [NonSerialized]
        private RelayCommand m_writeCommand;
        [NonSerialized]
        private RelayCommand m_loadCommand;
        [NonSerialized]
        private RelayCommand m_storeCommand;
        #endregion

        #region Properties
        public int PageNumber { get; set; }

        /// <summary>
        /// Sent as the "Address" argument, a byte paired with typeof(byte), on every read, write,
        /// load and store.
        /// </summary>
        public byte Address { get; set; }

        /// <summary>
        /// These auto-properties raise no PropertyChanged, unlike IsEEPROMAccessEnabled and
        /// IsShowBitNamesChecked.
        /// </summary>
        public bool IsControlsVisible { get; set; }

        public string ReaderRegisterName { get; set; }

        /// <summary>
        /// Label i names the bits of BitRangeValue[i]; both are null for a reserved register.
        /// </summary>
        public List<string> BitRangeLabel { get; set; }

        public List<Range> BitRangeValue { get; set; }

        public bool IsReadEnabled { get; set; }

        public bool IsEEPROMVisible { get; set; }

        public bool IsEEPROMAccessEnabled
        {
            get { return m_isEEPROMAccessEnabled; }
            set
            {
                m_isEEPROMAccessEnabled = value;
                OnPropertyChanged("IsEEPROMAccessEnabled");
            }
        }

        public bool IsShowBitNamesChecked
        {
            get { return m_isShowBitNamesChecked; }
            set
            {
                m_isShowBitNamesChecked = value;
                OnPropertyChanged("IsShowBitNamesChecked");
            }
        }

        /// <summary>
        /// The register's contents as two hex digits.
        /// </summary>
        public string Value
        {
            get { return m_value; }
            set
            {
                m_value = value;
                OnPropertyChanged("Value");
                // BitFields is computed from m_value on each get, so it has to be announced here
                // for bound lists to read it again.
                OnPropertyChanged("BitFields");
            }
        }

        /// <summary>
        /// Each bit field of Value as "label [bits] = value", e.g. "ADC__Q [1-4] = 5".
        /// </summary>
        public IList<string> BitFields
        {
            get
            {
                var fields = new List<string>();
                // A reserved register has no labels or ranges and yields an empty list.
                if (BitRangeLabel == null || BitRangeValue == null)
                    return fields;

                var value = HexStringConverter.StringToByte(m_value, MaskType.Hex);
                // Stops at the shorter of the two lists, so an extra label or range is ignored.
                for (var i = 0; i < BitRangeLabel.Count && i < BitRangeValue.Count; i++)
                {
                    var range = BitRangeValue[i];
                    // Both ends are included, so bits 1-4 give a width of 4.
                    var width = range.EndBit - range.StartBit + 1;
                    // Shifts the field down to bit 0 and masks it to its width. Example: Value
                    // "A5" is 0xA5; range 5-8 has width 4, so 0xA5 >> 4 = 0xA and 0xA & 0xF = 0xA,
                    // while range 1-4 gives 0xA5 & 0xF = 5.
                    var bits = (value >> (range.StartBit - 1)) & ((1 << width) - 1);
                    // The field is formatted as uppercase hex, so a field of ten shows as "A", not
                    // "10".
                    fields.Add(string.Format("{0} [{1}-{2}] = {3:X}", BitRangeLabel[i], range.StartBit, range.EndBit, bits));
                }
                return fields;
            }
        }
        #endregion

        #region Commands
        public ICommand ReadCommand
        {
            get
            {
                // Built once and cached; the execute delegate ignores its argument, and the guard
                // also requires IsReadEnabled.
                return m_readCommand ?? (m_readCommand = new RelayCommand(arg => Read("Read Register"), arg => IsReadEnabled && CanExecuteCommand()));
            }
        }

        public ICommand WriteCommand
        {
            get
            {
                return m_writeCommand ?? (m_writeCommand = new RelayCommand(arg => Write("Write Register"), arg => IsReadEnabled && CanExecuteCommand()));
            }
        }

        public ICommand LoadCommand
        {
            get
            {
                // Load reuses Read and Store reuses Write; only the command name and the
                // IsEEPROMAccessEnabled guard differ.
                return m_loadCommand ?? (m_loadCommand = new RelayCommand(arg => Read("Load Register"), arg => IsEEPROMAccessEnabled && CanExecuteCommand()));
            }
        }

        public ICommand StoreCommand
        {
            get
            {
                return m_storeCommand ?? (m_storeCommand = new RelayCommand(arg => Write("Store Register"), arg => IsEEPROMAccessEnabled && CanExecuteCommand()));
            }
        }

        /// <summary>
        /// The register commands follow the profile's reader state, as the MICORE commands do.
        /// </summary>
        private bool CanExecuteCommand()
        {
            // Testing Container for null first keeps Resolve from running on a null container, so
            // the commands are disabled instead.
            return RegisterControl.Container != null && !RegisterControl.Container.Resolve<NewProfileModel>().ReaderOpen;
        }

        private void Read(string commandName)
        {
            var rwdData = new RwdData();
            rwdData.ArgumentMap.Add("Address", new List<object>() { Address, typeof(byte) });
            // The code treats a Status of 0 as success and then expects the byte read as the first
            // entry of the "Value" argument.
            var result = RegisterControl.Container.Resolve<IProvider>("RwdProvider").ExecuteRwdCommand(commandName, rwdData);
            // A failed read leaves the value shown before.
            if (result != null && result.Status == 0)
                Value = HexStringConverter.ByteToString2((byte)result.ArgumentMap["Value"][0], MaskType.Hex);
        }

        private void Write(string commandName)
        {
            var rwdData = new RwdData();
            rwdData.ArgumentMap.Add("Address", new List<object>() { Address, typeof(byte) });
            // Value is parsed back to a byte, so the row's current text, not a freshly read value,
            // is what gets written.
            rwdData.ArgumentMap.Add("Value", new List<object>() { HexStringConverter.StringToByte(Value, MaskType.Hex), typeof(byte) });
            // The provider's result is not examined, so Value and BitFields stay as they were
            // whatever the outcome.
            RegisterControl.Container.Resolve<IProvider>("RwdProvider").ExecuteRwdCommand(commandName, rwdData);
        }
        #endregion

        #region INotifyPropertyChanged
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises only when a handler is attached; a deserialized instance starts with none,
        /// because the event field is not serialized.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
