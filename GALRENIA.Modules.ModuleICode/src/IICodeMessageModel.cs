namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// The NDEF message model the page presenter resolves.
    /// </summary>
    public interface IICodeMessageModel
    {
    }
}
