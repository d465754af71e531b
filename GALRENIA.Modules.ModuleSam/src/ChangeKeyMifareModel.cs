/*
 * Holds the state and commands behind a SAM key-change screen: it fills hex-string lookup lists,
 * exposes properties and selections, and turns them into named SamData arguments for the provider
 * resolved as "SAMProvider". The ChangeKeyMIFARE commands and the key-selector command queue their
 * work on the Dispatcher, so each returns before that work runs. The RawExchange write command
 * runs on the calling thread and shows the reply as hex in ReadData. Serialize and Deserialize
 * write and read the same 17 values in the same order; that order is the stored format. Each SAM
 * command asks the provider through CanExecuteCommand whether it may run.
 */
using ActionService;
using static BraviNor.Hal.SamAV2;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using Microsoft.Practices.Unity;
using System.Windows.Threading;

namespace GALRENIA.Modules.ModuleSam
{
    public class ChangeKeyMifareModel : BaseModel, IChangeKeyMifareModel
    {

        #region Fields and Initialization
        /// <summary>
        /// Every SAM command goes through this provider, which is also asked in CanExecuteCommand
        /// whether those commands may run.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;

        public ChangeKeyMifareModel(IUnityContainer container)
            : base("ChangeKeyMIFARE", container)
        {
            m_container = container;
            // The named registration "SAMProvider" must exist in the container, or resolution
            // fails and the model is never built.
            m_provider = container.Resolve<IProvider>("SAMProvider");            //in module the SAMProvider is stored as "SAMProvider" 

            // initializing the LookUp List of Key Numbers
            m_KeyNoList = new ObservableCollection<string>();
            // The byte counter makes 128 entries, 0x00 to 0x7F; the loop ends because 0x80 fails
            // the test. With a bound of 0xFF the test would never fail, since a byte wraps from
            // 0xFF to 0.
            for (byte i = 0; i <= 0x7f; i++)
            {
                // The "0x{0:X2}" format gives two upper-case hex digits, so 10 becomes "0x0A". The
                // commands later hand these strings to HexStringConverter.StringToByte.
                m_KeyNoList.Add(string.Format("0x{0:X2}", i));
            }
            m_SelectedKeyNo = m_KeyNoList.First();
            m_KeyVList = new ObservableCollection<string>();
            // An int counter covers all 256 values, 0x00 to 0xFF. The KeyVA and KeyVB selections
            // share this one list.
            for (int i = 0; i <= 0xff; i++)
            {
                m_KeyVList.Add(string.Format("0x{0:X2}", i));
            }
            m_SelectedKeyVA = m_KeyVList.First();
            m_SelectedKeyVB = m_KeyVList.First();

            // The list starts with a single four-byte-wide entry, while its mask is set to one
            // byte. The mask is what StringToByteArray receives when the command is built.
            m_AccessConditionsList = new ObservableCollection<string>() { "0x00000000" };
            AccessConditionsMask = MaskType._1_byte;
            m_SelectedAccessCondition = m_AccessConditionsList.First();

            // The UID list uses the same pattern: one "0x00000000" entry and a one-byte mask, both
            // passed to StringToByteArray at execution time.
            m_MifareStandardUIDList = new ObservableCollection<string>() { "0x00000000" };
            MifareUidMask = MaskType._1_byte;
            m_SelectedMifareStandardUID = m_MifareStandardUIDList.First();

            // The list has 256 one-byte entries; the selected one becomes DivBlockNum in both
            // ChangeKeyMIFARE commands.
            m_DiversificationBlockList = new ObservableCollection<string>();            
            for (int i = 0; i <= 0xff; i++)
            {
                m_DiversificationBlockList.Add(string.Format("0x{0:X2}", i));}
            m_SelectedDiversificationBlock = m_DiversificationBlockList.First();



            // Execute_RawExchange_CmdWrite uses DataMask to convert SelectedData into the bytes it
            // sends.
            DataMask = MaskType._1_byte;
            NumberOfBytes = 32;

            // Unlike the other lists, this seed value has no "0x" prefix. The ObservableCollection
            // constructor copies the items, so DataList does not follow later changes to
            // m_4byte_val.
            m_4byte_val = new ObservableCollection<string>() { "00000000" };
            m_DataList = new ObservableCollection<string>(m_4byte_val);
            SelectedData = m_DataList.First();
        }
        #endregion

