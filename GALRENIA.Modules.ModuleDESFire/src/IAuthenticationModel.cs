namespace GALRENIA.Modules.ModuleDESFire
{
    using System.Windows.Input;

    /// <summary>
    /// Authentication interface
    /// </summary>
    public interface IAuthenticationModel
    {
        #region Commands

        /// <summary>
        /// Cmd_DESAuthNativeCommand
        /// </summary>
        ICommand Cmd_DESAuthNativeCommand { get; }

        /// <summary>
        /// Cmd_DESAuthISOCommand
        /// </summary>
        ICommand Cmd_DESAuthISOCommand { get; }

        /// <summary>
        /// Cmd_DESAuthAESCommand
        /// </summary>
        ICommand Cmd_DESAuthAESCommand { get; }

        /// <summary>
        /// DiversifyModDESPLUSRadioButton
        /// </summary>
        ICommand DiversifyModDESPLUSRadioButton { get; }

        /// <summary>
        /// DiversifyModDES2K3HalfFullRadioButton
        /// </summary>
        ICommand DiversifyModDES2K3HalfFullRadioButton { get; }
        #endregion

    }
}
