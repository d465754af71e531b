/*
 * Cascade-level codes for ISO 14443-3 anticollision, each two above the previous.
 */
namespace BraviNor.palI14443p3a
{
    public enum CascadeLevel : byte
    {
        LEVEL_1 = 0x93,
        LEVEL_2 = 0x95,
        LEVEL_3 = 0x97,
    }
}
