/*
 * Lists named steps of a card transaction, from REQA and anticollision through layer 3 and 4
 * exchanges to authentication, read, write and configuration. Values are positional, 0 to 25, with
 * UNKNOWN at 18.
 */
namespace ActionService {
    using System.Xml.Serialization;
    
    internal enum DES_CURRENT_TRANSACTION {
        REQA,
        ANTICOLL1,
        ANTICOLL2,
        SELECT,
        HALT,
        WAKEUP,
        ACT_WAKEUP,
        L3_EXCHANGE,
        RATS,
        PPS,
        ACTIVATEIDLE_RATS,
        RATS_PPS,
        ACTIVATEWAKEUP_RATS,
        DESELECT,
        L4_EXCHANGE,
        AUTH,
        AUTHEV2_FIRST,
        AUTHEV2_NONFIRST,
        UNKNOWN,
        READ,
        WRITE,
        SETCONFIG,
        AUTHLRP_FIRST,
        AUTHLRP_NONFIRST,
        AUTHEV2_FIRST_LIGHT,
        AUTHEV2_NONFIRST_LIGHT,
    }
}