        #region Properties

        /// <summary>
        /// This property pairs with MIFAREKeyB as a two-way choice that ExecuteRadioButtonCommand1
        /// sets. The retrieve command reads only this one: true sends 0x0A, false or null sends
        /// 0x0B.
        /// </summary>
        public bool? MIFAREKeyA
        {
            get { return m_MIFAREKeyA; }
            set
            {
                m_MIFAREKeyA = value;
                Notify("MIFAREKeyA");
            }
        }

        public bool? MIFAREKeyB
        {
            get { return m_MIFAREKeyB; }
            set
            {
                m_MIFAREKeyB = value;
                Notify("MIFAREKeyB");
            }
        }
        /// <summary>
        /// Both commands test this with "== true", so null counts the same as false.
        /// </summary>
        public bool? DiversifyKeyA
        {
            get { return m_DiversifyKeyA; }
            set
            {
                m_DiversifyKeyA = value;
                Notify("DiversifyKeyA");
            }
        }

        /// <summary>
        /// Only the change command reads this; the retrieve command always clears diversifyKeyB.
        /// </summary>
        public bool? DiversifyKeyB
        {
            get { return m_DiversifyKeyB; }
            set
            {
                m_DiversifyKeyB = value;
                Notify("DiversifyKeyB");
            }
        }

        /// <summary>
        /// Only the retrieve command reads this, as retrieveEncrypted. It starts as true.
        /// </summary>
        public bool? Encrypt
        {
            get { return m_Encrypt; }
            set
            {
                m_Encrypt = value;
                Notify("Encrypt");
            }
        }
        public ObservableCollection<string> KeyNoList
        {
            get
            {
                return m_KeyNoList;
            }
            set
            {
                m_KeyNoList = value;
                Notify("KeyNoList");
            }
        }
        /// <summary>
        /// The value is kept as display text and parsed into a byte only when a command runs.
        /// </summary>
        public string SelectedKeyNo
        {
            get
            {
                return m_SelectedKeyNo;
            }
            set
            {
                m_SelectedKeyNo = value;
                Notify("SelectedKeyNo");
            }
        }

        public ObservableCollection<string> KeyVList
        {
            get
            {
                return m_KeyVList;
            }
            set
            {
                m_KeyVList = value;
                Notify("KeyVList");
            }
        }
        /// <summary>
        /// Both ChangeKeyMIFARE commands send this as KeyVM_KeyA.
        /// </summary>
        public string SelectedKeyVA
        {
            get
            {
                return m_SelectedKeyVA;
            }
            set
            {
                m_SelectedKeyVA = value;
                Notify("SelectedKeyVA");
            }
        }
        /// <summary>
        /// Only the change command sends this. The retrieve command fills the KeyVM_KeyB slot from
        /// MIFAREKeyA instead.
        /// </summary>
        public string SelectedKeyVB
        {
            get
            {
                return m_SelectedKeyVB;
            }
            set
            {
                m_SelectedKeyVB = value;
                Notify("SelectedKeyVB");
            }
        }

        /// <summary>
        /// Deserialize replaces this collection as a whole, then restores the selection so it
        /// matches the loaded list.
        /// </summary>
        public ObservableCollection<string> AccessConditionsList
        {
            get
            {
                return m_AccessConditionsList;
            }
            set
            {
                m_AccessConditionsList = value;
                Notify("AccessConditionsList");
            }
        }
        public string SelectedAccessCondition
        {
            get
            {
                return m_SelectedAccessCondition;
            }
            set
            {
                m_SelectedAccessCondition = value;
                Notify("SelectedAccessCondition");
            }
        }
        public ObservableCollection<string> MifareStandardUIDList
        {
            get
            {
                return m_MifareStandardUIDList;
            }
            set
            {
                m_MifareStandardUIDList = value;
                Notify("MifareStandardUIDList");
            }
        }
        public string SelectedMifareStandardUID
        {
            get
            {
                return m_SelectedMifareStandardUID;
            }
            set
            {
                m_SelectedMifareStandardUID = value;
                Notify("SelectedMifareStandardUID");
            }
        }

