/*
 * Reads and writes one file's settings through two provider commands named at construction. Get
 * File Settings unpacks the returned bytes into the combo box and check box properties. When SDM
 * is on, it passes the SDM options byte and the remaining bytes to ShowSDMSettings, which takes
 * the offsets off a padded queue in the card's order. Change File Settings packs the same
 * properties back into a file option byte, two access bytes, an SDM options byte, two SDM access
 * bytes and four offsets. Some setters switch dependent fields on or off, so the order in which
 * properties are filled matters. Nothing on the page is saved with the profile.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The NTAG 413 DNA "Get & Change File Settings " page: a file's communication mode, access
    /// rights and secure dynamic messaging (SDM) settings. Get File Settings fills the page from
    /// the card; Change File Settings sends it. Access rights are key numbers ("0" to "4"), "E"
    /// (free) or "F" (never); offsets are three bytes of hex, least significant byte first, as the
    /// URL box of the page copies them.
    /// </summary>
    public class NTAG413DNAGetChangeFileSettingsModel : BaseModel, INTAG413DNAGetChangeFileSettingsModel
    {
        // The command itself goes fully enciphered.
        private const byte COMM_FULL = 0x30;
        /// <summary>
        /// Bit of the file option byte that turns SDM mirroring on, separate from the communication
        /// mode in bits 0 and 1.
        /// </summary>
        protected const byte FILE_OPTION_SDM = 0x40;
        /// <summary>
        /// Bits of the SDM options byte: 0x80 mirrors the UID, 0x40 the read counter and 0x01
        /// selects ASCII encoding.
        /// </summary>
        protected const byte SDM_UID = 0x80;
        protected const byte SDM_READ_CTR = 0x40;
        protected const byte SDM_ASCII = 0x01;

        protected readonly IProvider m_provider;
        /// <summary>
        /// The provider command names for reading and changing the settings, fixed by the
        /// constructor.
        /// </summary>
        private readonly string m_getCommand, m_changeCommand;
        private RelayCommand m_Cmd_GetFileSettingsCommand, m_Cmd_ChangeFileSettingsCommand;
        private ObservableCollection<string> m_FileIDList = new ObservableCollection<string> { "01", "02", "03" };
        /// <summary>
        /// The index of each entry is the communication mode index that Change File Settings maps
        /// to option bits: 0 Plain, 1 Plain + Maced, 2 Fully Enciphered.
        /// </summary>
        private ObservableCollection<string> m_CommType = new ObservableCollection<string> { "Plain", "Plain + Maced", "Fully Enciphered" };
        /// <summary>
        /// Each option is a single hex digit, so it fills exactly one nibble of an access byte.
        /// </summary>
        private ObservableCollection<string> m_AccessOptions = new ObservableCollection<string> { "0", "1", "2", "3", "4", "E", "F" };
        /// <summary>
        /// Defaults shown before any read: file 02, Plain mode, and empty file type and size.
        /// </summary>
        private string m_SelectedFileID = "02", m_SelectedCommType = "Plain", m_FileType = "", m_FileSize = "";
        private string m_SelectedReadAccess = "E", m_SelectedWriteAccess = "E", m_SelectedReadWriteAccess = "E", m_SelectedChangeAccess = "0";
        /// <summary>
        /// SDM file read access starts at "F", which matches IsSDMMACEnabled starting false.
        /// </summary>
        private string m_SelectedSDMMetaReadAccess = "E", m_SelectedSDMFileReadAccess = "F", m_SelectedSDMCtrRetAccess = "F";
        /// <summary>
        /// Offsets are six hex digits, three bytes least significant first, and all start at zero.
        /// </summary>
        private string m_VCUIDOffset = "000000", m_SDMReadCounter = "000000", m_SDMMACInput = "000000", m_SDMMAC = "000000";
        private bool? m_IsSDMMirroringChecked = false, m_IsVCUIDMirroringChecked = false, m_IsSDMReadCounterChecked = false;
        /// <summary>
        /// ASCII encoding starts checked; the other SDM boxes start unchecked and their offset
        /// boxes start disabled.
        /// </summary>
        private bool? m_IsASCIIEncodingModeChecked = true, m_IsVCUIDOffsetEnabled = false, m_IsSDMReadCtrEnabled = false;
        private bool? m_IsSDMMACEnabled = false;

        public NTAG413DNAGetChangeFileSettingsModel(IUnityContainer container)
            : this("Get & Change File Settings ", "Get File Settings", "Change File Settings", container)
        {
        }

        /// <summary>
        /// The 424 DNA pages read and change the settings with their own provider commands.
        /// </summary>
        protected NTAG413DNAGetChangeFileSettingsModel(string commandName, string getCommand, string changeCommand, IUnityContainer container)
            : base(commandName, container)
        {
            m_provider = container.Resolve<IProvider>("Ntagi2cProvider");
            m_getCommand = getCommand;
            m_changeCommand = changeCommand;
        }

        #region Properties

        public ObservableCollection<string> FileIDList
        {
            get { return m_FileIDList; }
            set { m_FileIDList = value; Notify("FileIDList"); }
        }

        public string SelectedFileID
        {
            get { return m_SelectedFileID; }
            set { m_SelectedFileID = value; Notify("SelectedFileID"); }
        }

        public ObservableCollection<string> CommType
        {
            get { return m_CommType; }
            set { m_CommType = value; Notify("CommType"); }
        }

        public string SelectedCommType
        {
            get { return m_SelectedCommType; }
            set { m_SelectedCommType = value; Notify("SelectedCommType"); }
        }

        public ObservableCollection<string> AccessOptions
        {
            get { return m_AccessOptions; }
            set { m_AccessOptions = value; Notify("AccessOptions"); }
        }

        public string SelectedReadAccess
        {
            get { return m_SelectedReadAccess; }
            set { m_SelectedReadAccess = value; Notify("SelectedReadAccess"); }
        }

        public string SelectedWriteAccess
        {
            get { return m_SelectedWriteAccess; }
            set { m_SelectedWriteAccess = value; Notify("SelectedWriteAccess"); }
        }

        public string SelectedReadWriteAccess
        {
            get { return m_SelectedReadWriteAccess; }
            set { m_SelectedReadWriteAccess = value; Notify("SelectedReadWriteAccess"); }
        }

        public string SelectedChangeAccess
        {
            get { return m_SelectedChangeAccess; }
            set { m_SelectedChangeAccess = value; Notify("SelectedChangeAccess"); }
        }

        public string SelectedSDMMetaReadAccess
        {
            get { return m_SelectedSDMMetaReadAccess; }
            set { m_SelectedSDMMetaReadAccess = value; Notify("SelectedSDMMetaReadAccess"); }
        }

        public string SelectedSDMFileReadAccess
        {
            get { return m_SelectedSDMFileReadAccess; }
            // Any value other than "F" enables the MAC offsets, because only a file read key gives
            // the card a MAC to mirror. ShowSDMSettings relies on the same rule when it decides
            // which offsets exist.
            set { m_SelectedSDMFileReadAccess = value; IsSDMMACEnabled = (value != "F"); Notify("SelectedSDMFileReadAccess"); }
        }

        public string SelectedSDMCtrRetAccess
        {
            get { return m_SelectedSDMCtrRetAccess; }
            set { m_SelectedSDMCtrRetAccess = value; Notify("SelectedSDMCtrRetAccess"); }
        }

        public string VCUIDOffset
        {
            get { return m_VCUIDOffset; }
            set { m_VCUIDOffset = value; Notify("VCUIDOffset"); }
        }

        /// <summary>
        /// The offset of the mirrored SDM read counter.
        /// </summary>
        public string SDMReadCounter
        {
            get { return m_SDMReadCounter; }
            set { m_SDMReadCounter = value; Notify("SDMReadCounter"); }
        }

        public string SDMMACInput
        {
            get { return m_SDMMACInput; }
            set { m_SDMMACInput = value; Notify("SDMMACInput"); }
        }

        public string SDMMAC
        {
            get { return m_SDMMAC; }
            set { m_SDMMAC = value; Notify("SDMMAC"); }
        }

        public bool? IsSDMMirroringChecked
        {
            get { return m_IsSDMMirroringChecked; }
            set { m_IsSDMMirroringChecked = value; Notify("IsSDMMirroringChecked"); }
        }

        public bool? IsVCUIDMirroringChecked
        {
            get { return m_IsVCUIDMirroringChecked; }
            // Checking or unchecking UID mirroring enables or disables its offset box with it.
            set { m_IsVCUIDMirroringChecked = value; IsVCUIDOffsetEnabled = value; Notify("IsVCUIDMirroringChecked"); }
        }

        public bool? IsSDMReadCounterChecked
        {
            get { return m_IsSDMReadCounterChecked; }
            // The read counter offset box follows the read counter check box in the same way.
            set { m_IsSDMReadCounterChecked = value; IsSDMReadCtrEnabled = value; Notify("IsSDMReadCounterChecked"); }
        }

        public bool? IsASCIIEncodingModeChecked
        {
            get { return m_IsASCIIEncodingModeChecked; }
            set { m_IsASCIIEncodingModeChecked = value; Notify("IsASCIIEncodingModeChecked"); }
        }

        public bool? IsVCUIDOffsetEnabled
        {
            get { return m_IsVCUIDOffsetEnabled; }
            set { m_IsVCUIDOffsetEnabled = value; Notify("IsVCUIDOffsetEnabled"); }
        }

        public bool? IsSDMReadCtrEnabled
        {
            get { return m_IsSDMReadCtrEnabled; }
            set { m_IsSDMReadCtrEnabled = value; Notify("IsSDMReadCtrEnabled"); }
        }

        public bool? IsSDMMACEnabled
        {
            get { return m_IsSDMMACEnabled; }
            set { m_IsSDMMACEnabled = value; Notify("IsSDMMACEnabled"); }
        }

        /// <summary>
        /// The file type and size Get File Settings read (hex).
        /// </summary>
        public string FileType
        {
            get { return m_FileType; }
            set { m_FileType = value; Notify("FileType"); }
        }

        public string FileSize
        {
            get { return m_FileSize; }
            set { m_FileSize = value; Notify("FileSize"); }
        }

        public ICommand Cmd_GetFileSettingsCommand
        {
            get { return m_Cmd_GetFileSettingsCommand ?? (m_Cmd_GetFileSettingsCommand = new RelayCommand(ExecuteGetFileSettings, CanExecuteCommand)); }
        }

        public ICommand Cmd_ChangeFileSettingsCommand
        {
            get { return m_Cmd_ChangeFileSettingsCommand ?? (m_Cmd_ChangeFileSettingsCommand = new RelayCommand(ExecuteChangeFileSettings, CanExecuteCommand)); }
        }

        #endregion

        #region Command Handlers

        private bool CanExecuteCommand(object arg)
        {
            // Get and Change are enabled only while the provider accepts NTAG i2c commands.
            return m_provider.CanExecuteNtagi2cCommand();
        }

        private void ExecuteGetFileSettings(object arg)
        {
            // Queued on the UI dispatcher, so the properties change after the command returns.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                Ntagi2cData inputData = new Ntagi2cData();
                inputData.ArgumentMap.Add("FileID", new List<object>() { SelectedFileID.StringToByte(), typeof(byte) });
                Ntagi2cData result = m_provider.ExecuteNtagi2cCommand(m_getCommand, inputData);
                // A failed command or fewer than seven bytes leaves the page as it was, with no
                // message.
                byte[] settings = (result.Status == 0) ? (byte[])result.ArgumentMap["FileSettings"][0] : null;
                if (settings == null || settings.Length < 7)
                {
                    return;
                }
                // File type, file option, access rights (RW|Change, Read|Write), size LSB first.
                FileType = HexStringConverter.ByteToString2(settings[0]);
                // Bits 0 and 1 of the file option byte: 3 is Fully Enciphered, 1 is Plain + Maced,
                // and 0 or 2 show as Plain.
                SelectedCommType = ((settings[1] & 0x03) == 0x03) ? CommType[2] : ((settings[1] & 0x03) == 0x01) ? CommType[1] : CommType[0];
                // The high nibble is read access and the low nibble is change access; for example,
                // 0xE0 shows RW "E" and Change "0".
                SelectedReadWriteAccess = Nibble(settings[2] >> 4);
                SelectedChangeAccess = Nibble(settings[2]);
                SelectedReadAccess = Nibble(settings[3] >> 4);
                SelectedWriteAccess = Nibble(settings[3]);
                // The three size bytes arrive least significant first and are reversed for
                // display; for example, 80 00 00 shows as "000080".
                FileSize = settings.Skip(4).Take(3).Reverse().ToArray().ByteArrayToString2();
                // Only the SDM bit decides the check box. With it clear, the SDM fields keep their
                // previous values.
                IsSDMMirroringChecked = (settings[1] & FILE_OPTION_SDM) != 0;
                // The SDM part needs at least the options byte and two access bytes, that is,
                // bytes 7 to 9.
                if (IsSDMMirroringChecked == true && settings.Length >= 10)
                {
                    // Only the low nibble of byte 8 is shown; its high nibble is ignored.
                    SelectedSDMCtrRetAccess = Nibble(settings[8]);
                    SelectedSDMMetaReadAccess = Nibble(settings[9] >> 4);
                    // The file read access is set before ShowSDMSettings, because that method
                    // reads it and the meta read access to decide which offsets follow.
                    SelectedSDMFileReadAccess = Nibble(settings[9]);
                    ShowSDMSettings(settings[7], settings.Skip(10).ToArray());
                }
            }));
        }

        private void ExecuteChangeFileSettings(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                // The position of the selected mode in CommType, from 0 to 2, is mapped to option
                // bits below.
                byte commMode = (byte)CommType.IndexOf(SelectedCommType);
                // For example, Fully Enciphered with SDM checked gives 0x03 | 0x40 = 0x43, and
                // Plain without SDM gives 0x00.
                byte fileOption = (byte)(((commMode == 2) ? 0x03 : (commMode == 1) ? 0x01 : 0x00) | (IsSDMMirroringChecked == true ? FILE_OPTION_SDM : 0));
                // Each byte packs two hex digits the same way Get unpacks them; for example, RW
                // "E" with Change "0" gives 0xE0, and Read "E" with Write "E" gives 0xEE.
                byte[] access = new byte[]
                {
                    (byte)((SelectedReadWriteAccess.StringToByte() << 4) | SelectedChangeAccess.StringToByte()),
                    (byte)((SelectedReadAccess.StringToByte() << 4) | SelectedWriteAccess.StringToByte())
                };
                // The high nibble of the first SDM access byte is always F; for example, CtrRet
                // "F" gives 0xFF.
                byte[] sdmAccess = new byte[]
                {
                    (byte)(0xF0 | SelectedSDMCtrRetAccess.StringToByte()),
                    (byte)((SelectedSDMMetaReadAccess.StringToByte() << 4) | SelectedSDMFileReadAccess.StringToByte())
                };
                Ntagi2cData inputData = new Ntagi2cData();
                inputData.ArgumentMap.Add("Option", new List<object>() { COMM_FULL, typeof(byte) });
                inputData.ArgumentMap.Add("FileID", new List<object>() { SelectedFileID.StringToByte(), typeof(byte) });
                inputData.ArgumentMap.Add("FileOption", new List<object>() { fileOption, typeof(byte) });
                inputData.ArgumentMap.Add("AccessBytes", new List<object>() { access, typeof(byte[]) });
                inputData.ArgumentMap.Add("SDMOptions", new List<object>() { SDMOptions(), typeof(byte) });
                inputData.ArgumentMap.Add("SDMAccessBytes", new List<object>() { sdmAccess, typeof(byte[]) });
                // All four offsets are sent whatever the check boxes say; each is the hex text of
                // its box as bytes.
                inputData.ArgumentMap.Add("VCUIDOffset", new List<object>() { VCUIDOffset.StringToByteArray(), typeof(byte[]) });
                inputData.ArgumentMap.Add("SDMReadCtrOffset", new List<object>() { SDMReadCounter.StringToByteArray(), typeof(byte[]) });
                inputData.ArgumentMap.Add("SDMMACInputOffset", new List<object>() { SDMMACInput.StringToByteArray(), typeof(byte[]) });
                inputData.ArgumentMap.Add("SDMMACOffset", new List<object>() { SDMMAC.StringToByteArray(), typeof(byte[]) });
                AddSDMArguments(inputData);
                // The result is not shown; Get File Settings reads back what the card holds.
                m_provider.ExecuteNtagi2cCommand(m_changeCommand, inputData);
            }));
        }

        #endregion

        #region Helpers

        protected static string Nibble(int value)
        {
            // Only the low four bits count, so Nibble(0xE0) gives "0" and Nibble(0xE0 >> 4) gives
            // "E".
            return "0123456789ABCDEF"[value & 0x0F].ToString();
        }

        /// <summary>
        /// The SDM options byte of the page's check boxes.
        /// </summary>
        protected virtual byte SDMOptions()
        {
            // For example, UID, read counter and ASCII all checked gives 0x80 | 0x40 | 0x01 =
            // 0xC1.
            return (byte)((IsVCUIDMirroringChecked == true ? SDM_UID : 0) | (IsSDMReadCounterChecked == true ? SDM_READ_CTR : 0)
                | (IsASCIIEncodingModeChecked == true ? SDM_ASCII : 0));
        }

        /// <summary>
        /// The further arguments the 424 DNA pages send.
        /// </summary>
        protected virtual void AddSDMArguments(Ntagi2cData inputData)
        {
        }

        /// <summary>
        /// The SDM options and the offsets that follow them in the settings, in the card's order:
        /// the UID and read counter offsets when the meta data is mirrored in plain ("E"), the MAC
        /// input and MAC offsets when the file read key is set (not "F").
        /// </summary>
        protected virtual void ShowSDMSettings(byte options, byte[] offsets)
        {
            // The queue is padded, so the up to four Dequeue calls below never run out even on
            // short settings.
            Queue<string> next = Offsets(offsets);
            // These setters also switch the offset boxes on or off.
            IsVCUIDMirroringChecked = (options & SDM_UID) != 0;
            IsSDMReadCounterChecked = (options & SDM_READ_CTR) != 0;
            IsASCIIEncodingModeChecked = (options & SDM_ASCII) != 0;
            // The UID and counter offsets are present only when mirrored with meta read "E". For
            // example, with meta read "E", both mirrored and file read key "2", the four queued
            // offsets are UID, counter, MAC input and MAC, in that order.
            VCUIDOffset = (IsVCUIDMirroringChecked == true && SelectedSDMMetaReadAccess == "E") ? next.Dequeue() : "000000";
            SDMReadCounter = (IsSDMReadCounterChecked == true && SelectedSDMMetaReadAccess == "E") ? next.Dequeue() : "000000";
            // Both MAC offsets are taken together, and only when the file read access is a key
            // rather than "F".
            SDMMACInput = (SelectedSDMFileReadAccess != "F") ? next.Dequeue() : "000000";
            SDMMAC = (SelectedSDMFileReadAccess != "F") ? next.Dequeue() : "000000";
        }

        /// <summary>
        /// The three-byte fields of the settings, as hex; an empty string once they run out.
        /// </summary>
        protected static Queue<string> Offsets(byte[] offsets)
        {
            Queue<string> queue = new Queue<string>();
            // Only whole three-byte groups are taken; for example, seven bytes give two entries,
            // and the last byte is dropped.
            for (int i = 0; i + 3 <= offsets.Length; i += 3)
            {
                queue.Enqueue(offsets.Skip(i).Take(3).ToArray().ByteArrayToString2());
            }
            // Nine empty strings are added after the offsets, more than ShowSDMSettings can ever
            // take in one call.
            for (int i = 0; i < 9; i++)
            {
                queue.Enqueue("");
            }
            return queue;
        }

        #endregion

        /// <summary>
        /// The page keeps no profile data and has no default action, so these overrides do nothing.
        /// </summary>
        public override void Execute()
        {
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }
    }
}
