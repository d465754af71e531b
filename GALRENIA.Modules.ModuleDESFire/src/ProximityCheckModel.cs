/*
 * Backs the EV2 proximity check page. It holds combo-box lists and flags for the iteration count
 * and the random challenge, plus a key chosen from a private copy of the shared software key
 * store, and a command sends them all to the provider as EV2VcaProximityCheck. An observer on the
 * presenter's KeyStoreSwModel keeps the copy in step by replacing it and raising KeyStoreChanged.
 * The check runs through the dispatcher queue, and its one output, the challenge the card used,
 * goes into UsedRndRC. Execute, Serialize and Deserialize do nothing, so Cmd_DESPC is the only way
 * the check runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Unity;
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// The EV2 "Proximity Check Commands" page: the proximity check of the virtual card
    /// architecture with the proximity check key of the software key store, a chosen or generated
    /// random challenge and the number of check iterations.
    /// </summary>
    public class ProximityCheckModel : BaseModel, IProximityCheckModel
    {
        private readonly IUnityContainer m_container;
        private readonly IProvider m_provider;
        private ObservableCollection<string> m_IIDContainer;
        private string m_SelectedIID;
        private ObservableCollection<string> m_IterationsPCConatainer;
        private string m_SelectedIterationsPC;
        private ObservableCollection<string> m_RndCContainer;
        private string m_SelectedRndC;
        private bool? m_UseRndQ = false;
        /// <summary>
        /// With these defaults the command sends GenerateRndC as 1 and Option as 0.
        /// </summary>
        private bool? m_GenerateRndC = true;
        private string m_UsedRndRC = "";
        private RelayCommand m_Cmd_DESPC;
        /// <summary>
        /// Null until KeyStoreModel is first read; after that it is a clone of the presenter's key
        /// store.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;
        /// <summary>
        /// Created once, on the first KeyStoreModel read. It watches the shared store, not the
        /// clone.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        private IKeyStoreSWModel m_SelectedKey;
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;

        public ProximityCheckModel(IUnityContainer container)
            : base("Proximity Check Commands", container)
        {
            m_container = container;
            // Resolved under the registration name "Provider"; this provider both enables the
            // command and runs it.
            m_provider = m_container.Resolve<IProvider>("Provider");
            // Each list starts with its first entry selected.
            m_IIDContainer = new ObservableCollection<string>(new string[] { "00" });
            m_SelectedIID = m_IIDContainer[0];
            // One to eight check steps, as the card's proximity check allows.
            m_IterationsPCConatainer = new ObservableCollection<string>(new string[] { "01", "02", "04", "08" });
            m_SelectedIterationsPC = m_IterationsPCConatainer[0];
            // The default challenge, which parses from hex to eight bytes.
            m_RndCContainer = new ObservableCollection<string>(new string[] { "0001020304050607" });
            m_SelectedRndC = m_RndCContainer[0];
        }

        public ObservableCollection<string> IIDContainer
        {
            get { return m_IIDContainer; }
            set { m_IIDContainer = value; Notify("IIDContainer"); }
        }

        public string SelectedIID
        {
            get { return m_SelectedIID; }
            set { m_SelectedIID = value; Notify("SelectedIID"); }
        }

        public ObservableCollection<string> IterationsPCConatainer
        {
            get { return m_IterationsPCConatainer; }
            set { m_IterationsPCConatainer = value; Notify("IterationsPCConatainer"); }
        }

        public string SelectedIterationsPC
        {
            get { return m_SelectedIterationsPC; }
            set { m_SelectedIterationsPC = value; Notify("SelectedIterationsPC"); }
        }

        public ObservableCollection<string> RndCContainer
        {
            get { return m_RndCContainer; }
            set { m_RndCContainer = value; Notify("RndCContainer"); }
        }

        public string SelectedRndC
        {
            get { return m_SelectedRndC; }
            set { m_SelectedRndC = value; Notify("SelectedRndC"); }
        }

        public bool? UseRndQ
        {
            get { return m_UseRndQ; }
            set { m_UseRndQ = value; Notify("UseRndQ"); }
        }

        public bool? GenerateRndC
        {
            get { return m_GenerateRndC; }
            set { m_GenerateRndC = value; Notify("GenerateRndC"); }
        }

        /// <summary>
        /// The random challenge the check used, as the card's answer returns it.
        /// </summary>
        public string UsedRndRC
        {
            get { return m_UsedRndRC; }
            set { m_UsedRndRC = value; Notify("UsedRndRC"); }
        }

        public ICommand Cmd_DESPC
        {
            // Built on first read; it is enabled only while the provider reports that an EV2
            // command can run.
            get { return m_Cmd_DESPC ?? (m_Cmd_DESPC = new RelayCommand(ExecuteProximityCheck, CanExecuteCommand)); }
        }

        #region KeyStore

        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // Resolved on every read, but the presenter is only used the first time, to clone
                // its store and attach the observer.
                var presenterModel = m_container.Resolve<ModuleDESFirePresenterModel>();
                if (m_KeyStoreModel == null)
                {
                    // A clone, so a selection here leaves the shared key store as it is.
                    m_KeyStoreModel = presenterModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }
                if (m_observer == null)
                {
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(presenterModel.KeyStoreSwModel)
                        .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }
                return m_KeyStoreModel;
            }
            // Setting this raises no change notification; only KeyStoreItemChanged raises
            // KeyStoreChanged.
            set { m_KeyStoreModel = value; }
        }

        public IKeyStoreSWModel SelectedKey
        {
            get { return m_SelectedKey; }
            set { m_SelectedKey = value; Notify("SelectedKey"); }
        }

        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            // Handlers are held in a plain multicast field and fire only from KeyStoreItemChanged.
            add { m_KeyStoreChanged = (EventHandler<KeyStoreChangedEventArgs>)Delegate.Combine(m_KeyStoreChanged, value); }
            remove { m_KeyStoreChanged = (EventHandler<KeyStoreChangedEventArgs>)Delegate.Remove(m_KeyStoreChanged, value); }
        }

        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            // Any change to the shared store throws away the local copy and clones the store
            // again.
            KeyStoreModel = m_container.Resolve<ModuleDESFirePresenterModel>().KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
            if (m_KeyStoreChanged != null)
            {
                m_KeyStoreChanged(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        #endregion

        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireEV2Command();
        }

        private void ExecuteProximityCheck(object arg)
        {
            // BeginInvoke queues the work on Dispatcher and returns at once; the card exchange
            // runs when the queue reaches it.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Read once so that every key argument comes from the same selection. With no key
                // selected, the command sends number 0, version 0, type "AES 128" and a 16-byte
                // key array.
                IKeyStoreSWModel key = SelectedKey;
                DesData desData = new DesData();
                // Each ArgumentMap entry is a value followed by its type. A nullable flag counts
                // as set only when it is exactly true, so null sends 0.
                desData.ArgumentMap.Add("GenerateRndC", new List<object> { (byte)(GenerateRndC == true ? 1 : 0), typeof(byte) });
                // The hex text is parsed to bytes: the default "0001020304050607" gives eight
                // bytes.
                desData.ArgumentMap.Add("RndC", new List<object> { HexStringConverter.StringToByteArray(SelectedRndC, MaskType.Hex), typeof(byte[]) });
                // The iteration choice becomes one byte; for example "04" gives 4.
                desData.ArgumentMap.Add("NumSteps", new List<object> { HexStringConverter.StringToByte(SelectedIterationsPC, MaskType.Hex), typeof(byte) });
                desData.ArgumentMap.Add("ProxKeyNo", new List<object> { (ushort)(key == null ? 0 : key.KeyNr), typeof(ushort) });
                desData.ArgumentMap.Add("ProxKeyVersion", new List<object> { (ushort)(key == null ? 0 : key.SelectedKeyVersion), typeof(ushort) });
                // Option bit 0: the random challenge comes from the reader's RndQ.
                desData.ArgumentMap.Add("Option", new List<object> { (byte)(UseRndQ == true ? 1 : 0), typeof(byte) });
                desData.ArgumentMap.Add("Pps1", new List<object> { (byte)0x00, typeof(byte) });
                desData.ArgumentMap.Add("KeyType", new List<object> { key == null ? "AES 128" : key.KeyType, typeof(string) });
                desData.ArgumentMap.Add("ProxKey", new List<object> { key == null ? new byte[16] : key.SelectedKey, typeof(byte[]) });
                desData.ArgumentMap.Add("PCSWKeyStore", new List<object> { true, typeof(bool) });
                DesData result = m_provider.ExecuteDESFireCommand("EV2VcaProximityCheck", desData);
                // On failure or a null result, UsedRndRC keeps its previous value.
                if (result != null && result.Status == StatusCode.Success)
                {
                    // The result stores it under "UseRndRC"; the first element is the byte array,
                    // shown here as hex.
                    UsedRndRC = HexStringConverter.ByteArrayToString2((byte[])result.ArgumentMap["UseRndRC"][0], MaskType.Hex);
                }
            }));
        }

        public override void Execute()
        {
        }

        /// <summary>
        /// Writes nothing, so this page's selections are not kept in the cache stream.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }
    }
}
