/*
 * Reads the SDM read counter of one chosen file from an NTAG 413 DNA card and shows it for
 * binding. Running the command queues work on the dispatcher that builds an argument map with the
 * communication mode and file number. It sends that map through the named Ntagi2c provider under
 * the provider command given at construction. It then reverses the returned counter bytes and
 * stores them as hex in SDMReadCounter. The file list, selection and result are plain notifying
 * properties, and the provider alone decides whether the command can run.
 */
using System;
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

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The NTAG 413 DNA "Read NFC Counter " page: the SDM read counter of the selected file, shown
    /// as hex, most significant byte first.
    /// </summary>
    public class NTAG413DNAGetFileCountersModel : BaseModel, INTAG413DNAGetFileCountersModel
    {
        // The card answers the counters fully enciphered.
        private const byte COMM_FULL = 0x30;

        /// <summary>
        /// Resolved by its registration name in the constructor; both enabling the command and
        /// running it go through this provider.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly string m_providerCommand;
        private RelayCommand m_Cmd_GetFileCountersCommand;
        /// <summary>
        /// The selectable file numbers as two-digit hex strings; the default selection "02" is one
        /// of them.
        /// </summary>
        private ObservableCollection<string> m_FileIDList = new ObservableCollection<string> { "01", "02", "03" };
        private string m_SelectedFileID = "02";
        private string m_SDMReadCounter = "";

        public NTAG413DNAGetFileCountersModel(IUnityContainer container)
            : this("Read NFC Counter ", "Get File Counters", container)
        {
        }

        /// <summary>
        /// The 424 DNA pages read the same counter with their own provider command.
        /// </summary>
        protected NTAG413DNAGetFileCountersModel(string commandName, string providerCommand, IUnityContainer container)
            : base(commandName, container)
        {
            m_provider = container.Resolve<IProvider>("Ntagi2cProvider");
            m_providerCommand = providerCommand;
        }

        public ObservableCollection<string> FileIDList
        {
            get { return m_FileIDList; }
            set { m_FileIDList = value; Notify("FileIDList"); }
        }

        public string SelectedFileID
        {
            get { return m_SelectedFileID; }
            set { m_SelectedFileID = value; Notify("SelectedFileID"); }
        }

        public string SDMReadCounter
        {
            get { return m_SDMReadCounter; }
            set { m_SDMReadCounter = value; Notify("SDMReadCounter"); }
        }

        public ICommand Cmd_GetFileCountersCommand
        {
            // Created on first read and then reused, so the view always binds to the same command
            // instance.
            get { return m_Cmd_GetFileCountersCommand ?? (m_Cmd_GetFileCountersCommand = new RelayCommand(ExecuteGetFileCounters, CanExecuteCommand)); }
        }

        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }

        private void ExecuteGetFileCounters(object arg)
        {
            // Queued at Normal priority, so the handler returns before the card is contacted and
            // SDMReadCounter is set later.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                Ntagi2cData inputData = new Ntagi2cData();
                inputData.ArgumentMap.Add("Option", new List<object>() { COMM_FULL, typeof(byte) });
                inputData.ArgumentMap.Add("FileID", new List<object>() { SelectedFileID.StringToByte(), typeof(byte) });
                Ntagi2cData result = m_provider.ExecuteNtagi2cCommand(m_providerCommand, inputData);
                if (result.Status == 0)
                {
                    // The counter comes least significant byte first.
                    byte[] counter = ((byte[])result.ArgumentMap["FileCounter"][0]).Clone() as byte[];
                    // Array.Reverse works in place, which is why the provider's array is cloned
                    // first; for example card bytes 05 00 00 become 00 00 05, read as 0x000005.
                    Array.Reverse(counter);
                    SDMReadCounter = counter.ByteArrayToString2();
                }
                else
                {
                    // A failed call clears the field so no counter from an earlier read stays on
                    // screen.
                    SDMReadCounter = "";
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
