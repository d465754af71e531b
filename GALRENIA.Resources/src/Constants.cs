using System;

namespace GALRENIA.Resources
{
    /// <summary>
    /// Status values, strings and ArgumentMap keys shared by the data access objects and the
    /// models. Each DT_ key is the text the models put into the ArgumentMap.
    /// </summary>
    public static class Constants
    {
        #region Status

        public const int SUCCESS = 0;
        public const int FAIL = -1;

        #endregion

        #region Strings

        public const string EMPTY_STRING = "";

        /// <summary>
        /// Length of the "file:\" prefix of a code base path.
        /// </summary>
        public const int CODE_BASE_PREFIX_LENGTH = 6;

        #endregion

        #region ArgumentMap Keys

        public const string DT_DATA = "Data";
        public const string DT_PAGE_NO = "PageNo";
        public const string DT_KEYNO = "KeyNo";
        public const string DT_KEY_VERSION = "KeyVersion";
        public const string DT_DIV_INPUT = "DivInput";
        public const string DT_SW_KEY = "SWKey";
        public const string DT_USE_SW_KEYSTORE = "UseSWKeyStore";
        public const string DT_USE_HW_KEYSTORE = "UseHWKeystore";
        public const string DT_PACK = "PACK";
        public const string DT_PASSWD = "Passwd";
        public const string DT_STARTADDR = "StartAddr";
        public const string DT_ENDADDR = "EndAddr";
        public const string DT_RELATIVE_ADDRESS = "RelativeAddress";
        public const string DT_SIGNATURE_DATA = "SignatureData";
        public const string DT_LOCK_STATUS = "LockStatus";

        #endregion
    }
}
