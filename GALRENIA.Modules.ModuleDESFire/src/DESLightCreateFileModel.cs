/*
 * Backs a view for creating and deleting a transaction MAC file and for switching TMI collection
 * on a DESFire Light card. The UI binds to the properties here, which keep hex strings and list
 * choices. Each command handler queues its work on the Dispatcher, converts the bound strings to
 * bytes, and fills a DesData argument map. Each map entry is keyed by name and holds the value and
 * its type. The handler then passes the map to the provider under a command name. The provider
 * also decides whether the commands are enabled, and Serialize and Deserialize save and restore
 * part of the settings in one fixed order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;
using System.Linq;
using System.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Resources;
using System.Windows.Input;
using System.Windows.Threading;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class DESLightCreateFileModel : BaseModel, IDESLightCreateFileModel
    {
        #region Members

        /// <summary>
        /// Kept from the constructor so the create handler can resolve the authentication model
        /// when it runs, not at construction.
        /// </summary>
        private IUnityContainer m_container = null;
        /// <summary>
        /// Named "Provider" instance that runs every card command and gates all four commands
        /// through CanExecuteCommand.
        /// </summary>
        private IProvider m_provider = null;
        private ObservableCollection<string> m_CreateFileID = null;
        private ObservableCollection<string> m_CreateFileCommType = null;
        private ObservableCollection<string> m_CreateFileAccessType = null;
        /// <summary>
        /// Pairs of display text and byte, taken from the global key-number lists; only the byte
        /// Value is sent to the card.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        private ObservableCollection<string> m_DivInputList = null;
        /// <summary>
        /// Bound for the view only; the create handler takes its key-store choice from the
        /// authentication model's Sam instead.
        /// </summary>
        private bool? m_HWKeyStore;


        private string m_SelectedCreateFileID = "";
        private string m_SelectedCreateFileCommType = "";
        private string m_SelectedDivInput = "";

        /// <summary>
        /// Four hex nibble choices that ExecuteCreateTranMacCommand packs into the two AccessBytes.
        /// </summary>
        private string m_SelectedCreateFileReadAccess = "";
        private string m_SelectedCreateFileWriteAccess = "";
        private string m_SelectedCreateFileReadWriteAccess = "";
        private string m_SelectedCreateFileChangeAccess = "";

        private string m_CreateFileSize = "";
        /// <summary>
        /// Hex text turned into bytes only when a command runs, so a malformed string fails inside
        /// the queued delegate, not when it is set.
        /// </summary>
        private string m_TMKey = "";
        private string m_TMIBufferVal = "";
        private string m_TMKeyOpt = "";
        private string m_TMKeyVer = "";
        private string m_FileID = "";



        private RelayCommand m_Cmd_CreateTranMacCommand = null;
        private RelayCommand m_Cmd_DESLightDeleteFile = null;
        /// <summary>
        /// Nullable because it binds to a tri-state check box; null is treated like false when the
        /// create command is built.
        /// </summary>
        bool? m_DiversifyAuthentication = false;
        private RelayCommand m_Cmd_ActTMIColCommand = null;
        private RelayCommand m_Cmd_DeActTMIColCommand = null;

        #endregion Members
        /// <summary>
        /// Registers under the title " Create/Delete Transaction MAC File " and fills every choice
        /// list with a default selection before the view binds.
        /// </summary>
        public DESLightCreateFileModel(IUnityContainer container)
            : base(" Create/Delete Transaction MAC File ", container)
        {
            m_container = container;
            // Named resolution; the container must hold an IProvider registered as "Provider", or
            // construction fails.
            m_provider = m_container.Resolve<IProvider>("Provider");

            m_CreateFileSize = "000000";
            // 32 hex characters, which convert to a 16-byte key.
            m_TMKey = "00000000000000000000000000000000";
            m_TMKeyOpt = "02";
            m_TMKeyVer = "00";


            m_CreateFileID = new ObservableCollection<string>();
            // File ID list has a single entry, so the selection can only be "1C" unless the list
            // is replaced, for example by Deserialize.
            m_CreateFileID.Add("1C");
            m_SelectedCreateFileID = m_CreateFileID.First();

            m_CreateFileAccessType = new ObservableCollection<string>();

            m_CreateFileAccessType.Add("00");
            m_CreateFileAccessType.Add("01");
            m_CreateFileAccessType.Add("02");
            m_CreateFileAccessType.Add("03");
            m_CreateFileAccessType.Add("04");
            m_CreateFileAccessType.Add("0E");
            m_CreateFileAccessType.Add("0F");

            // All four access nibbles start at 0E, so the default packed AccessBytes are { 0xEE,
            // 0xEE }.
            m_SelectedCreateFileReadAccess = "0E";
            m_SelectedCreateFileWriteAccess = "0E";
            m_SelectedCreateFileReadWriteAccess = "0E";
            m_SelectedCreateFileChangeAccess = "0E";

            m_CreateFileCommType = new ObservableCollection<string>();
            // These exact strings are compared in ExecuteCreateTranMacCommand to pick the CommMode
            // byte, so renaming an entry here changes what is sent.
            m_CreateFileCommType.Add("Plain");
            m_CreateFileCommType.Add("Plain + Maced");
            m_CreateFileCommType.Add("Fully Encipherd");
            m_SelectedCreateFileCommType = m_CreateFileCommType.First();
            // First() throws if the global key lists are empty, so they must be filled before this
            // model is resolved.
            m_SelectedKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
        }

        #region Commands

        /// <summary>
        /// Each command is created lazily on first get and cached, so the binding always sees the
        /// same instance.
        /// </summary>
        public ICommand Cmd_CreateTranMacCommand
        {
            get { return m_Cmd_CreateTranMacCommand ?? (m_Cmd_CreateTranMacCommand = new RelayCommand(ExecuteCreateTranMacCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_DESLightDeleteFile
        {
            get { return m_Cmd_DESLightDeleteFile ?? (m_Cmd_DESLightDeleteFile = new RelayCommand(ExecuteDESLightDeleteFileCommand, CanExecuteCommand)); }
        }
        public bool? HWKeyStore
        {
            get { return m_HWKeyStore; }
            set { m_HWKeyStore = value; Notify("HWKeyStore"); }
        }

        public ObservableCollection<string> DivInputList
        {
            get { return m_DivInputList; }
            set { m_DivInputList = value; Notify("DivInputList"); }
        }
        public string SelectedDivInput
        {
            get { return m_SelectedDivInput; }
            set { m_SelectedDivInput = value; Notify("SelectedDivInput"); }
        }
        public bool? DiversifyAuthentication
        {
            get { return m_DiversifyAuthentication; }
            set { m_DiversifyAuthentication = value; Notify("DiversifyAuthentication"); }
        }
        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set { m_SelectedKeyNumber = value; Notify("SelectedKeyNumber"); }
        }
        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            set { m_SelectedKeyVersion = value; Notify("SelectedKeyVersion"); }
        }
        public string TMKey
        {
            get { return m_TMKey; }
            set { m_TMKey = value; Notify("TMKey"); }
        }
        public string TMKeyOpt
        {
            get { return m_TMKeyOpt; }
            set { m_TMKeyOpt = value; Notify("TMKeyOpt"); }
        }
        public string TMKeyVer
        {
            get { return m_TMKeyVer; }
            set { m_TMKeyVer = value; Notify("TMKeyVer"); }
        }
        public string FileID
        {
            get { return m_FileID; }
            set { m_FileID = value; Notify("FileID"); }
        }
        public string CreateFileSize
        {
            get { return m_CreateFileSize; }
            set { m_CreateFileSize = value; Notify("CreateFileSize"); }
        }

        public ICommand Cmd_ActTMIColCommand
        {
            get { return m_Cmd_ActTMIColCommand ?? (m_Cmd_ActTMIColCommand = new RelayCommand(ExecuteActTMIColCommand, CanExecuteCommand)); }
        }
        public ICommand Cmd_DeActTMIColCommand
        {
            get { return m_Cmd_DeActTMIColCommand ?? (m_Cmd_DeActTMIColCommand = new RelayCommand(ExecuteDeActTMIColCommand, CanExecuteCommand)); }
        }

        #endregion Commands
        #region Properties

        public ObservableCollection<string> CreateFileID
        {
            get { return m_CreateFileID; }
            set { m_CreateFileID = value; Notify("CreateFileID"); }
        }

        public string SelectedCreateFileID
        {
            get { return m_SelectedCreateFileID; }
            set { m_SelectedCreateFileID = value; Notify("SelectedCreateFileID"); }
        }

        public ObservableCollection<string> CreateFileCommType
        {
            get { return m_CreateFileCommType; }
            set { m_CreateFileCommType = value; Notify("CreateFileCommType"); }
        }

        public ObservableCollection<string> CreateFileAccessType
        {
            get { return m_CreateFileAccessType; }
            set { m_CreateFileAccessType = value; Notify("CreateFileAccessType"); }
        }

        public string SelectedCreateFileCommType
        {
            get { return m_SelectedCreateFileCommType; }
            set { m_SelectedCreateFileCommType = value; Notify("SelectedCreateFileCommType"); }
        }

        public string SelectedCreateFileReadAccess
        {
            get { return m_SelectedCreateFileReadAccess; }
            set { m_SelectedCreateFileReadAccess = value; Notify("SelectedCreateFileReadAccess"); }
        }
        public string SelectedCreateFileWriteAccess
        {
            get { return m_SelectedCreateFileWriteAccess; }
            set { m_SelectedCreateFileWriteAccess = value; Notify("SelectedCreateFileWriteAccess"); }
        }
        public string SelectedCreateFileReadWriteAccess
        {
            get { return m_SelectedCreateFileReadWriteAccess; }
            set { m_SelectedCreateFileReadWriteAccess = value; Notify("SelectedCreateFileReadWriteAccess"); }
        }
        public string SelectedCreateFileChangeAccess
        {
            get { return m_SelectedCreateFileChangeAccess; }
            set { m_SelectedCreateFileChangeAccess = value; Notify("SelectedCreateFileChangeAccess"); }
        }
        public string TMIBufferVal
        {
            get { return m_TMIBufferVal; }
            set { m_TMIBufferVal = value; Notify("TMIBufferVal"); }
        }

        #endregion Properties
        #region Methods
        /// <summary>
        /// Sends "DESLightActivateTMICol" with Option 0x01; the deactivate handler sends the same
        /// command with Option 0x00 and the same TMIBuffer argument.
        /// </summary>
        private void ExecuteActTMIColCommand(object arg)
        {
            // Values are read when the delegate runs on the Dispatcher, not when the command
            // fires, so edits made in between are included.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                DesData desData = new DesData();
                byte option = 0x01;
                desData.ArgumentMap.Add("Option", new List<object> { option, typeof(byte) });
                // TMIBufferVal is parsed as hex text; an empty string gives whatever
                // StringToByteArray returns for empty input.
                desData.ArgumentMap.Add("TMIBuffer", new List<object> { HexStringConverter.StringToByteArray(TMIBufferVal, MaskType.ASCII), typeof(byte[]) });


                m_provider.ExecuteDESFireCommand("DESLightActivateTMICol", desData);
            });

        }
        private void ExecuteDeActTMIColCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                DesData desData = new DesData();
                byte option = 0x00;
                desData.ArgumentMap.Add("Option", new List<object> { option, typeof(byte) });
                desData.ArgumentMap.Add("TMIBuffer", new List<object> { HexStringConverter.StringToByteArray(TMIBufferVal, MaskType.ASCII), typeof(byte[]) });
                m_provider.ExecuteDESFireCommand("DESLightActivateTMICol", desData);
            });
        }

        /// <summary>
        /// Builds one "DESLightCreateTranMacFile" call from the bound settings: the file ID, the
        /// CommMode, the access bytes packed from four nibbles, the transaction MAC key, its option
        /// and version, the authentication key number and version, optional diversification input
        /// and the key-store flag.
        /// </summary>
        private void ExecuteCreateTranMacCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                DesData desData = new DesData();
                byte cmType = 0x00;
                byte acValue = 0x00;
                byte[] accessBytes = new byte[2];
                byte fileID = HexStringConverter.StringToByte(SelectedCreateFileID, MaskType.ASCII);
                byte keyID = SelectedKeyNumber.Value;
                byte keyVersion = SelectedKeyVersion.Value;
                byte[] divInput = null;
                bool useHWKeyStore = false;
                // Named resolution with the spaces included; it reuses the authentication page's
                // model so the key-store choice made there applies here.
                DESLightAuthenticationModel model = m_container.Resolve<DESLightAuthenticationModel>(" Authentication ");
                bool? hwKeyStoreResult = model.Sam;
                // Value throws if Sam is null, which ends the queued work before any argument is
                // built or any command is sent.
                bool updateKeys = hwKeyStoreResult.Value;
                // The three labels map to 0x00, 0x10 and 0x30; any other text, including an empty
                // selection, falls back to 0x00.
                if (SelectedCreateFileCommType == "Plain")
                {
                    cmType = 0x00;
                }
                else if (SelectedCreateFileCommType == "Plain + Maced")
                {
                    cmType = 0x10;
                }
                else if (SelectedCreateFileCommType == "Fully Encipherd")
                {
                    cmType = 0x30;
                }
                else
                {
                    cmType = 0x00;
                }

                // Example: Change 0E, ReadWrite 0E, Write 02 and Read 01 give accessBytes[0] = 0xE
                // | 0xE0 = 0xEE and accessBytes[1] = 0x02 | 0x10 = 0x12.
                acValue = HexStringConverter.StringToByte(SelectedCreateFileChangeAccess, MaskType.ASCII);
                accessBytes[0] = (byte)(accessBytes[0] | acValue);

                acValue = HexStringConverter.StringToByte(SelectedCreateFileReadWriteAccess, MaskType.ASCII);
                // The byte cast keeps only the low nibble moved into the high nibble, so this
                // packing only holds for values 00 to 0F, which are the values offered in
                // CreateFileAccessType.
                acValue = (byte)(acValue << 4);
                accessBytes[0] = (byte)(accessBytes[0] | acValue);

                acValue = HexStringConverter.StringToByte(SelectedCreateFileWriteAccess, MaskType.ASCII);
                accessBytes[1] = (byte)(accessBytes[1] | acValue);

                acValue = HexStringConverter.StringToByte(SelectedCreateFileReadAccess, MaskType.ASCII);
                acValue = (byte)(acValue << 4);
                accessBytes[1] = (byte)(accessBytes[1] | acValue);

                // Comparing a bool? to true is already false for null, so an unset check box means
                // no diversification.
                if ((DiversifyAuthentication == true) && DiversifyAuthentication.HasValue)
                {
                    divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.ASCII);
                }
                else
                {
                    divInput = null;
                }

                // useHWKeyStore simply mirrors the authentication model's Sam value.
                if (updateKeys)
                {
                    useHWKeyStore = true;
                }

                // Argument names and the order of the entries form the contract with the
                // provider's "DESLightCreateTranMacFile" handler; each value list is { value, type
                // }.
                desData.ArgumentMap.Add("FileID", new List<object> { fileID, typeof(byte) });
                desData.ArgumentMap.Add("CommMode", new List<object> { cmType, typeof(byte) });
                desData.ArgumentMap.Add("AccessBytes", new List<object> { accessBytes, typeof(byte[]) });
                desData.ArgumentMap.Add("TMKey", new List<object> { HexStringConverter.StringToByteArray(TMKey, MaskType.ASCII), typeof(byte[]) });
                desData.ArgumentMap.Add("TMKeyOpt", new List<object> { HexStringConverter.StringToByte(TMKeyOpt, MaskType.ASCII), typeof(byte) });

                desData.ArgumentMap.Add("TMKeyVer", new List<object> { HexStringConverter.StringToByte(TMKeyVer, MaskType.ASCII), typeof(byte) });
                desData.ArgumentMap.Add("KeyNo", new List<object> { keyID, typeof(byte) });
                desData.ArgumentMap.Add("KeyVersion", new List<object> { keyVersion, typeof(byte) });
                // DivInput is added even when null, so the key is always present in the map.
                desData.ArgumentMap.Add("DivInput", new List<object> { divInput, typeof(byte[]) });
                desData.ArgumentMap.Add("UseHWKeyStore", new List<object> { useHWKeyStore, typeof(bool) });

                m_provider.ExecuteDESFireCommand("DESLightCreateTranMacFile", desData);
            });
        }
        /// <summary>
        /// Deletes by the free-typed FileID text, not by the create page's SelectedCreateFileID.
        /// </summary>
        private void ExecuteDESLightDeleteFileCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate()
            {
                DesData desData = new DesData();

                // FileID starts empty, so a delete sent before anything is typed converts "".
                byte fileID = HexStringConverter.StringToByte(FileID, MaskType.ASCII);
                desData.ArgumentMap.Add("FileID", new List<object> { fileID, typeof(byte) });
                m_provider.ExecuteDESFireCommand("DESLightDeleteFile", desData);
            });
        }

        /// <summary>
        /// Does nothing; card work happens only through the command properties.
        /// </summary>
        public override void Execute()
        {
            return;
        }

        /// <summary>
        /// One shared guard, so all four commands are enabled or disabled together, following the
        /// provider's state.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireLightCommand();
        }

        /// <summary>
        /// Writes twelve values in a fixed order that Deserialize reads back one for one. Adding,
        /// removing or reordering a value here without the same change in Deserialize breaks the
        /// loading of saved data. The access-type list, the key selections, the diversification
        /// settings, FileID, TMIBufferVal and HWKeyStore are not saved.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, CreateFileID);
                formatter.Serialize(stream, SelectedCreateFileID);
                formatter.Serialize(stream, CreateFileCommType);
                formatter.Serialize(stream, SelectedCreateFileCommType);
                formatter.Serialize(stream, SelectedCreateFileReadAccess);
                formatter.Serialize(stream, SelectedCreateFileWriteAccess);
                formatter.Serialize(stream, SelectedCreateFileReadWriteAccess);
                formatter.Serialize(stream, SelectedCreateFileChangeAccess);
                formatter.Serialize(stream, CreateFileSize);
                formatter.Serialize(stream, TMKey);
                formatter.Serialize(stream, TMKeyOpt);
                formatter.Serialize(stream, TMKeyVer);
            }
            catch (System.Exception)
            {
                // Rethrows the original exception unchanged, so a failure partway leaves the
                // stream partly written.
                throw;
            }
        }
        /// <summary>
        /// Assigns through the properties, so each restored value raises its change notification.
        /// The casts throw if the stream order or types differ from Serialize.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Replaces the file ID list itself, so a saved list can hold entries other than
                // "1C".
                CreateFileID = (ObservableCollection<string>)(formatter.Deserialize(stream));
                SelectedCreateFileID = (string)(formatter.Deserialize(stream));
                CreateFileCommType = (ObservableCollection<string>)(formatter.Deserialize(stream));
                SelectedCreateFileCommType = (string)(formatter.Deserialize(stream));
                SelectedCreateFileReadAccess = (string)(formatter.Deserialize(stream));
                SelectedCreateFileWriteAccess = (string)(formatter.Deserialize(stream));
                SelectedCreateFileReadWriteAccess = (string)(formatter.Deserialize(stream));
                SelectedCreateFileChangeAccess = (string)(formatter.Deserialize(stream));
                CreateFileSize = (string)(formatter.Deserialize(stream));
                TMKey = (string)(formatter.Deserialize(stream));
                TMKeyOpt = (string)(formatter.Deserialize(stream));
                TMKeyVer = (string)(formatter.Deserialize(stream));

            }
            catch (System.Exception)
            {
                // Values restored before the failure stay assigned; nothing is rolled back.
                throw;
            }
        }
        #endregion Methods
    }
}
