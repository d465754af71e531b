/*
 * Holds the view state for reading key versions on a DESFire Light card: a fixed table of five key
 * slots, the current selection, and one command that asks the provider for the selected slot's key
 * version. The command's CanExecute defers to the provider. Its action is queued on the dispatcher
 * and writes the returned bytes, as hex text, into the first selected row. Serialize and
 * Deserialize store nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Windows.Input;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using GALRENIA.Resources;
using System.Windows.Controls;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;

namespace GALRENIA.Modules.ModuleDESFire
{
    public class DESLightKeysAndKeySettingModel : BaseModel, IDESLightKeysAndKeySettingModel
    {
        #region Fields

        private IUnityContainer m_container;
        /// <summary>
        /// Resolved once in the constructor; both the command action and its CanExecute check go
        /// through it.
        /// </summary>
        private IProvider m_provider;
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Backing delegate for KeyStoreChanged; it is only changed while m_eventLock is held.
        /// </summary>
        private event EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        private readonly object m_eventLock = new object();

        private RelayCommand m_Cmd_GetKeyVerCommand;

        /// <summary>
        /// Rows shown to the user, one per key number, built in the constructor.
        /// </summary>
        private ObservableCollection<DESFireSecurityData> m_DESLightSecurityData;
        /// <summary>
        /// Only element 0 is read when the command runs, so the list must hold at least one row.
        /// </summary>
        private List<DESFireSecurityData> m_SelectedDESLightSecurityData;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DESLightKeysAndKeySettingModel"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        public DESLightKeysAndKeySettingModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base(" Get Key Version ", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;

            // Resolved by the registration name "Provider", so an IProvider must be registered
            // under that name before this model is built.
            m_provider = m_container.Resolve<IProvider>("Provider");

            m_DESLightSecurityData = new ObservableCollection<DESFireSecurityData>();
            // Runs for 0 through 4 inclusive, giving five rows labelled "00" to "04", each with
            // the placeholder value "???" until a read replaces it.
            for (int _loop = 0x00; _loop <= 0x04; _loop++)
            {
                string _sBlock = string.Format("{0:X2}", _loop);
                m_DESLightSecurityData.Add(new DESFireSecurityData(_sBlock,"???"));
            }

            // Starts with the "00" row selected, so the command has a key number before the user
            // picks one.
            m_SelectedDESLightSecurityData = new List<DESFireSecurityData> { m_DESLightSecurityData.First() };
        }

        #region Properties

        /// <summary>
        /// Occurs when the key store changes.
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add
            {
                // Delegate += is a read-modify-write, so the lock keeps concurrent subscribe and
                // unsubscribe calls from losing a handler.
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
        /// Gets the Get Key Version Command.
        /// </summary>
        /// <value>
        /// The Get Key Version Command.
        /// </value>
        public ICommand Cmd_DESLightGetKeyVerCommand
        {
            get
            {
                // Created on first access and cached, so every binding gets the same command
                // instance.
                return m_Cmd_GetKeyVerCommand ?? (m_Cmd_GetKeyVerCommand =
                    new RelayCommand(ExecuteGetKeyVerCommand, CanExecuteCommand));
            }

        }

        /// <summary>
        /// Only assigning a new list raises the change notification; adding or removing items in
        /// place does not.
        /// </summary>
        public List<DESFireSecurityData> SelectedDESLightSecurityData
        {
          set
          {
              m_SelectedDESLightSecurityData = value;
              Notify("SelectedDESLightSecurityData");
          }
          get
          {
              return m_SelectedDESLightSecurityData;
          }
        }

        public ObservableCollection<DESFireSecurityData> DESLightSecurityData
        {
            set
            {
                m_DESLightSecurityData = value;
                Notify("DESLightSecurityData");
            }
            get
            {
                return m_DESLightSecurityData;
            }
        }


        #endregion

        #region Helper Methods

        private bool CanExecuteCommand(object arg)
        {
            // Enables the command only while the provider reports that DESFire Light commands can
            // run.
            return m_provider.CanExecuteDESFireLightCommand();
        }

        public override void Execute()
        {

        }

        /// <summary>
        /// The card call and the write back to the row are queued on the dispatcher at Normal
        /// priority, not run inline with the command invocation.
        /// </summary>
        private void ExecuteGetKeyVerCommand(object arg)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                var daInData = new ActionService.DesData();
                // The block label of the first selected row, for example "03", is parsed into the
                // key number that is sent to the card.
                byte keyno = HexStringConverter.StringToByte(SelectedDESLightSecurityData[0].Block, MaskType.F);
                daInData.ArgumentMap.Add("KeyNo", new List<object> { keyno, typeof(byte) });
                var daReceivedData = m_provider.ExecuteDESFireCommand("DESLightGetKeyVer", daInData);
                // The row changes only on status 0 with a non-null first Value entry; otherwise it
                // keeps its previous text, such as "???".
                if (daReceivedData.Status == 0 && daReceivedData.ArgumentMap["Value"][0] != null)
                {
                    byte[] _bgetkeyDataRecvd = null;
                    // Cloning gives the model its own array, separate from the one held in the
                    // response map.
                    _bgetkeyDataRecvd = (byte[])(((daReceivedData.ArgumentMap["Value"][0]) as byte[]).Clone());
                    byte[] sb = _bgetkeyDataRecvd;
                    SelectedDESLightSecurityData[0].Value = HexStringConverter.ByteArrayToString2(sb, MaskType.F);
                }

            }));
        }

        #endregion

        #region IModel

        /// <summary>
        /// Nothing is written or read, so key versions are not saved with the model.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }

        #endregion

    }
}
