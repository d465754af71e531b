/*
 * Drives a change-key screen for a card reached through the provider that the Unity container
 * registers as "Ntagi2cProvider". Bound properties hold the card key slot, the old and new key
 * numbers and versions, the software key store choices and the diversification switches, and each
 * setter raises a change notification. When the command runs, it reads these values on the
 * dispatcher, folds the diversification switches into one bit mask, and passes everything to the
 * provider's "Change Key" command as a named argument map. A cloned copy of the shared software
 * key store is refreshed whenever the original reports a change, and KeyStoreChanged subscribers
 * then receive the new copy. Choosing key store type 0 or 1 switches the hardware and software
 * flags for the old and new key together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Input;
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.KeyStore;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Resources;
using GALRENIA.Modules.ProfileManager.Core;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleISOlayers.Core;
using GALRENIA.Modules.ModuleRwd.Core;
using GALRENIA.Modules.ModuleISOlayers;
using GALRENIA.Modules.ModuleDESFire;

namespace GALRENIA.Modules.ModuleNtagi2c
  {
  /// <summary>
  /// Exposes the change-key state and command through INTAG413DNAChangeKeyModel; the base class
  /// gets the title "Change Key " and the container.
  /// </summary>
  internal class NTAG413DNAChangeKeyModel : BaseModel, INTAG413DNAChangeKeyModel
    {
    #region Private variables

    private IUnityContainer m_container;
    private IProvider m_provider;
    private readonly IEventAggregator m_eventAggregator;
    /// <summary>
    /// Starts at 1, which selects the software store for both keys; the CurrentKeyType getter
    /// forces it to 0 whenever ProfileModel.SamReaderFlag is 1.
    /// </summary>
    private int m_currentKeyType = 1;

    /// <summary>
    /// In each pair the string is the shown label and the byte is the value sent to the card; the
    /// constructor takes the first entries of the shared hardware lists.
    /// </summary>
    private KeyValuePair<string, byte> m_SelectedKeyNumberOld;
    private KeyValuePair<string, byte> m_SelectedKeyVersionOld;
    private KeyValuePair<string, byte> m_SelectedKeyNumberNew;
    private KeyValuePair<string, byte> m_SelectedKeyVersionNew;

    private bool? m_IsChangekeyEnable = true;

    /// <summary>
    /// Lazily built clone of the presenter's software key store; the KeyStoreModel getter fills it
    /// and KeyStoreItemChanged replaces it.
    /// </summary>
    private KeyStoreSwModelContainer m_KeyStoreModel;

    private IKeyStoreSWModel m_SelectedKeyOld;
    private IKeyStoreSWModel m_SelectedKeyNew;

    /// <summary>
    /// Holds the last key assigned through the matching setter; it is passed with the current key
    /// and the store to KeyStoreHelpers.GetSelectedKey on every read.
    /// </summary>
    private IKeyStoreSWModel m_DeserializedSelectedKeyNew = null;
    private IKeyStoreSWModel m_DeserializedSelectedKeyOld = null;

    /// <summary>
    /// Created once, in the KeyStoreModel getter, and it watches the presenter's original store,
    /// not the clone held here.
    /// </summary>
    private PropertyObserver<KeyStoreSwModelContainer> m_observer;

    private EventHandler<KeyStoreChangedEventArgs> m_KeyStoreChanged;
    /// <summary>
    /// Guards the add and remove accessors of KeyStoreChanged so concurrent subscriptions do not
    /// race.
    /// </summary>
    private readonly object m_eventLock = new object();

    /// <summary>
    /// Nullable switches; every test in this class compares them with true, so null acts like
    /// false.
    /// </summary>
    private bool? m_DiversifyAuthenticationChangeKey = false;
    private bool? m_NewKeyDiversification = false;
    private bool? m_OldKeyDiversified = false;
    private bool? m_NewKeyDiversificationOneRound = false;
    private bool? m_OldKeyDiversifiedOneRound = false;
    private bool? m_DiversificationMethodMFP = false;
    private bool? m_IsMasterKeyChangeKey = true;



    #region ChangeKeyCommand Properties

    private List<string> m_ChangeKeyNumList;
    private string m_SelectedChangeKey = "";
    private string m_SelectedDivInputChangeKey = "";
    private bool? m_HWKeyStoreOld = true;
    private bool? m_SWKeyStoreOld = false;
    private bool? m_HWKeyStoreNew = true;
    private bool? m_SWKeyStoreNew = false;

    private ObservableCollection<String> m_DivInputListChangeKey;

    private RelayCommand m_Cmd_ChangeKeyCommand;

    #endregion
    #endregion

    #region Construction and Initialization

    /// <summary>
    /// Resolves the provider by name once, so every command and Clear act on that same instance.
    /// First() throws if the shared hardware number or version lists are empty.
    /// </summary>
    public NTAG413DNAChangeKeyModel(IUnityContainer container, IEventAggregator eventAggregator) : base("Change Key ", container)
      {
      m_container = container;

      m_eventAggregator = eventAggregator;
      m_provider = m_container.Resolve<IProvider>("Ntagi2cProvider");

      // create change key list ( value[00:04] )
      m_ChangeKeyNumList = new List<string>();
      for (byte i = 0; i < 0X05; i++)
        {
        m_ChangeKeyNumList.Add(string.Format("{0:X2}", i));
        }
      m_SelectedChangeKey = m_ChangeKeyNumList.First();


      m_SelectedKeyNumberOld = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
      m_SelectedKeyVersionOld = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();
      m_SelectedKeyNumberNew = GlobalStaticKeyNumbersViewModel.Instance.HWKeyNumbers.First();
      m_SelectedKeyVersionNew = GlobalStaticKeyNumbersViewModel.Instance.HWKeyVersion.First();

      // Clear runs on the UI thread whenever a profile closes, the RF field resets or the field
      // goes off; the final true keeps the subscriber alive for as long as the aggregator holds
      // it.
      m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(Clear, ThreadOption.UIThread, true);
      m_eventAggregator.GetEvent<RfResetEvent>().Subscribe(Clear, ThreadOption.UIThread, true);
      m_eventAggregator.GetEvent<FieldOffEvent>().Subscribe(Clear, ThreadOption.UIThread, true);
      }

    #endregion

    #region IChangeKeyModel Members

    /// <summary>
    /// Explicit accessors let the add and remove operations take m_eventLock.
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
    /// Resolves the presenter model on every read, but clones its store only on the first read and
    /// registers the observer only once; later reads return the cached clone.
    /// </summary>
    public KeyStoreSwModelContainer KeyStoreModel
      {
      get
        {
        ModuleDESFirePresenterModel m_DESFireModel = m_container.Resolve<ModuleDESFirePresenterModel>();
        if (m_KeyStoreModel == null)
          {
          m_KeyStoreModel = m_DESFireModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;
          }

        if (m_observer == null)
          {
          m_observer = new PropertyObserver<KeyStoreSwModelContainer>(m_DESFireModel.KeyStoreSwModel)
              .RegisterHandler(n => n.KeyStoreChanged, KeyStoreItemChanged);
          }
        return m_KeyStoreModel;
        }
      // Replaces the clone without raising a notification; KeyStoreItemChanged raises its own
      // event afterwards.
      set
        {
        m_KeyStoreModel = value;
        }
      }

    /// <summary>
    /// Each read re-resolves the selection against the current store and writes the result back to
    /// the field.
    /// </summary>
    public IKeyStoreSWModel SelectedKeyOld
      {
      get
        {
        m_SelectedKeyOld = KeyStoreHelpers.GetSelectedKey(m_SelectedKeyOld, m_DeserializedSelectedKeyOld, KeyStoreModel);
        return m_SelectedKeyOld;
        }
      set
        {
        m_SelectedKeyOld = value;
        m_DeserializedSelectedKeyOld = m_SelectedKeyOld;
        Notify("SelectedKeyOld");
        }
      }

    public IKeyStoreSWModel SelectedKeyNew
      {
      get
        {
        m_SelectedKeyNew = KeyStoreHelpers.GetSelectedKey(m_SelectedKeyNew, m_DeserializedSelectedKeyNew, KeyStoreModel);
        return m_SelectedKeyNew;
        }
      // After notifying, the setter re-evaluates the command's enabled state, because
      // ChangekeyDisable reads the new key's type.
      set
        {
        m_SelectedKeyNew = value;
        m_DeserializedSelectedKeyNew = m_SelectedKeyNew;
        Notify("SelectedKeyNew");
        ChangekeyDisable();
        }
      }

    #endregion


    #region ChangeKeyCommand Setter / Getter
    public List<string> ChangeKeyNumList
      {
      get { return m_ChangeKeyNumList; }
      set { m_ChangeKeyNumList = value; }
      }

    public string SelectedChangeKey
      {
      get { return m_SelectedChangeKey; }
      set
        {
        m_SelectedChangeKey = value;
        Notify("SelectedChangeKey");
        }
      }

    public bool? DiversifyAuthenticationChangeKey
      {
      get { return m_DiversifyAuthenticationChangeKey; }
      set
        {
        m_DiversifyAuthenticationChangeKey = value;
        Notify("DiversifyAuthenticationChangeKey");
        }
      }

    public bool? NewKeyDiversification 
      {
        get { return m_NewKeyDiversification; }
        set
        { 
          m_NewKeyDiversification = value;
          Notify("NewKeyDiversification");
        }
      }

    public bool? OldKeyDiversified
      {
      get { return m_OldKeyDiversified; }
      set
        {
        m_OldKeyDiversified = value;
        Notify("OldKeyDiversified");
        }
      }


    public bool? NewKeyDiversificationOneRound
      {
      get { return m_NewKeyDiversificationOneRound; }
      set
        {
        m_NewKeyDiversificationOneRound = value;
        Notify("NewKeyDiversificationOneRound");
        }
      }

    public bool? OldKeyDiversifiedOneRound
      {
      get { return m_OldKeyDiversifiedOneRound; }
      set
        {
        m_OldKeyDiversifiedOneRound = value;
        Notify("OldKeyDiversifiedOneRound");
        }
      }

    public bool? DiversificationMethodMFP
      {
      get { return m_DiversificationMethodMFP; }
      set
        {
        m_DiversificationMethodMFP = value;
        Notify("DiversificationMethodMFP");
        }
      }

    public ObservableCollection<String> DivInputListChangeKey
      {
      get { return m_DivInputListChangeKey; }
      set
        {
        m_DivInputListChangeKey = value;
        Notify("DivInputListChangeKey");
        }
      }

    public string SelectedDivInputChangeKey
      {
      get { return m_SelectedDivInputChangeKey; }
      set
        {
        m_SelectedDivInputChangeKey = value;
        Notify("SelectedDivInputChangeKey");
        }
      }

    /// <summary>
    /// The setter calls ChangekeyDisable, although that method reads only the key type and store
    /// selection.
    /// </summary>
    public bool? IsMasterKeyChangeKey
      {
      get { return m_IsMasterKeyChangeKey; }
      set
        {
        m_IsMasterKeyChangeKey = value;
        Notify("IsMasterKeyChangeKey");
        ChangekeyDisable();
        }
      }
    public bool? IsChangekeyEnable
      {
      get { return m_IsChangekeyEnable; }
      set
        {
        m_IsChangekeyEnable = value;
        Notify("IsChangekeyEnable");
        }
      }
    #endregion

    #region KeyType Properties

    /// <summary>
    /// Reading has side effects: it may force type 0, and it always reapplies
    /// KeyStore_TypeSelection, which raises four flag notifications on every read.
    /// </summary>
    public int CurrentKeyType
      {
      get
        {
        if (GALRENIA.Modules.ProfileManager.ProfileModel.SamReaderFlag == 1)
          {
          this.m_currentKeyType = 0;
          }
        KeyStore_TypeSelection(m_currentKeyType);
        return this.m_currentKeyType;
        }
      // Stores and notifies, switches both stores, then recomputes IsChangekeyEnable; that step
      // reads the getter again and may reset the value to 0.
      set
        {
        this.m_currentKeyType = value;
        Notify("CurrentKeyType");
        KeyStore_TypeSelection(value);
        ChangekeyDisable();
        }
      }

    public bool? HWKeyStoreNew
      {
      get { return m_HWKeyStoreNew; }
      set
        {
        m_HWKeyStoreNew = value;
        Notify("HWKeyStoreNew");
        }
      }

    public bool? SWKeyStoreNew
      {
      get { return m_SWKeyStoreNew; }
      set
        {
        m_SWKeyStoreNew = value;
        Notify("SWKeyStoreNew");
        }
      }

    public bool? HWKeyStoreOld
      {
      get { return this.m_HWKeyStoreOld; }
      set
        {
        m_HWKeyStoreOld = value;
        Notify("HWKeyStoreOld");
        }
      }

    public bool? SWKeyStoreOld
      {
      get { return m_SWKeyStoreOld; }
      set
        {
        m_SWKeyStoreOld = value;
        Notify("SWKeyStoreOld");
        }
      }
    #endregion

    #region Select Keynumber/version new/old Properties
    #region Select New Keynumber/version new/old Properties
    public KeyValuePair<string, byte> SelectedKeyNumberNew
      {
      get
        {
        return m_SelectedKeyNumberNew;
        }
      set
        {
        m_SelectedKeyNumberNew = value;
        Notify("SelectedKeyNumberNew");
        }
      }
    public KeyValuePair<string, byte> SelectedKeyVersionNew
      {
      get
        {
        return m_SelectedKeyVersionNew;
        }
      set
        {
        m_SelectedKeyVersionNew = value;
        Notify("SelectedKeyVersionNew");
        }
      }
    #endregion

    #region Select Old Keynumber/version new/old Properties
    public KeyValuePair<string, byte> SelectedKeyNumberOld
      {
      get
        {
        return m_SelectedKeyNumberOld;
        }
      set
        {
        m_SelectedKeyNumberOld = value;
        Notify("SelectedKeyNumberOld");
        }
      }
    public KeyValuePair<string, byte> SelectedKeyVersionOld
      {
      get
        {
        return m_SelectedKeyVersionOld;
        }
      set
        {
        m_SelectedKeyVersionOld = value;
        Notify("SelectedKeyVersionOld");
        }
      }
    #endregion
    #endregion

    #region RelayCommands

    /// <summary>
    /// Created on first access and reused afterwards; CanExecuteCommand asks the provider whether a
    /// command can run.
    /// </summary>
    public ICommand Cmd_NTAG413DNAChangeKeyCommand
      {
      get { return m_Cmd_ChangeKeyCommand ?? (m_Cmd_ChangeKeyCommand = new RelayCommand(ExecuteChangeKeyCommand, CanExecuteCommand)); }
      }

    #endregion

    #region Model Specific Command Methods

    /// <summary>
    /// Queued with BeginInvoke, so the method returns before the card is contacted; the properties
    /// are read when the delegate runs, not when the command fires.
    /// </summary>
    private void ExecuteChangeKeyCommand(object arg)
      {
      Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)delegate
      {
        Ntagi2cData ntag_props = new Ntagi2cData();

        // 0xFFFF marks "no diversification" and is replaced only when the diversify switch is
        // true.
        ushort DiversificationOptions = 0xFFFF;
        // Parses the selected hex text, for example "03" becomes 0x03.
        byte CardKeyNumber = HexStringConverter.StringToByte(SelectedChangeKey, MaskType.Hexadecimals);
        byte KeyNoOld = SelectedKeyNumberOld.Value;
        byte KeyVersionOld = SelectedKeyVersionOld.Value;
        byte KeyNoNew = SelectedKeyNumberNew.Value;
        byte KeyVersionNew = SelectedKeyVersionNew.Value;
        byte[] divInput = null;
        byte[] swKeyOld = null;
        byte[] swKeyNew = null;

        string KeyTypeOld = "DES";
        string KeyTypeNew = "DES";

        // With no application selected, slot 0x00 becomes 0x80 (0x00 & 0x3F = 0x00, then | 0x80 =
        // 0x80); other slots pass through unchanged.
        if (m_provider.IsAppSelected == false)
          {
          if (CardKeyNumber == 0x00)
            {
            CardKeyNumber &= 0x3F;
            CardKeyNumber |= 0x80;
            }
          }

        // The software store overrides the dropdown number and version and supplies the key bytes
        // and type; the bytes are cloned so later edits to the store do not change the array sent.
        if (SWKeyStoreOld == true)
          {
          KeyNoOld = SelectedKeyOld.KeyNr;
          swKeyOld = (byte[])SelectedKeyOld.SelectedKey.Clone();
          KeyTypeOld = SelectedKeyOld.KeyType;
          KeyVersionOld = SelectedKeyOld.SelectedKeyVersion;
          }

        if (SWKeyStoreNew == true)
          {
          KeyNoNew = SelectedKeyNew.KeyNr;
          swKeyNew = (byte[])SelectedKeyNew.SelectedKey.Clone();
          KeyTypeNew = SelectedKeyNew.KeyType;
          KeyVersionNew = SelectedKeyNew.SelectedKeyVersion;
          }

          // Include select options to the call
        if (DiversifyAuthenticationChangeKey == true)
          {
          divInput = null;
          // The mask starts at zero and each enabled switch ORs in its own bit; for example,
          // new-key and old-key diversification give 0x0002 | 0x0004 = 0x0006.
          DiversificationOptions = 0x00;

          if (NewKeyDiversification == true)
            {
            DiversificationOptions |= 0x0002;
            }

          if (DiversificationMethodMFP == true)
            {
            DiversificationOptions |= 0x0020;
            }

          if (NewKeyDiversificationOneRound == true)
            {
            DiversificationOptions |= 0x0008;
            }

          if (OldKeyDiversified == true)
            {
            DiversificationOptions |= 0x0004;
            }

          if (OldKeyDiversifiedOneRound == true)
            {
            DiversificationOptions |= 0x0010;
            }

          // The diversification input is taken as hex text from the selected entry and is sent
          // only when diversification is on.
          divInput = HexStringConverter.StringToByteArray(SelectedDivInputChangeKey, MaskType.Hexadecimals);
          }
        else
          {
          DiversificationOptions = 0xFFFF;
          divInput = null;
          }

        // Each entry pairs a value with its type under the name the provider reads; key arrays
        // remain null when the hardware store is used, and the type strings default to "DES".
        ntag_props.ArgumentMap.Add("DivOption", new List<object>() { DiversificationOptions, typeof(ushort) });
        ntag_props.ArgumentMap.Add("UseSWKeyStoreOld", new List<object>() { SWKeyStoreOld, typeof(bool) });
        ntag_props.ArgumentMap.Add("UseSWKeyStoreNew", new List<object>() { SWKeyStoreNew, typeof(bool) });
        ntag_props.ArgumentMap.Add("CardKeyNo", new List<object>() { CardKeyNumber, typeof(byte) });
        ntag_props.ArgumentMap.Add("KeyNoOld", new List<object>() { KeyNoOld, typeof(byte) });
        ntag_props.ArgumentMap.Add("KeyVersionOld", new List<object>() { KeyVersionOld, typeof(byte) });
        ntag_props.ArgumentMap.Add("KeyNoNew", new List<object>() { KeyNoNew, typeof(byte) });
        ntag_props.ArgumentMap.Add("KeyVersionNew", new List<object>() { KeyVersionNew, typeof(byte) });
        ntag_props.ArgumentMap.Add("SWKeyOld", new List<object>() { swKeyOld, typeof(byte[]) });
        ntag_props.ArgumentMap.Add("SWKeyNew", new List<object>() { swKeyNew, typeof(byte[]) });
        ntag_props.ArgumentMap.Add("DivInput", new List<object>() { divInput, typeof(byte[]) });
        ntag_props.ArgumentMap.Add("KeyTypeNew", new List<object>() { KeyTypeNew, typeof(string) });
        ntag_props.ArgumentMap.Add("KeyTypeOld", new List<object>() { KeyTypeOld, typeof(string) });

        // The returned data is not examined here.
        Ntagi2cData ret = m_provider.ExecuteNtagi2cCommand("Change Key", ntag_props);
        });
      
      }

    #endregion  

    #region Public Methods here

    /// <summary>
    /// Re-clones the presenter's current store so this model holds a fresh copy, then raises
    /// KeyStoreChanged with that copy. The handler is first copied to a local so that the null
    /// check and the call see the same delegate.
    /// </summary>
    void KeyStoreItemChanged(KeyStoreSwModelContainer container)
      {
      ModuleDESFirePresenterModel m_DESFireModel = m_container.Resolve<ModuleDESFirePresenterModel>();
      KeyStoreModel = m_DESFireModel.KeyStoreSwModel.Clone() as KeyStoreSwModelContainer;

      EventHandler<KeyStoreChangedEventArgs> handler = m_KeyStoreChanged;
      if (handler != null)
        {
        handler(this, new KeyStoreChangedEventArgs(m_KeyStoreModel));
        }
      }


    #endregion

    #region Private Methods here
    private void ChangekeyDisable()
      {
      // Only the software store (type 1) gates the button: it is enabled just when the new key's
      // type contains "AES". Under type 0 the flag is set. Reading CurrentKeyType
      // here also reapplies the store selection.
      if (CurrentKeyType == 1 )
        {
        if (SelectedKeyNew.KeyType.Contains("AES"))
          {
          IsChangekeyEnable = true;
          }
        else
          {
          IsChangekeyEnable = false;
          }
        }
      else
        {
        IsChangekeyEnable = true;
        }
      }

    /// <summary>
    /// Type 0 selects the hardware store for the old and new key; 1 and any other value select the
    /// software store. Each assignment raises its own notification.
    /// </summary>
    private void KeyStore_TypeSelection(int KeyType)
      {
      switch (KeyType)
        {
        case 0: HWKeyStoreOld = true;
          SWKeyStoreOld = false;
          HWKeyStoreNew = true;
          SWKeyStoreNew = false;
          break;

        case 1:
        default: HWKeyStoreOld = false;
          SWKeyStoreOld = true;
          HWKeyStoreNew = false;
          SWKeyStoreNew = true;
          break;
        }
      }
    #region Notification Handlers

    /// <summary>
    /// Resets only the provider's application flag, so slot 0x00 is again sent as 0x80 until
    /// something sets the flag again.
    /// </summary>
    void Clear(object arg)
      {

      m_provider.IsAppSelected = false;
      }

    #endregion

    public override void Execute()
      {
      }

    #region Command Action methodes
    /// <summary>
    /// Command availability depends entirely on the provider's state.
    /// </summary>
    private bool CanExecuteCommand(object arg)
      {
      return m_provider.CanExecuteNtagi2cCommand();
      }

    #endregion
    #endregion

    #region Serialization

    public override void Serialize(Stream stream, IFormatter formatter)
      {
      try
        {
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
        }
      catch (Exception)
        {
        throw;
        }
      }

    #endregion

    }
  }