        public ObservableCollection<string> DiversificationBlockList
        {
            get
            {
                return m_DiversificationBlockList;
            }
            set
            {
                m_DiversificationBlockList = value;
                Notify("DiversificationBlockList");
            }
        }
        public string SelectedDiversificationBlock
        {
            get
            {
                return m_SelectedDiversificationBlock;
            }
            set
            {
                m_SelectedDiversificationBlock = value;
                Notify("SelectedDiversificationBlock");
            }
        }

        /// <summary>
        /// These auto-properties make no Notify call, unlike the other properties, including when
        /// Deserialize sets them.
        /// </summary>
        public MaskType AccessConditionsMask { get; set; }
        public MaskType MifareUidMask { get; set; }
        #endregion

        #region SAM_ChangeKeyMIFARE_Commands
        /// <summary>
        /// The command is created on first access and cached in its field. CanExecuteCommand ties
        /// it to the provider's readiness.
        /// </summary>
        public ICommand Cmd_SAM_ChangeKeyMIFARE_ChangingCommand
        {
            get
            {
                return m_Cmd_SAM_ChangeKeyMIFARE_ChangingCommand ?? (m_Cmd_SAM_ChangeKeyMIFARE_ChangingCommand = new RelayCommand(
                ExecuteCmd_SAM_ChangeKeyMIFARE_ChangingCommand, CanExecuteCommand));
            }
        }

        public ICommand Cmd_SAM_RetrieveKeyMIFARE_ChangingCommand
        {
            get
            {
                return m_Cmd_SAM_RetrieveKeyMIFARE_ChangingCommand ??
                       (m_Cmd_SAM_RetrieveKeyMIFARE_ChangingCommand = new RelayCommand(
                            ExecuteCmd_SAM_RetrieveKeyMIFARE_ChangingCommand, CanExecuteCommand));
            }
        }
        /// <summary>
        /// This command is built without the CanExecuteCommand predicate, so the provider check
        /// does not gate it.
        /// </summary>
        public ICommand ChangeRadioButtonSelectionCommand1
        {
            get { return m_ChangeRadioButtonSelectionCommand1 ?? (m_ChangeRadioButtonSelectionCommand1 = new RelayCommand(ExecuteRadioButtonCommand1)); }
        }

        #endregion

        #region SAM_RawExchange_Properties
        public MaskType DataMask { get; set; }
        
        public string ReadData
        {
            get { return m_ReadData; }
            set
            {
                m_ReadData = value;
                Notify("ReadData");
            }
        }
        public int NumberOfBytes
        {
            get { return m_numberOfBytes; }
            set
            {
                m_numberOfBytes = value;
                Notify("NumberOfBytes");
            }
        }

        #endregion

        #region SAM_RawExchange_Commands
        /// <summary>
        /// The command is created lazily and gated by the same provider check as the
        /// ChangeKeyMIFARE commands.
        /// </summary>
        public ICommand RawExchange_CmdWrite
        {
            get
            {
                return m_RawExchange_CmdWrite ?? (m_RawExchange_CmdWrite = new RelayCommand(Execute_RawExchange_CmdWrite, CanExecuteCommand));
            }
        }


        public ObservableCollection<string> DataList
        {
            get
            {
                return m_DataList;
            }
            set
            {
                m_DataList = value;
                Notify("DataList");
            }
        }
        public string SelectedData
        {
            get
            {
                return m_selectedData;
            }
            set
            {
                m_selectedData = value;
                Notify("SelectedData");
            }
        }
        /// <summary>
        /// When true, this adds an "EncSndData" entry to the RawExchange arguments; false or null
        /// leaves the entry out.
        /// </summary>
        public bool? EncSndData
        {
            get
            {
                return m_EncSndData;
            }
            set
            {
                m_EncSndData = value;
                Notify("EncSndData");
            }
        }
        public bool? DecRcvData
        {
            get
            {
                return m_DecRcvData;
            }
            set
            {
                m_DecRcvData = value;
                Notify("DecRcvData");
            }
        }
        #endregion
        #region Backend methods 

