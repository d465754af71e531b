using System;
using System.Windows.Media;

namespace GALRENIA.Modules.ModuleICode
{
    // The memory grids of the other tag families show the same rows as SLIX_L_CardData (block,
    // data, lock status, highlight); each family keeps its own row type.

    /// <summary>
    /// A memory row of an ICODE SLI(X) tag.
    /// </summary>
    [Serializable]
    public class SLIXCardData : SLIX_L_CardData
    {
        public SLIXCardData(string block, string data, string status, Brush color, bool lockBytes)
            : base(block, data, status, color, lockBytes)
        {
        }
    }

    /// <summary>
    /// A memory row of an ICODE SLIX2 tag.
    /// </summary>
    [Serializable]
    public class SLIX2CardData : SLIX_L_CardData
    {
        public SLIX2CardData(string block, string data, string status, Brush color, bool lockBytes)
            : base(block, data, status, color, lockBytes)
        {
        }
    }

    /// <summary>
    /// A memory row of an ICODE SLI(X)-S tag.
    /// </summary>
    [Serializable]
    public class SLIX_S_CardData : SLIX_L_CardData
    {
        public SLIX_S_CardData(string block, string data, string status, Brush color, bool lockBytes)
            : base(block, data, status, color, lockBytes)
        {
        }
    }

    /// <summary>
    /// A memory row of an ICODE DNA tag.
    /// </summary>
    [Serializable]
    public class DNACardData : SLIX_L_CardData
    {
        public DNACardData(string block, string data, string status, Brush color, bool lockBytes)
            : base(block, data, status, color, lockBytes)
        {
        }
    }

    /// <summary>
    /// A block row of the NDEF message grid: block and data, no lock status.
    /// </summary>
    [Serializable]
    public class CardData : SLIX_L_CardData
    {
        public CardData(string block, string data, Brush color, bool lockBytes)
            : base(block, data, string.Empty, color, lockBytes)
        {
        }
    }
}
