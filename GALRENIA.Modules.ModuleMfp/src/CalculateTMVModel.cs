/*
 * Backs a screen that reads a TMI from the card and then computes a TMV through the Mfp provider,
 * showing every byte value as a masked hex string. The TMI command fills TMIValue, TMACInput,
 * TMACCounterUti and UIDValue. The TMV command turns those strings back into bytes and sends them
 * with the chosen key numbers and versions. Keys come either from hardware number/version lists or
 * from a cloned software key store that is refreshed whenever the presenter's store changes, with
 * CurrentKeyType switching between the two. Serialize and Deserialize share one fixed field order,
 * and a restored key is only resolved later by the SelectedKey getter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Resources;
using GALRENIA.Modules.PageManager.Core;
using System.Runtime.Serialization;
using System.IO;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using GALRENIA.Modules.KeyStore.Core;   

namespace GALRENIA.Modules.ModuleMfp
{
    public class CalculateTMVModel : BaseModel, ICalculateTMVModel
    {
        private IUnityContainer m_container;

        /// <summary>
        /// Resolved by the name "Mfp Provider"; it runs both commands and also decides whether they
        /// can execute.
        /// </summary>
        private IProvider m_provider;

        /// <summary>
        /// Holds what Clone returned for the presenter's key store, not the presenter's own object;
        /// it is replaced each time that store reports a change.
        /// </summary>
        private KeyStoreSwModelContainer m_KeyStoreModel;

        /// <summary>
        /// Kept in a field so the KeyStoreModel getter registers the change handler only once.
        /// </summary>
        private PropertyObserver<KeyStoreSwModelContainer> m_observer;

        private IKeyStoreSWModel m_SelectedKey;

        /// <summary>
        /// Maps two-digit hex labels to key numbers, filled in the constructor with 128 entries,
        /// "00" to "7F".
        /// </summary>
        private Dictionary<string, byte> m_KeyNumbers;

        private KeyValuePair<string, Byte> m_SelectedKeyNumber;

        //******************************************************************************
        //Change81 - addition of HW key version and HW key number(TMAC Ram Key Number and Version)
        //******************************************************************************

        private KeyValuePair<string, Byte> m_SelectedTMACRamKeyNumber;

        private KeyValuePair<string, Byte> m_SelectedTMACRamKeyVersion;

        /// <summary>
        /// These strings hold hex text in the ENTRYMASK format, and the TMV command parses them
        /// back into bytes.
        /// </summary>
        private string m_TMIValue = "";

        private string m_DataFilDiversificationVal = "";


        private string m_TMACCounterUti = "";


        private string m_TMACInput = "";

        private string m_UIDValue = "";

        private string m_TMVValue = "";

        private Dictionary<string, byte> m_KeyVersionContainer;
        private KeyValuePair<string, Byte> m_SelectedKeyVersion;

        private bool? m_IsDivChkd = false;

        private int m_currentKeyType;

        /// <summary>
        /// A key read back by Deserialize; it stays here until the SelectedKey getter passes it to
        /// KeyStoreHelpers.GetSelectedKey.
        /// </summary>
        private IKeyStoreSWModel m_DeserializedSelectedKey;

        private RelayCommand m_Cmd_DESGetTMICommand;

        private RelayCommand m_Cmd_DESCalculateTMVCommand;

        private bool? m_HWKeyStore = false;

         /// <summary>
         /// Backing delegate for the custom KeyStoreChanged event; subscribe and unsubscribe go
         /// through m_eventLock so concurrent callers do not lose each other's handlers.
         /// </summary>
         private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
  
         private readonly object m_eventLock = new object();  


        public CalculateTMVModel(IUnityContainer container)
            : base("TMI and TMV", container)
        {

            m_container = container;
            m_provider = m_container.Resolve<IProvider>("Mfp Provider");

            m_KeyNumbers = new Dictionary<string, byte>();
            // Builds labels with the X2 format, so i = 10 gives "0A" and i = 127 gives "7F".
            for (int i = 0; i <= 0x7f; i++)
            {
                m_KeyNumbers.Add(String.Format("{0:X2}", i), (byte)i);
            }
            m_SelectedKeyNumber = m_KeyNumbers.First();

            //begin Change81
            m_KeyVersionContainer = new Dictionary<string, byte>();
            // Same labelling over the full byte range, 256 entries from "00" to "FF".
            for (int i = 0; i <= 255; i++)
            {
                m_KeyVersionContainer.Add(String.Format("{0:X2}", i), (byte)i);
            }
            m_SelectedKeyVersion = m_KeyVersionContainer.First();

            // Defaults come from shared singleton lists; LINQ First throws
            // InvalidOperationException if either list is empty.
            m_SelectedTMACRamKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyNumbers.First();
            m_SelectedTMACRamKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyVersion.First();
            //end Change81
        }
       

        //begin Change81
        public KeyValuePair<string, Byte> SelectedTMACRamKeyNumber
        {
            get { return m_SelectedTMACRamKeyNumber; }
            set
            {
                m_SelectedTMACRamKeyNumber = value;
                Notify("SelectedTMACRamKeyNumber");
            }
        }

        public KeyValuePair<string, Byte> SelectedTMACRamKeyVersion
        {
            get { return m_SelectedTMACRamKeyVersion; }
            set
            {
                m_SelectedTMACRamKeyVersion = value;
                Notify("SelectedTMACRamKeyVersion");
            }
        }
        //end Change81

        public KeyStoreSwModelContainer KeyStoreModel
        {
            get
            {
                // The presenter model is resolved on every read, even when the clone and observer
                // already exist.
                ModuleMfpPresenterModel selModel = m_container.Resolve<ModuleMfpPresenterModel>();
                if (m_KeyStoreModel == null)
                {
                    // The as cast leaves the field null if Clone returns another type, so the
                    // clone is retried on the next read.
                    m_KeyStoreModel = selModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
                }
                if (m_observer == null)
                {
                    // The observer watches the presenter's original store, not this clone, and
                    // calls KeyStoreItemChanged when its KeyStoreChanged property changes.
                    m_observer = new PropertyObserver<KeyStoreSwModelContainer>(selModel.KeyStoreSwModel).RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
                }
                
                return m_KeyStoreModel;
            }
            set
            {
                // Raises no notification; a non-null value is kept until the next change event,
                // while null makes the next get clone again.
                m_KeyStoreModel = value;
           
            }
        }

        public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
        {
            add {
               lock(m_eventLock) {
                 m_KeyStoreChanged += value;
               }
            }
            remove {
               lock(m_eventLock) {
                 m_KeyStoreChanged -= value;
               }
            }
        }

        public int CurrentKeyType
        {
            get
            {
                // When SamReaderFlag is 1, the getter forces hardware over any stored choice;
                // every read also reapplies the HW/SW flags, which raises their notifications.
                if (ProfileModel.SamReaderFlag == 1)
                { m_currentKeyType = (int)KeyStoreType.HW; }

                KeyStore_TypeSelection(m_currentKeyType);

                return m_currentKeyType;
            }
            set
            {
                m_currentKeyType = value;
                Notify("CurrentKeyType");

                // Clearing the flag stops the getter from overriding the value just chosen here.
                ProfileModel.SamReaderFlag = 0;

                KeyStore_TypeSelection(value);


            }
        }

        /// <summary>
        /// Sets HWKeyStore and SWKeyStore as an opposite pair; any value other than HW or SW falls
        /// to the default and selects hardware.
        /// </summary>
        public void KeyStore_TypeSelection(int KeyType)
        {
            switch (KeyType)
            {
                case (int)KeyStoreType.HW:
                    {
                        HWKeyStore = true;
                        SWKeyStore = false;
                        break;
                    }

                case (int)KeyStoreType.SW:
                    {
                        HWKeyStore = false;
                        SWKeyStore = true;
                        break;
                    }


                default:
                    {
                        HWKeyStore = true;
                        SWKeyStore = false;
                        break;
                    }
            }
        }

        /// <summary>
        /// Starts true while m_HWKeyStore starts false, so the software store applies until a type
        /// selection runs.
        /// </summary>
        private bool? m_SWKeyStore = true;
        public bool? HWKeyStore
        {
            get
            {
                return m_HWKeyStore;
            }
            set
            {
                m_HWKeyStore = value;
                Notify("HWKeyStore");
            }
        }

        public bool? SWKeyStore
        {
            get
            {
                return m_SWKeyStore;
            }
            set
            {
                m_SWKeyStore = value;
                Notify("SWKeyStore");
            }
        }

        public Dictionary<string, byte> KeyNumbers
        {
            get { return m_KeyNumbers; }
        }

        public KeyValuePair<string, Byte> SelectedKeyNumber
        {
            get { return m_SelectedKeyNumber; }
            set
            {
                m_SelectedKeyNumber = value;
                Notify("SelectedKeyNumber");
            }
        }

        public Dictionary<string, byte> KeyVersionContainer
        {
                get {
                        return m_KeyVersionContainer;
                    }
        }

        public KeyValuePair<string, Byte> SelectedKeyVersion
        {
              get { return m_SelectedKeyVersion; }
              set
              {
                 m_SelectedKeyVersion = value;
                 Notify("SelectedKeyVersion");
              }
        }


        public IKeyStoreSWModel SelectedKey
        {
            get
            {
                // Reading this also runs the KeyStoreModel getter, creating the clone and observer
                // if needed; the explicit cast throws InvalidCastException if the container is not
                // an ObservableCollection of keys.
                m_SelectedKey = KeyStoreHelpers.GetSelectedKey(m_SelectedKey, m_DeserializedSelectedKey,
                    (ObservableCollection<IKeyStoreSWModel>)KeyStoreModel);

                return m_SelectedKey;
            }
            set
            {
                m_SelectedKey = value;
                Notify("SelectedKey");

            }
        }

        public string TMIValue
        {
            get
            {
                return m_TMIValue;
            }
            set
            {
                m_TMIValue = value;
                Notify("TMIValue");
            }
        }


        public string DataFilDiversificationVal
        {
            get
            {
                return m_DataFilDiversificationVal;
            }
            set
            {
                m_DataFilDiversificationVal = value;
                Notify("DataFilDiversificationVal");
            }
        }


        public string TMACCounterUti
        {
            get
            {
                return m_TMACCounterUti;
            }
            set
            {
                m_TMACCounterUti = value;
                Notify("TMACCounterUti");
            }
        }


        public string TMACInput
        {
            get
            {
                return m_TMACInput;
            }
            set
            {
                m_TMACInput = value;
                Notify("TMACInput");

            }
        }

        public string UIDValue
        {
            get
            {
                return m_UIDValue;
            }
            set
            {
                m_UIDValue = value;
                Notify("UIDValue");
            }
        }

        public string TMVValue
        {
            get
            {
                return m_TMVValue;
            }
            set
            {
                m_TMVValue = value;
                Notify("TMVValue");
            }
        }

        /// <summary>
        /// Nullable so a third state can be stored; Serialize and Deserialize carry it as bool?.
        /// </summary>
        public bool? IsDivChkd
        {
            get
            {
                return m_IsDivChkd;
            }
            set
            {
                m_IsDivChkd = value;
              
              Notify("IsDivChkd");
            }
        }

        #region RelayCommand
        public ICommand Cmd_DESGetTMICommand
        {
            get
            {
                // Created on first read and then reused; both commands share CanExecuteCommand.
                return m_Cmd_DESGetTMICommand ?? (m_Cmd_DESGetTMICommand = new RelayCommand(ExecuteGetTMICommand,CanExecuteCommand));
            }

        }

        public ICommand Cmd_DESCalculateTMVCommand
        {
            get
            {
                return m_Cmd_DESCalculateTMVCommand ?? (m_Cmd_DESCalculateTMVCommand = new RelayCommand(ExecuteCalculateTMVCommand,CanExecuteCommand));
            }

        }
        #endregion
   
         private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
         {
             ModuleMfpPresenterModel selModel = m_container.Resolve<ModuleMfpPresenterModel>();
             // Re-clones from the presenter so this screen sees the updated key list.
             m_KeyStoreModel = selModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

             // Copying the delegate first means an unsubscribe between the null check and the call
             // cannot leave a null to invoke.
             var eventHandler = m_KeyStoreChanged;
            if(eventHandler != null)
            { 
                eventHandler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
            }
         }

        private void ExecuteGetTMICommand(object arg)
        {
            // BeginInvoke only queues the work, so the command returns before the TMI is read and
            // all property updates happen on the dispatcher thread.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {
                ActionService.MfpData mfpInputArgs = new ActionService.MfpData();

                // GetTMI is sent with an empty argument map.
                ActionService.MfpData mfpOutputArgs = m_provider.ExecuteMfpCommand("GetTMI", mfpInputArgs);

                // Unlike the TMV path, the status is not checked here; the indexer throws
                // KeyNotFoundException if "TMI" is absent, and a null first element skips only
                // this block.
                if (mfpOutputArgs.ArgumentMap["TMI"][0] != null)
                {
                    byte[] tmiBuffer = (byte[])(mfpOutputArgs.ArgumentMap["TMI"][0] as byte[]).Clone();
                    TMIValue = tmiBuffer.ByteArrayToString2(MaskType.ENTRYMASK);
                    // TMACInput is seeded with the same text, so the next TMV calculation uses the
                    // TMI just read unless it is edited.
                    TMACInput = TMIValue;
                    // The counter comes from the CommObjectsISO singleton, not from this command's
                    // output.
                    TMACCounterUti = CommObjectsISO.Instance.TMC_val ;

                }


                // A different IProvider, from the ISO layers module and resolved by the name
                // "Provider", supplies the UID.
                GALRENIA.Modules.ModuleISOlayers.IProvider isoProvider = m_container.Resolve<GALRENIA.Modules.ModuleISOlayers.IProvider>("Provider");
                byte[] uidBuffer = (byte[])isoProvider.SelectedUid;
                // Runs even when no TMI came back, so the UID is refreshed in either case.
                UIDValue = uidBuffer.ByteArrayToString2(MaskType.ENTRYMASK);
            }));
        }



        private void ExecuteCalculateTMVCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
            {

                //begin Change81
                byte content_key_nr = SelectedKeyNumber.Value;
                byte content_key_ver = SelectedKeyVersion.Value;
                byte tmac_key_nr = SelectedTMACRamKeyNumber.Value;
                byte tmac_key_ver = SelectedTMACRamKeyVersion.Value;

                byte[] SWKey = null;
                string KeyType = "AES 128";

                // Compared with true because the property is bool?, so null is treated like
                // hardware.
                if ((SWKeyStore) == true)
                {
                    // Requires SelectedKey to be non-null in software mode; SWKey is only filled
                    // here, so hardware mode sends null.
                    content_key_nr = SelectedKey.KeyNr;
                    SWKey = SelectedKey.SelectedKey.Clone() as byte[];
                    KeyType = SelectedKey.KeyType;
                    content_key_ver = SelectedKey.SelectedKeyVersion;
                }
                // Passed to the provider unchanged as a byte.
                byte Option = 0xff;
                //end Change81

                ActionService.MfpData mfpInputArgs = new ActionService.MfpData();

          
                // Each map entry is a list holding the value first and its Type second.
                mfpInputArgs.ArgumentMap.Add("Option",new List<object> { Option, typeof(byte) });
                mfpInputArgs.ArgumentMap.Add("UseSWKeyStore", new List<object> { SWKeyStore, typeof(bool) });
                mfpInputArgs.ArgumentMap.Add("TMACKeyNo", new List<object> { content_key_nr, typeof(byte) });
                mfpInputArgs.ArgumentMap.Add("TMACKeyVer", new List<object> { content_key_ver, typeof(byte) });
                mfpInputArgs.ArgumentMap.Add("SWKey", new List<object> { SWKey, typeof(byte[]) });
                mfpInputArgs.ArgumentMap.Add("KeyType", new List<object> { KeyType, typeof(string) });
            
                mfpInputArgs.ArgumentMap.Add("TMACRamKeyNo", new List<object> { tmac_key_nr, typeof(byte) });
                mfpInputArgs.ArgumentMap.Add("TMACRamKeyVer", new List<object> { tmac_key_ver, typeof(byte) });            
                // Strings are parsed with the same ENTRYMASK used to display them, so a displayed
                // value round-trips to its bytes.
                mfpInputArgs.ArgumentMap.Add("DivInput", new List<object> { DataFilDiversificationVal.StringToByteArray(MaskType.ENTRYMASK), typeof(byte[]) });
                mfpInputArgs.ArgumentMap.Add("TMC", new List<object> { TMACCounterUti.StringToByteArray(MaskType.ENTRYMASK), typeof(byte[]) });
                mfpInputArgs.ArgumentMap.Add("UID", new List<object> { UIDValue.StringToByteArray(MaskType.ENTRYMASK), typeof(byte[]) });
                mfpInputArgs.ArgumentMap.Add("TMI", new List<object> { TMACInput.StringToByteArray(MaskType.ENTRYMASK), typeof(byte[]) });

                ActionService.MfpData mfpOutputArgs = m_provider.ExecuteMfpCommand("CalculateTMV", mfpInputArgs);

                // TMVValue changes only when the status is MfpMethodPass and a TMV is present;
                // otherwise the earlier result stays on screen.
                if (mfpOutputArgs.Status == (int)MFP_Status.MfpMethodPass && mfpOutputArgs.ArgumentMap["TMV"][0] != null)
                {
                    byte[] tmvBuffer = (byte[])(mfpOutputArgs.ArgumentMap["TMV"][0] as byte[]).Clone();
                    TMVValue = tmvBuffer.ByteArrayToString2(MaskType.ENTRYMASK);
                }
            }));
        }

        /// <summary>
        /// Intentionally empty; all work runs through the two relay commands.
        /// </summary>
        public override void Execute()
        {
        }
        //*******************************************************
        //This method checks un-instantied IMfp and is added specifically to this command model class.
        //*******************************************************
        private bool CanExecuteCommand(object arg)
        {
            // Both commands are enabled or disabled together, based only on the provider's answer.
            return m_provider.CanExecuteMfpPCSCCommand(); 
           
        }
        /// <summary>
        /// Writes eight values in a fixed order that Deserialize must read back in the same order.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, TMIValue);
                formatter.Serialize(stream, DataFilDiversificationVal);
                
                // Goes through the getter, so the key is resolved by KeyStoreHelpers before it is
                // written.
                formatter.Serialize(stream, SelectedKey);
                formatter.Serialize(stream, TMACCounterUti);
                formatter.Serialize(stream, TMACInput);
                formatter.Serialize(stream, UIDValue);
                formatter.Serialize(stream, TMVValue);
                formatter.Serialize(stream, IsDivChkd);
           
            }
            catch (Exception)
            {
                throw;

            }
        }

        //********************************************************************************
        //This method deserializes command model and updates the command screen.
        //********************************************************************************
        public override void Deserialize(Stream stream, IFormatter formatter)
        {
            try
            {
                TMIValue = (string)formatter.Deserialize(stream);
                DataFilDiversificationVal = (string)formatter.Deserialize(stream);
                // Stored in the field rather than through SelectedKey, so no notification fires;
                // the getter picks it up on the next read.
                m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
                TMACCounterUti = (string)formatter.Deserialize(stream);
                TMACInput = (string)formatter.Deserialize(stream);
                UIDValue = (string)formatter.Deserialize(stream);
                TMVValue = (string)formatter.Deserialize(stream);
                IsDivChkd = (bool?)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
                throw;

            }
        }

    }
}
