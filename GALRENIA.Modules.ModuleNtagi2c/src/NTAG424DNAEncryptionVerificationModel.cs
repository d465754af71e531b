/*
 * Decrypts SDM data copied from an NTAG 424 DNA card with a key from a software key store, in one
 * of two modes chosen by a checkbox. The decrypt command queues a provider call on the dispatcher.
 * That call carries the key, the encrypted hex and whatever UID and counter are entered, plus an
 * option byte saying which of those are present. The result is shown as hex, and for PICC data the
 * decrypted tag byte is parsed so the UID and counter fields are filled in from it. The key store
 * is cloned lazily from the presenter model, and Clear empties the text fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// The NTAG 424 DNA "Encryption Verification" pages: the encrypted PICC data (the UID and read
    /// counter, read with the SDM meta read key) or the encrypted file data mirrored in the NDEF
    /// message, decrypted with the software key store's selected key. Decrypted PICC data also
    /// fills in the UID and counter it holds; file data needs them to be decrypted.
    /// </summary>
    public class NTAG424DNAEncryptionVerificationModel : BaseModel, INTAG424DNAEncryptionVerificationModel
    {
        // The PICC data tag: UID mirrored, read counter mirrored, UID length in the low bits.
        private const byte PICC_UID = 0x80;
        private const byte PICC_READ_CTR = 0x40;
        /// <summary>
        /// Every decrypt request uses this mode; the page offers no other mode choice.
        /// </summary>
        private const ushort AUTH_MODE_EV2 = 0;

        private readonly IProvider m_provider;
        /// <summary>
        /// Kept so the presenter model can be resolved later, when KeyStoreModel is first read.
        /// </summary>
        private readonly IUnityContainer m_container;
        private RelayCommand m_Cmd_DecryptCommand, m_Cmd_ClearCommand;
        private KeyStoreSwModelContainer m_KeyStoreModel;
        private IKeyStoreSWModel m_SelectedSwKey;
        /// <summary>
        /// Only IsENCFileDataChecked decides the mode: anything but true, including null, means
        /// PICC data.
        /// </summary>
        private bool? m_IsPICCDataChecked = true, m_IsENCFileDataChecked = false;
        private string m_UID = "", m_SDMReadCounter = "", m_EncryptedData = "", m_DecryptedData = "";

        public NTAG424DNAEncryptionVerificationModel(IUnityContainer container)
            : base("Encryption Verification ", container)
        {
            m_container = container;
            m_provider = container.Resolve<IProvider>("Ntagi2cProvider");
        }

        #region Properties

        public bool? IsPICCDataChecked
        {
            get { return m_IsPICCDataChecked; }
            set { m_IsPICCDataChecked = value; Notify("IsPICCDataChecked"); }
        }

        public bool? IsENCFileDataChecked
        {
            get { return m_IsENCFileDataChecked; }
            set { m_IsENCFileDataChecked = value; Notify("IsENCFileDataChecked"); }
        }

        public string UID
        {
            get { return m_UID; }
            set { m_UID = value; Notify("UID"); }
        }

        /// <summary>
        /// The read counter, most significant byte first.
        /// </summary>
        public string SDMReadCounter
        {
            get { return m_SDMReadCounter; }
            set { m_SDMReadCounter = value; Notify("SDMReadCounter"); }
        }

        public string EncryptedData
        {
            get { return m_EncryptedData; }
            set { m_EncryptedData = value; Notify("EncryptedData"); }
        }

        public string DecryptedData
        {
            get { return m_DecryptedData; }
            set { m_DecryptedData = value; Notify("DecryptedData"); }
        }

        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                if (m_KeyStoreModel == null)
                {
                    // Resolved and cloned only on the first read, then reused for as long as this
                    // page exists.
                    m_KeyStoreModel = m_container.Resolve<ModuleNtagi2cPresenterModel>().KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }
                return m_KeyStoreModel;
            }
        }

        public IKeyStoreSWModel SelectedSwKey
        {
            // Each read passes the current selection and the key store to GetSelectedKey and keeps
            // what it returns, without raising a notification.
            get { return m_SelectedSwKey = KeyStoreHelpers.GetSelectedKey(m_SelectedSwKey, null, KeyStoreModel); }
            set { m_SelectedSwKey = value; Notify("SelectedSwKey"); }
        }

        public ICommand Cmd_DecryptCommand
        {
            get { return m_Cmd_DecryptCommand ?? (m_Cmd_DecryptCommand = new RelayCommand(ExecuteDecrypt, CanExecuteCommand)); }
        }

        public ICommand Cmd_ClearCommand
        {
            get { return m_Cmd_ClearCommand ?? (m_Cmd_ClearCommand = new RelayCommand(ExecuteClear)); }
        }

        #endregion

        #region Command Handlers

        private bool CanExecuteCommand(object arg)
        {
            // Reading SelectedSwKey here also runs GetSelectedKey, so the check uses its latest
            // answer.
            return SelectedSwKey != null && m_provider.CanExecuteNtagi2cCommand();
        }

        private void ExecuteDecrypt(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                bool piccData = IsENCFileDataChecked != true;
                byte[] uid = UID.StringToByteArray();
                // The field holds the counter most significant byte first, so it is reversed to
                // the card's order: 000005 gives bytes 05 00 00.
                byte[] counter = SDMReadCounter.StringToByteArray().Reverse().ToArray();
                Ntagi2cData inputData = new Ntagi2cData();
                inputData.ArgumentMap.Add("AuthMode", new List<object>() { AUTH_MODE_EV2, typeof(ushort) });
                inputData.ArgumentMap.Add("UseSWKeyStore", new List<object>() { true, typeof(bool) });
                inputData.ArgumentMap.Add("DecryptionKeyNum", new List<object>() { SelectedSwKey.KeyNr, typeof(byte) });
                inputData.ArgumentMap.Add("DecryptionKeyVersion", new List<object>() { SelectedSwKey.SelectedKeyVersion, typeof(byte) });
                inputData.ArgumentMap.Add("SWKey", new List<object>() { SelectedSwKey.SelectedKey.Clone(), typeof(byte[]) });
                inputData.ArgumentMap.Add("EncryptedFileOrPICCData", new List<object>() { EncryptedData.StringToByteArray(), typeof(byte[]) });
                // Flags only the fields that were entered: both give 0x80 | 0x40 = 0xC0, only a
                // UID gives 0x80, and neither gives 0.
                inputData.ArgumentMap.Add("SDMOption", new List<object>() { (byte)((uid.Length > 0 ? PICC_UID : 0) | (counter.Length > 0 ? PICC_READ_CTR : 0)), typeof(byte) });
                inputData.ArgumentMap.Add("UID", new List<object>() { uid, typeof(byte[]) });
                // An empty counter is sent as null rather than as an empty array.
                inputData.ArgumentMap.Add("SDMReadCtr", new List<object>() { counter.Length > 0 ? counter : null, typeof(byte[]) });
                Ntagi2cData result = m_provider.ExecuteNtagi2cCommand(piccData ? "NTAG424DNA Decrypt SDM PICC Data" : "NTAG424DNA Decrypt SDM ENC Data", inputData);
                byte[] plain = (result.Status == 0) ? (byte[])result.ArgumentMap["Data"][0] : null;
                // Any non-zero status leaves plain null, which shows the failure text instead of
                // hex.
                DecryptedData = (plain != null) ? plain.ByteArrayToString2() : "Decryption failed";
                // The length check needs the tag byte plus the UID length taken from its low four
                // bits; for tag 0xC7 that is 1 + 7 = 8 bytes.
                if (piccData && plain != null && plain.Length >= 1 + (plain[0] & 0x0F))
                {
                    // Tag, UID, then the counter least significant byte first.
                    int uidLength = plain[0] & 0x0F;
                    if ((plain[0] & PICC_UID) != 0)
                    {
                        UID = plain.Skip(1).Take(uidLength).ToArray().ByteArrayToString2();
                    }
                    // The counter needs 3 more bytes after the UID, so tag 0xC7 needs at least 1 +
                    // 7 + 3 = 11 bytes.
                    if ((plain[0] & PICC_READ_CTR) != 0 && plain.Length >= 4 + uidLength)
                    {
                        // Reversed back to most significant byte first, the order the field is
                        // read in, so a later file-data decrypt can reuse the value.
                        SDMReadCounter = plain.Skip(1 + uidLength).Take(3).Reverse().ToArray().ByteArrayToString2();
                    }
                }
            }));
        }

        private void ExecuteClear(object arg)
        {
            // Only the four text fields are reset; the mode checkboxes and the selected key stay
            // as they were.
            UID = "";
            SDMReadCounter = "";
            EncryptedData = "";
            DecryptedData = "";
        }

        #endregion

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
