namespace GALRENIA.Modules.ProfileManager.Core
{
    /// <summary>
    /// The profile manager's presenter as the view is handed it. It has no members: the view casts
    /// it to the presenter class to reach the profile model.
    /// </summary>
    public interface IModuleProfileMangerPresenterModel
    {
    }
}
