/*
 * Fetches the card UID from an NTAG 424 DNA card through the named Ntagi2c provider and shows it
 * as hex. The command is enabled whenever the provider says a command can run. When run, it queues
 * a call with an empty argument map on the dispatcher. It writes the returned CardUID bytes into
 * CardUID, or an empty string on failure.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The NTAG 424 DNA "Get CardUID" pages: the card's UID, which it gives only after an
    /// authentication, shown as hex.
    /// </summary>
    public class NTAG424DNAGetCardUIDModel : BaseModel, INTAG424DNAGetCardUIDModel
    {
        private readonly IProvider m_provider;
        private RelayCommand m_Cmd_GetCardUIDCommand;
        private string m_CardUID = "";

        public NTAG424DNAGetCardUIDModel(IUnityContainer container)
            : base("Get CardUID", container)
        {
            m_provider = container.Resolve<IProvider>("Ntagi2cProvider");
        }

        public string CardUID
        {
            get { return m_CardUID; }
            set { m_CardUID = value; Notify("CardUID"); }
        }

        public ICommand Cmd_GetCardUIDCommand
        {
            // Built on first read and reused afterwards.
            get { return m_Cmd_GetCardUIDCommand ?? (m_Cmd_GetCardUIDCommand = new RelayCommand(ExecuteGetCardUID, CanExecuteCommand)); }
        }

        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }

        private void ExecuteGetCardUID(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                // No arguments are needed, so a fresh, empty Ntagi2cData is sent.
                Ntagi2cData result = m_provider.ExecuteNtagi2cCommand("NTAG424DNA Get CardUID", new Ntagi2cData());
                // A failure clears the field so an earlier UID is not left showing.
                CardUID = (result.Status == 0) ? ((byte[])result.ArgumentMap["CardUID"][0]).ByteArrayToString2() : "";
            }));
        }

        public override void Execute()
        {
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }
    }
}
