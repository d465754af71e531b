namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// The ILT inventory model, as the module registers it and the page presenter keeps it.
    /// </summary>
    public interface IICodeILTInventoryModel
    {
    }
}
