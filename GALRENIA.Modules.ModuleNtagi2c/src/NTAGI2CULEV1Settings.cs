/*
 * Backs the edit-user-configuration view for NTAG I2C tags. It reads the tag's configuration and
 * access bytes, decodes their bit fields into combo-box selections, and packs the selections back
 * into byte arrays for writing. The GetVersion command is the entry point: it queries the version
 * through NTAGI2CModel, derives the memory size and sector, fills the page-number lists, then runs
 * a read and reveals the editing controls. Read and write each request the version again and use
 * byte 5 of it to decide on a second exchange of the password and access bytes. Results reach the
 * view by setting its controls directly through m_parent, while the m_Selected* fields hold the
 * values the write path packs.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Text;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Windows.Input;
using GALRENIA.Resources;
using Microsoft.Practices.Unity;
using System;
using System.Windows;
using GALRENIA.Modules.ProfileManager.Core;
using System.Collections.ObjectModel;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Raises PropertyChanged from each Selected* setter and from the text properties; the option
    /// lists are exposed as getters only and are not announced when replaced.
    /// </summary>
    public class NTAGI2CULEV1Settings : INotifyPropertyChanged
    {
        /// <summary>
        /// Hex text of the latest version response; GetVersion, read and write each refresh it
        /// before talking to the tag and parse it again for bytes 5 and 6.
        /// </summary>
        private string m_EditVersionInfo;
        /// <summary>
        /// Memory-size text produced by getVersion; null until getVersion runs, empty when the size
        /// byte is not recognised.
        /// </summary>
        private string m_VersionInfo;

        private RelayCommand m_EditUserConfGetVersion;
        private RelayCommand m_EditUserConfRead;
        private RelayCommand m_EditUserConfWrite;

        /// <summary>
        /// Named registration "Ntagi2cProvider", resolved once in the constructor; its
        /// CanExecuteNtagi2cCommand answer enables or disables all three commands.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;

        /// <summary>
        /// View whose combo boxes, group boxes and buttons this class sets directly during reads
        /// and GetVersion, and whose Disablesec1 label visibility decides whether that bit is
        /// written.
        /// </summary>
        private NTAGI2C_EditUserConfiguration m_parent;

        /// <summary>
        /// Result of the last read; on the Plus branch the access-block read overwrites the
        /// configuration read's result, so the flag then reflects only the later step.
        /// </summary>
        private bool m_ReadSuccessful = false;
        /// <summary>
        /// Result of the last write, set the same way as m_ReadSuccessful: on the Plus branch the
        /// access-block write replaces the configuration write's outcome.
        /// </summary>
        private bool m_WriteSuccessful = false;

        private List<string> m_I2c_Reset;
        private string m_SelectedI2c_reset;

        private List<string> m_FD_Off;
        private string m_SelectedFD_Off;

        private List<string> m_FD_On;
        private string m_SelectedFD_On;

        private List<string> m_Transfer_Dir;
        private string m_SelectedTransfer_Dir;

        private List<string> m_I2c_Clock_Stretch;
        private string m_SelectedI2c_Clock_Stretch;

        private List<string> m_Reglock_I2c;
        private string m_SelectedReglock_I2c;

        private List<string> m_Reglock_Rf;
        private string m_SelectedReglock_Rf;

        /// <summary>
        /// Starts empty and is replaced, not refilled, when GetVersion recognises the memory size,
        /// so the view receives the new collection through ItemsSource rather than through the
        /// LastNdefBlock getter.
        /// </summary>
        private ObservableCollection<string> m_Last_Ndef_Block;
        private string m_SelectedLast_Ndef_Block;

        private ObservableCollection<string> m_Sram_Mirr_Block;
        private string m_SelectedSram_Mirr_Block;

        private List<string> m_PTHRU;
        private string m_SelectedPTHRU;

        private List<string> m_SRAM_Mirror;
        private string m_SelectedSRAM_Mirror;

        private List<string> m_Wdt_Lsb;
        private string m_SelectedWdt_Lsb;

        private List<string> m_Wdt_Msb;
        private string m_SelectedWdt_Msb;

        /// <summary>
        /// Sector code text taken from the model, compared with "00" or "01" to decide whether the
        /// editor opens.
        /// </summary>
        private string m_SelectedSector;

        private List<string> m_ProtSeg;
        private string m_SelectedProtSeg;

        private List<string> m_FirstPage;
        private string m_SelectedFirstPage;

        private List<string> m_NegAuth;
        private string m_SelectedNegAuth;

        private List<string> m_Disablesec1;
        private string m_SelectedDisablesec1;

        /// <summary>
        /// Hex text; SetPwd_AccessBytes uses its first four parsed bytes and reports NO_PWD when
        /// fewer parse.
        /// </summary>
        private string m_Passwd;
        /// <summary>
        /// Hex text; its first two parsed bytes go to bytes 12 and 13 of the access block.
        /// </summary>
        private string m_Pack;

        /// <summary>
        /// Summary of the last configuration read, filled by ReadConfiguration in the form [E8:
        /// ...] [E9: ...].
        /// </summary>
        private string m_config_data;

        /// <summary>
        /// Set only by getVersion: MS4 for size byte 0x13, MS5 for 0x15; any other byte leaves the
        /// previous value in place.
        /// </summary>
        private MemorySize m_MemorySize;

        /// <summary>
        /// Builds every option list and selects its first entry, so each field starts at its first
        /// option. The two page-number collections are left empty here and filled by GetVersion.
        /// </summary>
        public NTAGI2CULEV1Settings(IUnityContainer container, NTAGI2C_EditUserConfiguration obj)
        {
            m_container = container;
            // Resolved from the container by name; the model objects, by contrast, are resolved
            // anew inside each command.
            m_provider = container.Resolve<IProvider>("Ntagi2cProvider");

            m_parent = obj;

            m_I2c_Reset = new List<string>();
            m_I2c_Reset.Add("00");
            m_I2c_Reset.Add("01");
            m_SelectedI2c_reset = m_I2c_Reset.First();

            m_FD_Off = new List<string> { "00", "01", "10", "11" };
            m_SelectedFD_Off = m_FD_Off.First();

            m_FD_On = new List<string> { "00", "01", "10", "11" };
            m_SelectedFD_On = m_FD_On.First();

            // Only the leading digit matters: config_NC_REG tests these labels with Contains("0")
            // and Contains("1"), so new labels must keep exactly one of those digits.
            m_PTHRU = new List<string> { "0 : Disable", "1 : Enable" };
            m_SelectedPTHRU = m_PTHRU.First();

            m_SRAM_Mirror = new List<string> { "0 : Disable", "1 : Enable" };
            m_SelectedSRAM_Mirror = m_SRAM_Mirror.First();

            m_Transfer_Dir = new List<string> { "0 : i2c->rf", "1 : rf->i2c" };
            m_SelectedTransfer_Dir = m_Transfer_Dir.First();

            m_I2c_Clock_Stretch = new List<string> { "0", "1" };
            m_SelectedI2c_Clock_Stretch = m_I2c_Clock_Stretch.First();

            m_Reglock_I2c = new List<string> { "0 : Writable", "1 : Locked" };
            m_SelectedReglock_I2c = m_Reglock_I2c.First();

            m_Reglock_Rf = new List<string> { "0 : Writable", "1 : Locked" };
            m_SelectedReglock_Rf = m_Reglock_Rf.First();

            // Separate list instances holding "00" to "FF", so the two watchdog combos do not
            // share one collection.
            m_Wdt_Lsb = new List<string>(ByteValues());
            m_SelectedWdt_Lsb = m_Wdt_Lsb.First();

            m_Wdt_Msb = new List<string>(ByteValues());
            m_SelectedWdt_Msb = m_Wdt_Msb.First();

            // Empty until GetVersion sees a 1K or 2K size with a matching sector; until then their
            // selections stay null.
            m_Last_Ndef_Block = new ObservableCollection<string>();
            m_Sram_Mirr_Block = new ObservableCollection<string>();

            m_ProtSeg = new List<string>();
            m_ProtSeg.Add("0 : W");
            m_ProtSeg.Add("1 : R/W");
            m_SelectedProtSeg = m_ProtSeg.First<string>();

            m_FirstPage = new List<string>();
            // Produces 256 entries, "00" to "FF"; the cast to byte does not change the value
            // because i never exceeds 255.
            for (int i = 0; i <= 0xFF; i++)
            {
                m_FirstPage.Add(string.Format("{0:X2}", (byte)i));
            }
            m_SelectedFirstPage = m_FirstPage.First<string>();

            m_NegAuth = new List<string>();
            // Eight entries, "00" to "07", matching the three low bits that
            // ReadConfigurationPwdAccess decodes and SetPwd_AccessBytes ORs into byte 4.
            for (int i = 0; i <= 0x07; i++)
            {
                m_NegAuth.Add(string.Format("{0:X2}", (byte)i));
            }
            m_SelectedNegAuth = m_NegAuth.First<string>();

            m_Disablesec1 = new List<string>();
            // These labels have no space before the colon, unlike the other lists;
            // SetPwd_AccessBytes only checks whether the text contains "1".
            m_Disablesec1.Add("0: Disable");
            m_Disablesec1.Add("1: Enable");
            m_SelectedDisablesec1 = m_Disablesec1.First<string>();

        }

        /// <summary>
        /// List of Ntagi2c ResetOnOff
        /// </summary>
        public List<string> I2cReset
        {
            get { return m_I2c_Reset; }
        }

        /// <summary>
        /// List of Ntagi2c FD_Off
        /// </summary>
        public List<string> FD_Off
        {
            get { return m_FD_Off; }
        }

        /// <summary>
        /// List of Ntagi2c FD_On
        /// </summary>
        public List<string> FD_On
        {
            get { return m_FD_On; }
        }

        /// <summary>
        /// List of Ntagi2c Transfer Direction
        /// </summary>
        public List<string> TransferDir
        {
            get { return m_Transfer_Dir; }
        }

        /// <summary>
        /// List of Ntagi2c PTHRU
        /// </summary>
        public List<string> PTHRU
        {
            get { return m_PTHRU; }
        }

        /// <summary>
        /// List of Ntagi2c SRAM_Mirror
        /// </summary>
        public List<string> SRAM_Mirror
        {
            get { return m_SRAM_Mirror; }
        }

        /// <summary>
        /// List of Ntagi2c I2cClockStretch
        /// </summary>
        public List<string> I2cClockStretch
        {
            get { return m_I2c_Clock_Stretch; }
        }

        /// <summary>
        /// List of Ntagi2c RegLockI2c
        /// </summary>
        public List<string> RegLockI2c
        {
            get { return m_Reglock_I2c; }
        }

        /// <summary>
        /// List of Ntagi2c RegLockRf
        /// </summary>
        public List<string> RegLockRf
        {
            get { return m_Reglock_Rf; }
        }

        /// <summary>
        /// List of Ntagi2c LastNdefBlock
        /// </summary>
        public ObservableCollection<string> LastNdefBlock
        {
            // Returns whichever collection the field currently holds; replacing it in GetVersion
            // raises no change notification for this property.
            get { return m_Last_Ndef_Block; }
        }

        /// <summary>
        /// List of Ntagi2c SramMirrorBlock
        /// </summary>
        public ObservableCollection<string> SramMirrorBlock
        {
            get { return m_Sram_Mirr_Block; }
        }

        /// <summary>
        /// List of Ntagi2c WDTimerLsb
        /// </summary>
        public List<string> WDTimerLsb
        {
            get { return m_Wdt_Lsb; }
        }

        /// <summary>
        /// List of Ntagi2c WDTimerMsb
        /// </summary>
        public List<string> WDTimerMsb
        {
            get { return m_Wdt_Msb; }
        }

        /// <summary>
        /// Gets or Sets SelectedI2cReset
        /// </summary>
        public string SelectedI2cReset
        {
            get
            { return m_SelectedI2c_reset; }
            set
            {
                // Setters store any string, null included, without checking it against the option
                // list; the packing methods later match by exact text or by the presence of a
                // digit.
                m_SelectedI2c_reset = value;
                OnPropertyChanged("SelectedI2cReset");
            }
        }

        /// <summary>
        /// Gets or Sets SelectedFD_Off
        /// </summary>
        public string SelectedFD_Off
        {
            get
            { return m_SelectedFD_Off; }
            set
            {
                m_SelectedFD_Off = value;
                OnPropertyChanged("SelectedFD_Off");
            }
        }

        /// <summary>
        /// Gets or Sets SelectedFD_On
        /// </summary>
        public string SelectedFD_On
        {
            get
            { return m_SelectedFD_On; }
            set
            {
                m_SelectedFD_On = value;
                OnPropertyChanged("SelectedFD_On");
            }
        }

        /// <summary>
        /// Gets or Sets SelectedTransferDir
        /// </summary>
        public string SelectedTransferDir
        {
            get
            { return m_SelectedTransfer_Dir; }
            set
            {
                m_SelectedTransfer_Dir = value;
                OnPropertyChanged("SelectedTransferDir");
            }
        }

        /// <summary>
        /// Gets or Sets SelectedPTHRU
        /// </summary>
        public string SelectedPTHRU
        {
            get
            { return m_SelectedPTHRU; }
            set
            {
                m_SelectedPTHRU = value;
                OnPropertyChanged("SelectedPTHRU");
            }
        }

        /// <summary>
        /// Gets or Sets SelectedSRAM_Mirror
        /// </summary>
        public string SelectedSRAM_Mirror
        {
            get
            { return m_SelectedSRAM_Mirror; }
            set
            {
                m_SelectedSRAM_Mirror = value;
                OnPropertyChanged("SelectedSRAM_Mirror");
            }
        }

        /// <summary>
        /// Gets or Sets SelectedI2cClockStretch
        /// </summary>
        public string SelectedI2cClockStretch
        {
            get
            { return m_SelectedI2c_Clock_Stretch; }
            set
            {
                m_SelectedI2c_Clock_Stretch = value;
                OnPropertyChanged("SelectedI2cClockStretch");
            }
        }

        /// <summary>
        /// Gets or Sets SelectedRegLockI2c
        /// </summary>
        public string SelectedRegLockI2c
        {
            get
            { return m_SelectedReglock_I2c; }
            set
            {
                m_SelectedReglock_I2c = value;
                OnPropertyChanged("SelectedRegLockI2c");
            }
        }

        /// <summary>
        /// Gets or Sets SelectedRegLockRf
        /// </summary>
        public string SelectedRegLockRf
        {
            get
            { return m_SelectedReglock_Rf; }
            set
            {
                m_SelectedReglock_Rf = value;
                OnPropertyChanged("SelectedRegLockRf");
            }
        }

        /// <summary>
        /// Gets or Sets SelectedLastNdefBlock
        /// </summary>
        public string SelectedLastNdefBlock
        {
            get
            { return m_SelectedLast_Ndef_Block; }
            set
            {
                m_SelectedLast_Ndef_Block = value;
                OnPropertyChanged("SelectedLastNdefBlock");
            }
        }

        /// <summary>
        /// Gets or Sets SelectedSramMirrorBlock
        /// </summary>
        public string SelectedSramMirrorBlock
        {
            get
            { return m_SelectedSram_Mirr_Block; }
            set
            {
                m_SelectedSram_Mirr_Block = value;
                OnPropertyChanged("SelectedSramMirrorBlock");
            }
        }

        /// <summary>
        /// Gets or Sets SelectedWdtMsb
        /// </summary>
        public string SelectedWdtMsb
        {
            get
            { return m_SelectedWdt_Msb; }
            set
            {
                m_SelectedWdt_Msb = value;
                OnPropertyChanged("SelectedWdtMsb");
            }
        }

        /// <summary>
        /// Gets or Sets SelectedWdtLsb
        /// </summary>
        public string SelectedWdtLsb
        {
            get
            { return m_SelectedWdt_Lsb; }
            set
            {
                m_SelectedWdt_Lsb = value;
                OnPropertyChanged("SelectedWdtLsb");
            }
        }
        /// <summary>
        /// Gets or Sets SelectedSector
        /// </summary>
        public string SelectedSector
        {
            get
            { return m_SelectedSector; }
            set
            {
                m_SelectedSector = value;
                OnPropertyChanged("SelectedSector");
            }
        }

        /// <summary>
        /// List of Protection Segment
        /// </summary>
        public List<string> ProtSeg
        {
            get { return m_ProtSeg; }
        }

        /// <summary>
        /// Gets or Sets SelectedProtSeg
        /// </summary>
        public string SelectedProtSeg
        {
            get
            { return m_SelectedProtSeg; }
            set
            {
                m_SelectedProtSeg = value;
                OnPropertyChanged("SelectedProtSeg");
            }
        }

        /// <summary>
        /// List of First Page
        /// </summary>
        public List<string> FirstPage
        {
            get { return m_FirstPage; }
        }

        /// <summary>
        /// Gets or Sets SelectedFirstPage
        /// </summary>
        public string SelectedFirstPage
        {
            get
            { return m_SelectedFirstPage; }
            set
            {
                m_SelectedFirstPage = value;
                OnPropertyChanged("SelectedFirstPage");
            }
        }

        /// <summary>
        /// List of Disable sector1
        /// </summary>
        public List<string> Disablesec1
        {
            get { return m_Disablesec1; }
        }

        /// <summary>
        /// Gets or Sets SelectedDisablesec1
        /// </summary>
        public string SelectedDisablesec1
        {
            get
            { return m_SelectedDisablesec1; }
            set
            {
                m_SelectedDisablesec1 = value;
                OnPropertyChanged("SelectedDisablesec1");
            }
        }

        /// <summary>
        /// Edit User Configuration Version Info Response
        /// </summary>
        public string EditVersionInfo
        {
            get { return m_EditVersionInfo; }
            set
            {
                m_EditVersionInfo = value;
                OnPropertyChanged("EditVersionInfo");
            }
        }

        /// <summary>
        /// List of Negative Authentication limits
        /// </summary>
        public List<string> NegAuth
        {
            get { return m_NegAuth; }
        }

        /// <summary>
        /// Gets or Sets SelectedNegAuth
        /// </summary>
        public string SelectedNegAuth
        {
            get
            { return m_SelectedNegAuth; }
            set
            {
                m_SelectedNegAuth = value;
                OnPropertyChanged("SelectedNegAuth");
            }
        }

        /// <summary>
        /// Gets or Sets Password
        /// </summary>
        public string Passwd
        {
            get
            { return m_Passwd; }
            set
            {
                m_Passwd = value;
                OnPropertyChanged("Passwd");
            }
        }

        /// <summary>
        ///  Gets or Sets Pack
        /// </summary>
        public string Pack
        {
            get
            { return m_Pack; }
            set
            {
                m_Pack = value;
                OnPropertyChanged("Pack");
            }
        }

        /// <summary>
        /// Get Version Information Response
        /// </summary>
        public string VersionInfo
        {
            get { return m_VersionInfo; }
            set
            {
                m_VersionInfo = value;
                OnPropertyChanged("VersionInfo");
            }
        }

        /// <summary>
        /// Gets or Sets configdata
        /// </summary>
        public string configdata
        {
            // Set by ReadConfiguration after a successful decode; the property raises its change
            // event, while the field reset at the start of a read does not.
            get
            { return m_config_data; }
            set
            {
                m_config_data = value;
                OnPropertyChanged("configdata");
            }
        }

        /// <summary>
        /// Edit UserConfiguration Command Get Version
        /// </summary>
        public ICommand EditUserConfGetVersion
        {
            get
            {
                // Each command is created on first access and then reused; all three share
                // CanExecuteCommand.
                if (m_EditUserConfGetVersion == null)
                    m_EditUserConfGetVersion = new RelayCommand(ExecuteEditUserConfGetVersion, CanExecuteCommand);

                return m_EditUserConfGetVersion;
            }
        }

        /// <summary>
        /// Edit UserConfiguration Command Read
        /// </summary>
        public ICommand EditUserConfRead
        {
            get
            {
                if (m_EditUserConfRead == null)
                    m_EditUserConfRead = new RelayCommand(ExecuteEditUserConfRead, CanExecuteCommand);

                return m_EditUserConfRead;
            }
        }

        /// <summary>
        /// Edit UserConfiguration Command Write
        /// </summary>
        public ICommand EditUserConfWrite
        {
            get
            {
                if (m_EditUserConfWrite == null)
                    m_EditUserConfWrite = new RelayCommand(ExecuteEditUserConfWrite, CanExecuteCommand);

                return m_EditUserConfWrite;
            }
        }

        /// <summary>
        /// Page numbers "00" to "FF" for the 1K size; the 2K variant and both SRAM-mirror variants
        /// build the same 256 entries.
        /// </summary>
        private ObservableCollection<string> LastNdefBlockPages1K()
        {
            ObservableCollection<string> LNB = new ObservableCollection<string>();
            for (int i = 0; i < 256; i++)
                LNB.Add(i.ToString("X2"));

            return LNB;
        }

        private ObservableCollection<string> LastNdefBlockPages2K()
        {
            ObservableCollection<string> LNB = new ObservableCollection<string>();
            for (int i = 0; i < 256; i++)
                LNB.Add(i.ToString("X2"));

            return LNB;
        }

        private ObservableCollection<string> SramMirrorBlockPages1K()
        {
            ObservableCollection<string> LNB = new ObservableCollection<string>();
            for (int i = 0; i < 256; i++)
                LNB.Add(i.ToString("X2"));

            return LNB;
        }

        private ObservableCollection<string> SramMirrorBlockPages2K()
        {
            ObservableCollection<string> LNB = new ObservableCollection<string>();
            for (int i = 0; i < 256; i++)
                LNB.Add(i.ToString("X2"));

            return LNB;
        }

        /// <summary>
        /// Returns a new list of the 256 two-digit hex strings "00" to "FF" each time it is called.
        /// </summary>
        private List<string> ByteValues()
        {
            List<string> Bytes = new List<string>();
            for (int i = 0; i <= 0xFF; i++)
                Bytes.Add(i.ToString("X2"));

            return Bytes;
        }

        /// <summary>
        /// Whether any of the three commands may run depends solely on the provider's answer; the
        /// argument is ignored.
        /// </summary>
        bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }

        /// <summary>
        /// Command entry for GetVersion; the command parameter is passed on as the sender for every
        /// model call.
        /// </summary>
        void ExecuteEditUserConfGetVersion(object sender)
        {
            EditUserConfGetVersion_NFC(sender);
        }

        /// <summary>
        /// Reads without the GetVersion setup, so the page-number combos keep whatever ItemsSource
        /// they were last given and the editing panels are not revealed here.
        /// </summary>
        void ExecuteEditUserConfRead(object sender)
        {
            ExecuteEditUserConfRead_NFC(sender);
        }

        /// <summary>
        /// Runs the full open sequence: version query, memory size and sector check, list setup,
        /// configuration read, and panel reveal. The editor opens only when the size and sector
        /// pair match the branch's rule; otherwise the panels stay as they were. Any exception is
        /// printed to the console and the method returns with whatever it had already changed.
        /// </summary>
        private void EditUserConfGetVersion_NFC(object sender)
        {

            try
            {
                // Cleared first so that a failed query leaves blanks instead of the previous tag's
                // version and sector.
                EditVersionInfo = "";
                SelectedSector = "";
                // A fresh resolve per call; ShareVersionInfo and valSelectedSector are read from
                // that model right after the query.
                NTAGI2CModel ntagi2cModel = m_container.Resolve<NTAGI2CModel>();

                ntagi2cModel.EditUserConfig_NTAG_GetVersion(sender);

                EditVersionInfo = ntagi2cModel.ShareVersionInfo;
                SelectedSector = ntagi2cModel.valSelectedSector;

                // Empty or null responses skip all parsing and the window-centering hook.
                if (EditVersionInfo != null && EditVersionInfo.Length > 0)
                {
                    byte[] arr = HexStringConverter.StringToByteArray(EditVersionInfo, MaskType.EnableMask);
                    if (arr.Length != 0)
                    {
                        // Byte 5 chooses the branch; the same test drives the second exchange in
                        // read and write.
                        if (arr[5] == 0x02) // NTAG I2C Plus
                        {
                            NTAGI2CV2Model v2Model = m_container.Resolve<NTAGI2CV2Model>();
                            // On this branch the sector comes from the V2 model and replaces the
                            // one just read from NTAGI2CModel.
                            SelectedSector = v2Model.valSelectedSector;

                            getVersion(EditVersionInfo);
                            // Both sizes require sector "00" here, while the other branch requires
                            // "01" for the 2K size. Example: MS5 with sector "01" opens the editor
                            // on the other branch but not on this one.
                            if ((m_MemorySize == MemorySize.MS4 && SelectedSector == "00") || (m_MemorySize == MemorySize.MS5 && SelectedSector == "00"))
                            {
                                switch (m_MemorySize)
                                {
                                    case MemorySize.MS4:
                                        m_Last_Ndef_Block = LastNdefBlockPages1K();
                                        m_Sram_Mirr_Block = SramMirrorBlockPages1K();
                                        // Hiding the label for 1K also stops SetPwd_AccessBytes
                                        // from writing the Disablesec1 bit, since that method
                                        // checks this label's visibility.
                                        m_parent.comboBoxDisablesec1.Visibility = Visibility.Collapsed;
                                        m_parent.labelDisablesec1.Visibility = Visibility.Collapsed;
                                        break;
                                    case MemorySize.MS5:
                                        m_Last_Ndef_Block = LastNdefBlockPages2K();
                                        m_Sram_Mirr_Block = SramMirrorBlockPages2K();
                                        m_parent.comboBoxDisablesec1.Visibility = Visibility.Visible;
                                        m_parent.labelDisablesec1.Visibility = Visibility.Visible;
                                        break;
                                    default:
                                        m_Last_Ndef_Block = null;
                                        m_Sram_Mirr_Block = null;
                                        break;
                                }
                                // Assigned straight to the combo boxes because the field swap
                                // above raises no change event.
                                m_parent.cmbLastNdefBlock.ItemsSource = m_Last_Ndef_Block;
                                m_parent.cmbSramMirrorBlock.ItemsSource = m_Sram_Mirr_Block;

                                // The read runs only after the lists are in place, so the decoded
                                // page numbers can be found among the combos' items and selected.
                                ExecuteEditUserConfRead_NFC(sender);
                                if (m_ReadSuccessful == true)
                                {
                                    // Reveals the password and access groups and enables both
                                    // buttons only when the read reported success.
                                    m_parent.gbpwdaccessconfig.Visibility = Visibility.Visible;
                                    m_parent.gbPwdpack.Visibility = Visibility.Visible;
                                    m_parent.EditConfigurationHelpMessage.Visibility = Visibility.Hidden;
                                    m_parent.gbEditConf.Visibility = Visibility.Visible;
                                    m_parent.buttonRead.IsEnabled = true;
                                    m_parent.buttonWrite.IsEnabled = true;
                                }
                            }

                        }
                        else
                        {
                            getVersion(EditVersionInfo);
                            // Example: a 1K tag opens with sector "00" and a 2K tag with sector
                            // "01"; other pairs leave the panels hidden.
                            if ((m_MemorySize == MemorySize.MS4 && SelectedSector == "00") || (m_MemorySize == MemorySize.MS5 && SelectedSector == "01"))
                            {
                                switch (m_MemorySize)
                                {
                                    case MemorySize.MS4:
                                        m_Last_Ndef_Block = LastNdefBlockPages1K();
                                        m_Sram_Mirr_Block = SramMirrorBlockPages1K();
                                        break;
                                    case MemorySize.MS5:
                                        m_Last_Ndef_Block = LastNdefBlockPages2K();
                                        m_Sram_Mirr_Block = SramMirrorBlockPages2K();
                                        break;
                                    default:
                                        m_Last_Ndef_Block = null;
                                        m_Sram_Mirr_Block = null;
                                        break;
                                }
                                m_parent.cmbLastNdefBlock.ItemsSource = m_Last_Ndef_Block;
                                m_parent.cmbSramMirrorBlock.ItemsSource = m_Sram_Mirr_Block;

                                ExecuteEditUserConfRead_NFC(sender);
                                if (m_ReadSuccessful == true)
                                {
                                    // This branch hides the password groups and the SRAM-mirror
                                    // and pass-through rows; hiding them does not change what
                                    // config_NC_REG packs from the current selections.
                                    m_parent.gbpwdaccessconfig.Visibility = Visibility.Collapsed;
                                    m_parent.gbPwdpack.Visibility = Visibility.Collapsed;
                                    m_parent.EditConfigurationHelpMessage.Visibility = Visibility.Hidden;
                                    m_parent.gbEditConf.Visibility = Visibility.Visible;
                                    m_parent.lblSRAM_MIRROR_ON_OFF.Visibility = Visibility.Collapsed;
                                    m_parent.cmbSRAM_MIRROR_ON_OFF.Visibility = Visibility.Collapsed;
                                    m_parent.imgSRAM_MIRROR_ON_OFF.Visibility = Visibility.Collapsed;
                                    m_parent.PTHRU.Visibility = Visibility.Collapsed;
                                    m_parent.cmbPTHRU_ON_OFF.Visibility = Visibility.Collapsed;
                                    m_parent.Img_PTHRU_ON_OFF.Visibility = Visibility.Collapsed;
                                    m_parent.buttonRead.IsEnabled = true;
                                    m_parent.buttonWrite.IsEnabled = true;
                                }
                            }
                        }
                    }
                    // Re-centres the window vertically once the dispatcher goes idle, after the
                    // revealed panels have changed its height; the handler detaches itself after
                    // one run.
                    m_parent.Dispatcher.Hooks.DispatcherInactive += new EventHandler(Hooks_DispatcherInactive);
                }

            }
            catch (Exception e1)
            {
                // Errors, including a short version response indexed at byte 5 or 6, end here and
                // are only written to the console.
                Console.WriteLine(e1.Message);
            }
        }

        /// <summary>
        /// Example: a 1080-pixel primary screen and a 600-pixel window give a Top of 240. Removing
        /// with a new delegate works because delegates built from the same method and target
        /// compare equal.
        /// </summary>
        void Hooks_DispatcherInactive(object sender, EventArgs e)
        {
            double ActLength = m_parent.ActualHeight;
            double ScreenHt = SystemParameters.PrimaryScreenHeight;
            m_parent.Top = (ScreenHt - ActLength) / 2;
            // Unregister Event
            m_parent.Dispatcher.Hooks.DispatcherInactive -= new EventHandler(Hooks_DispatcherInactive);
        }

        /// <summary>
        /// Maps byte 6 of the version response to a size label and m_MemorySize; the label becomes
        /// VersionInfo. An unrecognised byte yields an empty label.
        /// </summary>
        private void getVersion(string VerInfo)
        {
            StringBuilder sb = new StringBuilder();
            byte[] arr = HexStringConverter.StringToByteArray(VerInfo, MaskType.EnableMask);

            string MemSize = "";
            // Only 0x13 and 0x15 are handled; arrays shorter than seven bytes throw here and are
            // caught by the caller.
            switch (arr[6])
            {
                case 0x13:
                    MemSize = "1K : 888 Bytes";
                    m_MemorySize = MemorySize.MS4;
                    break;
                case 0x15:
                    MemSize = "2K : 1905 Bytes";
                    m_MemorySize = MemorySize.MS5;
                    break;
            }
            sb.Append(MemSize);

            VersionInfo = sb.ToString();
        }

        /// <summary>
        /// Queries the version again, reads the configuration block, and on the Plus branch also
        /// reads the access block. Both decoders set the view's combos; exceptions go to the
        /// console and leave m_ReadSuccessful as it was.
        /// </summary>
        private void ExecuteEditUserConfRead_NFC(object sender)
        {
            try
            {
                NTAGI2CModel ntagi2cModel = m_container.Resolve<NTAGI2CModel>();
                // Re-querying keeps EditVersionInfo current for the tag now present, so a read
                // after swapping tags branches on the new tag's byte 5.
                ntagi2cModel.EditUserConfig_NTAG_GetVersion(sender);
                EditVersionInfo = ntagi2cModel.ShareVersionInfo;
                byte[] arr = HexStringConverter.StringToByteArray(EditVersionInfo, MaskType.EnableMask);
                ActionService.Ntagi2cData output = ntagi2cModel.EditUserConfig_NTAG_Read(sender);
                // A success status alone is not enough: the first Data entry must also be non-null
                // before it is decoded.
                if (output.Status == Ntagi2cStatus.SUCCESS && output.ArgumentMap["Data"][0] != null)   // ACS_NTAG_SUCCESS
                {
                    // Works on a copy so decoding never touches the array held in the result map.
                    byte[] data = (byte[])((byte[])output.ArgumentMap["Data"][0]).Clone();
                    m_ReadSuccessful = ReadConfiguration(data);
                }
                else
                {
                    m_ReadSuccessful = false;
                }
                // An empty parse skips the access-block read; the configuration read's result then
                // stands.
                if (arr.Length != 0)
                {
                    if (arr[5] == 0x02) // NTAG I2C Plus
                    {
                        output = ntagi2cModel.AccessPwdConfig_NTAG_Read(sender);
                        if (output.Status == Ntagi2cStatus.SUCCESS && output.ArgumentMap["Data"][0] != null)   // ACS_NTAG_SUCCESS
                        {
                            byte[] data = (byte[])((byte[])output.ArgumentMap["Data"][0]).Clone();
                            // Replaces the earlier result, so on this branch m_ReadSuccessful is
                            // true only if the access block decodes.
                            m_ReadSuccessful = ReadConfigurationPwdAccess(data);
                        }
                        else
                        {
                            m_ReadSuccessful = false;
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                Console.WriteLine(e1.Message);
            }
        }

        /// <summary>
        /// Decodes byte 3 as the first protected page, and byte 4 as the protection mode in bit 7
        /// and the negative-authentication limit in bits 0 to 2. Returns false only when an
        /// exception occurs, such as a buffer shorter than five bytes.
        /// </summary>
        private bool ReadConfigurationPwdAccess(byte[] data)
        {
            string str = "";
            try
            {
                // First Page
                str = data[3].ToString("X2");
                updateFirstPage(m_parent, str);

                // ProtSeg
                if ((data[4] & (byte)0x80) == (byte)0x80)
                {
                    // Example: byte 4 = 0x85 selects "1 : R/W" here and "05" below.
                    updateProtSeg(m_parent, "1 : R/W");
                }
                else
                {
                    updateProtSeg(m_parent, "0 : W");
                }

                // NegAuth
                str = ((byte)(data[4] & (byte)0x07)).ToString("X2");
                // Masking to three bits keeps the value inside "00" to "07", so the text always
                // matches an entry of NegAuth.
                updateNegAuth(m_parent, str);

                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Decodes the first seven configuration bytes into the view's combos and builds the E8/E9
        /// summary. Each bit field decoded from byte 0 here is the one config_NC_REG packs from the
        /// matching selection. Returns false on any exception, for example a buffer shorter than
        /// seven bytes.
        /// </summary>
        private bool ReadConfiguration(byte[] data)
        {
            string str = "";
            string str1 = "";
            // The field is cleared without a change event; only a successful decode sets the
            // property below.
            m_config_data = "";
            byte[] arr = new byte[2];

            // arr refers to the same buffer as data; it is only used for the hex summary.
            arr = data;

            try
            {
                // Byte 0 layout: bit 7 reset, bit 6 pass-through, bits 5-4 FD_Off, bits 3-2 FD_On,
                // bit 1 SRAM mirror, bit 0 transfer direction.
                bool value = (data[0] & (byte)0x80) == (byte)0x80;
                updateI2c_ResetOnOff(m_parent, value);

                value = (data[0] & (byte)0x40) == (byte)0x40;
                updatePTHRU(m_parent, value);

                // Both bits are tested before either alone, otherwise 0x30 would match the 0x20
                // test and be shown as "10". Example: byte 0 = 0xE5 gives 0xE5 & 0x30 = 0x20, so
                // "10".
                if ((data[0] & (byte)0x30) == (byte)0x30)
                {
                    updateFd_Off(m_parent, "11");
                }
                else if ((data[0] & (byte)0x20) == (byte)0x20)
                {
                    updateFd_Off(m_parent, "10");
                }
                else if ((data[0] & (byte)0x10) == (byte)0x10)
                {
                    updateFd_Off(m_parent, "01");
                }
                else
                {
                    updateFd_Off(m_parent, "00");
                }

                // Same ordering for bits 3-2: with byte 0 = 0xE5, 0xE5 & 0x0C = 0x04, so "01".
                if ((data[0] & (byte)0x0C) == (byte)0x0C)
                {
                    updateFd_On(m_parent, "11");
                }
                else if ((data[0] & (byte)0x08) == (byte)0x08)
                {
                    updateFd_On(m_parent, "10");
                }
                else if ((data[0] & (byte)0x04) == (byte)0x04)
                {
                    updateFd_On(m_parent, "01");
                }
                else
                {
                    updateFd_On(m_parent, "00");
                }

                value = (data[0] & (byte)0x02) == (byte)0x02;
                updateSRAM_Mirror(m_parent, value);

                value = (data[0] & (byte)0x01) == (byte)0x01;
                updateTransferDir(m_parent, value);

                // Bytes 1 to 4 pass through as two-digit hex text; a page number is selected only
                // if the combo already holds that entry, which needs the lists set up by
                // GetVersion.
                str1 = data[1].ToString("X2");
                updateLastNdefBlock(m_parent, str1);

                str1 = data[2].ToString("X2");
                updateSramMirrorBlock(m_parent, str1);

                str1 = data[3].ToString("X2");
                updateWdt_Lsb(m_parent, str1);

                str1 = data[4].ToString("X2");
                updateWdt_Msb(m_parent, str1);

                // Only bit 0 of byte 5 and bits 1-0 of byte 6 are decoded; the other bits are
                // ignored.
                value = (data[5] & (byte)0x01) == (byte)0x01;
                updateI2cClockStretch(m_parent, value);

                value = (data[6] & (byte)0x02) == (byte)0x02;
                updateRegLockRf(m_parent, value);

                value = (data[6] & (byte)0x01) == (byte)0x01;
                updateRegLocki2c(m_parent, value);

                // The first 16 characters of the hex text are split into two 8-character halves
                // for the summary; a shorter hex string throws and the method returns false.
                str = Utilities.ByteArrayToHexString(arr).Substring(0, 16);
                string E8 = str.Substring(0, 8);
                string E9 = str.Substring(8, 8);

                // Example: halves 12345678 and 9ABCDEF0 give " [E8: 12345678] [E9: 9ABCDEF0]".
                configdata = " [E8: " + E8 + "] [E9: " + E9 + "]";
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Command entry for Write; the outcome is kept in m_WriteSuccessful.
        /// </summary>
        void ExecuteEditUserConfWrite(object sender)
        {
            EditUserConfWrite_NFC(sender);

            if (m_WriteSuccessful == true)
            {
                NTAGI2CModel ntagi2cModel = m_container.Resolve<NTAGI2CModel>();
            }
        }

        /// <summary>
        /// Queries the version, writes the packed configuration block, and on the Plus branch also
        /// writes the access block with its password status. Packing reads the m_Selected* fields,
        /// not the combo boxes. Exceptions, such as a null selection reaching a string test, go to
        /// the console.
        /// </summary>
        private void EditUserConfWrite_NFC(object sender)
        {
            try
            {
                NTAGI2CModel ntagi2cModel = m_container.Resolve<NTAGI2CModel>();
                // The version is re-read so the branch below follows the tag currently present.
                ntagi2cModel.EditUserConfig_NTAG_GetVersion(sender);
                EditVersionInfo = ntagi2cModel.ShareVersionInfo;
                byte[] arr = HexStringConverter.StringToByteArray(EditVersionInfo, MaskType.EnableMask);
                // Packed before the write call, so a selection that cannot be converted fails
                // before anything reaches the tag.
                ConfigParam CFGCmdInput = SetConfigurationBytes();

                ActionService.Ntagi2cData output = ntagi2cModel.EditUserConfig_NTAG_Write(sender, CFGCmdInput.data);

                // Only the status is checked here; no data is used from the response.
                if (output.Status == Ntagi2cStatus.SUCCESS)   // ACS_NTAG_SUCCESS
                {
                    m_WriteSuccessful = true;
                }
                else
                {
                    m_WriteSuccessful = false;
                }
                // An empty parse skips the access write and keeps the configuration write's
                // result.
                if (arr.Length != 0)
                {
                    if (arr[5] == 0x02) // NTAG I2C Plus
                    {
                        CFGCmdInput = SetPwd_AccessBytes();
                        // UCW is passed alongside the data so the call carries which of password
                        // and pack parsed.
                        output = ntagi2cModel.AccessPwdConfig_NTAG_Write(sender, CFGCmdInput.data, CFGCmdInput.UCW);
                        if (output.Status == Ntagi2cStatus.SUCCESS)   // ACS_NTAG_SUCCESS
                        {
                            // Replaces the earlier flag, so on this branch only the access write's
                            // status remains.
                            m_WriteSuccessful = true;
                        }
                        else
                        {
                            m_WriteSuccessful = false;
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                Console.WriteLine(e1.Message);
            }
        }

        /// <summary>
        /// Builds byte 0 from six selections, starting from zero so unselected bits stay clear.
        /// Example: reset "01", FD_Off "10", FD_On "01", PTHRU "1 : Enable", SRAM "0 : Disable",
        /// direction "1 : rf-&gt;i2c" give 0x80 | 0x20 | 0x04 | 0x40 | 0x01 = 0xE5.
        /// </summary>
        private byte config_NC_REG()
        {
            byte configByte = 0x00;
            byte bitToMask = 0x80;

            // Any text other than "00" or "01" leaves bit 7 clear.
            if (m_SelectedI2c_reset == "01")
            {
                configByte |= bitToMask;
            }
            else if (m_SelectedI2c_reset == "00")
            {
                configByte &= (byte)~bitToMask;
            }

            // FD fields are matched by exact text; an unmatched string leaves its two bits at
            // zero, and a null one throws.
            if (m_SelectedFD_Off.Equals("00"))
            {
                configByte &= unchecked((byte)~0x30);
            }
            else if (m_SelectedFD_Off.Equals("01"))
            {
                configByte |= 0x10;
            }
            else if (m_SelectedFD_Off.Equals("10"))
            {
                configByte |= 0x20;
            }
            else if (m_SelectedFD_Off.Equals("11"))
            {
                configByte |= 0x30;
            }


            if (m_SelectedFD_On.Equals("00"))
            {
                configByte &= unchecked((byte)~0x0C);
            }
            else if (m_SelectedFD_On.Equals("01"))
            {
                configByte |= 0x04;
            }
            else if (m_SelectedFD_On.Equals("10"))
            {
                configByte |= 0x08;
            }
            else if (m_SelectedFD_On.Equals("11"))
            {
                configByte |= 0x0C;
            }


            // Set PTHRU_ON_OFF
            bitToMask = 0x40;
            // The "0" test comes first, so a label containing both digits would clear the bit.
            if (m_SelectedPTHRU.Contains("0"))
            {
                configByte &= (byte)~bitToMask;
            }
            else if (m_SelectedPTHRU.Contains("1"))
            {
                configByte |= bitToMask;
            }

            // Set SRAM_MIRROR_ON_OFF
            bitToMask = 0x02;
            if (m_SelectedSRAM_Mirror.Contains("0"))
            {
                configByte &= (byte)~bitToMask;
            }
            else if (m_SelectedSRAM_Mirror.Contains("1"))
            {
                configByte |= bitToMask;
            }

            // Transfer_DIR
            bitToMask = 0x01;
            // Anything without a "0" sets bit 0, including text that has no digit at all.
            if (m_SelectedTransfer_Dir.Contains("0"))
            {
                configByte &= (byte)~bitToMask;
            }
            else
            {
                configByte |= bitToMask;
            }

            return configByte;
        }

        /// <summary>
        /// Parses the two-digit hex selection into one byte; the SRAM-mirror block and both
        /// watchdog bytes are converted the same way.
        /// </summary>
        private byte config_LAST_NDEF_BLOCK()
        {
            byte configByte = 0x00;
            configByte = HexStringConverter.StringToByte(m_SelectedLast_Ndef_Block, MaskType.EnableMask);
            return configByte;
        }

        private byte config_SRAM_MIRROR_BLOCK()
        {
            byte configByte = 0x00;
            configByte = HexStringConverter.StringToByte(m_SelectedSram_Mirr_Block, MaskType.EnableMask);
            return configByte;
        }

        private byte config_WDT_LS()
        {
            byte configByte = 0x00;
            configByte = HexStringConverter.StringToByte(m_SelectedWdt_Lsb, MaskType.EnableMask);
            return configByte;
        }

        private byte config_WDT_MS()
        {
            byte configByte = 0x00;
            configByte = HexStringConverter.StringToByte(m_SelectedWdt_Msb, MaskType.EnableMask);
            return configByte;
        }

        /// <summary>
        /// Only bit 0 is ever set; a selection holding neither digit gives 0x00.
        /// </summary>
        private byte config_I2C_CLOCK_STR()
        {
            byte configByte = 0x00;

            if (m_SelectedI2c_Clock_Stretch.Contains("0"))
            {
                configByte &= unchecked((byte)~0x01);
            }
            else if (m_SelectedI2c_Clock_Stretch.Contains("1"))
            {
                configByte |= 0x01;
            }
            return configByte;
        }

        /// <summary>
        /// Bit 1 holds the RF lock and bit 0 the I2C lock. Example: RF "1 : Locked" and I2C "0 :
        /// Writable" give 0x02.
        /// </summary>
        private byte config_REG_LOCK()
        {
            byte configByte = 0x00;

            if (m_SelectedReglock_Rf.Contains("0"))
            {
                configByte &= unchecked((byte)~0x02);
            }
            else if (m_SelectedReglock_Rf.Contains("1"))
            {
                configByte |= 0x02;
            }


            if (m_SelectedReglock_I2c.Contains("0"))
            {
                configByte &= unchecked((byte)~0x01);
            }
            else if (m_SelectedReglock_I2c.Contains("1"))
            {
                configByte |= 0x01;
            }

            return configByte;
        }

        /// <summary>
        /// Fills bytes 0 to 6 in the order ReadConfiguration decodes them; bytes 7 to 15 stay zero
        /// and UCW is left at its default.
        /// </summary>
        private ConfigParam SetConfigurationBytes()
        {
            byte[] data = new byte[16];
            data[0] = config_NC_REG();
            data[1] = config_LAST_NDEF_BLOCK();
            data[2] = config_SRAM_MIRROR_BLOCK();
            data[3] = config_WDT_LS();
            data[4] = config_WDT_MS();
            data[5] = config_I2C_CLOCK_STR();
            data[6] = config_REG_LOCK();
            return new ConfigParam
            {
                data = data
            };
        }

        /// <summary>
        /// Packs the access block: byte 3 first page, byte 4 flags and limit, bytes 8-11 password,
        /// bytes 12-13 pack, every other byte zero. UCW records whether password and pack parsed.
        /// </summary>
        private ConfigParam SetPwd_AccessBytes()
        {
            byte[] data = new byte[16];

            //firstpage
            data[3] = HexStringConverter.StringToByte(m_SelectedFirstPage, MaskType.EnableMask);

            //protseg
            byte bitValue = 0x80;
            // Example: "1 : R/W" sets bit 7; "0 : W" leaves it clear because the array starts at
            // zero.
            if (m_SelectedProtSeg.Contains("1"))
            {
                data[4] = (byte)(data[4] | bitValue);
            }
            else
            {
                data[4] = (byte)(data[4] & ~bitValue);
            }

            //disablesec1
            if (m_parent.labelDisablesec1.Visibility == Visibility.Visible)
            {
                // Written only while the label is visible, which GetVersion sets for 2K Plus tags
                // and collapses for 1K Plus tags.
                bitValue = 0x20;
                if (m_SelectedDisablesec1.Contains("1"))
                {
                    data[4] = (byte)(data[4] | bitValue);
                }
                else
                {
                    data[4] = (byte)(data[4] & ~bitValue);
                }
            }

            //negauth
            byte val = HexStringConverter.StringToByte(SelectedNegAuth, MaskType.EnableMask);
            // The limit is ORed into the low bits. Example: "1 : R/W", Disablesec1 "1: Enable" and
            // limit "05" give 0x80 | 0x20 | 0x05 = 0xA5.
            data[4] = (byte)(data[4] | val);

            // password
            UserConfigWrite UCW = UserConfigWrite.SUCCESS;
            byte[] passw = HexStringConverter.StringToByteArray(Passwd, MaskType.EnableMask);
            if (passw != null && passw.Length >= 4)
            {
                // The password fills bytes 8 to 11. Only the first 4 bytes of a longer input are
                // used, and fewer than 4 bytes count as no password.
                Array.Copy(passw, 0, data, 8, 4);
            }
            else
            {
                UCW = UserConfigWrite.NO_PWD;
            }

            //pack
            byte[] pack = HexStringConverter.StringToByteArray(Pack, MaskType.EnableMask);
            // Two or more parsed bytes fill bytes 12 and 13; extra bytes are ignored.
            if (pack != null && pack.Length >= 2)
            {
                Array.Copy(pack, 0, data, 12, 2);
            }
            else
            {
                // Combines with the password result: neither gives NO_PACK_PWD, only the pack
                // missing gives NO_PACK, only the password missing leaves NO_PWD, and both present
                // keep SUCCESS.
                if (UCW == UserConfigWrite.NO_PWD)
                    UCW = UserConfigWrite.NO_PACK_PWD;
                else
                    UCW = UserConfigWrite.NO_PACK;
            }

            return new ConfigParam
            {
                data = data,
                UCW = UCW
            };
        }

        /// <summary>
        /// Selects the second combo entry when the bit is set and the first otherwise, so the
        /// combo's items must keep the constructor's order; the other boolean update methods follow
        /// the same rule.
        /// </summary>
        private void updateI2c_ResetOnOff(NTAGI2C_EditUserConfiguration m_parent, bool isSet)
        {

            if (isSet == true)
                m_parent.cmbI2cReset.SelectedIndex = 1;
            else
                m_parent.cmbI2cReset.SelectedIndex = 0;
        }

        /// <summary>
        /// Sets the selection only if the combo holds that exact text; an unknown value leaves the
        /// previous selection in place. The other text-based update methods behave the same way.
        /// </summary>
        private void updateFd_Off(NTAGI2C_EditUserConfiguration m_parent, string val)
        {
            if (m_parent.cmbFD_Off.Items.Contains(val))
                m_parent.cmbFD_Off.SelectedItem = val;
        }

        private void updateFd_On(NTAGI2C_EditUserConfiguration m_parent, string val)
        {
            if (m_parent.cmbFD_On.Items.Contains(val))
                m_parent.cmbFD_On.SelectedItem = val;
        }

        private void updateTransferDir(NTAGI2C_EditUserConfiguration m_parent, bool isSet)
        {
            if (isSet == true)
                m_parent.cmbTransferDir.SelectedIndex = 1;
            else
                m_parent.cmbTransferDir.SelectedIndex = 0;
        }

        private void updatePTHRU(NTAGI2C_EditUserConfiguration m_parent, bool isSet)
        {
            if (isSet == true)
                m_parent.cmbPTHRU_ON_OFF.SelectedIndex = 1;
            else
                m_parent.cmbPTHRU_ON_OFF.SelectedIndex = 0;
        }

        private void updateSRAM_Mirror(NTAGI2C_EditUserConfiguration m_parent, bool isSet)
        {
            if (isSet == true)
                m_parent.cmbSRAM_MIRROR_ON_OFF.SelectedIndex = 1;
            else
                m_parent.cmbSRAM_MIRROR_ON_OFF.SelectedIndex = 0;
        }

        private void updateLastNdefBlock(NTAGI2C_EditUserConfiguration m_parent, string val)
        {
            if (m_parent.cmbLastNdefBlock.Items.Contains(val))
                m_parent.cmbLastNdefBlock.SelectedItem = val;
        }

        private void updateSramMirrorBlock(NTAGI2C_EditUserConfiguration m_parent, string val)
        {
            if (m_parent.cmbSramMirrorBlock.Items.Contains(val))
                m_parent.cmbSramMirrorBlock.SelectedItem = val;
        }

        private void updateWdt_Lsb(NTAGI2C_EditUserConfiguration m_parent, string val)
        {
            if (m_parent.cmbWDTimerLsb.Items.Contains(val))
                m_parent.cmbWDTimerLsb.SelectedItem = val;
        }

        private void updateWdt_Msb(NTAGI2C_EditUserConfiguration m_parent, string val)
        {
            if (m_parent.cmbWDTimerMsb.Items.Contains(val))
                m_parent.cmbWDTimerMsb.SelectedItem = val;
        }

        private void updateI2cClockStretch(NTAGI2C_EditUserConfiguration m_parent, bool isSet)
        {
            if (isSet == true)
                m_parent.cmbI2cClockStretch.SelectedIndex = 1;
            else
                m_parent.cmbI2cClockStretch.SelectedIndex = 0;
        }

        private void updateRegLockRf(NTAGI2C_EditUserConfiguration m_parent, bool isSet)
        {
            if (isSet == true)
                m_parent.cmbRegLockRf.SelectedIndex = 1;
            else
                m_parent.cmbRegLockRf.SelectedIndex = 0;
        }

        private void updateRegLocki2c(NTAGI2C_EditUserConfiguration m_parent, bool isSet)
        {
            if (isSet == true)
                m_parent.cmbRegLockI2c.SelectedIndex = 1;
            else
                m_parent.cmbRegLockI2c.SelectedIndex = 0;
        }

        private void updateProtSeg(NTAGI2C_EditUserConfiguration m_parent, string val)
        {
            if (m_parent.comboBoxPwdProtect.Items.Contains(val))
                m_parent.comboBoxPwdProtect.SelectedItem = val;
        }

        private void updateFirstPage(NTAGI2C_EditUserConfiguration m_parent, string val)
        {
            if (m_parent.comboBox1stPage.Items.Contains(val))
                m_parent.comboBox1stPage.SelectedItem = val;
        }

        private void updateNegAuth(NTAGI2C_EditUserConfiguration m_parent, string val)
        {
            if (m_parent.comboBoxLmtNegAut.Items.Contains(val))
                m_parent.comboBoxLmtNegAut.SelectedItem = val;
        }

        private void updateDisablesec1(NTAGI2C_EditUserConfiguration m_parent, string val)
        {
            if (m_parent.comboBoxDisablesec1.Items.Contains(val))
                m_parent.comboBoxDisablesec1.SelectedItem = val;
        }

        /// <summary>
        /// Copies the handler to a local first so an unsubscribe between the null check and the
        /// call cannot cause a null invocation.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Carries a packed block and, for the access block, the password and pack status set by
        /// SetPwd_AccessBytes.
        /// </summary>
        private struct ConfigParam
        {
            public byte[] data;
            public UserConfigWrite UCW;
        }
    }
}
