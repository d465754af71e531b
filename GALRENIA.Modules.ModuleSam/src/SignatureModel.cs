/*
 * View-model state and commands for PKI signature operations run through a SAM provider. The user
 * picks a hash algorithm, key number and hex strings for message, hash and signature, and four
 * commands send them as named arguments to the provider. GenerateHash places its hash into
 * SelectedHashData, which GenerateSignature and VerifySignature then read. SendSignature places
 * the returned signature into SelectedSigData, which VerifySignature reads. Every command is
 * queued on the Dispatcher and is enabled only when the provider reports it can run SAM commands.
 * Serialize and Deserialize save and restore the selections, lists and masks as twelve values in
 * one fixed order.
 */
using ActionService;
using System;
using System.Windows.Input;
using static BraviNor.Hal.SamAV2;
using GALRENIA.Resources;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using System.Threading;
using Microsoft.Practices.Unity;

namespace GALRENIA.Modules.ModuleSam
{
    public class SignatureModel : BaseModel, ISignatureModel
    {
        /// <summary>
        /// Resolved by the name "SAMProvider"; every command executes through it, and
        /// CanExecuteCommand asks it whether commands may run.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;

        /// <summary>
        /// The constructor passes "PKI-Signatures" and the container to the base, then seeds each
        /// list so that its Selected value starts at the list's first item.
        /// </summary>
        public SignatureModel(IUnityContainer container) : base("PKI-Signatures", container)
        {
            m_container = container;
            m_provider = container.Resolve<IProvider>("SAMProvider");

            // All four masks start as Hex. Each one is passed to HexStringConverter whenever its
            // matching string is converted to or from bytes.
            KeyNoMask = MaskType.Hex;
            MessageDataMask = MaskType.Hex;
            HashDataMask = MaskType.Hex;
            SigDataMask = MaskType.Hex;

            // The byte values are cast straight to PKI_HashAlgorithm in the commands, so they must
            // equal that enum's values. First() makes SHA-1 (0x00) the default.
            m_HashingAlgList = new Dictionary<string, byte>();
            m_HashingAlgList.Add("SHA-1", 0x00);
            m_HashingAlgList.Add("SHA-224", 0x01);
            m_HashingAlgList.Add("SHA-256", 0x03);
            m_SelectedHashingAlg = m_HashingAlgList.First();

            // Key numbers are kept as strings and parsed into a single byte with KeyNoMask only
            // when a command runs.
            m_KeyNoList = new ObservableCollection<string>() { "0x00", "0x01", "0x02" };
            m_SelectedKeyNo = m_KeyNoList.First();

            // The message, hash and signature lists each start with one "0x00" entry, so their
            // Selected values are never null at startup.
            m_MessageDataList = new ObservableCollection<string>() { "0x00" };
            m_SelectedMessageData = m_MessageDataList.First();

            m_HashDataList = new ObservableCollection<string>() { "0x00" };
            m_SelectedHashData = m_HashDataList.First();

            m_SigDataList = new ObservableCollection<string>() { "0x00" };
            m_SelectedSigData = m_SigDataList.First();
        }

        public MaskType KeyNoMask { get; set; }
        public MaskType MessageDataMask { get; set; }
        public MaskType HashDataMask { get; set; }
        public MaskType SigDataMask { get; set; }

        #region Properties
        /// <summary>
        /// The key is the display name and the value is the algorithm code the commands send.
        /// </summary>
        private Dictionary<string, byte> m_HashingAlgList;
        public Dictionary<string, byte> HashingAlgList
        {
            get { return m_HashingAlgList; }
            set { m_HashingAlgList = value; Notify("HashingAlgList"); }
        }

        /// <summary>
        /// Because KeyValuePair is a struct, the selection is held by value. Commands read only its
        /// Value, so a restored pair works even if it differs from the dictionary entries.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedHashingAlg;
        public KeyValuePair<string, byte> SelectedHashingAlg
        {
            get { return m_SelectedHashingAlg; }
            set { m_SelectedHashingAlg = value; Notify("SelectedHashingAlg"); }
        }

        private ObservableCollection<string> m_KeyNoList;
        public ObservableCollection<string> KeyNoList
        {
            get { return m_KeyNoList; }
            set { m_KeyNoList = value; Notify("KeyNoList"); }
        }

        private string m_SelectedKeyNo;
        public string SelectedKeyNo
        {
            get { return m_SelectedKeyNo; }
            set { m_SelectedKeyNo = value; Notify("SelectedKeyNo"); }
        }

        private ObservableCollection<string> m_MessageDataList;
        public ObservableCollection<string> MessageDataList
        {
            get { return m_MessageDataList; }
            set { m_MessageDataList = value; Notify("MessageDataList"); }
        }

        private string m_SelectedMessageData;
        public string SelectedMessageData
        {
            get { return m_SelectedMessageData; }
            set { m_SelectedMessageData = value; Notify("SelectedMessageData"); }
        }

