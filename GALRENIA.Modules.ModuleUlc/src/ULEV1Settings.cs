/*
 * Backs a user-configuration editor window for Ultralight EV1 and NTAG21x tags. It holds the
 * option lists and current selections the window binds to. It turns a configuration block read
 * from a tag into those selections, and turns the selections back into a 16-byte block to write.
 * Commands call a model resolved from the Unity container, chosen by the UserConfigPath given at
 * construction: AFC uses UltralightEV1Model and NFC uses NTAG21xModel. A version query on the AFC
 * path auto-reads the configuration for use cases other than UC0, then shows or hides the window's
 * rows for that use case. Read and write share the first-page byte and the protection text, and
 * copy both into the model after a successful read or write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// Implements INotifyPropertyChanged so the editor window's controls can bind to the list and
    /// Selected properties. Each setter raises the event under its own property name, and the
    /// decode step in ReadConfiguration assigns through those setters so bound controls refresh
    /// after a read.
    /// </summary>
    public class ULEV1Settings : INotifyPropertyChanged
    {
        /// <summary>
        /// Each option list pairs with a Selected string that starts as the list's first entry.
        /// ReadConfiguration assigns exact entry texts, and SetConfigurationBytes recognises them
        /// by text, mostly with Contains on a digit. Rewording an entry therefore changes both what
        /// a read selects and what a write encodes.
        /// </summary>
        private List<String> m_ProtSeg;
        private String m_SelectedProtSeg;

        /// <summary>
        /// The hex-valued lists (first page, negative-authentication limit, mirror page, mirror
        /// byte, FDP, VCT ID) are built so that the entry at index i is i written as two hex
        /// digits. ReadConfiguration relies on this when it indexes a list directly with a decoded
        /// byte.
        /// </summary>
        private List<String> m_FirstPage;
        private String m_SelectedFirstPage;

        private List<String> m_NfcCounterEnable;
        private String m_SelectedNfcCounterEnable;

        private List<String> m_NfcCounterReadProt;
        private String m_SelectedNfcCounterReadProt;

        private List<String> m_AscMirrorConf;
        private String m_SelectedAscMirrorConf;

        private List<String> m_StrongModeEnable;
        private String m_SelectedStrongModeEnable;

        private List<String> m_SleepModeEnable;
        private String m_SelectedSleepModeEnable;

        private List<String> m_FDPConfig;
        private String m_SelectedFDPConfig;

        private List<String> m_NegAuth;
        private String m_SelectedNegAuth;

        private List<String> m_MirrorPage;
        private String m_SelectedMirrorPage;

        private List<String> m_MirrorByte;
        private String m_SelectedMirrorByte;

        private List<String> m_LockData;
        private String m_SelectedLock;

        /// <summary>
        /// VCT ID choices, "00" to "FF". ReadConfiguration sets the selection from
        /// HexStringConverter.ByteToString2 of byte 5 rather than by indexing this list.
        /// </summary>
        private List<String> m_VctId;
        private String m_SelectedVctId;

        /// <summary>
        /// Password and PACK as text typed by the user. Only SetConfigurationBytes reads them,
        /// decoding them into bytes 8-11 and 12-13 of the write buffer. Both start null, and a read
        /// from a tag never fills them.
        /// </summary>
        private String m_Passwd;
        private String m_Pack;

        /// <summary>
        /// EditVersionInfo holds the raw version string copied from the model, while VersionInfo
        /// holds the two-line summary that ShowVersion builds from it.
        /// </summary>
        private String m_EditVersionInfo;
        private String m_VersionInfo;

        /// <summary>
        /// Created lazily by the command getters and then reused, so every binding to a command
        /// sees the same RelayCommand instance.
        /// </summary>
        private RelayCommand m_EditUserConfGetVersion;
        private RelayCommand m_EditUserConfRead;
        private RelayCommand m_EditUserConfWrite;
        /// <summary>
        /// Resolved under the name "UlcProvider". Used only to decide whether the three commands
        /// may run.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        /// <summary>
        /// The editor window itself. The use-case switch and the Hide_UnHide helpers change its
        /// controls directly rather than through bindings.
        /// </summary>
        private EditUserConfiguration m_parent;
        /// <summary>
        /// Mirror byte and mirror page decoded by the last ReadConfiguration. These are byte
        /// values, which for these lists equal the list index.
        /// </summary>
        private byte m_mirror_byte;
        private byte m_mirror_page;
        /// <summary>
        /// First-page byte, byte 3 of the block. Set both by ReadConfiguration and by
        /// SetConfigurationBytes. Copied into the model together with m_ProtVal after a successful
        /// read (AFC version query) or a successful write.
        /// </summary>
        private byte m_auth_data;
        /// <summary>
        /// Protection text, "0 : W" or "1 : R/W", kept in step with m_auth_data by the same two
        /// methods.
        /// </summary>
        private String m_ProtVal;
        /// <summary>
        /// Set by the read helpers and tested by EditUserConfGetVersion_AFC. Both flags start false
        /// and keep their last value between commands.
        /// </summary>
        private bool m_ReadSuccessful;
        /// <summary>
        /// Set by the write helpers and tested by ExecuteEditUserConfWrite before it copies values
        /// into the model.
        /// </summary>
        private bool m_WriteSuccessful;
        /// <summary>
        /// Parts of byte 0 decoded by ReadConfiguration. SetConfigurationBytes builds byte 0 from
        /// the current selections, not from these fields.
        /// </summary>
        private byte m_Ascii_Mirror_conf;
        private byte m_Sleep_Enable;
        private byte m_Strong_Mode_Enable;
        private byte m_FDP_Conf;

        /// <summary>
        /// Fixed at construction. Every Execute method switches on it to pick the AFC or NFC model.
        /// </summary>
        private UserConfigPath m_userPath;

        /// <summary>
        /// Fills every option list and sets each selection to the list's first entry, so every
        /// Selected property is non-null before the window binds or a write runs. Passwd and Pack
        /// stay null. The constructor assigns fields directly, so no PropertyChanged is raised
        /// here.
        /// </summary>
        public ULEV1Settings( IUnityContainer container, UserConfigPath userPath, EditUserConfiguration obj )
        {
            m_container = container;
            // Named resolution: the provider must be registered under this exact name, or
            // construction fails in the container.
            m_provider = m_container.Resolve<IProvider>("UlcProvider");
            m_parent = obj;
            m_userPath = userPath;

            m_ProtSeg = new List<string>();
            m_ProtSeg.Add("0 : W");
            m_ProtSeg.Add("1 : R/W");
            m_SelectedProtSeg = m_ProtSeg.First();

            m_FirstPage = new List<string>();
            // Builds 256 entries, "00" to "FF". For example, index 0x1A holds "1A", so
            // ReadConfiguration can select the first page straight from byte 3.
            for (var i = Convert.ToInt32(0); i <= Convert.ToInt32(255); i++)
            {
                m_FirstPage.Add(String.Format("{0:X2}", Convert.ToByte(i)));
            }
            m_SelectedFirstPage = m_FirstPage.First();

            // Eight entries, "00" to "07", matching the three low bits of byte 4 that
            // ReadConfiguration extracts.
            m_NegAuth = new List<String>();
            for (var i = Convert.ToInt32(0); i <= Convert.ToInt32(7); i++)
            {
                m_NegAuth.Add(String.Format("{0:X2}", Convert.ToByte(i)));
            }
            m_SelectedNegAuth = m_NegAuth.First();

            m_MirrorPage = new List<String>();
            // Another 256-entry list, indexed by byte 2 when the block is decoded.
            for (var i = Convert.ToInt32(0); i <= Convert.ToInt32(255); i++)
            {
                m_MirrorPage.Add(String.Format("{0:X2}", Convert.ToByte(i)));
            }
            m_SelectedMirrorPage = m_MirrorPage.First();

            m_MirrorByte = new List<String>();
            // Four entries, "00" to "03", matching bits 5-4 of byte 0.
            for (var i = Convert.ToInt32(0); i <= Convert.ToInt32(3); i++)
            {
                m_MirrorByte.Add(String.Format("{0:X2}", Convert.ToByte(i)));
            }
            m_SelectedMirrorByte = m_MirrorByte.First();

            m_NfcCounterReadProt = new List<string>();
            // "1 : Yes" comes first in this list and the next three Yes/No lists, so before any
            // read their default selection is Yes.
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
            // Four entries, "00" to "03", matching bits 1-0 of byte 0.
            for (var i = Convert.ToInt32(0); i <= Convert.ToInt32(3); i++)
            {
                m_FDPConfig.Add(String.Format("{0:X2}", Convert.ToByte(i)));
            }
            m_SelectedFDPConfig = m_FDPConfig.First();

            m_NfcCounterEnable = new List<string>();
            m_NfcCounterEnable.Add("1 : Yes");
            m_NfcCounterEnable.Add("0 : No");
            m_SelectedNfcCounterEnable = m_NfcCounterEnable.First();

            // Order follows the value of bits 7-6 of byte 0, so value 2 corresponds to "2 : NFC
            // cnt".
            m_AscMirrorConf = new List<string>();
            m_AscMirrorConf.Add("0 : Nothing");
            m_AscMirrorConf.Add("1 : UID");
            m_AscMirrorConf.Add("2 : NFC cnt");
            m_AscMirrorConf.Add("3 : Both");
            m_SelectedAscMirrorConf = m_AscMirrorConf.First();

            m_VctId = new List<String>();
            // Covers every byte value, so any byte 5 has a matching two-digit entry here.
            for (var i = Convert.ToInt32(0); i <= Convert.ToInt32(255); i++)
            {
                m_VctId.Add(String.Format("{0:X2}", Convert.ToByte(i)));
            }
            m_SelectedVctId = m_VctId.First();

            // Unlike the other Yes/No lists, the default here is "No". When writing, the lock bit
            // is set only for the exact text "Yes".
            m_LockData = new List<string>();
            m_LockData.Add("No");
            m_LockData.Add("Yes");
            m_SelectedLock = m_LockData.First();
        }

        #region Properties

        /// <summary>
        /// The list getters return the field itself, so the window's items and the index lookups in
        /// ReadConfiguration refer to the same list.
        /// </summary>
        public List<String> ProtSeg
        {
            get { return m_ProtSeg; }
        }

        /// <summary>
        /// Every Selected setter stores the value unchecked and raises PropertyChanged with a
        /// literal name. That name must match the property name, or bound controls will not
        /// refresh.
        /// </summary>
        public String SelectedProtSeg
        {
            get
            {
                return m_SelectedProtSeg;
            }
            set
            {
                m_SelectedProtSeg = value;
                OnPropertyChanged("SelectedProtSeg");
            }
        }

        public List<String> FirstPage
        {
            get { return m_FirstPage; }
        }

        public String SelectedFirstPage
        {
            get
            {
                return m_SelectedFirstPage;
            }
            set
            {
                m_SelectedFirstPage = value;
                OnPropertyChanged("SelectedFirstPage");
            }
        }

        public List<String> NfcCounterEnable
        {
            get { return m_NfcCounterEnable; }
        }

        public String SelectedNfcCounterEnable
        {
            get
            {
                return m_SelectedNfcCounterEnable;
            }
            set
            {
                m_SelectedNfcCounterEnable = value;
                OnPropertyChanged("SelectedNfcCounterEnable");
            }
        }

        public List<String> NfcCounterReadProt
        {
            get { return m_NfcCounterReadProt; }
        }

        public String SelectedNfcCounterReadProt
        {
            get
            {
                return m_SelectedNfcCounterReadProt;
            }
            set
            {
                m_SelectedNfcCounterReadProt = value;
                OnPropertyChanged("SelectedNfcCounterReadProt");
            }
        }

        public List<String> AscMirrorConf
        {
            get { return m_AscMirrorConf; }
        }

        public String SelectedAscMirrorConf
        {
            get
            {
                return m_SelectedAscMirrorConf;
            }
            set
            {
                m_SelectedAscMirrorConf = value;
                OnPropertyChanged("SelectedAscMirrorConf");
            }
        }

        public List<String> StrongModeEnable
        {
            get { return m_StrongModeEnable; }
        }

        public String SelectedStrongModeEnable
        {
            get
            {
                return m_SelectedStrongModeEnable;
            }
            set
            {
                m_SelectedStrongModeEnable = value;
                OnPropertyChanged("SelectedStrongModeEnable");
            }
        }

        public List<String> SleepModeEnable
        {
            get { return m_SleepModeEnable; }
        }

        public String SelectedSleepModeEnable
        {
            get
            {
                return m_SelectedSleepModeEnable;
            }
            set
            {
                m_SelectedSleepModeEnable = value;
                OnPropertyChanged("SelectedSleepModeEnable");
            }
        }

        public List<String> FDPConfig
        {
            get { return m_FDPConfig; }
        }

        public String SelectedFDPConfig
        {
            get
            {
                return m_SelectedFDPConfig;
            }
            set
            {
                m_SelectedFDPConfig = value;
                OnPropertyChanged("SelectedFDPConfig");
            }
        }

        public List<String> NegAuth
        {
            get { return m_NegAuth; }
        }

        public String SelectedNegAuth
        {
            get
            {
                return m_SelectedNegAuth;
            }
            set
            {
                m_SelectedNegAuth = value;
                OnPropertyChanged("SelectedNegAuth");
            }
        }

        public List<String> MirrorPage
        {
            get { return m_MirrorPage; }
        }

        public String SelectedMirrorPage
        {
            get
            {
                return m_SelectedMirrorPage;
            }
            set
            {
                m_SelectedMirrorPage = value;
                OnPropertyChanged("SelectedMirrorPage");
            }
        }

        /// <summary>
        /// The list is exposed as VctIdList while its selection is SelectedVctId. Bindings must use
        /// these exact names.
        /// </summary>
        public List<String> VctIdList
        {
            get { return m_VctId; }
        }

        public String SelectedVctId
        {
            get
            {
                return m_SelectedVctId;
            }
            set
            {
                m_SelectedVctId = value;
                OnPropertyChanged("SelectedVctId");
            }
        }

        public List<String> MirrorByte
        {
            get { return m_MirrorByte; }
        }

        public String SelectedMirrorByte
        {
            get
            {
                return m_SelectedMirrorByte;
            }
            set
            {
                m_SelectedMirrorByte = value;
                OnPropertyChanged("SelectedMirrorByte");
            }
        }

        public List<String> LockData
        {
            get { return m_LockData; }
        }

        /// <summary>
        /// Written as exact text: SetConfigurationBytes compares this selection with "Yes", whereas
        /// the other selections are matched with Contains.
        /// </summary>
        public String SelectedLock
        {
            get
            {
                return m_SelectedLock;
            }
            set
            {
                m_SelectedLock = value;
                OnPropertyChanged("SelectedLock");
            }
        }

        /// <summary>
        /// Not validated when set. The text is decoded only when a write builds its buffer.
        /// </summary>
        public String Passwd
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

        public String Pack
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
        /// Cleared and then refilled by EditUserConfGetVersion_AFC on each version query.
        /// </summary>
        public String EditVersionInfo 
        {
            get { return m_EditVersionInfo; } 
            set 
            { 
                m_EditVersionInfo = value;
                OnPropertyChanged("EditVersionInfo");
            } 
        }

        /// <summary>
        /// Set only by ShowVersion.
        /// </summary>
        public String VersionInfo
        {
            get { return m_VersionInfo; }
            set
            {
                m_VersionInfo = value;
                OnPropertyChanged("VersionInfo");
            }
        }

        #endregion Properties

        #region RelayCommand

        /// <summary>
        /// Each command getter creates its RelayCommand on first access and caches it. All three
        /// share CanExecuteCommand.
        /// </summary>
        public ICommand EditUserConfGetVersion
        {
            get
            {
                if (m_EditUserConfGetVersion == null)
                    m_EditUserConfGetVersion = new RelayCommand(ExecuteEditUserConfGetVersion, CanExecuteCommand);
                return m_EditUserConfGetVersion;
            }
        }

        public ICommand EditUserConfRead
        {
            get
            {
                if (m_EditUserConfRead == null)
                    m_EditUserConfRead = new RelayCommand(ExecuteEditUserConfRead, CanExecuteCommand);
                return m_EditUserConfRead;
            }
        }

        public ICommand EditUserConfWrite
        {
            get
            {
                if (m_EditUserConfWrite == null)
                    m_EditUserConfWrite = new RelayCommand(ExecuteEditUserConfWrite, CanExecuteCommand);
                return m_EditUserConfWrite;
            }
        }

        #endregion

        #region Execute Methods

        /// <summary>
        /// Delegates to the provider, so get-version, read and write are enabled or disabled
        /// together.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteUlcCommand();
        }

        /// <summary>
        /// Only the AFC path has a version action. For any other UserConfigPath, the command does
        /// nothing.
        /// </summary>
        private void ExecuteEditUserConfGetVersion(object sender)
        {
            switch (m_userPath)
            {
                case UserConfigPath.AFC:
                    EditUserConfGetVersion_AFC(sender);
                    break;
            }
        }

        /// <summary>
        /// Dispatches on the path fixed at construction. A path other than AFC or NFC does nothing
        /// and leaves m_ReadSuccessful unchanged.
        /// </summary>
        private void ExecuteEditUserConfRead(object sender)
        {
            switch (m_userPath)
            {
                case UserConfigPath.AFC:
                    ExecuteEditUserConfRead_AFC(sender);
                    break;

                case UserConfigPath.NFC:
                    ExecuteEditUserConfRead_NFC(sender);
                    break;
            }
        }

        #endregion

        #region ULEV1 Functional Methods

        /// <summary>
        /// Runs the AFC start-up sequence. It queries the version, auto-reads the configuration
        /// when the model's use case is not UC0, and copies the first-page and protection values
        /// into the model. Then, if version text came back, it shows the summary; if the read flag
        /// is set, it also reveals the rows for the use case. In the Hide_UnHide calls, false shows
        /// a row and true hides it.
        /// </summary>
        private void EditUserConfGetVersion_AFC(object sender)
        {
            // Cleared first, so a failed query leaves no text from an earlier call and the length
            // test below skips the summary and all layout changes.
            EditVersionInfo = "";

            // Resolves the model from the container. Whether this is the same object used by the
            // other methods depends on how the type is registered.
            UltralightEV1Model m_MmgrModel = m_container.Resolve<UltralightEV1Model>();
            m_MmgrModel.EditUserConfig_ULEV1_GetVersion(sender);
            EditVersionInfo = m_MmgrModel.ShareVersionInfo;

            //Auto-Read for all Use Cases except UC0
            if( m_MmgrModel.m_UseCase != UseCase.UC0)
            {
                ExecuteEditUserConfRead_AFC(sender);
            }

            // For UC0 no read runs in this call, so the flag still holds the outcome of an earlier
            // read (false if none has succeeded). The UC0 case in the switch below runs only in
            // that situation.
            if (m_ReadSuccessful)
            {
                // Values decoded by ReadConfiguration are copied into the model's fields.
                m_MmgrModel.m_ULEV1_AUTH_DATA = m_auth_data;
                m_MmgrModel.m_ULEV1_ProtVal = m_ProtVal;
            }

            // Null or empty version text skips both the summary and every visibility change.
            if (EditVersionInfo != null && EditVersionInfo.Length > 0)
            {
                ShowVersion(EditVersionInfo, m_MmgrModel.m_UseCase);

                if( m_ReadSuccessful )
                {
                    // Hides the help message once a configuration read has succeeded.
                    m_parent.EditConfigurationHelpMessage.Visibility = Visibility.Hidden;

                    // Each case picks a memory-segment image and a set of visible rows. UC0 only
                    // shows the image, enables both buttons and disables the password-protection
                    // label.
                    switch (m_MmgrModel.m_UseCase)
                    {
                        case UseCase.UC0:
                            m_parent.memImage.Visibility = Visibility.Visible;
                            m_parent.buttonRead.IsEnabled = true;
                            m_parent.buttonWrite.IsEnabled = true;
                            m_parent.labelPwdProtect.IsEnabled = false;
                            Uri imageUri7= new Uri("/GALRENIA.Resources;component/Images/mem-seg-uc0.jpg", UriKind.Relative);
                            m_parent.memImage.Source = new BitmapImage(imageUri7);
                        break;

                        // UC1 and UC2 share one layout. Segment protection, first page,
                        // negative-authentication limit, VCT ID and lock rows are shown. The NFC
                        // counter, ASCII mirror, strong mode, sleep mode and FDP rows are hidden.
                        case UseCase.UC1:
                        case UseCase.UC2:
                            m_parent._groupBoxEditUserConf.Visibility = Visibility.Visible;
                            m_parent._groupBoxMemorySegment.Visibility = Visibility.Visible;
                            m_parent._groupBoxPassword.Visibility = Visibility.Visible;
                            m_parent.memImage.Visibility = Visibility.Visible;
                            m_parent.buttonRead.IsEnabled = true;
                            m_parent.buttonWrite.IsEnabled = true;

                            Uri imageUri = new Uri("/GALRENIA.Resources;component/Images/mem-seg-uc1.jpg", UriKind.Relative);
                            m_parent.memImage.Source = new BitmapImage(imageUri);
                            Hide_UnHide_SegmentProtection(m_parent, false);
                            Hide_UnHide_FirstPageProtSeg(m_parent, false);
                            Hide_UnHide_NFCCounterEnb(m_parent, true);
                            Hide_UnHide_NFCCounterReadProtPwd(m_parent, true);
                            Hide_UnHide_LimitOfNegAuth(m_parent, false);
                            Hide_UnHide_AsciiMirrorsConf(m_parent, true);
                            Hide_UnHide_AsciiMirrorPage(m_parent, true);
                            Hide_UnHide_AsciiMirrorByte(m_parent, true);
                            Hide_UnHide_VCTId(m_parent, false);
                            Hide_UnHide_StrngModeEnb(m_parent, true);
                            Hide_UnHide_SleepModeEnb(m_parent, true);
                            Hide_UnHide_FDPConfig(m_parent, true);
                            Hide_UnHide_LockConfig(m_parent, false);
                            break;

                        // UC3 shows segment protection, first page, negative-authentication limit,
                        // mirror page, mirror byte and lock. It hides the NFC counter rows, mirror
                        // configuration, VCT ID, strong mode, sleep mode and FDP.
                        case UseCase.UC3:
                            m_parent._groupBoxEditUserConf.Visibility = Visibility.Visible;
                            m_parent._groupBoxMemorySegment.Visibility = Visibility.Visible;
                            m_parent._groupBoxPassword.Visibility = Visibility.Visible;
                            m_parent.buttonRead.IsEnabled = true;
                            m_parent.buttonWrite.IsEnabled = true;

                            Uri imageUri1 = new Uri("/GALRENIA.Resources;component/Images/mem-seg-uc3.jpg", UriKind.Relative);
                            m_parent.memImage.Source = new BitmapImage(imageUri1);
                            m_parent.memImage.Visibility = Visibility.Visible;
                            Hide_UnHide_SegmentProtection(m_parent, false);
                            Hide_UnHide_FirstPageProtSeg(m_parent, false);
                            Hide_UnHide_NFCCounterEnb(m_parent, true);
                            Hide_UnHide_NFCCounterReadProtPwd(m_parent, true);
                            Hide_UnHide_LimitOfNegAuth(m_parent, false);
                            Hide_UnHide_AsciiMirrorsConf(m_parent, true);
                            Hide_UnHide_AsciiMirrorPage(m_parent, false);
                            Hide_UnHide_AsciiMirrorByte(m_parent, false);
                            Hide_UnHide_VCTId(m_parent, true);
                            Hide_UnHide_StrngModeEnb(m_parent, true);
                            Hide_UnHide_SleepModeEnb(m_parent, true);
                            Hide_UnHide_FDPConfig(m_parent, true);
                            Hide_UnHide_LockConfig(m_parent, false);
                            break;

                        // UC4 uses the same image as UC5. It shows everything except the two NFC
                        // counter rows, VCT ID and FDP.
                        case UseCase.UC4:
                            m_parent._groupBoxEditUserConf.Visibility = Visibility.Visible;
                            m_parent._groupBoxMemorySegment.Visibility = Visibility.Visible;
                            m_parent._groupBoxPassword.Visibility = Visibility.Visible;
                            m_parent.buttonRead.IsEnabled = true;
                            m_parent.buttonWrite.IsEnabled = true;

                            Uri imageUri2 = new Uri("/GALRENIA.Resources;component/Images/mem-seg-uc5.jpg", UriKind.Relative);
                            m_parent.memImage.Source = new BitmapImage(imageUri2);
                            m_parent.memImage.Visibility = Visibility.Visible;
                            Hide_UnHide_SegmentProtection(m_parent, false);
                            Hide_UnHide_FirstPageProtSeg(m_parent, false);
                            Hide_UnHide_NFCCounterEnb(m_parent, true);
                            Hide_UnHide_NFCCounterReadProtPwd(m_parent, true);
                            Hide_UnHide_LimitOfNegAuth(m_parent, false);
                            Hide_UnHide_AsciiMirrorsConf(m_parent, false);
                            Hide_UnHide_AsciiMirrorPage(m_parent, false);
                            Hide_UnHide_AsciiMirrorByte(m_parent, false); 
                            Hide_UnHide_VCTId(m_parent, true);
                            Hide_UnHide_StrngModeEnb(m_parent, false); 
                            Hide_UnHide_SleepModeEnb(m_parent, false); 
                            Hide_UnHide_FDPConfig(m_parent, true);
                            Hide_UnHide_LockConfig(m_parent, false);
                            break;

                        // UC5 shows every configuration row except FDP.
                        case UseCase.UC5:
                            m_parent._groupBoxEditUserConf.Visibility = Visibility.Visible;
                            m_parent._groupBoxMemorySegment.Visibility = Visibility.Visible;
                            m_parent._groupBoxPassword.Visibility = Visibility.Visible;
                            m_parent.buttonRead.IsEnabled = true;
                            m_parent.buttonWrite.IsEnabled = true;

                            Uri imageUri3 = new Uri("/GALRENIA.Resources;component/Images/mem-seg-uc5.jpg", UriKind.Relative);
                            m_parent.memImage.Source = new BitmapImage(imageUri3);
                            m_parent.memImage.Visibility = Visibility.Visible;
                            Hide_UnHide_SegmentProtection(m_parent, false);
                            Hide_UnHide_FirstPageProtSeg(m_parent, false);
                            Hide_UnHide_NFCCounterEnb(m_parent, false);
                            Hide_UnHide_NFCCounterReadProtPwd(m_parent, false);
                            Hide_UnHide_LimitOfNegAuth(m_parent, false);
                            Hide_UnHide_AsciiMirrorsConf(m_parent, false);
                            Hide_UnHide_AsciiMirrorPage(m_parent, false);
                            Hide_UnHide_AsciiMirrorByte(m_parent, false);
                            Hide_UnHide_VCTId(m_parent, false);
                            Hide_UnHide_StrngModeEnb(m_parent, false);
                            Hide_UnHide_SleepModeEnb(m_parent, false);
                            Hide_UnHide_FDPConfig(m_parent, true);
                            Hide_UnHide_LockConfig(m_parent, false);
                            break;

                        // UC6 reuses the UC1 image. It shows segment protection, first page,
                        // negative-authentication limit, strong mode, sleep mode, FDP and lock. It
                        // hides the NFC counter rows, all three ASCII mirror rows and VCT ID.
                        case UseCase.UC6:
                            m_parent._groupBoxEditUserConf.Visibility = Visibility.Visible;
                            m_parent._groupBoxMemorySegment.Visibility = Visibility.Visible;
                            m_parent._groupBoxPassword.Visibility = Visibility.Visible;
                            m_parent.buttonRead.IsEnabled = true;
                            m_parent.buttonWrite.IsEnabled = true;

                            Uri imageUri4 = new Uri("/GALRENIA.Resources;component/Images/mem-seg-uc1.jpg", UriKind.Relative);
                            m_parent.memImage.Source = new BitmapImage(imageUri4);
                            m_parent.memImage.Visibility = Visibility.Visible;
                            Hide_UnHide_SegmentProtection(m_parent, false);
                            Hide_UnHide_FirstPageProtSeg(m_parent, false);
                            Hide_UnHide_NFCCounterEnb(m_parent, true);
                            Hide_UnHide_NFCCounterReadProtPwd(m_parent, true);
                            Hide_UnHide_LimitOfNegAuth(m_parent, false);
                            Hide_UnHide_AsciiMirrorsConf(m_parent, true);
                            Hide_UnHide_AsciiMirrorPage(m_parent, true);
                            Hide_UnHide_AsciiMirrorByte(m_parent, true);
                            Hide_UnHide_VCTId(m_parent, true);
                            Hide_UnHide_StrngModeEnb(m_parent, false);
                            Hide_UnHide_SleepModeEnb(m_parent, false);
                            Hide_UnHide_FDPConfig(m_parent, false);
                            Hide_UnHide_LockConfig(m_parent, false);
                            break;
                    }
                    // Centring waits until the dispatcher goes idle, after the visibility changes
                    // above have been processed, so the window's ActualHeight reflects the new
                    // layout.
                    m_parent.Dispatcher.Hooks.DispatcherInactive += Hooks_DispatcherInactive;
                }
            }
        }

        /// <summary>
        /// Centres the window vertically on the primary screen, then unsubscribes itself, so later
        /// idle moments do not move the window again. For example, a screen height of 1080 and a
        /// window height of 700 give Top = (1080 - 700) / 2 = 190.
        /// </summary>
        void Hooks_DispatcherInactive(object sender, EventArgs e)
        {
            double height = m_parent.ActualHeight;
            double screenHeight = SystemParameters.PrimaryScreenHeight;
            m_parent.Top = (screenHeight - height) / 2;

            m_parent.Dispatcher.Hooks.DispatcherInactive -= Hooks_DispatcherInactive;
        }

        /// <summary>
        /// Builds the two-line text in VersionInfo. The memory-size line is chosen from byte 6 of
        /// the decoded version string, with byte 5 refining one case. The use-case line comes from
        /// uCase. An unlisted byte-6 value contributes an empty line.
        /// </summary>
        private void ShowVersion(string VerInfo, UseCase uCase)
        {
            StringBuilder sb = new StringBuilder();
            byte[] ver = HexStringConverter.StringToByteArray(VerInfo);

            string memsize = "";
            // Example: byte 6 = 0x11 with byte 5 = 0x01 yields the MS5 line; with any other byte 5
            // the line stays MS2.
            switch (ver[6])
            {
                case 0x0B:     // MS0 - 48 Bytes
                    memsize = "Memory Size  : MS0 (48 Bytes)\n";
                    break;

                case 0x0E:     // MS1 - 128 Bytes
                    memsize = "Memory Size  : MS1 (128 Bytes)\n";
                    break;

                case 0x11:     // MS2 - 504 Bytes
                    memsize = "Memory Size  : MS2 (504 Bytes)\n";
                    if (ver[5] == 0x01)
                    {
                        memsize = "Memory Size  : MS5 (272 Bytes)\n";
                    }
                    break;

                case 0x13:     // MS3 - 888 Bytes
                    memsize = "Memory Size  : MS3 (888 Bytes)\n";
                    break;

                case 0x0F:     // MS4 - 144 Bytes
                    memsize = "Memory Size  : MS4 (144 Bytes)\n";
                    break;
            }
            sb.Append(memsize);

            switch (uCase)
            {
                case UseCase.UC0:
                    sb.Append("Use Case         : UC0");
                    break;

                case UseCase.UC1:
                    sb.Append("Use Case         : UC1");
                    break;

                case UseCase.UC2:
                    sb.Append("Use Case         : UC2");
                    break;

                case UseCase.UC3:
                    sb.Append("Use Case         : UC3");
                    break;
                
                case UseCase.UC4:
                    sb.Append("Use Case         : UC4");
                break;
 
                case UseCase.UC5:
                    sb.Append("Use Case         : UC5");
                    break;

                case UseCase.UC6:
                    sb.Append("Use Case         : UC6");
                    break;

                // Any use case not listed above is printed as UC0.
                default:
                    sb.Append("Use Case         : UC0");
                    break;
            }
            VersionInfo = sb.ToString();
        }

        /// <summary>
        /// Reads the configuration block through the EV1 model. A zero Status with a non-null first
        /// Data entry is decoded by ReadConfiguration. Anything else sets m_ReadSuccessful to false
        /// and leaves all selections as they were.
        /// </summary>
        private void ExecuteEditUserConfRead_AFC(object sender)
        {
            Byte[] m_Data;

            UltralightEV1Model m_MmgrModel = m_container.Resolve<UltralightEV1Model>();
            ActionService.UlcData m_Status = m_MmgrModel.EditUserConfig_ULEV1_Read(sender);

            if (m_Status.Status == 0 && m_Status.ArgumentMap["Data"][0] != null)
            {
                // Array.Clone gives this method its own copy of the bytes, so decoding does not
                // depend on the array held in the returned map.
                m_Data = (Byte[])(m_Status.ArgumentMap["Data"][0] as Byte[]).Clone();
                m_ReadSuccessful = ReadConfiguration(m_Data);
            }
            else
            {
                m_ReadSuccessful = false;
            }
        }

        /// <summary>
        /// Same flow as the AFC read, but through the NTAG21x model.
        /// </summary>
        private void ExecuteEditUserConfRead_NFC(object sender)
        {
            Byte[] m_Data;

            NTAG21xModel m_MmgrModel = m_container.Resolve<NTAG21xModel>();
            ActionService.UlcData m_Status = m_MmgrModel.EditUserConfig_NTAG_Read(sender);

            if (m_Status.Status == 0 && m_Status.ArgumentMap["Data"][0] != null)
            {
                m_Data = (Byte[])(m_Status.ArgumentMap["Data"][0] as Byte[]).Clone();
                m_ReadSuccessful = ReadConfiguration(m_Data);
            }
            else
            {
                m_ReadSuccessful = false;
            }
        }

        /// <summary>
        /// Decodes a configuration block into the Selected properties. Byte 0 holds mirror
        /// configuration (bits 7-6), mirror byte (5-4), sleep (3), strong mode (2) and FDP (1-0).
        /// Byte 2 is the mirror page and byte 3 the first page. Byte 4 holds protection (7), lock
        /// (6), NFC counter enable (4), counter read protection (3) and negative-authentication
        /// limit (2-0). Byte 5 is the VCT ID. Byte 1 and bit 5 of byte 4 are not read.
        /// </summary>
        private bool ReadConfiguration(Byte[] data)
        {
            // Any exception, such as a block shorter than six bytes, makes the method return
            // false. Selections assigned before the failure keep their new values.
            try
            {
                //set Ascii mirror configuration
                m_Ascii_Mirror_conf = (byte)((data[0] & 0xc0) >> 6);
                // Example: byte 0 = 0xD9 gives mirror configuration 3 ("3 : Both"), mirror byte 1
                // ("01"), sleep Yes, strong mode No and FDP 1 ("01").
                switch (m_Ascii_Mirror_conf)
                {
                    case 0x00:
                        this.SelectedAscMirrorConf = "0 : Nothing";
                        break;

                    case 0x01:
                        this.SelectedAscMirrorConf = "1 : UID";
                        break;

                    case 0x02:
                        this.SelectedAscMirrorConf = "2 : NFC cnt";
                        break;

                    case 0x03:
                        this.SelectedAscMirrorConf = "3 : Both";
                        break;
                }

                //set Ascii mirror Byte
                m_mirror_byte = (byte)(data[0] & 0x30);
                m_mirror_byte = (byte)(m_mirror_byte >> 4);
                if (m_mirror_byte <= 3)
                {
                    this.SelectedMirrorByte = m_MirrorByte[m_mirror_byte];
                }

                //set Sleep mode enable 
                m_Sleep_Enable = (byte)(data[0] & 0x08);
                m_Sleep_Enable = (byte)(m_Sleep_Enable >> 3);
                this.SelectedSleepModeEnable = (m_Sleep_Enable == 0x01) ? "1 : Yes" : "0 : No";

                //set Strong mode enable 
                m_Strong_Mode_Enable = (byte)(data[0] & 0x04);
                m_Strong_Mode_Enable = (byte)(m_Strong_Mode_Enable >> 2);
                this.SelectedStrongModeEnable = (m_Strong_Mode_Enable == 0x01) ? "1 : Yes" : "0 : No";

                //set FDP Config 
                m_FDP_Conf = (byte)(data[0] & 0x03);
                // Masking to two bits keeps the index within the four FDP entries.
                this.SelectedFDPConfig = this.FDPConfig[m_FDP_Conf];

                //set Ascii mirror page
                m_mirror_page = (byte)(data[2]);
                if (m_mirror_page <= 0xFF)
                {
                    // Index equals value, so byte 2 = 0x1A selects "1A".
                    this.SelectedMirrorPage = m_MirrorPage[m_mirror_page];
                }

                //set First Page
                m_auth_data = (byte)(data[3]);
                if (m_auth_data <= 0xFF)
                {
                    // Byte 3 indexes the first-page list the same way. The raw byte is also kept
                    // in m_auth_data for the model.
                    this.SelectedFirstPage = m_FirstPage[m_auth_data];
                }

                //set Protection Configuration
                if ((data[4] & 0x80) == 0x80)
                {
                    // Bit 7 set selects "1 : R/W" and clear selects "0 : W".
                    this.SelectedProtSeg = m_ProtSeg[1];
                }
                else
                {
                    this.SelectedProtSeg = m_ProtSeg[0];
                }
                // Kept alongside m_auth_data so both can be copied to the model after a successful
                // read.
                m_ProtVal = this.SelectedProtSeg;

                //set Lock
                if ((data[4] & 0x40) == 0x40)
                {
                    // Bit 6 set selects "Yes", matching the exact text SetConfigurationBytes tests
                    // when writing.
                    this.SelectedLock = m_LockData[1];
                }
                else
                {
                    this.SelectedLock = m_LockData[0];
                }

                //set Nfc Counter enable
                if ((data[4] & 0x10) == 0x10)
                {
                    this.SelectedNfcCounterEnable = "1 : Yes";
                }
                else
                {
                    this.SelectedNfcCounterEnable = "0 : No";
                }

                //set Nfc Counter read protection with pwd 
                if ((data[4] & 0x08) == 0x08)
                {
                    this.SelectedNfcCounterReadProt = "1 : Yes";
                }
                else
                {
                    this.SelectedNfcCounterReadProt = "0 : No";
                }

                //set Auth0 - Negative authentication
                byte negAuth = (byte)(data[4] & 0x07);
                if (negAuth <= 0x07)
                {
                    // Example: byte 4 = 0x95 gives "1 : R/W", lock No, counter enable Yes, counter
                    // read protection No, and limit 0x95 & 0x07 = 5, selecting "05".
                    this.SelectedNegAuth = m_NegAuth[negAuth];
                }

                //set VCT ID
                this.SelectedVctId = HexStringConverter.ByteToString2(data[5]);
                
                // True means every field above was decoded; callers store the result in
                // m_ReadSuccessful.
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes through the model for the path. Only when the write reports success are the
        /// first-page byte and protection text from SetConfigurationBytes copied into that model. A
        /// failed write leaves the model's values alone, although the fields in this class have
        /// already changed.
        /// </summary>
        private void ExecuteEditUserConfWrite(object sender)
        {
            switch (m_userPath)
            {
                case UserConfigPath.AFC:
                    {
                        EditUserConfWrite_AFC(sender);
                        if (m_WriteSuccessful)
                        {
                            UltralightEV1Model m_MmgrModel = m_container.Resolve<UltralightEV1Model>();
                            m_MmgrModel.m_ULEV1_AUTH_DATA = m_auth_data;
                            m_MmgrModel.m_ULEV1_ProtVal = m_ProtVal;
                        }
                    }
                    break;

                case UserConfigPath.NFC:
                    {
                        EditUserConfWrite_NFC(sender);
                        if (m_WriteSuccessful)
                        {
                            NTAG21xModel m_MmgrModel = m_container.Resolve<NTAG21xModel>();
                            m_MmgrModel.m_NTAG_AUTH_DATA = m_auth_data;
                            m_MmgrModel.m_NTAG_ProtVal = m_ProtVal;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the block from the current selections and clears m_WriteSuccessful. It then
        /// passes the buffer and the password/PACK status to the EV1 model's write; Status 0 counts
        /// as success.
        /// </summary>
        private void EditUserConfWrite_AFC(object sender)
        {
            byte[] data;
            UserConfigWrite UCW; 

            UltralightEV1Model m_MmgrModel = m_container.Resolve<UltralightEV1Model>();
            ConfigParam m_param = this.SetConfigurationBytes();

            data = m_param.data;
            UCW = m_param.UCW;

            m_WriteSuccessful = false;
            ActionService.UlcData m_Status = m_MmgrModel.EditUserConfig_ULEV1_Write(sender, data, UCW );
            if (m_Status.Status == 0)
            {
                m_WriteSuccessful = true;
            }
            else
            {
                m_WriteSuccessful = false;
            }
        }

        /// <summary>
        /// Same as the AFC write but through the NTAG21x model. m_WriteSuccessful is assigned on
        /// both outcomes.
        /// </summary>
        private void EditUserConfWrite_NFC(object sender)
        {
            byte[] data;
            UserConfigWrite UCW; 

            NTAG21xModel m_MmgrModel = m_container.Resolve<NTAG21xModel>();
            ConfigParam m_param = this.SetConfigurationBytes();

            data = m_param.data;
            UCW = m_param.UCW;

            ActionService.UlcData m_Status = m_MmgrModel.EditUserConfig_NTAG_Write(sender, data, UCW);
            if (m_Status.Status == 0)
            {
                m_WriteSuccessful = true;
            }
            else
            {
                m_WriteSuccessful = false;
            }
        }

        /// <summary>
        /// Encodes the selections into a new 16-byte buffer using the same layout ReadConfiguration
        /// decodes, adds password bytes 8-11 and PACK bytes 12-13, and returns it with a status.
        /// Bytes 1, 6, 7, 14 and 15 stay zero. It also updates m_auth_data and m_ProtVal.
        /// </summary>
        private ConfigParam SetConfigurationBytes()
        {
            byte[] data = new byte[16];
            // Scratch bytes. b1 is reused in turn for the mirror byte, the first page and the
            // negative-authentication limit.
            byte b = 0x00,
                 b1 = 0x00,
                 b2 = 0x00,
                 b3 = 0x00;

            //configure Ascii mirror configuration
            if (SelectedAscMirrorConf.Contains("0"))
            {
                b = 0x00;
            }
            else if (SelectedAscMirrorConf.Contains("1"))
            {
                b = 0x40;
            }
            else if (SelectedAscMirrorConf.Contains("2"))
            {
                b = 0x80;
            }
            else if (SelectedAscMirrorConf.Contains("3"))
            {
                b = 0xc0;
            }
            // The text is recognised by the first of 0, 1, 2, 3 it contains, giving 0x00, 0x40,
            // 0x80 or 0xC0 in bits 7-6. For example, "2 : NFC cnt" contains neither 0 nor 1, so it
            // becomes 0x80.
            data[0] = (byte)(data[0] | b);

            //configure Ascii mirror Byte
            b1 = HexStringConverter.StringToByte(SelectedMirrorByte);
            // Shift binds tighter than |, so the value lands in bits 5-4 and "03" gives 0x30. Byte
            // 0 for "2 : NFC cnt", "03", sleep Yes, strong No and FDP "02" is 0x80 | 0x30 | 0x08 |
            // 0x02 = 0xBA.
            data[0] = (byte)(data[0] | b1 << 4);

            //configure Sleep mode enable
            if (SelectedSleepModeEnable.Contains("1"))
            {
                // Bit 3 is set when the sleep text contains 1; "0 : No" contains none.
                data[0] = (byte)(data[0] | 0x08);
            }

            //configure Strong mode enable
            if (SelectedStrongModeEnable.Contains("1"))
            {
                // Bit 2 is set by the same Contains test on the strong-mode text.
                data[0] = (byte)(data[0] | 0x04);
            }

            //configure FDP Config
            b2 = HexStringConverter.StringToByte(SelectedFDPConfig);
            // The FDP value is ORed in unshifted, filling bits 1-0.
            data[0] = (byte)(data[0] | b2);

            //configure Ascii mirror page
            b3 = HexStringConverter.StringToByte(SelectedMirrorPage);
            // The mirror page fills the whole of byte 2.
            data[2] = (byte)(data[2] | b3);

            //configure First Page
            b1 = HexStringConverter.StringToByte(SelectedFirstPage);
            data[3] = (byte)(data[3] | b1);
            // Stored so a successful write can pass the first-page byte to the model.
            m_auth_data = b1;

            //Protection Configuration (0x00 - write, 0x01 - read and write)
            if (this.SelectedProtSeg.Contains("1"))
            {
                // "0 : W" contains no 1, so bit 7 stays clear for write-only protection.
                data[4] = (byte)(data[4] | 0x80);
            }
            // The text itself is kept for the model, not the encoded bit.
            m_ProtVal = this.SelectedProtSeg;

            //configure Lock
            if (this.SelectedLock == "Yes")
            {
                data[4] = (byte)(data[4] | 0x40);
            }

            //configure Nfc Counter enable
            if (SelectedNfcCounterEnable.Contains("1"))
            {
                // Sets bit 4 of byte 4.
                data[4] = (byte)(data[4] | 0x10);
            }

            //configure Nfc Counter read protection with pwd
            if (SelectedNfcCounterReadProt.Contains("1"))
            {
                // Sets bit 3 of byte 4.
                data[4] = (byte)(data[4] | 0x08);
            }

            //configure Auth0 - Negative authentication
            b1 = HexStringConverter.StringToByte(SelectedNegAuth);
            // The limit, "00" to "07", fills bits 2-0 of byte 4.
            data[4] = (byte)(data[4] | b1);
            
            //configure VCT ID
            data[5] = HexStringConverter.StringToByte(SelectedVctId);

            // Starts as SUCCESS and is downgraded below. The buffer is always returned, and the
            // status travels with it to the model's write.
            UserConfigWrite m_write = UserConfigWrite.SUCCESS;

            // Passwd must decode to at least four bytes and Pack to at least two, and extra bytes
            // are dropped. A null, empty or shorter result leaves those bytes zero and reports the
            // missing value through the status instead.
            byte[] passwd = HexStringConverter.StringToByteArray(Passwd);
            if (passwd != null && passwd.Length >= 4)
            {
                data[8] = passwd[0];
                data[9] = passwd[1];
                data[10] = passwd[2];
                data[11] = passwd[3];
            }
            else
            {
                m_write = UserConfigWrite.NO_PWD;
            }

            byte[] pack = HexStringConverter.StringToByteArray(Pack);
            if (pack != null && pack.Length >= 2)
            {
                data[12] = pack[0];
                data[13] = pack[1];
            }
            else
            {
                // Resulting status: both present gives SUCCESS; only the password missing gives
                // NO_PWD; only PACK missing gives NO_PACK; both missing gives NO_PACK_PWD.
                if (m_write == UserConfigWrite.NO_PWD)
                {
                    m_write = UserConfigWrite.NO_PACK_PWD;
                }
                else
                {
                    m_write = UserConfigWrite.NO_PACK;
                }
            }

            ConfigParam ret = new ConfigParam
            {
                data = data,
                UCW = m_write
            };
            return ret;
        }

        #endregion

        #region UI related Methods

        /// <summary>
        /// Carries the buffer and the password/PACK status out of SetConfigurationBytes as one
        /// value.
        /// </summary>
        struct ConfigParam
        {
            public byte[] data;
            public UserConfigWrite UCW;
        }

        /// <summary>
        /// Hides the VCT ID label and combo box, the same effect as Hide_UnHide_VCTId with true.
        /// </summary>
        private void HideAFCConfigurationElements( EditUserConfiguration m_parent )
        {
            m_parent.labelVctId.Visibility = Visibility.Hidden;
            m_parent.comboBoxVctId.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Each Hide_UnHide helper toggles one label and its combo box together: true gives Hidden,
        /// false gives Visible. Hidden keeps the row's space in the WPF layout, so other rows do
        /// not shift.
        /// </summary>
        private void Hide_UnHide_SegmentProtection(EditUserConfiguration m_parent, bool IsHidden)
        {
            if (IsHidden)
            {
                m_parent.labelPwdProtect.Visibility = Visibility.Hidden;
                m_parent.comboBoxPwdProtect.Visibility = Visibility.Hidden;
            }
            else
            {
                m_parent.labelPwdProtect.Visibility = Visibility.Visible;
                m_parent.comboBoxPwdProtect.Visibility = Visibility.Visible;
            }
        }

        private void Hide_UnHide_FirstPageProtSeg(EditUserConfiguration m_parent, bool IsHidden)
        {
            if (IsHidden)
            {
                m_parent.label1stPage.Visibility = Visibility.Hidden;
                m_parent.comboBox1stPage.Visibility = Visibility.Hidden;
            }
            else
            {
                m_parent.label1stPage.Visibility = Visibility.Visible;
                m_parent.comboBox1stPage.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Toggles the negative-authentication limit row.
        /// </summary>
        private void Hide_UnHide_LimitOfNegAuth(EditUserConfiguration m_parent, bool IsHidden)
        {
            if (IsHidden)
            {
                m_parent.labelLimitOfNegAuth.Visibility = Visibility.Hidden;
                m_parent.comboBoxLmtNegAut.Visibility = Visibility.Hidden;
            }
            else
            {
                m_parent.labelLimitOfNegAuth.Visibility = Visibility.Visible;
                m_parent.comboBoxLmtNegAut.Visibility = Visibility.Visible;
            }
        }

        private void Hide_UnHide_NFCCounterEnb(EditUserConfiguration m_parent, bool IsHidden)
        {
            if (IsHidden)
            {
                m_parent.labelNfcCntEnb.Visibility = Visibility.Hidden;
                m_parent.comboBoxNfcCntEnb.Visibility = Visibility.Hidden;
            }
            else
            {
                m_parent.labelNfcCntEnb.Visibility = Visibility.Visible;
                m_parent.comboBoxNfcCntEnb.Visibility = Visibility.Visible;
            }
        }

        private void Hide_UnHide_NFCCounterReadProtPwd(EditUserConfiguration m_parent, bool IsHidden)
        {
            if (IsHidden)
            {
                m_parent.labelNfcCntReadProtPwd.Visibility = Visibility.Hidden;
                m_parent.comboBoxNfcCntReadProtPwd.Visibility = Visibility.Hidden;
            }
            else
            {
                m_parent.labelNfcCntReadProtPwd.Visibility = Visibility.Visible;
                m_parent.comboBoxNfcCntReadProtPwd.Visibility = Visibility.Visible;
            }
        }

        private void Hide_UnHide_AsciiMirrorsConf(EditUserConfiguration m_parent, bool IsHidden)
        {
            if (IsHidden)
            {
                m_parent.labelAscMirConf.Visibility = Visibility.Hidden;
                m_parent.comboBoxAscMirConf.Visibility = Visibility.Hidden;
            }
            else
            {
                m_parent.labelAscMirConf.Visibility = Visibility.Visible;
                m_parent.comboBoxAscMirConf.Visibility = Visibility.Visible;
            }
        }

        private void Hide_UnHide_AsciiMirrorPage(EditUserConfiguration m_parent, bool IsHidden)
        {
            if (IsHidden)
            {
                m_parent.labelAscMirPage.Visibility = Visibility.Hidden;
                m_parent.comboBoxAscMirrorPage.Visibility = Visibility.Hidden;
            }
            else
            {
                m_parent.labelAscMirPage.Visibility = Visibility.Visible;
                m_parent.comboBoxAscMirrorPage.Visibility = Visibility.Visible;
            }
        }

        private void Hide_UnHide_AsciiMirrorByte(EditUserConfiguration m_parent, bool IsHidden)
        {
            if (IsHidden)
            {
                m_parent.labelAscMirByte.Visibility = Visibility.Hidden;
                m_parent.comboBoxAscMirrorByte.Visibility = Visibility.Hidden;
            }
            else
            {
                m_parent.labelAscMirByte.Visibility = Visibility.Visible;
                m_parent.comboBoxAscMirrorByte.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Toggles the VCT ID row, which the use-case switch shows for UC1, UC2, UC4 and UC5.
        /// </summary>
        private void Hide_UnHide_VCTId(EditUserConfiguration m_parent, bool IsHidden)
        {
            if (IsHidden)
            {
                m_parent.labelVctId.Visibility = Visibility.Hidden;
                m_parent.comboBoxVctId.Visibility = Visibility.Hidden;
            }
            else
            {
                m_parent.labelVctId.Visibility = Visibility.Visible;
                m_parent.comboBoxVctId.Visibility = Visibility.Visible;
            }
        }
        private void Hide_UnHide_StrngModeEnb(EditUserConfiguration m_parent, bool IsHidden)
        {
            if (IsHidden)
            {
                m_parent.labelStrngModeEnable.Visibility = Visibility.Hidden;
                m_parent.comboBoxStrngModeEnable.Visibility = Visibility.Hidden;
            }
            else
            {
                m_parent.labelStrngModeEnable.Visibility = Visibility.Visible;
                m_parent.comboBoxStrngModeEnable.Visibility = Visibility.Visible;
            }
        }

        private void Hide_UnHide_SleepModeEnb(EditUserConfiguration m_parent, bool IsHidden)
        {
            if (IsHidden)
            {
                m_parent.labelSleepModeEnable.Visibility = Visibility.Hidden;
                m_parent.comboBoxSleepModeEnable.Visibility = Visibility.Hidden;
            }
            else
            {
                m_parent.labelSleepModeEnable.Visibility = Visibility.Visible;
                m_parent.comboBoxSleepModeEnable.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Toggles the FDP row, which the use-case switch shows only for UC5 and UC6.
        /// </summary>
        private void Hide_UnHide_FDPConfig(EditUserConfiguration m_parent, bool IsHidden)
        {
            if (IsHidden)
            {
                m_parent.labelFDPConfig.Visibility = Visibility.Hidden;
                m_parent.comboBoxFDPConf.Visibility = Visibility.Hidden;
            }
            else
            {
                m_parent.labelFDPConfig.Visibility = Visibility.Visible;
                m_parent.comboBoxFDPConf.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Every use case reached in the switch shows this row.
        /// </summary>
        private void Hide_UnHide_LockConfig(EditUserConfiguration m_parent, bool IsHidden)
        {
            if (IsHidden)
            {
                m_parent.labelLkConf.Visibility = Visibility.Hidden;
                m_parent.comboBoxLkAbvConf.Visibility = Visibility.Hidden;
            }
            else
            {
                m_parent.labelLkConf.Visibility = Visibility.Visible;
                m_parent.comboBoxLkAbvConf.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region PropertyChange

        /// <summary>
        /// Event handler for property changed.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name and does nothing when no handler is attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