        /// <summary>
        /// This does nothing: the model acts only through its ICommand properties.
        /// </summary>
        public override void Execute()
        {
        }
        /// <summary>
        /// The reads must match Serialize one for one: 17 values in the same order and with the
        /// same types. A mismatch raises an InvalidCastException from a cast. Values assigned
        /// before a failure stay set, and the catch rethrows the exception unchanged. KeyNoList,
        /// KeyVList, DiversificationBlockList, DataList and SelectedData are not stored and keep
        /// their constructor values.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // A stored null unboxes to a null bool?, so a saved null state comes back as null,
                // not false.
                MIFAREKeyA = (bool?)formatter.Deserialize(stream);
                MIFAREKeyB = (bool?)formatter.Deserialize(stream);
                DiversifyKeyA = (bool?)formatter.Deserialize(stream);
                DiversifyKeyB = (bool?)formatter.Deserialize(stream);
                Encrypt = (bool?)formatter.Deserialize(stream);

                SelectedKeyNo = (string)formatter.Deserialize(stream);
                SelectedKeyVA = (string)formatter.Deserialize(stream);
                SelectedKeyVB = (string)formatter.Deserialize(stream);

                // The list is read before its selected string, so the selection lands in a
                // collection that already holds the loaded entries.
                AccessConditionsList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedAccessCondition = (string)formatter.Deserialize(stream);

                MifareStandardUIDList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedMifareStandardUID = (string)formatter.Deserialize(stream);

                
                SelectedDiversificationBlock = (string)formatter.Deserialize(stream);
                

                AccessConditionsMask = (MaskType)formatter.Deserialize(stream);
                MifareUidMask = (MaskType)formatter.Deserialize(stream);
                EncSndData = (bool?)formatter.Deserialize(stream);
                DecRcvData = (bool?)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// These writes set the stream layout that Deserialize reads back. Any field added, removed
        /// or reordered here must change there in the same position.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, MIFAREKeyA);
                formatter.Serialize(stream, MIFAREKeyB);
                formatter.Serialize(stream, DiversifyKeyA);
                formatter.Serialize(stream, DiversifyKeyB);
                formatter.Serialize(stream, Encrypt);

                formatter.Serialize(stream, SelectedKeyNo);
                formatter.Serialize(stream, SelectedKeyVA);
                formatter.Serialize(stream, SelectedKeyVB);

                formatter.Serialize(stream, AccessConditionsList);
                formatter.Serialize(stream, SelectedAccessCondition);

                formatter.Serialize(stream, MifareStandardUIDList);
                formatter.Serialize(stream, SelectedMifareStandardUID);

                formatter.Serialize(stream, SelectedDiversificationBlock);