        private ObservableCollection<string> m_HashDataList;
        public ObservableCollection<string> HashDataList
        {
            get { return m_HashDataList; }
            set { m_HashDataList = value; Notify("HashDataList"); }
        }

        private string m_SelectedHashData;
        public string SelectedHashData
        {
            get { return m_SelectedHashData; }
            set { m_SelectedHashData = value; Notify("SelectedHashData"); }
        }

        private ObservableCollection<string> m_SigDataList;
        public ObservableCollection<string> SigDataList
        {
            get { return m_SigDataList; }
            set { m_SigDataList = value; Notify("SigDataList"); }
        }

        private string m_SelectedSigData;
        public string SelectedSigData
        {
            get { return m_SelectedSigData; }
            set { m_SelectedSigData = value; Notify("SelectedSigData"); }
        }

        #endregion

        #region Functions
        /// <summary>
        /// Empty on purpose; all work here is done by the four commands below.
        /// </summary>
        public override void Execute()
        {
            //Do nothing
        }
        #endregion

        #region Data Saving
        /// <summary>
        /// Writes twelve values in a fixed order that Deserialize reads back and casts. Any added
        /// or reordered value must change both methods together. HashingAlgList and KeyNoList are
        /// not written, so after loading they keep their constructor defaults.
        /// </summary>
        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, SelectedHashingAlg);
                formatter.Serialize(stream, SelectedKeyNo);
                formatter.Serialize(stream, MessageDataList);
                formatter.Serialize(stream, SelectedMessageData);
                formatter.Serialize(stream, HashDataList);
                formatter.Serialize(stream, SelectedHashData);
                formatter.Serialize(stream, SigDataList);
                formatter.Serialize(stream, SelectedSigData);
                formatter.Serialize(stream, KeyNoMask);
                formatter.Serialize(stream, MessageDataMask);
                formatter.Serialize(stream, HashDataMask);
                formatter.Serialize(stream, SigDataMask);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads in exactly the order Serialize wrote. Each value goes through its property setter,
        /// so a change notification is raised for every restored property.
        /// </summary>
        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                SelectedHashingAlg = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedKeyNo = (string)formatter.Deserialize(stream);
                MessageDataList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedMessageData = (string)formatter.Deserialize(stream);
                HashDataList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedHashData = (string)formatter.Deserialize(stream);
                SigDataList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedSigData = (string)formatter.Deserialize(stream);
                KeyNoMask = (MaskType)formatter.Deserialize(stream);
                MessageDataMask = (MaskType)formatter.Deserialize(stream);
                HashDataMask = (MaskType)formatter.Deserialize(stream);
                SigDataMask = (MaskType)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Created on the first getter call and cached afterwards. The other three commands follow
        /// the same pattern and share CanExecuteCommand.
        /// </summary>
        private RelayCommand m_Cmd_PKI_GenerateHashCommand;
        public ICommand Cmd_PKI_GenerateHashCommand
        {
            get
            {
                return m_Cmd_PKI_GenerateHashCommand ?? (m_Cmd_PKI_GenerateHashCommand =
                    new RelayCommand(ExecuteCmd_PKI_GenerateHashCommand, CanExecuteCommand));
            }
        }

        private RelayCommand m_Cmd_PKI_GenerateSignatureCommand;
        public ICommand Cmd_PKI_GenerateSignatureCommand
        {
            get
            {
                return m_Cmd_PKI_GenerateSignatureCommand ?? (m_Cmd_PKI_GenerateSignatureCommand =
                    new RelayCommand(ExecuteCmd_PKI_GenerateSignatureCommand, CanExecuteCommand));
            }
        }

        private RelayCommand m_Cmd_PKI_SendSignatureCommand;
        public ICommand Cmd_PKI_SendSignatureCommand
        {
            get
            {
                return m_Cmd_PKI_SendSignatureCommand ?? (m_Cmd_PKI_SendSignatureCommand =
                    new RelayCommand(ExecuteCmd_PKI_SendSignatureCommand, CanExecuteCommand));
            }
        }

