/*
 * Checks whether commands may run and runs them by name, optionally with send data, returning
 * IsoLayersData; also holds the selected UID bytes.
 */
using System;

namespace GALRENIA.Modules.ModuleISOlayers
{
    public interface IProvider
    {
        
        bool CanExecuteISOlayersCommand();

        byte[] SelectedUid { get; set; }

        ActionService.IsoLayersData ExecuteISOlayersCommand(String commandName);

        ActionService.IsoLayersData ExecuteISOlayersCommand(String commandName, ActionService.IsoLayersData sendData);
    }
}
