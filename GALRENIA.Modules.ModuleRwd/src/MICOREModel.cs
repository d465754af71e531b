/*
 * Serves as the bindable model for a reader/writer page. It offers 64 register rows, sixteen key
 * numbers and two preset key strings to the view, and turns button commands into named calls on a
 * provider resolved from the container. Each command queues its work on the dispatcher, builds an
 * RwdData argument map whose entries pair a value with its type, and calls ExecuteRwdCommand; a
 * read copies the returned byte back into the row's Data. Whether a command is enabled is decided
 * by resolving NewProfileModel at each query. Only the register table is serialized.
 */
namespace GALRENIA.Modules.ModuleRwd
{
    using ControlsAndUtilities.Utilities;
    using Core;
    using Microsoft.Practices.Composite.Events;
    using Microsoft.Practices.Unity;
    using Properties;
    using PageManager.Core;
    using ProfileManager.Core;
    using Resources;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Input;
    using ActionService;

    /// <summary>
    /// The base constructor receives the display name "MICORE 1, 2"; Execute does nothing, so all
    /// device work goes through the ICommand properties.
    /// </summary>
    public class MICOREModel : BaseModel, IMICOREModel
    {
        #region member variables

        /// <summary>
        /// Resolved by the registration name "RwdProvider"; every command string below is sent
        /// through this one instance.
        /// </summary>
        private readonly IProvider m_provider;

        /// <summary>
        /// Kept so that NewProfileModel is resolved fresh at every CanExecute query instead of
        /// being cached here.
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Used only to publish FieldOffEvent after a Field Off call.
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// The rows the view has selected; the read and write loops cast each item to RegisterData,
        /// so an item of any other type throws InvalidCastException inside the queued work.
        /// </summary>
        private System.Collections.IList m_SelectedReadWriteData;

        /// <summary>
        /// Maps a two-digit hex label to its byte: 16 entries, "00" to 0 through "0F" to 15.
        /// </summary>
        private Dictionary<string, byte> m_KeyNumbers;

        /// <summary>
        /// Only the Value of this pair is sent, as the KeyNo argument of a single key write.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumber;

        private ObservableCollection<string> m_KeyAList;

        private String m_SelectedKeyA;

        private ObservableCollection<string> m_KeyBList;

        private String m_SelectedKeyB;

        private string m_ModeOfTime;

        /// <summary>
        /// Filled in the constructor with one row per address 0x00 to 0x3F, each holding data "00"
        /// and a false flag.
        /// </summary>
        private ObservableCollection<RegisterData> m_registerReadWriteData =
            new ObservableCollection<RegisterData>();

        #endregion

        #region constructors

        public MICOREModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("MICORE 1, 2", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // Named resolution; an unregistered name makes Unity throw, and the model is then not
            // built.
            m_provider = container.Resolve<IProvider>("RwdProvider");

            //Load list of registers and their related commands, defaulting to false. Register keys
            //are presented to the user as thier hex representations.
            for (var k = 0; k <= 0x3f; k++)
                m_registerReadWriteData.Add(new RegisterData(false, string.Format("{0:X2}", k), "00"));

            //Select reserved register to default selection
            m_SelectedReadWriteData = new List<RegisterData> { m_registerReadWriteData.First() };

            //Load key numbers for write keys command
            m_KeyNumbers = new Dictionary<string, byte>();
            // k runs from 0 to 15 inclusive, so the labels and bytes stay two hex digits wide.
            for (var k = 0; k <= 0xf; k++)
                m_KeyNumbers.Add(string.Format("{0:X2}", k), (byte)k);
            // The default is whichever pair the dictionary enumerates first.
            m_SelectedKeyNumber = m_KeyNumbers.First();

            // Initialize the values shown for the KeyA & KeyB drop down lists
            m_KeyAList = new ObservableCollection<String>() { "000000000000", "FFFFFFFFFFFF" };
            // The first preset is the default for key A.
            m_SelectedKeyA = m_KeyAList.First();

            //Select same key list for Key B
            m_KeyBList = new ObservableCollection<String>(m_KeyAList);
            // A new collection is built from the same strings, so later edits to one list do not
            // change the other.
            m_SelectedKeyB = m_KeyBList.First();

            // Set the Mod of Time Processing Time as default value
            m_ModeOfTime = "ProcessingTime";
        }

