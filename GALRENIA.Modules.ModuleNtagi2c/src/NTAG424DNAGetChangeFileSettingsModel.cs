/*
 * Extends the 413 DNA file settings page with the 424 DNA's SDM parts. SDMOptions ORs three more
 * option bits into the base byte, and AddSDMArguments adds five more offsets to the command's
 * arguments. ShowSDMSettings goes the other way: it sets the check boxes from an option byte read
 * from the card and takes the offsets from a queue in the card's order. Offsets are hex text and
 * fall back to "000000" where none applies.
 */
using System.Collections.Generic;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The NTAG 424 DNA "Get/Change File Settings" pages: the 413 DNA page's settings and the
    /// 424 DNA's further SDM parts: the encrypted PICC data (meta data read with a key), the read
    /// counter limit, the encrypted part of the file data and, on the TagTamper, the tamper status.
    /// </summary>
    public class NTAG424DNAGetChangeFileSettingsModel : NTAG413DNAGetChangeFileSettingsModel, INTAG424DNAGetChangeFileSettingsModel
    {
        /// <summary>
        /// Bits this page adds to the SDM options byte; the UID, read counter and ASCII bits used
        /// below come from the base class.
        /// </summary>
        private const byte SDM_READ_CTR_LIMIT = 0x20;
        private const byte SDM_ENC_FILE_DATA = 0x10;
        private const byte SDM_TT_STATUS = 0x08;

        /// <summary>
        /// Each defaults to three zero bytes as hex text, the same value ShowSDMSettings stores for
        /// an offset the card did not send.
        /// </summary>
        private string m_PICCDataOffset = "000000", m_SDMENC = "000000", m_SDMENCLEN = "000000";
        private string m_SDMReadCounterLimit = "000000", m_SDMTTStatus = "000000";
        private bool? m_IsSDMReadCounterLimitChecked = false, m_IsSDMENCFileDataChecked = false, m_IsSDMTTStatusChecked = false;
        private bool? m_IsSDMReadCtrLtEnabled = false, m_IsSDMENCEnabled = false, m_IsPICCDataOffsetEnabled = false;

        public NTAG424DNAGetChangeFileSettingsModel(IUnityContainer container)
            : base("Get/Change File Settings", "NTAG424DNA Get File Settings", "NTAG424DNA Change File Settings", container)
        {
        }

        #region Properties

        public string PICCDataOffset
        {
            get { return m_PICCDataOffset; }
            set { m_PICCDataOffset = value; Notify("PICCDataOffset"); }
        }

        public string SDMENC
        {
            get { return m_SDMENC; }
            set { m_SDMENC = value; Notify("SDMENC"); }
        }

        public string SDMENCLEN
        {
            get { return m_SDMENCLEN; }
            set { m_SDMENCLEN = value; Notify("SDMENCLEN"); }
        }

        public string SDMReadCounterLimit
        {
            get { return m_SDMReadCounterLimit; }
            set { m_SDMReadCounterLimit = value; Notify("SDMReadCounterLimit"); }
        }

        /// <summary>
        /// The offset of the mirrored tamper status (TagTamper only).
        /// </summary>
        public string SDMTTStatus
        {
            get { return m_SDMTTStatus; }
            set { m_SDMTTStatus = value; Notify("SDMTTStatus"); }
        }

        public bool? IsSDMReadCounterLimitChecked
        {
            get { return m_IsSDMReadCounterLimitChecked; }
            // Checking the box also enables the limit's input, including when ShowSDMSettings sets
            // the box.
            set { m_IsSDMReadCounterLimitChecked = value; IsSDMReadCtrLtEnabled = value; Notify("IsSDMReadCounterLimitChecked"); }
        }

        public bool? IsSDMENCFileDataChecked
        {
            get { return m_IsSDMENCFileDataChecked; }
            // The encrypted file data box likewise drives IsSDMENCEnabled.
            set { m_IsSDMENCFileDataChecked = value; IsSDMENCEnabled = value; Notify("IsSDMENCFileDataChecked"); }
        }

        public bool? IsSDMTTStatusChecked
        {
            get { return m_IsSDMTTStatusChecked; }
            set { m_IsSDMTTStatusChecked = value; Notify("IsSDMTTStatusChecked"); }
        }

        public bool? IsSDMReadCtrLtEnabled
        {
            get { return m_IsSDMReadCtrLtEnabled; }
            set { m_IsSDMReadCtrLtEnabled = value; Notify("IsSDMReadCtrLtEnabled"); }
        }

        public bool? IsSDMENCEnabled
        {
            get { return m_IsSDMENCEnabled; }
            set { m_IsSDMENCEnabled = value; Notify("IsSDMENCEnabled"); }
        }

        public bool? IsPICCDataOffsetEnabled
        {
            get { return m_IsPICCDataOffsetEnabled; }
            set { m_IsPICCDataOffsetEnabled = value; Notify("IsPICCDataOffsetEnabled"); }
        }

        #endregion

        protected override byte SDMOptions()
        {
            // With the limit and encrypted data boxes checked and the tamper box clear, 0x30 is
            // added to the base byte; a null box counts as unchecked.
            return (byte)(base.SDMOptions() | (IsSDMReadCounterLimitChecked == true ? SDM_READ_CTR_LIMIT : 0)
                | (IsSDMENCFileDataChecked == true ? SDM_ENC_FILE_DATA : 0) | (IsSDMTTStatusChecked == true ? SDM_TT_STATUS : 0));
        }

        protected override void AddSDMArguments(Ntagi2cData inputData)
        {
            // All five go out whatever the option bits, each as its bytes followed by their type,
            // so an unused offset sends the field's text, "000000" by default.
            inputData.ArgumentMap.Add("EncryptedPICCDataOffset", new List<object>() { PICCDataOffset.StringToByteArray(), typeof(byte[]) });
            inputData.ArgumentMap.Add("SDMReadCtrLimit", new List<object>() { SDMReadCounterLimit.StringToByteArray(), typeof(byte[]) });
            inputData.ArgumentMap.Add("SDMENCOffset", new List<object>() { SDMENC.StringToByteArray(), typeof(byte[]) });
            inputData.ArgumentMap.Add("SDMENCLength", new List<object>() { SDMENCLEN.StringToByteArray(), typeof(byte[]) });
            inputData.ArgumentMap.Add("PermStatusOffset", new List<object>() { SDMTTStatus.StringToByteArray(), typeof(byte[]) });
        }

        /// <summary>
        /// The offsets in the card's order: UID and read counter (meta data in plain), PICC data
        /// (meta data read with a key), tamper status, MAC input, encrypted data and its length,
        /// MAC (file read key set) and the read counter limit.
        /// </summary>
        protected override void ShowSDMSettings(byte options, byte[] offsets)
        {
            Queue<string> next = Offsets(offsets);
            // A meta access of E means plain UID and counter offsets, F means no meta data, and
            // any other value names a key, which gives one encrypted PICC data offset instead. A
            // file access of F means no MAC, so there are no MAC input, encrypted data or MAC
            // offsets.
            bool plainMeta = SelectedSDMMetaReadAccess == "E", keyMeta = SelectedSDMMetaReadAccess != "E" && SelectedSDMMetaReadAccess != "F";
            bool mac = SelectedSDMFileReadAccess != "F";
            IsVCUIDMirroringChecked = (options & SDM_UID) != 0;
            IsSDMReadCounterChecked = (options & SDM_READ_CTR) != 0;
            IsSDMReadCounterLimitChecked = (options & SDM_READ_CTR_LIMIT) != 0;
            IsSDMENCFileDataChecked = (options & SDM_ENC_FILE_DATA) != 0;
            IsSDMTTStatusChecked = (options & SDM_TT_STATUS) != 0;
            IsASCIIEncodingModeChecked = (options & SDM_ASCII) != 0;
            IsPICCDataOffsetEnabled = keyMeta;
            // The dequeues must follow the card's order, or values land in the wrong fields, and a
            // set flag with no offset left makes Dequeue throw. Example: meta access E, UID and
            // read counter bits set, file access F, other bits clear: the first two offsets fill
            // VCUIDOffset and SDMReadCounter, and every other field becomes 000000.
            VCUIDOffset = (IsVCUIDMirroringChecked == true && plainMeta) ? next.Dequeue() : "000000";
            SDMReadCounter = (IsSDMReadCounterChecked == true && plainMeta) ? next.Dequeue() : "000000";
            PICCDataOffset = keyMeta ? next.Dequeue() : "000000";
            SDMTTStatus = (IsSDMTTStatusChecked == true) ? next.Dequeue() : "000000";
            SDMMACInput = mac ? next.Dequeue() : "000000";
            // The encrypted data offset and length need both a MAC and the encrypted file data
            // bit.
            SDMENC = (mac && IsSDMENCFileDataChecked == true) ? next.Dequeue() : "000000";
            SDMENCLEN = (mac && IsSDMENCFileDataChecked == true) ? next.Dequeue() : "000000";
            SDMMAC = mac ? next.Dequeue() : "000000";
            SDMReadCounterLimit = (IsSDMReadCounterLimitChecked == true) ? next.Dequeue() : "000000";
        }
    }
}
