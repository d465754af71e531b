using GALRENIA.Modules.ModuleISOlayers;

namespace GALRENIA.Modules.ModuleMfp
{
    public sealed class CommObjectsISO
    {
        /// <summary>
        /// Starts undefined until a card identifier has been read; check it before using any UID
        /// array.
        /// </summary>
        public UID_SIZE uid_size = UID_SIZE.undefined;

        public byte[] m_uidFourByte;

        public byte[] m_uidSevenByte;

        public byte[] m_uidTenByte;

        /// <summary>
        /// The SL3 EV1 page keeps here the last TMC and encrypted TMRI it read, as hex text, for
        /// the TMI and TMV and Decrypt ReaderID pages.
        /// </summary>
        public string TMC_val;

        public string encTMRI;


        private CommObjectsISO() {}

        /// <summary>
        /// Static readonly field is initialized once by the CLR before first use, so every caller
        /// gets this same instance.
        /// </summary>
        private static readonly CommObjectsISO s_instance = new CommObjectsISO();

        public static CommObjectsISO Instance
        {
            get { return s_instance; }
        }
    }
}