        #endregion

        #region properties

        /// <summary>
        /// Deserialize assigns through this setter, so a loaded table raises a change notification
        /// and the view rebinds.
        /// </summary>
        public ObservableCollection<RegisterData> ReadWriteRegisterData
        {
            get { return m_registerReadWriteData; }
            set
            {
                m_registerReadWriteData = value;
                Notify("ReadWriteRegisterData");
            }
        }

        /// <summary>
        /// The commands read this list when their queued work runs, not when the button is pressed.
        /// </summary>
        public System.Collections.IList SelectedReadWriteRegisterData
        {
            get { return m_SelectedReadWriteData; }
            set
            {
                m_SelectedReadWriteData = value;
                Notify("SelectedReadWriteRegisterData");
            }
        }

        /// <summary>
        /// Read-only; the set of key numbers is fixed by the constructor.
        /// </summary>
        public Dictionary<string, byte> KeyNumbers
        {
            get { return m_KeyNumbers; }
        }

        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set
            {
                m_SelectedKeyNumber = value;
                Notify("SelectedKeyNumber");
            }
        }

        public ObservableCollection<string> KeyAList
        {
            get { return this.m_KeyAList; }
            set
            {
                this.m_KeyAList = value;
                Notify("KeyAList");
            }
        }

        public String SelectedKeyA
        {
            get { return m_SelectedKeyA; }
            set
            {
                m_SelectedKeyA = value;
                Notify("SelectedKeyA");
            }
        }

        public ObservableCollection<string> KeyBList
        {
            get { return this.m_KeyBList; }
            set
            {
                this.m_KeyBList = value;
                Notify("KeyBList");
            }
        }

        public String SelectedKeyB
        {
            get { return this.m_SelectedKeyB; }
            set
            {
                this.m_SelectedKeyB = value;
                Notify("SelectedKeyB");
            }
        }

        public string ModeOfTime
        {
            get { return m_ModeOfTime; }
            set
            {
                m_ModeOfTime = value;
                Notify("ModeOfTime");
            }
        }
        #endregion

        #region command objects & properties

        private RelayCommand m_Cmd_ReadRegisterCommand;

        private RelayCommand m_Cmd_WriteRegisterCommand;

        private RelayCommand m_Cmd_RfResetCommand;

        private RelayCommand m_Cmd_FieldOffCommand;

        private RelayCommand m_Cmd_FieldOnCommand;

        private RelayCommand m_Cmd_WriteKeyCommand;

        private RelayCommand m_Cmd_WriteAllKeyCommand;

