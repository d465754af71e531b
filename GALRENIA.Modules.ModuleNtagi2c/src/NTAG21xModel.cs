using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// View model for the NTAG21x page (NTAG213, NTAG215, NTAG216). The page offers the commands
    /// of the NTAG213 Tag Tamper page except the tamper status, on a grid of the NTAG216's 231
    /// pages; Get Version tells which of the three memory sizes the tag has.
    /// </summary>
    public class NTAG21xModel : NTAG213TTModel, INTAG21xModel
    {
        public NTAG21xModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("NTAG21x Product", 0xE7, container, eventAggregator)
        {
        }
    }
}
