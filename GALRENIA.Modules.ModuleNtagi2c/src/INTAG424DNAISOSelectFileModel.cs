namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Contract for the ISO Select File panel of the 424 DNA pages: the 413 DNA panel's.
    /// </summary>
    public interface INTAG424DNAISOSelectFileModel : INTAG413DNAISOSelectFileModel
    {
    }
}