                formatter.Serialize(stream, AccessConditionsMask);
                formatter.Serialize(stream, MifareUidMask);
                formatter.Serialize(stream, EncSndData);
                formatter.Serialize(stream, DecRcvData);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Both ChangeKeyMIFARE commands and the RawExchange write command use this; the answer
        /// comes entirely from the provider.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        /// <summary>
        /// This sends SAM_ChangeKeyMIFARE with both retrieve flags off, which selects the
        /// key-change form. The property values are read when the Dispatcher runs the queued
        /// delegate, not when the command fires.
        /// </summary>
        private void ExecuteCmd_SAM_ChangeKeyMIFARE_ChangingCommand(object arg)
        {
            // delegate message to main thread
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {

                var option = new ChangeKeyMifare_Option();
                // Comparing with "== true" turns a null checkbox state into false.
                option.diversifyKeyA = DiversifyKeyA == true;
                option.diversifyKeyB = DiversifyKeyB == true;
                option.retrieveEncrypted = false;
                option.retrieveKey = false;

                // The strings come from the "0x"-prefixed lists and are parsed with a one-byte
                // mask. For example, "0x0A" is expected to give 10 as keyNoM.
                byte keyNoM = HexStringConverter.StringToByte(SelectedKeyNo, MaskType._1_byte);
                byte keyVM_KeyA = HexStringConverter.StringToByte(SelectedKeyVA, MaskType._1_byte);
                byte keyVM_KeyB = HexStringConverter.StringToByte(SelectedKeyVB, MaskType._1_byte);

                // These two arrays take the width set by their masks, not a fixed width; the mask
                // is whatever Deserialize last restored or the constructor set.
                byte[] accessConditions = HexStringConverter.StringToByteArray(SelectedAccessCondition, AccessConditionsMask);
                byte[] mifareUID = HexStringConverter.StringToByteArray(SelectedMifareStandardUID, MifareUidMask);
                byte divBlockNum = HexStringConverter.StringToByte(SelectedDiversificationBlock, MaskType._1_byte);


                        var samData = new SamData();
                        samData.ArgumentMap.Add("Option", new List<object> { option, typeof(ChangeKeyMifare_Option) });
                        samData.ArgumentMap.Add("KeyNoM", new List<object> { keyNoM, typeof(byte) });
                        samData.ArgumentMap.Add("KeyVM_KeyA", new List<object> { keyVM_KeyA, typeof(byte) });
                        samData.ArgumentMap.Add("KeyVM_KeyB", new List<object> { keyVM_KeyB, typeof(byte) });
                        samData.ArgumentMap.Add("AccessConditions", new List<object> { accessConditions, typeof(byte[]) });
                        samData.ArgumentMap.Add("MifareUID", new List<object> { mifareUID, typeof(byte[]) });
                        samData.ArgumentMap.Add("DivBlockNum", new List<object> { divBlockNum, typeof(byte) });
                        // The keys in ArgumentMap are the names the provider looks up for
                        // "SAM_ChangeKeyMIFARE". Each value is a list holding the argument and
                        // then its Type.
                        var result = m_provider.ExecuteSamCommand("SAM_ChangeKeyMIFARE", samData);
                        if (result != null)
                        {
                            var status = result.Status;
                        }

            }));
        }

        /// <summary>
        /// This reuses the SAM_ChangeKeyMIFARE command name and switches it to retrieval with
        /// retrieveKey set to true. Encrypt controls whether the retrieved key comes back
        /// encrypted.
        /// </summary>
        private void ExecuteCmd_SAM_RetrieveKeyMIFARE_ChangingCommand(object arg)
        {

            // delegate message to main thread
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                var option = new ChangeKeyMifare_Option();
                option.diversifyKeyA = DiversifyKeyA == true;
                // Key B diversification is always off here, whatever DiversifyKeyB holds.
                option.diversifyKeyB = false;
                option.retrieveEncrypted = Encrypt == true;
                option.retrieveKey = true;

                byte keyNoM = HexStringConverter.StringToByte(SelectedKeyNo, MaskType._1_byte);
                byte keyVM_KeyA = HexStringConverter.StringToByte(SelectedKeyVA, MaskType._1_byte);
                // The KeyVM_KeyB slot carries a selector instead of a key version. It is 0x0A when
                // MIFAREKeyA is true, and 0x0B when it is false or null.
                byte keyVM_KeyB = MIFAREKeyA == true ? (byte)0xa : (byte)0xb; 

                byte[] accessConditions = HexStringConverter.StringToByteArray(SelectedAccessCondition, AccessConditionsMask);
                byte[] mifareUID = HexStringConverter.StringToByteArray(SelectedMifareStandardUID, MifareUidMask);
                byte divBlockNum = HexStringConverter.StringToByte(SelectedDiversificationBlock, MaskType._1_byte);


                var samData = new SamData();
                samData.ArgumentMap.Add("Option", new List<object> { option, typeof(ChangeKeyMifare_Option) });
                samData.ArgumentMap.Add("KeyNoM", new List<object> { keyNoM, typeof(byte) });
                samData.ArgumentMap.Add("KeyVM_KeyA", new List<object> { keyVM_KeyA, typeof(byte) });
                samData.ArgumentMap.Add("KeyVM_KeyB", new List<object> { keyVM_KeyB, typeof(byte) });
                samData.ArgumentMap.Add("AccessConditions", new List<object> { accessConditions, typeof(byte[]) });
                samData.ArgumentMap.Add("MifareUID", new List<object> { mifareUID, typeof(byte[]) });
                samData.ArgumentMap.Add("DivBlockNum", new List<object> { divBlockNum, typeof(byte) });
                // The same provider command as in the change path; only the option flags and the
                // KeyVM_KeyB slot tell the two requests apart.
                var result = m_provider.ExecuteSamCommand("SAM_ChangeKeyMIFARE", samData);
                if (result != null)
                {
                    var status = result.Status;
                }

            }));
        }
        /// <summary>
        /// This writes the backing fields directly, so neither MIFAREKeyA nor MIFAREKeyB calls
        /// Notify. Any argument other than "MIFAREKeyB", including null, selects key A. A
        /// non-string argument makes the cast throw inside the queued delegate.
        /// </summary>
        private void ExecuteRadioButtonCommand1(object arg)
        {
            // delegate message to main thread
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                switch ((string)arg)
                {
                    case "MIFAREKeyA":
                        m_MIFAREKeyA = true;
                        m_MIFAREKeyB = false;
                        break;
                    case "MIFAREKeyB":
                        m_MIFAREKeyA = false;
                        m_MIFAREKeyB = true;
                        break;
                    default:
                        m_MIFAREKeyA = true;
                        m_MIFAREKeyB = false;
                        break;
                }
            }));
        }

        /// <summary>
        /// Unlike the ChangeKeyMIFARE commands, this runs at once on the calling thread, without
        /// the Dispatcher.
        /// </summary>
        private void Execute_RawExchange_CmdWrite(object arg)
        {
            var inputData = new SamData();
            var values = HexStringConverter.StringToByteArray(SelectedData, DataMask);

            inputData.ArgumentMap.Add("Data", new List<object> { values, typeof(byte[]) });
            // The flag entries are added only when true; when an entry is absent, the provider
            // gets no such key at all.
            if (EncSndData == true)
                inputData.ArgumentMap.Add("EncSndData", new List<object> { true, typeof(bool) });
            if (DecRcvData == true)
                inputData.ArgumentMap.Add("DecRcvData", new List<object> { true, typeof(bool) });
            SamData outputResult = m_provider.ExecuteSamCommand("SAM_RawExchange", inputData);
            // ReadData is updated only when Status is 0; for any other status it keeps its
            // previous text.
            if (outputResult.Status == 0)
            {
                // This takes the first element of the "outData" list, which is the byte array, and
                // clones it. ReadData is then built from a copy that no longer shares the
                // provider's array.
                var arrayContents = ((byte[])outputResult.ArgumentMap["outData"][0]).Clone() as byte[];
                // The converter gets the same one-byte mask as the other display strings.
                ReadData = HexStringConverter.ByteArrayToString2(arrayContents, MaskType._1_byte);
            }
        }
        #endregion

        #region Fields
        private ObservableCollection<string> m_KeyNoList;
        private string m_SelectedKeyNo;
        private ObservableCollection<string> m_KeyVList;
        private string m_SelectedKeyVA;
        private string m_SelectedKeyVB;
        private ObservableCollection<string> m_AccessConditionsList;
        private string m_SelectedAccessCondition;
        private ObservableCollection<string> m_MifareStandardUIDList;
        private string m_SelectedMifareStandardUID;
        /// <summary>
        /// This field only seeds DataList in the constructor; nothing else in the class reads it.
        /// </summary>
        private ObservableCollection<string> m_4byte_val;
        private ObservableCollection<string> m_DataList;
        private string m_selectedData;
        private RelayCommand m_RawExchange_CmdWrite;
        private int m_numberOfBytes;
        private string m_ReadData;
        /// <summary>
        /// The defaults select key A, turn off diversification, RawExchange encryption and
        /// decryption, and request encrypted retrieval.
        /// </summary>
        private bool? m_MIFAREKeyA = true;
        private bool? m_MIFAREKeyB = false;
        private bool? m_DiversifyKeyA = false;
        private bool? m_DiversifyKeyB = false;
        private bool? m_Encrypt = true;
        private bool? m_EncSndData = false;
        private bool? m_DecRcvData = false;


        private ObservableCollection<string> m_DiversificationBlockList;
        private string m_SelectedDiversificationBlock;
        
        private RelayCommand m_Cmd_SAM_ChangeKeyMIFARE_ChangingCommand;
        private RelayCommand m_Cmd_SAM_RetrieveKeyMIFARE_ChangingCommand;
        private RelayCommand m_ChangeRadioButtonSelectionCommand1;
        #endregion

    }
}
