namespace GALRENIA.Modules.Menu
{
    /// <summary>
    /// The reader module's profile state: whether a reader is open and whether MIFARE keys may be
    /// downloaded to it. The profile manager sets it when it opens or closes a profile.
    /// </summary>
    public interface INewProfileModel
    {
        bool ReaderOpen { get; set; }
        bool DownloadMifareKeys { get; set; }
    }
}
