/*
 * Declares three enums and no recorder class.
 */
namespace GALRENIA.Modules.ModuleICode
{
public enum UseCase { 
    UC0,
    UC1,
    UC2,
    UC3,
    UC4,
    UC5,
    UC6,
    /// <summary>
    /// Values are implicit from zero, so undefined is 7 here and 6 in MemorySize.
    /// </summary>
    undefined
}

public enum MemorySize {
MS0,
MS1,
MS2,
MS3,
MS4,
MS5,
undefined
}

public enum UserConfigWrite {
    PWD,
    PACK,
    PWD_PACK,
    NO_PACK,
    NO_PWD,
    NO_PACK_PWD,
    SUCCESS
}
}
