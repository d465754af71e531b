/*
 * Slot-count codes, each one less than its count: NUMSLOTS_8 is 7.
 */
namespace BraviNor.palFelica
{
    public enum Slots : byte
    {
        NUMSLOTS_1  = 0x00,
        NUMSLOTS_2  = 0x01,
        NUMSLOTS_4  = 0x03,
        NUMSLOTS_8  = 0x07,
        NUMSLOTS_16 = 0x0F,
    }
}