        private RelayCommand m_Cmd_PKI_VerifySignatureCommand;
        public ICommand Cmd_PKI_VerifySignatureCommand
        {
            get
            {
                return m_Cmd_PKI_VerifySignatureCommand ?? (m_Cmd_PKI_VerifySignatureCommand =
                    new RelayCommand(ExecuteCmd_PKI_VerifySignatureCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// The enabled state of all four commands depends only on the provider, not on whether any
        /// input strings are filled in.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }
  
        private void ExecuteCmd_PKI_GenerateHashCommand(object arg)
        {
            // BeginInvoke queues the work at Normal priority and returns at once. The SAM call and
            // the list updates then run on the Dispatcher's thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                // Marks this as the first frame with every buffer and chaining flag cleared.
                PKI_GenerateHash_Option option = new PKI_GenerateHash_Option();
                option.firstFrame = true;
                option.setBufferCont = false;
                option.setBufferFirst = false;
                option.setBufferLast = false;
                option.setRXChaining = false;
                option.setTXChaining = false;

                PKI_HashAlgorithm hashingAlg = (PKI_HashAlgorithm)SelectedHashingAlg.Value;
                byte[] msgData = HexStringConverter.StringToByteArray(SelectedMessageData, MessageDataMask);
                // The length is the byte count after conversion; for example, a message that
                // converts to 3 bytes sends MsgLength 3.
                long msgLength = msgData.Length;

                // Each ArgumentMap entry is a list with the value at index 0 and its Type at index
                // 1. Results are read back the same way, through index 0.
                SamData samData = new SamData();
                samData.ArgumentMap.Add("Option", new List<object> { option, typeof(PKI_GenerateHash_Option) });
                samData.ArgumentMap.Add("HashingAlg", new List<object> { hashingAlg, typeof(PKI_HashAlgorithm) });
                samData.ArgumentMap.Add("MsgLength", new List<object> { msgLength, typeof(long) });
                samData.ArgumentMap.Add("Message", new List<object> { msgData, typeof(byte[]) });
                var result = m_provider.ExecuteSamCommand("PKI_GenerateHash", samData);
                // Only a non-null result with Status 0 changes the view. On any other outcome the
                // list and the selection stay as they were.
                if (result != null && result.Status == 0)
                {
                    byte[] hashValue = (byte[])result.ArgumentMap["Hash"][0];
                    string hashValueStr = HexStringConverter.ByteArrayToString(hashValue, HashDataMask);
                    // The duplicate check keeps the list unique. A new hash goes to the front, so
                    // the latest result appears first. Selection happens either way, so hashing
                    // the same message again reselects the existing entry.
                    if (!HashDataList.Contains(hashValueStr))
                    {
                        HashDataList.Insert(0, hashValueStr);
                    }

                    SelectedHashData = hashValueStr;
                }
            }));
        }

        private void ExecuteCmd_PKI_GenerateSignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                // The algorithm, key number and hash all come from the current selections. Running
                // GenerateHash first supplies SelectedHashData.
                PKI_HashAlgorithm hashingAlg = new PKI_HashAlgorithm();
                hashingAlg = (PKI_HashAlgorithm)SelectedHashingAlg.Value;
                // Parses the key-number string into one byte using KeyNoMask.
                byte keyNo = HexStringConverter.StringToByte(SelectedKeyNo, KeyNoMask);
                byte[] hashData = HexStringConverter.StringToByteArray(SelectedHashData, HashDataMask);

                SamData samData = new SamData();
                samData.ArgumentMap.Add("HashingAlg", new List<object> { hashingAlg, typeof(PKI_HashAlgorithm) });
                samData.ArgumentMap.Add("KeyNo", new List<object> { keyNo, typeof(byte) });
                samData.ArgumentMap.Add("Hash", new List<object> { hashData, typeof(byte[]) });

                var result = m_provider.ExecuteSamCommand("PKI_GenerateSignature", samData);
            }));
        }

        private void ExecuteCmd_PKI_SendSignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                // Sends no arguments; the signature is taken from the result's "Signature" entry.
                SamData samData = new SamData();
                var result = m_provider.ExecuteSamCommand("PKI_SendSignature", samData);
                if (result != null && result.Status == 0)
                {
                    byte[] sigData = (byte[])result.ArgumentMap["Signature"][0];
                    string sigDataStr = HexStringConverter.ByteArrayToString(sigData, SigDataMask);
                    // Uses the same unique, newest-first insertion as the hash list, then selects
                    // the signature string.
                    if (!SigDataList.Contains(sigDataStr))
                    {
                        SigDataList.Insert(0, sigDataStr);
                    }
                    SelectedSigData = sigDataStr;
                }
            }));
        }

        private void ExecuteCmd_PKI_VerifySignatureCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                // Verification reads all four inputs from the current selections. SelectedSigData
                // is usually filled by SendSignature and SelectedHashData by GenerateHash.
                byte keyNo = HexStringConverter.StringToByte(SelectedKeyNo, KeyNoMask);
                PKI_HashAlgorithm hashingAlg = (PKI_HashAlgorithm)SelectedHashingAlg.Value;
                byte[] hashData = HexStringConverter.StringToByteArray(SelectedHashData, HashDataMask);
                byte[] sigData = HexStringConverter.StringToByteArray(SelectedSigData, SigDataMask);

                SamData samData = new SamData();
                // Arguments are keyed by name, so their insertion order here differs from
                // GenerateSignature without any effect on lookup.
                samData.ArgumentMap.Add("KeyNo", new List<object> { keyNo, typeof(byte) });
                samData.ArgumentMap.Add("HashingAlg", new List<object> { hashingAlg, typeof(PKI_HashAlgorithm) });
                samData.ArgumentMap.Add("Hash", new List<object> { hashData, typeof(byte[]) });
                samData.ArgumentMap.Add("Signature", new List<object> { sigData, typeof(byte[]) });

                var result = m_provider.ExecuteSamCommand("PKI_VerifySignature", samData);
            }));
        }
        #endregion
    }
}
