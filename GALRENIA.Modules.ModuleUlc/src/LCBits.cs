namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// The bits of a lock byte, bit 0 first, as the lock bytes dialogs set and test them.
    /// </summary>
    public static class LCBits
    {
        public const byte LckBit0 = 0x01;
        public const byte LckBit1 = 0x02;
        public const byte LckBit2 = 0x04;
        public const byte LckBit3 = 0x08;
        public const byte LckBit4 = 0x10;
        public const byte LckBit5 = 0x20;
        public const byte LckBit6 = 0x40;
        public const byte LckBit7 = 0x80;
    }
}
