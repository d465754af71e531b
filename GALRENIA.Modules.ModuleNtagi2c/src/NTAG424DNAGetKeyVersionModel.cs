using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The NTAG 424 DNA "Get Key Version" pages: the 413 DNA page's rows, read with the 424 DNA
    /// command.
    /// </summary>
    public class NTAG424DNAGetKeyVersionModel : NTAG413DNAGetKeyVersionModel, INTAG424DNAGetKeyVersionModel
    {
        public NTAG424DNAGetKeyVersionModel(IUnityContainer container)
            : base("Get Key Version", "NTAG424DNA Get Key Version", container)
        {
        }
    }
}
