/*
 * This view model drives value-file operations on a DESFire card from a screen. Each command
 * handler runs on the dispatcher, fills a DesData argument map from the bound properties and
 * passes it by name to the provider's ExecuteDESFireCommand. Where the provider returns data, the
 * handler writes it back into notifying properties so the view refreshes. All nine commands are
 * created lazily, and all share one enable check that asks the provider. A hardware or software
 * key-store choice, held in the HWKeyStore and SWKeyStore flags, decides where the transaction MAC
 * key comes from. The software key store is a cloned copy that is refreshed whenever the
 * presenter's store changes. Serialize and Deserialize write and read a fixed sequence of values,
 * so their order must stay matched.
 */
namespace GALRENIA.Modules.ModuleDESFire
{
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
   using GALRENIA.Modules.ProfileManager;
   using GALRENIA.Resources;
   using static BraviNor.Hal.SamAV2;
   using System.Collections.ObjectModel;

    /// <summary>
    /// This class is a view model for the DESFire Value File Access view
    /// </summary>
   public class ValueFileAccessModel : BaseModel, IValueFileAccessModel
   {      
      /// <summary>
      /// The container interface for the unity.
      /// </summary>
      private IUnityContainer m_container;

      /// <summary>
      /// The interface for provider class.
      /// </summary>
      private IProvider m_provider;

      /// <summary>
      /// Current Key Type
      /// </summary>
      private int m_currentKeyType;
      /// <summary>
      /// Filled by GetKeyEntryDetails with a display name for the key type read from the SAM key
      /// entry; it is left unchanged when no known type code comes back.
      /// </summary>
      private string m_SelectedHwKey;
      /// <summary>
      /// HWKeyStore and SWKeyStore are set as an opposite pair by KeyStore_TypeSelection, and
      /// ExecuteCalculateTMVCommand tests SWKeyStore. GetKeyEntryDetails queries the SAM only when
      /// m_Sam is true.
      /// </summary>
      private System.Nullable<bool> m_HWKeyStore = true;
      private System.Nullable<bool> m_SWKeyStore = false;
      private System.Nullable<bool> m_Sam = false;

      /// <summary>
      /// The SAM interface for unity.      
      /// </summary>
      private readonly ISamDao m_SAMService;      
           
      /// <summary>
      /// Key Number
      /// </summary>
      private KeyValuePair<string, byte> m_SelectedKeyNumber;

      /// <summary>
      /// Key Version
      /// </summary>
      private KeyValuePair<string, byte> m_SelectedKeyVersion;

      /// <summary>
      /// Value File Number
      /// </summary>
      private string m_SelectedValueFileAccessFileID = "";

      /// <summary>
      /// Value File Value
      /// </summary>
      private string m_ValueFileValue = "";

      /// <summary>
      /// Value File Command Value Communication Value
      /// </summary>
      private string m_SelectedFileCmdValueCommType = "";

      /// <summary>
      /// Whether Is Sec Check AP ID checked
      /// </summary>
      private bool? m_IsSecApIdChkd = false;

      /// <summary>
      /// Whether Is ReturnTMAC checked
      /// </summary>
      private bool? m_IsReturnTMACChkd = false;

      /// <summary>
      /// Whether ExtendedLengthAPDUChkd is checked
      /// </summary>
      private bool? m_ExtendedLengthAPDUChkd = false;

      /// <summary>
      /// Transaction MAC Counter Reference
      /// </summary>
      private string m_TMACCounter = "";

      /// <summary>
      /// Transaction MAC Value Reference
      /// </summary>
      private string m_TMACValue = "";

      /// <summary>
      /// Selected Transaction MAC Reader ID
      /// </summary>
      private string m_SelectedTransactionMACReaderID = "";

      /// <summary>
      /// TMI Value
      /// </summary>
      private string m_TMIValue = "";

      /// <summary>
      /// The value of the Data file Diversification
      /// </summary>
      private string m_DataFilDiversificationVal = "";

      /// <summary>
      /// RAM key number passed as TMACRamKeyNo to the TMV calculation. It is taken from the
      /// hardware list even when the software key store supplies the main key.
      /// </summary>
      private KeyValuePair<string, byte> m_SelectedTMACRamKeyNumber;

      /// <summary>
      /// RAM key version passed as TMACRamKeyVer to the TMV calculation, starting at the first
      /// entry of the global hardware RAM version list.
      /// </summary>
      private KeyValuePair<string, byte> m_SelectedTMACRamKeyVersion;
      
      /// <summary>
      /// The KeyStore model
      /// </summary>
      private KeyStoreSwModelContainer m_KeyStoreModel;
      /// <summary>
      /// Observer for keystore container
      /// </summary>
      private GALRENIA.Modules.ControlsAndUtilities.Utilities.PropertyObserver<KeyStoreSwModelContainer> m_observer;
            
      /// <summary>
      /// The Selected Key when the user moves between tabs.
      /// </summary>
      private IKeyStoreSWModel m_SelectedKey;
      /// <summary>
      /// The DeserializedSelectedKey after the Deserialize method is called
      /// </summary>
      private IKeyStoreSWModel m_DeserializedSelectedKey;

      /// <summary>
      /// The CommitReaderID Command.
      /// </summary>
      private RelayCommand m_Cmd_DESCommitReaderIdCommand;

      /// <summary>
      /// The GetTMI Command.
      /// </summary>
      private RelayCommand m_Cmd_DESGetTMICommand;

      /// <summary>
      /// The CalculateTMV Command.
      /// </summary>
      private RelayCommand m_Cmd_DESCalculateTMVCommand;
      /// <summary>
      /// The GetValue Command.
      /// </summary>
      private RelayCommand m_Cmd_GetValueCommand;

      /// <summary>
      /// The Credit Command.
      /// </summary>
      private RelayCommand m_Cmd_CreditCommand;

      /// <summary>
      /// The Debit Command.
      /// </summary>
      private RelayCommand m_Cmd_DebitCommand;

