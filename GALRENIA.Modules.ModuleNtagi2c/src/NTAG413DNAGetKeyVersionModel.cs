/*
 * Lists the five key numbers of an NTAG 413 DNA application and fills in the version the card
 * reports for each row the user has selected. The constructor builds the rows with placeholder
 * values. The command then queues, on the dispatcher, one provider call per selected row under the
 * provider command given at construction. Each call's result is written straight back into its own
 * row. The view supplies the selection through SelectedKeyVersionData.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleDESFire;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The NTAG 413 DNA "Get Key Version " page: one row per key of the application (key numbers
    /// 00 to 04); Get Key Version fills in the version of each selected row.
    /// </summary>
    public class NTAG413DNAGetKeyVersionModel : BaseModel, INTAG413DNAGetKeyVersionModel
    {
        private readonly IProvider m_provider;
        private readonly string m_providerCommand;
        private RelayCommand m_Cmd_GetKeyVerCommand;
        private ObservableCollection<DESFireSecurityData> m_KeyVersionData = new ObservableCollection<DESFireSecurityData>();
        private List<DESFireSecurityData> m_SelectedKeyVersionData = new List<DESFireSecurityData>();

        public NTAG413DNAGetKeyVersionModel(IUnityContainer container)
            : this("Get Key Version ", "Get Key Version", container)
        {
        }

        /// <summary>
        /// The 424 DNA pages use the same rows with their own provider command.
        /// </summary>
        protected NTAG413DNAGetKeyVersionModel(string commandName, string providerCommand, IUnityContainer container)
            : base(commandName, container)
        {
            m_provider = container.Resolve<IProvider>("Ntagi2cProvider");
            m_providerCommand = providerCommand;
            // Builds rows 00 to 04 inclusive, each index formatted as two uppercase hex digits
            // (index 4 gives "04"), each showing "???" until it is read.
            for (int index = 0; index <= 4; index++)
            {
                m_KeyVersionData.Add(new DESFireSecurityData(string.Format("{0:X2}", index), "???"));
            }
        }

        public ObservableCollection<DESFireSecurityData> KeyVersionData
        {
            get { return m_KeyVersionData; }
            set { m_KeyVersionData = value; Notify("KeyVersionData"); }
        }

        /// <summary>
        /// Replaced as a whole by its setter; an empty list makes the command do nothing.
        /// </summary>
        public List<DESFireSecurityData> SelectedKeyVersionData
        {
            get { return m_SelectedKeyVersionData; }
            set { m_SelectedKeyVersionData = value; Notify("SelectedKeyVersionData"); }
        }

        public ICommand Cmd_GetKeyVerCommand
        {
            get { return m_Cmd_GetKeyVerCommand ?? (m_Cmd_GetKeyVerCommand = new RelayCommand(ExecuteGetKeyVersion, CanExecuteCommand)); }
        }

        private bool CanExecuteCommand(object arg)
        {
            // Availability depends only on the provider, not on whether any row is selected.
            return m_provider.CanExecuteNtagi2cCommand();
        }

        /// <summary>
        /// Each selected row asks for its key's version; a refused key shows "???".
        /// </summary>
        private void ExecuteGetKeyVersion(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                // Rows are read one after another; a refusal for one row does not stop the rest.
                foreach (DESFireSecurityData row in SelectedKeyVersionData)
                {
                    Ntagi2cData inputData = new Ntagi2cData();
                    // The row's Block holds its key number as text, converted back to a byte for
                    // the card.
                    inputData.ArgumentMap.Add("KeyNo", new List<object>() { row.Block.StringToByte(), typeof(byte) });
                    // Key set 0 is sent for every row.
                    inputData.ArgumentMap.Add("KeySetNo", new List<object>() { (byte)0, typeof(byte) });
                    Ntagi2cData result = m_provider.ExecuteNtagi2cCommand(m_providerCommand, inputData);
                    // On success the returned Value bytes become the row's hex text; the row
                    // object is updated in place rather than replaced.
                    row.Value = (result.Status == 0) ? ((byte[])result.ArgumentMap["Value"][0]).ByteArrayToString2() : "???";
                }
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
