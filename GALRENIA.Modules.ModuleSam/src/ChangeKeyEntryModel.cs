/*
 * Holds the editable settings of one key entry and turns them into three provider commands: change
 * an entry, read it back, and disable it. The constructor fills the hex choice lists and keeps
 * separate A, B and C key lists for each key type. Setting SelectedKeyType points KeyAList,
 * KeyBList and KeyCList at that type's lists and sets the key length and whether key C may be
 * updated. The change command reads the bound properties when its queued delegate runs and packs
 * them into option, flag and KeyEntry objects for m_provider; the read command writes a returned
 * KeyEntry back into the same properties. Update flags are mirrored into the shared
 * OfflineChangeDisableKeyModel, and Serialize and Deserialize write and read one fixed sequence of
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using System.IO;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GALRENIA.Resources;
using GALRENIA.Modules.ProfileManager.Core;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Every property setter calls Notify with its own name. Each SAM command body and the radio
    /// command are queued on this object's Dispatcher, so those bodies read and write the bound
    /// properties on that dispatcher's thread rather than on the caller's.
    /// </summary>
    public class ChangeKeyEntryModel : BaseModel, IChangeKeyEntryModel
    {
        #region Declarations
        /// <summary>
        /// Named "SAMProvider" registration from the container. It gates the three SAM commands
        /// through CanExecuteSamAV1AV2Command and runs them by name through ExecuteSamCommand.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        private readonly IEventAggregator m_eventAggregator;

        //RESB-18517
        OfflineChangeDisableKeyModel changeDisableKeyModel;
        /// <summary>
        /// These labels serve three lookups: the keys of m_keyTypes, the case labels in the
        /// SelectedKeyType setter, and the labels built by the read-back switch. Changing a label's
        /// text changes all three at once, and a SelectedKeyType restored from a stream whose label
        /// no longer matches falls to the setter's default branch.
        /// </summary>
        private const string DES_DESFire4 = "TDEA - DESFire";
        private const string DES_ISO10116 = "TDEA - ISO 10116(CRC16)";
        private const string MIFARE = "MIFARE";
        private const string Three_Key_3DES_ISO10116 = "3 Key TDEA - ISO 10116";
        private const string AES128 = "AES 128";
        private const string AES192 = "AES 192";
        private const string DES_ISO_10116_CRC32 = "TDEA ISO 10116(CRC32)";
        /// <summary>
        /// This label maps to 24 in m_keyTypes, the same number as the three key TDEA label, so
        /// both send the same key type. The read-back switch has no case that builds this label, so
        /// reading an entry never selects it.
        /// </summary>
        private const string DAM_Default_Key = "DAM Default Key";

        #endregion
        #region Constructors
        /// <summary>
        /// Order in the body matters. changeDisableKeyModel is resolved before SelectedKeyNumber is
        /// set, because that setter writes into it. The key type is stored in the field and not
        /// through SelectedKeyType, because that setter indexes the per-type key lists, which are
        /// still null until further down.
        /// </summary>
        public ChangeKeyEntryModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base("KeyEntryManagement", container)
        {
            // The container is kept and also handed to the base constructor; the provider and the
            // shared model are both resolved from it here.
            m_container = container;

            //Get the reference of the provider instance thru' Unity
            m_provider = m_container.Resolve<IProvider>("SAMProvider");
            // Used only to subscribe to SamLoadedEvent at the end of the constructor.
            m_eventAggregator = eventAggregator;

            //RESB-18517
            changeDisableKeyModel = m_container.Resolve<OfflineChangeDisableKeyModel>();
            //Initializations
            m_keyTypes = new Dictionary<string, int>()
            {
                {DES_DESFire4, 0}, 
                {DES_ISO10116, 8}, 
                {MIFARE, 16}, 
                {Three_Key_3DES_ISO10116, 24}, 
                {AES128, 32}, 
                {AES192, 40}, 
                {DES_ISO_10116_CRC32, 48}, 
                {DAM_Default_Key, 24}
            };

            // Key numbers 0x00 to 0x7F, 128 entries, each written as "0x" plus two upper-case hex
            // digits. For example, 10 becomes "0x0A".
            m_keyNumbers = new ObservableCollection<string>();

            // A byte counter is fine here because it reaches 0x80 and the loop condition fails.
            for (byte i = 0; i <= 0x7F; i++)
            {
                m_keyNumbers.Add(string.Format("0x{0:X2}", i));
            }

            // One list of versions backs all three version selections, A, B and C.
            m_versions = new ObservableCollection<string>();

            // An int counter is needed for the 0x00 to 0xFF range: a byte counter always satisfies
            // i <= 0xFF and would wrap from 0xFF to 0 forever.
            for (var i = 0; i <= 0xFF; i++)
            {
                m_versions.Add(string.Format("0x{0:X2}", i));
            }
            // KeyVCEK offers the same 256 values as the versions, in a separate collection.
            m_KeyVCEK = new ObservableCollection<string>();
            for (var i = 0; i <= 0xFF; i++)
            {
                m_KeyVCEK.Add(string.Format("0x{0:X2}", i));
            }

            // KeyNoCEK offers 0x00 to 0x7F and then the two values 0xFE and 0xFF appended at the
            // end, 130 entries in all.
            m_KeyNoCEK = new ObservableCollection<string>();
            for (byte i = 0; i <= 0x7F; i++)
            {
                m_KeyNoCEK.Add(string.Format("0x{0:X2}", i));
            }
            m_KeyNoCEK.Add("0xFE");
            m_KeyNoCEK.Add("0xFF");

            // RefNoKUC offers 0x00 to 0x0F plus 0xFF, 17 entries.
            m_RefNoKUC = new ObservableCollection<string>();
            for (byte i = 0; i <= 0x0F; i++)
            {
                m_RefNoKUC.Add(string.Format("0x{0:X2}", i));
            }
            m_RefNoKUC.Add("0xFF");

            // DFKeyNo offers 0x00 to 0x0E, 15 entries. The read command inserts a value from the
            // device at the front if it is not already listed.
            m_DFKeyNo = new ObservableCollection<string>();
            for (byte i = 0; i <= 0x0E; i++)
            {
                m_DFKeyNo.Add(string.Format("0x{0:X2}", i));
            }

            // Assigned to the field directly. Going through SelectedKeyType here would run the
            // setter, which assigns the still-null per-type lists to KeyAList and then reads
            // KeyAList.Count, throwing NullReferenceException.
            m_selectedKeyType = m_keyTypes.First();
            // Set through the property, so the first key number is also pushed into
            // changeDisableKeyModel from the start.
            SelectedKeyNumber = m_keyNumbers.First();
            // All five masks start as MaskEnable. The change command passes each key's own mask to
            // HexStringConverter, while the single-byte fields always use MaskEnable.
            KeyAMask = MaskType.MaskEnable;
            KeyBMask = MaskType.MaskEnable;
            KeyCMask = MaskType.MaskEnable;

            // All three versions start at the first entry, "0x00".
            SelectedVersionKeyA = m_versions.First();
            SelectedVersionKeyB = m_versions.First();
            SelectedVersionKeyC = m_versions.First();

            // DFAIDMask applies to the DF AID conversion in the change command, and
            // OfflineCryptogramMask is stored and serialized.
            DFAIDMask = MaskType.MaskEnable;
            OfflineCryptogramMask = MaskType.MaskEnable;

            // The DF AID list starts with a single entry; the read command adds device values at
            // the front.
            m_DFAID = new ObservableCollection<string>
            {
                "0x000000"
            };
            // Each key type gets its own A, B and C collections. B and C are built as copies of A,
            // so they start with the same single entry but are separate objects that change
            // independently of A.
            m_DES_DESFire4KeysA = new ObservableCollection<string>
            {
                "0x00000000000000000000000000000000"
            };
            m_DES_DESFire4KeysB = new ObservableCollection<string>(m_DES_DESFire4KeysA);
            m_DES_DESFire4KeysC = new ObservableCollection<string>(m_DES_DESFire4KeysA);
            m_DES_ISO10116KeysA = new ObservableCollection<string>
            {
                "0x00000000000000000000000000000000"
            };
            m_DES_ISO10116KeysB = new ObservableCollection<string>(m_DES_ISO10116KeysA);
            m_DES_ISO10116KeysC = new ObservableCollection<string>(m_DES_ISO10116KeysA);
            m_MifareKeysA = new ObservableCollection<string> {"0x00000000000000000000000000000000"};
            m_MifareKeysB = new ObservableCollection<string>(m_MifareKeysA);
            m_MifareKeysC = new ObservableCollection<string>(m_MifareKeysA);
            m_AES128KeysA = new ObservableCollection<string>
            {
                "0x00000000000000000000000000000000"
            };
            m_AES128KeysB = new ObservableCollection<string>(m_AES128KeysA);
            m_AES128KeysC = new ObservableCollection<string>(m_AES128KeysA);
            m_DES_ISO10116_CRC32KeysA = new ObservableCollection<string>
            {
                "0x00000000000000000000000000000000"
            };
            m_DES_ISO10116_CRC32KeysB = new ObservableCollection<string>(m_DES_ISO10116_CRC32KeysA);
            m_DES_ISO10116_CRC32KeysC = new ObservableCollection<string>(m_DES_ISO10116_CRC32KeysA);
            m_Three3DES_ISO10116KeysA = new ObservableCollection<string>
            {
                "0x000000000000000000000000000000000000000000000000"
            };
            m_Three3DES_ISO10116KeysB = new ObservableCollection<string>(m_Three3DES_ISO10116KeysA);
            m_Three3DES_ISO10116KeysC = new ObservableCollection<string>(m_Three3DES_ISO10116KeysA);
            m_AES192KeysA = new ObservableCollection<string>
            {
                "0x000000000000000000000000000000000000000000000000"
            };
            m_AES192KeysB = new ObservableCollection<string>(m_AES192KeysA);
            m_AES192KeysC = new ObservableCollection<string>(m_AES192KeysA);
            m_DAM_DefaultKeysA = new ObservableCollection<string>
            {
                "0x000000000000000000000000000000000000000000000000"
            };
            m_DAM_DefaultKeysB = new ObservableCollection<string>(m_DAM_DefaultKeysA);
            m_DAM_DefaultKeysC = new ObservableCollection<string>(m_DAM_DefaultKeysA);

            // Each selection starts on the first entry of its list, so SelectedKeyNoCEK,
            // SelectedRefNoKUC and SelectedDFKeyNo all start at "0x00".
            SelectedKeyVCEK = m_KeyVCEK.First();
            SelectedKeyNoCEK = m_KeyNoCEK.First();
            SelectedRefNoKUC = m_RefNoKUC.First();
            SelectedDFKeyNo = m_DFKeyNo.First();
            SelectedDFAID = m_DFAID.First();

            // The first bound key lists are copies of the DESFire lists, not the same instances.
            // After the first SelectedKeyType assignment, KeyAList, KeyBList and KeyCList become
            // the per-type collections themselves, and edits made through them stay with that
            // type.
            m_KeyListA = new ObservableCollection<string>(m_DES_DESFire4KeysA);
            m_KeyListB = new ObservableCollection<string>(m_DES_DESFire4KeysB);
            m_KeyListC = new ObservableCollection<string>(m_DES_DESFire4KeysC);
            SelectedKeyA = m_KeyListA.First();
            SelectedKeyB = m_KeyListB.First();
            SelectedKeyC = m_KeyListC.First();

            //initialize model with default value
            NumberOfBytes = 16;

            //RESB-18517 : Enabling Key c
            EnableDisableKeyC = true;

            // The SAM UID list starts with a single entry; the change command sends the selected
            // UID only when PlainKeyUpdate is true.
            m_SamUidList = new ObservableCollection<string>() { "0x00000000000000" };
            m_SelectedSamUid = m_SamUidList.First();

            #region Event Subscription
            // The handler runs on the UI thread. The final true keeps a strong reference to this
            // model inside the event, so UpdateUI keeps firing on each SamLoadedEvent even if
            // nothing else holds the model.
            m_eventAggregator.GetEvent<SamLoadedEvent>().Subscribe(UpdateUI, ThreadOption.UIThread, true);
            #endregion
        }
        #endregion

        #region Bound Properties
        /// <summary>
        /// Maps each label to the number that the change command casts to the KeyType enum. Two
        /// labels, the three key TDEA and DAM entries, share 24 and so produce the same key type.
        /// </summary>
        private Dictionary<string, int> m_keyTypes;
        public Dictionary<string, int> KeyTypes
        {
            get { return m_keyTypes; }
            set { m_keyTypes = value; Notify("KeyTypes"); }
        }

        private KeyValuePair<string, int> m_selectedKeyType;
        public KeyValuePair<string, int> SelectedKeyType
        {
            get
            {
                return m_selectedKeyType;
            }
            // Only the Key label picks the branch, and the Value is stored without being checked
            // against it. Each branch points the three bound lists at that type's own collections
            // and sets NumberOfBytes to 16 or 24. It also turns key C off for the 24-byte types,
            // which clears UpdateKeyC. Example: choosing "AES 192" binds the AES 192 lists, sets
            // 24 bytes, and forces UpdateKeyC to false.
            set
            {
                m_selectedKeyType = value;

                switch (m_selectedKeyType.Key)
                {
                    // The 16-byte types (DESFire, ISO 10116, MIFARE, AES 128, CRC32) all keep key
                    // C enabled.
                    case DES_DESFire4:
                        KeyAList = m_DES_DESFire4KeysA;
                        KeyBList = m_DES_DESFire4KeysB;
                        KeyCList = m_DES_DESFire4KeysC;
                        NumberOfBytes = 16;
                        //RESB-18517 
                        EnableDisableKeyC = true;
                        break;

                    case DES_ISO10116:
                        KeyAList = m_DES_ISO10116KeysA;
                        KeyBList = m_DES_ISO10116KeysB;
                        KeyCList = m_DES_ISO10116KeysC;
                        NumberOfBytes = 16;
                        EnableDisableKeyC = true;
                        break;

                    case MIFARE:
                        KeyAList = m_MifareKeysA;
                        KeyBList = m_MifareKeysB;
                        KeyCList = m_MifareKeysC;
                        NumberOfBytes = 16;
                        EnableDisableKeyC = true;
                        break;

                    // The three key TDEA, AES 192 and DAM branches are the only ones that set 24
                    // bytes and disable key C.
                    case Three_Key_3DES_ISO10116:
                        KeyAList = m_Three3DES_ISO10116KeysA;
                        KeyBList = m_Three3DES_ISO10116KeysB;
                        KeyCList = m_Three3DES_ISO10116KeysC;
                        NumberOfBytes = 24;
                        EnableDisableKeyC = false;
                        break;

                    case AES128:
                        KeyAList = m_AES128KeysA;
                        KeyBList = m_AES128KeysB;
                        KeyCList = m_AES128KeysC;
                        NumberOfBytes = 16;
                        EnableDisableKeyC = true;
                        break;
                        
                     case AES192:
                        KeyAList = m_AES192KeysA;
                        KeyBList = m_AES192KeysB;
                        KeyCList = m_AES192KeysC;
                        NumberOfBytes = 24;
                        EnableDisableKeyC = false;
                        break;

                    case DES_ISO_10116_CRC32:
                        KeyAList = m_DES_ISO10116_CRC32KeysA;
                        KeyBList = m_DES_ISO10116_CRC32KeysB;
                        KeyCList = m_DES_ISO10116_CRC32KeysC;
                        NumberOfBytes = 16;
                        EnableDisableKeyC = true;
                        break;
                        
                     case DAM_Default_Key:
                        KeyAList = m_DAM_DefaultKeysA;
                        KeyBList = m_DAM_DefaultKeysB;
                        KeyCList = m_DAM_DefaultKeysC;
                        NumberOfBytes = 24;
                        EnableDisableKeyC = false;
                        break;

                    // Any other label falls back to the DESFire lists and settings.
                    // m_selectedKeyType still holds the label and number that were passed in, so
                    // the change command sends that number.
                    default:
                        KeyAList = m_DES_DESFire4KeysA;
                        KeyBList = m_DES_DESFire4KeysB;
                        KeyCList = m_DES_DESFire4KeysC;
                        NumberOfBytes = 16;
                        //RESB-18517
                        EnableDisableKeyC = true;
                        break;
                }

                // Selects the last entry of each newly bound list. Each per-type list starts with
                // one entry, but if a bound list were empty, the index Count-1 would be -1 and
                // throw ArgumentOutOfRangeException.
                SelectedKeyA = KeyAList[KeyAList.Count-1];
                SelectedKeyB = KeyBList[KeyBList.Count-1];
                SelectedKeyC = KeyCList[KeyCList.Count-1];

                // Notify runs last, so listeners see the new lists, byte count and key selections
                // already in place.
                Notify("SelectedKeyType");
            }
        }

        private ObservableCollection<string> m_keyNumbers;
        public ObservableCollection<string> KeyNumbers
        {
            get
            {
                return m_keyNumbers;
            }
            set
            {
                m_keyNumbers = value;
                Notify("KeyNumbers");
            }
        }

        private string m_selectedKey;
        public string SelectedKeyNumber
        {
            get
            {
                return m_selectedKey;
            }
            // The key number stays as "0x.." text and is converted only when a command runs. The
            // setter also forwards the value to changeDisableKeyModel so both models hold the same
            // number.
            set
            {
                m_selectedKey = value;
                //RESB-18517
                changeDisableKeyModel.SelectedKeyNumber = value;
                Notify("SelectedKeyNumber");
            }
        }

        //RESB-18517 : added this collections to creat versions. 
        private ObservableCollection<string> m_versions;
        public ObservableCollection<string> Versions
        {
            get
            {
                return m_versions;
            }
            set{
                m_versions = value;
                Notify("Versions");
            }
        }

        private string m_selectedVersionKeyA;
        public string SelectedVersionKeyA
        {
            get
            {
                return m_selectedVersionKeyA;
            }
            set
            {
                m_selectedVersionKeyA = value;
                Notify("SelectedVersionKeyA");
            }
        }

        private string m_selectedVersionKeyB;
        public string SelectedVersionKeyB
        {
            get
            {
                return m_selectedVersionKeyB;
            }
            set
            {
                m_selectedVersionKeyB = value;
                Notify("SelectedVersionKeyB");
            }
        }

        private string m_selectedVersionKeyC;
        public string SelectedVersionKeyC
        {
            get
            {
                return m_selectedVersionKeyC;
            }
            set
            {
                m_selectedVersionKeyC = value;
                Notify("SelectedVersionKeyC");
            }
        }

        /// <summary>
        /// The KeyVCEK choice is converted with MaskEnable into KeyEntry.KeyVCEK by the change
        /// command and written back by the read command.
        /// </summary>
        private ObservableCollection<string> m_KeyVCEK;
        public ObservableCollection<string> KeyVCEK
        {
            get
            {
                return m_KeyVCEK;
            }
            set
            {
                m_KeyVCEK = value;
                Notify("KeyVCEK");
            }
        }

        private string m_SelectedKeyVCEK;
        public string SelectedKeyVCEK
        {
            get
            {
                return m_SelectedKeyVCEK;
            }
            set
            {
                m_SelectedKeyVCEK = value;
                Notify("SelectedKeyVCEK");
            }
        }

        private ObservableCollection<string> m_KeyNoCEK;
        public ObservableCollection<string> KeyNoCEK
        {
            get
            {
                return m_KeyNoCEK;
            }
            set
            {
                m_KeyNoCEK = value;
                Notify("KeyNoCEK");
            }
        }

        private string m_SelectedKeyNoCEK;
        public string SelectedKeyNoCEK
        {
            get
            {
                return m_SelectedKeyNoCEK;
            }
            set
            {
                m_SelectedKeyNoCEK = value;
                Notify("SelectedKeyNoCEK");
            }
        }

        private ObservableCollection<string> m_RefNoKUC;
        public ObservableCollection<string> RefNoKUC
        {
            get
            {
                return m_RefNoKUC;
            }
            set
            {
                m_RefNoKUC = value;
                Notify("RefNoKUC");
            }
        }

        private string m_SelectedRefNoKUC;
        public string SelectedRefNoKUC
        {
            get
            {
                return m_SelectedRefNoKUC;
            }
            set
            {
                m_SelectedRefNoKUC = value;
                Notify("SelectedRefNoKUC");
            }
        }

        /// <summary>
        /// A DFKeyNo choice outside the starting range can appear here after the read command
        /// inserts a device value at index 0.
        /// </summary>
        private ObservableCollection<string> m_DFKeyNo;
        public ObservableCollection<string> DFKeyNo
        {
            get
            {
                return m_DFKeyNo;
            }
            set
            {
                m_DFKeyNo = value;
                Notify("DFKeyNo");
            }
        }

        private string m_SelectedDFKeyNo;
        public string SelectedDFKeyNo
        {
            get
            {
                return m_SelectedDFKeyNo;
            }
            set
            {
                m_SelectedDFKeyNo = value;
                Notify("SelectedDFKeyNo");
            }
        }

        private ObservableCollection<string> m_DFAID;
        public ObservableCollection<string> DFAID
        {
            get
            {
                return m_DFAID;
            }
            set
            {
                m_DFAID = value;
                Notify("DFAID");
            }
        }

        private string m_SelectedDFAID;
        public string SelectedDFAID
        {
            get
            {
                return m_SelectedDFAID;
            }
            set
            {
                m_SelectedDFAID = value;
                Notify("SelectedDFAID");
            }
        }

        /// <summary>
        /// Usually the same instance as one of the per-type A collections chosen by
        /// SelectedKeyType. Deserialize can replace it with a restored collection, which stays
        /// bound until the key type changes again.
        /// </summary>
        private ObservableCollection<string> m_KeyListA;
        public ObservableCollection<string> KeyAList
        {
            get
            {
                return m_KeyListA;
            }
            set
            {
                m_KeyListA = value;
                Notify("KeyAList");
            }
        }

        /// <summary>
        /// Converted with KeyAMask when the change command runs; the read command writes the
        /// device's key A here when the reply includes one.
        /// </summary>
        private string m_selectedKeyA;
        public string SelectedKeyA
        {
            get
            {
                return m_selectedKeyA;
            }
            set
            {
                m_selectedKeyA = value;
                Notify("SelectedKeyA");
            }
        }


        private ObservableCollection<string> m_KeyListB;
        public ObservableCollection<string> KeyBList
        {
            get
            {
                return m_KeyListB;
            }
            set
            {
                m_KeyListB = value;
                Notify("KeyBList");
            }
        }

        private string m_selectedKeyB;
        public string SelectedKeyB
        {
            get
            {
                return m_selectedKeyB;
            }
            set
            {
                m_selectedKeyB = value;
                Notify("SelectedKeyB");
            }
        }

        private ObservableCollection<string> m_KeyListC;
        public ObservableCollection<string> KeyCList
        {
            get
            {
                return m_KeyListC;
            }
            set
            {
                m_KeyListC = value;
                Notify("KeyCList");
            }
        }

        private string m_selectedKeyC;
        public string SelectedKeyC
        {
            get
            {
                return m_selectedKeyC;
            }
            set
            {
                m_selectedKeyC = value;
                Notify("SelectedKeyC");
            }
        }

        /// <summary>
        /// Set to 16 or 24 by the SelectedKeyType setter. This class otherwise only serializes and
        /// restores it.
        /// </summary>
        private int m_numberOfBytes;

        public int NumberOfBytes
        {
            get
            {
                return m_numberOfBytes;
            }
            set
            {
                m_numberOfBytes = value;
                Notify("NumberOfBytes");
            }
        }

        //RESB-18517
        private bool m_EnableDisableKeyC;
        public bool EnableDisableKeyC
        {
            get
            {
                return m_EnableDisableKeyC;
            }
            set
            {
                m_EnableDisableKeyC = value;
                // Turning key C off also clears UpdateKeyC, and through its setter the shared
                // model's flag, so a 24-byte type can't request a key C update. Turning key C on
                // leaves UpdateKeyC as it was.
                if (!value)
                {
                    UpdateKeyC = false;
                }

                Notify("EnableDisableKeyC");
            }
        }
        #region Checkbox
        //RESB-18517 : Added getters and setters for controlling the enable/Disable of Key c
        private bool? m_UpdateKeyA = false;
        /// <summary>
        /// Each update flag setter mirrors its value into changeDisableKeyModel. The change command
        /// casts these flags from bool? to bool, so each must hold true or false when it runs; a
        /// null flag makes the cast throw InvalidOperationException.
        /// </summary>
        public bool? UpdateKeyA
        {
            get
            {
                return m_UpdateKeyA;
            }
            set
            {
                m_UpdateKeyA = value;
                changeDisableKeyModel.UpdateKeyA = value;
                Notify("UpdateKeyA");
            }
        }

        private bool? m_UpdateKeyB = false;
        /// <summary>
        /// Maps to updateKeyVb in the change command's ProMas flags.
        /// </summary>
        public bool? UpdateKeyB
        {
            get
            {
                return m_UpdateKeyB;
            }
            set
            {
                m_UpdateKeyB = value;
                changeDisableKeyModel.UpdateKeyB = value;
                Notify("UpdateKeyB");
            }
        }

        private bool? m_UpdateKeyC = false;
        /// <summary>
        /// Maps to updateKeyVc. It is also cleared whenever EnableDisableKeyC is set to false.
        /// </summary>
        public bool? UpdateKeyC
        {
            get
            {
                return m_UpdateKeyC;
            }
            set
            {
                m_UpdateKeyC = value;
                changeDisableKeyModel.UpdateKeyC = value;
                Notify("UpdateKeyC");
            }
        }

        /// <summary>
        /// Maps to updateDFAid_DFKeyNo in the change command's flags.
        /// </summary>
        private bool? m_UpdateDFKeyAndAID = false;
        public bool? UpdateDFKeyAndAID
        {
            get
            {
                return m_UpdateDFKeyAndAID;
            }
            set
            {
                m_UpdateDFKeyAndAID = value;
                changeDisableKeyModel.UpdateDFKeyAndAID = value;
                Notify("UpdateDFKeyAndAID");
            }
        }

        /// <summary>
        /// Maps to updateKeyNoCEK_KeyVCEK in the change command's flags.
        /// </summary>
        private bool? m_UpdateCEKnumberAndVersion = false;
        public bool? UpdateCEKnumberAndVersion
        {
            get
            {
                return m_UpdateCEKnumberAndVersion;
            }
            set
            {
                m_UpdateCEKnumberAndVersion = value;
                changeDisableKeyModel.UpdateCEKnumberAndVersion = value;
                Notify("UpdateCEKnumberAndVersion");
            }
        }

        
        /// <summary>
        /// Maps to updateRefNoKUC in the change command's flags.
        /// </summary>
        private bool? m_UpdateReferenceNumberKUC = false;
        public bool? UpdateReferenceNumberKUC
        {
            get
            {
                return m_UpdateReferenceNumberKUC;
            }
            set
            {
                m_UpdateReferenceNumberKUC = value;
                changeDisableKeyModel.UpdateReferenceNumberKUC = value;
                Notify("UpdateReferenceNumberKUC");
            }
        }

        /// <summary>
        /// Maps to updateSET_ExtSET in the change command's flags.
        /// </summary>
        private bool? m_UpdateConfigurationSet = false;
        public bool? UpdateConfigurationSet
        {
            get
            {
                return m_UpdateConfigurationSet;
            }
            set
            {
                m_UpdateConfigurationSet = value;
                changeDisableKeyModel.UpdateConfigurationSet = value;
                Notify("UpdateConfigurationSet");
            }
        }

        //RESB-18517
        private bool? m_SenderVersionSeparately = false;
        /// <summary>
        /// Maps to keyVersionsSentSeparately in the change command's flags.
        /// </summary>
        public bool? SenderVersionSeparately
        {
            get
            {
                return m_SenderVersionSeparately;
            }
            set
            {
                m_SenderVersionSeparately = value;
                changeDisableKeyModel.SenderVersionSeparately = value;
                Notify("SenderVersionSeparately");
            }
        }
        #endregion


        #region Key Entry disable properties
        //RESB-20305 : For Disabling or enabling key entries
        private bool? m_DisableGenerateMAC = false;
        /// <summary>
        /// The flags in this region are not mirrored into the shared model. The change command
        /// turns each one into a KeySet or KeyExtSet bit using == true, so null counts as false,
        /// and the read command sets them back from the device's bits.
        /// </summary>
        public bool? DisableGenerateMAC            
        {
            get
            {
                return m_DisableGenerateMAC;
            }
            set
            {
                m_DisableGenerateMAC = value;
                Notify("DisableGenerateMAC");
            }
        }

        private bool? m_DisableVerifyMAC = false;
        public bool? DisableVerifyMAC
        {
            get
            {
                return m_DisableVerifyMAC;
            }
            set
            {
                m_DisableVerifyMAC = value;
                Notify("DisableVerifyMAC");
            }
        }

        private bool? m_DisableEncryption = false;
        public bool? DisableEncryption
        {
            get
            {
                return m_DisableEncryption;
            }
            set
            {
                m_DisableEncryption = value;
                Notify("DisableEncryption");
            }
        }

        private bool? m_DisableDecryption = false;
        public bool? DisableDecryption
        {
            get
            {
                return m_DisableDecryption;
            }
            set
            {
                m_DisableDecryption = value;
                Notify("DisableDecryption");
            }
        }

        private bool? m_DisableChangeKey = false;
        public bool? DisableChangeKey
        {
            get
            {
                return m_DisableChangeKey;
            }
            set
            {
                m_DisableChangeKey = value;
                Notify("DisableChangeKey");
            }
        }

        /// <summary>
        /// One flag drives two bits. When sending, it sets both enableHostAuthAfterResetAV1 and
        /// lockKeyAV2. When reading, it becomes true if either bit is set.
        /// </summary>
        private bool? m_EnableHostAuthentication = false;
        public bool? EnableHostAuthentication
        {
            get
            {
                return m_EnableHostAuthentication;
            }
            set
            {
                m_EnableHostAuthentication = value;
                Notify("EnableHostAuthentication");
            }
        }

        private bool? m_DisableKeyEntry = false;
        public bool? DisableKeyEntry
        {
            get
            {
                return m_DisableKeyEntry;
            }
            set
            {
                m_DisableKeyEntry = value;
                Notify("DisableKeyEntry");
            }
        }

        private bool? m_KeepInitVector = false;
        public bool? KeepInitVector
        {
            get
            {
                return m_KeepInitVector;
            }
            set
            {
                m_KeepInitVector = value;
                Notify("KeepInitVector");
            }
        }

        private bool? m_CryptoWithSecretKey = false;
        public bool? CryptoWithSecretKey
        {
            get
            {
                return m_CryptoWithSecretKey;
            }
            set
            {
                m_CryptoWithSecretKey = value;
                Notify("CryptoWithSecretKey");
            }
        }

        private bool? m_AllowDumpSession = false;
        public bool? AllowDumpSession
        {
            get
            {
                return m_AllowDumpSession;
            }
            set
            {
                m_AllowDumpSession = value;
                Notify("AllowDumpSession");
            }
        }

        /// <summary>
        /// Also drives two bits, enableCMACProtectionAV1 and authKeyAV2, with the same OR on
        /// read-back as EnableHostAuthentication.
        /// </summary>
        private bool? m_HigherCommandSecurityLevel = false;
        public bool? HigherCommandSecurityLevel
        {
            get
            {
                return m_HigherCommandSecurityLevel;
            }
            set
            {
                m_HigherCommandSecurityLevel = value;
                Notify("HigherCommandSecurityLevel");
            }
        }

        private bool? m_AllowDumpSecret = false;
        public bool? AllowDumpSecret
        {
            get
            {
                return m_AllowDumpSecret;
            }
            set
            {
                m_AllowDumpSecret = value;
                Notify("AllowDumpSecret");
            }
        }

        private bool? m_DiversifiedUseOnly = false;
        public bool? DiversifiedUseOnly
        {
            get
            {
                return m_DiversifiedUseOnly;
            }
            set
            {
                m_DiversifiedUseOnly = value;
                Notify("DiversifiedUseOnly");
            }
        }

        /// <summary>
        /// Besides the KeySet-free sentPlain option, this flag decides whether the selected SAM UID
        /// is converted and sent or left null.
        /// </summary>
        private bool? m_PlainKeyUpdate = false;
        public bool? PlainKeyUpdate
        {
            get
            {
                return m_PlainKeyUpdate;
            }
            set
            {
                m_PlainKeyUpdate = value;
                Notify("PlainKeyUpdate");
            }
        }

        /// <summary>
        /// Written only by UpdateUI from the SAM mode. It is not serialized, so after a restore it
        /// keeps whatever the last SamLoadedEvent set.
        /// </summary>
        private bool? m_KeyClassIsEnabled = false;
        public bool? KeyClassIsEnabled
        {
            get
            {
                return m_KeyClassIsEnabled;
            }
            set
            {
                m_KeyClassIsEnabled = value;
                Notify("KeyClassIsEnabled");
            }
        }

        /// <summary>
        /// Host, PICC, OfflineChange and OfflineCypto form one radio group, and Host starts as the
        /// only true flag. Every writer in this class except Deserialize sets all four together;
        /// all of them leave exactly one flag true, except UpdateUI's fallback, which clears all
        /// four.
        /// </summary>
        private bool? m_Host = true;
        public bool? Host
        {
            get
            {
                return m_Host;
            }
            set
            {
                m_Host = value;
                Notify("Host");
            }
        }

        private bool? m_PICC = false;
        public bool? PICC
        {
            get
            {
                return m_PICC;
            }
            set
            {
                m_PICC = value;
                Notify("PICC");
            }
        }

        private bool? m_OfflineChange = false;
        public bool? OfflineChange
        {
            get
            {
                return m_OfflineChange;
            }
            set
            {
                m_OfflineChange = value;
                Notify("OfflineChange");
            }
        }

        private bool? m_OfflineCypto = false;
        public bool? OfflineCypto
        {
            get
            {
                return m_OfflineCypto;
            }
            set
            {
                m_OfflineCypto = value;
                Notify("OfflineCypto");
            }
        }

        #endregion
        #endregion

        #region Property Changed
        /// <summary>
        /// One A, B and C collection for each key type. The SelectedKeyType setter hands these same
        /// instances to the bound lists, so they are serialized only through whichever three are
        /// bound at the time.
        /// </summary>
        private ObservableCollection<string> m_DES_DESFire4KeysA;
        private ObservableCollection<string> m_DES_ISO10116KeysA;
        private ObservableCollection<string> m_MifareKeysA;
        private ObservableCollection<string> m_Three3DES_ISO10116KeysA;
        private ObservableCollection<string> m_AES128KeysA;
        private ObservableCollection<string> m_AES192KeysA;
        private ObservableCollection<string> m_DES_ISO10116_CRC32KeysA;
        private ObservableCollection<string> m_DAM_DefaultKeysA;
        private ObservableCollection<string> m_DES_DESFire4KeysB;
        private ObservableCollection<string> m_DES_ISO10116KeysB;
        private ObservableCollection<string> m_MifareKeysB;
        private ObservableCollection<string> m_Three3DES_ISO10116KeysB;
        private ObservableCollection<string> m_AES128KeysB;
        private ObservableCollection<string> m_AES192KeysB;
        private ObservableCollection<string> m_DES_ISO10116_CRC32KeysB;
        private ObservableCollection<string> m_DAM_DefaultKeysB;
        private ObservableCollection<string> m_DES_DESFire4KeysC;
        private ObservableCollection<string> m_DES_ISO10116KeysC;
        private ObservableCollection<string> m_MifareKeysC;
        private ObservableCollection<string> m_Three3DES_ISO10116KeysC;
        private ObservableCollection<string> m_AES128KeysC;
        private ObservableCollection<string> m_AES192KeysC;
        private ObservableCollection<string> m_DES_ISO10116_CRC32KeysC;
        private ObservableCollection<string> m_DAM_DefaultKeysC;
        #endregion

        #region SamUid
       private ObservableCollection<string> m_SamUidList;
        public ObservableCollection<string> SamUidList
        {
            get
            {
                return m_SamUidList;
            }
            set
            {
                m_SamUidList = value;
                Notify("SamUidList");
            }
        }

        /// <summary>
        /// Converted with MaskEnable and sent only when PlainKeyUpdate is true.
        /// </summary>
        private string m_SelectedSamUid;
        public string SelectedSamUid
        {
            get
            {
                return m_SelectedSamUid;
            }
            set
            {
                m_SelectedSamUid = value;
                Notify("SelectedSamUid");
            }
        }
        #endregion

        #region Masks

        /// <summary>
        /// Plain auto-properties with no Notify call, so setting them from code does not refresh
        /// bindings. They are serialized and restored with the rest of the state.
        /// </summary>
        public MaskType KeyAMask { get; set; }
        public MaskType KeyBMask { get; set; }
        public MaskType KeyCMask { get; set; }
        public MaskType DFAIDMask { get; set; }
        public MaskType OfflineCryptogramMask { get; set; }

        #endregion
        #region ICommand

        // Commands Declaration
        private RelayCommand m_Cmd_SAM_ChangeKeyEntryCommand;
        private RelayCommand m_Cmd_SAM_GetKeyEntryCommand;
        private RelayCommand m_Cmd_SAM_DisableKeyEntryCommand;
        private RelayCommand m_ChangeRadioButtonSelectionCommand;

        /// <summary>
        /// Created on first read and cached, so every binding gets the same RelayCommand. The three
        /// SAM commands share CanExecuteCommand, which asks the provider each time it is evaluated.
        /// </summary>
        public ICommand Cmd_SAM_ChangeKeyEntryCommand
        {
            get
            {
                return m_Cmd_SAM_ChangeKeyEntryCommand ??
                    (m_Cmd_SAM_ChangeKeyEntryCommand
                        = new RelayCommand(ExecuteCmd_SAM_ChangeKeyEntryCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Same lazy creation and shared can-execute check as the change command.
        /// </summary>
        public ICommand Cmd_SAM_GetKeyEntryCommand
        {
            get
            {
                return m_Cmd_SAM_GetKeyEntryCommand ??
                    (m_Cmd_SAM_GetKeyEntryCommand
                        = new RelayCommand(ExecuteCmd_SAM_GetKeyEntryCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Same lazy creation and shared can-execute check; the body sends no cryptogram.
        /// </summary>
        public ICommand Cmd_SAM_DisableKeyEntryCommand
        {
            get
            {
                return m_Cmd_SAM_DisableKeyEntryCommand ??
                    (m_Cmd_SAM_DisableKeyEntryCommand
                        = new RelayCommand(ExecuteCmd_SAM_DisableKeyEntryCommand, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Built without a can-execute delegate. Its parameter is the radio button name as a
        /// string.
        /// </summary>
        public ICommand ChangeRadioButtonSelectionCommand
        {
            get
            {
                return m_ChangeRadioButtonSelectionCommand ??
                    (m_ChangeRadioButtonSelectionCommand
                        = new RelayCommand(ExecuteRadioButtonCommand)); 
            }
        }
        #endregion

        #region Pure Virtuals
        public override void Execute()
        {
        }

        /// <summary>
        /// Reads values in exactly the order Serialize writes them, with no names or tags, so
        /// adding, removing or moving a value in one method must be matched in the other. Each
        /// value goes through its property setter, so side effects run as it is read.
        /// SelectedKeyType first swaps lists, byte count and key C state; the later KeyAList,
        /// NumberOfBytes and EnableDisableKeyC values then replace those.
        /// </summary>
        public override void Deserialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                // Expects a boxed KeyValuePair<string, int>; any other stored type fails the cast
                // with InvalidCastException.
                SelectedKeyType = (KeyValuePair<string, int>)formatter.Deserialize(stream);
                // Also pushes the restored key number into changeDisableKeyModel through the
                // setter.
                SelectedKeyNumber = (string)formatter.Deserialize(stream);
                KeyAMask = (MaskType)formatter.Deserialize(stream);
                KeyBMask = (MaskType)formatter.Deserialize(stream);
                KeyCMask = (MaskType)formatter.Deserialize(stream);
                SelectedVersionKeyA = (string)formatter.Deserialize(stream);
                SelectedVersionKeyB = (string)formatter.Deserialize(stream);
                SelectedVersionKeyC = (string)formatter.Deserialize(stream);
                DFAIDMask = (MaskType)formatter.Deserialize(stream);
                OfflineCryptogramMask = (MaskType)formatter.Deserialize(stream);
                SelectedKeyVCEK = (string)formatter.Deserialize(stream);
                SelectedKeyNoCEK = (string)formatter.Deserialize(stream);
                SelectedRefNoKUC = (string)formatter.Deserialize(stream);
                SelectedDFKeyNo = (string)formatter.Deserialize(stream);
                DFAID = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedDFAID = (string)formatter.Deserialize(stream);
                // Replaces the list that SelectedKeyType just bound with the restored collection;
                // the key selected next is read separately and is not checked against it.
                KeyAList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedKeyA = (string)formatter.Deserialize(stream);
                KeyBList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedKeyB = (string)formatter.Deserialize(stream);
                KeyCList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedKeyC = (string)formatter.Deserialize(stream);
                NumberOfBytes = (int)formatter.Deserialize(stream);
                // Must stay before UpdateKeyC. A stored false clears UpdateKeyC here, and the
                // stored UpdateKeyC, read three values later, then sets the final value.
                EnableDisableKeyC = (bool)formatter.Deserialize(stream);
                // Each update flag setter also writes into changeDisableKeyModel, so restoring
                // this model updates the shared one too.
                UpdateKeyA = (bool?)formatter.Deserialize(stream);
                UpdateKeyB = (bool?)formatter.Deserialize(stream);
                UpdateKeyC = (bool?)formatter.Deserialize(stream);
                UpdateDFKeyAndAID = (bool?)formatter.Deserialize(stream);
                UpdateCEKnumberAndVersion = (bool?)formatter.Deserialize(stream);
                UpdateReferenceNumberKUC = (bool?)formatter.Deserialize(stream);
                UpdateConfigurationSet = (bool?)formatter.Deserialize(stream);
                SenderVersionSeparately = (bool?)formatter.Deserialize(stream);
                DisableGenerateMAC = (bool?)formatter.Deserialize(stream);
                DisableVerifyMAC = (bool?)formatter.Deserialize(stream);
                DisableEncryption = (bool?)formatter.Deserialize(stream);
                DisableDecryption = (bool?)formatter.Deserialize(stream);
                DisableChangeKey = (bool?)formatter.Deserialize(stream);
                EnableHostAuthentication = (bool?)formatter.Deserialize(stream);
                DisableKeyEntry = (bool?)formatter.Deserialize(stream);
                KeepInitVector = (bool?)formatter.Deserialize(stream);
                CryptoWithSecretKey = (bool?)formatter.Deserialize(stream);
                AllowDumpSession = (bool?)formatter.Deserialize(stream);
                HigherCommandSecurityLevel = (bool?)formatter.Deserialize(stream);
                AllowDumpSecret = (bool?)formatter.Deserialize(stream);
                DiversifiedUseOnly = (bool?)formatter.Deserialize(stream);
                PlainKeyUpdate = (bool?)formatter.Deserialize(stream);
                // The restored SAM UID list replaces the constructor's list, and the selection
                // read next is restored separately.
                SamUidList = (ObservableCollection<string>)formatter.Deserialize(stream);
                SelectedSamUid = (string)formatter.Deserialize(stream);
                Host = (bool?)formatter.Deserialize(stream);
                PICC = (bool?)formatter.Deserialize(stream); 
                OfflineChange = (bool?)formatter.Deserialize(stream); 
                OfflineCypto = (bool?)formatter.Deserialize(stream); 
            }
            catch (Exception)
            {
                // Rethrows the original exception. Properties set before the failing read keep
                // their new values, so a failed load can leave the model partly restored.
                throw;
            }
        }

        /// <summary>
        /// Writes values in the fixed order Deserialize reads them. KeyClassIsEnabled and the
        /// per-type key collections that are not bound at the time are not written.
        /// </summary>
        public override void Serialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            try
            {
                formatter.Serialize(stream, SelectedKeyType);
                formatter.Serialize(stream, SelectedKeyNumber);
                formatter.Serialize(stream, KeyAMask);
                formatter.Serialize(stream, KeyBMask);
                formatter.Serialize(stream, KeyCMask);
                formatter.Serialize(stream, SelectedVersionKeyA);
                formatter.Serialize(stream, SelectedVersionKeyB);
                formatter.Serialize(stream, SelectedVersionKeyC);
                formatter.Serialize(stream, DFAIDMask);
                formatter.Serialize(stream, OfflineCryptogramMask);
                formatter.Serialize(stream, SelectedKeyVCEK);
                formatter.Serialize(stream, SelectedKeyNoCEK);
                formatter.Serialize(stream, SelectedRefNoKUC);
                formatter.Serialize(stream, SelectedDFKeyNo);
                // m_DFAID is the same collection the DFAID property returns.
                formatter.Serialize(stream, m_DFAID);
                formatter.Serialize(stream, SelectedDFAID);
                // Only the currently bound key lists are saved, not the other types' collections.
                formatter.Serialize(stream, KeyAList);
                formatter.Serialize(stream, SelectedKeyA);
                formatter.Serialize(stream, KeyBList);
                formatter.Serialize(stream, SelectedKeyB);
                formatter.Serialize(stream, KeyCList);
                formatter.Serialize(stream, SelectedKeyC);
                formatter.Serialize(stream, NumberOfBytes);
                formatter.Serialize(stream, EnableDisableKeyC);
                formatter.Serialize(stream, UpdateKeyA);
                formatter.Serialize(stream, UpdateKeyB);
                formatter.Serialize(stream, UpdateKeyC);
                formatter.Serialize(stream, UpdateDFKeyAndAID);
                formatter.Serialize(stream, UpdateCEKnumberAndVersion);
                formatter.Serialize(stream, UpdateReferenceNumberKUC);
                formatter.Serialize(stream, UpdateConfigurationSet);
                formatter.Serialize(stream, SenderVersionSeparately);
                formatter.Serialize(stream, DisableGenerateMAC);
                formatter.Serialize(stream, DisableVerifyMAC);
                formatter.Serialize(stream, DisableEncryption);
                formatter.Serialize(stream, DisableDecryption);
                formatter.Serialize(stream, DisableChangeKey);
                formatter.Serialize(stream, EnableHostAuthentication);
                formatter.Serialize(stream, DisableKeyEntry);
                formatter.Serialize(stream, KeepInitVector);
                formatter.Serialize(stream, CryptoWithSecretKey);
                formatter.Serialize(stream, AllowDumpSession);
                formatter.Serialize(stream, HigherCommandSecurityLevel);
                formatter.Serialize(stream, AllowDumpSecret);
                formatter.Serialize(stream, DiversifiedUseOnly);
                formatter.Serialize(stream, PlainKeyUpdate);
                formatter.Serialize(stream, SamUidList);
                formatter.Serialize(stream, SelectedSamUid);
                formatter.Serialize(stream, Host);
                formatter.Serialize(stream, PICC);
                formatter.Serialize(stream, OfflineChange);
                formatter.Serialize(stream, OfflineCypto);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Private Functions


        /// <summary>
        /// The three SAM commands use this check; the answer comes entirely from the provider.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteSamAV1AV2Command();
        }

        /// <summary>
        /// Queued with BeginInvoke at Normal priority, so the command returns at once and the
        /// properties are read when the delegate runs, not when the command fired.
        /// </summary>
        private void ExecuteCmd_SAM_ChangeKeyEntryCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new System.Threading.ThreadStart(() =>
            {
                // == true maps a null PlainKeyUpdate to false for sentPlain.
                BraviNor.Hal.SamAV2.ChangeKeyEntry_Option changeKeyEntryOptions =
                        new BraviNor.Hal.SamAV2.ChangeKeyEntry_Option()
                {
                    sentPlain = PlainKeyUpdate == true
                };

                // The key number text is converted with MaskEnable, like every single-byte field
                // in this command.
                byte keyNo = HexStringConverter.StringToByte(SelectedKeyNumber, MaskType.MaskEnable);

                // Each cast from bool? to bool throws InvalidOperationException if that update
                // flag is null at this point.
                BraviNor.Hal.SamAV2.ChangeKeyEntry_ProMas changeKeyEntryProMas =
                    new BraviNor.Hal.SamAV2.ChangeKeyEntry_ProMas()
                {
                    keyVersionsSentSeparately =(bool)SenderVersionSeparately,
                    updateDFAid_DFKeyNo = (bool)UpdateDFKeyAndAID,
                    updateKeyNoCEK_KeyVCEK = (bool)UpdateCEKnumberAndVersion,
                    updateKeyVa = (bool)UpdateKeyA,
                    updateKeyVb = (bool)UpdateKeyB,
                    updateKeyVc = (bool)UpdateKeyC,
                    updateRefNoKUC = (bool)UpdateReferenceNumberKUC,
                    updateSET_ExtSET = (bool)UpdateConfigurationSet
                };

                // DF_AID is converted with DFAIDMask, while DF_KeyNo uses MaskEnable.
                BraviNor.Hal.SamAV2.KeyEntry _keyEntry = new BraviNor.Hal.SamAV2.KeyEntry();
                _keyEntry.DF_AID = HexStringConverter.StringToByteArray(SelectedDFAID, DFAIDMask);
                _keyEntry.DF_KeyNo = HexStringConverter.StringToByte(SelectedDFKeyNo, MaskType.MaskEnable);

                BraviNor.Hal.SamAV2.KeyEntry.KeyExtSet _Key_ExtSet = new BraviNor.Hal.SamAV2.KeyEntry.KeyExtSet();
                _Key_ExtSet.allowDumpSecret = AllowDumpSecret == true;
                _Key_ExtSet.diversifiedUseOnly = DiversifiedUseOnly == true;
                // Host is the starting class. The checks below run in order and each true flag
                // overwrites the class, so the last true one wins. Example: PICC and OfflineCypto
                // both true gives OfflineCrypto, and all four false leaves Host.
                _Key_ExtSet.keyClass = BraviNor.Hal.SamAV2.KeyEntry.KeyClass.Host;

                    if (PICC != null && PICC == true)
                    {
                        _Key_ExtSet.keyClass = BraviNor.Hal.SamAV2.KeyEntry.KeyClass.PICC;
                    }

                    if (OfflineChange != null && OfflineChange == true)
                    {
                        _Key_ExtSet.keyClass = BraviNor.Hal.SamAV2.KeyEntry.KeyClass.OfflineChange;
                    }

                    if (OfflineCypto != null && OfflineCypto == true)
                    {
                        _Key_ExtSet.keyClass = BraviNor.Hal.SamAV2.KeyEntry.KeyClass.OfflineCrypto;
                    }

                _keyEntry.ExtSET = _Key_ExtSet;
                // Each key goes through its own mask property. Key C is filled even when
                // EnableDisableKeyC is false.
                _keyEntry.KeyA = HexStringConverter.StringToByteArray(SelectedKeyA, KeyAMask);
                _keyEntry.KeyB = HexStringConverter.StringToByteArray(SelectedKeyB, KeyBMask);
                _keyEntry.KeyC = HexStringConverter.StringToByteArray(SelectedKeyC, KeyCMask);
                // CEK number, CEK version and RefNoKUC come from their "0x.." selections with
                // MaskEnable.
                _keyEntry.KeyNoCEK = HexStringConverter.StringToByte(SelectedKeyNoCEK, MaskType.MaskEnable);
                _keyEntry.KeyVCEK = HexStringConverter.StringToByte(SelectedKeyVCEK, MaskType.MaskEnable);
                _keyEntry.RefNoKUC = HexStringConverter.StringToByte(SelectedRefNoKUC, MaskType.MaskEnable);

                // Two properties fill two bits each: EnableHostAuthentication sets both
                // enableHostAuthAfterResetAV1 and lockKeyAV2, and HigherCommandSecurityLevel sets
                // both enableCMACProtectionAV1 and authKeyAV2.
                BraviNor.Hal.SamAV2.KeyEntry.KeySet _Key_Set = new BraviNor.Hal.SamAV2.KeyEntry.KeySet();
                _Key_Set.allowCryptoWithSecretKey = CryptoWithSecretKey == true;
                _Key_Set.allowDumpSessionKey = AllowDumpSession == true;
                _Key_Set.enableHostAuthAfterResetAV1 = EnableHostAuthentication == true;
                _Key_Set.lockKeyAV2 = EnableHostAuthentication == true;
                _Key_Set.disableChangeKeyPICC = DisableChangeKey == true;
                _Key_Set.disableDecryption = DisableDecryption == true;
                _Key_Set.disabledKeyEntry = DisableKeyEntry == true;
                _Key_Set.disableEncryption = DisableEncryption == true;
                _Key_Set.disableMACGenerate = DisableGenerateMAC == true;
                _Key_Set.disableMACVerify = DisableVerifyMAC == true;
                _Key_Set.enableCMACProtectionAV1 = HigherCommandSecurityLevel == true;
                _Key_Set.authKeyAV2 = HigherCommandSecurityLevel == true;
                _Key_Set.keepIV = KeepInitVector == true; 
                // The dictionary Value is cast straight to the KeyType enum, and the label plays
                // no part here. For example, the AES 128 entry is cast from 32.
                _Key_Set.keyType = (BraviNor.Hal.SamAV2.KeyEntry.KeyType)SelectedKeyType.Value;
                _keyEntry.SET = _Key_Set;

                // The three versions come from the shared version list selections, each converted
                // with MaskEnable.
                _keyEntry.VersionA = HexStringConverter.StringToByte(SelectedVersionKeyA, MaskType.MaskEnable);
                _keyEntry.VersionB = HexStringConverter.StringToByte(SelectedVersionKeyB, MaskType.MaskEnable);
                _keyEntry.VersionC = HexStringConverter.StringToByte(SelectedVersionKeyC, MaskType.MaskEnable);

                // Stays null unless PlainKeyUpdate is true, and the null is still added to the
                // argument map under "SamUid".
                byte[] samUid = null;

                if (PlainKeyUpdate == true)
                {
                    samUid = HexStringConverter.StringToByteArray(SelectedSamUid, MaskType.MaskEnable);
                }

                // Each ArgumentMap entry is keyed by parameter name and holds a two-item list: the
                // value first, then its Type.
                ActionService.SamData pSamData = new ActionService.SamData();
                //Use this for single method Invoke
                pSamData.ArgumentMap.Add("Option", new List<object>
                        {
                           changeKeyEntryOptions,
                           typeof(BraviNor.Hal.SamAV2.ChangeKeyEntry_Option)
                        });

                pSamData.ArgumentMap.Add("KeyNo", new List<object>
                        {
                          keyNo,
                          typeof(byte)
                        });
                pSamData.ArgumentMap.Add("ProMas", new List<object> {
                        changeKeyEntryProMas, typeof(BraviNor.Hal.SamAV2.ChangeKeyEntry_ProMas) });

                pSamData.ArgumentMap.Add("KeyEntry", new List<object>
                        {
                          _keyEntry,
                           typeof(BraviNor.Hal.SamAV2.KeyEntry)
                        });
                pSamData.ArgumentMap.Add("SamUid", new List<object>
                        {
                          samUid,
                          typeof(byte[])
                        });
                // The command name selects the operation. The returned SamData is ignored, so this
                // method does not change the model with the result.
                m_provider.ExecuteSamCommand("SAM_ChangeKeyEntry", pSamData);
            }));
        }

        /// <summary>
        /// Queued like the change command. It sends only the key number and, on a non-null reply
        /// with Status 0, copies the returned KeyEntry into the bound properties. Any other reply
        /// leaves the model unchanged.
        /// </summary>
        private void ExecuteCmd_SAM_GetKeyEntryCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new System.Threading.ThreadStart(() =>
                {
                    byte keyNo = HexStringConverter.StringToByte(SelectedKeyNumber, MaskType.MaskEnable);
                    ActionService.SamData sendGetKeyEntry = new ActionService.SamData();
                    sendGetKeyEntry.ArgumentMap.Add("KeyNo", new List<object>
                {
                    keyNo,
                    typeof(byte)
                });
                    ActionService.SamData receivedGetKeyEntry = m_provider.ExecuteSamCommand("SAM_GetKeyEntry", sendGetKeyEntry);

                    if (receivedGetKeyEntry != null && receivedGetKeyEntry.Status == 0)
                    {
                        // The returned entry sits at index 0 of its argument list, in the same
                        // value-then-type layout used when sending.
                        BraviNor.Hal.SamAV2.KeyEntry _keyEntry =
                        (BraviNor.Hal.SamAV2.KeyEntry)receivedGetKeyEntry.ArgumentMap["KeyEntry"][0];

                        // A DF AID not already in the choice list is inserted at the front before
                        // being selected, so the bound list contains it. Reading the same value
                        // again adds no duplicate.
                        string dF_AID = HexStringConverter.ByteArrayToString(_keyEntry.DF_AID, MaskType.MaskEnable);
                        if (!DFAID.Contains(dF_AID))
                        {
                            DFAID.Insert(0, dF_AID);
                        }
                        SelectedDFAID = dF_AID;

                        // DF key numbers are handled the same way; a value not in the starting 15
                        // entries is inserted at index 0.
                        string dF_KeyNo = HexStringConverter.ByteToString(_keyEntry.DF_KeyNo, MaskType.MaskEnable);
                        if (!DFKeyNo.Contains(dF_KeyNo))
                        {
                            DFKeyNo.Insert(0, dF_KeyNo);
                        }
                        SelectedDFKeyNo = dF_KeyNo;

                        // When ExtSET is null, the dump secret, diversified-use and key class
                        // settings keep their current values.
                        if (_keyEntry.ExtSET != null)
                        {
                            AllowDumpSecret = _keyEntry.ExtSET.allowDumpSecret;
                            DiversifiedUseOnly = _keyEntry.ExtSET.diversifiedUseOnly;

                            // keyClass equal to 0 selects Host. A class that matches none of the
                            // four checks leaves the radio group as it was.
                            if (_keyEntry.ExtSET.keyClass == 0)
                            {
                                Host = true;
                                PICC = false;
                                OfflineChange = false;
                                OfflineCypto = false;
                            }

                            if (_keyEntry.ExtSET.keyClass == BraviNor.Hal.SamAV2.KeyEntry.KeyClass.PICC)
                            {
                                Host = false;
                                PICC = true;
                                OfflineChange = false;
                                OfflineCypto = false;
                            }

                            if (_keyEntry.ExtSET.keyClass == BraviNor.Hal.SamAV2.KeyEntry.KeyClass.OfflineChange)
                            {
                                Host = false;
                                PICC = false;
                                OfflineChange = true;
                                OfflineCypto = false;
                            }

                            if (_keyEntry.ExtSET.keyClass == BraviNor.Hal.SamAV2.KeyEntry.KeyClass.OfflineCrypto)
                            {
                                Host = false;
                                PICC = false;
                                OfflineChange = false;
                                OfflineCypto = true;
                            }
                        }

                        // Each key is copied only when the reply includes it; otherwise the
                        // current selection stays.
                        if (_keyEntry.KeyA != null)
                        {
                            SelectedKeyA = HexStringConverter.ByteArrayToString(_keyEntry.KeyA, MaskType.MaskEnable);
                        }

                        if (_keyEntry.KeyB != null)
                        {
                            SelectedKeyB = HexStringConverter.ByteArrayToString(_keyEntry.KeyB, MaskType.MaskEnable);
                        }

                        if (_keyEntry.KeyC != null)
                        {
                            SelectedKeyC = HexStringConverter.ByteArrayToString(_keyEntry.KeyC, MaskType.MaskEnable);
                        }

                        // Versions, CEK number and version, and RefNoKUC are written without null
                        // checks, as single bytes turned into text.
                        SelectedVersionKeyA = HexStringConverter.ByteToString(_keyEntry.VersionA, MaskType.MaskEnable);
                        SelectedVersionKeyB = HexStringConverter.ByteToString(_keyEntry.VersionB, MaskType.MaskEnable);
                        SelectedVersionKeyC = HexStringConverter.ByteToString(_keyEntry.VersionC, MaskType.MaskEnable);

                        SelectedKeyNoCEK = HexStringConverter.ByteToString(_keyEntry.KeyNoCEK, MaskType.MaskEnable);
                        SelectedKeyVCEK = HexStringConverter.ByteToString(_keyEntry.KeyVCEK, MaskType.MaskEnable);
                        SelectedRefNoKUC = HexStringConverter.ByteToString(_keyEntry.RefNoKUC, MaskType.MaskEnable);

                        // When SET is null, the key type and every SET-derived flag keep their
                        // current values. Paired bits are ORed into one flag, so if either bit is
                        // set the flag becomes true, and the next change command then sends both
                        // bits set.
                        if (_keyEntry.SET != null)
                        {
                             CryptoWithSecretKey = _keyEntry.SET.allowCryptoWithSecretKey;
                             AllowDumpSession = _keyEntry.SET.allowDumpSessionKey;
                            //RESB-18517
                            EnableHostAuthentication = _keyEntry.SET.enableHostAuthAfterResetAV1 | _keyEntry.SET.lockKeyAV2;
                            DisableChangeKey = _keyEntry.SET.disableChangeKeyPICC;
                            DisableDecryption = _keyEntry.SET.disableDecryption;
                            DisableKeyEntry = _keyEntry.SET.disabledKeyEntry;
                            DisableEncryption = _keyEntry.SET.disableEncryption;
                            DisableGenerateMAC = _keyEntry.SET.disableMACGenerate;
                            DisableVerifyMAC = _keyEntry.SET.disableMACVerify;
                            //RESB-18517
                             HigherCommandSecurityLevel = _keyEntry.SET.enableCMACProtectionAV1 | _keyEntry.SET.authKeyAV2;
                            KeepInitVector = _keyEntry.SET.keepIV;

                            // Assigning SelectedKeyType runs its setter, which swaps the bound key
                            // lists, NumberOfBytes and key C state to the type read. No case
                            // builds the DAM label, and a key type with no case leaves
                            // SelectedKeyType unchanged.
                            switch (_keyEntry.SET.keyType)
                            {
                                case BraviNor.Hal.SamAV2.KeyEntry.KeyType.DES_DESFire4:
                                    SelectedKeyType = new KeyValuePair<string, int>(DES_DESFire4, (int)_keyEntry.SET.keyType);
                                    break;
                                case BraviNor.Hal.SamAV2.KeyEntry.KeyType.DES_ISO10116:
                                    SelectedKeyType = new KeyValuePair<string, int>(DES_ISO10116, (int)_keyEntry.SET.keyType);
                                    break;
                                case BraviNor.Hal.SamAV2.KeyEntry.KeyType.MIFARE:
                                    SelectedKeyType = new KeyValuePair<string, int>(MIFARE, (int)_keyEntry.SET.keyType);
                                    break;

                                case BraviNor.Hal.SamAV2.KeyEntry.KeyType.Three_Key_3DES_ISO10116:
                                    SelectedKeyType = new KeyValuePair<string, int>(Three_Key_3DES_ISO10116, (int)_keyEntry.SET.keyType);
                                    break;

                                case BraviNor.Hal.SamAV2.KeyEntry.KeyType.AES128:
                                    SelectedKeyType = new KeyValuePair<string, int>(AES128, (int)_keyEntry.SET.keyType);
                                    break;

                                case BraviNor.Hal.SamAV2.KeyEntry.KeyType.AES192:
                                    SelectedKeyType = new KeyValuePair<string, int>(AES192, (int)_keyEntry.SET.keyType);
                                    break;

                                case BraviNor.Hal.SamAV2.KeyEntry.KeyType.DES_ISO_10116_CRC32:
                                    SelectedKeyType = new KeyValuePair<string, int>(DES_ISO_10116_CRC32, (int)_keyEntry.SET.keyType);
                                    break;
                            }
                        }
                        SelectedKeyA = KeyAList.First();
                        SelectedKeyB = KeyBList.First();
                        SelectedKeyC = KeyCList.First();
                    }
                }));
        }

        /// <summary>
        /// Queued like the other SAM commands. It sends the selected key number with an
        /// OfflineCryptogram that is always null here, and ignores the result.
        /// </summary>
        private void ExecuteCmd_SAM_DisableKeyEntryCommand(object arg)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new System.Threading.ThreadStart(() =>
                {
                    byte keyNo = HexStringConverter.StringToByte(SelectedKeyNumber, MaskType.MaskEnable);
                    byte[] offlineCryptogram = null;

                    ActionService.SamData sendDisableKeyEntry = new ActionService.SamData();
                    //Use this for single method Invoke
                    sendDisableKeyEntry.ArgumentMap.Add("KeyNo", new List<object>
                {
                    keyNo,
                    typeof(byte)
                });
                    sendDisableKeyEntry.ArgumentMap.Add("OfflineCryptogram", new List<object> {
                        offlineCryptogram, typeof(byte[]) });

                    m_provider.ExecuteSamCommand("SAM_DisableKeyEntry", sendDisableKeyEntry);
                }));
        }

        /// <summary>
        /// Sets the four key class flags as one radio group from the button name, leaving exactly
        /// one true. A null argument reaches the default branch and selects Host, as does any
        /// unknown name; a non-string argument throws InvalidCastException inside the queued
        /// delegate.
        /// </summary>
        private void ExecuteRadioButtonCommand(object arg)
        {
            // Queued on the dispatcher, so callers such as UpdateUI return before the flags
            // change.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new System.Threading.ThreadStart(() =>
                {
                    switch ((string)arg)
                    {
                        case "Host":
                            Host = true;
                            PICC = false;
                            OfflineChange = false;
                            OfflineCypto = false;
                            break;

                        case "PICC":
                            Host = false;
                            PICC = true;
                            OfflineChange = false;
                            OfflineCypto = false;
                            break;

                        case "OfflineChange":
                            Host = false;
                            PICC = false;
                            OfflineChange = true;
                            OfflineCypto = false;
                            break;

                        case "OfflineCypto":
                            Host = false;
                            PICC = false;
                            OfflineChange = false;
                            OfflineCypto = true;
                            break;

                        default:
                            Host = true;
                            PICC = false;
                            OfflineChange = false;
                            OfflineCypto = false;
                            break;
                    }
                }));
        }
        //RESB-18517
        private void UpdateUI(object obj)
        {
            // Runs on each SamLoadedEvent and reads the mode from the shared CommObjects instance;
            // the event payload is ignored. AV1 mode disables the key class choice and fixes it on
            // Host. AV2 mode enables the choice and queues a reset to Host. Any other mode
            // disables the choice with no class selected.
            if (ActionService.CommObjects.Instance.samMode == ActionService.SAM_MODE.SAMAV1_MODE)
            {
                KeyClassIsEnabled = false;
                Host = true;
                PICC = false;
                OfflineChange = false;
                OfflineCypto = false;
            }
            else if (ActionService.CommObjects.Instance.samMode == ActionService.SAM_MODE.SAMAV2_MODE)
            {
                KeyClassIsEnabled = true;
                // Goes through the radio command, so Host becomes selected only after this handler
                // has returned.
                ExecuteRadioButtonCommand("Host");
            }
            else
            {
                // With all four flags false, a change command run in this state sends the Host
                // class, because that is its starting value.
                KeyClassIsEnabled = false;
                Host = false;
                PICC = false;
                OfflineChange = false;
                OfflineCypto = false;
            }
        }
        #endregion
    }
}
