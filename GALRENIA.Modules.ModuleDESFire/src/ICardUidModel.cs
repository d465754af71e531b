namespace GALRENIA.Modules.ModuleDESFire
{
    using System.Windows.Input;
    using GALRENIA.Modules.ControlsAndUtilities.Utilities;

    /// <summary>
    /// Card Uid interface
    /// </summary>
    public interface ICardUidModel
    {
        /// <summary>
        /// Gets Cmd_DESGetCardUIDCommand.
        /// </summary>
        ICommand Cmd_DESGetCardUIDCommand { get; }

        /// <summary>
        /// Gets or sets CardUID.
        /// </summary>
        string CardUID { get; set; }
    }
}
