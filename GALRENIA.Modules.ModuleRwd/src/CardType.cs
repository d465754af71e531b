namespace GALRENIA.Modules.ModuleRwd
{
    /// <summary>
    /// The card technologies the modules switch the reader to. Their ApplyProtocol methods turn
    /// a value into the TYPE_A, TYPE_ISO15693 or TYPE_EPCUID protocol flag (NONE for None); the
    /// other names are the spellings the modules use for those same three values.
    /// </summary>
    public enum CardType
    {
        None = 0,

        TYPE_A = 1,
        TypeA = TYPE_A,
        Type_A = TYPE_A,
        A = TYPE_A,
        MIFARE = TYPE_A,
        ICODE_SLI = TYPE_A,

        TYPE_ISO15693 = 2,
        TYPE_ISO_15693 = TYPE_ISO15693,
        Type_ISO15693 = TYPE_ISO15693,
        ISO15693 = TYPE_ISO15693,
        ICODE = TYPE_ISO15693,
        ICODE_SLIX2 = TYPE_ISO15693,
        ISO_LAYER = TYPE_ISO15693,
        TYPE_B = TYPE_ISO15693,
        TypeB = TYPE_ISO15693,

        TYPE_EPCUID = 3,
        TYPE_EPC_UID = TYPE_EPCUID,
        Type_EPCUID = TYPE_EPCUID,
        EPCUID = TYPE_EPCUID,
        EPC_UID = TYPE_EPCUID,
        EPC = TYPE_EPCUID,
        Epc = TYPE_EPCUID,
        ICODE_EPC = TYPE_EPCUID,
        NFCIP1 = TYPE_EPCUID
    }
}