      /// <summary>
      /// The LimitedCredit Command.
      /// </summary>
      private RelayCommand m_Cmd_LimitedCreditCommand;

      /// <summary>
      /// The Commit Command.
      /// </summary>
      private RelayCommand m_Cmd_CommitCommand;

      /// <summary>
      /// The Abort Command.
      /// </summary>
      private RelayCommand m_Cmd_AbortCommand;
     

      /// <summary>
      /// Value File IDs
      /// </summary>
      private ObservableCollection<string> m_ValueFileAccessFileID;
            
      /// <summary>
      /// Transaction MAC Reader ID
      /// </summary>
      private ObservableCollection<string> m_TransactionMACReaderID;

      /// <summary>
      /// Whether DIV Input is checked.
      /// </summary>
      private bool? m_IsDivChkd = false;

      /// <summary>
      /// Transaction MAC Counter CounterUtility Uti
      /// </summary>
      private string m_TMACCounterUti = "";

      /// <summary>
      /// Transaction MAC Input Reference
      /// </summary>
      private string m_TMACInput = "";

      /// <summary>
      /// UID value
      /// </summary>
      private string m_UIDValue = "";

      /// <summary>
      /// TMV Value
      /// </summary>
      private string m_TMVValue = "";

      /// <summary>
      /// The KeyStore changed event
      /// </summary>
      private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;

      /// <summary>
      /// lock object for events.
      /// </summary>
      private readonly object m_eventLock = new object();

      /// <summary>
      /// Resolves the provider under the registration name "Provider" and seeds every selection
      /// from global lists. Each First() call throws InvalidOperationException if its source list
      /// is empty, so those lists must be filled before this view model is built.
      /// </summary>
      public ValueFileAccessModel(IUnityContainer container)
         : base("Value File Access ", container)
      {
         // Set container
         m_container = container;
         //resolve Provider class object
         m_provider = container.Resolve<IProvider>("Provider");   

         m_ValueFileAccessFileID = new ObservableCollection<string>();

         // The bound is one, so the loop runs only for count 0 and the list holds a single file
         // ID.
         for (int count = 0; count < 0x1; count++)
         {
            // The format "{0:X2}" gives two upper-case hex digits, so count 0 becomes "00". The
            // handlers later parse this text back with HexStringConverter.StringToByte.
            m_ValueFileAccessFileID.Add(string.Format("{0:X2}", (byte)count));
         }
         // The selection must hold an entry of the list, or the bound selector would show nothing
         // chosen.
         m_SelectedValueFileAccessFileID = m_ValueFileAccessFileID.First();

         // Eight hex digits give the four bytes that Credit, Debit and LimitedCredit send as their
         // value when the user has typed nothing else.
         m_ValueFileValue = "00000000";

         // Starts from the first hardware key number. This assignment writes the field directly,
         // so the setter's SAM lookup does not run during construction.
         m_SelectedKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();

         m_SelectedKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();

         m_SelectedTMACRamKeyNumber = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyNumbers.First();

         m_SelectedTMACRamKeyVersion = GlobalStaticKeyNumbersViewModel.Instance.HWRamKeyVersion.First();

         // Each choice is 32 hex characters, so it converts to 16 bytes: sixteen 0x00 bytes or
         // sixteen 0xFF bytes when sent by ExecuteCommitReaderIdCommand.
         m_TransactionMACReaderID = new ObservableCollection<string> { "00000000000000000000000000000000", "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF" };

         m_SelectedTransactionMACReaderID = m_TransactionMACReaderID.First();

         // The handlers compare this text against fixed strings. A default that matches none of
         // them falls through to communication mode 0x00.
         m_SelectedFileCmdValueCommType = StaticViewModel.Instance.FileCmdDataCommType.First();

         m_TransactionMACReaderID = m_TransactionMACReaderID ?? new ObservableCollection<string>();
      }

      #region Command Property

      /// <summary>
      /// Gets Process Command.
      /// </summary>
      public ICommand Cmd_DESCommitReaderIdCommand
      {
         get
         {
            // Built once on first read and cached, so the view always binds the same instance.
            // Like every command here, it is enabled only when CanExecuteCommand says so.
            return m_Cmd_DESCommitReaderIdCommand ?? (m_Cmd_DESCommitReaderIdCommand = new RelayCommand(ExecuteCommitReaderIdCommand, CanExecuteCommand));
         }
      }

      /// <summary>
      /// Gets Process Command.
      /// </summary>
      public ICommand Cmd_DESGetTMICommand
      {
         get
         {
            // Cached in the same way; its handler sends EV2GetTMI with an empty argument map.
            return m_Cmd_DESGetTMICommand ?? (m_Cmd_DESGetTMICommand = new RelayCommand(ExecuteGetTMICommand, CanExecuteCommand));
         }
      }

      /// <summary>
      /// Gets CalculateTMV Command.
      /// </summary>
      public ICommand Cmd_DESCalculateTMVCommand
      {
         get
         {
            // Cached in the same way; its handler gathers the key, diversification, counter, UID
            // and TMI inputs for EV2CalculateTMV.
            return m_Cmd_DESCalculateTMVCommand ?? (m_Cmd_DESCalculateTMVCommand = new RelayCommand(ExecuteCalculateTMVCommand, CanExecuteCommand));
         }
      }

      /// <summary>
      /// Gets Cmd_DESGetValueCommand
      /// </summary>
      public ICommand Cmd_DESGetValueCommand
      {
         get
         {
            // Cached in the same way; its handler reads the selected value file and writes the
            // result into ValueFileValue.
            return m_Cmd_GetValueCommand ?? (m_Cmd_GetValueCommand = new RelayCommand(ExecuteGetValueCommand, CanExecuteCommand));
         }
      }

      /// <summary>
      /// Gets Cmd_DESCreditCommand.
      /// </summary>
      public ICommand Cmd_DESCreditCommand
      {
         get
         {
            // Cached in the same way; its handler sends the ValueFileValue bytes with EV2Credit.
            return m_Cmd_CreditCommand ?? (m_Cmd_CreditCommand = new RelayCommand(ExecuteCreditCommand, CanExecuteCommand));
         }
      }

