using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The NTAG 424 DNA "Read NFC Counter" pages: the 413 DNA page's counter, read with the 424
    /// DNA command.
    /// </summary>
    public class NTAG424DNAGetFileCountersModel : NTAG413DNAGetFileCountersModel, INTAG424DNAGetFileCountersModel
    {
        public NTAG424DNAGetFileCountersModel(IUnityContainer container)
            : base("Read NFC Counter", "NTAG424DNA Get File Counters", container)
        {
        }
    }
}
