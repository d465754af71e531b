using System;

namespace GALRENIA.Modules.ModuleRwd
{
    /// <summary>
    /// A bit field of a reader register: bits StartBit to EndBit, numbered 1 to 8 from the least
    /// significant bit, both ends included.
    /// </summary>
    [Serializable]
    public class Range
    {
        public int StartBit { get; set; }

        public int EndBit { get; set; }
    }
}