      /// <summary>
      /// Gets Cmd_DESDebitCommand.
      /// </summary>
      public ICommand Cmd_DESDebitCommand
      {
         get
         {
            // Cached in the same way; its handler sends the ValueFileValue bytes with EV2Debit.
            return m_Cmd_DebitCommand ?? (m_Cmd_DebitCommand = new RelayCommand(ExecuteDebitCommand, CanExecuteCommand));
         }
      }

      /// <summary>
      /// Gets Cmd_DESLimitedCreditCommand.
      /// </summary>
      public ICommand Cmd_DESLimitedCreditCommand
      {
         get
         {
            // Cached in the same way; its handler sends the ValueFileValue bytes with
            // EV2LimitedCredit.
            return m_Cmd_LimitedCreditCommand ?? (m_Cmd_LimitedCreditCommand = new RelayCommand(ExecuteLimitedCreditCommand, CanExecuteCommand));
         }
      }

      /// <summary>
      /// Gets Cmd_DESCommitCommand.
      /// </summary>
      public ICommand Cmd_DESCommitCommand
      {
         get
         {
            // Cached in the same way; its handler sends EV2Commit and shows the returned TMC and
            // TMV.
            return m_Cmd_CommitCommand ?? (m_Cmd_CommitCommand = new RelayCommand(ExecuteCommitCommand, CanExecuteCommand));
         }
      }

      /// <summary>
      /// Gets Cmd_DESAbortCommand.
      /// </summary>
      public ICommand Cmd_DESAbortCommand
      {
         get
         {
            // Cached in the same way; its handler sends EV2Abort with no arguments.
            return m_Cmd_AbortCommand ?? (m_Cmd_AbortCommand = new RelayCommand(ExecuteAbortCommand, CanExecuteCommand));
         }
      }
      #endregion

      #region Control Properties

      /// <summary>
      /// Gets or sets Selected HW TMAC Ram KeyNumber
      /// </summary>
      public KeyValuePair<string, byte> SelectedTMACRamKeyNumber
      {
         get
         {
            return m_SelectedTMACRamKeyNumber;
         }

         set
         {
            m_SelectedTMACRamKeyNumber = value;
            // The text passed to Notify must match the property name exactly, or bindings on this
            // property will not refresh.
            Notify("SelectedTMACRamKeyNumber");
         }
      }

      /// <summary>
      /// Gets or sets Selected HW TMAC Ram KeyVersion
      /// </summary>
      public KeyValuePair<string, byte> SelectedTMACRamKeyVersion
      {
         get
         {
            return m_SelectedTMACRamKeyVersion;
         }

         set
         {
            m_SelectedTMACRamKeyVersion = value;
            Notify("SelectedTMACRamKeyVersion");
         }
      }

      /// <summary>
      /// Gets or sets the value of current key type in GUI
      /// </summary>
      public int CurrentKeyType
      {
         // Reading this property has side effects. When ProfileModel.SamReaderFlag is 1, the type
         // is forced to 1, which is hardware. KeyStore_TypeSelection then rewrites both key-store
         // flags on every read.
         get
         {
            if (ProfileModel.SamReaderFlag == 1)
            {
               m_currentKeyType = 1;
            }

            KeyStore_TypeSelection(m_currentKeyType);

            return m_currentKeyType;
         }

         set
         {
            m_currentKeyType = value;
            Notify("CurrentKeyType");
            // Clearing the shared flag stops later getter reads from forcing hardware again. The
            // value the user picked is therefore kept until something sets the flag back to 1.
            ProfileModel.SamReaderFlag = 0;

            KeyStore_TypeSelection(value);
         }
      }

      /// <summary>
      /// To Get Key Entry Details.
      /// </summary>
      public void GetKeyEntryDetails()
      {
         // keytype starts at 0 and is changed only by a successful SAM reply. If no reply is read,
         // the switch below either is skipped or takes case 0.
         int keytype = 0;
         SamData samData = null;
         KeyEntry keyEntry = null;
         // This condition reads CurrentKeyType, so it runs that getter's side effects, which can
         // force hardware and rewrite the key-store flags.
         if (m_Sam == true && CurrentKeyType == 1)
         {
            keytype = 0;
            samData = new SamData();

            // The key entry is requested only in AV2 mode. Otherwise samData stays a fresh object
            // that is never sent, and the check below depends only on its initial Status.
            if (CommObjects.Instance.SAMMode_AV2.Equals(true))
            {
               // Each argument map entry holds the value followed by its type. Here that is the
               // byte from the selected key number pair.
               samData.ArgumentMap.Add("KeyNo", new List<object> { this.SelectedKeyNumber.Value, typeof(byte) });
               samData = m_SAMService.Cmd_SAM_GetKeyEntry(samData);

               if ((samData != null) && (samData.Status == 0))
               {
                  // A status of 0 is taken as success. The first slot of "KeyEntry" holds the
                  // entry, and its key type is cast to int for the switch.
                  keyEntry = (KeyEntry)samData.ArgumentMap["KeyEntry"][0];
                  keytype = (int)keyEntry.SET.keyType;
               }
            }

            if ((samData != null) && (samData.Status == 0))
            {
               // The codes step by 8 from 0 to 64; for example, 32 selects "AES 128". Any other
               // code leaves the previous name in place.
               switch (keytype)
               {
                  case 0:
                  m_SelectedHwKey = "TDEA - DESFire";
                  break;
                  case 8:
                  m_SelectedHwKey = "TDEA - ISO 10116(CRC16)";
                  break;
                  case 16:
                  m_SelectedHwKey = "MIFARE";
                  break;
                  case 24:
                  m_SelectedHwKey = "3 Key TDEA - ISO 10116";
                  break;
                  case 32:
                  m_SelectedHwKey = "AES 128";
                  break;
                  case 40:
                  m_SelectedHwKey = "AES 192";
                  break;
                  case 48:
                  m_SelectedHwKey = "TDEA ISO 10116(CRC32)";
                  break;
                  case 56:
                  m_SelectedHwKey = "AES 256";
                  break;
                  case 64:
                  m_SelectedHwKey = "AES128 LRP";
                  break;
               }
            }
         }
      }

