using System;

namespace BraviNor.palSli15693
{
    /**
     * \brief ISO15693 Set Config/Get Config Command Options.
     */
    public enum Config : int
    {
        /// <summary>
        /// TIMEOUT_US and TIMEOUT_MS are separate identifiers for microseconds and milliseconds.
        /// </summary>
        FLAGS           = 0x0000,
        ADD_INFO        = 0x0001,
        TIMEOUT_US      = 0x0002,
        TIMEOUT_MS      = 0x0003,
        RXBUFFER_SIZE   = 0x0004,
        TRANSPARENT     = 0x0005,
        ENABLE_BUFFERING= 0x0006,
        TXDATARATE      = 0x0007,
        RXDATARATE      = 0x0008,
        T1_PARAMETER    = 0x0009,  // 1byte value to be set for T1 parameter.
    }
    public enum Error : byte
    {
        /// <summary>
        /// 0x80 is the library code. The card's own error byte is given by I15693Errors, which uses
        /// values 1 to 9.
        /// </summary>
        ISO15693 = 0x80,
    }

    public enum ExtendedFlags : byte
    {
        /// <summary>
        /// Each member is one bit, so members combine by OR: UID_MODE | SKIP_DATA gives 0x12. The
        /// type has no [Flags], so a combined value prints as a number.
        /// </summary>
        EAS_MODE             = 0x01,   //  Indicates in which mode the inventory command shall be performed
        UID_MODE             = 0x02,   //  use in protocol for addresssed transfer
        CID_COMPARE          = 0x04,   //  Indicates whether CID shall be compared
        CID_RESPONSE         = 0x08,   //  Indicates whether CID shall respond
        SKIP_DATA            = 0x10,   //  Indicates to skip data
        GOTO_QUIET           = 0x20,   //  Indicates to go to quiet state
        GOTO_PERSISTENT_QUIET= 0x40,   //  Indicates to go to perisstent quiet state
        RFU3                 = 0x80,   //  RFU
    }

    /**
     * \brief I-CODE SLI ISO15693 RESPONSE ERROR.
     */
    public enum I15693Errors : byte
    {
        /// <summary>
        /// These are the error bytes returned by the card, distinct from the library code
        /// Error.ISO15693.
        /// </summary>
        NOT_SUPPORTED       = 0x01, /**< ISO ERROR code Command was not supported. */
        FORMAT              = 0x02, /**< ISO ERROR code Command Format Error. */
        OPTION              = 0x03, /**< ISO ERROR code Required Option not supported. */
        GENERIC             = 0x04, /**< ISO ERROR code Excpetion has occured. */
        BLOCK_NA            = 0x05, /**< ISO ERROR code Block is Not Available. */
        BLOCK_LOCKED1       = 0x06, /**< ISO ERROR code Block is Locked. */
        BLOCK_LOCKED2       = 0x07, /**< ISO ERROR code Block is Locked already. */
        BLOCK_WRITE1        = 0x08, /**< ISO ERROR code Block is not successfully programmed. */
        BLOCK_WRITE2        = 0x09, /**< ISO ERROR code Block is not successfully locked. */
    }

    public enum OptionsEof : int
    {
        NEXT_SLOT                = 0x00,
        NEXT_SLOT_INV_READ       = 0x01,
        WRITE_ALIKE              = 0x02,
        WRITE_ALIKE_WITH_WAIT    = 0x03,
    }

    /**
     * \brief ISO15693 Activate command select option
     */
    public enum OptionsActivate : int
    {
        /// <summary>
        /// DEFAULT and ADDRESSED are both 0, so default(OptionsActivate) means addressed mode.
        /// </summary>
        DEFAULT            = 0x00, /**< Default Option ADDRESSED Mode to be used for additional commands.*/
        ADDRESSED          = 0x00, /**< ADDRESSED Mode to be used for additional commands.*/
        SELECTED           = 0x01, /**< SELECTED Mode to be used for additional commands.*/
        NO_OPTION          = DEFAULT,
        OPT_NONE           = DEFAULT,
        SLI15693_RESET_TAGS = 0x02, /**< Tags are reset to ready before the activation. */
    }

