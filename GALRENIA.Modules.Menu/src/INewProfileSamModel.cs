namespace GALRENIA.Modules.Menu
{
    /// <summary>
    /// The SAM module's profile state: whether a SAM reader is open. The profile manager sets it
    /// when it opens or closes a profile.
    /// </summary>
    public interface INewProfileSamModel
    {
        bool ReaderOpen { get; set; }
    }
}
