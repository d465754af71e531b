/*
 * Defines the integer-backed enumerations for the service's mode settings and for tracking
 * per-card transaction state. SAM_MODE, TIMING_MODE and PCSC_MODE are public and give several
 * names to the same value. The transaction and security-level enums are internal to the assembly.
 * Identity, NTAG and MFP use the same numbers for the same names from REQA through L4_EXCHANGE, so
 * a value cast through int from one of them to another keeps its name in that range.
 */
namespace ActionService
{
    /// <summary>
    /// The aliases below share the values of AV1, AV2 and AV3. A switch can therefore hold only one
    /// case label per value, and formatting an aliased value may print any of its names. NOSAM, at
    /// 0, is the default.
    /// </summary>
    public enum SAM_MODE 
    {
        NOSAM = 0,
        AV1 = 1,
        AV2 = 2,
        AV3 = 3,
        // The SAM module's names for the same modes.
        SAM_AV1 = AV1,
        SAMAV1_MODE = AV1,
        SAM_AV2 = AV2,
        SAMAV2_MODE = AV2,
        SAM_AV3 = AV3,
        SAM_MODE_3 = AV3
    }

    /// <summary>
    /// NONE is 2 rather than 0, so an unassigned field or default(TIMING_MODE) is FDT, not NONE.
    /// </summary>
    public enum TIMING_MODE
    {
        FDT = 0,
        OT = 1,
        NONE = 2
    }

    /// <summary>
    /// Host library coding style
    /// </summary>
    public enum PCSC_MODE
    {
        /// <summary>
        /// NORMAL takes the implicit value 0, so it is the default. It is also the value of every
        /// alias except DIRECT, which equals TRANSPARENT at 1.
        /// </summary>
        NORMAL,                 // Normal mode according to A1227
        TRANSPARENT,            // Transparent mode
        // The modules' names: direct register access is the transparent mode, every card command
        // runs in the normal mode.
        DIRECT = TRANSPARENT,
        READY = NORMAL,
        ExecuteISOCommand = NORMAL,
        CONTACTLESS = NORMAL,
        CL = NORMAL,
        REFLECTIVE = NORMAL,
        PCSC_MODE_SCM = NORMAL
    }

    /// <summary>
    /// Used for holding the current layer3/4 transaction ongoing currently in the interface
    /// </summary>
    enum ULC_CURRENT_TRANSACTION
    {
        AUTH = 0,
        READ = 1,
        WRITE = 2,
        UNKNOWN = 3
    } ;

    /// <summary>
    /// The blank lines group the values: 0 to 6 and 7 to 14 match NTAG_CURRENT_TRANSACTION and
    /// MFP_CURRENT_TRANSACTION, and 15 onward are specific to this enum.
    /// </summary>
    enum Identity_CURRENT_TRANSACTION 
    {
        REQA = 0,
        ANTICOLL1 = 1,
        ANTICOLL2 = 2,
        SELECT = 3,
        HALT = 4,
        WAKEUP = 5,
        ACT_WAKEUP = 6,

        L3_EXCHANGE = 7,
        RATS = 8,
        PPS = 9,
        ACTIVATEIDLE_RATS = 10,
        RATS_PPS = 11,
        ACTIVATEWAKEUP_RATS = 12,
        DESELECT = 13,
        L4_EXCHANGE = 14,

        AUTH = 15,
        AUTHEV2_FIRST = 16,
        AUTHEV2_NONFIRST = 17,
        UNKNOWN = 18,
        READ = 19,
        WRITE = 20,
        SETCONFIG = 21
    };

    enum ISOLAYER_CURRENT_TRANSACTION 
    {
        ACTIVATEIDLE = 0,
        UNKNOWN = 1
    };

    /// <summary>
    /// NTAG and MFP share every name and number from REQA (0) through ACTIVATEIDLE (48). From 49 on
    /// they differ: 49 is AUTHEV2_FIRST_413 here but AUTHENTICATEPDC in MFP_CURRENT_TRANSACTION.
    /// </summary>
    enum NTAG_CURRENT_TRANSACTION 
    {
        REQA = 0,
        ANTICOLL1 = 1,
        ANTICOLL2 = 2,
        SELECT = 3,
        HALT = 4,
        WAKEUP = 5,
        ACT_WAKEUP = 6,

        L3_EXCHANGE = 7,
        RATS = 8,
        PPS = 9,
        ACTIVATEIDLE_RATS = 10,
        RATS_PPS = 11,
        ACTIVATEWAKEUP_RATS = 12,
        DESELECT = 13,
        L4_EXCHANGE = 14,

        WRITE_PERSO = 15,
        COMMIT_PERSO = 16,

