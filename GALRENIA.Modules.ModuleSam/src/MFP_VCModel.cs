/*
 * Gathers inputs for three SAM commands (MFPVirtualCardSupport, MFPSelectVirtualCard and
 * MFPProximityCheck) and sends them to the IProvider resolved under the name "SAMProvider". Each
 * hex input is kept as a list of strings, a selected entry and a MaskType. Key number and key
 * version are picked from dictionaries that map a "0xNN" label to its byte. A command handler
 * queues work on the Dispatcher, converts the selected strings to bytes, packs them into a SamData
 * ArgumentMap keyed by argument name and calls ExecuteSamCommand. MFPVirtualCardSupport data
 * longer than 232 bytes is split into chained packets, and Serialize and Deserialize persist the
 * inputs as 26 values in one fixed order.
 */
using ActionService;
using Microsoft.Practices.Unity;
using static BraviNor.Hal.SamAV2;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Notify and Dispatcher, used below, come from the base class chain, which also declares the
    /// overridden Execute, Serialize and Deserialize.
    /// </summary>
    public class MFP_VCModel : BaseModel, IMFP_VCModel
    {
        /// <summary>
        /// Resolved once in the constructor; every command handler and CanExecuteCommand go through
        /// it, so the container must hold an IProvider registered as "SAMProvider" before this
        /// model is built.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Each input from here to m_SelectedMAC comes as a pair: a list of candidate hex strings
        /// and the string currently selected, which is what the commands convert to bytes.
        /// </summary>
        private ObservableCollection<string> m_PcdCapsList;
        private string m_SelectedPcdCaps;
        private ObservableCollection<string> m_DataList;
        private string m_SelectedData;
        /// <summary>
        /// Maps a "0xNN" label to its byte; the commands send only the Value of the selected pair.
        /// </summary>
        private Dictionary<string, byte> m_KeyNumbers;
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        private Dictionary<string, byte> m_KeyVersions;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        private ObservableCollection<string> m_VciidList;
        private string m_SelectedVciid;
        private ObservableCollection<string> m_DivInputList;
        private string m_SelectedDivInput;
        private ObservableCollection<string> m_BlCntList;
        private string m_SelectedBlCnt;
        private ObservableCollection<string> m_RndRCList;
        private string m_SelectedRndRc;
        private ObservableCollection<string> m_MACList;
        private string m_SelectedMAC;
        /// <summary>
        /// Each is created lazily by the matching ICommand getter and then reused, so every binding
        /// shares one RelayCommand instance.
        /// </summary>
        private RelayCommand m_Cmd_MfpVirtualCardSupportCommand;
        private RelayCommand m_Cmd_MfpSelectVirtualCard;
        private RelayCommand m_Cmd_MfpProximityCheckCommand;
        /// <summary>
        /// Nullable; the commands compare with == true, so both null and false mean off.
        /// </summary>
        private bool? m_UsePcdCaps = false;
        private bool? m_DiversifyAuthentication = false;
        private bool? m_UseRandomVPC = false;

        /// <summary>
        /// Passes the title text and container to the base, resolves the provider, then seeds every
        /// list with one default value and selects it, so no selection starts out null.
        /// </summary>
        public MFP_VCModel(IUnityContainer container) : base("X-Mode VirtualCard, ProximityCheck", container)
        {
            m_container = container;
            m_provider = container.Resolve<IProvider>("SAMProvider");

            m_PcdCapsList = new ObservableCollection<string>() {"0x000000"};
            m_SelectedPcdCaps = m_PcdCapsList.First();
            PcdCapsMask = MaskType.BeforeOfCurser;
            m_DataList = new ObservableCollection<string>() {"0x00000000000000000000000000000000"};
            m_SelectedData = m_DataList.First();
            DataMask = MaskType.BeforeOfCurser;
            m_VciidList = new ObservableCollection<string>() {"0x00000000000000000000000000000000"};
            m_SelectedVciid = m_VciidList.First();
            VciidMask = MaskType.BeforeOfCurser;
            m_DivInputList = new ObservableCollection<string>() {"0x00000000000000000000000000000000000000000000000000000000000000"};
            m_SelectedDivInput = m_DivInputList.First();
            DivInputMask = MaskType.BeforeOfCurser;
            // Offers 0x00 through 0x07; the proximity check turns the selected entry into a single
            // byte with HexStringConverter.StringToByte.
            m_BlCntList = new ObservableCollection<string>() { "0x00" , "0x01", "0x02", "0x03", "0x04", "0x05", "0x06", "0x07" };
            m_SelectedBlCnt = m_BlCntList.First();
            BlCntMask = MaskType.BeforeOfCurser;

            m_RndRCList = new ObservableCollection<string> { "0x0000000000000000000000000000" };
            m_SelectedRndRc = m_RndRCList.First();
            RndRCMask = MaskType.BeforeOfCurser;
            m_MACList = new ObservableCollection<string> { "0x0000000000000000" };
            m_SelectedMAC = m_MACList.First();
            MACMask = MaskType.BeforeOfCurser;

            // Create a KeyDictionary
            m_KeyNumbers = new Dictionary<string, byte>();
            // Adds 128 entries, 0x00..0x7F, with labels of two uppercase hex digits, so 10 becomes
            // "0x0A"; a byte counter works here because it stops at 0x80, well below the wrap
            // point.
            for (byte i = 0x00; i <= 0x7F; i++)
            {
                m_KeyNumbers.Add(string.Format("0x{0:X2}", i), i);
            }
            // Adding 0xFF after the range gives 129 key numbers in total.
            m_KeyNumbers.Add("0xFF", 0xFF);
            // The first enumerated entry becomes the default selection.
            m_SelectedKeyNumber = m_KeyNumbers.First();

            // Create a KeyDictionary
            m_KeyVersions = new Dictionary<string, byte>();
            // The counter is an int because a byte would wrap from 0xFF back to 0x00, so i <= 0xFF
            // would never become false; each value is cast back to byte, giving 256 entries.
            for (int i = 0x00; i <= 0xFF; i++)
            {
                m_KeyVersions.Add(string.Format("0x{0:X2}", i), (byte) i);
            }
            m_SelectedKeyVersion = m_KeyVersions.First();
        }


        #region properties

        
        /// <summary>
        /// Read only by the proximity check, where true sets randomVpcProcessing in
        /// MfpProximityCheck_Option.
        /// </summary>
        public bool? UseRandomVPC
        {
            get { return m_UseRandomVPC; }
            set
            {
                m_UseRandomVPC = value;
                Notify("UseRandomVPC");
            }
        }
       
        /// <summary>
        /// When true, the virtual-card-support command converts SelectedPcdCaps and sends it;
        /// otherwise PcdCapabilities goes out as null.
        /// </summary>
        public bool? UsePcdCaps
        {
            get { return m_UsePcdCaps; }
            set
            {
                m_UsePcdCaps = value;
                Notify("UsePcdCaps");
            }
        }

        public ObservableCollection<string> PcdCapsList
        {
            get { return m_PcdCapsList; }
            set
            {
                m_PcdCapsList = value;
                Notify("PcdCapsList");
            }
        }

        public string SelectedPcdCaps
        {
            get { return m_SelectedPcdCaps; }
            set
            {
                m_SelectedPcdCaps = value;
                Notify("SelectedPcdCaps");
            }
        }

        /// <summary>
        /// The masks are plain auto-properties, so a change raises no Notify; they are still
        /// written and read by Serialize and Deserialize.
        /// </summary>
        public MaskType PcdCapsMask { get; set; }
        
        public ObservableCollection<string> DataList
        {
            get { return m_DataList; }
            set
            {
                m_DataList = value;
                Notify("DataList");
            }
        }
 
        /// <summary>
        /// Holds the data sent by MFPVirtualCardSupport; its byte length decides between one call
        /// and a chained sequence.
        /// </summary>
        public string SelectedData
        {
            get { return m_SelectedData; }
            set
            {
                m_SelectedData = value;
                Notify("SelectedData");
            }
        }

        public MaskType DataMask { get; set; }
       
        /// <summary>
        /// Get-only; the dictionary is built once in the constructor and the same instance is
        /// returned each time.
        /// </summary>
        public Dictionary<String, byte> KeyNumbers
        {
            get { return m_KeyNumbers; }
        }

        /// <summary>
        /// Only its Value byte is sent, as "KeyNo", by both the select and proximity-check
        /// commands.
        /// </summary>
        public KeyValuePair<String, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set
            {
                m_SelectedKeyNumber = value;
                Notify("SelectedKeyNumber");
            }
        }

        public Dictionary<String, byte> KeyVersions
        {
            get { return m_KeyVersions; }
        }

        /// <summary>
        /// Its Value byte goes out as "KeyVersion" for the select command and as "KeyV" for the
        /// proximity check.
        /// </summary>
        public KeyValuePair<String, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            set
            {
                m_SelectedKeyVersion = value;
                Notify("SelectedKeyVersion");
            }
        }
       
        public MaskType VciidMask { get; set; }

        public ObservableCollection<string> VciidList
        {
            get { return m_VciidList; }
            set
            {
                m_VciidList = value;
                Notify("VciidList");
            }
        }

        /// <summary>
        /// Converted with VciidMask when the select command runs, while its DivInput there is
        /// converted with MaskType.BeforeOfCurser.
        /// </summary>
        public string SelectedVciid
        {
            get { return m_SelectedVciid; }
            set
            {
                m_SelectedVciid = value;
                Notify("SelectedVciid");
            }
        }

        public MaskType DivInputMask { get; set; }
        
        public ObservableCollection<string> DivInputList
        {
            get { return m_DivInputList; }
            set
            {
                m_DivInputList = value;
                Notify("DivInputList");
            }
        }

        public string SelectedDivInput
        {
            get { return m_SelectedDivInput; }
            set
            {
                m_SelectedDivInput = value;
                Notify("SelectedDivInput");
            }
        }

        /// <summary>
        /// Shared by the select and proximity-check commands: when true, both convert
        /// SelectedDivInput and send it as DivInput; otherwise DivInput is null.
        /// </summary>
        public bool? DiversifyAuthentication
        {
            get { return m_DiversifyAuthentication; }
            set
            {
                m_DiversifyAuthentication = value;
                Notify("DiversifyAuthentication");
            }
        }

        public MaskType BlCntMask { get; set; }
   
        public ObservableCollection<string> BlCntList
        {
            get { return m_BlCntList; }
            set
            {
                m_BlCntList = value;
                Notify("BlCntList");
            }
        }

        /// <summary>
        /// Converted through BlCntMask into the single BlCnt byte of the proximity check.
        /// </summary>
        public string SelectedBlCnt
        {
            get { return m_SelectedBlCnt; }
            set
            {
                m_SelectedBlCnt = value;
                Notify("SelectedBlCnt");
            }
        }

        public MaskType RndRCMask { get; set; }
 
        public ObservableCollection<string> RndRCList
        {
            get { return m_RndRCList; }
            set
            {
                m_RndRCList = value;
                Notify("RndRCList");
            }
        }

        public string SelectedRndRc
        {
            get { return m_SelectedRndRc; }
            set
            {
                m_SelectedRndRc = value;
                Notify("SelectedRndRc");
            }
        }

        public MaskType MACMask { get; set; }
      
        public ObservableCollection<string> MACList
        {
            get { return m_MACList; }
            set
            {
                m_MACList = value;
                Notify("MACList");
            }
        }

        public string SelectedMAC
        {
            get { return m_SelectedMAC; }
            set
            {
                m_SelectedMAC = value;
                Notify("SelectedMAC");
            }
        }

        #endregion properties

        #region ICommands

        /// <summary>
        /// Each getter builds its RelayCommand on first access with ?? and keeps it in the backing
        /// field; all three use CanExecuteCommand.
        /// </summary>
        public ICommand Cmd_MfpVirtualCardSupportCommand
        {
            get { return m_Cmd_MfpVirtualCardSupportCommand ?? (m_Cmd_MfpVirtualCardSupportCommand = new RelayCommand(ExecuteCmd_MfpVirtualCardSupportCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_MfpSelectVirtualCard
        {
            get { return m_Cmd_MfpSelectVirtualCard ?? (m_Cmd_MfpSelectVirtualCard = new RelayCommand(ExecuteCmd_MfpSelectVirtualCardCommand, CanExecuteCommand)); }
        }

        public ICommand Cmd_MfpProximityCheckCommand
        {
            get { return m_Cmd_MfpProximityCheckCommand ?? (m_Cmd_MfpProximityCheckCommand = new RelayCommand(ExecuteCmd_MfpProximityCheckCommand, CanExecuteCommand)); }
        }
       
        #endregion ICommands


        public override void Execute()
        {

        }

        /// <summary>
        /// Reads values back in exactly the order Serialize writes them, because the stream carries
        /// no names; reordering or adding a value on one side only makes a cast throw
        /// InvalidCastException or puts a value into the wrong property.
        /// </summary>
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Assigning through the properties rather than the fields raises Notify for each
                // restored value, except the masks, which are auto-properties.
                SelectedKeyNumber = (KeyValuePair<string, byte>)formatter.Deserialize(stream);
                SelectedKeyVersion = (KeyValuePair<string, byte>)formatter.Deserialize(stream);

                UseRandomVPC = (bool?)formatter.Deserialize(stream);
                UsePcdCaps = (bool?)formatter.Deserialize(stream);
                DiversifyAuthentication = (bool?)formatter.Deserialize(stream);

                PcdCapsList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedPcdCaps = (string)formatter.Deserialize(stream);
                PcdCapsMask = (MaskType)formatter.Deserialize(stream);

                DataList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedData = (string)formatter.Deserialize(stream);
                DataMask = (MaskType)formatter.Deserialize(stream);

                VciidList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedVciid = (string)formatter.Deserialize(stream);
                VciidMask = (MaskType)formatter.Deserialize(stream);

                DivInputList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInput = (string)formatter.Deserialize(stream);
                DivInputMask = (MaskType)formatter.Deserialize(stream);

                BlCntList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedBlCnt = (string)formatter.Deserialize(stream);
                BlCntMask = (MaskType)formatter.Deserialize(stream);

                RndRCList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedRndRc = (string)formatter.Deserialize(stream);
                RndRCMask = (MaskType)formatter.Deserialize(stream);

                MACList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedMAC = (string)formatter.Deserialize(stream);
                MACMask = (MaskType)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                // Rethrows unchanged, keeping the original stack trace; properties assigned before
                // the failure keep their new values.
                throw;
            }
        }

        /// <summary>
        /// Writes 26 values: the two selected key pairs, the three flags, then list, selection and
        /// mask for each of seven inputs in a fixed sequence.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, SelectedKeyNumber);
                formatter.Serialize(stream, SelectedKeyVersion);

                formatter.Serialize(stream, UseRandomVPC);
                formatter.Serialize(stream, UsePcdCaps);
                formatter.Serialize(stream, DiversifyAuthentication);

                formatter.Serialize(stream, PcdCapsList);
                formatter.Serialize(stream, SelectedPcdCaps);
                formatter.Serialize(stream, PcdCapsMask);

                formatter.Serialize(stream, DataList);
                formatter.Serialize(stream, SelectedData);
                formatter.Serialize(stream, DataMask);
            
                formatter.Serialize(stream, VciidList);
                formatter.Serialize(stream, SelectedVciid);
                formatter.Serialize(stream, VciidMask);

                formatter.Serialize(stream, DivInputList);
                formatter.Serialize(stream, SelectedDivInput);
                formatter.Serialize(stream, DivInputMask);

                formatter.Serialize(stream, BlCntList);
                formatter.Serialize(stream, SelectedBlCnt);
                formatter.Serialize(stream, BlCntMask);

                formatter.Serialize(stream, RndRCList);
                formatter.Serialize(stream, SelectedRndRc);
                formatter.Serialize(stream, RndRCMask);

                formatter.Serialize(stream, MACList);
                formatter.Serialize(stream, SelectedMAC);
                formatter.Serialize(stream, MACMask);
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        #region Commands

        /// <summary>
        /// Enablement of all three commands is delegated to the provider.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        private void ExecuteCmd_MfpVirtualCardSupportCommand(object arg)
        {
            // BeginInvoke queues the work at Normal priority and returns at once; the properties
            // are read when the queued delegate runs, not when the command fires.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (System.Threading.ThreadStart) (() =>
                {
                    // All buffering flags start off; only setTXChaining changes later, and this
                    // one option object is reused for every chained packet.
                    Buffering_Option option = new Buffering_Option();
                    option.setBufferCont = false;
                    option.setBufferFirst = false;
                    option.setBufferLast = false;
                    option.setRXChaining = false;
                    option.setTXChaining = false;

                    // Data is converted with MaskType.BeforeOfCurser, not DataMask.
                    byte[] data = HexStringConverter.StringToByteArray(SelectedData, MaskType.BeforeOfCurser);
                    byte[] pcdCapabilities = null;
                    // PcdCapabilities stays null unless UsePcdCaps is exactly true.
                    if (UsePcdCaps == true) pcdCapabilities = HexStringConverter.StringToByteArray(SelectedPcdCaps,MaskType.BeforeOfCurser);
                    #region Chaining order

                    // The largest data portion sent in one call; anything longer goes out in
                    // packets of this size.
                    const int dataBlockSize = 232;
                    int dataLength = data.Length;
                    // Up to 232 bytes takes a single call with every chaining flag off.
                    if (dataLength <= dataBlockSize)
                    {
                        // Executes one command, no chaining is used
                        SamData currentResult = null;
                        var samData = new SamData();
                        samData.ArgumentMap.Add("Option", new List<object>() { option, typeof(Buffering_Option) });
                        samData.ArgumentMap.Add("Data", new List<object>() { data, typeof(byte[]) });
                        samData.ArgumentMap.Add("PcdCapabilities", new List<object>() { pcdCapabilities, typeof(byte[]) });
                        currentResult = m_provider.ExecuteSamCommand("MFPVirtualCardSupport", samData);
                        if (currentResult != null && currentResult.Status == (int) HalStatus.HAL_SUCCESS) return;
                    }
                    else
                    {
                        // nextDataSize and posOfLastByteSend hold inclusive end indexes of
                        // packets: 231, the last index of the first 232-byte packet, then
                        // advancing by 232 each round.
                        bool loopAgain = true;
                        int firstByteToSend = 0;
                        int nextDataSize = dataBlockSize-1;
                        int posOfLastByteSend = nextDataSize;
                        int frameCounter = 0;
                        SamData currentResult = new SamData();
                        byte[] packet = new byte[dataBlockSize];
                        // An element-by-element copy of data; the packets below read from this
                        // copy.
                        byte[] tmpData = new byte[dataLength];

                        // Fill temporary tmpData byte[] with data
                        for (int i = 0; i < data.Length; i++)
                        {
                            tmpData[i] = data[i];
                        }

                        // Sends the data in chained packets
                        while (loopAgain)
                        {
                            // A full packet is sent while the current end index lies before the
                            // last data index. With 500 bytes, 231 < 499 sends bytes 0..231 and
                            // 463 < 499 sends 232..463. Then 695 fails the test, and the else
                            // branch sends the 36 remaining bytes, 464..499.
                            if (nextDataSize < (tmpData.Length - 1))
                            {
                                for (int i = 0; i < dataBlockSize; i++ )
                                {
                                    // firstByteToSend carries over between iterations, so each
                                    // full packet starts right after the previous one.
                                    packet[i] = tmpData[firstByteToSend];
                                    firstByteToSend++;
                                }
                                // Full packets go out with setTXChaining true; only the final
                                // packet clears it.
                                option.setTXChaining = true;
                                currentResult = VirtualCardSupport_Chaining(option, pcdCapabilities, packet);
                                // A null result, or any status other than HAL_SUCCESS or
                                // HAL_CHAINING, stops the loop after this iteration, so the final
                                // unchained packet is then not sent.
                                if (currentResult == null || (currentResult.Status != (int)HalStatus.HAL_SUCCESS &&
                                    currentResult.Status != (int)HalStatus.HAL_CHAINING))
                                    loopAgain = false;

                                // The counters still advance after a stop, but they are not read
                                // again once loopAgain is false.
                                posOfLastByteSend = nextDataSize;
                                nextDataSize = nextDataSize+dataBlockSize;
                                frameCounter++;
                            }
                            else
                            {
                                // The remainder after the last full packet: with 233 bytes it is
                                // 233 - 232 = 1 byte. With 464 bytes it is a full 232-byte final
                                // packet, because 463 < 463 is false.
                                int size = tmpData.Length - (posOfLastByteSend + 1);
                                int start = posOfLastByteSend + 1;
                                byte[] packet2 = new byte[size];
                                for (int i = 0; i < size; i++)
                                {
                                    packet2[i] = tmpData[start];
                                    start++;
                                }
                                // The last packet clears TX chaining and ends the loop whatever
                                // its status.
                                option.setTXChaining = false;
                                loopAgain = false;
                                currentResult = VirtualCardSupport_Chaining(option, pcdCapabilities, packet2);
                            }
                        }
                    }
                    #endregion Chaining order
                }));
        }

        private void ExecuteCmd_MfpSelectVirtualCardCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (System.Threading.ThreadStart) (() =>
                {
                    // Key number and version come from the backing fields' Value bytes as they
                    // stand when the queued delegate runs.
                    Byte KeyNoValue = m_SelectedKeyNumber.Value;
                    Byte KeyVersionValue = m_SelectedKeyVersion.Value;
                    byte[] vciid = HexStringConverter.StringToByteArray(SelectedVciid, VciidMask);
                    byte[] divInput = null;
                    // DivInput goes out as null unless DiversifyAuthentication is exactly true.
                    if (DiversifyAuthentication == true) divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.BeforeOfCurser);

                    SamData samData;
                    // Each ArgumentMap entry is a list of the value and its Type, so a null array
                    // such as DivInput still carries its declared type.
                    var parameterMap = new SamData();
                    parameterMap.ArgumentMap.Add("KeyNo", new List<object>() {KeyNoValue, typeof(byte)});
                    parameterMap.ArgumentMap.Add("KeyVersion", new List<object>() { KeyVersionValue, typeof(Byte) });
                    parameterMap.ArgumentMap.Add("Vciid", new List<object>() { vciid, typeof(byte[]) });
                    parameterMap.ArgumentMap.Add("DivInput", new List<object>() { divInput, typeof(byte[]) });
                    samData = m_provider.ExecuteSamCommand("MFPSelectVirtualCard", parameterMap);
                    if (samData != null)
                    {
                        var result = samData.Status;
                        switch (result)
                        {
                            case (int)HalStatus.HAL_SUCCESS:
                                break;
                            default:
                                break;
                        }
                    }
                }));
        }

        private void ExecuteCmd_MfpProximityCheckCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (System.Threading.ThreadStart) (() =>
                {
                    // Random VPC processing is on only when UseRandomVPC is exactly true.
                    MfpProximityCheck_Option option = new MfpProximityCheck_Option();
                    option.randomVpcProcessing = UseRandomVPC == true;
                    Byte KeyNoValue = m_SelectedKeyNumber.Value;
                    Byte KeyVersionValue = m_SelectedKeyVersion.Value;
                    // BlCnt is the one input converted by StringToByte into a single byte rather
                    // than an array, using its own BlCntMask.
                    Byte blCntValue = HexStringConverter.StringToByte(SelectedBlCnt, BlCntMask);
                    byte[] divInput = null;
                    if (DiversifyAuthentication == true)
                        divInput = HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.BeforeOfCurser);
                    SamData samData;
                    var parameterMap = new SamData();
                    parameterMap.ArgumentMap.Add("Option", new List<object>() { option, typeof(MfpProximityCheck_Option) });
                    parameterMap.ArgumentMap.Add("KeyNo", new List<object>() {KeyNoValue, typeof(byte)});
                    // The argument key is "KeyV" here, whereas the select command uses
                    // "KeyVersion" for the same byte.
                    parameterMap.ArgumentMap.Add("KeyV", new List<object>() {KeyVersionValue, typeof(byte)});
                    parameterMap.ArgumentMap.Add("BlCnt", new List<object>() {blCntValue, typeof(byte)});
                    parameterMap.ArgumentMap.Add("DivInput", new List<object>() { divInput, typeof(byte[]) });
                    samData = m_provider.ExecuteSamCommand("MFPProximityCheck", parameterMap);
                    if (samData != null)
                    {
                        var result = samData.Status;
                        switch (result)
                        {
                            case (int)HalStatus.HAL_SUCCESS:
                                break;
                            default:
                                break;
                        }
                    }
                }));
        }

        /// <summary>
        /// Sends one MFPVirtualCardSupport packet with the given option flags and returns the
        /// provider's SamData as is, possibly null; the chaining loop decides from its Status
        /// whether to continue.
        /// </summary>
        private SamData VirtualCardSupport_Chaining(Buffering_Option Option,
                                                    byte[] PcdCapabilities,
                                                    byte[] packet)
        {
            SamData result;
            var parameterMap = new SamData();
            parameterMap.ArgumentMap.Add("Option", new List<object>() { Option, typeof(Buffering_Option) });
            parameterMap.ArgumentMap.Add("Data", new List<object>() { packet, typeof(byte[]) });
            // PcdCapabilities is attached to every packet of a chain, not just the first.
            parameterMap.ArgumentMap.Add("PcdCapabilities", new List<object>() { PcdCapabilities, typeof(byte[]) });
            result = m_provider.ExecuteSamCommand("MFPVirtualCardSupport", parameterMap);
            return result;
        }

        #endregion Commands
    }
}
