/*
 * Byte codes for error results, application and key selection, life-cycle switches and fast-test
 * kinds.
 */
namespace BraviNor.alP40CmdPub
{
    public enum Error : byte
    {
        FORMAT             = 0x80,
        PARAM              = 0x81,
        NOT_AUTHORIZED     = 0x82,
        INTERNAL           = 0x83,
        COMMAND            = 0x84,
        UNKNOWN            = 0x85,
    }

    public enum Application : byte
    {
        App1                = 0x01,
        App2                = 0x02,
    }

    public enum KeyType : byte
    {
        CardMaster    = 0x00,
        /// <summary>
        /// App1 and App2 carry the same numbers as in Application, so casting one to the other
        /// through byte keeps the same app.
        /// </summary>
        App1          = 0x01,
        App2          = 0x02,
        Originality   = 0x03,
    }

    public enum LcSwitch : byte
    {
        AppMgmtToPreRelease   = 0x00,
        AppMgmtToRelease      = 0x01,
        PreReleaseToRelease   = 0x02,
    }

    public enum FastTestType : byte
    {
        All                   = 0x00,
    }
}
