/*
 * Builds the arguments for a DESFire Light change-file-settings command from WPF-bound selections
 * and hands them to the provider. The constructor fills the choice lists and sets matching
 * defaults. Each bound property setter raises a change notification. The command is enabled by the
 * provider and queues work on the dispatcher. That work encodes the file ID, an option byte, a
 * copy-mode flag, a comm-mode byte, two access-rights bytes and the TMC limit with its length into
 * a DesData map, then calls ExecuteDESFireCommand. Switching LRP resets the TMC limit fields. The
 * file also defines event data that carries a key store container.
 */
using ActionService;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Input;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.KeyStore.Core;
using GALRENIA.Resources;
using BraviNor;

namespace GALRENIA.Modules.ModuleDESFire
{

    /// <summary>
    /// Event data holding a KeyStoreSwModelContainer; the property returns exactly the instance
    /// passed to the constructor, null included.
    /// </summary>
    public class KeyStoreChangedEventArgs : EventArgs
    {
        private readonly KeyStoreSwModelContainer m_container;

        public KeyStoreChangedEventArgs(KeyStoreSwModelContainer container)
        {
            m_container = container;
        }

        public KeyStoreSwModelContainer KeyStoreContainer
        {
            get { return m_container; }
        }
    }
    /// <summary>
    /// The string properties hold hex text for the ID, rights and limit; they are converted to
    /// bytes only when the command runs, not when they are set.
    /// </summary>
    public class DESLightChangeFileSettingsModel : BaseModel, IDESLightChangeFileSettingsModel
    {
        private IUnityContainer m_container;
        /// <summary>
        /// Resolved once in the constructor and shared by CanExecuteCommand and the command body,
        /// so both talk to the same provider instance.
        /// </summary>
        private IProvider m_provider;
        private readonly Microsoft.Practices.Composite.Events.IEventAggregator m_eventAggregator;
        /// <summary>
        /// The defaults agree with each other: TMC limit length "4" with an eight-character zero
        /// limit is what the LRP setter applies for false, which is also the LRP default.
        /// </summary>
        public DESLightChangeFileSettingsModel(IUnityContainer container, Microsoft.Practices.Composite.Events.IEventAggregator eventAggregator)
            : base(" Change File Settings ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            
            // Resolves the registration named "Provider"; if Unity cannot resolve it, Resolve
            // throws here and the model is not built.
            m_provider = m_container.Resolve<IProvider>("Provider");

            // Only the file ID "00" is offered by default, and the selection starts on it.
            m_ChangeFileSettingsFileID = new System.Collections.ObjectModel.ObservableCollection<string>() { "00" };
            m_SelectedChangeFileSettingsFileID = m_ChangeFileSettingsFileID.First();

            m_ChangeFileSettingsAddAccRights = new System.Collections.ObjectModel.ObservableCollection<string>() { "" };

            // The command body compares these strings literally, including the spelling "Fully
            // Encipherd". An entry renamed here without the same change there falls through to the
            // default branch.
            m_ChangeFileSettingsCommType = new System.Collections.ObjectModel.ObservableCollection<string>();
            m_ChangeFileSettingsCommType.Add("Plain");
            m_ChangeFileSettingsCommType.Add("Plain + Maced");
            m_ChangeFileSettingsCommType.Add("Fully Encipherd");
            m_SelectedChangeFileSettingsCommType = m_ChangeFileSettingsCommType.First();

            // The access values offered for each of the four rights all fit in one nibble, which
            // the command body needs when it packs two rights into each byte.
            m_ChangeFileAccessType = new System.Collections.ObjectModel.ObservableCollection<string>();
            m_ChangeFileAccessType.Add("00");
            m_ChangeFileAccessType.Add("01");
            m_ChangeFileAccessType.Add("02");
            m_ChangeFileAccessType.Add("03");
            m_ChangeFileAccessType.Add("04");
            m_ChangeFileAccessType.Add("0E");
            m_ChangeFileAccessType.Add("0F");

            m_SelectedChangeFileSettingsReadAccess = "00";
            m_SelectedChangeFileSettingsWriteAccess = "00";
            m_SelectedChangeFileSettingsReadWriteAccess = "00";
            m_SelectedChangeFileSettingsChangeAccess = "00";

            // Length and limit start at the values the LRP setter uses for false.
            m_TMCLimitLength = "4";
            m_SelectedChangeFileSettingsTMCLimit = "00000000";
        }

