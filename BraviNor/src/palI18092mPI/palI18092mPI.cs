/*
 * Byte codes for deselect commands and error results, and 16-bit codes for config items.
 */
using System;

namespace BraviNor.palI18092mPI
{
    public enum DeselectCommand : byte
    {
        /// <summary>
        /// DSL and RLS differ only in bit 0x02 (0x08 versus 0x0A).
        /// </summary>
        DSL = 0x08,
        RLS = 0x0A,
    }

    public enum Error : byte
    {
        ERR_RECOVERY_FAILED = 0x80,     /**< Error recovery failed. */
    }

    public enum Config : UInt16
    {
        PACKETNO = 0x00,    /* PACKETNO */
        DID = 0x01,         /* DID */
        NAD = 0x02,         /* NAD */
        WT = 0x03,          /* WT */
        FSL = 0x04,         /* FSL */
        MAXRETRYCOUNT = 0x05,
    }
}
