using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.KeyStore
{
    /// <summary>
    /// One entry of the software key store. Serializable, because the command models write their
    /// selected entry into the workspace cache. Each setter checks its value, so an entry never
    /// holds an unknown key type or a key whose length does not fit its type.
    /// </summary>
    [Serializable]
    public class KeyStoreSWModel : IKeyStoreSWModel, INotifyPropertyChanged
    {
        #region Constants

        /// <summary>
        /// The key type names the data access objects' FormatSetKey accept, and the key length in
        /// bytes of each (a MIFARE key is the 6 bytes copied into the A or B half of the entry).
        /// </summary>
        private static readonly string[] s_keyTypes =
        {
            "MIFARE", "TDEA - DESFire", "TDEA - ISO 10116(CRC16)", "TDEA ISO 10116(CRC32)",
            "3 Key TDEA - ISO 10116", "AES 128", "AES 192", "AES 256", "AES128 LRP", "DAM Default Key"
        };
        private static readonly int[] s_keyLengths = { 6, 16, 16, 16, 24, 16, 24, 32, 16, 24 };

        /// <summary>
        /// Properties that only tell which version a page selected: their change is no change of the
        /// key store.
        /// </summary>
        internal static readonly string[] SelectionProperties =
        {
            "SelectedKeyVersion", "SelectedKey", "KeyVersionASelectedColor", "KeyVersionBSelectedColor",
            "KeyVersionCSelectedColor"
        };

        #endregion

        #region Fields

        private byte m_keyNr;
        private string m_keyName;
        private string m_keyNrAndName;
        private string m_keyType;
        private byte[] m_versions = { 0, 1, 2 };
        private byte[][] m_keys = new byte[3][];
        private int m_selectedVersion;

        /// <summary>
        /// Brushes, held as objects so that copying an entry loads no WPF type.
        /// </summary>
        [NonSerialized]
        private object[] m_keyStatusColors;

        [NonSerialized]
        private ICommand m_selectKeyVersionCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Entry 0, a MIFARE key of zeros in versions 0, 1 and 2.
        /// </summary>
        public KeyStoreSWModel()
            : this(0, s_keyTypes[0], s_keyTypes[0])
        {
        }

        /// <summary>
        /// Versions A, B and C get version numbers 0, 1 and 2 and keys of zeros; version A is
        /// selected.
        /// </summary>
        public KeyStoreSWModel(byte keyNr, string keyName, string keyType)
        {
            m_keyNr = keyNr;
            KeyName = keyName;
            KeyType = keyType;
        }

        #endregion

        #region Events

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Class Properties

        public static IEnumerable<string> KeyTypes
        {
            get { return s_keyTypes; }
        }

        #endregion

        #region Instance Properties

        public byte KeyNr
        {
            get { return m_keyNr; }
        }

        public string KeyName
        {
            get { return m_keyName; }
            set
            {
                // The name is a field of a key file line, so it may not hold the separator.
                if (value == null || value.IndexOfAny(new[] { ';', '\r', '\n' }) >= 0)
                {
                    throw new FormatException("A key name may not contain ';' or a line break.");
                }
                m_keyName = value;
                m_keyNrAndName = string.Format("{0:X2} - {1}", m_keyNr, m_keyName);
                Notify("KeyName", "KeyNrAndName");
            }
        }

        /// <summary>
        /// The text the key selectors show; KeyName sets it, and the pages copy it between their
        /// copies of the store.
        /// </summary>
        public string KeyNrAndName
        {
            get { return m_keyNrAndName; }
            set
            {
                m_keyNrAndName = value;
                Notify("KeyNrAndName");
            }
        }

        /// <summary>
        /// A new type whose key length differs resets the three keys to zeros of the new length.
        /// </summary>
        public string KeyType
        {
            get { return m_keyType; }
            set
            {
                int length = KeyLength(value);
                m_keyType = value;
                for (int version = 0; version < 3; version++)
                {
                    if (m_keys[version] == null || m_keys[version].Length != length)
                    {
                        m_keys[version] = new byte[length];
                    }
                }
                Notify("KeyType", "KeyVersionA", "KeyVersionB", "KeyVersionC", "SelectedKey");
            }
        }

        public byte Va
        {
            get { return m_versions[0]; }
            set { SetVersion(0, value, "Va"); }
        }

        public byte Vb
        {
            get { return m_versions[1]; }
            set { SetVersion(1, value, "Vb"); }
        }

        public byte Vc
        {
            get { return m_versions[2]; }
            set { SetVersion(2, value, "Vc"); }
        }

        public byte[] KeyVa
        {
            get { return m_keys[0]; }
        }

        public byte[] KeyVb
        {
            get { return m_keys[1]; }
        }

        public byte[] KeyVc
        {
            get { return m_keys[2]; }
        }

        public string KeyVersionA
        {
            get { return Convert.ToHexString(m_keys[0]); }
            set { SetKey(0, value); }
        }

        public string KeyVersionB
        {
            get { return Convert.ToHexString(m_keys[1]); }
            set { SetKey(1, value); }
        }

        public string KeyVersionC
        {
            get { return Convert.ToHexString(m_keys[2]); }
            set { SetKey(2, value); }
        }

        /// <summary>
        /// Setting a version number selects the first of A, B and C that has it; a number none of
        /// them has leaves the selection as it is.
        /// </summary>
        public byte SelectedKeyVersion
        {
            get { return m_versions[m_selectedVersion]; }
            set
            {
                int version = Array.IndexOf(m_versions, value);
                if (version >= 0)
                {
                    SelectVersion(version);
                }
            }
        }

        /// <summary>
        /// Setting one of KeyVa, KeyVb and KeyVc selects that version; any other array selects A.
        /// </summary>
        public byte[] SelectedKey
        {
            get { return m_keys[m_selectedVersion]; }
            set { SelectVersion(Math.Max(0, Array.IndexOf(m_keys, value))); }
        }

        public Brush KeyVersionASelectedColor
        {
            get { return SelectedColor(0); }
        }

        public Brush KeyVersionBSelectedColor
        {
            get { return SelectedColor(1); }
        }

        public Brush KeyVersionCSelectedColor
        {
            get { return SelectedColor(2); }
        }

        public Brush KeyStatusBackgroundColorVA
        {
            get { return (Brush)KeyStatusColors[0]; }
            set { SetKeyStatusColor(0, value, "KeyStatusBackgroundColorVA"); }
        }

        public Brush KeyStatusBackgroundColorVB
        {
            get { return (Brush)KeyStatusColors[1]; }
            set { SetKeyStatusColor(1, value, "KeyStatusBackgroundColorVB"); }
        }

        public Brush KeyStatusBackgroundColorVC
        {
            get { return (Brush)KeyStatusColors[2]; }
            set { SetKeyStatusColor(2, value, "KeyStatusBackgroundColorVC"); }
        }

        /// <summary>
        /// The key selectors' version buttons; the parameter is the version's index, 0 to 2.
        /// </summary>
        public ICommand SelectKeyVersionCommand
        {
            get
            {
                return m_selectKeyVersionCommand ??
                       (m_selectKeyVersionCommand = new RelayCommand(p => SelectVersion(Convert.ToInt32(p))));
            }
        }

        private object[] KeyStatusColors
        {
            get { return m_keyStatusColors ?? (m_keyStatusColors = new object[3]); }
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// A copy with its own key arrays and no listeners, for a page's own copy of the store.
        /// </summary>
        internal KeyStoreSWModel Copy()
        {
            var copy = (KeyStoreSWModel)MemberwiseClone();
            copy.PropertyChanged = null;
            copy.m_selectKeyVersionCommand = null;
            copy.m_versions = (byte[])m_versions.Clone();
            copy.m_keys = m_keys.Select(key => (byte[])key.Clone()).ToArray();
            copy.m_keyStatusColors = (object[])KeyStatusColors.Clone();
            return copy;
        }

        /// <summary>
        /// The entry as one key file line: KeyNr;Name;KeyType;Va;KeyA;Vb;KeyB;Vc;KeyC, numbers and
        /// keys in hex.
        /// </summary>
        internal string ToKeyFileLine()
        {
            return string.Join(";", m_keyNr.ToString("X2"), m_keyName, m_keyType,
                               Va.ToString("X2"), KeyVersionA, Vb.ToString("X2"), KeyVersionB,
                               Vc.ToString("X2"), KeyVersionC);
        }

        private void Notify(params string[] propertyNames)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                foreach (string propertyName in propertyNames)
                {
                    propertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        private void SetVersion(int version, byte value, string propertyName)
        {
            m_versions[version] = value;
            Notify(propertyName, "SelectedKeyVersion");
        }

        /// <summary>
        /// Throws FormatException for text that is not hex or whose length does not fit the type.
        /// </summary>
        private void SetKey(int version, string value)
        {
            byte[] key = Convert.FromHexString((value ?? string.Empty).Trim());
            if (key.Length != KeyLength(m_keyType))
            {
                throw new FormatException(string.Format("A {0} key has {1} bytes, not {2}.",
                                                        m_keyType, KeyLength(m_keyType), key.Length));
            }
            m_keys[version] = key;
            Notify("KeyVersion" + (char)('A' + version), "SelectedKey");
        }

        private void SelectVersion(int version)
        {
            m_selectedVersion = version;
            Notify(SelectionProperties);
        }

        private Brush SelectedColor(int version)
        {
            return m_selectedVersion == version ? Brushes.LightBlue : Brushes.Transparent;
        }

        private void SetKeyStatusColor(int version, Brush value, string propertyName)
        {
            KeyStatusColors[version] = value;
            Notify(propertyName);
        }

        #endregion

        #region Class Methods

        /// <summary>
        /// Reads one key file line (see ToKeyFileLine); throws FormatException for a malformed one.
        /// </summary>
        internal static KeyStoreSWModel FromKeyFileLine(string line)
        {
            string[] fields = line.Split(';');
            if (fields.Length != 9)
            {
                throw new FormatException("A key entry has 9 fields: KeyNr;Name;KeyType;Va;KeyA;Vb;KeyB;Vc;KeyC.");
            }
            var entry = new KeyStoreSWModel(ParseByte(fields[0]), fields[1], fields[2]);
            for (int version = 0; version < 3; version++)
            {
                entry.m_versions[version] = ParseByte(fields[3 + 2 * version]);
                entry.SetKey(version, fields[4 + 2 * version]);
            }
            return entry;
        }

        private static int KeyLength(string keyType)
        {
            int index = Array.IndexOf(s_keyTypes, keyType);
            if (index < 0)
            {
                throw new FormatException(string.Format("Unknown key type '{0}'.", keyType));
            }
            return s_keyLengths[index];
        }

        private static byte ParseByte(string text)
        {
            byte value;
            if (!byte.TryParse(text.Trim(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
            {
                throw new FormatException(string.Format("'{0}' is not a hex byte.", text));
            }
            return value;
        }

        #endregion
    }
}
