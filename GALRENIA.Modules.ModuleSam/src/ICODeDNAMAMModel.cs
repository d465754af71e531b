/*
 * Collects a key choice, an optional hex diversification input and a purpose, then sends the two
 * MAM authentication steps to the SAM through the provider and colours a result indicator. The
 * constructor fills the card key list and picks the first entry of each list as the default. The
 * radio command keeps the five purpose flags and PurposeMAM2 in step, and MAM1 reads that byte
 * along with the key fields when it builds its argument map. MAM2 sends only the parsed tag
 * response, byte-reversed, and nothing in the class forces MAM2 to follow MAM1. All three commands
 * queue their work on the Dispatcher, and Serialize and Deserialize do nothing, so selections are
 * not kept between sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActionService;
using static BraviNor.Hal.SamAV2;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using System.IO;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GALRENIA.Log;
using System.Collections.ObjectModel;

using Microsoft.Practices.Unity;
using GALRENIA.Modules.KeyStore;


namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// View model for the two-step MAM authentication: MAM1 sends key choice, optional
    /// diversification input and a purpose; MAM2 sends the tag's response.
    /// </summary>
    public class ICODeDNAMAMModel : BaseModel, IICODeDNAMAMModel
    {

        /// <summary>
        /// Set to Hex in the constructor, but both commands pass MaskType.Hex directly when they
        /// parse, so changing this property does not change how the values are parsed.
        /// </summary>
        public MaskType DivInputMask { get; set; }

        #region Fields

        /// <summary>
        /// Resolved once by name in the constructor; the enable check and both authentication calls
        /// all go through this one instance.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// Tri-state; MAM1 tests it with Equals(true), so both null and false send no
        /// diversification input and a length of 0.
        /// </summary>
        private Nullable<bool> m_DiversifyAuthentication = false;
       
        /// <summary>
        /// Purpose code sent with MAM1, set by the radio selection: 0 none, 9 enable privacy, 10
        /// disable privacy, 8 disable privacy with HF reset, 11 destroy.
        /// </summary>
        private byte PurposeMAM2;
        /// <summary>
        /// These flags back the purpose radio buttons, and only ExecuteRadioButtonCommand changes
        /// them as a set; None starts true to match PurposeMAM2's default of 0.
        /// </summary>
        private Nullable<bool> m_EnablePrivacy = false;
        private Nullable<bool> m_DisablePrivacy = false;
        private Nullable<bool> m_DisablePrivacyHFReset = false;
        private Nullable<bool> m_Destroy = false;
        private Nullable<bool> m_None = true;
        public byte[] DivInput = { 0xA7, 0x38, 0x73, 0xBF, 0x58, 0x0A, 0x6C, 0x60, 0x4D, 0x3D, 0x16, 0x46, 0x0F, 0x80, 0xC0, 0xBD, 0x0D, 0x78, 0x48, 0xDA, 0x67, 0xCF, 0x87, 0xDA, 0x83, 0x79, 0x00, 0xC5, 0xEB, 0xE5, 0x32 };
        private readonly IUnityContainer m_container;
        
        /// <summary>
        /// Defaults to the first entry of the global HWKeyNumbers list; MAM1 sends only its Value
        /// byte as KeyNo, never the display string.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumber;
        private KeyValuePair<string, byte> m_SelectedKeyVersion;
        private ObservableCollection<string> m_DNAKeyLst;
        private string m_SelectedDNAKey;
        private string m_DiversificationValue;
        /// <summary>
        /// Raw text of the tag's response for MAM2, parsed as hex when that command runs.
        /// </summary>
        private string m_ATResponseValue;
        private RelayCommand m_ChangeRadioButtonSelectionCommand;
        /// <summary>
        /// Stays null until a command returns a non-null error message, so the indicator shows
        /// nothing before the first reported result.
        /// </summary>
        private SolidColorBrush m_CmdSuccessColor;
        #endregion

        public ICODeDNAMAMModel(IUnityContainer container)
            : base("MAM Authentication", container)
        {
            this.m_container = container;
            // Throws here at construction if the container has no IProvider registered under
            // "SAMProvider".
            this.m_provider = container.Resolve<IProvider>("SAMProvider");
            m_DNAKeyLst = new ObservableCollection<string>();
            
            // Card key numbers 0 to 3 shown as two-digit hex, for example 3 becomes "03".
            for (int i = 0; i <= 3; i++)
            {
                string strtmp = string.Format("{0:X2}", i);
                m_DNAKeyLst.Add(strtmp);
            }
            // With the list filled above, the first selection is the card key "00".
            m_SelectedDNAKey = m_DNAKeyLst.First();
            // Both lists must hold at least one entry, since First throws on an empty sequence.
            m_SelectedKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
            m_SelectedKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            DivInputMask = MaskType.Hex;
            // DiversificationValue is still null here, so concatenation yields just "0x" as the
            // initial text.
            DiversificationValue = "0x" + DiversificationValue;

            // Same null concatenation as for the diversification field, so the response text also
            // starts as just "0x".
            ATResponseValue = "0x" + ATResponseValue;
        }

        #region Notify-Properties

        /// <summary>
        /// The property name begins with an underscore and Notify raises the same string, so a
        /// binding must use "_None" to see changes.
        /// </summary>
        public Nullable<bool> _None
        {
            get { return m_None; }
            set
            {
                m_None = value;
                Notify("_None");
            }
        }

        public Nullable<bool> EnablePrivacy
        {
            get { return m_EnablePrivacy; }
            set
            {
                m_EnablePrivacy = value;
                Notify("EnablePrivacy");
            }
        }

        public Nullable<bool> DisablePrivacy
        {
            get { return m_DisablePrivacy; }
            set
            {
                m_DisablePrivacy = value;
                Notify("DisablePrivacy");
            }
        }

        public Nullable<bool> DisablePrivacyHFReset
        {
            get { return m_DisablePrivacyHFReset; }
            set
            {
                m_DisablePrivacyHFReset = value;
                Notify("DisablePrivacyHFReset");
            }
        }
      
        public Nullable<bool> Destroy
        {
            get { return m_Destroy; }
            set
            {
                m_Destroy = value;
                Notify("Destroy");
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Created lazily on first read and then reused; it has no can-execute predicate, so the
        /// purpose can be changed whatever SAM is attached.
        /// </summary>
        public ICommand ChangeRadioButtonSelectionCommand
        {
            get
            {
                return m_ChangeRadioButtonSelectionCommand
                    ?? (m_ChangeRadioButtonSelectionCommand = new RelayCommand(ExecuteRadioButtonCommand));
            }
        }

        private RelayCommand m_Cmd_DNA_AuthenticateMAM1;
        /// <summary>
        /// Shares CanExecuteCommand with MAM2, so both steps are enabled or disabled together by
        /// the provider's AV3 check.
        /// </summary>
        public ICommand Cmd_DNA_AuthenticateMAM1
        {
            get
            {
                return m_Cmd_DNA_AuthenticateMAM1
                    ?? (m_Cmd_DNA_AuthenticateMAM1 = new RelayCommand(ExecuteCmd_DNA_AuthenticateMAM1, CanExecuteCommand));
            }
        }

        private RelayCommand m_Cmd_DNA_AuthenticateMAM2;
        public ICommand Cmd_DNA_AuthenticateMAM2
        {
            get
            {
                return m_Cmd_DNA_AuthenticateMAM2
                    ?? (m_Cmd_DNA_AuthenticateMAM2 = new RelayCommand(ExecuteCmd_DNA_AuthenticateMAM2, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Replacing the collection raises a change but leaves SelectedDNAKey as it was, so the
        /// selection may name an item that is not in the new list.
        /// </summary>
        public ObservableCollection<String> DNAKeyLst
        {
            get { return m_DNAKeyLst; }
            set
            {
                m_DNAKeyLst = value;
                Notify("DNAKeyLst");
            }
        }

        public String SelectedDNAKey
        {
            get { return m_SelectedDNAKey; }
            set
            {
                m_SelectedDNAKey = value;
                Notify("SelectedDNAKey");
            }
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
        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            set
            {
                m_SelectedKeyVersion = value;
                Notify("SelectedKeyVersion");
            }
        }

        public String DiversificationValue
        {
            get { return m_DiversificationValue; }
            set
            {
                m_DiversificationValue = value;
                Notify("DiversificationValue");
            }
        }

        public Nullable<bool> DiversifyAuthentication
        {
            get { return m_DiversifyAuthentication; }
            set
            {
                m_DiversifyAuthentication = value;
                Notify("DiversifyAuthentication");
            }
        }

        public String ATResponseValue
        {
            get { return m_ATResponseValue; }
            set
            {
                m_ATResponseValue = value;
                Notify("ATResponseValue");
            }
        }

        /// <summary>
        /// The notification string is the property name, not the backing field name, which is what
        /// bindings listen for.
        /// </summary>
        public SolidColorBrush DNA_CmdSuccessColor
        {
            get { return m_CmdSuccessColor; }
            set
            {
                m_CmdSuccessColor = value;
                Notify("DNA_CmdSuccessColor");
            }
        }
        #endregion

        /// <summary>
        /// Empty; the SAM work happens only through the bound commands below.
        /// </summary>
        public override void Execute()
        {

        }

        /// <summary>
        /// Writes nothing, and Deserialize reads nothing, so unlike KillAuthenticationModel no
        /// selection is saved or restored.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }

        #region Command Enable

        private bool CanExecuteCommand(object arg)
        {
            // Enabled only when the provider reports an AV3-capable SAM, unlike the AV1/AV2 check
            // in the kill command.
            return m_provider.CanExecuteSamAV3Command();
        }

        /// <summary>
        /// The delegate reads the bound properties when it runs on the dispatcher, so it uses
        /// whatever values are current then, not when the button was clicked.
        /// </summary>
        private void ExecuteCmd_DNA_AuthenticateMAM1(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (System.Threading.ThreadStart)delegate()
                {
                    SamData samParams = new SamData();
                    // A null card key selection stops the command with a warning instead of
                    // sending.
                    if (SelectedDNAKey!=null)
                    {
                        // The two-digit hex text becomes the card key byte, for example "03" gives
                        // 3.
                        byte cardKeyNo = SelectedDNAKey.StringToByte(MaskType.Hex);
                        KeyValuePair<string, byte> selectedKeyNumber = SelectedKeyNumber;
                        byte chosenKeyNo = selectedKeyNumber.Value;
                        byte chosenKeyVersion = SelectedKeyVersion.Value;
                        byte[] divInput = DiversificationValue.StringToByteArray(MaskType.Hex);
                        byte divInputLen = 0;
                        // Without diversification the input is null and its length 0; with it, the
                        // length is the parsed byte count, cast to a byte, so more than 255 bytes
                        // would wrap.
                        divInput = (DiversifyAuthentication.Equals(true)) ? DiversificationValue.StringToByteArray(MaskType.Hex) : null;
                        divInputLen = (byte)((DiversifyAuthentication.Equals(true)) ? divInput.Length : 0);
                        // Each entry is a two-item list of the value and its declared type;
                        // DivInput can be null here while its declared type is still byte[].
                        samParams.ArgumentMap.Add("CardKeyNo", new List<Object> { cardKeyNo, typeof(byte) });
                        samParams.ArgumentMap.Add("KeyNo", new List<Object> { chosenKeyNo, typeof(byte) });
                        samParams.ArgumentMap.Add("KeyVersion", new List<Object> { chosenKeyVersion, typeof(byte) });
                        samParams.ArgumentMap.Add("DivInput", new List<Object> { divInput, typeof(byte[]) });
                        samParams.ArgumentMap.Add("DivInputLen", new List<Object> { divInputLen, typeof(byte) });
                        // Holds whatever the last radio selection set, or 0 if the radio command
                        // has never run.
                        samParams.ArgumentMap.Add("PurposeMAM2", new List<Object> { PurposeMAM2, typeof(byte) });
                        SamData Command_data = m_provider.ExecuteSamCommand("SAM_AV3_MAM1_Authenticate", samParams);
                        // The colour indicator is updated only when the provider returns an error
                        // message; green for status 0, red otherwise.
                        if (Command_data.ErrorMessage != null)
                        {
                            // Status 0 is treated as success for the colour; any other status
                            // gives red.
                            if (Command_data.Status == 0)
                            {
                                DNA_CmdSuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF1FC71F");
                            }
                            else
                            {
                                DNA_CmdSuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF0000");

                            }
                        }
                    }
                    else
                    {
                        // SelectedDNAKey is set in the constructor, so this warning appears only
                        // after a binding sets it back to null.
                        MessageBox.Show("Select Card Key", "ICode DNA Authentication", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                });
        }
        private void ExecuteCmd_DNA_AuthenticateMAM2(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (System.Threading.ThreadStart)delegate()
                {
                    // A new argument map is built for each call, so nothing from MAM1's map
                    // carries over into this step.
                    SamData samParams = new SamData();
                    byte[] aTResponse = ATResponseValue.StringToByteArray(MaskType.Hex);

                    // Drops the first parsed byte before sending, which the field text always
                    // starts with as "0x".
                    aTResponse = aTResponse.Skip(1).ToArray();//Remove leading "0x"
                    //convert to LE, from pcd side all value is in LE
                    aTResponse = aTResponse.Reverse().ToArray();

                    // Worked trace: if parsing yields the four bytes A, B, C, D, the Skip drops A
                    // and the Reverse leaves D, C, B, which is the array sent.
                    samParams.ArgumentMap.Add("aTResponse", new List<Object> { aTResponse, typeof(byte[]) });
                    // Only the response goes into the map; key number, key version,
                    // diversification input and purpose are not sent again in this step.
                    SamData Command_data = m_provider.ExecuteSamCommand("SAM_AV3_MAM2_Authenticate", samParams);
                    // Same colour rule as MAM1: the brush changes only when an error message is
                    // present, then green for status 0 and red otherwise.
                    if (Command_data.ErrorMessage != null)
                    {
                        if (Command_data.Status == 0)
                        {
                            DNA_CmdSuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF1FC71F");
                        }
                        else
                        {
                            DNA_CmdSuccessColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF0000");
                        }

                    }
                });
        }

        /// <summary>
        /// The argument is cast to string, so a null argument falls to the default case, while a
        /// non-string argument throws inside the queued delegate.
        /// </summary>
        private void ExecuteRadioButtonCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (System.Threading.ThreadStart)delegate()
                {
                    // Every branch sets all five flags and the purpose together so exactly one
                    // option is shown selected and PurposeMAM2 always matches it.
                    switch ((string)arg)
                    {
                        // Case labels are matched exactly and are case-sensitive, so a binding
                        // parameter must match them character for character, such as the lowercase
                        // "reset" in "disablePrivacyHFreset".
                        case "enablePrivacy":
                            Destroy = false;
                            EnablePrivacy = true;
                            DisablePrivacy = false;
                            DisablePrivacyHFReset = false;
                            _None = false;
                            PurposeMAM2 = 9;
                            break;
                        case "disablePrivacy":
                            Destroy = false;
                            EnablePrivacy = false;
                            DisablePrivacy = true;
                            DisablePrivacyHFReset = false;
                            _None = false;
                            PurposeMAM2 = 10;
                            break;
                        case "disablePrivacyHFreset":
                            Destroy = false;
                            EnablePrivacy = false;
                            DisablePrivacy = false;
                            DisablePrivacyHFReset = true;
                            _None = false;
                            PurposeMAM2 = 8;
                            break;
                        case "destroy":
                            Destroy = true;
                            EnablePrivacy = false;
                            DisablePrivacy = false;
                            DisablePrivacyHFReset = false;
                            _None = false;
                            PurposeMAM2 = 11;
                            break;
                        // Unknown arguments reset to "none" with purpose 0.
                        default:
                            // Any unmatched or null argument lands here, restoring the same state
                            // the fields start with.
                            Destroy = false;
                            EnablePrivacy = false;
                            DisablePrivacy = false;
                            DisablePrivacyHFReset = false;
                            _None = true;
                            PurposeMAM2 = 0;
                            break;
                    }
                }
            );
        }

        #endregion
    }
}
