/*
 * Recomputes the secure dynamic messaging CMAC of a mirrored NDEF message through the provider and
 * compares it with the CMAC the user entered. ExecuteVerifyCMAC turns the UID and counter hex
 * strings and the ASCII MAC input text into provider arguments. It picks the software key or the
 * hardware key number and version by CurrentKeyType and writes the outcome to VerifyResult. The
 * protected constructor, CounterArgument and AddArguments let derived pages change the provider
 * command, the counter's byte order and the argument set. The public constructor uses "Calculate
 * MACSDM". Nothing on the page is saved with the profile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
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
    /// The NTAG 413 DNA "CMAC Verification" page: the UID and SDM read counter mirrored in the
    /// NDEF message (hex, as mirrored), the MAC input (the message text the MAC covers) and the
    /// CMAC read with them. Verify has the SDM file read key (software key store, or a hardware
    /// key number and version) calculate the CMAC and compares it with the one read.
    /// </summary>
    public class NTAG413DNACMACVerificationModel : BaseModel, INTAG413DNACMACVerificationModel
    {
        /// <summary>
        /// Bits of the SDMOption argument: 0x80 when a UID was entered, 0x40 when a read counter
        /// was entered. For example, both entered gives 0xC0 and only the UID gives 0x80.
        /// </summary>
        protected const byte SDM_UID = 0x80;
        protected const byte SDM_READ_CTR = 0x40;

        protected readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        /// <summary>
        /// The command name the provider runs for Verify, fixed at construction.
        /// </summary>
        private readonly string m_providerCommand;
        private RelayCommand m_Cmd_VerifyCMACCommand, m_Cmd_ClearCommand;
        private KeyStoreSwModelContainer m_KeyStoreModel;
        private IKeyStoreSWModel m_SelectedSwKey;
        /// <summary>
        /// Starts at 0, the software key store.
        /// </summary>
        private int m_CurrentKeyType = 0;
        /// <summary>
        /// The hardware key number and version start at the first entries of the shared lists.
        /// </summary>
        private KeyValuePair<string, byte> m_SelectedKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
        private KeyValuePair<string, byte> m_SelectedKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
        /// <summary>
        /// Every text starts empty. Empty UID or counter text means that value is not mirrored and
        /// is left out of the MAC.
        /// </summary>
        private string m_UID = "", m_SDMReadCounter = "", m_CMACInputData = "", m_CMAC = "", m_VerifyResult = "";

        public NTAG413DNACMACVerificationModel(IUnityContainer container)
            : this("CMAC Verification", "Calculate MACSDM", container)
        {
        }

        /// <summary>
        /// The 424 DNA pages verify with their own provider command.
        /// </summary>
        protected NTAG413DNACMACVerificationModel(string commandName, string providerCommand, IUnityContainer container)
            : base(commandName, container)
        {
            m_container = container;
            m_provider = container.Resolve<IProvider>("Ntagi2cProvider");
            m_providerCommand = providerCommand;
        }

        #region Properties

        public string UID
        {
            get { return m_UID; }
            set { m_UID = value; Notify("UID"); }
        }

        /// <summary>
        /// The read counter as mirrored, most significant byte first.
        /// </summary>
        public string SDMReadCounter
        {
            get { return m_SDMReadCounter; }
            set { m_SDMReadCounter = value; Notify("SDMReadCounter"); }
        }

        public string CMACInputData
        {
            get { return m_CMACInputData; }
            set { m_CMACInputData = value; Notify("CMACInputData"); }
        }

        public string CMAC
        {
            get { return m_CMAC; }
            set { m_CMAC = value; Notify("CMAC"); }
        }

        public string VerifyResult
        {
            get { return m_VerifyResult; }
            set { m_VerifyResult = value; Notify("VerifyResult"); }
        }

        /// <summary>
        /// 0: the software key store's selected key; 1: the hardware key number and version.
        /// </summary>
        public int CurrentKeyType
        {
            get { return m_CurrentKeyType; }
            set { m_CurrentKeyType = value; Notify("CurrentKeyType"); }
        }

        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                if (m_KeyStoreModel == null)
                {
                    // Built on first access from the presenter model's key store through its
                    // Clone, then reused for the page's lifetime.
                    m_KeyStoreModel = m_container.Resolve<ModuleNtagi2cPresenterModel>().KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }
                return m_KeyStoreModel;
            }
        }

        public IKeyStoreSWModel SelectedSwKey
        {
            // Each read stores whatever KeyStoreHelpers.GetSelectedKey returns for the current
            // selection and key store. It may be null, which makes Verify fall back to the
            // hardware key.
            get { return m_SelectedSwKey = KeyStoreHelpers.GetSelectedKey(m_SelectedSwKey, null, KeyStoreModel); }
            set { m_SelectedSwKey = value; Notify("SelectedSwKey"); }
        }

        public KeyValuePair<string, byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set { m_SelectedKeyNumber = value; Notify("SelectedKeyNumber"); }
        }

        public KeyValuePair<string, byte> SelectedKeyVersion
        {
            get { return m_SelectedKeyVersion; }
            set { m_SelectedKeyVersion = value; Notify("SelectedKeyVersion"); }
        }

        public ICommand Cmd_VerifyCMACCommand
        {
            get { return m_Cmd_VerifyCMACCommand ?? (m_Cmd_VerifyCMACCommand = new RelayCommand(ExecuteVerifyCMAC, CanExecuteCommand)); }
        }

        public ICommand Cmd_ClearCommand
        {
            // Clear has no card access and is built without the provider check that Verify uses.
            get { return m_Cmd_ClearCommand ?? (m_Cmd_ClearCommand = new RelayCommand(ExecuteClear)); }
        }

        #endregion

        #region Command Handlers

        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteNtagi2cCommand();
        }

        private void ExecuteVerifyCMAC(object arg)
        {
            // Queued on the UI dispatcher, so VerifyResult is set after the command returns.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() =>
            {
                // An empty UID string gives an empty array, which later clears the UID bit and
                // sends a null UID.
                byte[] uid = UID.StringToByteArray();
                byte[] counter = SDMReadCounter.StringToByteArray();
                // The MAC input is the text's ASCII bytes, sent as they are with their length. A
                // null text counts as empty, giving length 0.
                byte[] input = Encoding.ASCII.GetBytes(CMACInputData ?? "");
                // The software key is used only when the software key store is chosen and a key is
                // selected. Otherwise the hardware key number and version are sent, even with
                // CurrentKeyType 0.
                bool useSwKey = CurrentKeyType == 0 && SelectedSwKey != null;
                Ntagi2cData inputData = new Ntagi2cData();
                inputData.ArgumentMap.Add("UseSWKeyStore", new List<object>() { useSwKey, typeof(bool) });
                inputData.ArgumentMap.Add("SDMOption", new List<object>() { (byte)((uid.Length > 0 ? SDM_UID : 0) | (counter.Length > 0 ? SDM_READ_CTR : 0)), typeof(byte) });
                // The key number and version come from the same source as the key. With the
                // software key they are the selected key's own KeyNr and SelectedKeyVersion.
                inputData.ArgumentMap.Add("SDMFileReadKeyNum", new List<object>() { useSwKey ? SelectedSwKey.KeyNr : SelectedKeyNumber.Value, typeof(byte) });
                inputData.ArgumentMap.Add("SDMFileReadKeyVersion", new List<object>() { useSwKey ? SelectedSwKey.SelectedKeyVersion : SelectedKeyVersion.Value, typeof(byte) });
                inputData.ArgumentMap.Add("SWKey", new List<object>() { useSwKey ? SelectedSwKey.SelectedKey.Clone() : null, typeof(byte[]) });
                inputData.ArgumentMap.Add("UID", new List<object>() { uid.Length > 0 ? uid : null, typeof(byte[]) });
                // The counter passes through CounterArgument, so a derived page can reorder its
                // bytes; the 413 DNA page sends it most significant byte first.
                inputData.ArgumentMap.Add("SDMReadCtr", new List<object>() { counter.Length > 0 ? CounterArgument(counter) : null, typeof(byte[]) });
                inputData.ArgumentMap.Add("CMACInputData", new List<object>() { input, typeof(byte[]) });
                inputData.ArgumentMap.Add("CMACInputDataLength", new List<object>() { (ushort)input.Length, typeof(ushort) });
                // Derived pages add their arguments last, after all the common ones.
                AddArguments(inputData);
                Ntagi2cData result = m_provider.ExecuteNtagi2cCommand(m_providerCommand, inputData);
                // A non-zero status reports a failure and leaves the CMAC comparison out.
                if (result.Status != 0)
                {
                    VerifyResult = "CMAC calculation failed";
                    return;
                }
                string calculated = ((byte[])result.ArgumentMap["Data"][0]).ByteArrayToString2();
                // The comparison ignores case, so "a1b2" matches "A1B2", but both sides must be in
                // the same hex formatting to match.
                VerifyResult = string.Equals(calculated, CMAC, StringComparison.OrdinalIgnoreCase)
                    ? "CMAC verified" : "CMAC mismatch: calculated " + calculated;
            }));
        }

        private void ExecuteClear(object arg)
        {
            // Only the page's texts are cleared; the key choice stays as it was.
            UID = "";
            SDMReadCounter = "";
            CMACInputData = "";
            CMAC = "";
            VerifyResult = "";
        }

        #endregion

        /// <summary>
        /// The counter as the provider command takes it: the 413 DNA command turns it into the
        /// card's order (least significant byte first) itself.
        /// </summary>
        protected virtual byte[] CounterArgument(byte[] mostSignificantFirst)
        {
            // No reordering here: the 413 DNA provider command reorders the counter itself.
            return mostSignificantFirst;
        }

        /// <summary>
        /// The further arguments the 424 DNA pages send.
        /// </summary>
        protected virtual void AddArguments(Ntagi2cData inputData)
        {
        }

        /// <summary>
        /// The page has no default action and keeps no profile data, so these three overrides do
        /// nothing.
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
