using System;
using ActionService;

namespace GALRENIA.Modules.ModuleDESFire
{
        /// <summary>
    /// All logic representing the interface to use while sending a command frame to the card.
    /// </summary>
    public interface IProvider
    {
        #region Properties
        /// <summary>
        /// Sends the named command to the card and returns the response data; the overload also
        /// sends sendData.
        /// </summary>
        DesData ExecuteDESFireCommand(String commandName);
        DesData ExecuteDESFireCommand(String commandName, DesData sendData);

        #endregion

        #region Methods

        /// <summary>
        /// Each check gates a command family, so a view command should query the one that matches
        /// it before executing.
        /// </summary>
        Boolean CanExecuteDESFireCommand();
        Boolean CanExecuteDESFireEV2Command();
        Boolean CanExecuteDESFireLightCommand();
        Boolean CanExecuteISOLayersCommand();

        #endregion

    }
}
