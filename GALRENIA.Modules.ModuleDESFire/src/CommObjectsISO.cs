/*
 * Keeps one shared object, reached through Instance, holding UID byte arrays for three lengths and
 * a size marker that starts as undefined; nothing here keeps the marker and arrays in step.
 */
namespace GALRENIA.Modules.ModuleDESFire
{
    public enum UID_SIZE
    {
        Four_Byte = 0,
        Seven_Byte = 1,
        Ten_Byte = 2,
        undefined = 3,
    }

    public sealed class CommObjectsISO
    {
        private static readonly CommObjectsISO s_instance = new CommObjectsISO();
        public UID_SIZE uid_size = UID_SIZE.undefined;

        public byte[] m_uidFourByte;
        public byte[] m_uidSevenByte;
        public byte[] m_uidTenByte;
        public byte[] GlobalDesUid;

        /// <summary>
        /// Being private, the constructor leaves s_instance as the only instance.
        /// </summary>
        private CommObjectsISO()
        {

        }

        public static CommObjectsISO Instance
        {
            get
            {
                return s_instance;
            }
        }
    }
}
