namespace ActionService {
    using System.Xml.Serialization;
    
    /// <summary>
    /// Values are declared without explicit numbers, so reordering or inserting members changes the
    /// integer each name maps to.
    /// </summary>
    public enum CL_READER {
        Pegoda2_N_Mode,
        Pegoda2_S_Mode,
        Pegoda2_X_Mode,
        Pegoda_RD701,
        Pegoda_RD701_NonX,
        RC_523,
        RC_523_NonX,
        RC_663,
        PN_7462AU,
        Pegoda2_N_NonX,
        PCSC_Reader,
        ContactLess_and_PCSC_Reader,
        X_Mode_Reader,
        Simulator,
        No_reader,
        Pegoda_RD622,
        // Other names of the Pegoda 2 normal mode, each leading a list of the Pegoda readers.
        Pegoda2_N = Pegoda2_N_Mode,
        PCR = Pegoda2_N_Mode,
        PN512 = Pegoda2_N_Mode,
        PROSEDE_SELECT = Pegoda2_N_Mode,
        PROTOCOL_FELICA = Pegoda2_N_Mode,
        USB_AND_ENET = Pegoda2_N_Mode,
    }
}
