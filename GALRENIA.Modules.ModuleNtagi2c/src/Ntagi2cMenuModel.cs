using GALRENIA.Modules.ModuleISOlayers;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// View model for the NTAG menu: the protocol menu's model (its RecentFileModel included)
    /// under the contract this module names.
    /// </summary>
    public class Ntagi2cMenuModel : ISOlayersMenuModel, INtagi2cMenuModel
    {
    }
}
