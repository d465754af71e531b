using System.Windows.Input;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Contract for exporting a PKI key, private or public part.
    /// </summary>
    public interface IExportKeyModel
    {
        ICommand Cmd_PKI_ExportPrivateKeyCommand { get; }
        ICommand Cmd_PKI_ExportPublicKeyCommand { get; }
    }
}
