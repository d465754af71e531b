using System;
using System.Collections.Generic;

namespace GALRENIA.Modules.KeyStore
{
    /// <summary>
    /// The SAM (hardware key store) key numbers and versions the command pages offer in their
    /// combo boxes, shared by all pages: two-digit hex text mapped to the byte sent.
    /// </summary>
    public class GlobalStaticKeyNumbersViewModel
    {
        #region Fields

        private static readonly GlobalStaticKeyNumbersViewModel s_instance = new GlobalStaticKeyNumbersViewModel();

        private readonly Dictionary<string, byte> m_hwKeyNumbers = HexRange(0x00, 0x7F);
        private readonly Dictionary<string, byte> m_hwKeyVersion = HexRange(0x00, 0xFF);
        private readonly Dictionary<string, byte> m_hwRamKeyNumbers = HexRange(0xE0, 0xE3);
        private readonly Dictionary<string, byte> m_hwRamKeyVersion = HexRange(0x00, 0xFF);

        #endregion

        #region Constructors

        private GlobalStaticKeyNumbersViewModel()
        {
        }

        #endregion

        #region Class Properties

        public static GlobalStaticKeyNumbersViewModel Instance
        {
            get { return s_instance; }
        }

        #endregion

        #region Instance Properties

        /// <summary>
        /// The SAM's key entries, 00 to 7F.
        /// </summary>
        public Dictionary<string, byte> HWKeyNumbers
        {
            get { return m_hwKeyNumbers; }
        }

        public Dictionary<string, byte> HWKeyVersion
        {
            get { return m_hwKeyVersion; }
        }

        /// <summary>
        /// The SAM's RAM key entries, E0 to E3.
        /// </summary>
        public Dictionary<string, byte> HWRamKeyNumbers
        {
            get { return m_hwRamKeyNumbers; }
        }

        public Dictionary<string, byte> HWRamKeyVersion
        {
            get { return m_hwRamKeyVersion; }
        }

        #endregion

        #region Class Methods

        private static Dictionary<string, byte> HexRange(int first, int last)
        {
            var range = new Dictionary<string, byte>();
            for (int i = first; i <= last; i++)
            {
                range.Add(String.Format("{0:X2}", i), (byte)i);
            }
            return range;
        }

        #endregion
    }
}
