using System;

namespace BraviNor.alMfp
{
    /// <summary>
    /// Codes run from 0x80 in one byte. alMfpEv1.Error has the same values and names for 0x80 to
    /// 0x87, so those codes convert between the two types with a cast.
    /// </summary>
    public enum Error : byte
    {
        AUTH         = 0x80,   /**< Authentication Error. */
        CMD_OVERFLOW = 0x81,   /**< Command Overflow. */
        MAC_PCD      = 0x82,   /**< MAC_PCD field is wrong */
        BNR          = 0x83,   /**< Block number invalid */
        EXT          = 0x84,   /**< Extension character not supplied */
        CMD_INVALID  = 0x85,   /**< Error code doesnt correspond to MFP command */
        FORMAT       = 0x86,   /**< Response is too short */
        GEN_FAILURE  = 0x87,   /**< A sucessful MFP command had failed due to unknown reasons */
    }

    /// <summary>
    /// 0x0A and 0x0B are the same values as palMifare.KeyType KEYA and KEYB.
    /// </summary>
    public enum KeyType : byte
    {
    	A   = 0x0A,     /**< Key type defintion for Key A. */
        B   = 0x0B,     /**< Key type defintion for Key B. */
    }

    /// <summary>
    /// MacOnCmd and MacOnRsp have identical values but are separate types, so a command option
    /// cannot be passed as a response option without a cast.
    /// </summary>
    public enum MacOnCmd : byte
    {
        OFF         = 0x00,     /**< MAC on command transaction is Off. */
        ON          = 0x01,     /**< MAC on command transaction is On. */
    }

    public enum MacOnRsp : byte
    {
    	OFF         = 0x00,     /**< MAC on response transaction is Off. */
        ON          = 0x01,     /**< MAC on response transaction is On. */
    }

    public enum Auth : byte
    {
    	NON_FIRST         = 0x00,     /**< Subsequent/Non First Authentication will be performed */
        FIRST             = 0x01,     /**< First Authentication will be performed. */
    }

    public enum Encryption : byte
    {
    	OFF            = 0x00,     /**< After authentication communication will be in plain mode. */
        ON             = 0x01,     /**< After authentication communication will be in encrypted mode */
    }

    /// <summary>
    /// The encoding is inverted and 16 bits wide: 0xFFFF turns diversification off and 0x0000 turns
    /// it on. default(Diversify) is therefore ON.
    /// </summary>
    public enum Diversify : UInt16
    {
    	OFF            = 0xFFFF,    /**< Disables diversification */
        ON             = 0x0000,    /**< Enables diversification */
    }

    /// <summary>
    /// L3 and L4 select the ISO 14443 layer used for the exchange.
    /// </summary>
    public enum Iso144443 : byte
    {
    	L3            = 0x00,       /**< For communicating with card using L3 protocol */
        L4            = 0x01,       /**< For communicating with card using L4 protocol */
    }
}
