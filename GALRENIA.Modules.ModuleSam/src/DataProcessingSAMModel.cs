/*
 * Backs a WPF data-processing panel that sends MAC generation, MAC verification, encipher,
 * decipher and offline encipher/decipher requests to a provider resolved from the Unity container,
 * then shows the hex replies in bindable history lists. Each list holds earlier values as hex
 * text, and a paired selected string holds the value in use; each mask tells the shared hex
 * converter how to turn that text into bytes and back. Commands queue their work on the
 * dispatcher, build a SamData argument map, call the provider, and on status 0 put the reply at
 * the top of the matching list and select it. Inputs longer than one frame are split into chunks
 * and sent with TX chaining, and the replies are joined before display. Serialize and Deserialize
 * save and restore every list, selection, flag and mask in one fixed order.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using System;
using System.Collections.Generic;
using ActionService;
namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Serves as the view model for the data-processing page; the base class gets the page title
    /// and the container, and the interface is what other modules use to reach it.
    /// </summary>
    public class DataProcessingSAMModel : BaseModel, IDataProcessingSAMModel
    {
        /// <summary>
        /// Provider that carries out every command on the SAM; it is resolved once in the
        /// constructor, and all execute and can-execute paths go through it.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// Container passed to the base class and used once to resolve the provider.
        /// </summary>
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Backing list of 256 hex strings, one for each possible byte value, that supplies the
        /// MAC-length choices.
        /// </summary>
        private ObservableCollection<string> m_NumMACBytesList;
        /// <summary>
        /// Hex text of the MAC length sent with generate and verify; it is turned back into a
        /// single byte through NumMACBytesMask.
        /// </summary>
        private string m_SelectedNumMACBytes;
        private ObservableCollection<string> m_InitVectorList;
        private string m_SelectedInitVector;
        private ObservableCollection<string> m_PlainDataList;
        private string m_SelectedPlainData;
        private ObservableCollection<string> m_EncipherDataList;
        private string m_SelectedEncipherData;
        private ObservableCollection<string> m_DecipherDataList;
        private string m_SelectedDecipherData;
        private ObservableCollection<string> m_MACList;
        private string m_SelectedMAC;
        private ObservableCollection<string> m_ReadLengthList;
        private string m_SelectedReadLength;
        private ObservableCollection<string> m_OffsetList;
        private string m_SelectedOffset;
        /// <summary>
        /// Nullable so a three-state check box can bind to it; the commands test it with == true,
        /// so both null and false send false.
        /// </summary>
        private bool? m_UseMFPTransaction = false;
        /// <summary>
        /// Nullable for the same binding reason; only true makes the decipher command send a length
        /// and set withEncDataLength.
        /// </summary>
        private bool? m_UseReadLength = false;
        /// <summary>
        /// The six command fields below start null and are filled the first time their property is
        /// read, so each command object is built once and then reused.
        /// </summary>
        private RelayCommand m_Cmd_SAM_GenerateMACCommand;
        private RelayCommand m_Cmd_SAM_VerifyMACCommand;
        private RelayCommand m_Cmd_SAM_EncipherDataCommand;
        private RelayCommand m_Cmd_SAM_DecipherDataCommand;
        private RelayCommand m_Cmd_SAM_DecipherOfflineDataCommand;
        private RelayCommand m_Cmd_SAM_EncipherOfflineDataCommand;

        /// <summary>
        /// Raises change notification so the view refreshes; the generate and verify MAC commands
        /// read it when they build the Num argument.
        /// </summary>
        public bool? UseMFPTransaction
        {
            get { return m_UseMFPTransaction; }
            set { m_UseMFPTransaction = value; Notify("UseMFPTransaction"); }
        }


        /// <summary>
        /// The setter replaces the whole collection, which Deserialize relies on, and then notifies
        /// the view.
        /// </summary>
        public ObservableCollection<string> NumMACBytesList
        {
            get { return m_NumMACBytesList; }
            set { m_NumMACBytesList = value; Notify("NumMACBytesList"); }
        }
        /// <summary>
        /// Read as the MAC byte count by both MAC commands.
        /// </summary>
        public string SelectedNumMACBytes
        {
            get { return m_SelectedNumMACBytes; }
            set { m_SelectedNumMACBytes = value; Notify("SelectedNumMACBytes"); }
        }

        /// <summary>
        /// History of initialisation vector strings; nothing in these commands reads it, but it is
        /// saved and restored with the other lists.
        /// </summary>
        public ObservableCollection<string> InitVectorList
        {
            get { return m_InitVectorList; }
            set { m_InitVectorList = value; Notify("InitVectorList"); }
        }
        /// <summary>
        /// Selected initialisation vector text; it is kept in the saved state only.
        /// </summary>
        public string SelectedInitVector
        {
            get { return m_SelectedInitVector; }
            set { m_SelectedInitVector = value; Notify("SelectedInitVector"); }
        }

        /// <summary>
        /// History of plain data; both MAC commands take their input from the selected entry.
        /// </summary>
        public ObservableCollection<string> PlainDataList
        {
            get { return m_PlainDataList; }
            set { m_PlainDataList = value; Notify("PlainDataList"); }
        }
        public string SelectedPlainData
        {
            get { return m_SelectedPlainData; }
            set { m_SelectedPlainData = value; Notify("SelectedPlainData"); }
        }

        /// <summary>
        /// History of enciphered data; encipher results are added here, and the decipher commands
        /// read their input from the selected entry.
        /// </summary>
        public ObservableCollection<string> EncipherDataList
        {
            get { return m_EncipherDataList; }
            set { m_EncipherDataList = value; Notify("EncipherDataList"); }
        }

        /// <summary>
        /// Doubles as output of the encipher commands and input of the decipher commands, so a
        /// decipher right after an encipher works on its result.
        /// </summary>
        public string SelectedEncipherData
        {
            get { return m_SelectedEncipherData; }
            set { m_SelectedEncipherData = value; Notify("SelectedEncipherData"); }
        }

        /// <summary>
        /// History of deciphered data; decipher results are added here, and the encipher commands
        /// read their input from the selected entry.
        /// </summary>
        public ObservableCollection<string> DecipherDataList
        {
            get { return m_DecipherDataList; }
            set { m_DecipherDataList = value; Notify("DecipherDataList"); }
        }
        /// <summary>
        /// Doubles as output of the decipher commands and input of the encipher commands.
        /// </summary>
        public string SelectedDecipherData
        {
            get { return m_SelectedDecipherData; }
            set { m_SelectedDecipherData = value; Notify("SelectedDecipherData"); }
        }

        /// <summary>
        /// History of MACs; generate adds to it, and verify appends the selected entry to the plain
        /// data.
        /// </summary>
        public ObservableCollection<string> MACList
        {
            get { return m_MACList; }
            set { m_MACList = value; Notify("MACList"); }
        }
        public string SelectedMAC
        {
            get { return m_SelectedMAC; }
            set { m_SelectedMAC = value; Notify("SelectedMAC"); }
        }

        /// <summary>
        /// History of length values for the decipher command.
        /// </summary>
        public ObservableCollection<string> ReadLengthList
        {
            get { return m_ReadLengthList; }
            set { m_ReadLengthList = value; Notify("ReadLengthList"); }
        }
        /// <summary>
        /// Parsed into an int through ReadLengthMask, and only when UseReadLength is true; it goes
        /// only in the first decipher frame.
        /// </summary>
        public string SelectedReadLength
        {
            get { return m_SelectedReadLength; }
            set { m_SelectedReadLength = value; Notify("SelectedReadLength"); }
        }

        /// <summary>
        /// History of offset values for the online encipher command.
        /// </summary>
        public ObservableCollection<string> OffsetList
        {
            get { return m_OffsetList; }
            set { m_OffsetList = value; Notify("OffsetList"); }
        }
        /// <summary>
        /// Parsed into one byte and sent as Offset with the first encipher frame only.
        /// </summary>
        public string SelectedOffset
        {
            get { return m_SelectedOffset; }
            set { m_SelectedOffset = value; Notify("SelectedOffset"); }
        }

        /// <summary>
        /// When true, the decipher command parses SelectedReadLength and asks the SAM to take an
        /// encrypted data length.
        /// </summary>
        public bool? UseReadLength
        {
            get { return m_UseReadLength; }
            set { m_UseReadLength = value; Notify("UseReadLength"); }
        }

        /// <summary>
        /// Each mask tells the hex converter how to parse and format one field; the constructor
        /// sets them all to HexMask and Deserialize may replace them, so conversions follow the
        /// saved masks.
        /// </summary>
        public MaskType NumMACBytesMask { get; set; }
        public MaskType InitVectorMask { get; set; }
        public MaskType PlainDataMask { get; set; }

        public MaskType MacMask { get; set; }
        /// <summary>
        /// Formats encipher results and parses their input to the decipher commands.
        /// </summary>
        public MaskType EncipherdDataMask { get; set; }
        public MaskType ReadLengthMask { get; set; }
        /// <summary>
        /// Formats every decipher result, the offline one included, and parses the input to the
        /// encipher commands.
        /// </summary>
        public MaskType DecipherDataMask { get; set; }
        public MaskType OffsetMask { get; set; }

        /// <summary>
        /// Sets each list to a default entry and selects it, so every Selected property is non-null
        /// before any command runs; the provider must be registered under the name used here or
        /// resolution throws.
        /// </summary>
        public DataProcessingSAMModel(IUnityContainer container)
            : base("Data Processing", container)
        {
            m_container = container;
            // Resolves the named provider registration, so the same SAM connection is shared with
            // whatever else resolves that name.
            m_provider = m_container.Resolve<IProvider>("SAMProvider");

            NumMACBytesMask = MaskType.HexMask;
            m_NumMACBytesList = new ObservableCollection<string>();
            // Adds the converter's text for each value from 0 to 255, so the list index matches
            // the byte it stands for and any length a single byte can hold can be chosen.
            for (int i = 0; i <= 255; i++)
            {
                m_NumMACBytesList.Add(HexStringConverter.ByteToString((byte)i, NumMACBytesMask));
            }
            // Selects the entry for byte 0, the first one added.
            m_SelectedNumMACBytes = m_NumMACBytesList.First();

            InitVectorMask = MaskType.HexMask;
            // Each list from here on starts with one default entry that is selected at once, so
            // the bound combo box shows a value and the commands have text to parse.
            m_InitVectorList = new ObservableCollection<string>()
                { //Default Value
                    "0x00000000000000000000000000000000"
                };
            m_SelectedInitVector = m_InitVectorList.First();

            PlainDataMask = MaskType.HexMask;
            m_PlainDataList = new ObservableCollection<string>()
                { //Default Value
                    "0x00000000000000000000000000000000"
                };
            m_SelectedPlainData = m_PlainDataList.First();

            EncipherdDataMask = MaskType.HexMask;
            m_EncipherDataList = new ObservableCollection<string>()
                { //Default Value
                    "0x00000000000000000000000000000000"
                };
            m_SelectedEncipherData = m_EncipherDataList.First();

            DecipherDataMask = MaskType.HexMask;
            m_DecipherDataList = new ObservableCollection<string>()
                { //Default Value
                    "0x00000000000000000000000000000000"
                };
            m_SelectedDecipherData = m_DecipherDataList.First();

            MacMask = MaskType.HexMask;
            m_MACList = new ObservableCollection<string>()
                { //Default Value
                    "0x00000000000000000000000000000000"
                };
            m_SelectedMAC = m_MACList.First();
            
            // The length default is shorter than the data defaults because it is parsed to an int,
            // not to a byte array.
            ReadLengthMask = MaskType.HexMask;
            m_ReadLengthList = new ObservableCollection<string>()
                { //Default Value
                    "0x000000"
                };
            m_SelectedReadLength = m_ReadLengthList.First();

            // The offset default is parsed to one byte by the encipher command.
            OffsetMask = MaskType.HexMask;
            m_OffsetList = new ObservableCollection<string>()
                { //Default Value
                    "0x00"
                };
            m_SelectedOffset = m_OffsetList.First();
        }

        /// <summary>
        /// Every command uses CanExecuteCommand, so all six are enabled or disabled together
        /// according to the provider.
        /// </summary>
        public ICommand Cmd_SAM_GenerateMACCommand
        {
            // The ?? makes the getter lazy: the first read builds the RelayCommand and stores it,
            // and later reads return the same instance, so bindings keep one command object.
            get { return m_Cmd_SAM_GenerateMACCommand ?? (m_Cmd_SAM_GenerateMACCommand = new RelayCommand((arg => ExecuteCmd_SAM_GenerateMACCommand(arg)), (arg => CanExecuteCommand(arg)))); }
        }

        public ICommand Cmd_SAM_VerifyMACCommand
        {
            get { return m_Cmd_SAM_VerifyMACCommand ?? (m_Cmd_SAM_VerifyMACCommand = new RelayCommand((arg => ExecuteCmd_SAM_VerifyMACCommand(arg)), (arg => CanExecuteCommand(arg)))); }
        }

        public ICommand Cmd_SAM_EncipherDataCommand
        {
            get { return m_Cmd_SAM_EncipherDataCommand ?? (m_Cmd_SAM_EncipherDataCommand = new RelayCommand((arg => ExecuteCmd_SAM_EncipherDataCommand(arg)), (arg => CanExecuteCommand(arg)))); }
        }

        public ICommand Cmd_SAM_DecipherDataCommand
        {
            get { return m_Cmd_SAM_DecipherDataCommand ?? (m_Cmd_SAM_DecipherDataCommand = new RelayCommand((arg => ExecuteCmd_SAM_DecipherDataCommand(arg)), (arg => CanExecuteCommand(arg)))); }
        }

        public ICommand Cmd_SAM_DecipherOfflineDataCommand
        {
            get { return m_Cmd_SAM_DecipherOfflineDataCommand ?? (m_Cmd_SAM_DecipherOfflineDataCommand = new RelayCommand((arg => ExecuteCmd_SAM_DecipherOfflineDataCommand(arg)), (arg => CanExecuteCommand(arg)))); }
        }

        public ICommand Cmd_SAM_EncipherOfflineDataCommand
        {
            get { return m_Cmd_SAM_EncipherOfflineDataCommand ?? (m_Cmd_SAM_EncipherOfflineDataCommand = new RelayCommand((arg => ExecuteCmd_SAM_EncipherOfflineDataCommand(arg)), (arg => CanExecuteCommand(arg)))); }
        }

        /// <summary>
        /// Required by the base class; it does nothing here because all work is started through the
        /// commands.
        /// </summary>
        public override void Execute()
        {
        }
        

        /// <summary>
        /// Must read values in exactly the order Serialize writes them, since the formatter stream
        /// has no names; a mismatch breaks a cast or puts a value in the wrong property.
        /// </summary>
        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                // Assigning through the properties, not the fields, raises change notification, so
                // the bound view shows the restored state.
                UseMFPTransaction = (bool?) formatter.Deserialize(stream);
                NumMACBytesMask = (MaskType)formatter.Deserialize(stream);
                NumMACBytesList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedNumMACBytes = (string)formatter.Deserialize(stream);
                InitVectorList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedInitVector = (string)formatter.Deserialize(stream);
                PlainDataList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedPlainData = (string)formatter.Deserialize(stream);
                EncipherDataList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedEncipherData = (string)formatter.Deserialize(stream);
                DecipherDataList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDecipherData = (string)formatter.Deserialize(stream);
                MACList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedMAC = (string)formatter.Deserialize(stream);
                UseReadLength = (bool?)formatter.Deserialize(stream);
                ReadLengthList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedReadLength = (string)formatter.Deserialize(stream);
                OffsetList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedOffset = (string)formatter.Deserialize(stream);
                // The masks for everything but the MAC length come last, after all the lists, to
                // match the write order; by then every list is already assigned.
                InitVectorMask = (MaskType) formatter.Deserialize(stream);
                PlainDataMask = (MaskType) formatter.Deserialize(stream);
                MacMask = (MaskType) formatter.Deserialize(stream);
                EncipherdDataMask = (MaskType) formatter.Deserialize(stream);
                ReadLengthMask = (MaskType)formatter.Deserialize(stream);
                DecipherDataMask = (MaskType) formatter.Deserialize(stream);
                OffsetMask = (MaskType) formatter.Deserialize(stream);

          
            }
            catch (Exception)
            {

                // Rethrowing keeps the original exception and stack, so the caller sees the
                // failure and the model may be left only partly restored.
                throw;
            }
        }


        /// <summary>
        /// Writes 26 values in a fixed order that Deserialize reads back one by one; a new field
        /// must go at the same position in both methods.
        /// </summary>
        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {

                // Nullable flags are written as-is and are cast back to bool? when read.
                formatter.Serialize(stream, UseMFPTransaction);
                formatter.Serialize(stream, NumMACBytesMask);
                formatter.Serialize(stream, NumMACBytesList);
                formatter.Serialize(stream, SelectedNumMACBytes);
                formatter.Serialize(stream, InitVectorList);
                formatter.Serialize(stream, SelectedInitVector);
                formatter.Serialize(stream, PlainDataList);
                formatter.Serialize(stream, SelectedPlainData);
                formatter.Serialize(stream, EncipherDataList);
                formatter.Serialize(stream, SelectedEncipherData);
                formatter.Serialize(stream, DecipherDataList);
                formatter.Serialize(stream, SelectedDecipherData);
                formatter.Serialize(stream, MACList);
                formatter.Serialize(stream, SelectedMAC);
                formatter.Serialize(stream, UseReadLength);
                formatter.Serialize(stream, ReadLengthList);
                formatter.Serialize(stream, SelectedReadLength);
                formatter.Serialize(stream, OffsetList);
                formatter.Serialize(stream, SelectedOffset);
                formatter.Serialize(stream, InitVectorMask);
                formatter.Serialize(stream, PlainDataMask);
                formatter.Serialize(stream, MacMask);
                formatter.Serialize(stream, EncipherdDataMask);
                formatter.Serialize(stream, ReadLengthMask);
                formatter.Serialize(stream, DecipherDataMask);
                formatter.Serialize(stream, OffsetMask);

            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Shared by all six commands; a command is enabled only when the provider reports that a
        /// SAM command can run.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        /// <summary>
        /// Generates a MAC over the selected plain data and puts the result into the MAC history.
        /// </summary>
        private void ExecuteCmd_SAM_GenerateMACCommand(object arg)
        {
            // BeginInvoke queues the work on the dispatcher at Normal priority and returns at
            // once, so the observable collections bound to the view are changed on the dispatcher
            // thread.
            base.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(
                delegate()
                {
                    // All buffering and chaining flags are off, so the plain data goes in one
                    // exchange with no chaining.
                    var option = new BraviNor.Hal.SamAV2.Buffering_Option();
                    option.setBufferCont = false;
                    option.setBufferFirst = false;
                    option.setBufferLast = false;
                    option.setRXChaining = false;
                    option.setTXChaining = false;

                    // The MAC length byte and the truncation flag travel together in one Num
                    // argument.
                    var numMACBytes = new BraviNor.Hal.SamAV2.VerifyGenerateMAC_Num();
                    numMACBytes.numMACBytes = HexStringConverter.StringToByte(SelectedNumMACBytes, NumMACBytesMask);
                    numMACBytes.useMFPTruncation = (UseMFPTransaction == true);

                    // The whole selected plain data is sent in a single frame, whatever its
                    // length.
                    byte[] packet = HexStringConverter.StringToByteArray(SelectedPlainData, PlainDataMask);
                    
                    var samData = new SamData();
                    // Each map entry pairs a value with its Type, which the provider receives with
                    // the value under the key.
                    samData.ArgumentMap.Add("Option", new List<object>() { option, typeof(BraviNor.Hal.SamAV2.Buffering_Option) });
                    samData.ArgumentMap.Add("Num", new List<object>() { numMACBytes, typeof(BraviNor.Hal.SamAV2.VerifyGenerateMAC_Num) });
                    samData.ArgumentMap.Add("TxBuffer", new List<object>() { packet, typeof(byte[]) });
                    
                    // The provider gets the command name and the argument map and returns a
                    // SamData with a Status and its own ArgumentMap.
                    var retData = m_provider.ExecuteSamCommand("SAM_GenerateMAC", samData);
                    // Only a non-null reply with status 0 changes the view; otherwise the lists
                    // and selection stay as they were.
                    if (retData != null && retData.Status == 0)
                    {
                        var retValues = (byte[])retData.ArgumentMap["RxBuffer"][0];
                        var result = HexStringConverter.ByteArrayToString(retValues, MacMask);
                        // A result already in the list is not added again; it is only selected, so
                        // the history holds no duplicates and new values go to the top.
                        if (!MACList.Contains(result))
                        {
                            MACList.Insert(0, result);
                        }
                        SelectedMAC = result;
                    }
                    return;
                }));
        }

        /// <summary>
        /// Checks the selected MAC against the selected plain data using the same length and
        /// truncation settings as generation.
        /// </summary>
        private void ExecuteCmd_SAM_VerifyMACCommand(object arg)
        {
            base.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(
                delegate()
                {
                    var option = new BraviNor.Hal.SamAV2.Buffering_Option();
                    option.setBufferCont = false;
                    option.setBufferFirst = false;
                    option.setBufferLast = false;
                    option.setRXChaining = false;
                    option.setTXChaining = false;

                    var numMACBytes = new BraviNor.Hal.SamAV2.VerifyGenerateMAC_Num();
                    numMACBytes.numMACBytes = HexStringConverter.StringToByte(SelectedNumMACBytes, NumMACBytesMask);
                    numMACBytes.useMFPTruncation = (UseMFPTransaction == true);

                    // Both strings are parsed with their own masks before they are joined.
                    byte[] data = HexStringConverter.StringToByteArray(SelectedPlainData, PlainDataMask);
                    byte[] mac = HexStringConverter.StringToByteArray(SelectedMAC, MacMask);
                    // The frame is the data bytes followed at once by the MAC bytes; for example
                    // 16 data bytes and 8 MAC bytes give a 24-byte buffer, with the MAC at offsets
                    // 16 to 23.
                    byte[] packet = new byte[data.Length + mac.Length];
                    System.Buffer.BlockCopy(data, 0, packet, 0, data.Length);
                    System.Buffer.BlockCopy(mac, 0, packet, data.Length, mac.Length);

                    var samData = new SamData();
                    samData.ArgumentMap.Add("Option", new List<object>() { option, typeof(BraviNor.Hal.SamAV2.Buffering_Option) });
                    samData.ArgumentMap.Add("Num", new List<object>() { numMACBytes, typeof(BraviNor.Hal.SamAV2.VerifyGenerateMAC_Num) });
                    samData.ArgumentMap.Add("TxBuffer", new List<object>() { packet, typeof(byte[]) });
                    // The reply is not read here, so the lists and selections stay the same
                    // whatever the outcome.
                    m_provider.ExecuteSamCommand("SAM_VerifyMAC", samData);
                   
                    return;
                }));
        }

        /// <summary>
        /// Enciphers the selected deciphered data, sending it in 228-byte chained frames when it
        /// does not fit in one, and shows the joined result in the encipher history.
        /// </summary>
        private void ExecuteCmd_SAM_EncipherDataCommand(object arg)
        {
            
            base.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(
                delegate()
                {
                    var option = new BraviNor.Hal.SamAV2.Buffering_Option();
                    option.setBufferCont = false;
                    option.setBufferFirst = false;
                    option.setBufferLast = false;
                    option.setRXChaining = false;
                    option.setTXChaining = false;

                    // 0xE4 is 228 bytes, the most sent in one encipher frame.
                    int ChunkSize = 0xE4;
                    // Input comes from the decipher selection, so text just deciphered can be
                    // enciphered again at once.
                    byte[] packet = HexStringConverter.StringToByteArray(SelectedDecipherData, DecipherDataMask);
                    // The offset byte goes only with the first frame; later frames send 0.
                    byte offset = HexStringConverter.StringToByte(SelectedOffset, OffsetMask);

                    // Up to 228 bytes needs one unchained call, and EncipherData itself updates
                    // the list and selection.
                    var result = packet.Length;
                    if (result <= ChunkSize)
                    {
                        EncipherData(option, offset, packet);
                    }
                    else
                    {
                        // liftByteIndex is the index of the last byte the next full chunk would
                        // hold, and availableIndex the last byte already sent; together they
                        // decide when the rest fits in a final frame.
                        bool nextFrame = true;
                        int nextStart = 0;
                        int liftByteIndex = ChunkSize - 1;
                        int availableIndex = liftByteIndex;
                        int inrank = 0;
                        SamData retData = new SamData();
                        // This buffer is reused for every full chunk, and each one is filled
                        // completely before it is sent.
                        byte[] tmpByteArray = new byte[ChunkSize];
                        // A working copy of the packet that the chunk loops read from.
                        byte[] toProccessByteArray = new byte[result];
                        // Starts empty and grows with each reply, so the replies are joined in the
                        // order sent.
                        byte[] resultByteArray = new byte[0];
                        for (int i = 0; i < packet.Length; i++)
                        {
                            toProccessByteArray[i] = packet[i];
                        }
                        // Trace for 500 bytes: 227 < 499 sends bytes 0 to 227; 455 < 499 sends 228
                        // to 455; 683 is not below 499, so the final frame is 500 - 456 = 44
                        // bytes, 456 to 499. With 456 bytes the second test, 455 < 455, fails and
                        // the final frame holds the last 228 bytes.
                        while (nextFrame)
                        {
                            // A full chunk is sent only while bytes remain after it, so the final
                            // frame always has between 1 and 228 bytes.
                            if (liftByteIndex < toProccessByteArray.Length - 1)
                            {
                                // nextStart keeps moving across iterations, so each chunk takes up
                                // where the last one stopped.
                                for (int i = 0; i < ChunkSize; i++)
                                {
                                    tmpByteArray[i] = toProccessByteArray[nextStart];
                                    nextStart++;
                                }

                                // TX chaining is set on every frame except the last, so the
                                // provider is told that more data follows.
                                option.setTXChaining = true;
                                // After the first frame the offset is cleared, so it goes only
                                // once per operation.
                                if (inrank > 0)
                                {
                                    offset = 0;
                                }
                                // The chaining helper returns the raw reply and leaves the view
                                // alone, so partial replies are not shown.
                                retData = EncipherData_Chaining(option, offset, tmpByteArray);
                                // A null reply stops the loop at once; no final frame is sent and
                                // the view is not updated.
                                if (retData == null)
                                {
                                    break;
                                }

                                byte[] bufferBytes;
                                // A reply with an empty argument map gives no bytes for this frame
                                // rather than a missing-key error.
                                if (retData.ArgumentMap.Count > 0)
                                    bufferBytes = (byte[])retData.ArgumentMap["RxBuffer"][0];
                                else
                                    bufferBytes = null;

                                // Any status but 0 or 1 ends the loop after this frame, so the
                                // final frame is never sent and nothing is shown.
                                if (retData.Status != 0 && retData.Status != 1)
                                {
                                    nextFrame = false;
                                }

                                // concatenate the the SAM reply
                                if (retData.Status == 1 && bufferBytes != null)
                                {
                                    // The array grows by the reply length and the reply is copied
                                    // onto its end.
                                    Array.Resize(ref resultByteArray, resultByteArray.Length + bufferBytes.Length);
                                    Array.Copy(bufferBytes, 0, resultByteArray, resultByteArray.Length - bufferBytes.Length, bufferBytes.Length);
                                }
                                // Records the last byte now sent, which gives the start of the
                                // final frame, then moves the limit forward by one chunk.
                                availableIndex = liftByteIndex;
                                liftByteIndex = liftByteIndex + ChunkSize;
                                inrank++;
                            }
                            else
                            {
                                // The final frame runs from the byte after the last chunk sent to
                                // the end of the data.
                                int length = toProccessByteArray.Length - (availableIndex + 1);
                                int start = availableIndex + 1;
                                byte[] finalFrame = new byte[length];
                                for (int i = 0; i < length; i++)
                                {
                                    finalFrame[i] = toProccessByteArray[start];
                                    start++;
                                }
                                // Chaining is turned off for the last frame to close the sequence,
                                // and the loop will not run again.
                                option.setTXChaining = false;
                                nextFrame = false;
                                // The final frame always sends offset 0.
                                retData = EncipherData_Chaining(option, 0, finalFrame);
                                if (retData != null)
                                {
                                    // Only a status 0 reply to the final frame adds its bytes and
                                    // updates the history, so a failed finish shows nothing.
                                    if (retData.Status == 0)
                                    {

                                        // concatenate the the SAM reply
                                        var retValues = (byte[])retData.ArgumentMap["RxBuffer"][0];
                                        if (retValues != null)
                                        {
                                            Array.Resize(ref resultByteArray, resultByteArray.Length + retValues.Length);
                                            Array.Copy(retValues, 0, resultByteArray, resultByteArray.Length - retValues.Length, retValues.Length);
                                        }


                                        // The joined bytes from all frames are formatted once and
                                        // handled like a one-frame result: not added if already
                                        // there, added to the top otherwise, then selected.
                                        var result4 = HexStringConverter.ByteArrayToString(resultByteArray, EncipherdDataMask);
                                        if (!EncipherDataList.Contains(result4))
                                        {
                                            EncipherDataList.Insert(0, result4);
                                        }
                                        SelectedEncipherData = result4;
                                    }
                                }
                            }
                        }
                    }
                    return;
                }));
        }

        /// <summary>
        /// Deciphers the selected enciphered data, chaining 242-byte frames when needed, and shows
        /// the joined plain result in the decipher history.
        /// </summary>
        private void ExecuteCmd_SAM_DecipherDataCommand(object arg)
        {
            base.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(
                delegate()
                {
                    // This option type also carries withEncDataLength, which tells the provider
                    // whether a length goes with the data.
                    var option = new BraviNor.Hal.SamAV2.DecipherData_Option();
                    option.setBufferCont = false;
                    option.setBufferFirst = false;
                    option.setBufferLast = false;
                    option.setRXChaining = false;
                    option.setTXChaining = false;
                    // Set once here, so every frame of a chained decipher has the same flag.
                    option.withEncDataLength = (UseReadLength == true);

                    // 0xf2 is 242 bytes per decipher frame, larger than the 228 used for encipher.
                    int ChunkSize = 0xf2;
                    byte[] packet = HexStringConverter.StringToByteArray(SelectedEncipherData, EncipherdDataMask);

                    // Stays 0 unless the length check box is true.
                    var readLength = 0;
                    if (UseReadLength == true)
                    {
                        // Parsed through the length mask to an int, so the default six-digit hex
                        // text is read as a number, not as bytes.
                        readLength = HexStringConverter.StringToInt(SelectedReadLength, ReadLengthMask);
                    }

                    var result = packet.Length;
                    if (result <= ChunkSize)
                    {
                        // Up to 242 bytes needs one call, and DecipherData updates the decipher
                        // list itself.
                        DecipherData(option, readLength, packet);
                    }
                    else
                    {
                        bool nextFrame = true;
                        int nextStart = 0;
                        int liftByteIndex = ChunkSize - 1;
                        int availableIndex = liftByteIndex;
                        int inrank = 0;
                        SamData retData = new SamData();
                        byte[] tmpByteArray = new byte[ChunkSize];
                        byte[] toProccessByteArray = new byte[result];
                        byte[] resultByteArray = new byte[0];

                        for (int i = 0; i < packet.Length; i++)
                        {
                            toProccessByteArray[i] = packet[i];
                        }

                        while (nextFrame)
                        {
                            // The same chunk walk as encipher, in steps of 242: for 500 bytes,
                            // frames 0 to 241 and 242 to 483, then a final frame of 16 bytes.
                            if (liftByteIndex < toProccessByteArray.Length - 1)
                            {
                                for (int i = 0; i < ChunkSize; i++)
                                {
                                    tmpByteArray[i] = toProccessByteArray[nextStart];
                                    nextStart++;
                                }

                                option.setTXChaining = true;
                                // The length is sent with the first frame only; later frames send
                                // 0.
                                if (inrank > 0)
                                {
                                    readLength = 0;
                                }
                                retData = DecipherData_Chaining(option, readLength, tmpByteArray);
                                if (retData == null)
                                {
                                    break;
                                }

                                byte[] bufferBytes;
                                if (retData.ArgumentMap.Count > 0)
                                    bufferBytes = (byte[])retData.ArgumentMap["RxBuffer"][0];
                                else
                                    bufferBytes = null;

                                // Any status but 0 or 1 ends the chained decipher without a final
                                // frame.
                                if (retData.Status != 0 && retData.Status != 1)
                                {
                                    nextFrame = false;
                                }

                                // concatenate the the SAM reply
                                if (retData.Status == 1 && bufferBytes != null)
                                {
                                    Array.Resize(ref resultByteArray, resultByteArray.Length + bufferBytes.Length);
                                    Array.Copy(bufferBytes, 0, resultByteArray, resultByteArray.Length - bufferBytes.Length, bufferBytes.Length);
                                }
                                availableIndex = liftByteIndex;
                                liftByteIndex = liftByteIndex + ChunkSize;
                                inrank++;
                            }
                            else
                            {
                                int length = toProccessByteArray.Length - (availableIndex + 1);
                                int start = availableIndex + 1;
                                byte[] finalFrame = new byte[length];
                                for (int i = 0; i < length; i++)
                                {
                                    finalFrame[i] = toProccessByteArray[start];
                                    start++;
                                }
                                option.setTXChaining = false;
                                nextFrame = false;
                                // The final decipher frame always sends a length of 0.
                                retData = DecipherData_Chaining(option, 0, finalFrame);
                                if (retData != null)
                                {
                                    if (retData.Status == 0)
                                    {
                                        // concatenate the the SAM reply
                                        var retValues = (byte[])retData.ArgumentMap["RxBuffer"][0];
                                        if (retValues != null)
                                        {
                                            Array.Resize(ref resultByteArray, resultByteArray.Length + retValues.Length);
                                            Array.Copy(retValues, 0, resultByteArray, resultByteArray.Length - retValues.Length, retValues.Length);
                                        }

                                        // The joined plain result is added to the decipher history
                                        // only when the final frame returns status 0.
                                        var result4 = HexStringConverter.ByteArrayToString(resultByteArray, DecipherDataMask);
                                        if (!DecipherDataList.Contains(result4))
                                        {
                                            DecipherDataList.Insert(0, result4);
                                        }
                                        SelectedDecipherData = result4;
                                    }
                                }
                            }
                        }
                    }
                    return;
                }));
        }

        /// <summary>
        /// Deciphers the selected enciphered data with the offline command, in 240-byte chained
        /// frames when needed, and sends no offset or length arguments.
        /// </summary>
        private void ExecuteCmd_SAM_DecipherOfflineDataCommand(object arg)
        {
            base.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(
                delegate()
                {
                    var option = new BraviNor.Hal.SamAV2.Buffering_Option();
                    option.setBufferCont = false;
                    option.setBufferFirst = false;
                    option.setBufferLast = false;
                    option.setRXChaining = false;
                    option.setTXChaining = false;

                    // Input is the encipher selection, the same source as the online decipher
                    // command.
                    byte[] packet = HexStringConverter.StringToByteArray(SelectedEncipherData, EncipherdDataMask);

                    // 240 bytes per offline frame, for both offline directions.
                    var ptLength = 240;

                    var result = packet.Length;
                    if (result <= ptLength)
                    {
                        // Up to 240 bytes needs one call, and DecipherOfflineData updates the
                        // decipher list itself.
                        DecipherOfflineData(option, packet);
                    }
                    else
                    {
                        bool nextFrame = true;
                        int nextStart = 0;
                        int liftByteIndex = ptLength - 1;
                        int availableIndex = liftByteIndex;
                        int inrank = 0;
                        SamData retData = new SamData();
                        byte[] tmpByteArray = new byte[ptLength];
                        byte[] toProccessByteArray = new byte[result];
                        byte[] resultByteArray = new byte[0];

                        for (int i = 0; i < packet.Length; i++)
                        {
                            toProccessByteArray[i] = packet[i];
                        }

                        while (nextFrame)
                        {
                            // Same walk in 240-byte steps: 480 bytes gives one chained frame of 0
                            // to 239 and a final frame of 240 to 479.
                            if (liftByteIndex < toProccessByteArray.Length - 1)
                            {
                                for (int i = 0; i < ptLength; i++)
                                {
                                    tmpByteArray[i] = toProccessByteArray[nextStart];
                                    nextStart++;
                                }

                                option.setTXChaining = true;
                                // Only the option and the chunk are sent, so no per-frame value
                                // needs clearing; inrank is only counted here.
                                retData = DecipherOfflineData_Chaining(option, tmpByteArray);
                                if (retData == null)
                                {
                                    break;
                                }

                                byte[] bufferBytes;
                                if (retData.ArgumentMap.Count > 0)
                                    bufferBytes = (byte[])retData.ArgumentMap["RxBuffer"][0];
                                else
                                    bufferBytes = null;

                                // Any status but 0 or 1 ends the loop before the final frame,
                                // leaving the history unchanged.
                                if (retData.Status != 0 && retData.Status != 1)
                                {
                                    nextFrame = false;
                                }

                                // concatenate the the SAM reply
                                if (retData.Status == 1 && bufferBytes != null)
                                {
                                    Array.Resize(ref resultByteArray, resultByteArray.Length + bufferBytes.Length);
                                    Array.Copy(bufferBytes, 0, resultByteArray, resultByteArray.Length - bufferBytes.Length, bufferBytes.Length);
                                }
                                availableIndex = liftByteIndex;
                                liftByteIndex = liftByteIndex + ptLength;
                                inrank++;
                            }
                            else
                            {
                                int length = toProccessByteArray.Length - (availableIndex + 1);
                                int start = availableIndex + 1;
                                byte[] finalFrame = new byte[length];
                                for (int i = 0; i < length; i++)
                                {
                                    finalFrame[i] = toProccessByteArray[start];
                                    start++;
                                }
                                option.setTXChaining = false;
                                nextFrame = false;
                                retData = DecipherOfflineData_Chaining(option, finalFrame);
                                if (retData != null)
                                {
                                    if (retData.Status == 0)
                                    {
                                        // concatenate the the SAM reply
                                        var retValues = (byte[])retData.ArgumentMap["RxBuffer"][0];
                                        if (retValues != null)
                                        {
                                            Array.Resize(ref resultByteArray, resultByteArray.Length + retValues.Length);
                                            Array.Copy(retValues, 0, resultByteArray, resultByteArray.Length - retValues.Length, retValues.Length);
                                        }

                                        // Offline decipher results use the decipher mask and list,
                                        // the same as online decipher.
                                        var result4 = HexStringConverter.ByteArrayToString(resultByteArray, DecipherDataMask);
                                        if (!DecipherDataList.Contains(result4))
                                        {
                                            DecipherDataList.Insert(0, result4);
                                        }
                                        SelectedDecipherData = result4;
                                    }
                                }
                            }
                        }
                    }
                    return;
                }));
        }

        /// <summary>
        /// Enciphers the selected deciphered data with the offline command, in 240-byte chained
        /// frames when needed, and shows the result in the encipher history.
        /// </summary>
        private void ExecuteCmd_SAM_EncipherOfflineDataCommand(object arg)
        {
            base.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(
                delegate()
                {
                    var option = new BraviNor.Hal.SamAV2.Buffering_Option();
                    option.setBufferCont = false;
                    option.setBufferFirst = false;
                    option.setBufferLast = false;
                    option.setRXChaining = false;
                    option.setTXChaining = false;

                    var ptLength = 240;
                    // Input comes from the decipher selection, as in the online encipher command.
                    byte[] packet = HexStringConverter.StringToByteArray(SelectedDecipherData, DecipherDataMask);

                    var result = packet.Length;
                    if (result <= ptLength)
                    {
                        // Up to 240 bytes needs one call, and EncipherOfflineData updates the
                        // encipher list itself.
                        EncipherOfflineData(option, packet);
                    }
                    else
                    {
                        bool nextFrame = true;
                        int nextStart = 0;
                        int liftByteIndex = ptLength - 1;
                        int availableIndex = liftByteIndex;
                        int inrank = 0;
                        SamData retData = new SamData();
                        byte[] tmpByteArray = new byte[ptLength];
                        byte[] toProccessByteArray = new byte[result];
                        byte[] resultByteArray = new byte[0];

                        for (int i = 0; i < packet.Length; i++)
                        {
                            toProccessByteArray[i] = packet[i];
                        }

                        while (nextFrame)
                        {
                            // Chunks of 240 bytes are sent while more data lies beyond them; 241
                            // bytes gives one full frame and a final frame of 1 byte.
                            if (liftByteIndex < toProccessByteArray.Length - 1)
                            {
                                for (int i = 0; i < ptLength; i++)
                                {
                                    tmpByteArray[i] = toProccessByteArray[nextStart];
                                    nextStart++;
                                }

                                option.setTXChaining = true;
                                // Sends the chunk with chaining set and no extra arguments; the
                                // reply is examined below.
                                retData = EncipherOfflineData_Chaining(option, tmpByteArray);
                                if (retData == null)
                                {
                                    break;
                                }

                                byte[] bufferBytes;
                                if (retData.ArgumentMap.Count > 0)
                                    bufferBytes = (byte[])retData.ArgumentMap["RxBuffer"][0];
                                else
                                    bufferBytes = null;

                                // Any status but 0 or 1 ends the offline encipher loop before the
                                // final frame.
                                if (retData.Status != 0 && retData.Status != 1)
                                {
                                    nextFrame = false;
                                }

                                // concatenate the the SAM reply
                                if (retData.Status == 1 && bufferBytes != null)
                                {
                                    Array.Resize(ref resultByteArray, resultByteArray.Length + bufferBytes.Length);
                                    Array.Copy(bufferBytes, 0, resultByteArray, resultByteArray.Length - bufferBytes.Length, bufferBytes.Length);
                                }
                                availableIndex = liftByteIndex;
                                liftByteIndex = liftByteIndex + ptLength;
                                inrank++;
                            }
                            else
                            {
                                int length = toProccessByteArray.Length - (availableIndex + 1);
                                int start = availableIndex + 1;
                                byte[] finalFrame = new byte[length];
                                for (int i = 0; i < length; i++)
                                {
                                    finalFrame[i] = toProccessByteArray[start];
                                    start++;
                                }
                                option.setTXChaining = false;
                                nextFrame = false;
                                retData = EncipherOfflineData_Chaining(option, finalFrame);
                                if (retData != null)
                                {
                                    if (retData.Status == 0)
                                    {
                                        // concatenate the the SAM reply
                                        var retValues = (byte[])retData.ArgumentMap["RxBuffer"][0];
                                        if (retValues != null)
                                        {
                                            Array.Resize(ref resultByteArray, resultByteArray.Length + retValues.Length);
                                            Array.Copy(retValues, 0, resultByteArray, resultByteArray.Length - retValues.Length, retValues.Length);
                                        }

                                        // The joined result goes to the encipher history only when
                                        // the final frame returns status 0.
                                        var result4 = HexStringConverter.ByteArrayToString(resultByteArray, EncipherdDataMask);
                                        if (!EncipherDataList.Contains(result4))
                                        {
                                            EncipherDataList.Insert(0, result4);
                                        }
                                        SelectedEncipherData = result4;
                                    }
                                }
                            }
                        }
                    }
                    return;
                }));
        }

        /// <summary>
        /// One-frame online encipher: sends option, data and offset, and on status 0 shows the
        /// reply; the reply is returned, though the caller does not use it.
        /// </summary>
        private SamData EncipherData(BraviNor.Hal.SamAV2.Buffering_Option Option, byte Offset, byte[] packet)
        {
            var samData = new SamData();
            samData.ArgumentMap.Add("Option", new List<object>() { Option, typeof(BraviNor.Hal.SamAV2.Buffering_Option) });
            samData.ArgumentMap.Add("TxBuffer", new List<object>() { packet, typeof(byte[]) });
            samData.ArgumentMap.Add("Offset", new List<object>() { Offset, typeof(byte) });
            var result = m_provider.ExecuteSamCommand("SAM_EncipherData", samData);
            // A null reply or a non-zero status leaves the encipher list and selection unchanged.
            if (result != null && result.Status == 0)
            {
                var retBytes = (byte[])result.ArgumentMap["RxBuffer"][0];
                var result2 = HexStringConverter.ByteArrayToString(retBytes, EncipherdDataMask);
                if (!EncipherDataList.Contains(result2))
                {
                    EncipherDataList.Insert(0, result2);
                }
                SelectedEncipherData = result2;
            }
            return result;
        }

        /// <summary>
        /// Sends one encipher frame with the same three arguments but leaves the view alone, so the
        /// chained loop can join replies and show the result once.
        /// </summary>
        private SamData EncipherData_Chaining(BraviNor.Hal.SamAV2.Buffering_Option Option, byte Offset, byte[] packet)
        {
            var samData = new SamData();
            samData.ArgumentMap.Add("Option", new List<object>() { Option, typeof(BraviNor.Hal.SamAV2.Buffering_Option) });
            samData.ArgumentMap.Add("TxBuffer", new List<object>() { packet, typeof(byte[]) });
            samData.ArgumentMap.Add("Offset", new List<object>() { Offset, typeof(byte) });
            var result = m_provider.ExecuteSamCommand("SAM_EncipherData", samData);
            return result;
        }

        /// <summary>
        /// One-frame offline encipher: sends only option and data, and on status 0 puts the reply
        /// at the top of the encipher list.
        /// </summary>
        private SamData EncipherOfflineData(BraviNor.Hal.SamAV2.Buffering_Option Option, byte[] packet)
        {
            var samData = new SamData();
            samData.ArgumentMap.Add("Option", new List<object>() { Option, typeof(BraviNor.Hal.SamAV2.Buffering_Option) });
            samData.ArgumentMap.Add("TxBuffer", new List<object>() { packet, typeof(byte[]) });
            var result = m_provider.ExecuteSamCommand("SAM_EncipherOfflineData", samData);
            if (result != null && result.Status == 0)
            {
                var retBytes = (byte[])result.ArgumentMap["RxBuffer"][0];
                var result2 = HexStringConverter.ByteArrayToString(retBytes, EncipherdDataMask);
                if (!EncipherDataList.Contains(result2))
                {
                    EncipherDataList.Insert(0, result2);
                }
                SelectedEncipherData = result2;
            }
            return result;
        }

        /// <summary>
        /// Offline encipher for a single frame inside a chained loop; the caller reads the status
        /// and reply bytes.
        /// </summary>
        private SamData EncipherOfflineData_Chaining(BraviNor.Hal.SamAV2.Buffering_Option Option, byte[] packet)
        {
            var samData = new SamData();
            samData.ArgumentMap.Add("Option", new List<object>() { Option, typeof(BraviNor.Hal.SamAV2.Buffering_Option) });
            samData.ArgumentMap.Add("TxBuffer", new List<object>() { packet, typeof(byte[]) });
            var result = m_provider.ExecuteSamCommand("SAM_EncipherOfflineData", samData);
            return result;
        }

        /// <summary>
        /// One-frame decipher: the length goes as an int with its type, and on status 0 the reply
        /// is added to the decipher list and selected.
        /// </summary>
        private SamData DecipherData(BraviNor.Hal.SamAV2.DecipherData_Option Option, int LenEncInputData, byte[] packet)
        {
            var samData = new SamData();
            samData.ArgumentMap.Add("Option", new List<object>() { Option, typeof(BraviNor.Hal.SamAV2.DecipherData_Option) });
            samData.ArgumentMap.Add("TxBuffer", new List<object>() { packet, typeof(byte[]) });
            // The key and type tell the provider to pass the value as an int, whether it is 0 or a
            // parsed length.
            samData.ArgumentMap.Add("LenEncInputData", new List<object>() { LenEncInputData, typeof(int) });
            var result = m_provider.ExecuteSamCommand("SAM_DecipherData", samData);
            
            if (result != null && result.Status == 0)
            {
                var retBytes = (byte[])result.ArgumentMap["RxBuffer"][0];
                var result2 = HexStringConverter.ByteArrayToString(retBytes, DecipherDataMask);
                if (!DecipherDataList.Contains(result2))
                {
                    DecipherDataList.Insert(0, result2);
                }
                SelectedDecipherData = result2;
            }
            return result;
        }

        /// <summary>
        /// Sends one decipher frame and returns the raw reply, so the chained loop can add up
        /// status 1 replies.
        /// </summary>
        private SamData DecipherData_Chaining(BraviNor.Hal.SamAV2.DecipherData_Option Option, int LenEncInputData, byte[] packet)
        {
            var samData = new SamData();
            samData.ArgumentMap.Add("Option", new List<object>() { Option, typeof(BraviNor.Hal.SamAV2.DecipherData_Option) });
            samData.ArgumentMap.Add("TxBuffer", new List<object>() { packet, typeof(byte[]) });
            samData.ArgumentMap.Add("LenEncInputData", new List<object>() { LenEncInputData, typeof(int) });
            var result = m_provider.ExecuteSamCommand("SAM_DecipherData", samData);
            return result;
        }

        /// <summary>
        /// One-frame offline decipher: sends option and data only, and on status 0 updates the
        /// decipher list and selection.
        /// </summary>
        private SamData DecipherOfflineData(BraviNor.Hal.SamAV2.Buffering_Option Option, byte[] packet)
        {
            var samData = new SamData();
            samData.ArgumentMap.Add("Option", new List<object>() { Option, typeof(BraviNor.Hal.SamAV2.Buffering_Option) });
            samData.ArgumentMap.Add("TxBuffer", new List<object>() { packet, typeof(byte[]) });
            var result = m_provider.ExecuteSamCommand("SAM_DecipherOfflineData", samData);
            
            if (result != null && result.Status == 0)
            {
                var retBytes = (byte[])result.ArgumentMap["RxBuffer"][0];
                var result2 = HexStringConverter.ByteArrayToString(retBytes, DecipherDataMask);
                if (!DecipherDataList.Contains(result2))
                {
                    DecipherDataList.Insert(0, result2);
                }
                SelectedDecipherData = result2;
            }
            return result;
        }

        /// <summary>
        /// Offline decipher for a single frame inside a chained loop, with no effect on the view; a
        /// null reply ends the loop.
        /// </summary>
        private SamData DecipherOfflineData_Chaining(BraviNor.Hal.SamAV2.Buffering_Option Option, byte[] packet)
        {
            var samData = new SamData();
            samData.ArgumentMap.Add("Option", new List<object>() { Option, typeof(BraviNor.Hal.SamAV2.Buffering_Option) });
            samData.ArgumentMap.Add("TxBuffer", new List<object>() { packet, typeof(byte[]) });
            var result = m_provider.ExecuteSamCommand("SAM_DecipherOfflineData", samData);
            return result;
        }
    }
}
