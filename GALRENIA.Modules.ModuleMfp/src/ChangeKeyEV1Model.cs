/*
 * Builds and sends a change-key request for a card block from settings held as bindable
 * properties. The constructor fills the block list with hex numbers 4000 to 404F plus 9000 to 9004
 * and offers two default diversification inputs. KeyStoreModel lazily clones the presenter's key
 * store and watches the original, so a change there replaces the clone and raises KeyStoreChanged.
 * Serialize and Deserialize write and read seven values in one fixed order, and the key read back
 * is held aside for SelectedKey to resolve against the current store. Cmd_ChangeKey, when the
 * provider allows it, packs the settings into a named argument map and passes it to the provider
 * on the dispatcher.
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
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Resources;

using Microsoft.Practices.Unity;

using HexStringConverter = GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter;

namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// Defines the ChangeKeyEV1Model class.
    /// </summary>
    public class ChangeKeyEV1Model : BaseModel, IChangeKeyEV1Model
    {
        #region Globals

        /// <summary>
        /// Resolved by the name "Mfp Provider"; it both gates the command through CanExecuteCommand
        /// and runs it.
        /// </summary>
        private readonly IProvider m_provider;
        /// <summary>
        /// Kept so that KeyStoreModel and KeyStoreItemChanged can resolve the presenter model again
        /// on each call.
        /// </summary>
        private readonly IUnityContainer m_container;

        private List<string> m_MifareBlockList;
        private string m_SelectedMifareBlock;
        /// <summary>
        /// These nullable flags start as false, and the command reads them with GetValueOrDefault,
        /// so a null value counts as false.
        /// </summary>
        private bool? m_DiversifyAuthentication = false;
        private bool? m_MAConResponse = false;
        private bool? m_Encryption = false;

        private KeyStoreSwModelContainer m_KeyStoreModel;
        private IKeyStoreSWModel m_SelectedKey;

        private ObservableCollection<string> m_DivInputList;
        private string m_SelectedDivInput;

        /// <summary>
        /// Set only by Deserialize and only passed to KeyStoreHelpers.GetSelectedKey, so a loaded
        /// key takes effect on the next read of SelectedKey.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKey;

        /// <summary>
        /// Created on the first read of KeyStoreModel, so no store change is relayed before that
        /// read.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;

        #endregion

        #region Public events

        /// <summary>
        /// Raises an event if the KeyStore changd.
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add
            {
                // The lock keeps concurrent add and remove calls from losing each other's changes
                // to the delegate field.
                lock (m_eventLock)
                {
                    m_KeyStoreChanged += value;
                }
            }
            remove
            {
                lock (m_eventLock)
                {
                    m_KeyStoreChanged -= value;
                }
            }
        }

        #endregion

        #region Private events

        private readonly object m_eventLock = new object();
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the ChangeKeyEV1Model class.
        /// </summary>
        /// <param name="container"></param>
        public ChangeKeyEV1Model(IUnityContainer container)
            : base("Change Key", container)
        {
            m_container = container;
            m_provider = container.Resolve<IProvider>("Mfp Provider");

            m_MifareBlockList = new List<string>();
            // Loops from 0x4000 to 0x404F inclusive, giving 80 entries as four upper-case hex
            // digits; for example, 16385 becomes "4001".
            for (int i = 0x4000; i <= 0x404F; i++)
            {
                m_MifareBlockList.Add(string.Format("{0:X4}", (ushort)(i)));
            }

            // Five fixed entries follow the range, so the list holds 85 items.
            m_MifareBlockList.Add("9000");
            m_MifareBlockList.Add("9001");
            m_MifareBlockList.Add("9002");
            m_MifareBlockList.Add("9003");
            m_MifareBlockList.Add("9004");
            // The first entry, "4000", is the default block.
            m_SelectedMifareBlock = m_MifareBlockList.First();

            // Insert a default DivInput.
            m_DivInputList = new ObservableCollection<string>()
            {
                "00000000000000000000000000000000",
                "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF"
            };
            // Each default input is 32 hex characters, which StringToByteArray turns into 16 bytes
            // when the command runs.
            m_SelectedDivInput = m_DivInputList.First();
        }
        #endregion

        #region Properties
        public List<string> MifareBlockList
        {
            get { return m_MifareBlockList; }
            set
            {
                // Replacing the list leaves SelectedMifareBlock unchanged, even if the new list
                // does not contain it.
                m_MifareBlockList = value;
                Notify("MifareBlockList");
            }
        }

        public string SelectedMifareBlock
        {
            get { return m_SelectedMifareBlock; }
            set
            {
                m_SelectedMifareBlock = value;
                Notify("SelectedMifareBlock");
            }
        }

        /// <summary>
        /// Get / Set the value for the diversify authentication.
        /// </summary>
        public bool? DiversifyAuthentication
        {
            get { return m_DiversifyAuthentication; }
            set
            {
                m_DiversifyAuthentication = value;
                Notify("DiversifyAuthentication");
            }
        }

        /// <summary>
        /// Get / Set the value for the MAC on response.
        /// </summary>
        public bool? MAConResponse
        {
            get { return m_MAConResponse; }
            set
            {
                m_MAConResponse = value;
                Notify("MAConResponse");
            }
        }

        /// <summary>
        /// Get / Set the value for the encryption.
        /// </summary>
        public bool? Encryption
        {
            get { return m_Encryption; }
            set
            {
                m_Encryption = value;
                Notify("Encryption");
            }
        }

        /// <summary>
        /// Get / Set the value for the diversify input.
        /// </summary>
        public ObservableCollection<string> DivInputList
        {
            get { return m_DivInputList; }
            set
            {
                m_DivInputList = value;
                Notify("DivInputList");
            }
        }

        /// <summary>
        /// Get / Set the value for the selected diversify input.
        /// </summary>
        public string SelectedDivInput
        {
            get { return m_SelectedDivInput; }
            set
            {
                m_SelectedDivInput = value;
                Notify("SelectedDivInput");
            }
        }

        /// <summary>
        /// Get / Set the value for the KeyStore model.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // The presenter model is resolved on every read, even when the clone and observer
                // already exist.
                var presenterModel = m_container.Resolve<ModuleMfpPresenterModel>();

                // This model works on its own clone rather than on the presenter's instance, and
                // builds it only once until the setter or KeyStoreItemChanged replaces it.
                if (m_KeyStoreModel == null)
                {
                    m_KeyStoreModel = presenterModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                if (m_observer == null)
                {
                    // The observer watches the presenter's original store, not the clone, so edits
                    // made there reach this model through KeyStoreItemChanged.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(presenterModel.KeyStoreSwModel)
                              .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }
                return m_KeyStoreModel;
            }
            set
            {
                // This setter raises no notification, unlike the other setters.
                m_KeyStoreModel = value;
            }
        }

        /// <summary>
        /// Get / Set the value for the selected key.
        /// </summary>
        public IKeyStoreSWModel SelectedKey
        {
            get
            {
                // Each read recomputes the key from the current selection, any deserialized key
                // and the store; reading it also runs the KeyStoreModel getter and so sets up the
                // observer.
                m_SelectedKey = KeyStoreHelpers.GetSelectedKey(m_SelectedKey,
                                                               m_DeserializedSelectedKey,
                                                               KeyStoreModel);
                return m_SelectedKey;
            }
            set
            {
                m_SelectedKey = value;
                Notify("SelectedKey");
            }
        }

        #endregion

        #region Command properties
        /// <summary>
        /// Implements the Cmd_ChangeKey.
        /// </summary>
        private RelayCommand m_Cmd_ChangeKey;
        public ICommand Cmd_ChangeKey
        {
            // The command is created once on first access; its enabled state comes from the
            // provider.
            get { return m_Cmd_ChangeKey ?? (m_Cmd_ChangeKey = new RelayCommand(ExecuteCmd_ChangeKeyCommand, CanExecuteCommand)); }
        }
        #endregion

        /// <summary>
        /// Does nothing here; the work is done only through Cmd_ChangeKey.
        /// </summary>
        public override void Execute() { }

        /// <summary>
        /// The write order must match the read order in Deserialize. The key written is the one
        /// SelectedKey resolves at that moment.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, SelectedMifareBlock);
                formatter.Serialize(stream, DivInputList);
                formatter.Serialize(stream, SelectedDivInput);
                formatter.Serialize(stream, DiversifyAuthentication);
                formatter.Serialize(stream, MAConResponse);
                formatter.Serialize(stream, Encryption);
                formatter.Serialize(stream, SelectedKey);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                // Each value goes through its property setter and so raises its change
                // notification.
                SelectedMifareBlock = (string)formatter.Deserialize(stream);
                DivInputList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInput = (string)formatter.Deserialize(stream);
                DiversifyAuthentication = (bool?)formatter.Deserialize(stream);
                MAConResponse = (bool?)formatter.Deserialize(stream);
                Encryption = (bool?)formatter.Deserialize(stream);
                // The key goes into a field rather than through the SelectedKey setter, so it
                // raises no notification and is resolved on the next read.
                m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region Private Functions

        /// <summary>
        /// Check if a command could be executed.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>True or false</returns>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteMfpPCSCCommand();
        }

        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            var presenterModel = m_container.Resolve<ModuleMfpPresenterModel>();
            // The container argument is ignored; a fresh clone of the presenter's store is taken
            // instead, and it is assigned through the setter, which does not notify.
            KeyStoreModel = presenterModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

            // Raise changed event.
            EventHandler<KeyStoreChangedEventArgs> handler = m_KeyStoreChanged;
            // Copying the delegate to a local first means a concurrent removal cannot empty it
            // between the null check and the call.
            if (handler != null)
            {
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        /// <summary>
        /// Executes the change key command.
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteCmd_ChangeKeyCommand(object arg)
        {
            // The work is queued asynchronously, so this method returns before the provider is
            // called.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                #region Fill data

                // The settings byte computed below uses bit 0 (value 1) for MAC on response and
                // bit 4 (value 16) for encryption; with both true it is 0x11, and with both false
                // or null it is 0.
                var data = new ActionService.MfpData();
                
                // Get SystemKey settings
                byte SystemKeyByte = (byte)((MAConResponse.GetValueOrDefault() ? (byte)1 : (byte)0) |
                                            (Encryption.GetValueOrDefault() ? (byte)16 : (byte)0));
                // Each of these reads goes through the SelectedKey getter and so resolves the key
                // again.
                byte KeyNo = SelectedKey.KeyNr;
                byte KeyVersion = SelectedKey.SelectedKeyVersion;
                string KeyType = SelectedKey.KeyType;
                // Array.Clone gives a new byte array, so later changes to the stored key do not
                // alter the value in the map.
                var SWKey = SelectedKey.SelectedKey.Clone() as byte[];

                // Each map entry is a two-item list that pairs the value with its type.
                data.ArgumentMap.Add("ChangeKeyMaced", new List<object>() { SystemKeyByte, typeof(byte) });
                // The block text is converted from hex to a ushort; for example, "4001" gives
                // 0x4001.
                data.ArgumentMap.Add("BlockNo", new List<object>() { HexStringConverter.StringToUShort(SelectedMifareBlock, MaskType.VALUE), typeof(ushort) });
                data.ArgumentMap.Add("KeyNo", new List<object>() { KeyNo, typeof(byte) });
                data.ArgumentMap.Add("KeyVersion", new List<object>() { KeyVersion, typeof(byte) });
                data.ArgumentMap.Add("KeyType", new List<object>() { KeyType, typeof(string) });
                data.ArgumentMap.Add("SWKey", new List<object>() { SWKey, typeof(byte[]) });
                // The selected diversification input is converted from hex text to bytes; 32
                // characters give 16 bytes.
                data.ArgumentMap.Add("DivInput", new List<object>() { HexStringConverter.StringToByteArray(SelectedDivInput, MaskType.VALUE), typeof(byte[]) });

                #endregion

                // Call the Change Key command in the ActionService.
                m_provider.ExecuteMfpCommand("Change Key", data);
            }));
        }
        #endregion
    }
}