        /// <summary>
        /// Each command is built on first access and cached, so the view always binds to the same
        /// instance; RelayCommand pairs the handler with its enable predicate.
        /// </summary>
        public ICommand Cmd_RfResetCommand
        {
            get
            {
                return m_Cmd_RfResetCommand ?? (m_Cmd_RfResetCommand = new RelayCommand(ExecuteCmd_RfResetCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_FieldOffCommand
        {
            get
            {
                return m_Cmd_FieldOffCommand ?? (m_Cmd_FieldOffCommand = new RelayCommand(ExecuteCmd_FieldOffCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_FieldOnCommand
        {
            get
            {
                return m_Cmd_FieldOnCommand ?? (m_Cmd_FieldOnCommand = new RelayCommand(ExecuteCmd_FieldOnCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_ReadRegisterCommand
        {
            get
            {
                return m_Cmd_ReadRegisterCommand ?? (m_Cmd_ReadRegisterCommand = new RelayCommand(ExecuteCmd_ReadRegisterCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_WriteRegisterCommand
        {
            get
            {
                return m_Cmd_WriteRegisterCommand ?? (m_Cmd_WriteRegisterCommand = new RelayCommand(ExecuteCmd_WriteRegisterCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_WriteKeyCommand
        {
            get
            {
                // Both key commands are gated by CanDownloadKey instead of the reader checks.
                return m_Cmd_WriteKeyCommand ?? (m_Cmd_WriteKeyCommand = new RelayCommand(ExecuteCmd_WriteKeyCommand, CanDownloadKey));
            }
        }

        public ICommand Cmd_WriteAllKeyCommand
        {
            get
            {
                return m_Cmd_WriteAllKeyCommand ?? (m_Cmd_WriteAllKeyCommand = new RelayCommand(ExecuteCmd_WriteAllKeyCommand, CanDownloadKey));
            }
        }

        #endregion

        #region method overrides

        public override void Execute()
        {
            return; //No actual command associated with the model.
        }

        /// <summary>
        /// Reads one object and casts it to the register collection; a stream holding anything else
        /// throws InvalidCastException. That exception, like formatter errors, is rethrown with its
        /// stack intact, and the current table is left unchanged.
        /// </summary>
        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                ReadWriteRegisterData = (ObservableCollection<RegisterData>)formatter.Deserialize(stream);
            }
            catch (System.Exception)
            {
                //pass it on down the road
                throw;
            }
        }

        /// <summary>
        /// Only the register table is written, so key selections and ModeOfTime are not kept across
        /// a save and load.
        /// </summary>
        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, ReadWriteRegisterData);
            }
            catch (System.Exception)
            {
                //pass it on down the road
                throw;
            }
        }

        #endregion

        #region EnableCommand, CanDownloadKey
        /// <summary>
        /// The argument is ignored; the result depends only on the profile model and the shared
        /// CommObjects state. The reader name is compared ordinally with "Not Used".
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            NewProfileModel profileModel = m_container.Resolve<NewProfileModel>();

            if (global::ActionService.CommObjects.Instance.m_SelectedPCSCReader != "Not Used")
            {
                // With a PC/SC reader selected, register commands need both an open reader
                // (ReaderOpen reads back inverted) and the DIRECT PC/SC mode.
                return (!profileModel.ReaderOpen && global::ActionService.CommObjects.Instance.pcscMode == global::ActionService.PCSC_MODE.DIRECT);
            }

            // When no PC/SC reader is selected, only the open-reader check applies; the PC/SC
            // mode is not consulted.
            return !profileModel.ReaderOpen;
        }

        /// <summary>
        /// The argument is ignored; the profile flag alone enables both key commands.
        /// </summary>
        private bool CanDownloadKey(object arg)
        {
            // Enable Download Keys only Mifare Type and passing settings form is checked
            NewProfileModel profileModel = m_container.Resolve<NewProfileModel>();
            return profileModel.DownloadMifareKeys;
        }
        #endregion

        #region Execute Methods

        /// <summary>
        /// BeginInvoke returns at once and runs the call later at Normal priority on the dispatcher
        /// thread, so the command has finished before the provider is called. The empty RwdData
        /// carries no arguments and the result is discarded.
        /// </summary>
        private void ExecuteCmd_RfResetCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                var rwdData = new RwdData();
                m_provider.ExecuteRwdCommand("Reset", rwdData);
            }));
        }

        private void ExecuteCmd_FieldOffCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                var rwdData = new RwdData();
                m_provider.ExecuteRwdCommand("Field Off", rwdData);
                // Published after the call whatever the provider returned, because the result is
                // not checked.
                m_eventAggregator.GetEvent<FieldOffEvent>().Publish(new Object());
            }));
        }

        private void ExecuteCmd_FieldOnCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                var rwdData = new RwdData();
                m_provider.ExecuteRwdCommand("Field On", rwdData);
            }));
        }

        private void ExecuteCmd_ReadRegisterCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                // Each selected row is handled in its own provider call, in selection order.
                foreach (RegisterData rd in SelectedReadWriteRegisterData)
                {
                    // Register holds the hex label set in the constructor, for example "3F" for
                    // address 63, and is parsed with the hex mask into the single address byte.
                    var addr = new StringBuilder(); addr.Append(rd.Register);
                    var addrByte = HexStringConverter.StringToByte(addr.ToString(), MaskType.eHexMask);
                    var rwdData = new RwdData();
                    rwdData.ArgumentMap.Add("Address", new List<object>() { addrByte, typeof(byte) });
                    var result = m_provider.ExecuteRwdCommand("Read Register", rwdData);
                    // A null result or any nonzero status leaves the row's Data unchanged, with no
                    // message shown.
                    if (result != null && result.Status == 0)
                    {
                        // The first list element is the value; the cast throws if the provider
                        // stored anything other than a byte.
                        var data = (byte)result.ArgumentMap["Value"][0];
                        rd.Data = HexStringConverter.ByteToString2(data, MaskType.eHexMask);
                    }
                }
            }));
        }

        private void ExecuteCmd_WriteRegisterCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                foreach (RegisterData rd in SelectedReadWriteRegisterData)
                {
                    var addr = new StringBuilder(); addr.Append(rd.Register);
                    var dat = new StringBuilder(); dat.Append(rd.Data);
                    var addrByte = HexStringConverter.StringToByte(addr.ToString(), MaskType.eHexMask);
                    // Data is text the user can edit; it is parsed with the same hex mask, so with
                    // the default "00" value 0 is written.
                    var datByte = HexStringConverter.StringToByte(dat.ToString(), MaskType.eHexMask);
                    var rwdData = new RwdData();
                    rwdData.ArgumentMap.Add("Address", new List<object>() { addrByte, typeof(byte) });
                    rwdData.ArgumentMap.Add("Value", new List<object>() { datByte, typeof(byte) });
                    // The result is discarded, so a failed write leaves no trace in the table.
                    m_provider.ExecuteRwdCommand("Write Register", rwdData);
                }
            }));
        }

        /// <summary>
        /// Serves both the single-key and all-keys buttons; the argument tells them apart.
        /// </summary>
        private void ExecuteCmd_WriteKeyCommand(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                //arg will have a value if the write key all has been clicked.
                var all = false;
                // A null argument means a single write; any non-null value that is not a bool
                // throws InvalidCastException in the queued work.
                if (arg != null)
                    all = (bool)arg;

                // Both keys are parsed from the selected strings when the work runs, so a
                // selection changed before then is used.
                var rwdData = new RwdData();
                //Ensure KeyA and KeyB are formatted properly
                var keyA = HexStringConverter.StringToByteArray(this.SelectedKeyA, MaskType.eHexMask);
                var keyB = HexStringConverter.StringToByteArray(this.SelectedKeyB, MaskType.eHexMask);

                // A single write sends KeyNo, KeyA and KeyB; an all-keys write omits KeyNo and
                // sends KeyA, KeyB and All set to true.
                if (!all) rwdData.ArgumentMap.Add("KeyNo", new List<object>() { SelectedKeyNumber.Value, typeof(byte) });
                rwdData.ArgumentMap.Add("KeyA", new List<object>() { keyA, typeof(byte[]) });
                rwdData.ArgumentMap.Add("KeyB", new List<object>() { keyB, typeof(byte[]) });
                if (all) rwdData.ArgumentMap.Add("All", new List<object>() { all, typeof(bool) });
                // The result is discarded.
                m_provider.ExecuteRwdCommand("Write Key to reader", rwdData);
            }));
        }

        /// <summary>
        /// Calls the single-key command with true, so the all-keys request runs through the same
        /// queued handler.
        /// </summary>
        private void ExecuteCmd_WriteAllKeyCommand(object arg)
        {
            //Pass true to this command to write all keys.
            Cmd_WriteKeyCommand.Execute(true);
       }
        #endregion
    }
}
