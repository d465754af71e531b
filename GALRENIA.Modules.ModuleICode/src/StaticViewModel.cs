using System;
using System.Collections.Generic;
using System.Globalization;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// The fixed lists the ICODE pages choose from, the tag family a UID names, and the method an
    /// exception came from (for message titles and log lines).
    /// </summary>
    public class StaticViewModel
    {
        private static readonly StaticViewModel s_instance = new StaticViewModel();

        private readonly List<string> m_SecurityKeyListDNA = new List<string>();
        /// <summary>
        /// Configuration block address (hex) by name, the blocks of an ICODE DNA tag the DNA pages
        /// read and write.
        /// </summary>
        private readonly Dictionary<string, string> m_dictConfigDataType = new Dictionary<string, string>();

        private StaticViewModel()
        {
            // The four keys of an ICODE DNA tag, "00" to "03".
            for (int i = 0; i <= 3; i++)
            {
                m_SecurityKeyListDNA.Add(string.Format("{0:X2}", i));
            }

            // The tag's configuration blocks at the addresses ICodeCommandNames gives: a header and a
            // privilege block for each key (every other block), and the keys of four blocks each.
            m_dictConfigDataType.Add("ORIGINALITY_SIGNATURE", string.Format("{0:X2}", ICodeCommandNames.DNA_ORIGINALITY_SIGNATURE));
            m_dictConfigDataType.Add("GLOBAL_CRYPTO_HEADER", string.Format("{0:X2}", ICodeCommandNames.DNA_GLOBAL_CRYPTO_HEADER));
            m_dictConfigDataType.Add("CRYPTO_CONFIGURATION_HEADER", string.Format("{0:X2}", ICodeCommandNames.DNA_CRYPTO_CONFIGURATION_HEADER));
            m_dictConfigDataType.Add("AUTHENTICATION_LIMIT", string.Format("{0:X2}", ICodeCommandNames.DNA_AUTHENTICATION_LIMIT));
            for (int i = 0; i <= 3; i++)
            {
                m_dictConfigDataType.Add("KEY_HEADER_" + i, string.Format("{0:X2}", ICodeCommandNames.DNA_KEY_HEADER_0 + 2 * i));
                m_dictConfigDataType.Add("KEY_PRIVILEGE_" + i, string.Format("{0:X2}", ICodeCommandNames.DNA_KEY_PREVILAGE_0 + 2 * i));
            }
            for (int i = 0; i <= 3; i++)
            {
                m_dictConfigDataType.Add("KEY_" + i, string.Format("{0:X2}", ICodeCommandNames.DNA_KEY_0 + 4 * i));
            }
        }

        public static StaticViewModel Instance
        {
            get { return s_instance; }
        }

        public List<string> SecurityKeyListDNA
        {
            get { return m_SecurityKeyListDNA; }
        }

        public Dictionary<string, string> dictConfigDataType
        {
            get { return m_dictConfigDataType; }
        }

        /// <summary>
        /// The family label of an ISO15693 UID written MSB first ("E0..."): byte 2 is the IC type
        /// (01 SLI family, 02 SLI-S, 03 SLI-L) and bits 4 and 3 of byte 3 the type indicator
        /// (00 SLI, 10 SLIX, 01 SLIX2, 11 DNA, or NTAG 5 when bit 6 is set too).
        /// </summary>
        public static string GetCardFamilyLabel(string uid)
        {
            if (string.IsNullOrEmpty(uid) || uid.Length < 8 || !uid.StartsWith("E0", StringComparison.OrdinalIgnoreCase))
                return "ISO15693";

            byte icType = byte.Parse(uid.Substring(4, 2), NumberStyles.HexNumber);
            byte typeByte = byte.Parse(uid.Substring(6, 2), NumberStyles.HexNumber);
            int indicator = (typeByte >> 3) & 0x03;
            switch (icType)
            {
                case 0x01:
                    if (indicator == 0x03)
                        return (typeByte & 0x40) != 0 ? "NTAG 5" : "ICODE DNA";
                    return indicator == 0x02 ? "ICODE SLIX" : (indicator == 0x01 ? "ICODE SLIX2" : "ICODE SLI");
                case 0x02:
                    return indicator == 0x02 ? "ICODE SLIX-S" : "ICODE SLI-S";
                case 0x03:
                    return indicator == 0x02 ? "ICODE SLIX-L" : "ICODE SLI-L";
                default:
                    return "ISO15693";
            }
        }

        /// <summary>
        /// "Type.Method" of the method that threw the exception, or "" when it is not known.
        /// </summary>
        public static string GetExecutingMethodName(Exception ex)
        {
            if (ex == null || ex.TargetSite == null)
                return string.Empty;
            return ex.TargetSite.DeclaringType == null ? ex.TargetSite.Name : ex.TargetSite.DeclaringType.Name + "." + ex.TargetSite.Name;
        }
    }
}
