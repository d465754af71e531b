/*
 * Reads the TagTamper status through the provider and shows its first byte as the permanent state
 * and its second as the current one. The page's command runs only while the provider allows
 * commands, and the read itself is queued on the dispatcher.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The NTAG 424 DNA TagTamper "Get TT Status" page: the permanent and the current state of the
    /// tamper loop, each one letter ('C' closed, 'O' open, 'I' invalid).
    /// </summary>
    public class NTAG424DNAGetTTStatusModel : BaseModel, INTAG424DNAGetTTStatusModel
    {
        private readonly IProvider m_provider;
        private RelayCommand m_Cmd_GetTTStatusCommand;
        private string m_TTPermStatus = "";
        private string m_TTCurrStatus = "";

        public NTAG424DNAGetTTStatusModel(IUnityContainer container)
            : base("Get TT Status", container)
        {
            m_provider = container.Resolve<IProvider>("Ntagi2cProvider");
        }

        public string TTPermStatus
        {
            get { return m_TTPermStatus; }
            set { m_TTPermStatus = value; Notify("TTPermStatus"); }
        }

        public string TTCurrStatus
        {
            get { return m_TTCurrStatus; }
            set { m_TTCurrStatus = value; Notify("TTCurrStatus"); }
        }

        public ICommand Cmd_GetTTStatusCommand
        {
            // Created on first use and then reused, so every binding gets the same command.
            get { return m_Cmd_GetTTStatusCommand ?? (m_Cmd_GetTTStatusCommand = new RelayCommand(ExecuteGetTTStatus, CanExecuteCommand)); }
        }

        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }

        private void ExecuteGetTTStatus(object arg)
        {
            // BeginInvoke queues the read on the Dispatcher and returns at once; the fields update
            // when it runs.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                Ntagi2cData result = m_provider.ExecuteNtagi2cCommand("NTAG424DNA Get TTStatus", new Ntagi2cData());
                // Any nonzero status leaves status null, so both fields are cleared to empty
                // rather than keeping an old reading.
                byte[] status = (result.Status == 0) ? (byte[])result.ArgumentMap["TTStatus"][0] : null;
                // Each field takes one byte as ASCII: bytes 'C' and 'O' give a permanent state C
                // and a current state O, and a one-byte reply sets only the permanent one.
                TTPermStatus = (status != null && status.Length > 0) ? Encoding.ASCII.GetString(status, 0, 1) : "";
                TTCurrStatus = (status != null && status.Length > 1) ? Encoding.ASCII.GetString(status, 1, 1) : "";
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
