namespace GALRENIA.Modules.KeyStore
{
    /// <summary>
    /// Key store kinds and SAM key entry types, used as int values by the command models.
    /// Software/Hardware (and SAMAV2Type, the hardware store behind a SAM) are the values of a
    /// model's CurrentKeyType, where 1 means the SAM's key store. The other members are the key
    /// types a SAM key entry reports (BraviNor.Hal.SamAV2 KeyEntry.KeySet.keyType, bits 3-5 of the
    /// entry settings); Aes256 is the one value of that field the reader wrapper leaves unnamed.
    /// </summary>
    public enum KeyType
    {
        Software = 0,
        Hardware = 1,
        SAMAV2Type = 1,

        Tdea = 0x00,
        TdeaIso = 0x08,
        MifareAes128 = 0x10,
        TdeaIso3Key = 0x18,
        Aes128 = 0x20,
        Aes192 = 0x28,
        TdeaCrc32 = 0x30,
        Aes256 = 0x38,
        Desfire_EV2_Lrp = 0x40
    }

    /// <summary>
    /// Which key store a command takes its key from; both spellings are used by the models.
    /// </summary>
    public enum KeyStoreType
    {
        Software = 0,
        Hardware = 1,
        SW = Software,
        HW = Hardware
    }

    /// <summary>
    /// Status values of the data objects the providers return (their Status is an int).
    /// </summary>
    public static class CommandStatus
    {
        public const int OK = 0;
    }
}
