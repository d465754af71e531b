/*
 * Names the possible UID lengths: four, seven or ten bytes, or undefined.
 */
namespace GALRENIA.Modules.ModuleNtagi2c
{
    public enum UID_SIZE
    {
        Four_Byte,
        Seven_Byte,
        Ten_Byte,
        undefined
    }
}
