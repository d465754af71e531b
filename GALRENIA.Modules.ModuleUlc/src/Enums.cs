/*
 * Declares plain enumerations for the module: WindowName, UserConfigPath, MemorySize,
 * UserConfigWrite, UseCase and LockBytesPage. None sets explicit values, so each member's number
 * follows its declaration order.
 */
namespace GALRENIA.Modules.ModuleUlc {
    public enum WindowName {
        ULEV1Page,
        NTAG21xPage
    }

    public enum UserConfigPath {
        AFC,
        NFC
    }

    public enum MemorySize {
        MS0,
        MS1,
        MS2,
        MS3,
        MS4,
        MS5,
        /// <summary>
        /// undefined sits last, so adding a member above it changes its numeric value.
        /// </summary>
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

    public enum UseCase {
        UC0,
        UC1,
        UC2,
        UC3,
        UC4,
        UC5,
        UC6,
        undefined
    }

    public enum LockBytesPage {
        PageX02,
        PageX24,
        PageX82,
        PageXE2,
        PageX28,
        PageX48
    }
}