        SL1_MFCAUTHKEY_A = 17,
        SL1_MFCAUTHKEY_B = 18,
        SL1_FIRST_AUTH = 19,
        SL1_FOLLOWING_AUTH = 20,
        SL1_READ = 21,
        SL1_WRITE = 22,
        SL1_INCR = 23,
        SL1_DECR = 24,
        SL1_RESTORE = 25,
        SL1_TRANSFER = 26,

        SL2_MFCAUTHKEY_A = 27,
        SL2_MFCAUTHKEY_B = 28,
        SL2_FIRST_AUTH = 29,
        SL2_FOLLOWING_AUTH = 30,
        SL2_RESET_AUTH = 30,
        SL2_READ = 31,
        SL2_WRITE = 32,
        SL2_INCR = 33,
        SL2_DECR = 34,
        SL2_RESTORE = 35,
        SL2_TRANSFER = 36,

        SL3_FIRST_AUTH = 37,
        SL3_FOLLOWING_AUTH = 38,
        SL3_RESET_AUTH = 39,
        SL3_READ = 40,
        SL3_WRITE = 41,
        SL3_INCR = 42,
        SL3_DECR = 43,
        SL3_RESTORE = 44,
        SL3_TRANSFER = 45,
        SL3_INCTRANSFER = 46,
        SL3_DECTRANSFER = 47,

        ACTIVATEIDLE = 48,
        UNKNOWN = 24,

        AUTHEV2_FIRST_413 = 49,
        AUTHEV2_NONFIRST_413 = 50,
        SETCONFIG = 51,
        AUTHEV2_FIRST_424 = 52,
        AUTHEV2_NONFIRST_424 = 53
    };

    /// <summary>
    /// Each value equals its level number, so (MFP_CURRENT_SEC_LEVEL)3 is SL3, and casting SL3 back
    /// to int gives 3.
    /// </summary>
    enum MFP_CURRENT_SEC_LEVEL 
    {
        SL0 = 0,
        SL1 = 1,
        SL2 = 2,
        SL3 = 3
    };

    /// <summary>
    /// The MFPEV0 and MFPEV1 members from 50 to 61 extend past the range shared with NTAG, and 61
    /// is the highest value here.
    /// </summary>
    enum MFP_CURRENT_TRANSACTION 
    {
        REQA = 0,
        ANTICOLL1 = 1,
        ANTICOLL2 = 2,
        SELECT = 3,
        HALT = 4,
        WAKEUP = 5,
        ACT_WAKEUP = 6,

        L3_EXCHANGE = 7,
        RATS = 8,
        PPS = 9,
        ACTIVATEIDLE_RATS = 10,
        RATS_PPS = 11,
        ACTIVATEWAKEUP_RATS = 12,
        DESELECT = 13,
        L4_EXCHANGE = 14,

        WRITE_PERSO = 15,
        COMMIT_PERSO = 16,

        SL1_MFCAUTHKEY_A = 17,
        SL1_MFCAUTHKEY_B = 18,
        SL1_FIRST_AUTH = 19,
        SL1_FOLLOWING_AUTH = 20,
        SL1_READ = 21,
        SL1_WRITE = 22,
        SL1_INCR = 23,
        SL1_DECR = 24,
        SL1_RESTORE = 25,
        SL1_TRANSFER = 26,

        SL2_MFCAUTHKEY_A = 27,
        SL2_MFCAUTHKEY_B = 28,
        SL2_FIRST_AUTH = 29,
        SL2_FOLLOWING_AUTH = 30,
        SL2_RESET_AUTH = 30,
        SL2_READ = 31,
        SL2_WRITE = 32,
        SL2_INCR = 33,
        SL2_DECR = 34,
        SL2_RESTORE = 35,
        SL2_TRANSFER = 36,

        SL3_FIRST_AUTH = 37,
        SL3_FOLLOWING_AUTH = 38,
        SL3_RESET_AUTH = 39,
        SL3_READ = 40,
        SL3_WRITE = 41,
        SL3_INCR = 42,
        SL3_DECR = 43,
        SL3_RESTORE = 44,
        SL3_TRANSFER = 45,
        SL3_INCTRANSFER = 46,
        SL3_DECTRANSFER = 47,

        ACTIVATEIDLE = 48,
        AUTHENTICATEPDC = 49,
        UNKNOWN = 24,

        MFPEV0_WRITE_PERSO = 50,
        MFPEV1_WRITE_PERSO = 51,
        MFPEV1_SL3_READ = 52,
        MFPEV1_SL3_WRITE = 53,
        MFPEV1_SL3_INCR = 54,
        MFPEV1_SL3_DECR = 55,
        MFPEV1_SL3_INCTRANSFER = 56,
        MFPEV1_SL3_DECTRANSFER = 57,
        MFPEV1_SL3_RESTORE = 58,
        MFPEV1_SL3_TRANSFER = 59,

        MFPEV1_SL1_SETCONFIG = 60,
        MFPEV1_SL1_VCSUPPORTLASTISOL3 = 61
    };
}
