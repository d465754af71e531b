/*
 * Byte codes for error results, test key kinds, a random on/off switch and CRC widths.
 */
using System;

namespace BraviNor.alP40CmdPriv
{
    public enum Error : byte
    {
        CMD            = 0x80,
        PARAM          = 0x81,
        FORMAT         = 0x82,
        EXECUTION      = 0x83,
        NOT_AUTH       = 0x84,
        RESP           = 0x85,
        UNKNOWN        = 0x86,
    }

    public enum KeyType : byte
    {
        WaferTest = 0x00,
        FinalTest = 0x01
    }

    public enum Random : byte
    {
        OFF = 0x00,
        /// <summary>
        /// ON sets all eight bits of the byte rather than only the lowest.
        /// </summary>
        ON  = 0xFF,
    }

    public enum CrcType : byte
    {
        Crc8   = 0x00,
        Crc16  = 0x01,
        Crc32  = 0x10,
    }
}