      /// <summary>
      /// Gets or sets  HW Selection Flag 
      /// </summary>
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

      /// <summary>
      /// Gets or sets  SW Selection Flag 
      /// </summary>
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
      /// <summary>
      /// To Select KeyStore Type
      /// </summary>
      /// <param name="KeyType">Key Type</param>
      public void KeyStore_TypeSelection(int KeyType)
      {
         // 1 selects the hardware store and 0 the software store. Any other value, for example 2,
         // falls to the default and selects hardware.
         int index = KeyType;

         switch (index)
         {
            case 1:
            HWKeyStore = true; 
            SWKeyStore = false; 
            break;

            case 0:
            HWKeyStore = false;
            SWKeyStore = true; 
            break;

            default:
            HWKeyStore = true;
            SWKeyStore = false ; 
            break;
         }
      }

      /// <summary>
      /// Gets or sets Selected HW SessionKeyNumber
      /// </summary>
      public KeyValuePair<string, byte> SelectedKeyNumber
      {
         get
         {
            return m_SelectedKeyNumber;
         }

         set
         {
            m_SelectedKeyNumber = value;
            // The new number is stored first so the SAM lookup reads it. The key-store type is
            // then re-applied through the CurrentKeyType getter, and the change notice is raised
            // last.
            GetKeyEntryDetails();

            KeyStore_TypeSelection(CurrentKeyType);
            Notify("SelectedKeyNumber");
         }
      }

      /// <summary>
      /// Gets or sets Selected HW SessionKeyVersion
      /// </summary>
      public KeyValuePair<string, byte> SelectedKeyVersion
      {
         get
         {
            return m_SelectedKeyVersion;
         }

         set
         {
            m_SelectedKeyVersion = value;
            Notify("SelectedKeyVersion");
         }
      }

      /// <summary>
      /// Gets or sets Observable collection of KeyStoreSwModelContainer.
      /// </summary>
      public KeyStoreSwModelContainer KeyStoreModel
      {
         get
         {
            // The presenter model is resolved on every read, but it is used here only for the
            // first clone and for attaching the observer.
            ModuleDESFirePresenterModel v_Model = m_container.Resolve<ModuleDESFirePresenterModel>();
            if (m_KeyStoreModel == null)
            {
               // The view works on a clone, so edits made here do not reach the presenter's
               // container. The clone is made once, when the field is first read as null.
               m_KeyStoreModel = v_Model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
            }

            if (m_observer == null)
            {
               // The observer watches the presenter's original container, not the clone. When its
               // KeyStoreChanged property changes, KeyStoreItemChanged swaps in a fresh clone.
               m_observer = new PropertyObserver<KeyStoreSwModelContainer>(v_Model.KeyStoreSwModel)
                   .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
            }

            return m_KeyStoreModel;
         }

         set
         {
            // The setter raises no change notice, so a view bound to KeyStoreModel is not told
            // when KeyStoreItemChanged replaces it.
            m_KeyStoreModel = value;
         }
      }

