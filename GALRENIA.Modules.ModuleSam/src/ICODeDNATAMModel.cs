/*
 * View model for a SAM AV3 TAM authentication page. It holds the user's choices (card key, SAM key
 * number and version, optional diversification input, and whether to request a random number or
 * send a response) and turns them into one call on the provider resolved from the Unity container.
 * ChangeRadioButtonSelectionCommand keeps GetRndmNbr and ProcessTResponse opposite to each other,
 * and Cmd_DNA_Authenticate reads them when it runs. Both commands queue their work on the model's
 * Dispatcher, so property changes and the SAM call happen after the command returns. The result is
 * reported only through DNA_CmdSuccessColor.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using GALRENIA.Modules.ControlsAndUtilities.Controls;
using GALRENIA.Modules.Menu;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.IO;
using Microsoft.Practices.Unity;
using System.Windows.Input;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using System.Windows.Media;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    public class ICODeDNATAMModel : BaseModel, IICODeDNATAMModel
    {
        #region Fields
        readonly IProvider m_provider;
        readonly IUnityContainer m_container;
        /// <summary>
        /// Holds the display text and the byte value of the chosen SAM key number; only the byte
        /// Value is sent to the SAM.
        /// </summary>
        System.Collections.Generic.KeyValuePair<string, byte> m_SelectedKeyNumber;
        System.Collections.Generic.KeyValuePair<string, byte> m_SelectedKeyVersion;
        public MaskType DivInputMask { get; set; }
        /// <summary>
        /// Card key numbers offered for selection, filled once in the constructor.
        /// </summary>
        ObservableCollection<string> m_DNAKeyLst;
        string m_SelectedDNAKey;
        string m_DiversificationValue;
        public byte[] DivInput = new byte[] { 0xA7, 0x38, 0x73, 0xBF, 0x58, 0x0A, 0x6C, 0x60, 0x4D, 0x3D, 0x16, 0x46, 0x0F, 0x80, 0xC0, 0xBD, 0x0D, 0x78, 0x48, 0xDA, 0x67, 0xCF, 0x87, 0xDA, 0x83, 0x79, 0x00, 0xC5, 0xEB, 0xE5, 0x32 };
        System.Windows.Media.SolidColorBrush m_CmdSuccessColor;
        /// <summary>
        /// These defaults start the page with diversification off and the random-number mode
        /// selected.
        /// </summary>
        System.Nullable<bool> m_DiversifyAuthentication = false;
        System.Nullable<bool> m_GetRndmNbr = true;
        System.Nullable<bool> m_ProcessTResponse= false;
        GALRENIA.Modules.ControlsAndUtilities.Utilities.RelayCommand m_ChangeRadioButtonSelectionCommand;
        /// <summary>
        /// Hex text of the response the user enters; it is only parsed when random-number mode is
        /// off.
        /// </summary>
        string m_ATResponseValue;

        RelayCommand m_Cmd_DNA_Authenticate;

        #endregion

        #region Constructor

        /// <summary>
        /// The base class receives the page title "TAM Authentication" together with the container.
        /// </summary>
        public ICODeDNATAMModel(IUnityContainer container) : base("TAM Authentication", container)
        {
            m_container = container;
            // Uses the named registration "SAMProvider". Unity raises an error here if it cannot
            // build that instance, so the model cannot be created without it.
            m_provider = container.Resolve<IProvider>("SAMProvider");
            this.m_DNAKeyLst = new ObservableCollection<string>();
            

            // Adds "00", "01", "02" and "03", giving four card key choices.
            for (int i = 0; i <= 3; i++)
            {
                string hex = string.Format("{0:X2}", i);
                this.DNAKeyLst.Add(hex);
            }

            this.m_SelectedDNAKey = DNAKeyLst.First();


            // First() throws if either global list is empty, so both lists must be populated
            // before this model is created.
            m_SelectedKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
            m_SelectedKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            DivInputMask = MaskType.HexInput;
            // The property is still null here, and "0x" + null gives "0x". Because the field is
            // set directly, no change notification is raised.
            m_DiversificationValue = "0x" + DiversificationValue;
            // Also yields "0x", but this goes through the property setter, so a notification is
            // raised.
            ATResponseValue = "0x" + ATResponseValue;

        }
        #endregion  

        #region Properties
        public ObservableCollection<string> DNAKeyLst
        {
            get { return m_DNAKeyLst; }
            set
            {
                m_DNAKeyLst = value;
                Notify("DNAKeyLst");
            }
        }

        public string SelectedDNAKey
        {
            get { return m_SelectedDNAKey; }
            set
            {
                m_SelectedDNAKey = value;
                Notify("SelectedDNAKey");
            }
        }

        public System.Collections.Generic.KeyValuePair<string, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set
            {
                m_SelectedKeyNumber = value;
                Notify("SelectedKeyNumber");
            }
        }
        public System.Collections.Generic.KeyValuePair<string, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            set
            {
                m_SelectedKeyVersion = value;
                Notify("SelectedKeyVersion");
            }
        }

        public string DiversificationValue
        {
            get { return m_DiversificationValue; }
            set
            {
                m_DiversificationValue = value;
                Notify("DiversificationValue");
            }
        }
        public System.Nullable<bool> DiversifyAuthentication
        {
            get { return m_DiversifyAuthentication; }
            set
            {
                m_DiversifyAuthentication = value;
                Notify("DiversifyAuthentication");
            }
        }
        public System.Windows.Media.SolidColorBrush DNA_CmdSuccessColor
        {
            get { return m_CmdSuccessColor; }
            set
            {
                m_CmdSuccessColor = value;
                Notify("DNA_CmdSuccessColor");
            }
        }
        public System.Nullable<bool> GetRndmNbr
        {
            get { return m_GetRndmNbr; }
            set
            {
                m_GetRndmNbr = value;
                Notify("GetRndmNbr");
            }

        }
        public System.Nullable<bool> ProcessTResponse
        {
            get { return m_ProcessTResponse; }
            set
            {
                m_ProcessTResponse = value;
                Notify("ProcessTResponse");
            }
        }

        public string ATResponseValue
        {
            get { return m_ATResponseValue; }
            set
            {
                m_ATResponseValue = value;
                Notify("ATResponseValue");
            }
        }

        #endregion

        #region Commands


        public System.Windows.Input.ICommand ChangeRadioButtonSelectionCommand
        {
            get
            {
                // Created on first access and reused afterwards, so bindings always get the same
                // command instance.
                if (m_ChangeRadioButtonSelectionCommand == null)
                    m_ChangeRadioButtonSelectionCommand = new RelayCommand(ExecuteRadioButtonCommand);
                return m_ChangeRadioButtonSelectionCommand;

            }
        }


        public System.Windows.Input.ICommand Cmd_DNA_Authenticate
        {
            get
            {
                if (m_Cmd_DNA_Authenticate == null)
                    m_Cmd_DNA_Authenticate = new RelayCommand(ExecuteCmd_DNA_Authenticate,CanExecuteCommand);

                return m_Cmd_DNA_Authenticate;
            }
        }
        #endregion

        #region IModule Members

        override public void Execute()
        {


        }
        #endregion

        #region ISerializable Members

        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }

        #endregion

        /// <summary>
        /// Delegates to the provider's own check of whether an AV3 command can be sent.
        /// </summary>
        private bool  CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV3Command();
        }

        private void ExecuteCmd_DNA_Authenticate(object arg)
        {
            
            // Queues the whole sequence on the Dispatcher at Normal priority. Reading the bound
            // properties and setting the colour happen there, not in the caller.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                ActionService.SamData parameters = new ActionService.SamData();
                // Without a card key the command is not sent, and the user is told to pick one.
                if (SelectedDNAKey != null)
                {

                    byte option = 0x00;
                    byte CardKeyNo = 0x00;
                    // Parses the card key text with DivInputMask, which the constructor sets to
                    // HexInput.
                    CardKeyNo = HexStringConverter.StringToByte(SelectedDNAKey, DivInputMask);
                    byte keyNum = SelectedKeyNumber.Value;
                    byte keyVer = SelectedKeyVersion.Value;
                    byte[] divInput = HexStringConverter.StringToByteArray(DiversificationValue, MaskType.HexInput);
                    byte divInputLen = 0x00;
                    // The value is only non-null when DiversifyAuthentication is exactly true.
                    // When it is false or null, DivInput is sent as null with length 0.
                    divInput = (DiversifyAuthentication.Equals(true)) ? HexStringConverter.StringToByteArray(DiversificationValue, MaskType.HexInput) : null;
                    // The length is cast to a byte, so it is only correct for inputs shorter than
                    // 256 bytes.
                    divInputLen = (DiversifyAuthentication.Equals(true)) ? (byte)divInput.Length : (byte)0x00;


                    // Only an explicit true selects option 0x00. A false or null GetRndmNbr takes
                    // the else branch and sends the user's response.
                    if (GetRndmNbr == true)
                    {
                        option = 0x00;
                    }
                    else
                    {
                        option = 0x01;
                        byte[] inputbuffer = HexStringConverter.StringToByteArray(ATResponseValue, MaskType.HexInput);
                        // Drops the first parsed byte and reverses the rest. For example, a parsed
                        // {0x11, 0x22, 0x33} is sent as {0x33, 0x22}.
                        inputbuffer = inputbuffer.Skip(1).ToArray();
                        byte[] reverseInputbuffer = inputbuffer.Reverse().ToArray();
                        // "aTResponse" is added only in option 0x01. In option 0x00 the map
                        // carries no such entry.
                        parameters.ArgumentMap.Add("aTResponse", new List<object>() { (byte[])reverseInputbuffer, typeof(byte[]) });
                    }



                    // Each entry is a two-item list holding the value and its Type; the keys name
                    // the command's parameters.
                    parameters.ArgumentMap.Add("Option", new List<object>() { (byte)option, typeof(byte)});
                    parameters.ArgumentMap.Add("CardKeyNo", new List<object>() { (byte)CardKeyNo, typeof(byte)});

                    parameters.ArgumentMap.Add("KeyNo", new List<object>() { (byte)keyNum, typeof(byte)});
                    parameters.ArgumentMap.Add("KeyVersion", new List<object>() { (byte)keyVer, typeof(byte)});

                    parameters.ArgumentMap.Add("DivInput", new List<object>() { (byte[])divInput, typeof(byte[]) });
                    parameters.ArgumentMap.Add("DivInputLen", new List<object>() { (byte)divInputLen, typeof(byte)});    

                    // The parameter map is built fresh on every run, so entries never carry over
                    // between executions.
                    ActionService.SamData ret = m_provider.ExecuteSamCommand("SAM_AV3_TAM_Authenticate", parameters);
                    // The colour changes only when the returned ErrorMessage is non-null. Status 0
                    // then gives green and any other status gives red; otherwise the previous
                    // colour remains.
                    if (ret.ErrorMessage != null)
                    {
                        if (ret.Status == 0)
                        {
                            System.Windows.Media.BrushConverter brushConv;
                            brushConv = new System.Windows.Media.BrushConverter();
                            DNA_CmdSuccessColor = (System.Windows.Media.SolidColorBrush)brushConv.ConvertFrom("#FF1FC71F");

                        }
                        else
                        {
                            System.Windows.Media.BrushConverter brushConv;
                            brushConv = new System.Windows.Media.BrushConverter();
                            DNA_CmdSuccessColor = (System.Windows.Media.SolidColorBrush)brushConv.ConvertFrom("#FF0000");

                        }

                    }

                }
                else
                {
                    MessageBox.Show("Select Card Key", "TAG Authentication", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }));
        }


        private void ExecuteRadioButtonCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                // The radio button passes its name as the parameter. A parameter that is not a
                // string fails this cast.
                string value=(string)arg;

                // Only "ProcessTResponse" selects the response mode. Any other string, or null,
                // restores random-number mode.
                switch (value)
                {
                    case "ProcessTResponse":
                        {
                            ProcessTResponse = true;
                            GetRndmNbr = false;
                            break;
                        }
                    default:
                        {
                            ProcessTResponse = false;
                            GetRndmNbr = true;
                            break;
                        }
                }
            }));
        }
    }
}
