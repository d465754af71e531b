/*
 * Singleton holding fixed option lists for DESFire pages: two-digit hex strings for access options
 * 00 to 0F, EV1 keys 00 to 0E, EV2 keys 00 to 23 and Light keys 00 to 04, plus three communication
 * mode names. The lists are built once in the private constructor, and Instance hands out the same
 * object every time. Since the getters return the lists themselves, callers share and can change
 * them, and the setters replace whole lists.
 */
using System.Collections.Generic;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class StaticViewModel
    {
        /// <summary>
        /// Created by the static field initializer; the private constructor leaves no other way to
        /// build one.
        /// </summary>
        private static StaticViewModel instance = new StaticViewModel();

        private List<string> m_AccessOptions;
        private List<string> m_SecurityKeyListEV1;
        private List<string> m_SecurityKeyListEV2;
        private List<string> m_SecurityKeyListLight;
        private List<string> m_FileCmdDataCommType;

        private StaticViewModel()
        {
            m_AccessOptions = new List<string>();
            for (int li_Index = 0; li_Index <= 15; ++li_Index)
            {
                // The format X2 gives uppercase two-digit hex, so 10 becomes 0A.
                m_AccessOptions.Add(string.Format("{0:X2}", ((byte)li_Index)));
            }
            m_SecurityKeyListEV1 = new List<string>();
            for (int li_Index = 0; li_Index <= 14; ++li_Index)
            {
                m_SecurityKeyListEV1.Add(string.Format("{0:X2}", ((byte)li_Index)));
            }
            m_SecurityKeyListEV2 = new List<string>();
            // The bound of 36 yields 36 entries, the last being 23 in hex.
            for (int li_Index = 0; li_Index < 36; ++li_Index)
            {
                m_SecurityKeyListEV2.Add(string.Format("{0:X2}", ((byte)li_Index)));
            }
            m_SecurityKeyListLight = new List<string>();
            for (int li_Index = 0; li_Index < 5; ++li_Index)
            {
                m_SecurityKeyListLight.Add(string.Format("{0:X2}", ((byte)li_Index)));
            }
            m_FileCmdDataCommType = new List<string>();
            m_FileCmdDataCommType.Add("Plain");
            m_FileCmdDataCommType.Add("Plain + Maced");
            m_FileCmdDataCommType.Add("Fully Encipherd");
        }

        public static StaticViewModel Instance { get { return instance; } }

        /// <summary>
        /// AccessOptions has no setter, unlike the other lists.
        /// </summary>
        public List<string> AccessOptions { get { return m_AccessOptions; } }

        public List<string> SecurityKeyListEV1
        {
            get { return m_SecurityKeyListEV1; }
            set { m_SecurityKeyListEV1 = value; }
        }

        public List<string> SecurityKeyListEV2
        {
            get { return m_SecurityKeyListEV2; }
            set { m_SecurityKeyListEV2 = value; }
        }

        public List<string> SecurityKeyListLight
        {
            get { return m_SecurityKeyListLight; }
            set { m_SecurityKeyListLight = value; }
        }

        public List<string> FileCmdDataCommType
        {
            get { return m_FileCmdDataCommType; }
            set { m_FileCmdDataCommType = value; }
        }
    }
}