      /// <summary>
      /// EventHandler for KeyStoreChanged.
      /// </summary>
      public event EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged
      {
         add
         {
            // Adding and removing handlers are serialised on m_eventLock. KeyStoreItemChanged
            // copies the field to a local before invoking, so a removal made at the same moment
            // cannot empty it between the check and the call.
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
      /// Gets or sets Selected Key for Authenticate command.
      /// </summary>
      public IKeyStoreSWModel SelectedKey
      {
         get
         {
            // The key is worked out again on every read from three inputs: the current key, the
            // key restored by Deserialize and the cloned store. The result then replaces the
            // cached field.
            m_SelectedKey = KeyStoreHelpers.GetSelectedKey(m_SelectedKey, m_DeserializedSelectedKey, KeyStoreModel);
            return m_SelectedKey;
         }

         set
         {
            m_SelectedKey = value;
            Notify("SelectedKey");
         }
      }


      /// <summary>
      /// The file IDs offered for selection. Deserialize replaces the whole collection, not its
      /// items.
      /// </summary>
      public ObservableCollection<string> ValueFileAccessFileID
      {
         get
         {
            return m_ValueFileAccessFileID;
         }
         set
         {
            m_ValueFileAccessFileID = value;
            Notify("ValueFileAccessFileID");
         }
      }

      /// <summary>
      /// Two-digit hex text parsed into the file ID byte by the GetValue, Credit, Debit and
      /// LimitedCredit handlers.
      /// </summary>
      public string SelectedValueFileAccessFileID
      {
         get
         {
            return m_SelectedValueFileAccessFileID;
         }
         set
         {
            m_SelectedValueFileAccessFileID = value;
            Notify("SelectedValueFileAccessFileID");
         }
      }

      /// <summary>
      /// Shared by several commands: GetValue writes the card's value here, and Credit, Debit and
      /// LimitedCredit parse this text into the bytes they send.
      /// </summary>
      public string ValueFileValue
      {
         get
         {
            return m_ValueFileValue;
         }
         set
         {
            m_ValueFileValue = value;
            Notify("ValueFileValue");
         }
      }

      /// <summary>
      /// Compared with "Plain", "Plain + Maced" and "Fully Encipherd" to choose the communication
      /// mode, and in Commit the option byte.
      /// </summary>
      public string SelectedFileCmdValueCommType
      {
         get
         {
            return m_SelectedFileCmdValueCommType;
         }
         set
         {
            m_SelectedFileCmdValueCommType = value;
            Notify("SelectedFileCmdValueCommType");
         }
      }

      /// <summary>
      /// When true, the handlers set bit 0x80 in the file ID byte before sending it.
      /// </summary>
      public bool? IsSecApIdChkd
      {
         get
         {
            return m_IsSecApIdChkd;
         }
         set
         {
            m_IsSecApIdChkd = value;
            Notify("IsSecApIdChkd");
         }
      }

      /// <summary>
      /// Saved and restored with the other view state by Serialize and Deserialize.
      /// </summary>
      public bool? ExtendedLengthAPDUChkd
      {
         get
         {
            return m_ExtendedLengthAPDUChkd;
         }
         set
         {
            m_ExtendedLengthAPDUChkd = value;
            Notify("ExtendedLengthAPDUChkd");
         }
      }

      /// <summary>
      /// When true, Commit sets bit 0x01 in its option byte.
      /// </summary>
      public bool? IsReturnTMACChkd
      {
         get
         {
            return m_IsReturnTMACChkd;
         }
         set
         {
            m_IsReturnTMACChkd = value;
            Notify("IsReturnTMACChkd");
         }
      }

      /// <summary>
      /// Saved and restored with the other view state by Serialize and Deserialize.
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

      /// <summary>
      /// Hex text of the TMC bytes returned by a successful Commit.
      /// </summary>
      public string TMACCounter
      {
         get
         {
            return m_TMACCounter;
         }
         set
         {
            m_TMACCounter = value;
            Notify("TMACCounter");
         }
      }

      /// <summary>
      /// Hex text of the TMV bytes returned by a successful Commit.
      /// </summary>
      public string TMACValue
      {
         get
         {
            return m_TMACValue;
         }
         set
         {
            m_TMACValue = value;
            Notify("TMACValue");
         }
      }

      /// <summary>
      /// The reader ID choices. The collection is replaced as a whole when Deserialize restores it.
      /// </summary>
      public ObservableCollection<string> TransactionMACReaderID
      {
         get
         {
            return m_TransactionMACReaderID;
         }
         set
         {
            m_TransactionMACReaderID = value;
            Notify("TransactionMACReaderID");
         }
      }

      /// <summary>
      /// Hex text converted to bytes and sent as TMRI by ExecuteCommitReaderIdCommand.
      /// </summary>
      public string SelectedTransactionMACReaderID
      {
         get
         {
            return m_SelectedTransactionMACReaderID;
         }

         set
         {
            m_SelectedTransactionMACReaderID = value;
            Notify("SelectedTransactionMACReaderID");
         }
      }

      /// <summary>
      /// Hex text of the TMI bytes returned by a successful GetTMI.
      /// </summary>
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

      /// <summary>
      /// Gets or sets DataFilDiversificationVal.
      /// </summary>
      public string DataFilDiversificationVal
      {
         get
         {
            return m_DataFilDiversificationVal;
         }
         set
         {
            // Converted from hex text and sent as DivInput in the TMV calculation.
            m_DataFilDiversificationVal = value;
            Notify("DataFilDiversificationVal");
         }
      }

      /// <summary>
      /// Gets or sets TMAC Counter Uti.
      /// </summary>
      public string TMACCounterUti
      {
         get
         {
            return m_TMACCounterUti;
         }
         set
         {
            // Converted from hex text and sent as TMC in the TMV calculation. It is separate from
            // TMACCounter, which holds what Commit returned.
            m_TMACCounterUti = value;
            Notify("TMACCounterUti");
         }
      }

      /// <summary>
      /// Gets or sets TMAC Input.
      /// </summary>
      public string TMACInput
      {
         get
         {
            return m_TMACInput;
         }
         set
         {
            // Converted from hex text and sent as TMI in the TMV calculation.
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
            // Converted from hex text and sent as UID in the TMV calculation.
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
            // Hex text of the TMV bytes returned by the calculate command.
            m_TMVValue = value;
            Notify("TMVValue");
         }
      }

      /// <summary>
      /// To show the Key data in Main page
      /// </summary>
      /// <param name="container">The KeyStore.</param>
      private void KeyStoreItemChanged(KeyStoreSwModelContainer container)
      {
         // Replaces the local copy with a fresh clone of the presenter's store, so edits made
         // earlier on the old copy are dropped.
         ModuleDESFirePresenterModel v_Model = m_container.Resolve<ModuleDESFirePresenterModel>();
         KeyStoreModel = v_Model.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
         // Subscribers receive the new cloned model in the event arguments.
         EventHandler<KeyStoreChangedEventArgs> KeyStoreChanged = m_KeyStoreChanged;
         if (KeyStoreChanged != null)
         {
            KeyStoreChanged(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
         }
      }


      /// <summary>
      /// When Commit Reader ID command executed.
      /// </summary>
      /// <param name="arg">The arguments of command interface</param>
      private void ExecuteCommitReaderIdCommand(object arg)
      {
         // BeginInvoke queues the work on the dispatcher and returns at once. Properties are read
         // when the delegate runs, not when the command was clicked.
         this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
         {
            DesData desData = new DesData();
            desData.ArgumentMap.Add("TMRI", new List<object> { (byte[])HexStringConverter.StringToByteArray(
                                    this.SelectedTransactionMACReaderID, MaskType.Space), typeof(byte[]) });
            // The reader ID text is converted to bytes with MaskType.Space; for example, the all-F
            // choice becomes 16 bytes of 0xFF.
            DesData resData = m_provider.ExecuteDESFireCommand("EV2CommitReaderId", desData);

            if (resData.Status == 0)
            {
               byte[] encTMRIResults = null;

               // Only a status of 0 reaches this point. The returned bytes are copied, and no
               // property is updated from them.
               if (resData.ArgumentMap["EncTMRI"][0] != null)
               {
                  encTMRIResults = (byte[])(resData.ArgumentMap["EncTMRI"][0] as byte[]).Clone();
               }
            }
         });
      }

      /// <summary>
      /// When Get TMI command executed.
      /// </summary>
      /// <param name="arg">The arguments of command interface</param>
      private void ExecuteGetTMICommand(object arg)
      {
         this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
         {
            DesData desData = new DesData();
            // GetTMI takes no arguments, so the map is sent empty.
            DesData resData = m_provider.ExecuteDESFireCommand("EV2GetTMI", desData);
            if (resData.Status == 0)
            {
               byte[] TMIResult = null;

               if (resData.ArgumentMap["TMI"][0] != null)
               {
                  TMIResult = (byte[])(resData.ArgumentMap["TMI"][0] as byte[]).Clone();
                  // The copied TMI bytes are formatted as hex text with MaskType.Space, and the
                  // setter notifies the view.
                  TMIValue = HexStringConverter.ByteArrayToString2(TMIResult, MaskType.Space);
               }
            }
         });
      }

      /// <summary>
      /// When Calculate TMV command executed.
      /// </summary>
      /// <param name="arg">The arguments of command interface</param>
      private void ExecuteCalculateTMVCommand(object arg)
      {
         this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
         {
            byte keyNo;
            byte kVersion;
            byte ramKeyNo;
            byte ramKVersion;
            // Starts from the hardware selections, which are used when the hardware key store is
            // chosen.
            keyNo = SelectedKeyNumber.Value; // default selection
            kVersion = SelectedKeyVersion.Value; // default selection
            ramKeyNo = SelectedTMACRamKeyNumber.Value;
            ramKVersion = SelectedTMACRamKeyVersion.Value;
            byte[] key = null;
            string keyType = "DES";

            // With the software store chosen, the key number, key bytes, key type and version all
            // come from SelectedKey. The RAM key values stay from the hardware lists.
            if (SWKeyStore == true && SWKeyStore != null)
            {
               keyNo = SelectedKey.KeyNr;
               // Clone gives the provider its own array, so the selected key's stored bytes are
               // not shared with the call.
               key = SelectedKey.SelectedKey.Clone() as byte[];
               keyType = SelectedKey.KeyType;
               kVersion = SelectedKey.SelectedKeyVersion;
            }
            // The option byte is sent as 0xFF, with no setting on the view to change it.
            byte option = (byte)(0xFF);

            DesData desData = new DesData();
            desData.ArgumentMap.Add("Option", new List<object> { option, typeof(byte) });
            // The key-store flag goes along as well, so the provider gets both the hardware key
            // references and the software key, and the flag tells it which one to use.
            desData.ArgumentMap.Add("UseSWKeyStore", new List<object> { SWKeyStore, typeof(bool) });
            desData.ArgumentMap.Add("TMACKeyNo", new List<object> { keyNo, typeof(byte) });
            desData.ArgumentMap.Add("TMACKeyVer", new List<object> { kVersion, typeof(byte) });
            desData.ArgumentMap.Add("SWKey", new List<object> { key, typeof(byte[]) });
            desData.ArgumentMap.Add("KeyType", new List<object> { keyType, typeof(string) });
            desData.ArgumentMap.Add("TMACRamKeyNo", new List<object> { ramKeyNo, typeof(byte) });
            desData.ArgumentMap.Add("TMACRamKeyVer", new List<object> { ramKVersion, typeof(byte) });
            // The four hex fields are converted in this order: DivInput, TMC, UID and TMI. Each
            // goes under its own key in the map.
            desData.ArgumentMap.Add("DivInput", new List<object> { (byte[])HexStringConverter.StringToByteArray(
                                    DataFilDiversificationVal, MaskType.Space), typeof(byte[]) });
            desData.ArgumentMap.Add("TMC", new List<object> { (byte[])HexStringConverter.StringToByteArray(
                                    TMACCounterUti, MaskType.Space), typeof(byte[]) });
            desData.ArgumentMap.Add("UID", new List<object> { (byte[])HexStringConverter.StringToByteArray(
                                    UIDValue, MaskType.Space), typeof(byte[]) });
            desData.ArgumentMap.Add("TMI", new List<object> { (byte[])HexStringConverter.StringToByteArray(
                                    TMACInput, MaskType.Space), typeof(byte[]) });
            DesData resData = m_provider.ExecuteDESFireCommand("EV2CalculateTMV", desData);

            if (resData.Status == 0)
            {
               byte[] TMVResult = null;

               if (resData.ArgumentMap["TMV"][0] != null)
               {
                  TMVResult = (byte[])(resData.ArgumentMap["TMV"][0] as byte[]).Clone();
                  // On status 0 with a non-null TMV, the result is shown as hex text in TMVValue.
                  // A failed status leaves the previous value visible.
                  TMVValue = HexStringConverter.ByteArrayToString2(TMVResult, MaskType.Space);
               }
            }
         });
      }

