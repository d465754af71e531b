using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Log;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// specifies the MFRC52X control model
    /// </summary>
    public class MFRC52XModel : BaseModel, IMFRC52XModel
    {
        /// <summary>
        /// specifies the SAM Provider Object used in this plugin 
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// specifies the container for unity IoC framework
        /// </summary>
        private readonly IUnityContainer m_container;

        /// <summary>
        /// specifies the register list collection
        /// </summary>
        private ObservableCollection<string> m_RCRegisterList;

        /// <summary>
        /// specifies the timeout list collection
        /// </summary>
        private ObservableCollection<string> m_TimeoutList;

        /// <summary>
        /// specifies the currently selected register
        /// </summary>
        private string m_SelectedRCRegister;

        /// <summary>
        /// specifies the currently selected timeout
        /// </summary>
        private string m_SelectedTimeout;

        /// <summary>
        /// holds the selected read/write data
        /// </summary>
        private IList m_SelectedReadWriteData;

        /// <summary>
        /// holds the selected register load data
        /// </summary>
        private IList m_SelectedRegisterLoadData;

        /// <summary>
        /// specifies the array of register write data for write operation
        /// </summary>
        private ObservableCollection<RegisterData> m_registerReadWriteData = new ObservableCollection<RegisterData>();

        /// <summary>
        /// specifies the array of register data for load operation
        /// </summary>
        private ObservableCollection<RegisterData> m_registerLoadData = new ObservableCollection<RegisterData>();

        /// <summary>
        /// specifies the RC_ReadRegister Command for the ReadRegister Button in the UI
        /// </summary>
        private RelayCommand m_Cmd_RC_ReadRegisterCommand;

        /// <summary>
        /// specifies the RC_WriteRegister Command for the WriteRegister Button in the UI
        /// </summary>
        private RelayCommand m_Cmd_RC_WriteRegisterCommand;

        /// <summary>
        /// specifies the RC_Init Command for the Init Button in the UI
        /// </summary>
        private RelayCommand m_Cmd_RC_InitCommand;

        /// <summary>
        /// specifies the RC_RFControl Command for the RF Control Button in the UI
        /// </summary>
        private RelayCommand m_Cmd_RC_RFControlCommand;

        /// <summary>
        /// specifies the RC_LoadRegisterValueSet Command for the RC_LoadRegisterValueSet Button in the UI
        /// </summary>
        private RelayCommand m_Cmd_RC_LoadRegisterValueSetCommand;

        /// <summary>
        /// constructor for the model
        /// </summary>
        /// <param name="container">specifies the container</param>
        public MFRC52XModel(IUnityContainer container)
            : base("MFRC52X Control", container)
        {
            m_container = container;
            // The provider is resolved by the name "SAMProvider", so that name must stay in step
            // with the name it is registered under in the container.
            m_provider = m_container.Resolve<IProvider>("SAMProvider");

            LoadRegisterMask = MaskType.Hex;
            m_RCRegisterList = new ObservableCollection<string>();
            // Eight register-set numbers are offered, 0x00 through 0x07; Init and
            // LoadRegisterValueSet both send the selected entry as a single byte.
            for (int i = 0; i <= 7; i++)
            {
                m_RCRegisterList.Add(HexStringConverter.ByteToString((byte)i, MaskType.Hex));
            }
            // The first entry is selected, so Init and LoadRegisterValueSet always have a
            // register-set number to send until a restored or bound value replaces it.
            m_SelectedRCRegister = m_RCRegisterList.First();

            TimeoutMask = MaskType.Hex;
            // A single default timeout is offered, in hex to match TimeoutMask; 0x0400 is 1024
            // once RF Control parses it to a ushort.
            m_TimeoutList = new ObservableCollection<string>
            {
                "0x0400"
            };

            m_SelectedTimeout = m_TimeoutList.First();

            // Rows are created for addresses 0x00 through 0x7F, 128 in all, each written as "0x"
            // plus two hex digits with a data value of "0x00". Read and write strip the first two
            // characters of these strings, so the "0x" prefix must be kept.
            for (int i = 0; i <= 127; i++)
            {
                m_registerReadWriteData.Add(new RegisterData(false, string.Format("0x{0:X2}", i), "0x00"));
            }
            // One row starts out selected, so a read or write sent before the user picks anything
            // covers address 0x00 rather than nothing.
            m_SelectedReadWriteData = new List<RegisterData>();
            m_SelectedReadWriteData.Add(m_registerReadWriteData.First());

            // The load set starts with a single row at address 0x00, selected for the same reason.
            m_registerLoadData.Add(new RegisterData(false, string.Format("0x{0:X2}", 0), "0x00"));
            m_SelectedRegisterLoadData = new List<RegisterData>();
            m_SelectedRegisterLoadData.Add(m_registerLoadData.First());
        }

        /// <summary>
        /// getter and setter for Register List
        /// </summary>
        public ObservableCollection<string> RCRegisterList
        {
            get
            {
                return m_RCRegisterList;
            }
            set
            {
                m_RCRegisterList = value;
                Notify("RCRegisterList");
            }
        }

        /// <summary>
        /// getter and setter for Selected Register
        /// </summary>
        public string SelectedRCRegister
        {
            get
            {
                return m_SelectedRCRegister;
            }
            set
            {
                m_SelectedRCRegister = value;
                Notify("SelectedRCRegister");
            }
        }

        /// <summary>
        /// getter and setter for Tiemout list
        /// </summary>
        public ObservableCollection<string> TimeoutList
        {
            get
            {
                return m_TimeoutList;
            }
            set
            {
                m_TimeoutList = value;
                Notify("TimeoutList");
            }
        }

        /// <summary>
        /// getter and setter for Selected Time out
        /// </summary>
        public string SelectedTimeout
        {
            get
            {
                return m_SelectedTimeout;
            }
            set
            {
                m_SelectedTimeout = value;
                // A null value is stored but raises no change notice.
                if (value != null)
                    Notify("SelectedTimeout");
            }
        }

        /// <summary>
        /// getter and setter for data collection for read/write operations
        /// </summary>
        public ObservableCollection<RegisterData> ReadWriteRegisterData
        {
            get
            {
                return m_registerReadWriteData;
            }
            set
            {
                m_registerReadWriteData = value;
                Notify("ReadWriteRegisterData");
            }
        }

        /// <summary>
        /// getter and setter for data collection for load register operations
        /// </summary>
        public ObservableCollection<RegisterData> LoadRegisterData
        {
            get
            {
                return m_registerLoadData;
            }
            set
            {
                m_registerLoadData = value;
                Notify("LoadRegisterData");
            }
        }

        /// <summary>
        /// getter and setter for LoadRegister data mask
        /// </summary>
        public MaskType LoadRegisterMask { get; set; }

        /// <summary>
        /// getter and setter for MFRC5200 Time out data mask
        /// </summary>
        public MaskType TimeoutMask { get; set; }

        /// <summary>
        /// getter and setter for selected read/write data
        /// </summary>
        public IList SelectedReadWriteRegisterData
        {
            get
            {
                return m_SelectedReadWriteData;
            }
            set
            {
                m_SelectedReadWriteData = value;
                Notify("SelectedReadWriteRegisterData");
            }
        }

        /// <summary>
        /// getter and setter for selected register load data
        /// </summary>
        public IList SelectedRegisterLoadData
        {
            get
            {
                return m_SelectedRegisterLoadData;
            }
            set
            {
                m_SelectedRegisterLoadData = value;
                Notify("SelectedRegisterLoadData");
            }
        }

        /// <summary>
        /// getter and setter for the RC_ReadRegister Command.
        /// </summary>
        public ICommand Cmd_RC_ReadRegisterCommand
        {
            get
            {
                return m_Cmd_RC_ReadRegisterCommand ?? (m_Cmd_RC_ReadRegisterCommand = new RelayCommand(ExecuteCmd_RC_ReadRegisterCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// getter and setter for the RC_WriteRegister Command.
        /// </summary>
        public ICommand Cmd_RC_WriteRegisterCommand
        {
            get
            {
                return m_Cmd_RC_WriteRegisterCommand ?? (m_Cmd_RC_WriteRegisterCommand = new RelayCommand(ExecuteCmd_RC_WriteRegisterCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// getter and setter for the RC_Init Command.
        /// </summary>
        public ICommand Cmd_RC_InitCommand
        {
            get
            {
                return m_Cmd_RC_InitCommand ?? (m_Cmd_RC_InitCommand = new RelayCommand(ExecuteCmd_RC_InitCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// getter and setter for the RC RFControl Command.
        /// </summary>
        public ICommand Cmd_RC_RFControlCommand
        {
            get
            {
                return m_Cmd_RC_RFControlCommand ?? (m_Cmd_RC_RFControlCommand = new RelayCommand(ExecuteCmd_RC_RFControlCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// getter and setter for the LoadRegisterValueSet Command.
        /// </summary>
        public ICommand Cmd_RC_LoadRegisterValueSetCommand
        {
            get
            {
                return m_Cmd_RC_LoadRegisterValueSetCommand ?? (m_Cmd_RC_LoadRegisterValueSetCommand = new RelayCommand(ExecuteCmd_RC_LoadRegisterValueSetCommand, CanExecuteCommand));
            }
        }

        #region Methods

        /// <summary>
        /// specifies the Execute method of the model
        /// </summary>
        public override void Execute()
        {

        }
        
        /// <summary>
        /// Descrialize the Object
        /// </summary>
        /// <param name="stream">stream to read from</param>
        /// <param name="formatter">specifies the formatter to use</param>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            // The read order must match Serialize exactly: the formatter gives back objects one by
            // one with nothing that names them, so reordering either method breaks every saved
            // setting. A stream with fewer or different objects fails on the cast or the read, and
            // the exception is passed on to the caller.
            try
            {
                RCRegisterList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedRCRegister = (string)formatter.Deserialize(stream);
                TimeoutList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedTimeout = (string)formatter.Deserialize(stream);
                ReadWriteRegisterData = (ObservableCollection<RegisterData>)formatter.Deserialize(stream);
                LoadRegisterData = (ObservableCollection<RegisterData>)formatter.Deserialize(stream);
                LoadRegisterMask = (MaskType)formatter.Deserialize(stream);
                TimeoutMask = (MaskType)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Serialize the Object
        /// </summary>
        /// <param name="stream">stream to write to</param>
        /// <param name="formatter">specifies the formatter to use</param>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            // The write order fixes the stream layout that Deserialize reads back. Adding a field
            // means adding it at the same position in both methods.
            try
            {
                formatter.Serialize(stream, RCRegisterList);
                formatter.Serialize(stream, SelectedRCRegister);
                formatter.Serialize(stream, TimeoutList);
                formatter.Serialize(stream, SelectedTimeout);
                formatter.Serialize(stream, ReadWriteRegisterData);
                formatter.Serialize(stream, LoadRegisterData);
                formatter.Serialize(stream, LoadRegisterMask);
                formatter.Serialize(stream, TimeoutMask);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// can Execute Commands
        /// </summary>
        /// <param name="arg">specifies the command argument</param>
        /// <returns>true if can Execute the Command</returns>
        private bool CanExecuteCommand(object arg)
        {
            // Every command on this screen can run only while the provider says SAM AV1/AV2
            // commands can be executed.
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        /// <summary>
        /// Executes RC_ReadRegisterCommand from the provider
        /// </summary>
        /// <param name="arg">meta data for the command execution</param>
        private void ExecuteCmd_RC_ReadRegisterCommand(object arg)
        {
            // The work is queued on the dispatcher so the selected rows are read, and any data
            // written back, on the thread that owns the bound collections. The provider call
            // therefore also runs on that thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                var address = new StringBuilder();

                foreach (var regData in SelectedReadWriteRegisterData)
                {
                    // Each selected register string loses its "0x" prefix and the hex digits are
                    // joined. For example, rows 0x05 and 0x10 give "0510", which becomes the bytes
                    // {0x05, 0x10}. The addresses go out in the order of the selection list, not
                    // in address order.
                    address.Append(((RegisterData)regData).Register.Remove(0, 2));
                }

                var addressValues = address.ToString();

                byte[] regAddress = HexStringConverter.StringToByteArray(addressValues, MaskType.Hex);

                SamData data = new SamData();
                data.ArgumentMap.Add("Address", new List<object>() { regAddress, typeof(byte[]) });

                SamData samDataResponse;
                samDataResponse = m_provider.ExecuteSamCommand("RC_ReadRegister", data);
                // A null response or a non-zero status leaves the displayed values unchanged.
                if (samDataResponse != null)
                {
                    if (samDataResponse.Status == 0)
                    {
                        // Values are matched to the selected rows by position, so the reply is
                        // taken to hold one byte per address sent, in the same order.
                        byte[] regValues = (byte[])samDataResponse.ArgumentMap["Value"][0];

                        int regValIndex = 0;
                        foreach (var regData in SelectedReadWriteRegisterData)
                        {
                            ((RegisterData)regData).Data = HexStringConverter.ByteToString(regValues[regValIndex++], MaskType.Hex);
                        }
                    }

                }

            }));
        }

        /// <summary>
        /// Executes RC_WriteRegisterCommand from the provider
        /// </summary>
        /// <param name="arg">meta data for the command execution</param>
        private void ExecuteCmd_RC_WriteRegisterCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                // Each selected row adds an address byte and then a data byte. For example, row
                // 0x05 with data 0xAB and row 0x10 with data 0x01 give {0x05, 0xAB, 0x10, 0x01}.
                var addresAndValue = new StringBuilder();

                foreach (var regData in SelectedReadWriteRegisterData)
                {
                    addresAndValue.Append(((RegisterData)regData).Register.Remove(0, 2));
                    // Data must keep the same "0x" plus two digits form as the register, or the
                    // address and value pairs shift out of step.
                    addresAndValue.Append(((RegisterData)regData).Data.Remove(0, 2));
                }

                var values = addresAndValue.ToString();

                byte[] regBytes = HexStringConverter.StringToByteArray(values, MaskType.Hex);

                SamData data = new SamData();
                data.ArgumentMap.Add("Data", new List<object>() { regBytes, typeof(byte[]) });
                // The response is not checked here.
                m_provider.ExecuteSamCommand("RC_WriteRegister", data);

            }));

        }

        /// <summary>
        /// Executes RC_InitCommand from the provider
        /// </summary>
        /// <param name="arg">meta data for the command execution</param>
        private void ExecuteCmd_RC_InitCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {

                // The selected entry, such as "0x03", is sent as one byte naming the register set
                // to initialise.
                byte regData = HexStringConverter.StringToByte(SelectedRCRegister, MaskType.Hex);

                SamData data = new SamData();
                data.ArgumentMap.Add("LoadReg", new List<object>() { regData, typeof(byte) });
                m_provider.ExecuteSamCommand("RC_Init", data);

            }));
        }

        /// <summary>
        /// Executes RC_RFControlCommand from the provider
        /// </summary>
        /// <param name="arg">meta data for the command execution</param>
        private void ExecuteCmd_RC_RFControlCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {

                // The timeout is parsed using TimeoutMask, not a fixed hex mask, so a restored
                // mask changes how the selected text is read. The value must fit in a ushort.
                ushort time = HexStringConverter.StringToUShort(SelectedTimeout, TimeoutMask);

                SamData data = new SamData();
                data.ArgumentMap.Add("Time", new List<object>() { time, typeof(ushort) });
                m_provider.ExecuteSamCommand("RC_RFControl", data);

            }));
        }

        /// <summary>
        /// Executes RC_LoadRegisterValueSet from the provider
        /// </summary>
        /// <param name="arg">meta data for the command execution</param>
        private void ExecuteCmd_RC_LoadRegisterValueSetCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                var addrsAndValue = new StringBuilder();

                // The selection is an untyped IList, so OfType keeps only the RegisterData items
                // and skips anything else.
                List<RegisterData> regStoreData = SelectedRegisterLoadData.OfType<RegisterData>().ToList();
                foreach (RegisterData regData in regStoreData)
                {
                    // Address and value bytes are interleaved in the same way as for
                    // RC_WriteRegister.
                    addrsAndValue.Append(regData.Register.Remove(0, 2));
                    addrsAndValue.Append(regData.Data.Remove(0, 2));
                }

                // The register-set number to store into is taken from the same selection that Init
                // uses.
                byte regNumber = HexStringConverter.StringToByte(SelectedRCRegister, MaskType.Hex);
                byte[] addressValues = HexStringConverter.StringToByteArray(addrsAndValue.ToString(), MaskType.Hex);

                SamData data = new SamData();
                data.ArgumentMap.Add("StoreReg", new List<object>() { regNumber, typeof(byte) });
                data.ArgumentMap.Add("Value", new List<object>() { addressValues, typeof(byte[]) });
                m_provider.ExecuteSamCommand("RC_LoadRegisterValueSet", data);
            }));
        }

        #endregion
    }
}
