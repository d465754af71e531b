using GALRENIA.Resources;
using ActionService;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Contract that checks whether SAM commands are available and runs them by name.
    /// </summary>
    public interface IProvider
    {
        #region Check SAM Actions

        /// <summary>
        /// Determines if a SAM command is enabled from a SAM AV1 and SAM AV2.
        /// </summary>
        /// <returns>
        /// false, if a command is inactive. Otherwise, true.
        /// </returns>
        /// 
        bool CanExecuteSamAV1AV2Command();


        /// <summary>
        /// Determines if a SAM command is enabled from a SAM AV3.
        /// </summary>
        /// <returns>
        /// false, if a command is inactive. Otherwise, true.
        /// </returns>
        /// 
        bool CanExecuteSamAV3Command();

        #endregion


        #region Execute SAM Actions

        /// <summary>
        /// Executes the SAM Command with the specified command name.
        /// </summary>
        /// <param name="commandName">
        /// Command name.
        /// </param>
        /// <returns>
        /// Received data from the SAM.
        /// </returns>
        /// 
        SamData ExecuteSamCommand(string commandName);


        /// <summary>
        /// Executes the SAM Command with the specified command name.
        /// </summary>
        /// <param name="commandName">
        /// Command name.
        /// </param>
        /// <param name="sendData">
        /// Send data to the SAM.
        /// </param>
        /// <returns>
        /// Received data from the SAM.
        /// </returns>
        /// 
        SamData ExecuteSamCommand(string commandName, SamData sendData);

        #endregion
    }
}