      /// <summary>
      /// When Get Value command executed.
      /// </summary>
      /// <param name="arg">The arguments of command interface</param>
      private void ExecuteGetValueCommand(object arg)
      {
         this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
         {
            DesData desData = new DesData();
            // The selected ID text is parsed to a byte; for example, "00" becomes 0x00.
            byte fileID = (byte)HexStringConverter.StringToByte(this.SelectedValueFileAccessFileID, MaskType.Space);
            byte commMode = 0x00;
            // With the checkbox ticked, "00" becomes 0x80. The other bits keep the parsed ID.
            fileID = (byte)(fileID | ((this.IsSecApIdChkd == true) ? (byte)0x80 : (byte)0x00));

            // "Plain" maps to 0x00, "Plain + Maced" to 0x10 and "Fully Encipherd" to 0x30. Any
            // other text falls to 0x00, so the match must be exact, including spelling.
            if (SelectedFileCmdValueCommType == "Plain")
            {
               commMode = 0x00;
            }
            else if (SelectedFileCmdValueCommType == "Plain + Maced")
            {
               commMode = 0x10;
            }
            else if (SelectedFileCmdValueCommType == "Fully Encipherd")
            {
               commMode = 0x30;
            }

            else
            {
               commMode = 0x00;
            }

            desData.ArgumentMap.Add("CommMode", new List<object> { commMode, typeof(byte) });
            desData.ArgumentMap.Add("FileID", new List<object> { fileID, typeof(byte) });
            DesData resData = m_provider.ExecuteDESFireCommand("EV2GetValue", desData);

            if (resData.Status == 0)
            {
               byte[] valueResponse = null;

               if (resData.ArgumentMap["Value"][0] != null)
               {
                  valueResponse = (byte[])(resData.ArgumentMap["Value"][0] as byte[]).Clone();
                  // The read value replaces whatever the user typed, so a later Credit or Debit
                  // sends this value unless it is edited first.
                  ValueFileValue = HexStringConverter.ByteArrayToString2(valueResponse, MaskType.Space);
               }
            }
         });
      }

