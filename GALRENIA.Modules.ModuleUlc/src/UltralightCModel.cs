/*
 * Builds one grid row per card page, then turns the Read, Write and Authenticate commands into
 * named provider calls whose arguments go in the ArgumentMap of a UlcData. Each of these commands
 * queues its work on the Dispatcher, so it runs after the click handler returns. Only the selected
 * rows are sent, one page at a time, and the loop stops at the first call whose status is not
 * ERROR_OK. Events published elsewhere reset the grid and the UID or refresh the UID. The key
 * selector works on a copy of the shared key store, kept current through a property observer.
 * Serialize and Deserialize save and restore the write settings in a fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleMfp;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleUlc
{
    /// <summary>
    /// Model of the "Ultralight " document (MIFARE Ultralight and Ultralight C): the 48 pages of
    /// the card, read four at a time from each selected page, written (or compatibility-written)
    /// with the selected data, the Ultralight C authentication with a key of the key store, and
    /// the lock bytes dialogs of pages 02 and 40, which add their value to the data list.
    /// </summary>
    public class UltralightCModel : BaseModel
    {
        #region Fields

        /// <summary>
        /// Pages 0x00..0x2F of an Ultralight C; a read past the last page rolls over to page 0.
        /// </summary>
        private const int NUMBER_OF_PAGES = 0x30;

        /// <summary>
        /// One row per page, and a row's index equals its page number, so Read can find the rows
        /// after the requested page as (page + i) % NUMBER_OF_PAGES.
        /// </summary>
        private ObservableCollection<MF0EV1Data> m_MifareUltralightData;
        private IList m_SelectedMifareData;
        private ObservableCollection<string> m_DataList;
        private string m_SelectedData;
        /// <summary>
        /// Only true selects a compatibility write; false and null both send a plain write.
        /// </summary>
        private bool? m_CompatibilityWrite = false;
        private string m_CurrentUID;

        /// <summary>
        /// Created on the first get of KeyStoreModel, and replaced by a new clone whenever the
        /// shared key store reports a change.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;
        /// <summary>
        /// Created once, on the first get of KeyStoreModel; key store changes are not followed
        /// before that get.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        private IKeyStoreSWModel m_SelectedSwKey;

        private RelayCommand m_ReadCommand;
        private RelayCommand m_WriteCommand;
        private RelayCommand m_AuthenticateCommand;
        private RelayCommand m_LockBytesCommand;

        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// The lock bytes the dialogs of page 02 and page 40 start from; OK stores them back.
        /// </summary>
        public LockByte02DataProvider lockBpage02_data;
        public LockByte40DataProvider lockBpage40_data;

        public MaskType DataMask { get; set; }

        #endregion

        #region Constructor

        public UltralightCModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("Ultralight ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // Resolved by name, so the container must hold an IProvider registered as
            // "UlcProvider".
            m_provider = m_container.Resolve<IProvider>("UlcProvider");

            // The last argument keeps the subscriber reference alive, so the aggregator holds this
            // model strongly. Closing the profile, an RF reset and field off all clear the grid
            // and the UID, while Activate Idle refreshes the UID.
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearAll, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(UpdateUID, ThreadOption.UIThread, true);

            m_MifareUltralightData = new ObservableCollection<MF0EV1Data>();
            // The row labels are two hex digits, for example i = 40 gives "28"; Read and Write
            // parse this label back into the page number.
            for (int i = 0; i < NUMBER_OF_PAGES; i++)
            {
                m_MifareUltralightData.Add(new MF0EV1Data(String.Format("{0:X2}", i), "00000000", Brushes.Transparent));
            }
            // The first row starts selected, so Read and Write have a page before the grid reports
            // any selection.
            m_SelectedMifareData = new List<MF0EV1Data>() { m_MifareUltralightData.First() };

            DataMask = MaskType.Hexadecimal;
            m_DataList = new ObservableCollection<string>() { "00000000", "FFFFFFFF" };
            // Starts on "00000000", the first entry of the data list.
            m_SelectedData = m_DataList.First();

            lockBpage02_data = new LockByte02DataProvider();
            lockBpage40_data = new LockByte40DataProvider();
        }

        #endregion

        #region Public Properties

        public ObservableCollection<MF0EV1Data> MifareUltralightData
        {
            get { return m_MifareUltralightData; }
            set
            {
                m_MifareUltralightData = value;
                Notify("MifareUltralightData");
            }
        }

        /// <summary>
        /// The rows selected in the grid: the pages Read and Write work on.
        /// </summary>
        public IList SelectedMifareData
        {
            get { return m_SelectedMifareData; }
            set
            {
                m_SelectedMifareData = value;
                Notify("SelectedMifareData");
            }
        }

        /// <summary>
        /// The data a write sends (hex); the lock bytes dialogs add their value here and select it.
        /// </summary>
        public ObservableCollection<string> DataList
        {
            get { return m_DataList; }
            set
            {
                m_DataList = value;
                Notify("DataList");
            }
        }

        public string SelectedData
        {
            get { return m_SelectedData; }
            set
            {
                m_SelectedData = value;
                Notify("SelectedData");
            }
        }

        public bool? CompatibilityWrite
        {
            get { return m_CompatibilityWrite; }
            set
            {
                m_CompatibilityWrite = value;
                Notify("CompatibilityWrite");
            }
        }

        public string CurrentUID
        {
            get { return m_CurrentUID; }
            set
            {
                m_CurrentUID = value;
                Notify("CurrentUID");
            }
        }

        /// <summary>
        /// A copy of the key store's keys for the key selector; it follows the key store's changes.
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // The shared key store is resolved on every get, but it is cloned only once, when
                // no copy exists yet.
                KeyStoreSwModelContainer keyStore = m_container.Resolve<KeyStoreSwModelContainer>();

                if (m_KeyStoreModel == null)
                {
                    m_KeyStoreModel = keyStore.Clone() as KeyStoreSwModelContainer;
                }
                if (m_observer == null)
                {
                    // Watches the shared store's KeyStoreChanged property; each change runs
                    // KeyStoreItemChanged, which clones the store again.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(keyStore)
                        .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }
                return m_KeyStoreModel;
            }
            set
            {
                // Does not call Notify, so bindings do not see a value set here.
                m_KeyStoreModel = value;
            }
        }

        /// <summary>
        /// The key (and its selected version) the Ultralight C authentication uses.
        /// </summary>
        public IKeyStoreSWModel SelectedSwKey
        {
            get { return m_SelectedSwKey; }
            set
            {
                m_SelectedSwKey = value;
                Notify("SelectedSwKey");
            }
        }

        /// <summary>
        /// Raised from KeyStoreItemChanged after the local copy has been replaced.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add { m_KeyStoreChanged += value; }
            remove { m_KeyStoreChanged -= value; }
        }

        #endregion

        #region Public Commands

        public ICommand ReadCommand
        {
            // Created once on first use; whether it is enabled is asked of the provider, as it is
            // for Write and Authenticate.
            get { return m_ReadCommand ?? (m_ReadCommand = new RelayCommand(ExecuteRead, CanExecuteCommand)); }
        }

        public ICommand WriteCommand
        {
            get { return m_WriteCommand ?? (m_WriteCommand = new RelayCommand(ExecuteWrite, CanExecuteCommand)); }
        }

        public ICommand AuthenticateCommand
        {
            get { return m_AuthenticateCommand ?? (m_AuthenticateCommand = new RelayCommand(ExecuteAuthenticate, CanExecuteCommand)); }
        }

        /// <summary>
        /// Opens the lock bytes dialog of the first selected page: page 02 (static lock bytes) or
        /// page 28 (page 40, the dynamic lock bytes).
        /// </summary>
        public ICommand LockBytesCommand
        {
            // Has no can-execute check, so the dialogs can be opened while the provider reports
            // Ulc commands as unavailable.
            get { return m_LockBytesCommand ?? (m_LockBytesCommand = new RelayCommand(ExecuteLockBytes)); }
        }

        #endregion

        #region Command Handlers

        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteUlcCommand();
        }

        private void ExecuteRead(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // Clears the highlight from any earlier read, so only the rows this read fills end
                // up gray.
                DataGridBackgroundColorTransparent();
                // The selection is copied to a list first, so a selection change during the loop
                // does not affect which pages are read.
                foreach (MF0EV1Data item in SelectedMifareData.OfType<MF0EV1Data>().ToList())
                {
                    UlcData Input = new UlcData();
                    byte page = HexStringConverter.StringToByte(item.Block, MaskType.Hexadecimal);
                    // Each argument is stored as a pair: its value, then its type.
                    Input.ArgumentMap.Add("PageNo", new List<Object>() { page, typeof(byte) });

                    UlcData Output = m_provider.ExecuteUlcCommand("UlcRead", Input);
                    // Rows filled by earlier pages keep their new data when a later page fails.
                    if (Output.Status != Error.ERROR_OK)
                    {
                        break;
                    }
                    // 16 bytes: the page and the three after it, rolling over past the last page.
                    byte[] data = (byte[])Output.ArgumentMap["Data"][0];
                    for (int i = 0; i < 4; i++)
                    {
                        // For example, page 0x2E fills rows 2E, 2F, 00 and 01.
                        MF0EV1Data row = m_MifareUltralightData[(page + i) % NUMBER_OF_PAGES];
                        // Row i receives data bytes 4i to 4i+3, shown as eight hex digits.
                        row.Data = HexStringConverter.ByteArrayToString2(data.Skip(4 * i).Take(4).ToArray(), MaskType.Hexadecimal);
                        row.Color = Brushes.LightGray;
                    }
                }
            }));
        }

        private void ExecuteWrite(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                DataGridBackgroundColorTransparent();
                // DataMask decides how SelectedData is parsed. Array.Resize then pads the data
                // with zero bytes or cuts it to length; for example, "0102" becomes 01 02 00 00
                // for a plain write.
                byte[] data = HexStringConverter.StringToByteArray(SelectedData, DataMask);
                bool compatibility = CompatibilityWrite == true;
                // A compatibility write sends 16 bytes, of which the card writes the first 4.
                Array.Resize(ref data, compatibility ? 16 : 4);

                foreach (MF0EV1Data item in SelectedMifareData.OfType<MF0EV1Data>().ToList())
                {
                    UlcData Input = new UlcData();
                    byte page = HexStringConverter.StringToByte(item.Block, MaskType.Hexadecimal);
                    Input.ArgumentMap.Add("PageNo", new List<Object>() { page, typeof(byte) });
                    Input.ArgumentMap.Add("Data", new List<Object>() { data, typeof(byte[]) });

                    // Every selected page gets the same data.
                    UlcData Output = m_provider.ExecuteUlcCommand(compatibility ? "UlcWriteComp" : "UlcWrite", Input);
                    if (Output.Status != Error.ERROR_OK)
                    {
                        break;
                    }
                    // Only the four bytes the page holds are shown. The row is not highlighted,
                    // since the card was not read back.
                    item.Data = HexStringConverter.ByteArrayToString2(data.Take(4).ToArray(), MaskType.Hexadecimal);
                }
            }));
        }

        private void ExecuteAuthenticate(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // When no key is selected, nothing is sent.
                if (SelectedSwKey == null)
                {
                    return;
                }
                UlcData Input = new UlcData();
                Input.ArgumentMap.Add("UseSWKeyStore", new List<Object>() { true, typeof(bool) });
                // The key number, version and key bytes all come from the selected key, together
                // with a flag that selects the software key store.
                Input.ArgumentMap.Add("KeyNo", new List<Object>() { SelectedSwKey.KeyNr, typeof(byte) });
                Input.ArgumentMap.Add("KeyVersion", new List<Object>() { SelectedSwKey.SelectedKeyVersion, typeof(byte) });
                Input.ArgumentMap.Add("SWKey", new List<Object>() { SelectedSwKey.SelectedKey, typeof(byte[]) });

                // The returned status is not checked, and no page data changes.
                m_provider.ExecuteUlcCommand("Authenticate", Input);
            }));
        }

        private void ExecuteLockBytes(object arg)
        {
            // Only the first selected row counts. With no selection, page 02 is used.
            MF0EV1Data item = SelectedMifareData.OfType<MF0EV1Data>().FirstOrDefault();
            byte page = item == null ? (byte)0x02 : HexStringConverter.StringToByte(item.Block, MaskType.Hexadecimal);

            // 0x28 is page 40. Any other selected page opens the page 02 dialog.
            if (page == 0x28)
            {
                // The dialog gets this model's provider object, so values set in one opening of
                // the dialog are the starting values of the next.
                new LockBytesPage40(m_container, lockBpage40_data).ShowLockBytesPage40();
            }
            else
            {
                new LockBytesPage02(m_container, lockBpage02_data).ShowLockBytesPage02();
            }
        }

        #endregion

        #region Helpers

        private void DataGridBackgroundColorTransparent()
        {
            foreach (MF0EV1Data item in m_MifareUltralightData)
            {
                item.Color = Brushes.Transparent;
            }
        }

        private void ClearAll(object obj)
        {
            foreach (MF0EV1Data item in m_MifareUltralightData)
            {
                // Each row goes back to the same all-zero value the constructor gives it.
                item.Data = "00000000";
                item.Color = Brushes.Transparent;
            }
            CurrentUID = "";
        }

        /// <summary>
        /// After Activate Idle the protocol layer's provider holds the UID of the card.
        /// </summary>
        private void UpdateUID(object obj)
        {
            // This is the protocol layer's provider, registered as "Provider", and not the
            // "UlcProvider" the commands use.
            GALRENIA.Modules.ModuleISOlayers.IProvider provider = m_container.Resolve<GALRENIA.Modules.ModuleISOlayers.IProvider>("Provider");
            CurrentUID = HexStringConverter.ByteArrayToString2(provider.SelectedUid, MaskType.MASK_TYPE_NONE);
        }

        private void KeyStoreItemChanged(KeyStoreSwModelContainer keyStore)
        {
            KeyStoreModel = keyStore.Clone() as KeyStoreSwModelContainer;
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave it null.
            EventHandler<KeyStoreChangedEventArgs> handler = m_KeyStoreChanged;
            if (handler != null)
            {
                handler(this, new KeyStoreChangedEventArgs(keyStore));
            }
        }

        #endregion

        #region BaseModel

        /// <summary>
        /// Empty: all work of this model goes through its commands.
        /// </summary>
        public override void Execute()
        {
        }

        public override void Serialize(Stream stream, IFormatter formatter)
        {
            // The write order must match the read order in Deserialize: compatibility flag, data
            // list, selected data.
            formatter.Serialize(stream, CompatibilityWrite.Value);
            // Written as a List of strings because Deserialize casts the value it reads to List of
            // string.
            formatter.Serialize(stream, DataList.ToList());
            formatter.Serialize(stream, SelectedData);
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            CompatibilityWrite = (bool?)formatter.Deserialize(stream);
            // A new collection replaces the old one, and the setter's Notify rebinds the list.
            DataList = new ObservableCollection<string>((List<string>)formatter.Deserialize(stream));
            SelectedData = (string)formatter.Deserialize(stream);
        }

        #endregion
    }
}
