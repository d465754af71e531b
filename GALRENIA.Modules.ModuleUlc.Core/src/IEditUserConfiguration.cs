namespace GALRENIA.Modules.ModuleUlc.Core
{
    /// <summary>
    /// The user configuration dialog of the Ultralight EV1 page.
    /// </summary>
    public interface IEditUserConfiguration
    {
        void ShowEditUserConfiguration();
    }
}