      /// <summary>
      /// When Credit command executed.
      /// </summary>
      /// <param name="arg">The arguments of command interface</param>
      private void ExecuteCreditCommand(object arg)
      {
         this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
         {
            DesData desData = new DesData();
            // File ID and mode are worked out exactly as in GetValue; only the value bytes are
            // added.
            byte FileID = (byte)HexStringConverter.StringToByte(SelectedValueFileAccessFileID, MaskType.Space);
            // The value text is converted to bytes; for example, the default "00000000" gives four
            // zero bytes.
            byte[] value = HexStringConverter.StringToByteArray(ValueFileValue, MaskType.Space);
            byte ComMode = 0x00;
            FileID = (byte)(FileID | ((IsSecApIdChkd == true) ? (byte)0x80 : (byte)0x00));

            if (SelectedFileCmdValueCommType == "Plain")
            {
               ComMode = 0x00;
            }
            else if (SelectedFileCmdValueCommType == "Plain + Maced")
            {
               ComMode = 0x10;
            }
            else if (SelectedFileCmdValueCommType == "Fully Encipherd")
            {
               ComMode = 0x30;
            }

            else
            {
               ComMode = 0x00;
            }

            desData.ArgumentMap.Add("CommMode", new List<object> { ComMode, typeof(byte) });
            desData.ArgumentMap.Add("FileID", new List<object> { FileID, typeof(byte) });
            desData.ArgumentMap.Add("Value", new List<object> { value, typeof(byte[]) });
            // The returned data is not examined, so a failed credit changes nothing on this view.
            // Commit and Abort are issued as separate commands.
            m_provider.ExecuteDESFireCommand("EV2Credit", desData);
         });
      }

      /// <summary>
      /// When Debit command executed.
      /// </summary>
      /// <param name="arg">The arguments of command interface</param>
      private void ExecuteDebitCommand(object arg)
      {
         this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
         {
            DesData desData = new DesData();
            // Built the same way as Credit, with the same ID bit 0x80 and mode mapping; only the
            // command name differs.
            byte FileID = (byte)HexStringConverter.StringToByte(this.SelectedValueFileAccessFileID, MaskType.Space);
            byte[] value = HexStringConverter.StringToByteArray(ValueFileValue, MaskType.Space);
            byte ComMode = 0x00;
            FileID = (byte)(FileID | ((this.IsSecApIdChkd == true) ? (byte)0x80 : (byte)0x00));

            if (SelectedFileCmdValueCommType == "Plain")
            {
               ComMode = 0x00;
            }
            else if (SelectedFileCmdValueCommType == "Plain + Maced")
            {
               ComMode = 0x10;
            }
            else if (SelectedFileCmdValueCommType == "Fully Encipherd")
            {
               ComMode = 0x30;
            }

            else
            {
               ComMode = 0x00;
            }

            desData.ArgumentMap.Add("CommMode", new List<object> { ComMode, typeof(byte) });
            desData.ArgumentMap.Add("FileID", new List<object> { FileID, typeof(byte) });
            desData.ArgumentMap.Add("Value", new List<object> { value, typeof(byte[]) });
            // As with Credit, the reply is ignored, and the change is settled later by Commit or
            // Abort.
            m_provider.ExecuteDESFireCommand("EV2Debit", desData);
         });
      }

      /// <summary>
      /// When Limited Credit command executed.
      /// </summary>
      /// <param name="arg">The arguments of command interface</param>
      private void ExecuteLimitedCreditCommand(object arg)
      {
         this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
         {
            DesData desData = new DesData();
            // Built the same way as Credit and Debit; only the command name sent differs.
            byte FileID = (byte)HexStringConverter.StringToByte(SelectedValueFileAccessFileID, MaskType.Space);
            byte[] value = HexStringConverter.StringToByteArray(ValueFileValue, MaskType.Space);
            byte ComMode = 0x00;
            FileID = (byte)(FileID | ((IsSecApIdChkd == true) ? (byte)0x80 : (byte)0x00));

            if (SelectedFileCmdValueCommType == "Plain")
            {
               ComMode = 0x00;
            }
            else if (SelectedFileCmdValueCommType == "Plain + Maced")
            {
               ComMode = 0x10;
            }
            else if (SelectedFileCmdValueCommType == "Fully Encipherd")
            {
               ComMode = 0x30;
            }

            else
            {
               ComMode = 0x00;
            }

            desData.ArgumentMap.Add("CommMode", new List<object> { ComMode, typeof(byte) });
            desData.ArgumentMap.Add("FileID", new List<object> { FileID, typeof(byte) });
            desData.ArgumentMap.Add("Value", new List<object> { value, typeof(byte[]) });
            // The reply is ignored here too; nothing on the view changes after the call.
            m_provider.ExecuteDESFireCommand("EV2LimitedCredit", desData);
         });
      }

      /// <summary>
      /// When Commit command executed.
      /// </summary>
      /// <param name="arg">The arguments of command interface</param>
      private void ExecuteCommitCommand(object arg)
      {
         this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
         {
            DesData desData = new DesData();
            byte option = 0x00;

            // Unlike the file commands, both "Plain + Maced" and "Fully Encipherd" map to 0x10
            // here; any other text gives 0x00.
            if (SelectedFileCmdValueCommType == "Plain")
            {
               option = 0x00;
            }
            else if (SelectedFileCmdValueCommType == "Plain + Maced")
            {
               option = 0x10;
            }
            else if (SelectedFileCmdValueCommType == "Fully Encipherd")
            {
               option = 0x10;
            }

            else
            {
               option = 0x00;
            }

            // Bit 0x01 is added when the return-TMAC box is ticked; for example, "Plain + Maced"
            // with the box ticked gives 0x11.
            option = (byte)(option | ((this.IsReturnTMACChkd == true) ? (byte)0x01 : (byte)0x00));

            desData.ArgumentMap.Add("Option", new List<object> { option, typeof(byte) });
            DesData resData = m_provider.ExecuteDESFireCommand("EV2Commit", desData);

            if (resData.Status == 0)
            {
               byte[] TMCRecieved = null;
               byte[] TMVRecieved = null;
               // TMC and TMV are checked separately, so one can be shown even when the other is
               // null.
               if (resData.ArgumentMap["TMC"][0] != null)
               {
                  TMCRecieved = (byte[])(resData.ArgumentMap["TMC"][0] as byte[]).Clone();
                  TMACCounter = HexStringConverter.ByteArrayToString2(TMCRecieved, MaskType.Space);
               }

               if (resData.ArgumentMap["TMV"][0] != null)
               {
                  TMVRecieved = (byte[])(resData.ArgumentMap["TMV"][0] as byte[]).Clone();
                  TMACValue = HexStringConverter.ByteArrayToString2(TMVRecieved, MaskType.Space);
               }
            }
         });
      }

      /// <summary>
      /// When Abort Value command executed.
      /// </summary>
      /// <param name="arg">The arguments of command interface</param>
      private void ExecuteAbortCommand(object arg)
      {
         this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
         {
            DesData desData = new DesData();
            // Abort sends an empty map, and its reply is ignored.
            m_provider.ExecuteDESFireCommand("EV2Abort", desData);
         });
      }

      /// <summary>
      /// A starting entry to code execution.
      /// </summary>
      public override void Execute()
      {
      }

      /// <summary>
      /// To Enable / Disable Command
      /// </summary>
      /// <param name="arg">The parameter for command interface</param>
      /// <returns>Enable/DisAble</returns>
      private bool CanExecuteCommand(object arg)
      {
         // Shared by all nine commands, so they are enabled or disabled together, following the
         // provider's answer.
         return m_provider.CanExecuteDESFireEV2Command();
      }

      /// <summary>
      /// Serialize class parameters.
      /// </summary>
      /// <param name="stream">Stream for serialize</param>
      /// <param name="formatter">formatter variable</param>
      public override void Serialize(Stream stream, IFormatter formatter)
      {
         // The order of these writes is the stored format, and Deserialize reads values back in
         // exactly this order. Any field added here must be added at the same position there.
         try
         {
            formatter.Serialize(stream, ValueFileAccessFileID);
            formatter.Serialize(stream, SelectedValueFileAccessFileID);
            formatter.Serialize(stream, ValueFileValue);
            formatter.Serialize(stream, SelectedFileCmdValueCommType);
            formatter.Serialize(stream, IsSecApIdChkd);
            formatter.Serialize(stream, ExtendedLengthAPDUChkd);
            formatter.Serialize(stream, IsReturnTMACChkd);
            formatter.Serialize(stream, TMACCounter);
            formatter.Serialize(stream, TMACValue);
            formatter.Serialize(stream, TransactionMACReaderID);
            formatter.Serialize(stream, SelectedTransactionMACReaderID);
            formatter.Serialize(stream, TMIValue);
            formatter.Serialize(stream, DataFilDiversificationVal);
            // Writing SelectedKey runs its getter, so the key resolved from the current key store
            // is what gets stored.
            formatter.Serialize(stream, SelectedKey);
            formatter.Serialize(stream, TMACCounterUti);
            formatter.Serialize(stream, TMACInput);
            formatter.Serialize(stream, UIDValue);
            formatter.Serialize(stream, TMVValue);
            formatter.Serialize(stream, IsDivChkd);
         }
         catch (Exception)
         {
            // The bare throw rethrows the exception with its original stack trace.
            throw;
         }
      }

      /// <summary>
      /// To Deserialize class parameters.
      /// </summary>
      /// <param name="stream">Stream for deserialize</param>
      /// <param name="formatter">Formatter variable</param>
      public override void Deserialize(Stream stream, IFormatter formatter)
      {
         try
         {
            // Each value is restored through its property setter, which raises change notices. A
            // stream written in a different order would fail these casts or put values in the
            // wrong fields.
            ValueFileAccessFileID = (ObservableCollection<string>)formatter.Deserialize(stream);
            SelectedValueFileAccessFileID = (string)formatter.Deserialize(stream);
            ValueFileValue = (string)formatter.Deserialize(stream);
            SelectedFileCmdValueCommType = (string)formatter.Deserialize(stream);
            IsSecApIdChkd = (bool?)formatter.Deserialize(stream);
            ExtendedLengthAPDUChkd = (bool?)formatter.Deserialize(stream);
            IsReturnTMACChkd = (bool?)formatter.Deserialize(stream);
            TMACCounter = (string)formatter.Deserialize(stream);
            TMACValue = (string)formatter.Deserialize(stream);
            TransactionMACReaderID = (ObservableCollection<string>)formatter.Deserialize(stream);
            SelectedTransactionMACReaderID = (string)formatter.Deserialize(stream);
            TMIValue = (string)formatter.Deserialize(stream);
            DataFilDiversificationVal = (string)formatter.Deserialize(stream);
            // The saved key goes into a separate field rather than the SelectedKey setter. The
            // next SelectedKey read passes it to KeyStoreHelpers.GetSelectedKey together with the
            // current store.
            m_DeserializedSelectedKey = (IKeyStoreSWModel)formatter.Deserialize(stream);
            TMACCounterUti = (string)formatter.Deserialize(stream);
            TMACInput = (string)formatter.Deserialize(stream);
            UIDValue = (string)formatter.Deserialize(stream);
            TMVValue = (string)formatter.Deserialize(stream);
            IsDivChkd = (bool?)formatter.Deserialize(stream);
         }
         catch (Exception)
         {
            // As in Serialize, the exception goes to the caller unchanged, and fields already
            // restored keep their new values.
            throw;
         }
      }
      #endregion
   }
}
