/*
 * Keeps one shared instance whose public fields hold a UID size tag, three UID byte arrays and a
 * string, all unset until callers assign them.
 */
using GALRENIA.Modules.ModuleNtagi2c.Core;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public sealed class CommObjectsISO
    {
        /// <summary>
        /// Private, so s_instance stays the only instance.
        /// </summary>
        private CommObjectsISO() { }

        private static readonly CommObjectsISO s_instance = new CommObjectsISO();

        public static CommObjectsISO Instance
        {
            get { return s_instance; }
        }

        public UID_SIZE uid_size = UID_SIZE.undefined;

        public byte[] m_uidFourByte = null;
        public byte[] m_uidSevenByte = null;
        public byte[] m_uidTenByte = null;

        public string encTMRI = null;
    }
}