        private GALRENIA.Modules.ControlsAndUtilities.Utilities.RelayCommand m_Cmd_DESLightChangeFileSettings;
        /// <summary>
        /// Created on first read and then reused; its CanExecute asks the provider every time WPF
        /// queries it.
        /// </summary>
        public ICommand Cmd_DESLightChangeFileSettings { get { return m_Cmd_DESLightChangeFileSettings ?? (m_Cmd_DESLightChangeFileSettings = new GALRENIA.Modules.ControlsAndUtilities.Utilities.RelayCommand(ExecuteDESLightChangeFileSettings, CanExecuteCommand)); } }

        public override void Execute()
        {
        }

        private System.Collections.ObjectModel.ObservableCollection<string> m_ChangeFileSettingsFileID;
        public System.Collections.ObjectModel.ObservableCollection<string> ChangeFileSettingsFileID
        {
            get
            {
                return m_ChangeFileSettingsFileID;
            }
            set
            {
                m_ChangeFileSettingsFileID = value;
                Notify("ChangeFileSettingsFileID");
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<string> m_ChangeFileAccessType;
        public System.Collections.ObjectModel.ObservableCollection<string> ChangeFileAccessType
        {
            get
            {
                return m_ChangeFileAccessType;
            }
            set
            {
                m_ChangeFileAccessType = value;
                Notify("ChangeFileAccessType");
            }
        }

        private string m_SelectedChangeFileSettingsFileID;
        public string SelectedChangeFileSettingsFileID
        {
            get
            {
                return m_SelectedChangeFileSettingsFileID;
            }
            set
            {
                m_SelectedChangeFileSettingsFileID = value;
                Notify("SelectedChangeFileSettingsFileID");
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<string> m_ChangeFileSettingsAddAccRights;
        public System.Collections.ObjectModel.ObservableCollection<string> ChangeFileSettingsAddAccRights
        {
            get
            {
                return m_ChangeFileSettingsAddAccRights;
            }
            set
            {
                m_ChangeFileSettingsAddAccRights = value;
                Notify("ChangeFileSettingsAddAccRights");
            }
        }

        private string m_SelectedChangeFileSettingsTMCLimit;
        public string SelectedChangeFileSettingsTMCLimit
        {
            get
            {
                return m_SelectedChangeFileSettingsTMCLimit;
            }
            set
            {
                m_SelectedChangeFileSettingsTMCLimit = value;
                Notify("SelectedChangeFileSettingsTMCLimit");
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<string> m_ChangeFileSettingsCommType;
        public System.Collections.ObjectModel.ObservableCollection<string> ChangeFileSettingsCommType
        {
            get
            {
                return m_ChangeFileSettingsCommType;
            }
            set
            {
                m_ChangeFileSettingsCommType = value;
                Notify("ChangeFileSettingsCommType");
            }
        }

        private string m_SelectedChangeFileSettingsCommType = "";
        public string SelectedChangeFileSettingsCommType
        {
            get
            {
                return m_SelectedChangeFileSettingsCommType;
            }
            set
            {
                m_SelectedChangeFileSettingsCommType = value;
                Notify("SelectedChangeFileSettingsCommType");
            }
        }

        private bool? m_ChangeFileSettingsUseEncryption = false;
        public bool? ChangeFileSettingsUseEncryption
        {
            get
            {
                return m_ChangeFileSettingsUseEncryption;
            }
            set
            {
                m_ChangeFileSettingsUseEncryption = value; Notify("ChangeFileSettingsUseEncryption");
            }
        }

        private bool? m_ChangeFileSettingsUseLRP = false;
        public bool? ChangeFileSettingsUseLRP
        {
            get
            {
                return m_ChangeFileSettingsUseLRP;
            }
            // True switches to a four-character limit "0000" with length "2", and false switches
            // to "00000000" with length "4". Either way any limit already entered is overwritten.
            // Null changes neither field. The dependent properties notify before LRP itself does.
            set
            {
                m_ChangeFileSettingsUseLRP = value;
                if (m_ChangeFileSettingsUseLRP == true)
                {
                    TMCLimitLength = "2";
                    SelectedChangeFileSettingsTMCLimit = "0000";
                }
                else if (m_ChangeFileSettingsUseLRP == false)
                {
                    TMCLimitLength = "4";
                    SelectedChangeFileSettingsTMCLimit = "00000000";
                }
                Notify("ChangeFileSettingsUseLRP");
            }
        }

        private string m_SelectedChangeFileSettingsReadAccess = "";
        public String SelectedChangeFileSettingsReadAccess
        {
            get { return m_SelectedChangeFileSettingsReadAccess; }

            set
            {
                m_SelectedChangeFileSettingsReadAccess = value;
                Notify("SelectedChangeFileSettingsReadAccess");
            }
        }

        private string m_SelectedChangeFileSettingsWriteAccess = "";
        public String SelectedChangeFileSettingsWriteAccess
        {
            get { return m_SelectedChangeFileSettingsWriteAccess; }

            set
            {
                m_SelectedChangeFileSettingsWriteAccess = value;
                Notify("SelectedChangeFileSettingsWriteAccess");
            }
        }
        /// <summary>
        /// Sent as a byte under "TMCLimitLength". Only the LRP setter keeps it in step with the
        /// limit text, so typing a limit of another length leaves it unchanged.
        /// </summary>
        private string m_TMCLimitLength;
        public String TMCLimitLength
        {
            get { return m_TMCLimitLength; }

            set
            {
                m_TMCLimitLength = value;
                Notify("TMCLimitLength");
            }
        }

        private string m_SelectedChangeFileSettingsReadWriteAccess = "";
        public String SelectedChangeFileSettingsReadWriteAccess
        {
            get { return m_SelectedChangeFileSettingsReadWriteAccess; }

            set
            {
                m_SelectedChangeFileSettingsReadWriteAccess = value;
                Notify("SelectedChangeFileSettingsReadWriteAccess");
            }
        }

        private string m_SelectedChangeFileSettingsChangeAccess = "";
        public String SelectedChangeFileSettingsChangeAccess
        {
            get { return m_SelectedChangeFileSettingsChangeAccess; }

            set
            {
                m_SelectedChangeFileSettingsChangeAccess = value;
                Notify("SelectedChangeFileSettingsChangeAccess");
            }
        }

        /// <summary>
        /// Only an explicit true counts; it sets copyMode in the command body.
        /// </summary>
        private bool? m_IsTMCLimitPrsnt = false;
        public bool? IsTMCLimitPrsnt
        {
            get
            {
                return m_IsTMCLimitPrsnt;
            }
            set
            {
                m_IsTMCLimitPrsnt = value; Notify("IsTMCLimitPrsnt");
            }
        }

        private bool? m_IsIncludeAuthOprPrsnt = false;
        /// <summary>
        /// When explicitly true, the command body ORs 0x10 into the comm-mode byte after the table
        /// lookup.
        /// </summary>
        public bool? IsIncludeAuthOprPrsnt
        {
            get
            {
                return m_IsIncludeAuthOprPrsnt;
            }
            set
            {
                m_IsIncludeAuthOprPrsnt = value; Notify("IsIncludeAuthOprPrsnt");
            }
        }

        private bool? m_IsLRP = false;
        public bool? IsLRP
        {
            get
            {
                return m_IsLRP;
            }
            set
            {
                m_IsLRP = value; Notify("IsLRP");
            }
        }
        private string m_AddAccRights = "";
        public string AddAccRights
        {
            get
            {
                return m_AddAccRights;
            }
            set
            {
                m_AddAccRights = value;
                Notify("AddAccRights");
            }
        }

        /// <summary>
        /// Command availability is decided entirely by the provider.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireLightCommand();
        }

        /// <summary>
        /// Queues the encoding on the model's Dispatcher with BeginInvoke, so this handler returns
        /// at once. The bound properties are read when the queued delegate runs, not at the moment
        /// of the click.
        /// </summary>
        private void ExecuteDESLightChangeFileSettings(object arg)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
            {
                // A fresh map for each run, so each key below is added exactly once.
                DesData argumentMap = new DesData();
                
                byte fileId = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByte(SelectedChangeFileSettingsFileID, MaskType.ISO_14443_3);
                
                Byte[] AccessRights = new Byte[2];
             
                byte SelectCmVal = 0x00;
                byte SelectCmVal2 = 0x00;
                byte copyMode = 0x00;
                
                // Only an explicit true gives the option byte 0x30; false and null give 0x00.
                if (ChangeFileSettingsUseEncryption == true)
                {
                    SelectCmVal2 = 0x30;
                }
                else
                {
                    SelectCmVal2 = 0x00;
                }




                // copyMode is 1 only when the TMC limit flag is explicitly true. It is sent as
                // "MFM" and also chooses which of the two comm-mode tables below applies.
                if (IsTMCLimitPrsnt == true)
                {
                    copyMode = 0x01;
                }

                // With copyMode 1, the comm type maps to 0x00, 0x01 or 0x03 and then 0x20 is ORed
                // in, giving 0x20, 0x21 or 0x23. Unrecognised text gives 0x20.
                if (copyMode == 1)
                {

                    if (SelectedChangeFileSettingsCommType == "Plain")
                    {
                        SelectCmVal = 0x00;
                    }
                    else if (SelectedChangeFileSettingsCommType == "Plain + Maced")
                    {
                        SelectCmVal = 0x01;
                    }
                    else if (SelectedChangeFileSettingsCommType == "Fully Encipherd")
                    {
                        SelectCmVal = 0x03;
                    }
                    else
                    {
                        SelectCmVal = 0x00;
                    }
                    SelectCmVal = System.Convert.ToByte(SelectCmVal | 0x20);
                }
                else
                {
                    // Without copyMode, the comm types map to 0x00, 0x10 and 0x30, and
                    // unrecognised text maps to 0x00.
                    if (SelectedChangeFileSettingsCommType == "Plain")
                    {
                        SelectCmVal = 0x00;
                    }
                    else if (SelectedChangeFileSettingsCommType == "Plain + Maced")
                    {
                        SelectCmVal = 0x10;
                    }
                    else if (SelectedChangeFileSettingsCommType == "Fully Encipherd")
                    {
                        SelectCmVal = 0x30;
                    }
                    else
                    {
                        SelectCmVal = 0x00;
                    }
                }

                // Applied after either table; for example Plain + Maced with copyMode 1 becomes
                // 0x21 | 0x10 = 0x31.
                if (IsIncludeAuthOprPrsnt ==true)
                {
                    SelectCmVal = System.Convert.ToByte(SelectCmVal | 0x10);
                }



                // Packs the four rights one per nibble: byte 0 is (read-write << 4) | change, and
                // byte 1 is (read << 4) | write. For example, change 0x00, read-write 0x03, write
                // 0x01 and read 0x0E give 0x30, 0xE1. The packing holds only for values up to
                // 0x0F, as offered in the list; the byte cast after each shift drops any higher
                // bits of the shifted value.
                byte crMin = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByte(SelectedChangeFileSettingsChangeAccess, MaskType.ISO_14443_3);
                AccessRights[0] = (byte)(AccessRights[0] | crMin);

                byte rdMin = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByte(SelectedChangeFileSettingsReadWriteAccess, MaskType.ISO_14443_3);
                rdMin = (byte)(rdMin << 4);
                AccessRights[0] = (byte)(AccessRights[0] | rdMin);

                byte wrMin = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByte(SelectedChangeFileSettingsWriteAccess, MaskType.ISO_14443_3);
                AccessRights[1] = (byte)(AccessRights[1] | wrMin);

                byte rMin = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByte(SelectedChangeFileSettingsReadAccess, MaskType.ISO_14443_3);
                rMin = (byte)(rMin << 4);
                AccessRights[1] = (byte)(AccessRights[1] | rMin);
               

                // Each entry is a two-element list of a value and its Type, stored under a fixed
                // key name.
                argumentMap.ArgumentMap.Add("Option", new List<object>() { SelectCmVal2, typeof(byte) });
                argumentMap.ArgumentMap.Add("MFM", new List<object>() { copyMode, typeof(byte) });
                argumentMap.ArgumentMap.Add("FileID", new List<object>() { fileId, typeof(byte) });
                argumentMap.ArgumentMap.Add("CommMode", new List<object>() { SelectCmVal, typeof(byte) });
                argumentMap.ArgumentMap.Add("AccessBytes", new List<object>() { AccessRights, typeof(byte[]) });
                // The TMC limit and its length are added whether or not copyMode is set. They are
                // converted separately and are not checked against each other here.
                argumentMap.ArgumentMap.Add("TMCLimit", new List<object>() { GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByteArray(SelectedChangeFileSettingsTMCLimit, MaskType.ISO_14443_3), typeof(byte[]) });
                argumentMap.ArgumentMap.Add("TMCLimitLength", new List<object>() { GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter.StringToByte(TMCLimitLength, MaskType.ISO_14443_3),typeof(byte) }); ;
                m_provider.ExecuteDESFireCommand("DESLightChangeFileSettings", argumentMap);
            }));
        }

        public override void Serialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
        }
    }
}
