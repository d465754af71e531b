/*
 * Names the four-, seven- and ten-byte UID lengths, plus undefined.
 */
namespace GALRENIA.Modules.ModuleISOlayers
{
    public enum UID_SIZE
    {
        Four_Byte,
        Seven_Byte,
        Ten_Byte,
        undefined
    }
}
