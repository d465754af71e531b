/*
 * A view model that collects the settings for a DESFire Light key change and passes them to the
 * resolved provider's ExecuteDESFireCommand under the name "DESLightChangeKey". These settings are
 * the card key number, the old and new key sources, the diversification flags and the
 * diversification input, sent as a named argument map. The constructor seeds the selections from
 * shared static lists and subscribes to card and profile events. A card going idle puts its UID
 * first in the diversification input list, while reset, request, field-off and profile-close
 * events restore the two fixed inputs. Software keys are resolved against a cloned key store
 * container, which is replaced whenever the presenter's key store reports a change. Serialize and
 * Deserialize write and read the same eleven values in the same order, so they must be changed
 * together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.Navigator;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.ProfileManager.Core;
using GALRENIA.Resources;

using GALRENIA.Log;

namespace GALRENIA.Modules.ModuleDESFire
{
    /// <summary>
    /// Desfire DESLight ChangeKey commands model
    /// </summary>
    public class DESLightChangeKeyCommandsModel : BaseModel, IDESLightChangeKeyCommandsModel
    {
        #region constructor

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="container">Unity container</param>
        /// <param name="eventAggregator">Event Aggregator</param> 
        public DESLightChangeKeyCommandsModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("DESLight KeySet commands", container)
        {
            m_container = container;
            m_eventAggregator = eventAggregator;
            // The provider is resolved by the name "Provider" and serves both CanExecuteCommand
            // and the queued command execution.
            m_provider = m_container.Resolve<IProvider>("Provider");
            // The list starts with two fixed hex strings; OnDesUIDChange and ClearDesDivInput
            // rebuild it with the same two entries at its end.
            m_DivInputListChangeKey = new ObservableCollection<string>
                                   {
                                       "00000000000000000000000000000000",
                                       "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF"
                                   };

            // First throws when a sequence is empty, so construction requires the shared security
            // key, key number and key version lists to hold at least one item each.
            m_SelectedChangeKey = StaticViewModel.Instance.SecurityKeyListLight.First();
            m_SelectedKeyNumberNew = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedKeyVersionNew = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
            m_SelectedKeyNumberOld = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
            m_SelectedKeyVersionOld = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
            // Handlers run on the UI thread, and the true argument makes the aggregator keep a
            // strong reference to this model, so it is not dropped while the aggregator lives.
            m_eventAggregator.GetEvent<ActivateIdleEvent>().Subscribe(OnDesUIDChange, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(ClearDesDivInput, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<RequestAEvent>().Subscribe(ClearDesDivInput, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(ClearDesDivInput, ThreadOption.UIThread, true);
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(ClearDesDivInput, ThreadOption.UIThread, true);            
        }
     
        /// <summary>
        /// Handles this models CanExecute logic
        /// </summary>
        public ICommand Cmd_DESLightChangeKeyCommand
        {
            get
            {
                // The command is created on first access and reused afterwards; its CanExecute
                // delegate defers entirely to the provider.
                if (m_Cmd_DESLightChangeKeyCommand == null)
                {
                    m_Cmd_DESLightChangeKeyCommand = new RelayCommand(ExecuteDESLightChangeKeyCommand, CanExecuteCommand);
                }
                return m_Cmd_DESLightChangeKeyCommand;
            }
        }

        #endregion

        #region command logic

        /// <summary>
        /// determines if the command mehtod can be executioned
        /// checks connection and selected card
        /// </summary>
        /// <param name="arg"></param>
        /// <returns> true if connection and card selected exists</returns>
        private bool CanExecuteCommand(object arg)
        {
            // No local state is checked; the result is whatever the provider reports for DESFire
            // Light readiness.
            return m_provider.CanExecuteDESFireLightCommand();
        }

        /// <summary>
        /// Executes the Function call to change the key of the des fire light
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteDESLightChangeKeyCommand(object arg)
        {
            // The work is queued on the dispatcher at Normal priority, so the command returns at
            // once and all properties are read when the delegate runs, not when the command was
            // invoked.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(() =>
            {
                var arguments = new DesData();
                // UInt16.MaxValue is the value sent when diversification is off; when it is on,
                // the option is rebuilt from 0 as a bit mask below.
                var option = UInt16.MaxValue;
                // The card key number comes from the selected hex string, parsed with the DESLight
                // mask.
                var keyno = HexStringConverter.StringToByte(SelectedChangeKey, MaskType.DESLightMask);

                // Hardware key store values are taken first; each software key store block below
                // overwrites the number and version for its side.
                var keyNoOld = SelectedKeyNumberOld.Value;
                var keyVersionOld = SelectedKeyVersionOld.Value;
                var keyNoNew = SelectedKeyNumberNew.Value;
                var keyVersionNew = SelectedKeyVersionNew.Value;

                byte[] swkeyOld = null;
                byte[] swkeyNew = null;
                byte[] divInput = null;
                // Both key types stay "AES 128" unless the matching software key store side
                // supplies its own type.
                string keyTypeOld = "AES 128";
                string keyTypeNew = "AES 128";
               
                //Read Out the selected Key for OldKey-SW_Keystore(if selected)
                if (SWKeyStoreOld ?? false)
                {
                    keyNoOld = SelectedKeyOld.KeyNr;
                    swkeyOld = (SelectedKeyOld.SelectedKey.Clone() as byte[]);
                    keyTypeOld = SelectedKeyOld.KeyType;
                    keyVersionOld = SelectedKeyOld.SelectedKeyVersion;
                }

                //Read Out the selected Key for NewKey-SW_Keystore(if selectes)
                if (SWKeyStoreNew ?? false)
                {
                    keyNoNew = SelectedKeyNew.KeyNr;
                    swkeyNew = (SelectedKeyNew.SelectedKey.Clone() as byte[]);
                    keyTypeNew = SelectedKeyNew.KeyType;
                    keyVersionNew = SelectedKeyNew.SelectedKeyVersion;
                }

                // Each flag sets one bit. For example, with NewKeyDiversification and
                // OldKeyDiversified on, option is 0x0002 | 0x0004 = 0x0006; turning on
                // DiversifyAuthenticationChangeKey also sets DiversificationMethodMFP, which adds
                // 0x0020 for 0x0026.
                if (DiversifyAuthenticationChangeKey ?? false)
                {
                    divInput = null;
                    option = 0;
                    if (NewKeyDiversification ?? false)
                    {
                        option |= 0x0002;
                    }
                    if (DiversificationMethodMFP ?? false)
                    {
                        option |= 0x0020;
                    }
                    if (NewKeyDiversificationOneRound ?? false)
                    {
                        option |= 0x0008;
                    }
                    if (OldKeyDiversified ?? false)
                    {
                        option |= 0x0004;
                    }
                    if (OldKeyDiversifiedOneRound ?? false)
                    {
                        option |= 0x0010;
                    }

                    // The diversification input is parsed only on this branch, from the currently
                    // selected list entry, using the DESLight mask.
                    divInput = HexStringConverter.StringToByteArray(SelectedDivInputChangeKey, MaskType.DESLightMask);
                }

                else
                {
                    // Without diversification, the provider receives the 0xFFFF option and a null
                    // input.
                    option = UInt16.MaxValue;
                    divInput = null;
                }

                // Each entry pairs a value with its type, keyed by the name the provider reads.
                // Nullable flags are boxed as their bool value, or as null when unset.
                arguments.ArgumentMap.Add("DivOption", new List<Object> { option, typeof(UInt16) });
                arguments.ArgumentMap.Add("UseSWKeyStoreOld", new List<object> { SWKeyStoreOld, typeof(Boolean) });
                arguments.ArgumentMap.Add("UseSWKeyStoreNew", new List<object> { SWKeyStoreNew, typeof(Boolean) });
                arguments.ArgumentMap.Add("CardKeyNo", new List<Object> { keyno, typeof(byte) });
                arguments.ArgumentMap.Add("KeyNoOld", new List<Object> { keyNoOld, typeof(byte) });
                arguments.ArgumentMap.Add("KeyVersionOld", new List<Object> { keyVersionOld, typeof(byte) });
                arguments.ArgumentMap.Add("KeyNoNew", new List<Object> { keyNoNew, typeof(byte) });
                arguments.ArgumentMap.Add("KeyVersionNew", new List<Object> { keyVersionNew, typeof(byte) });
                // Each software key array stays null when its side uses the hardware key store.
                arguments.ArgumentMap.Add("SWKeyOld", new List<Object> { swkeyOld, typeof(byte[]) });
                arguments.ArgumentMap.Add("SWKeyNew", new List<Object> { swkeyNew, typeof(byte[]) });
                arguments.ArgumentMap.Add("DivInput", new List<Object> { divInput, typeof(byte[]) });
                arguments.ArgumentMap.Add("KeyTypeNew", new List<Object> { keyTypeNew, typeof(String) });
                arguments.ArgumentMap.Add("KeyTypeOld", new List<Object> { keyTypeOld, typeof(String) });
                m_provider.ExecuteDESFireCommand("DESLightChangeKey", arguments);
            }));
        }
        /// <summary>
        /// Subscribes to the ActivateIdleEvent
        /// uses the populated UID result for the div input
        /// </summary>
        /// <param name="obj">PICC's UID</param>
        private void OnDesUIDChange(object obj)
        {
            // The same named provider is resolved again here to read the UID of the currently
            // selected card.
            var DividModel = m_container.Resolve<ModuleISOlayers.IProvider>("Provider");
            var divInput = HexStringConverter.ByteArrayToString(DividModel.SelectedUid, MaskType.DESLightMask).Remove(0, 2); //removes the extra 00
            if (divInput != null)
            {
                // The card's UID becomes the first entry and is selected, so a diversified change
                // key uses it by default; the two fixed inputs follow it.
                DivInputListChangeKey = new ObservableCollection<string>
                                       {
                                           divInput,
                                           "00000000000000000000000000000000",
                                           "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF"
                                       };

                SelectedDivInputChangeKey = DivInputListChangeKey.First();
            }
        }

        private void ClearDesDivInput(object obj)
        {
            // Card and profile events reset the input list to its two fixed entries and select the
            // first one.
            DivInputListChangeKey = new ObservableCollection<string>
                                       {
                                           "00000000000000000000000000000000",
                                           "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF"
                                       };

            SelectedDivInputChangeKey = DivInputListChangeKey.First();
            // Clearing the flag lets CurrentKeyType keep the user's choice instead of forcing the
            // hardware key store.
            ProfileModel.SamReaderFlag = 0;
        }

        /// <summary>
        /// Updates the Selected Key if the Keystore changed
        /// </summary>
        /// <param name="container"></param>
        private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
        {
            // The local key store copy is replaced with a fresh clone of the presenter's key
            // store, so selections resolve against the current keys.
            var module = m_container.Resolve<ModuleDESFirePresenterModel>();
            KeyStoreModel = module.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
            // The handler is copied to a local variable so that a concurrent unsubscribe between
            // the null check and the call cannot leave a null delegate to invoke.
            var handler = m_KeyStoreChanged;
            if (handler != null)
            {
                handler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
        }

        #endregion

        #region ICommandModel members

        /// <summary>
        /// Executes this model (ISmartCardViewModel)
        /// </summary>
        /// 
        public override void Execute()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the selected key out of the selected key list
        /// </summary>
        public String SelectedChangeKey
        {
            get
            {
                return m_SelectedChangeKey;
            }

            set
            {
                // The value is not validated here; it is parsed into a byte only when the command
                // executes.
                m_SelectedChangeKey = value;
                Notify("SelectedChangeKey");
            }
        }

        /// <summary>
        /// Logic for Changing Key
        /// </summary>
        public bool? IsMasterKeyChangeKey
        {
            get { return m_IsMasterKeyChangeKey; }
            set { m_IsMasterKeyChangeKey = value; Notify("IsMasterKeyChangeKey"); }
        }

        /// <summary>
        /// Gets or sets the selected old selected key out of the selected key list
        /// </summary>
        public IKeyStoreSWModel SelectedKeyOld
        {
            get
            {
                // Every read stores the result of KeyStoreHelpers.GetSelectedKey, built from the
                // current selection, the last set or deserialized value and KeyStoreModel. A read
                // therefore also triggers KeyStoreModel's lazy clone and observer setup.
                m_SelectedKeyOld = KeyStoreHelpers.GetSelectedKey(m_SelectedKeyOld, m_DeserializedSelectedKeyOld, KeyStoreModel);
                return m_SelectedKeyOld;
            }

            set
            {
                m_SelectedKeyOld = value;
                // The fallback slot is updated too, so later lookups use the user's choice rather
                // than a value loaded by Deserialize.
                m_DeserializedSelectedKeyOld = m_SelectedKeyOld;
                Notify("SelectedKeyOld");
            }
        }

        /// <summary>
        /// Gets or sets the selected new selected key out of the selected key list
        /// </summary>
        public IKeyStoreSWModel SelectedKeyNew
        {
            get
            {
                m_SelectedKeyNew = KeyStoreHelpers.GetSelectedKey(m_SelectedKeyNew, m_DeserializedSelectedKeyNew, KeyStoreModel);
                return m_SelectedKeyNew;
            }

            set
            {
                // Mirrors SelectedKeyOld: the fallback slot tracks the user's latest choice for
                // the new key.
                m_SelectedKeyNew = value;
                m_DeserializedSelectedKeyNew = m_SelectedKeyNew;
                Notify("SelectedKeyNew");
            }
        }

        /// <summary>
        /// Gets or sets the current Key Type 
        /// HwKeyStore = 0 ; SwKeyStore = 1 ;
        /// </summary>
        public int CurrentKeyType
        {
            get
            {
                // While the profile's SAM reader flag is 1, the getter forces 0 (hardware). Every
                // read then re-applies the selection to the four store flags, raising their change
                // notifications.
                if (ProfileModel.SamReaderFlag == 1)
                {
                    m_currentKeyType = 0;
                }
                KeyStore_TypeSelection(m_currentKeyType);
                return m_currentKeyType;
            }
            set
            {
                m_currentKeyType = value;
                Notify("CurrentKeyType");
                KeyStore_TypeSelection(value);
            }
        }

        /// <summary>
        /// Old and new sides are always switched together. 0 selects the hardware store for both,
        /// and any other value, such as the initial 1, selects the software store for both.
        /// </summary>
        public void KeyStore_TypeSelection(int KeyType)
        {
            switch (KeyType)
            {
                case 0:
                        HWKeyStoreOld = true;
                        SWKeyStoreOld = false;
                        HWKeyStoreNew = true;
                        SWKeyStoreNew = false;
                        break;

                default:
                        HWKeyStoreOld = false;
                        SWKeyStoreOld = true;
                        HWKeyStoreNew = false;
                        SWKeyStoreNew = true;
                        break;
            }
        }

        /// <summary>
        /// Gets or sets if the New Key is a HW Key
        /// </summary>
        public bool? HWKeyStoreNew
        {
            get { return m_HWKeyStoreNew; }
            set { m_HWKeyStoreNew = value; Notify("HWKeyStoreNew"); }
        }

        /// <summary>
        /// Gets or sets if the new Key is a SW Key
        /// </summary>
        public bool? SWKeyStoreNew
        {
            get { return m_SWKeyStoreNew; }
            set { m_SWKeyStoreNew = value; Notify("SWKeyStoreNew"); }
        }
        /// <summary>
        /// Gets or sets if the Old Key is a HW Key
        /// </summary>
        public bool? HWKeyStoreOld
        {
            get { return m_HWKeyStoreOld; }
            set { m_HWKeyStoreOld = value; Notify("HWKeyStoreOld"); }
        }

        /// <summary>
        /// Gets or sets if the old Key is a SW Key
        /// </summary>
        public bool? SWKeyStoreOld
        {
            get { return m_SWKeyStoreOld; }
            set { m_SWKeyStoreOld = value; Notify("SWKeyStoreOld"); }
        }

        /// <summary>
        ///Stores the Number of the New Key
        /// </summary>
        public KeyValuePair<String, byte> SelectedKeyNumberNew
        {
            get { return m_SelectedKeyNumberNew; }
            set { m_SelectedKeyNumberNew = value; Notify("SelectedKeyNumberNew"); }
        }

        /// <summary>
        ///Stores the Version of the New Key
        /// </summary>
        public KeyValuePair<String, byte> SelectedKeyVersionNew
        {
            get { return m_SelectedKeyVersionNew; }
            set { m_SelectedKeyVersionNew = value; Notify("SelectedKeyVersionNew"); }
        }

        /// <summary>
        ///Stores the Number of the Old Key
        /// </summary>
        public KeyValuePair<String, byte> SelectedKeyNumberOld
        {
            get { return m_SelectedKeyNumberOld; }
            set { m_SelectedKeyNumberOld = value; Notify("SelectedKeyNumberOld"); }
        }

        /// <summary>
        ///Stores the Version of the Old Key
        /// </summary>
        public KeyValuePair<String, byte> SelectedKeyVersionOld
        {
            get { return m_SelectedKeyVersionOld; }
            set { m_SelectedKeyVersionOld = value; Notify("SelectedKeyVersionOld"); }
        }

        /// <summary>
        /// Gets or sets Bool for DivThis
        /// </summary>
        public Boolean? DiversifyAuthenticationChangeKey
        {
            get
            {
                return m_DiversifyAuthenticationChangeKey;
            }
            set
            {
                m_DiversifyAuthenticationChangeKey = value;
                // True also turns DiversificationMethodMFP on and false turns it off, while null
                // leaves it unchanged; the MFP change is notified before this property's own
                // notification.
                if ((m_DiversifyAuthenticationChangeKey ?? false) == true)
                {
                    DiversificationMethodMFP = true;
                }
                else
                {
                    if (m_DiversifyAuthenticationChangeKey == false)
                    {
                        DiversificationMethodMFP = false;
                    }
                }
                Notify("DiversifyAuthenticationChangeKey");
            }
        }

        /// <summary>
        /// Gets or sets Bool for DivAuthnewkey
        /// </summary>
        public Boolean? NewKeyDiversification
        {
            get
            {
                return m_NewKeyDiversification;
            }
            set
            {
                m_NewKeyDiversification = value;
                Notify("NewKeyDiversification");
            }
        }

        /// <summary>
        /// Gets or sets Bool for DivAutholdkey
        /// </summary>
        public Boolean? OldKeyDiversified
        {
            get
            {
                return m_OldKeyDiversified;
            }
            set
            {
                m_OldKeyDiversified = value;
                Notify("OldKeyDiversified");
            }
        }

        /// <summary>
        /// Gets or sets Bool for NewKeyDiversificationOneRound
        /// </summary>
        public Boolean? NewKeyDiversificationOneRound
        {
            get
            {
                return m_NewKeyDiversificationOneRound;
            }
            set
            {
                m_NewKeyDiversificationOneRound = value;
                Notify("NewKeyDiversificationOneRound");
            }
        }

        /// <summary>
        /// Gets or sets Bool for DivAutholdkeyrv
        /// </summary>
        public Boolean? OldKeyDiversifiedOneRound
        {
            get
            {
                return m_OldKeyDiversifiedOneRound;
            }
            set
            {
                m_OldKeyDiversifiedOneRound = value;
                Notify("OldKeyDiversifiedOneRound");
            }
        }

        /// <summary>
        /// Gets or sets Bool for DivMethod MFP
        /// </summary>
        public Boolean? DiversificationMethodMFP
        {
            get
            {
                return m_DiversificationMethodMFP;
            }
            set
            {
                m_DiversificationMethodMFP = value;
                Notify("DiversificationMethodMFP");
            }
        }

        /// <summary>
        /// Gets or setsString-List for DivInput
        /// </summary>
        public ObservableCollection<string> DivInputListChangeKey
        {
            get
            {
                return m_DivInputListChangeKey;
            }
            set
            {
                m_DivInputListChangeKey = value;
                Notify("DivInputListChangeKey");
            }
        }

        /// <summary>
        /// Gets or sets the selected item for DivInput
        /// </summary>
        public string SelectedDivInputChangeKey
        {
            get
            {
                return m_SelectedDivInputChangeKey;
            }

            set
            {
                m_SelectedDivInputChangeKey = value;
                Notify("SelectedDivInputChangeKey");
            }
        }

        /// <summary>
        /// Local KeyStore model 
        /// </summary>
        public KeyStoreSwModelContainer KeyStoreModel
        {

            get
            {
                // The presenter is resolved on every read, even when the cached copy already
                // exists.
                var module = m_container.Resolve<ModuleDESFirePresenterModel>();

                if (m_KeyStoreModel == null)
                {
                    // The copy is cloned only once here; later refreshes come from
                    // KeyStoreItemChanged, so edits to this copy do not touch the presenter's
                    // container.
                    m_KeyStoreModel = module.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }

                if (m_observer == null)
                {

                    // The observer watches the presenter's own container, not the clone, and calls
                    // KeyStoreItemChanged when its KeyStoreChanged property changes; keeping it in
                    // a field stops it from being collected.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(module.KeyStoreSwModel)

            .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }

                return m_KeyStoreModel;
            }
            set
            {
                // The setter only replaces the cached copy; it raises no notification and leaves
                // the observer registration as it is.
                m_KeyStoreModel = value;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// notifies subscribers when the local keystore changes
        /// </summary>
        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add
            {
                // Add and remove share m_eventLock so that concurrent subscriptions do not lose
                // each other's delegate updates.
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



        /// <summary>
        /// Event argument for the KeyStoreChanged event
        /// </summary>
        public class KeyStoreChangedEventArgs : EventArgs
        {
            /// <summary>
            /// KeyStoreItemChanged passes the model's own cached clone, so subscribers receive the
            /// same instance this model resolves keys against.
            /// </summary>
            private readonly KeyStoreSwModelContainer m_container;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="container">changed container</param>
            public KeyStoreChangedEventArgs(KeyStoreSwModelContainer container)
            {
                m_container = container;
            }

            /// <summary>
            /// Gets the changed key store container
            /// </summary>
            public KeyStoreSwModelContainer KeyStoreContainer
            {
                get { return m_container; }
            }
        }


        #region ISerializable

        public override void Serialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                // A null selection is written as the last entry of SecurityKeyListLight, so
                // Deserialize always reads a string in the first position.
                formatter.Serialize(stream, SelectedChangeKey == null ? StaticViewModel.Instance.SecurityKeyListLight.Last() : SelectedChangeKey);
                // The getters resolve both keys through KeyStoreHelpers before writing. New is
                // written before old, and Deserialize reads them back in that same order.
                formatter.Serialize(stream, SelectedKeyNew);
                formatter.Serialize(stream, SelectedKeyOld);
                formatter.Serialize(stream, DiversifyAuthenticationChangeKey);
                formatter.Serialize(stream, NewKeyDiversification);
                formatter.Serialize(stream, OldKeyDiversified);
                formatter.Serialize(stream, NewKeyDiversificationOneRound);
                formatter.Serialize(stream, OldKeyDiversifiedOneRound);
                formatter.Serialize(stream, DiversificationMethodMFP);
                formatter.Serialize(stream, DivInputListChangeKey);
                // A null selection falls back to the last list entry, so the stored selection is
                // always an entry of the stored list.
                formatter.Serialize(stream, SelectedDivInputChangeKey == null ? DivInputListChangeKey.Last() : SelectedDivInputChangeKey);
            }
            catch (Exception) { throw; }

        }

        public override void Deserialize(System.IO.Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                // Reading must follow the exact order used by Serialize; inserting or reordering a
                // value on one side corrupts every value after it.
                SelectedChangeKey = (string)formatter.Deserialize(stream);
                // The loaded keys go into the fallback slots rather than through the setters, so
                // they are matched against KeyStoreModel only when the key properties are next
                // read.
                m_DeserializedSelectedKeyNew = (IKeyStoreSWModel)formatter.Deserialize(stream);
                m_DeserializedSelectedKeyOld = (IKeyStoreSWModel)formatter.Deserialize(stream);
                // This setter may change DiversificationMethodMFP, but the stored MFP value is
                // read a few steps later and overrides it, so the saved state wins.
                DiversifyAuthenticationChangeKey = (Boolean?)formatter.Deserialize(stream);
                NewKeyDiversification = (Boolean?)formatter.Deserialize(stream);
                OldKeyDiversified = (Boolean?)formatter.Deserialize(stream);
                NewKeyDiversificationOneRound = (Boolean?)formatter.Deserialize(stream);
                OldKeyDiversifiedOneRound = (Boolean?)formatter.Deserialize(stream);
                DiversificationMethodMFP = (Boolean?)formatter.Deserialize(stream);
                // The list is restored before its selection. The selection is not checked against
                // the restored list.
                DivInputListChangeKey = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDivInputChangeKey = (string)formatter.Deserialize(stream);
               
            }
            catch (Exception) { throw; }
        }
        #endregion

        #region fields

        /// <summary>
        /// Lock object shared by the KeyStoreChanged add and remove accessors.
        /// </summary>
        private readonly object m_eventLock = new object();
        #endregion

        #region private members
        /// <summary>
        /// The constructor overwrites this empty default with the first security key of the shared
        /// list.
        /// </summary>
        private string m_SelectedChangeKey = "";
        private IUnityContainer m_container;
        private IKeyStoreSWModel m_SelectedKeyOld;
        private IKeyStoreSWModel m_SelectedKeyNew;
        /// <summary>
        /// Fallback keys used by the key properties' lookup; they are set by the property setters
        /// and by Deserialize.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKeyNew;
        private IKeyStoreSWModel m_DeserializedSelectedKeyOld;

        private readonly IEventAggregator m_eventAggregator;
        private IProvider m_provider;
        private KeyValuePair<string, byte> m_SelectedKeyNumberOld;
        private KeyValuePair<string, byte> m_SelectedKeyVersionOld;
        private KeyValuePair<string, byte> m_SelectedKeyNumberNew;
        private KeyValuePair<string, byte> m_SelectedKeyVersionNew;
        /// <summary>
        /// All diversification flags start off, so the command sends the 0xFFFF option until the
        /// user enables diversification.
        /// </summary>
        private Boolean? m_DiversifyAuthenticationChangeKey = false;
        private Boolean? m_NewKeyDiversification = false;
        private Boolean? m_OldKeyDiversified = false;
        private Boolean? m_NewKeyDiversificationOneRound = false;
        private Boolean? m_OldKeyDiversifiedOneRound = false;
        private Boolean? m_DiversificationMethodMFP = false;
        private Boolean? m_IsMasterKeyChangeKey = true;
        private ObservableCollection<string> m_DivInputListChangeKey;
        private string m_SelectedDivInputChangeKey = "";
        /// <summary>
        /// These start on the hardware store while m_currentKeyType starts at 1; the two agree only
        /// after CurrentKeyType is read or set.
        /// </summary>
        private Boolean? m_HWKeyStoreOld = true;
        private Boolean? m_SWKeyStoreOld = false;
        private Boolean? m_HWKeyStoreNew = true;
        private Boolean? m_SWKeyStoreNew = false;
        private int m_currentKeyType = 1;
        private KeyStoreSwModelContainer m_KeyStoreModel;
        /// <summary>
        /// The observer stays null until the first read of KeyStoreModel registers it.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;
        private RelayCommand m_Cmd_DESLightChangeKeyCommand;
        /// <summary>
        /// Backing delegate for KeyStoreChanged, changed only under m_eventLock and invoked by
        /// KeyStoreItemChanged.
        /// </summary>
        private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
        #endregion
    }
}
