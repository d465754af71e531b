namespace GALRENIA.Modules.ModuleDESFire
{
    using System.Windows.Input;

    /// <summary>
    /// Change file settings - Interface
    /// </summary>
    public interface IChangeFileModel
    {
        #region Commands
        /// <summary>
        /// Cmd_DESChangeFileSettingsCommand
        /// </summary>
        ICommand Cmd_DESChangeFileSettingsCommand { get; }

        #endregion
    }    
}
