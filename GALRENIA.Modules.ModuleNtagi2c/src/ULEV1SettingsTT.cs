/*
 * Backs a settings editor for a tag's user configuration. Each field is a list of choices plus a
 * selected string that raises PropertyChanged, so bound controls refresh. The get-version command
 * first fetches version text through a model resolved from the Unity container. It then reads the
 * configuration block, decodes its bits into the selected strings, and reveals the editing
 * controls on the parent window when both steps produce data. The write command runs the reverse
 * path: it packs the selections, password, PACK and TT message into a 20-byte array together with
 * a status naming missing fields. The auth page and protection values from the last read or
 * prepared write are copied into the model only when that operation succeeded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ActionService;
using System;
using System.ComponentModel;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using GALRENIA.Modules.ModuleNtagi2c.Core;
using Microsoft.Practices.Unity;
using System.Text;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Each configuration field pairs a fixed choice list with a selected string. The read and
    /// write code turn those strings into bit fields, so a selected value must be one of the exact
    /// list entries.
    /// </summary>
    public class ULEV1SettingsTT : INotifyPropertyChanged
    {
        /// <summary>
        /// Protection choices; entry index 1 corresponds to bit 0x80 of configuration byte 4, in
        /// both the read and the write path.
        /// </summary>
        private List<string> m_ProtSeg;
        private string m_SelectedProtSeg;

        /// <summary>
        /// Holds 256 hex strings from "00" to "FF", so the index equals the byte value.
        /// ReadConfiguration picks an entry by indexing directly with the auth byte.
        /// </summary>
        private List<string> m_FirstPage;
        private string m_SelectedFirstPage;

        private List<string> m_NfcCounterEnable;
        private string m_SelectedNfcCounterEnable;

        private List<string> m_TTMessageLock;
        private string m_SelectedTTMessageLock;

        private List<string> m_TTMessageEnable;
        private string m_SelectedTTMessageEnable;

        private List<string> m_NfcCounterReadProt;
        private string m_SelectedNfcCounterReadProt;

        /// <summary>
        /// Index n holds the text for mirror value n (0–7), which is stored in the three top bits
        /// of byte 0.
        /// </summary>
        private List<string> m_AscMirrorConf;
        private string m_SelectedAscMirrorConf;

        private List<string> m_StrongModeEnable;
        private string m_SelectedStrongModeEnable;

        private List<string> m_SleepModeEnable;
        private string m_SelectedSleepModeEnable;

        private List<string> m_FDPConfig;
        private string m_SelectedFDPConfig;

        private List<string> m_NegAuth;
        private string m_SelectedNegAuth;

        private List<string> m_MirrorPage;
        private string m_SelectedMirrorPage;

        /// <summary>
        /// Four entries, "00" to "03", for the two mirror byte bits (0x18) of byte 0.
        /// </summary>
        private List<string> m_MirrorByte;
        private string m_SelectedMirrorByte;

        /// <summary>
        /// Plain "No"/"Yes" entries. The write path compares SelectedLock with "Yes" by equality,
        /// while the other flags are checked with Contains.
        /// </summary>
        private List<string> m_LockData;
        private string m_SelectedLock;

        private List<string> m_VctId;
        private string m_SelectedVctId;

        /// <summary>
        /// Password, PACK and TT message are typed as hex text and are parsed into bytes only when
        /// a write is prepared.
        /// </summary>
        private string m_Passwd;
        private string m_Pack;
        /// <summary>
        /// Raw version text from the model; VersionInfo holds the memory size line derived from it.
        /// </summary>
        private string m_EditVersionInfo;
        private string m_VersionInfo;
        private string m_TTMessage;

        private RelayCommand m_EditUserConfGetVersion;
        private RelayCommand m_EditUserConfRead;
        private RelayCommand m_EditUserConfWrite;
        /// <summary>
        /// Resolved by name in the constructor and asked by every command whether it may run.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        NTAG213TT_EditUserConfiguration m_parent;
        byte m_mirror_byte;
        byte m_mirror_page;
        /// <summary>
        /// First auth page byte last read from, or packed for, the tag. It is handed to the model
        /// together with m_ProtVal after a successful read or write.
        /// </summary>
        byte m_auth_data;
        string m_ProtVal;
        /// <summary>
        /// Set by ExecuteEditUserConfRead_NFC and EditUserConfWrite_NFC and read by their callers
        /// right afterwards, instead of being returned.
        /// </summary>
        bool m_ReadSuccessful;
        bool m_WriteSuccessful;
        byte m_Ascii_Mirror_conf;

        public ULEV1SettingsTT(IUnityContainer container, NTAG213TT_EditUserConfiguration obj)
        {
            m_container = container;
            // The named registration must exist, otherwise Resolve throws and construction fails.
            m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");
            m_parent = obj;
            m_ProtSeg = new List<string>();
            m_ProtSeg.Add("0 : W");
            m_ProtSeg.Add("1 : R/W");
            m_SelectedProtSeg = m_ProtSeg.First();
            
            m_FirstPage = new List<string>();
            // Values 0 to 255 are formatted with {0:X2}, giving "00", "01" ... "FF".
            for (int ii = 0; ii <= 0xFF; ii++)
            {
                m_FirstPage.Add(string.Format("{0:X2}", (byte)ii));
            }
            m_SelectedFirstPage = m_FirstPage.First();

            m_NegAuth = new List<string>();
            // Eight entries, matching the three low bits (0x07) of byte 4.
            for (int ii = 0; ii <= 0x07; ii++)
            {
                m_NegAuth.Add(string.Format("{0:X2}", (byte)ii));
            }
            m_SelectedNegAuth = m_NegAuth.First();

            m_MirrorPage = new List<string>();
            for (int ii = 0; ii <= 0xFF; ii++)
            {
                m_MirrorPage.Add(string.Format("{0:X2}", (byte)ii));
            }
            m_SelectedMirrorPage = m_MirrorPage.First();

            m_MirrorByte = new List<string>();
            for (int ii = 0; ii <= 0x3; ii++)
            {
                m_MirrorByte.Add(string.Format("{0:X2}", (byte)ii));
            }
            m_SelectedMirrorByte = m_MirrorByte.First();

            m_NfcCounterReadProt = new List<string>();
            // "1 : Yes" is listed first, so a fresh instance defaults to it until a read
            // overwrites the selection.
            m_NfcCounterReadProt.Add("1 : Yes");
            m_NfcCounterReadProt.Add("0 : No");
            m_SelectedNfcCounterReadProt = m_NfcCounterReadProt.First();

            m_StrongModeEnable = new List<string>();
            m_StrongModeEnable.Add("1 : Yes");
            m_StrongModeEnable.Add("0 : No");
            m_SelectedStrongModeEnable = m_StrongModeEnable.First();

            m_SleepModeEnable = new List<string>();
            m_SleepModeEnable.Add("1 : Yes");
            m_SleepModeEnable.Add("0 : No");
            m_SelectedSleepModeEnable = m_SleepModeEnable.First();

            m_FDPConfig = new List<string>();
            m_FDPConfig.Add("00 : Off");
            m_FDPConfig.Add("01 : Start of Frame");
            m_FDPConfig.Add("02 : State Active");
            m_FDPConfig.Add("03 : Field Presence");
            m_SelectedFDPConfig = m_FDPConfig.First();

            m_NfcCounterEnable = new List<string>();
            m_NfcCounterEnable.Add("1 : Yes");
            m_NfcCounterEnable.Add("0 : No");
            m_SelectedNfcCounterEnable = m_NfcCounterEnable.First();

            m_TTMessageEnable = new List<string>();
            m_TTMessageEnable.Add("1 : Yes");
            m_TTMessageEnable.Add("0 : No");
            m_SelectedTTMessageEnable = m_TTMessageEnable.First();

            m_TTMessageLock = new List<string>();
            m_TTMessageLock.Add("1 : TT Message Lock(Irreversible)");
            m_TTMessageLock.Add("0 : R/W Access to TT Message");
            m_SelectedTTMessageLock = m_TTMessageLock.First();

            m_AscMirrorConf = new List<string>();
            m_AscMirrorConf.Add("0 : No Mirroring");
            m_AscMirrorConf.Add("1 : UID");
            m_AscMirrorConf.Add("2 : NFC counter");
            m_AscMirrorConf.Add("3 : UID & NFC counter");
            // Each entry's text starts with its value digit, which SetConfigurationBytes searches
            // for with Contains to rebuild bits 7–5.
            m_AscMirrorConf.Add("4 : TT"); 
            m_AscMirrorConf.Add("5 : UID & TT");
            m_AscMirrorConf.Add("6 : NFC counter & TT");
            m_AscMirrorConf.Add("7 : UID, NFC counter & TT");
            m_SelectedAscMirrorConf = m_AscMirrorConf.First();

            m_VctId = new List<string>();
            for (int ii = 0; ii <= 0xFF; ii++)
            {
                m_VctId.Add(string.Format("{0:X2}", (byte)ii));
            }
            m_SelectedVctId = m_VctId.First();


            m_LockData = new List<string>();
            m_LockData.Add("No");
            m_LockData.Add("Yes");
            // Defaults to "No" until a read sets it.
            m_SelectedLock = m_LockData.First();
            
        }

        public List<string> ProtSeg
        {
            get
            {
                return m_ProtSeg;
            }
        }


        /// <summary>
        /// Setters raise PropertyChanged with the literal property name. If a property is renamed,
        /// its string must be updated too, or bindings stop refreshing.
        /// </summary>
        public string SelectedProtSeg
        {
            get { return m_SelectedProtSeg; }
            set
            {
                m_SelectedProtSeg = value;
                OnPropertyChanged("SelectedProtSeg");
            }
        }

        public List<string> FirstPage
        {
            get
            {
                return m_FirstPage;
            }
        }

        public string SelectedFirstPage
        {
            get { return m_SelectedFirstPage; }
            set
            {
                m_SelectedFirstPage = value;
                OnPropertyChanged("SelectedFirstPage");
            }
        }
        public List<string> NfcCounterEnable
        {
            get
            {
                return m_NfcCounterEnable;
            }
        }

        public string SelectedNfcCounterEnable
        {
            get { return m_SelectedNfcCounterEnable; }
            set
            {
                m_SelectedNfcCounterEnable = value;
                OnPropertyChanged("SelectedNfcCounterEnable");
            }
        }
        public List<string> TTMessageEnable
        {
            get
            {
                return m_TTMessageEnable;
            }
        }

        public string SelectedTTMessageEnable
        {
            get { return m_SelectedTTMessageEnable; }
            set
            {
                m_SelectedTTMessageEnable = value;
                OnPropertyChanged("SelectedTTMessageEnable");
            }
        }

        public List<string> TTMessageLock
        {
            get
            {
                return m_TTMessageLock;
            }
        }

        public string SelectedTTMessageLock
        {
            get { return m_SelectedTTMessageLock; }
            set
            {
                m_SelectedTTMessageLock = value;
                OnPropertyChanged("SelectedTTMessageLock");
            }
        }
        public List<string> NfcCounterReadProt
        {
            get
            {
                return m_NfcCounterReadProt;
            }
        }

        public string SelectedNfcCounterReadProt
        {
            get { return m_SelectedNfcCounterReadProt; }
            set
            {
                m_SelectedNfcCounterReadProt = value;
                OnPropertyChanged("SelectedNfcCounterReadProt");
            }
        }

        public List<string> AscMirrorConf
        {
            get
            {
                return m_AscMirrorConf;
            }
        }

        public string SelectedAscMirrorConf
        {
            get { return m_SelectedAscMirrorConf; }
            set
            {
                m_SelectedAscMirrorConf = value;
                OnPropertyChanged("SelectedAscMirrorConf");
            }
        }

        public List<string> StrongModeEnable
        {
            get
            {
                return m_StrongModeEnable;
            }
        }

        public string SelectedStrongModeEnable
        {
            get { return m_SelectedStrongModeEnable; }
            set
            {
                m_SelectedStrongModeEnable = value;
                OnPropertyChanged("SelectedStrongModeEnable");
            }
        }

        public List<string> SleepModeEnable
        {
            get
            {
                return m_SleepModeEnable;
            }
        }

        public string SelectedSleepModeEnable
        {
            get { return m_SelectedSleepModeEnable; }
            set
            {
                m_SelectedSleepModeEnable = value;
                OnPropertyChanged("SelectedSleepModeEnable");
            }
        }

        public List<string> FDPConfig
        {
            get
            {
                return m_FDPConfig;
            }
        }

        public string SelectedFDPConfig
        {
            get { return m_SelectedFDPConfig; }
            set
            {
                m_SelectedFDPConfig = value;
                OnPropertyChanged("SelectedFDPConfig");
            }
        }

        public List<string> NegAuth
        {
            get
            {
                return m_NegAuth;
            }
        }

        public string SelectedNegAuth
        {
            get { return m_SelectedNegAuth; }
            set
            {
                m_SelectedNegAuth = value;
                OnPropertyChanged("SelectedNegAuth");
            }
        }

        public List<string> MirrorPage
        {
            get
            {
                return m_MirrorPage;
            }
        }

        public string SelectedMirrorPage
        {
            get { return m_SelectedMirrorPage; }
            set
            {
                m_SelectedMirrorPage = value;
                OnPropertyChanged("SelectedMirrorPage");
            }
        }

        public List<string> VctIdList
        {
            get
            {
                return m_VctId;
            }
        }

        public string SelectedVctId
        {
            get { return m_SelectedVctId; }
            set
            {
                m_SelectedVctId = value;
                OnPropertyChanged("SelectedVctId");
            }
        }

        public List<string> MirrorByte
        {
            get
            {
                return m_MirrorByte;
            }
        }

        public string SelectedMirrorByte
        {
            get { return m_SelectedMirrorByte; }
            set
            {
                m_SelectedMirrorByte = value;
                OnPropertyChanged("SelectedMirrorByte");
            }
        }

        public List<string> LockData
        {
            get
            {
                return m_LockData;
            }
        }

        public string SelectedLock
        {
            get { return m_SelectedLock; }
            set
            {
                m_SelectedLock = value;
                OnPropertyChanged("SelectedLock");
            }
        }       

        /// <summary>
        /// Hex text. The first four parsed bytes become configuration bytes 8–11; fewer than four
        /// bytes mark the write as missing a password.
        /// </summary>
        public string Passwd
        {
            get
            {
                return m_Passwd;
            }
            set
            {
                m_Passwd = value;
                OnPropertyChanged("Passwd");
            }
        }

        /// <summary>
        /// Hex text; the first two parsed bytes go to configuration bytes 12–13.
        /// </summary>
        public string Pack
        {
            get
            {
                return m_Pack;
            }
            set
            {
                m_Pack = value;
                OnPropertyChanged("Pack");
            }
        }

        /// <summary>
        /// Set to the raw version text by the get-version command, which clears it to empty at the
        /// start of each call.
        /// </summary>
        public string EditVersionInfo
        {
            get
            {
                return m_EditVersionInfo;
            }
            set
            {
                m_EditVersionInfo = value;
                OnPropertyChanged("EditVersionInfo");
            }
        }

        public string VersionInfo
        {
            get
            {
                return m_VersionInfo;
            }
            set
            {
                m_VersionInfo = value;
                OnPropertyChanged("VersionInfo");
            }
        }

        /// <summary>
        /// Hex text; the first four parsed bytes fill configuration bytes 16–19.
        /// </summary>
        public string TTMessage
        {
            get
            {
                return m_TTMessage;
            }
            set
            {
                m_TTMessage = value;
                OnPropertyChanged("TTMessage");
            }
        }
        #region Command

        /// <summary>
        /// Commands are created lazily on the first get and then cached, so a binding always
        /// receives the same instance.
        /// </summary>
        public ICommand EditUserConfGetVersion
        {
            get
            {
                return m_EditUserConfGetVersion
                       ?? (m_EditUserConfGetVersion = new RelayCommand(ExecuteEditUserConfGetVersion, CanExecuteCommand));
            }
        }

        public ICommand EditUserConfRead
        {
            get
            {
                return m_EditUserConfRead
                       ?? (m_EditUserConfRead = new RelayCommand(ExecuteEditUserConfRead, CanExecuteCommand));
            }
        }

        public ICommand EditUserConfWrite
        {
            get
            {
                return m_EditUserConfWrite
                       ?? (m_EditUserConfWrite = new RelayCommand(ExecuteEditUserConfWrite, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Shared gate for all three commands; whether they can run depends only on the provider.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }

        private void ExecuteEditUserConfGetVersion(object sender)
        {
            EditUserConfGetVersion_NFC(sender);
        }

        private void ExecuteEditUserConfRead(object sender)
        {
            ExecuteEditUserConfRead_NFC(sender);
        }

        private void EditUserConfGetVersion_NFC(object sender)
        {
            // Cleared first, so a failed version query leaves an empty string and the version
            // display below is skipped.
            EditVersionInfo = "";
            NTAG213TTModel NTAGi2cViewModel = m_container.Resolve<NTAG213TTModel>();
            NTAGi2cViewModel.EditUserConfig_NTAG_GetVersion(sender);
            // The result is taken from the model's ShareVersionInfo after the call rather than
            // from a return value.
            EditVersionInfo = NTAGi2cViewModel.ShareVersionInfo;            
            
            // A configuration read follows every version query. Its success flag gates both the
            // model update and the reveal of the editor.
            ExecuteEditUserConfRead_NFC(sender);
            if (m_ReadSuccessful)
            {
                NTAGi2cViewModel.m_NTAG_AUTH_DATA = m_auth_data;
                NTAGi2cViewModel.m_NTAG_ProtVal = m_ProtVal;
            }
            // Use case UC0 collapses the parent's rwLmtNegAut grid row to zero height.
            if (NTAGi2cViewModel.m_UseCase == UseCase.UC0)
            {
                m_parent.rwLmtNegAut.Height = new System.Windows.GridLength(0);
            }
            if (EditVersionInfo != null && EditVersionInfo.Length > 0)
            {
                ShowVersion(EditVersionInfo, NTAGi2cViewModel.m_UseCase);
                
                if (m_ReadSuccessful)
                {
                    m_parent.EditConfigurationHelpMessage.Visibility = System.Windows.Visibility.Hidden;
                    m_parent._groupBoxEditUserConf.Visibility = System.Windows.Visibility.Visible;
                    m_parent._groupBoxPassword.Visibility = System.Windows.Visibility.Visible;
                    m_parent.buttonRead.IsEnabled = true;
                    m_parent.buttonWrite.IsEnabled = true;
                    // Centering waits until the dispatcher goes idle. By then the newly visible
                    // groups have been laid out, so ActualHeight includes them.
                    m_parent.Dispatcher.Hooks.DispatcherInactive += Hooks_DispatcherInactive;
                }
            }
        }

        /// <summary>
        /// Centers the parent window vertically on the primary screen; for example, a 1080-pixel
        /// screen and a 600-pixel window give Top = 240.
        /// </summary>
        void Hooks_DispatcherInactive(object sender, EventArgs e) {
            var actualheight = m_parent.ActualHeight;
            var screenheight = System.Windows.SystemParameters.PrimaryScreenHeight;
            m_parent.Top = (screenheight - actualheight) / 2;
            // Unsubscribes itself, so the recentering happens once per subscription instead of on
            // every idle period.
            m_parent.Dispatcher.Hooks.DispatcherInactive -= Hooks_DispatcherInactive;
        }

        private void ShowVersion(string VerInfo, UseCase uCase)
        {
            StringBuilder versionInfo = new StringBuilder();
            // VerInfo is parsed as hex. Indexes 5 and 6 are read below, so the text must decode to
            // at least seven bytes, or an exception escapes.
            byte[] strtoBytes = HexStringConverter.StringToByteArray(VerInfo, MaskType.NoMasking);

            string memStorage = "";
            // Byte 6 selects the memory size line. A value not listed leaves memStorage empty, so
            // VersionInfo becomes empty.
            switch (strtoBytes[6])
            {
                case 0x0B:
                    memStorage = "Memory Size  : MS0 (48 Bytes)\n";
                    break;
                case 0x0E:
                    memStorage = "Memory Size  : MS1 (128 Bytes)\n";
                    break;
                case 0x11:
                    memStorage = "Memory Size  : MS2 (504 Bytes)\n";
                    // When byte 6 is 0x11, a byte 5 of 0x01 switches the text to MS5.
                    if (strtoBytes[5] == 0x01)
                    {
                        memStorage = "Memory Size  : MS5 (272 Bytes)\n";
                    }
                    break;
                case 0x13:
                    memStorage = "Memory Size  : MS3 (888 Bytes)\n";
                    break;
                case 0x0F:
                    memStorage = "Memory Size  : MS4 (144 Bytes)\n";
                    break;
            }

            versionInfo.Append(memStorage);            
            VersionInfo = versionInfo.ToString();
        }

        private void ExecuteEditUserConfRead_NFC(Object sender)
        {
            NTAG213TTModel NTAGi2cViewModel = m_container.Resolve<NTAG213TTModel>();
            Ntagi2cData response = NTAGi2cViewModel.EditUserConfig_NTAG_Read(sender);
            // Status 0 counts as success. Any other status, or a null first data entry, records a
            // failed read without touching the selections.
            if ((response.Status == 0) && (response.ArgumentMap["Data"][0] != null))
            {
                // Clone gives ReadConfiguration its own copy of the bytes, separate from the array
                // held in the response's ArgumentMap.
                var userConfig = (byte[])((byte[])response.ArgumentMap["Data"][0]).Clone();
                m_ReadSuccessful = ReadConfiguration(userConfig);
            }
            else
            {
                m_ReadSuccessful = false;
            }
        }

        /// <summary>
        /// Decodes the configuration bytes into the Selected* properties and cached fields. It
        /// returns false if any step throws (for example, on an array shorter than five bytes);
        /// fields set before the failing step keep their new values.
        /// </summary>
        private bool ReadConfiguration(byte[] data)
        {
            try
            {
                // Reads bits 7–5 of byte 0. For example, 0xB8 & 0xE0 = 0xA0, shifted right by 5
                // gives 5, selecting "5 : UID & TT". The three-bit result can only be 0–7, so one
                // case always matches.
                m_Ascii_Mirror_conf = (byte) ((data[0] & 0xE0) >> 0x05);
                switch (m_Ascii_Mirror_conf)
                {
                    case 0x00:
                        SelectedAscMirrorConf = "0 : No Mirroring";
                        break;

                    case 0x01:
                        SelectedAscMirrorConf = "1 : UID";
                        break;

                    case 0x02:
                        SelectedAscMirrorConf = "2 : NFC counter";
                        break;

                    case 0x03:
                        SelectedAscMirrorConf = "3 : UID & NFC counter";
                        break;
                    case 0x04:
                        SelectedAscMirrorConf = "4 : TT";
                        break;

                    case 0x05:
                        SelectedAscMirrorConf = "5 : UID & TT";
                        break;

                    case 0x06:
                        SelectedAscMirrorConf = "6 : NFC counter & TT";
                        break;

                    case 0x07:
                        SelectedAscMirrorConf = "7 : UID, NFC counter & TT";
                        break;
                }

                // Reads bits 4–3 of byte 0. With 0xB8, 0xB8 & 0x18 = 0x18, shifted right by 3
                // gives 3, selecting "03".
                m_mirror_byte = (byte) (data[0] & 0x18);
                m_mirror_byte = (byte) (m_mirror_byte >> 0x03);
                if (m_mirror_byte <= 3)
                {
                    SelectedMirrorByte = m_MirrorByte[m_mirror_byte];
                }

                // Byte 2 indexes the 256-entry page list directly, so any byte value maps to its
                // hex string.
                m_mirror_page = (data[2]);
                if (m_mirror_page <= 0xFF)
                {
                    SelectedMirrorPage = m_MirrorPage[m_mirror_page];
                }

                // Byte 3 is kept in m_auth_data for the model and also selects the matching
                // FirstPage entry.
                m_auth_data = data[3];

                if (m_auth_data <= 0xFF)
                {
                    SelectedFirstPage = m_FirstPage[m_auth_data];
                }

                // When bit 7 of byte 4 is set, protection entry 1 ("1 : R/W") is chosen, otherwise
                // entry 0. The chosen text is then cached in m_ProtVal.
                if ((data[4] & 0x80) == 0x80)
                {
                    SelectedProtSeg = m_ProtSeg[1];
                }
                else
                {
                    SelectedProtSeg = m_ProtSeg[0];
                }
                m_ProtVal = SelectedProtSeg;

                // Bit 6 of byte 4 is the lock flag.
                if ((data[4] & 0x40) == 0x40)
                {
                    SelectedLock = m_LockData[1];
                }
                else
                {
                    SelectedLock = m_LockData[0];
                }

                // Byte 1 carries two flags: 0x02 for TT message enable and 0x04 for TT message
                // lock. The literal strings must stay identical to the list entries, or the bound
                // selection will not match a list item.
                if ((data[1] & 0x02) == 0x02)
                {
                    SelectedTTMessageEnable = "1 : Yes";
                }
                else
                {
                    SelectedTTMessageEnable = "0 : No";
                }
                
                if ((data[1] & 0x04) == 0x04)
                {
                    SelectedTTMessageLock = "1 : TT Message Lock(Irreversible)";
                }
                else
                {
                    SelectedTTMessageLock = "0 : R/W Access to TT Message";
                }
                
                // Bit 4 (0x10) of byte 4 is the counter enable, and bit 3 (0x08) is its read
                // protection.
                if ((data[4] & 0x10) == 0x10)
                {
                    SelectedNfcCounterEnable = "1 : Yes";
                }
                else
                {
                    SelectedNfcCounterEnable = "0 : No";
                } 

                if ((data[4] & 0x08) == 0x08)
                {
                    SelectedNfcCounterReadProt = "1 : Yes";
                }
                else
                {
                    SelectedNfcCounterReadProt = "0 : No";
                }

                // The low three bits of byte 4 (0–7) index the eight NegAuth entries; for example,
                // 0x95 & 0x07 = 5 selects "05".
                byte rawNegAuthData = (byte)(data[4] & 0x07);
                if (rawNegAuthData <= 7)
                {
                    SelectedNegAuth = m_NegAuth[rawNegAuthData];
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The model's auth and protection values change only after the write reports status 0. A
        /// failed write leaves them unchanged, even though SetConfigurationBytes has already
        /// updated the local copies.
        /// </summary>
        private void ExecuteEditUserConfWrite(Object sender)
        {            
            EditUserConfWrite_NFC(sender);

            if (m_WriteSuccessful)
            {
                NTAG213TTModel NTAGi2cViewModel = m_container.Resolve<NTAG213TTModel>();
                NTAGi2cViewModel.m_NTAG_AUTH_DATA = m_auth_data;
                NTAGi2cViewModel.m_NTAG_ProtVal = m_ProtVal;
            }
        }



        private void EditUserConfWrite_NFC(Object sender)
        {
            NTAG213TTModel NTAGi2cViewModel = m_container.Resolve<NTAG213TTModel>();
            // Packing also refreshes m_auth_data and m_ProtVal from the current selections.
            ConfigParamTT cft = SetConfigurationBytes();

            // ConfigParamTT-> data , UserConfigWrite
            Ntagi2cData response = NTAGi2cViewModel.EditUserConfig_NTAG_Write(sender, cft.data, cft.UCW);
            // Only status 0 counts as success. The UserConfigWrite status travels to the model
            // with the data and does not affect this flag.
            if (response.Status == 0)
            {
                m_WriteSuccessful = true;
            }
            else
            {
                m_WriteSuccessful = false;
            }
        }

        /// <summary>
        /// Builds the 20-byte block in the same bit layout that ReadConfiguration decodes, so a
        /// read followed by an unedited write reproduces bytes 0–4. Bytes 5–7 and 14–15 stay zero.
        /// </summary>
        private ConfigParamTT SetConfigurationBytes()
        {
            byte[] userConfigurationData = new byte[20];
            Byte lclDataRead = 0;

            // The first digit found wins. Each entry contains only its own value digit, so "6 :
            // NFC counter & TT" reaches the 0xC0 branch; the value ends up in bits 7–5 (value <<
            // 5).
            if (SelectedAscMirrorConf.Contains("0"))
            {
                lclDataRead = 0;
            }
            else if (SelectedAscMirrorConf.Contains("1"))
            {
                lclDataRead = 0x20;
            }
            else if (SelectedAscMirrorConf.Contains("2"))
            {
                lclDataRead = 0x40;
            }
            else if (SelectedAscMirrorConf.Contains("3"))
            {
                lclDataRead = 0x60;
            }
            else if (SelectedAscMirrorConf.Contains("4"))
            {
                lclDataRead = 0x80;
            }
            else if (SelectedAscMirrorConf.Contains("5"))
            {
                lclDataRead = 0xA0;
            }
            else if (SelectedAscMirrorConf.Contains("6"))
            {
                lclDataRead = 0xC0;
            }
            else if (SelectedAscMirrorConf.Contains("7"))
            {
                lclDataRead = 0xE0;
            }

            userConfigurationData[0] |= lclDataRead;

            Byte lclMirByte = HexStringConverter.StringToByte(SelectedMirrorByte, MaskType.NoMasking);
            // Mirror byte "03" becomes 3 << 3 = 0x18. Combined with mirror value 5 (0xA0), byte 0
            // ends as 0xB8, the same byte the read example decodes.
            lclDataRead = (byte)(lclMirByte << 3);
            userConfigurationData[0] = (byte)(userConfigurationData[0] | lclDataRead);

            if (SelectedTTMessageEnable.Contains("1"))
            {
                userConfigurationData[1] |= 0x02;
            }
            if (SelectedTTMessageLock.Contains("1"))
            {
                userConfigurationData[1] |= 0x04;
            }

            // The page and first-auth strings are parsed back from hex, so "1A" yields 0x1A.
            Byte mirByte = HexStringConverter.StringToByte(SelectedMirrorPage, MaskType.NoMasking);
            userConfigurationData[2] = mirByte;

            Byte firstAuth = HexStringConverter.StringToByte(SelectedFirstPage, MaskType.NoMasking);
            userConfigurationData[3] |= firstAuth;
            // m_auth_data takes the packed value here, before it is known whether the write
            // succeeds.
            m_auth_data = firstAuth;

            if (SelectedProtSeg.Contains("1"))
            {
                userConfigurationData[4] |= (byte)0x80;
            }
            // m_ProtVal is likewise refreshed from the selection at this point.
            m_ProtVal = SelectedProtSeg;

            if (SelectedLock == "Yes")
            {
                userConfigurationData[4] |= (byte)0x40;
            }

            if (SelectedNfcCounterEnable.Contains("1"))
            {
                userConfigurationData[4] |= (byte)0x10;
            }

            if (SelectedNfcCounterReadProt.Contains("1"))
            {
                userConfigurationData[4] |= (byte)0x8;
            }

            // NegAuth ("00" to "07") fills bits 2–0 of byte 4, which no other flag uses, so the OR
            // leaves bits 7, 6, 4 and 3 intact.
            Byte negAuthData = HexStringConverter.StringToByte(SelectedNegAuth, MaskType.NoMasking);
            userConfigurationData[4] = (byte)(userConfigurationData[4] | negAuthData);

            // The status starts as SUCCESS and is narrowed as each of the password, TT message and
            // acknowledge fields turns out to be empty or too short. It ends up naming every field
            // that was left out.
            UserConfigWrite UCW = UserConfigWrite.SUCCESS;
            // write data in array
            byte[] data16bytes = HexStringConverter.StringToByteArray(Passwd, MaskType.NoMasking);
            // Null or fewer than four parsed bytes leaves bytes 8–11 zero and records NO_PWD;
            // bytes past the fourth are ignored.
            if (data16bytes != null && data16bytes.Length >= 4)
            {
                userConfigurationData[8] = data16bytes[0];
                userConfigurationData[9] = data16bytes[1];
                userConfigurationData[10] = data16bytes[2];
                userConfigurationData[11] = data16bytes[3];
            }
            else
            {
                UCW = UserConfigWrite.NO_PWD;
            }
            // TT message
            byte[] ttbytes = HexStringConverter.StringToByteArray(TTMessage, MaskType.NoMasking);
            // A missing TT message combines with a missing password into NO_TT_PWD; otherwise it
            // gives NO_TT.
            if (ttbytes != null && ttbytes.Length >= 4)
            {
                userConfigurationData[16] = ttbytes[0];
                userConfigurationData[17] = ttbytes[1];
                userConfigurationData[18] = ttbytes[2];
                userConfigurationData[19] = ttbytes[3];
            }
            else
            {
                if (UCW == UserConfigWrite.NO_PWD) { UCW = UserConfigWrite.NO_TT_PWD; } else { UCW = UserConfigWrite.NO_TT; }
            }

            byte[] data = HexStringConverter.StringToByteArray(Pack, MaskType.NoMasking);
            // PACK needs two bytes. When it is absent, the status gains the PACK flag: for
            // example, NO_TT_PWD becomes NO_TT_PWD_PACK, and SUCCESS becomes NO_PACK.
            if (data != null && data.Length >= 2)
            {
                userConfigurationData[12] = data[0];
                userConfigurationData[13] = data[1];
            }
            else
            {               
                if (UCW == UserConfigWrite.NO_TT_PWD)
                {
                    UCW = UserConfigWrite.NO_TT_PWD_PACK;
                }
                else if (UCW == UserConfigWrite.NO_TT)
                {
                    UCW = UserConfigWrite.NO_TT_PACK;
                }
                else if (UCW == UserConfigWrite.NO_PWD)
                {
                    UCW = UserConfigWrite.NO_PACK_PWD;
                }
                else
                {
                    UCW = UserConfigWrite.NO_PACK;
                }
            }

            // ConfigParamTT-> data , UserConfigWrite
            ConfigParamTT cft = new ConfigParamTT();
            cft.data = userConfigurationData;
            cft.UCW = UCW;
            return cft;
        }


        #endregion

        #region PropertyChanged Members

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; the null check avoids a
        /// NullReferenceException when there are no subscribers.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Pairs the packed block with the status that names the optional fields left out, so
        /// EditUserConfWrite_NFC can pass both to the model in one call.
        /// </summary>
        private struct ConfigParamTT
        {
            public byte[] data;
            public UserConfigWrite UCW;
        }

    }
}