    public enum Timeout : UInt16
    {
        /// <summary>
        /// Values are in microseconds and must fit in UInt16, so at most 65535. PLUTUS_US (162) is
        /// half of SHORT_US (324), and LONG_US is 20 ms.
        /// </summary>
        SHORT_US          = 324,
        PLUTUS_US         = 162,
        LONG_US           = 20000,
    }

    /* Flag used to identify the options to be selected at the time of transmission. */
    public enum ReqFlags : byte
    {
        /// <summary>
        /// Bits 0 to 3 apply to every request. The meaning of bits 4 to 7 depends on the INVENTORY
        /// bit: ReqFlagsNoInv applies when it is clear, ReqFlagsInv when it is set. For example,
        /// INVENTORY | NBSLOTS gives 0x24.
        /// </summary>
        TWO_SUB_CARRIERS        = 0x01,    /**< Use both the subbcarriers for Communication. */
        DATA_RATE               = 0x02,    /**< Use fast data rate which supports 512 bytes data in one packet. */
        INVENTORY               = 0x04,    /**< For Inventory related transactions. */
        PROTOCOL_EXTENSION      = 0x08,    /**< Protocol extension flag to be used for further features. */
    }

    /* Flag to be used when transactions are addressed/selected. */
    public enum ReqFlagsNoInv : byte
    {
        /// <summary>
        /// 0x10 and 0x20 here share values with AFI and NBSLOTS in ReqFlagsInv, so the INVENTORY
        /// bit decides which meaning applies.
        /// </summary>
        SELECTED                = 0x10,    /**< The transaction is going to be for a selected PICC. */
        ADDRESSED               = 0x20,    /**< The transcation is going to be an addressed command. */
        OPTION                  = 0x40,    /**< Indicates the support for option bit command. */
        FAST_DATA_RATE          = 0x80,    /**< Fast data rate supporting biger than 256 used for bigger packet sizes. */
    }

    /* For Inventory Commands. */
    public enum ReqFlagsInv : byte
    {
        AFI                     = 0x10,    /**< Identifier Application from 0 - 255. */
        NBSLOTS                 = 0x20,    /**< Indicates to use slotnumber as 1 or 16 for the transaction */
        OPTION                  = 0x40,    /**< Indicates support of option for upcomming transactions incalcuding inventory. */
        FAST_DATA_RATE          = 0x80,    /**< Fast data rate suppported by the PCD to be used.  */
    }

    /* Response flags received from the PICC. */
    public enum RespFlags : byte
    {
        /// <summary>
        /// ERROR is bit 0 and EXTENSION is bit 3. The other bits have no member.
        /// </summary>
        ERROR              = 0x01,        /**< Error bit if set indicates for a collsion or a malfunctionality. */
        EXTENSION          = 0x08,        /**< Extenstion flag which if set indicates for future functionality. */
    }

    /* Data Rate Setting options. */
    public enum DataRate : byte
    {
        /// <summary>
        /// The values 26 to 29 are shift amounts, not rates. Each step of one corresponds to
        /// roughly double the rate, from 26 kbps up to 212 kbps.
        /// </summary>
        KBPS_26            = 26, /**< Shifts by 26 the DR to be used for connection assuming the connection established is 26 kbps. */
        KBPS_53            = 27, /**< Shifts by 27 the DR to be used for connection assuming the connection established is 53 kbps. */
        KBPS_106           = 28, /**< Shifts by 28 the DR to be used for connection assuming the connection established is 106 kbps. */
        KBPS_212           = 29, /**< Shifts by 29 the DR to be used for connection assuming the connection established is 212 kbps. */
    }
}
