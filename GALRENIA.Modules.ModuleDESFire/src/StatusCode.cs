namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// The Status values of a DesData result: 0 is success, 0x71 says the card has more frames
    /// for the same command (the DAO's SUCCESS_CHAINING), which the models fetch in a loop.
    /// </summary>
    public static class StatusCode
    {
        public const int Success = 0;
        public const int SuccessfulOperation = Success;
        public const int MoreData = 0x71;
        public const int AdditionalFrameExpected = MoreData;
    }

    /// <summary>
    /// ISO SELECT FILE P1: by file identifier, an EF or DF under the current DF, by DF name.
    /// </summary>
    public enum ISO_Selector : byte
    {
        ISOSelectFileByFID = 0x00,
        ISOSelectFileFileEFDF = 0x02,
        ISOSelectFileByDFName = 0x04
    }

    /// <summary>
    /// ISO SELECT FILE P2: no file control information in the answer.
    /// </summary>
    public enum ISO_Options : byte
    {
        ISOSelectFileNoFCI = 0x0C
    }

    /// <summary>
    /// Communication mode of a DESFire file command, and the bit that asks for the next part of
    /// an answer (RX chaining).
    /// </summary>
    public enum CommModeEnums : byte
    {
        DesFirePlain = 0x00,
        DesFireReadMore = 0x02,
        DesFirePlainMaced = 0x10,
        DesFireFullEnc = 0x30
    }
}
