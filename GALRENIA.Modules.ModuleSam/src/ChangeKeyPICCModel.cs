/*
 * View model behind a form that builds a SAM_ChangeKeyPICC request and hands it to the SAM
 * provider resolved from the Unity container. Bound lists of hex-formatted numbers and a set of
 * nullable check and radio flags hold the user's choices, and some setters recompute which
 * dependent options are enabled. When the command runs, it reads these flags and selections on the
 * dispatcher, parses the hex strings into bytes, packs them with their types into a SamData
 * argument map and passes it to ExecuteSamCommand. Serialize and Deserialize save and restore the
 * same state in one fixed order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using static BraviNor.Hal.SamAV2;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    public class ChangeKeyPICCModel : BaseModel, IChangeKeyPICCModel
    {
        /// <summary>
        /// Resolved once in the constructor under the name "SAMProvider"; used both to decide
        /// whether the command can run and to execute it.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;

        /// <summary>
        /// Bound lists hold "0x"-prefixed two-digit hex strings; each Selected field holds one of
        /// those strings and is parsed back to a byte only when the command runs.
        /// </summary>
        private ObservableCollection<string> m_DFKeyNoList;
        private string m_SelectedDFKeyNo;
        private ObservableCollection<string> m_KeyNoList;
        private string m_SelectedCurKeyNo;
        private string m_SelectedNewKeyNo;
        private ObservableCollection<string> m_KeyVList;
        private string m_SelectedCurKeyV;
        private string m_SelectedNewKeyV;		
        private ObservableCollection<string> m_DivInputList;
        private string m_SelectedDivInput;



        private ICommand m_Cmd_SAM_ChangeKeyPICCCommand;
        /// <summary>
        /// Tri-state flags bound to the view; every read elsewhere compares with true, so null
        /// behaves like false. The defaults start with the master-key option checked and the
        /// one-round choice selected for both keys.
        /// </summary>
        private Boolean? m_ChangeMasterKey = true;
        private Boolean? m_CurrentKeyIsDiversified = false;
        private Boolean? m_TWOEncryptionRounds1 = false;
        private Boolean? m_ONEEncryptionRounds1 = true;
        /// <summary>
        /// Names ending in 1 belong to the current key and the others to the new key, as the
        /// command execution shows.
        /// </summary>
        private Boolean? m_EncryptionRounds1Enabled = false;
        private Boolean? m_DiversifyNewKey = false;
        private Boolean? m_TWOEncryptionRounds = false;
        private Boolean? m_ONEEncryptionRounds = true;
        private Boolean? m_EncryptionRoundsEnabled = false;
        private Boolean? m_CMACDiv = false;
        private Boolean? m_IsEnabledCMACDiv = false;
        /// <summary>
        /// Two radio-group commands, one per key, each created lazily by its property.
        /// </summary>
        private ICommand m_ChangeRadioButtonSelectionCommand;
        private ICommand m_ChangeRadioButtonSelectionCommand1;
        #region Construction

        /// <summary>
        /// Constructor of the main viewmodel, create everything we need
        /// </summary>
        /// <param name="container">The container (needed by some not calimed classes)</param>
        public ChangeKeyPICCModel(IUnityContainer container) : base("ChangeKeyPICC", container)
        {
            m_container = container;

            m_provider = m_container.Resolve<IProvider>("SAMProvider");

            //Fill UI data
            m_DFKeyNoList = new ObservableCollection<string>();
            // Fourteen DF key numbers, 0x00 to 0x0D; for example j = 10 formats as "0x0A".
            for (byte j = 0; j < 14; j++) m_DFKeyNoList.Add(string.Format("0x{0:X2}", j));
            m_SelectedDFKeyNo = m_DFKeyNoList.First();

            m_KeyNoList = new ObservableCollection<string>();
            // 128 key numbers, 0x00 to 0x7F; a byte counter works here because it reaches 0x80 and
            // the loop ends.
            for (byte j = 0; j <= 0x7F; j++) m_KeyNoList.Add(string.Format("0x{0:X2}", j));
            m_SelectedCurKeyNo = m_KeyNoList.First();
            m_SelectedCurKeyNo = m_KeyNoList.First();
            m_SelectedNewKeyNo = m_KeyNoList.First();
            m_SelectedNewKeyNo = m_KeyNoList.First();

            m_KeyVList = new ObservableCollection<string>();
            // An int counter is needed for 256 entries: a byte compared with <= 0xFF can never
            // exceed 0xFF, so it would wrap to 0 and the loop would never end.
            for (int j = 0; j <= 0xFF; j++) m_KeyVList.Add(string.Format("0x{0:X2}", j));
            m_SelectedCurKeyV = m_KeyVList.First();
            m_SelectedCurKeyV = m_KeyVList.First();
            m_SelectedNewKeyV = m_KeyVList.First();
            m_SelectedNewKeyV = m_KeyVList.First();

            // Mask used later when parsing the selected diversification input; it is also saved
            // and restored with the rest of the state.
            DivInputMask = MaskType.VERIFIEDHEXASTRING_PAD_WITH_ZERO_1;
            // A single zero-filled entry that also becomes the initial selection.
            m_DivInputList = new ObservableCollection<string>{"0x00000000000000000000000000000000000000000000000000000000000000"};
            m_SelectedDivInput = m_DivInputList.First();
        }

        #endregion

        /// <summary>
        /// Read when the command runs: when true it sets cfg.changeMasterKey and also forces
        /// keyCompMeth.useNewKeyOnly.
        /// </summary>
        public Boolean? ChangeMasterKey
        {
            get { return m_ChangeMasterKey; }
            set
            {
                m_ChangeMasterKey = value;
                Notify("ChangeMasterKey");
            }
        }

        /// <summary>
        /// Besides storing the value, it recomputes two dependent flags before notifying. The CMAC
        /// option is enabled while either key is diversified, and the new-key round choice is
        /// enabled only when the new key is diversified and CMACDiv is exactly false, so a null
        /// CMACDiv keeps it disabled. Example: DiversifyNewKey true with CMACDiv false enables
        /// both; setting CMACDiv true afterwards disables the rounds again.
        /// </summary>
        public Boolean? DiversifyNewKey
        {
            get { return m_DiversifyNewKey; }
            set
            {
                m_DiversifyNewKey = value;
                if(value == true || CurrentKeyIsDiversified == true) IsEnabledCMACDiv = true;
                else IsEnabledCMACDiv = false;

                if (value == true && CMACDiv == false) EncryptionRoundsEnabled = true;
                else EncryptionRoundsEnabled = false;

                Notify("DiversifyNewKey");
            }
        }

        /// <summary>
        /// Only ONEEncryptionRounds is read when the command runs; this flag is the other half of
        /// that radio pair.
        /// </summary>
        public Boolean? TWOEncryptionRounds
        {
            get { return m_TWOEncryptionRounds; }
            set
            {
                m_TWOEncryptionRounds = value;

                Notify("TWOEncryptionRounds");
            }
        }
        public Boolean? ONEEncryptionRounds
        {
            get { return m_ONEEncryptionRounds; }
            set
            {
                m_ONEEncryptionRounds = value;

                Notify("ONEEncryptionRounds");

            }

        }
        /// <summary>
        /// Written by the DiversifyNewKey and CMACDiv setters. The command reads
        /// ONEEncryptionRounds only while this is true; otherwise oneDivEncRoundNewKey stays false.
        /// </summary>
        public Boolean? EncryptionRoundsEnabled
        {
            get { return m_EncryptionRoundsEnabled; }
            set
            {
                m_EncryptionRoundsEnabled = value;

                Notify("EncryptionRoundsEnabled");

            }
        }

        /// <summary>
        /// Mirrors DiversifyNewKey for the current key. It shares the same CMAC enable rule but
        /// drives EncryptionRounds1Enabled instead of EncryptionRoundsEnabled.
        /// </summary>
        public Boolean? CurrentKeyIsDiversified
        {
            get { return m_CurrentKeyIsDiversified; }
            set
            {
                m_CurrentKeyIsDiversified = value;

                    if (value == true || DiversifyNewKey == true) IsEnabledCMACDiv = true;
                else IsEnabledCMACDiv = false;

                if (value == true && CMACDiv == false) EncryptionRounds1Enabled = true;
                else EncryptionRounds1Enabled = false;

                Notify("CurrentKeyIsDiversified");
            }
        }
        public Boolean? TWOEncryptionRounds1
        {
            get { return m_TWOEncryptionRounds1; }
            set
            {
                m_TWOEncryptionRounds1 = value;

                Notify("TWOEncryptionRounds1");

            }

        }
        public Boolean? ONEEncryptionRounds1
        {
            get { return m_ONEEncryptionRounds1; }
            set
            {
                m_ONEEncryptionRounds1 = value;

                Notify("ONEEncryptionRounds1");

            }

        }
        /// <summary>
        /// Gates ONEEncryptionRounds1 in the same way EncryptionRoundsEnabled gates the new-key
        /// round choice.
        /// </summary>
        public Boolean? EncryptionRounds1Enabled
        {
            get { return m_EncryptionRounds1Enabled; }
            set
            {
                m_EncryptionRounds1Enabled = value;

                Notify("EncryptionRounds1Enabled");

            }
        }

        /// <summary>
        /// When checked, both round choices are disabled. Otherwise, including null, each is
        /// enabled exactly when its own key's diversify flag is true.
        /// </summary>
        public Boolean? CMACDiv
        {
            get { return m_CMACDiv; }
            set
            {
                m_CMACDiv = value;
                if (value == true)
                {
                    EncryptionRounds1Enabled = false;
                    EncryptionRoundsEnabled = false;
                }
                else
                {
                    if(DiversifyNewKey == true ) EncryptionRoundsEnabled = true;
                    else EncryptionRoundsEnabled = false;

                    if (CurrentKeyIsDiversified == true) EncryptionRounds1Enabled = true;
                    else EncryptionRounds1Enabled = false;
                }

                Notify("CMACDiv");
                
            }
        }

        /// <summary>
        /// Besides enabling the CMAC option in the view, this flag decides at execution whether
        /// CMACDiv is copied into useNewDiversification and whether the diversification input is
        /// parsed at all.
        /// </summary>
        public Boolean? IsEnabledCMACDiv
        {
            get { return m_IsEnabledCMACDiv; }
            set
            {
                m_IsEnabledCMACDiv = value;

                Notify("IsEnabledCMACDiv");

            }
        }
	    
        public ObservableCollection<string> DFKeyNoList
        {
            get { return m_DFKeyNoList; }
            set
            {
                m_DFKeyNoList = value; 
                Notify("DFKeyNoList");
            }
        }

        public string SelectedDFKeyNo
        {
            get { return m_SelectedDFKeyNo; }
            set
            {
                m_SelectedDFKeyNo = value; 
                Notify("SelectedDFKeyNo");
            }
        }

        public ObservableCollection<string> KeyNoList
        {
            get { return m_KeyNoList; }
            set
            {
                m_KeyNoList = value; 
                Notify("KeyNoList");
            }
        }

        public string SelectedCurKeyNo
        {
            get { return m_SelectedCurKeyNo; }
            set
            {
                m_SelectedCurKeyNo = value; 
                Notify("SelectedCurKeyNo");
            }
        }

        public string SelectedNewKeyNo
        {
            get { return m_SelectedNewKeyNo; }
            set
            {
                m_SelectedNewKeyNo = value; 
                Notify("SelectedNewKeyNo");
            }
        }

        public ObservableCollection<string> KeyVList
        {
            get { return m_KeyVList; }
            set
            {
                m_KeyVList = value; 
                Notify("KeyVList");
            }
        }

        public string SelectedCurKeyV
        {
            get { return m_SelectedCurKeyV; }
            set
            {
                m_SelectedCurKeyV = value; 
                Notify("SelectedCurKeyV");
            }
        }

        public string SelectedNewKeyV
        {
            get { return m_SelectedNewKeyV; }
            set
            {
                m_SelectedNewKeyV = value; 
                Notify("SelectedNewKeyV");
            }
        }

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
        /// Plain auto-property with no change notification; it is passed to the parser for
        /// SelectedDivInput.
        /// </summary>
        public MaskType DivInputMask { get; set; }

        /// <summary>
        /// Created on first access and cached; its can-execute check asks the provider.
        /// </summary>
        public ICommand Cmd_SAM_ChangeKeyPICCCommand
        {
            get
            {
                return m_Cmd_SAM_ChangeKeyPICCCommand ??
                  (m_Cmd_SAM_ChangeKeyPICCCommand = new ControlsAndUtilities.Utilities.RelayCommand(ExecuteCmd_SAM_ChangeKeyPICCCommand, CanExecuteCommand));
            }
        }
        public ICommand ChangeRadioButtonSelectionCommand
        {
            get
            {
                return m_ChangeRadioButtonSelectionCommand ??
                  (m_ChangeRadioButtonSelectionCommand = new ControlsAndUtilities.Utilities.RelayCommand(ExecuteRadioButtonCommand));
            }
        }
        public ICommand ChangeRadioButtonSelectionCommand1
        {
            get
            {
                return m_ChangeRadioButtonSelectionCommand1 ??
                  (m_ChangeRadioButtonSelectionCommand1 = new ControlsAndUtilities.Utilities.RelayCommand(ExecuteRadionButtonCommand1));
            }
        }

        #region BaseModel overrides

        /// <summary>
        /// Does nothing; the SAM call is issued only by Cmd_SAM_ChangeKeyPICCCommand.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Reads values in exactly the order Serialize writes them, so the two sequences must
        /// change together. Values go through the setters, so their side effects overlap:
        /// DiversifyNewKey overwrites the just-restored EncryptionRoundsEnabled, CMACDiv then
        /// recomputes both round-enable flags from the restored diversify flags, and
        /// IsEnabledCMACDiv, read last, keeps its stored value.
        /// </summary>
        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                ChangeMasterKey = (Boolean?)formatter.Deserialize(stream);
                CurrentKeyIsDiversified = (Boolean?)formatter.Deserialize(stream);
                TWOEncryptionRounds = (Boolean?)formatter.Deserialize(stream);
                ONEEncryptionRounds = (Boolean?)formatter.Deserialize(stream);
                EncryptionRoundsEnabled = (Boolean?)formatter.Deserialize(stream);
                DiversifyNewKey = (Boolean?)formatter.Deserialize(stream);
                TWOEncryptionRounds1 = (Boolean?)formatter.Deserialize(stream);
                ONEEncryptionRounds1 = (Boolean?)formatter.Deserialize(stream);
                EncryptionRounds1Enabled = (Boolean?)formatter.Deserialize(stream);
                CMACDiv = (Boolean?)formatter.Deserialize(stream);
                IsEnabledCMACDiv = (Boolean?)formatter.Deserialize(stream);
                SelectedDFKeyNo = (string)formatter.Deserialize(stream);
                SelectedCurKeyNo = (string)formatter.Deserialize(stream);
                SelectedNewKeyNo = (string)formatter.Deserialize(stream);
                SelectedCurKeyV = (string)formatter.Deserialize(stream);
                SelectedNewKeyV = (string)formatter.Deserialize(stream);
                DivInputList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInput = (string)formatter.Deserialize(stream);
                DivInputMask = (MaskType) formatter.Deserialize(stream);
                
            }
            catch (Exception)
            {
                // Rethrows unchanged, so after a cast or formatter failure the properties read so
                // far stay applied.
                throw;
            }
        }

        /// <summary>
        /// Writes nineteen values in the fixed order Deserialize reads them. Reading the
        /// m_CurrentKeyIsDiversified field gives the same value as its property.
        /// </summary>
        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, ChangeMasterKey);
                formatter.Serialize(stream, m_CurrentKeyIsDiversified);
                formatter.Serialize(stream, TWOEncryptionRounds);
                formatter.Serialize(stream, ONEEncryptionRounds);
                formatter.Serialize(stream, EncryptionRoundsEnabled);
                formatter.Serialize(stream, DiversifyNewKey);
                formatter.Serialize(stream, TWOEncryptionRounds1);
                formatter.Serialize(stream, ONEEncryptionRounds1);
                formatter.Serialize(stream, EncryptionRounds1Enabled);
                formatter.Serialize(stream, CMACDiv);
                formatter.Serialize(stream, IsEnabledCMACDiv);
                formatter.Serialize(stream, SelectedDFKeyNo);
                formatter.Serialize(stream, SelectedCurKeyNo);
                formatter.Serialize(stream, SelectedNewKeyNo);
                formatter.Serialize(stream, SelectedCurKeyV);
                formatter.Serialize(stream, SelectedNewKeyV);
                formatter.Serialize(stream, DivInputList);
                formatter.Serialize(stream, SelectedDivInput);
                formatter.Serialize(stream, DivInputMask);
                }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion 

        #region Private methods

        /// <summary>
        /// Asked again on each can-execute query and delegated entirely to the provider.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }
        /// <summary>
        /// Queues the work on Dispatcher with BeginInvoke, so it returns before the request is
        /// built or sent. All flags and selections are read when the queued delegate runs, not when
        /// the command was invoked.
        /// </summary>
        private void ExecuteCmd_SAM_ChangeKeyPICCCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Set Key Comput Method
                var keyCompMeth = new ChangeKeyPICC_KeyCompMeth();
                // Current-key settings: diversifyCurrentKey follows the checkbox, and the round
                // and CMAC choices are taken only when their enable flags are set, otherwise they
                // stay false. Example: CurrentKeyIsDiversified true, CMACDiv false and
                // ONEEncryptionRounds1 true give diversifyCurrentKey true,
                // oneDivEncRoundCurrentKey true and useNewDiversification false.
                keyCompMeth.diversifyCurrentKey = CurrentKeyIsDiversified == true;
                keyCompMeth.oneDivEncRoundCurrentKey =  false;
                keyCompMeth.useNewDiversification = false;
                if (CurrentKeyIsDiversified == true)
                {
                    if (EncryptionRounds1Enabled == true)
                    {
                        keyCompMeth.oneDivEncRoundCurrentKey = ONEEncryptionRounds1 == true;
                    }
                    if (IsEnabledCMACDiv == true)
                    {
                        keyCompMeth.useNewDiversification = CMACDiv == true;
                    }

                }
            
                // New-key settings follow the same pattern. useNewDiversification may be assigned
                // again here, but both assignments copy CMACDiv under the same IsEnabledCMACDiv
                // test, so the result does not depend on which block ran.
                keyCompMeth.diversifyNewKey = DiversifyNewKey == true;
                keyCompMeth.oneDivEncRoundNewKey = false;
                if (DiversifyNewKey == true)
                {
                    if (EncryptionRoundsEnabled == true)
                    {
                        keyCompMeth.oneDivEncRoundNewKey = ONEEncryptionRounds == true;
                    }
                    if (IsEnabledCMACDiv == true)
                    {
                        keyCompMeth.useNewDiversification = CMACDiv == true;
                    }
                }

                // useNewKeyOnly becomes true when the master key is changed or when the parsed DF
                // key number equals 0x0E; otherwise it stays false.
                keyCompMeth.useNewKeyOnly = false;
                if (ChangeMasterKey == true || HexStringConverter.StringToByte(SelectedDFKeyNo,MaskType.VERIFIEDHEXASTRING_PAD_WITH_ZERO_1) == 0Xe)
                {
                    keyCompMeth.useNewKeyOnly = true;
                }

                var cfg = new ChangeKeyPICC_Cfg();
                cfg.changeMasterKey = ChangeMasterKey == true;
                // Each selected hex string is parsed to one byte with the same mask.
                cfg.desfireKeyNo = HexStringConverter.StringToByte(SelectedDFKeyNo,MaskType.VERIFIEDHEXASTRING_PAD_WITH_ZERO_1);
                byte keyNoCurrent = HexStringConverter.StringToByte(SelectedCurKeyNo, MaskType.VERIFIEDHEXASTRING_PAD_WITH_ZERO_1);
                byte keyVCurrent = HexStringConverter.StringToByte(SelectedCurKeyV, MaskType.VERIFIEDHEXASTRING_PAD_WITH_ZERO_1);
                byte keyNoNew = HexStringConverter.StringToByte(SelectedNewKeyNo, MaskType.VERIFIEDHEXASTRING_PAD_WITH_ZERO_1);
                byte keyVNew = HexStringConverter.StringToByte(SelectedNewKeyV, MaskType.VERIFIEDHEXASTRING_PAD_WITH_ZERO_1);
                // Stays null unless IsEnabledCMACDiv is true; the null entry is still added to the
                // map below with type byte[].
                byte[] divInp = null;
                if (IsEnabledCMACDiv == true)
                {
                    divInp = HexStringConverter.StringToByteArray(SelectedDivInput, DivInputMask);
                }

                var data = new SamData();
                // Each argument is a two-element list of the value and its declared type under a
                // fixed name; each name is added once to a fresh SamData.
                data.ArgumentMap.Add("KeyCompMeth", new List<object> { keyCompMeth, typeof(ChangeKeyPICC_KeyCompMeth) });
                data.ArgumentMap.Add("Cfg", new List<object> { cfg, typeof(ChangeKeyPICC_Cfg) });
                data.ArgumentMap.Add("KeyNoCurrent", new List<object> { keyNoCurrent, typeof(byte) });
                data.ArgumentMap.Add("KeyVCurrent", new List<object> { keyVCurrent, typeof(byte) });
                data.ArgumentMap.Add("KeyNoNew", new List<object> { keyNoNew, typeof(byte) });
                data.ArgumentMap.Add("KeyVNew", new List<object> { keyVNew, typeof(byte) });
                data.ArgumentMap.Add("DivInp", new List<object> { divInp, typeof(byte[]) });

                m_provider.ExecuteSamCommand("SAM_ChangeKeyPICC", data);

            }));
        }
        /// <summary>
        /// Sets the backing fields of the new-key round pair directly, so no change notification is
        /// raised and no setter logic runs. The argument is cast to string, and any value other
        /// than the two known names, including null, falls back to one round.
        /// </summary>
        private void ExecuteRadioButtonCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                switch ((string)arg)
                {
                    case "TWOEncryptionRounds":
                        m_TWOEncryptionRounds = true;
                        m_ONEEncryptionRounds = false;
                        break;
                    case "ONEEncryptionRounds":
                        m_TWOEncryptionRounds = false;
                        m_ONEEncryptionRounds = true;
                        break;
                    default:
                        m_TWOEncryptionRounds = false;
                        m_ONEEncryptionRounds = true;
                        break;
                }
            }));
        }

        /// <summary>
        /// The same selection logic for the current-key round pair, again writing the fields
        /// without notification.
        /// </summary>
        private void ExecuteRadionButtonCommand1(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                switch ((string)arg)
                {
                    case "TWOEncryptionRounds1":
                        m_TWOEncryptionRounds1 = true;
                        m_ONEEncryptionRounds1 = false;
                        break;
                    case "ONEEncryptionRounds1":
                        m_TWOEncryptionRounds1 = false;
                        m_ONEEncryptionRounds1 = true;
                        break;
                    default:
                        m_TWOEncryptionRounds1 = false;
                        m_ONEEncryptionRounds1 = true;
                        break;
                }
            }));
        }
        #endregion
    }
}
