using System;
using System.Windows.Media;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// A page row of the Ultralight NANO grid: the same page, data and highlight as an EV1 row.
    /// </summary>
    [Serializable()]
    public class MFNANOData : MF0EV1Data
    {
        public MFNANOData(string block, string data, Brush color, bool lockBytes) : base(block, data, color, lockBytes)
        {
        }
    }
}
