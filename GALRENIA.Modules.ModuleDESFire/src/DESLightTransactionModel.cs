/*
 * Sends three DESLight commands (reader-ID commit, commit and abort) through a provider resolved
 * from the Unity container under the name "Provider". Each command is created lazily and queues
 * its work on the dispatcher. That work fills a DesData argument map, calls ExecuteDESFireCommand
 * with a fixed command name and, for the commit, copies the returned counter and value into
 * bindable properties. The state the commands read and write lives in fields whose setters raise
 * change notifications through the base Notify. A key-store change event with locked add and
 * remove accessors is also exposed, together with its argument type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// The commands read the bindable properties at the moment their queued work runs, and the
    /// commit writes TMACCounter and TMACValue back. Views bound to this object see those results
    /// through Notify.
    /// </summary>
    public class DESLightTransactionModel : BaseModel, IDESLightTransactionModel
    {
        #region Private fields

        private IUnityContainer m_container;
        /// <summary>
        /// Resolved once in the constructor and then used by every command and by
        /// CanExecuteCommand. If the container has no IProvider registered under "Provider", Unity
        /// throws and the model is never created.
        /// </summary>
        private IProvider m_provider;
        private readonly IEventAggregator m_eventAggregator;
        private ObservableCollection<string> m_TransactionMACReaderID;
        /// <summary>
        /// Each of these three fields caches one RelayCommand, created on the first read of its
        /// property and reused afterwards.
        /// </summary>
        private RelayCommand m_Cmd_DESLightCommitReaderId;
        private RelayCommand m_Cmd_DESLightCommit;
        private RelayCommand m_Cmd_DESLightAbort;
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        #endregion

        #region Events
        #region KeyStoreChanged

        /// <summary>
        /// The add and remove accessors wrap += and -= in a lock on m_eventLock, so two threads
        /// subscribing at once cannot overwrite each other's combined delegate. Removing a handler
        /// that was never added leaves the delegate unchanged.
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add
            {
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

        /// <summary>
        /// Hands the KeyStoreSwModelContainer to listeners. The container is fixed when the object
        /// is built and exposed only through a getter.
        /// </summary>
        public class KeyStoreChangedEventArgs : EventArgs
        {
            private readonly KeyStoreSwModelContainer m_container;

            public KeyStoreChangedEventArgs(KeyStoreSwModelContainer container)
            {
                m_container = container;
            }

            public KeyStoreSwModelContainer KeyStoreContainer
            {
                get { return m_container; }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Passes " Transaction Commands", leading space included, to BaseModel, then resolves the
        /// provider and seeds the reader ID list.
        /// </summary>
        public DESLightTransactionModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base(" Transaction Commands", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            m_provider = m_container.Resolve<IProvider>("Provider");
            m_TransactionMACReaderID = new ObservableCollection<string>();
          
            // Add the reader ids here
            m_TransactionMACReaderID.Add("00000000000000000000000000000000");
            // Both entries are 32 hex digits. Whichever one is selected is later converted to
            // bytes and sent as TMRI.
            m_TransactionMACReaderID.Add("FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF");

            // First() would throw on an empty list, but two items were added just above, so the
            // selection starts at the first one.
            m_SelectedTransactionMACReaderID = m_TransactionMACReaderID.First();
            // Replaces the field with a new collection holding the same two strings in the same
            // order. The selected string still equals the first element because strings compare by
            // value.
            m_TransactionMACReaderID = new ObservableCollection<string>(m_TransactionMACReaderID);
        }

        /// <summary>
        /// Matched as an exact string in ExecuteDESLightCommit. This empty start value, like any
        /// unmatched text, yields option 0x00.
        /// </summary>
        private string m_SelectedFileCmdValueCommType = "";
        /// <summary>
        /// Nullable; ExecuteDESLightCommit treats null the same as false.
        /// </summary>
        private bool? m_IsReturnTMACChkd = false;
        private string m_TMACCounter = "";
        /// <summary>
        /// Field initializers run before the constructor body, so this lock exists before any event
        /// accessor can run, even though it is declared after them.
        /// </summary>
        private readonly object m_eventLock = new object();
        private string m_TMACValue = "";
        /// <summary>
        /// This empty value is replaced in the constructor by the first reader ID, because field
        /// initializers run first.
        /// </summary>
        private string m_SelectedTransactionMACReaderID = "";

        #region "Command Handling"

        /// <summary>
        /// All three command properties share CanExecuteCommand, so they become available or
        /// unavailable together as the provider reports.
        /// </summary>
        public ICommand Cmd_DESLightCommitReaderId
        {
            get
            {
                return m_Cmd_DESLightCommitReaderId ??
                       (m_Cmd_DESLightCommitReaderId =
                        new RelayCommand(ExecuteDESLightCommitReaderId, CanExecuteCommand));
            }
        }
        public ICommand Cmd_DESLightCommit
        {
            get
            {
                return m_Cmd_DESLightCommit ??
                       (m_Cmd_DESLightCommit = new RelayCommand(ExecuteDESLightCommit, CanExecuteCommand));
            }
        }

        public ICommand Cmd_DESLightAbort
        {
            get
            {
                return m_Cmd_DESLightAbort ??
                       (m_Cmd_DESLightAbort = new RelayCommand(ExecuteDESLightAbort, CanExecuteCommand));
            }
        }

        #endregion

        public override void Execute()
        {

        }

        public string SelectedFileCmdValueCommType
        {
            get { return m_SelectedFileCmdValueCommType; }
            set
            {
                m_SelectedFileCmdValueCommType = value;
                Notify("SelectedFileCmdValueCommType");
            }
        }

        public bool? IsReturnTMACChkd
        {
            get { return m_IsReturnTMACChkd; }
            set
            {
                m_IsReturnTMACChkd = value;
                Notify("IsReturnTMACChkd");
            }
        }

        public string TMACCounter
        {
            get { return m_TMACCounter; }
            set
            {
                m_TMACCounter = value;
                Notify("TMACCounter");
            }
        }

        public string TMACValue
        {
            get { return m_TMACValue; }
            set
            {
                m_TMACValue = value;
                Notify("TMACValue");
            }
        }

        public ObservableCollection<string> TransactionMACReaderID
        {
            get { return m_TransactionMACReaderID; }
            set
            {
                m_TransactionMACReaderID = value;
                Notify("TransactionMACReaderID");
            }
        }

        /// <summary>
        /// Read when the queued reader-ID work actually runs, not when the command is invoked, so a
        /// change made in between is what gets sent.
        /// </summary>
        public string SelectedTransactionMACReaderID
        {
            get { return m_SelectedTransactionMACReaderID; }
            set
            {
                m_SelectedTransactionMACReaderID = value;
                Notify("SelectedTransactionMACReaderID");
            }
        }

        #region ICommands

        /// <summary>
        /// Asks the provider's Light-specific check, whereas EV1GetVersionModel calls
        /// CanExecuteDESFireCommand.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteDESFireLightCommand();
        }

        /// <summary>
        /// BeginInvoke queues the lambda at Normal priority and returns at once. The work runs
        /// later on the dispatcher's thread, one queued run per invocation.
        /// </summary>
        private void ExecuteDESLightCommitReaderId(object arg)
        {
            // Do this in a dispatcher thread since it might take some time to execute
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                   new ThreadStart(
                                       () =>
                                           {
                                               DesData desData = new DesData();

                                               // Each ArgumentMap entry is a two-item list holding
                                               // the value and then its Type. Here the selected hex
                                               // string is converted to a byte array first.
                                               desData.ArgumentMap.Add("TMRI",
                                                                       new List<object>()
                                                                           {
                                                                               HexStringConverter.StringToByteArray(SelectedTransactionMACReaderID, MaskType.MaskAlphaNumeric),
                                                                               typeof (byte[])
                                                                           });


                                               var result = m_provider.ExecuteDESFireCommand("DESLightCommitReaderId", desData);

                                               // The && ensures the EncTMRI lookup is reached only
                                               // when Status is 0.
                                               if (0 == result.Status && null != result.ArgumentMap["EncTMRI"][0])
                                               {
                                                   byte[] data = (byte[]) (result.ArgumentMap["EncTMRI"][0] as byte[]).Clone();
                                               }
                                           }));
        }
        private void ExecuteDESLightCommit(object arg)
        {
            // Do this in a dispatcher thread since it might take some time to execute
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                   new ThreadStart(
                                       () =>
                                           {
                                               DesData desData = new DesData();

                                               byte option = 0x00;

                                               // Mode string to option: "Plain" and any unknown
                                               // text give 0x00, while "Plain + Maced" and "Fully
                                               // Encipherd", spelled exactly so, give 0x10.
                                               if (SelectedFileCmdValueCommType == "Plain")
                                               {
                                                   option = 0x00;
                                               }
                                               else if (SelectedFileCmdValueCommType == "Plain + Maced" ||
                                                        SelectedFileCmdValueCommType == "Fully Encipherd")
                                               {
                                                   option = 0x10;
                                               }
                                               else
                                               {
                                                   option = 0x00;
                                               }

                                               // The check box sets bit 0. For example, "Plain +
                                               // Maced" with it checked gives 0x10 | 0x01 = 0x11,
                                               // and "Plain" checked gives 0x01. A null or false
                                               // value leaves the option at 0x10 or 0x00.
                                               option |= (byte) (IsReturnTMACChkd == true ? 1 : 0);

                                               desData.ArgumentMap.Add("Option",
                                                                       new List<object>() {option, typeof (byte)});

                                               // The call returns its result directly inside the
                                               // queued work, so the dispatcher thread waits for it
                                               // before the entries below are read.
                                               var result = m_provider.ExecuteDESFireCommand("DESLightCommit", desData);

                                               if (0 == result.Status)
                                               {
                                                   // TMC and TMV are checked separately, so one may
                                                   // update while the other keeps its previous text.
                                                   if (null != result.ArgumentMap["TMC"][0])
                                                   {
                                                       byte[] data = (byte[])(result.ArgumentMap["TMC"][0] as byte[]).Clone();
                                                       // The setter raises Notify, so the bound counter
                                                       // refreshes from the dispatcher thread.
                                                       TMACCounter = HexStringConverter.ByteArrayToString2(data, MaskType.MaskAlphaNumeric);
                                                   }
                                                   if (null != result.ArgumentMap["TMV"][0])
                                                   {
                                                       byte[] data = (byte[])(result.ArgumentMap["TMV"][0] as byte[]).Clone();
                                                       TMACValue = HexStringConverter.ByteArrayToString2(data, MaskType.MaskAlphaNumeric);
                                                   }
                                               }
                                           }));
        }
        private void ExecuteDESLightAbort(object arg)
        {
            // Do this in a dispatcher thread since it might take some time to execute
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                   new ThreadStart(
                                       () =>
                                           {
                                               DesData desData = new DesData();


                                               // Sends an empty argument map. TMACCounter and
                                               // TMACValue keep whatever the last commit wrote.
                                               var result = m_provider.ExecuteDESFireCommand("DESLightAbort", desData);
                                           }));
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Writes nothing, so none of this model's selections or results survive a save and load.
        /// </summary>
        public override void Serialize(global::System.IO.Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(global::System.IO.Stream stream, IFormatter formatter)
        {
        }

        #endregion
    }
}
