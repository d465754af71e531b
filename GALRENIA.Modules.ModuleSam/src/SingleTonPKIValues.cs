/*
 * Holds one process-wide set of values for a PKI key-entry form: nullable option flags, lists of
 * selectable hex strings, the current selection for each list, and an input mask for each field.
 * Every flag, list and selection setter raises PropertyChanged with its own property name, so a
 * bound view picks up the change. The mask properties are plain auto-properties and raise nothing.
 * Lists and selections stay null until Initialize fills the lists and picks the first entry of
 * each, so Initialize must run before any of them is read.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using GALRENIA.Resources;

namespace GALRENIA.Modules.ModuleSam
{
    /// <summary>
    /// Static fields are not part of an instance's serialized state, so deserializing an object of
    /// this class yields a separate instance that is not the one returned by Instance.
    /// </summary>
    [System.Serializable]
    public class SingleTonPKIValues : INotifyPropertyChanged
    {
        /// <summary>
        /// Created eagerly the first time the type is used. The class declares no constructor, so
        /// the implicit public one still lets callers build separate instances with new, and those
        /// do not share these values.
        /// </summary>
        private static SingleTonPKIValues m_Instance = new SingleTonPKIValues();
        /// <summary>
        /// Always returns the same object, but does not call Initialize, so the lists and
        /// selections it exposes may still be null.
        /// </summary>
        public static SingleTonPKIValues Instance
        {
            get
            {
                return m_Instance;
            }
        }

        #region New functions

        /// <summary>
        /// The masks are set only by Initialize in this class, where every one becomes BASE_16.
        /// Because they are auto-properties with no Notify call, a view bound to them does not see
        /// later changes. KeyNoMask has no matching list or selection here.
        /// </summary>
        public MaskType KeyNoVCEKMask { get; set; }
        public MaskType KeyNoCEKMask { get; set; }
        public MaskType KeyNoMask { get; set; }
        public MaskType PKIKeyNoMask { get; set; }
        public MaskType RefNoKUCMask { get; set; }
        public MaskType PKIeLenMask { get; set; }
        public MaskType PKIeMask { get; set; }
        public MaskType PKInLenMask { get; set; }
        public MaskType PKInMask { get; set; }
        public MaskType PKIpLenMask { get; set; }
        public MaskType PKIpMask { get; set; }
        public MaskType PKIqLenMask { get; set; }
        public MaskType PKIqMask { get; set; }
        public MaskType PKIdPMask { get; set; }
        public MaskType PKIdQMask { get; set; }
        public MaskType PKIipqMask { get; set; }

        /// <summary>
        /// The bool? type allows null as a third state besides true and false. All seven flags
        /// start as false. Each flag setter calls Notify even when the new value equals the old
        /// one.
        /// </summary>
        private bool? m_PrivateKeyIsIncluded = false;
        public bool? PrivateKeyIsIncluded
        {
            get { return m_PrivateKeyIsIncluded; }
            set
            {
                m_PrivateKeyIsIncluded = value;
                Notify("PrivateKeyIsIncluded");
            }
        }
        private bool? m_DisableKeyEntry = false;
        public bool? DisableKeyEntry
        {
            get { return m_DisableKeyEntry; }
            set
            {
                m_DisableKeyEntry = value;
                Notify("DisableKeyEntry");
            }
        }
        private bool? m_DisableSigHandling = false;
        public bool? DisableSigHandling
        {
            get { return m_DisableSigHandling; }
            set
            {
                m_DisableSigHandling = value;
                Notify("DisableSigHandling");
            }
        }
        private bool? m_CRTRepresentation = false;
        public bool? CRTRepresentation
        {
            get { return m_CRTRepresentation; }
            set
            {
                m_CRTRepresentation = value;
                Notify("CRTRepresentation");
            }
        }
        private bool? m_AllowPrivateKeyExport = false;
        public bool? AllowPrivateKeyExport
        {
            get { return m_AllowPrivateKeyExport; }
            set
            {
                m_AllowPrivateKeyExport = value;
                Notify("AllowPrivateKeyExport");
            }
        }
        private bool? m_DisableEncHandling = false;
        public bool? DisableEncHandling
        {
            get { return m_DisableEncHandling; }
            set
            {
                m_DisableEncHandling = value;
                Notify("DisableEncHandling");
            }
        }
        private bool? m_EnableUpdateKeyEntries = false;
        public bool? EnableUpdateKeyEntries
        {
            get { return m_EnableUpdateKeyEntries; }
            set
            {
                m_EnableUpdateKeyEntries = value;
                Notify("EnableUpdateKeyEntries");
            }
        }

        /// <summary>
        /// Assigning a new collection through this setter raises PropertyChanged for the list.
        /// Adding to or removing from the existing collection raises only that collection's own
        /// CollectionChanged and not this class's event.
        /// </summary>
        private ObservableCollection<string> m_PKIKeyNoList;
        public ObservableCollection<string> PKIKeyNoList
        {
            get
            {
                return m_PKIKeyNoList;
            }
            set
            {
                m_PKIKeyNoList = value;
                Notify("PKIKeyNoList");
            }
        }
        /// <summary>
        /// The selection is a free string and is not checked against PKIKeyNoList, so any value,
        /// including null or one missing from the list, is accepted. The same holds for every
        /// Selected property below.
        /// </summary>
        private string m_SelectedPKIKeyNo;
        public string SelectedPKIKeyNo
        {
            get
            {
                return m_SelectedPKIKeyNo;
            }
            set
            {
                m_SelectedPKIKeyNo = value;
                Notify("SelectedPKIKeyNo");
            }
        }

        /// <summary>
        /// Initialize fills this list with 127 entries, from "0x00" through "0x7E".
        /// </summary>
        private ObservableCollection<string> m_KeyNoCEKList;
        public ObservableCollection<string> KeyNoCEKList
        {
            get
            {
                return m_KeyNoCEKList;
            }
            set
            {
                m_KeyNoCEKList = value;
                Notify("KeyNoCEKList");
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

        /// <summary>
        /// Initialize fills this list with all 256 byte values, from "0x00" through "0xFF".
        /// </summary>
        private ObservableCollection<string> m_KeyNoVCEKList;
        public ObservableCollection<string> KeyNoVCEKList
        {
            get
            {
                return m_KeyNoVCEKList;
            }
            set
            {
                m_KeyNoVCEKList = value;
                Notify("KeyNoVCEKList");
            }
        }
        private string m_SelectedKeyNoVCEK;
        public string SelectedKeyNoVCEK
        {
            get
            {
                return m_SelectedKeyNoVCEK;
            }
            set
            {
                m_SelectedKeyNoVCEK = value;
                Notify("SelectedKeyNoVCEK");
            }
        }

        /// <summary>
        /// Initialize fills this list with "0x00" through "0x0F" and then "0xFF", which gives 17
        /// entries with a gap between the last two.
        /// </summary>
        private ObservableCollection<string> m_RefNoKUCList;
        public ObservableCollection<string> RefNoKUCList
        {
            get
            {
                return m_RefNoKUCList;
            }
            set
            {
                m_RefNoKUCList = value;
                Notify("RefNoKUCList");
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
        /// Each length list holds a single four-digit entry, "0x0000". Each value list below holds
        /// a single two-digit entry, "0x00".
        /// </summary>
        private ObservableCollection<string> m_PKIeLenList;
        public ObservableCollection<string> PKIeLenList
        {
            get
            {
                return m_PKIeLenList;
            }
            set
            {
                m_PKIeLenList = value;
                Notify("PKIeLenList");
            }
        }
        private string m_SelectedPKIeLen;
        public string SelectedPKIeLen
        {
            get
            {
                return m_SelectedPKIeLen;
            }
            set
            {
                m_SelectedPKIeLen = value;
                Notify("SelectedPKIeLen");
            }
        }

        private ObservableCollection<string> m_PKIeList;
        public ObservableCollection<string> PKIeList
        {
            get
            {
                return m_PKIeList;
            }
            set
            {
                m_PKIeList = value;
                Notify("PKIeList");
            }
        }
        private string m_SelectedPKIe;
        public string SelectedPKIe
        {
            get
            {
                return m_SelectedPKIe;
            }
            set
            {
                m_SelectedPKIe = value;
                Notify("SelectedPKIe");
            }
        }

        private ObservableCollection<string> m_PKInLenList;
        public ObservableCollection<string> PKInLenList
        {
            get
            {
                return m_PKInLenList;
            }
            set
            {
                m_PKInLenList = value;
                Notify("PKInLenList");
            }
        }
        private string m_SelectedPKInLen;
        public string SelectedPKInLen
        {
            get
            {
                return m_SelectedPKInLen;
            }
            set
            {
                m_SelectedPKInLen = value;
                Notify("SelectedPKInLen");
            }
        }

        private ObservableCollection<string> m_PKIpLenList;
        public ObservableCollection<string> PKIpLenList
        {
            get
            {
                return m_PKIpLenList;
            }
            set
            {
                m_PKIpLenList = value;
                Notify("PKIpLenList");
            }
        }
        private string m_SelectedPKIpLen;
        public string SelectedPKIpLen
        {
            get
            {
                return m_SelectedPKIpLen;
            }
            set
            {
                m_SelectedPKIpLen = value;
                Notify("SelectedPKIpLen");
            }
        }

        private ObservableCollection<string> m_PKIqLenList;
        public ObservableCollection<string> PKIqLenList
        {
            get
            {
                return m_PKIqLenList;
            }
            set
            {
                m_PKIqLenList = value;
                Notify("PKIqLenList");
            }
        }
        private string m_SelectedPKIqLen;
        public string SelectedPKIqLen
        {
            get
            {
                return m_SelectedPKIqLen;
            }
            set
            {
                m_SelectedPKIqLen = value;
                Notify("SelectedPKIqLen");
            }
        }

        private ObservableCollection<string> m_PKInList;
        public ObservableCollection<string> PKInList
        {
            get
            {
                return m_PKInList;
            }
            set
            {
                m_PKInList = value;
                Notify("PKInList");
            }
        }
        private string m_SelectedPKIn;
        public string SelectedPKIn
        {
            get
            {
                return m_SelectedPKIn;
            }
            set
            {
                m_SelectedPKIn = value;
                Notify("SelectedPKIn");
            }
        }

        private ObservableCollection<string> m_PKIpList;
        public ObservableCollection<string> PKIpList
        {
            get
            {
                return m_PKIpList;
            }
            set
            {
                m_PKIpList = value;
                Notify("PKIpList");
            }
        }
        private string m_SelectedPKIp;
        public string SelectedPKIp
        {
            get
            {
                return m_SelectedPKIp;
            }
            set
            {
                m_SelectedPKIp = value;
                Notify("SelectedPKIp");
            }
        }

        private ObservableCollection<string> m_PKIqList;
        public ObservableCollection<string> PKIqList
        {
            get
            {
                return m_PKIqList;
            }
            set
            {
                m_PKIqList = value;
                Notify("PKIqList");
            }
        }
        private string m_SelectedPKIq;
        public string SelectedPKIq
        {
            get
            {
                return m_SelectedPKIq;
            }
            set
            {
                m_SelectedPKIq = value;
                Notify("SelectedPKIq");
            }
        }

        private ObservableCollection<string> m_PKIdPList;
        public ObservableCollection<string> PKIdPList
        {
            get
            {
                return m_PKIdPList;
            }
            set
            {
                m_PKIdPList = value;
                Notify("PKIdPList");
            }
        }
        private string m_SelectedPKIdP;
        public string SelectedPKIdP
        {
            get
            {
                return m_SelectedPKIdP;
            }
            set
            {
                m_SelectedPKIdP = value;
                Notify("SelectedPKIdP");
            }
        }

        private ObservableCollection<string> m_PKIdQList;
        public ObservableCollection<string> PKIdQList
        {
            get
            {
                return m_PKIdQList;
            }
            set
            {
                m_PKIdQList = value;
                Notify("PKIdQList");
            }
        }
        private string m_SelectedPKIdQ;
        public string SelectedPKIdQ
        {
            get
            {
                return m_SelectedPKIdQ;
            }
            set
            {
                m_SelectedPKIdQ = value;
                Notify("SelectedPKIdQ");
            }
        }

        private ObservableCollection<string> m_PKIipqList;
        public ObservableCollection<string> PKIipqList
        {
            get
            {
                return m_PKIipqList;
            }
            set
            {
                m_PKIipqList = value;
                Notify("PKIipqList");
            }
        }
        private string m_SelectedPKIipq;
        public string SelectedPKIipq
        {
            get
            {
                return m_SelectedPKIipq;
            }
            set
            {
                m_SelectedPKIipq = value;
                Notify("SelectedPKIipq");
            }
        }

        #endregion

        /// <summary>
        /// Raises PropertyChanged for the named property. The name passed by each setter must match
        /// the property name exactly, or bindings to that property are not refreshed.
        /// </summary>
        private void Notify(string propertyName)
        {
            // An event with no subscribers is null, and invoking it would throw a
            // NullReferenceException, so the invocation is skipped in that case.
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raised by Notify for the flag, list and selection setters only, never for the mask
        /// properties.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Rebuilds every list, selects the first entry of each and resets all masks. Calling it
        /// again replaces the lists with new collection objects, throws away the current selections
        /// and raises one notification per list and per selection. The flags are left unchanged.
        /// </summary>
        public void Initialize()
        {
            // Fixed choice of three key numbers.
            PKIKeyNoList = new ObservableCollection<string> { "0x00", "0x01", "0x02" };

            KeyNoCEKList = new ObservableCollection<string>();
            // The byte counter works here because it stops at 0x7E: after the value 0x7E it
            // becomes 0x7F, the test fails and the loop ends. Raising the bound to 0xFF would
            // never end, since a byte wraps from 255 back to 0 and the test stays true.
            for (byte i = 0; i <= 0x7E; i++)
            {
                // The X2 format pads to two upper-case hex digits, so i = 5 gives "0x05" and i =
                // 0x7E gives "0x7E".
                KeyNoCEKList.Add(string.Format("0x{0:X2}", i));
            }

            KeyNoVCEKList = new ObservableCollection<string>();
            // An int counter lets the loop reach 256 and exit after 0xFF. The cast to byte keeps
            // each value within 0 to 255, so i = 171 gives "0xAB".
            for (int i = 0; i <= 0xFF; i++)
            {
                KeyNoVCEKList.Add(string.Format("0x{0:X2}", (byte)i));
            }

            RefNoKUCList = new ObservableCollection<string>();
            // Adds 16 entries, "0x00" through "0x0F". The byte counter ends safely at 0x10.
            for (byte i = 0; i <= 0x0F; i++)
            {
                RefNoKUCList.Add(string.Format("0x{0:X2}", i));
            }
            // The format string has no placeholder, so string.Format ignores the argument and the
            // literal "0xFF" is appended as the last entry.
            RefNoKUCList.Add(string.Format("0xFF", 0xFF));

            // Each of the four length lists gets a single four-hex-digit zero entry.
            PKIeLenList = new ObservableCollection<string> { "0x0000" };

            PKInLenList = new ObservableCollection<string> { "0x0000" };

            PKIpLenList = new ObservableCollection<string> { "0x0000" };

            PKIqLenList = new ObservableCollection<string> { "0x0000" };

            // Each of the seven value lists gets a single two-hex-digit zero entry.
            PKIeList = new ObservableCollection<string> { "0x00" };

            PKInList = new ObservableCollection<string> { "0x00" };

            PKIpList = new ObservableCollection<string> { "0x00" };

            PKIqList = new ObservableCollection<string> { "0x00" };

            PKIdPList = new ObservableCollection<string> { "0x00" };

            PKIdQList = new ObservableCollection<string> { "0x00" };

            PKIipqList = new ObservableCollection<string> { "0x00" };

            // First throws on an empty sequence. Every list was assigned a non-empty collection
            // just above, so these calls succeed, but only because the lists are built before this
            // block runs. With the one-entry lists, each selection becomes "0x0000" or "0x00".
            SelectedPKIKeyNo = PKIKeyNoList.First<string>();
            SelectedKeyNoCEK = KeyNoCEKList.First<string>();
            // Selects "0x00", the first of the 256 entries.
            SelectedKeyNoVCEK = KeyNoVCEKList.First<string>();
            // Selects "0x00", not the trailing "0xFF".
            SelectedRefNoKUC = RefNoKUCList.First<string>();
            SelectedPKIeLen = PKIeLenList.First<string>();
            SelectedPKIe = PKIeList.First<string>();
            SelectedPKInLen = PKInLenList.First<string>();
            SelectedPKIpLen = PKIpLenList.First<string>();
            SelectedPKIqLen = PKIqLenList.First<string>();
            SelectedPKIn = PKInList.First<string>();
            SelectedPKIp = PKIpList.First<string>();
            SelectedPKIq = PKIqList.First<string>();
            SelectedPKIdP = PKIdPList.First<string>();
            SelectedPKIdQ = PKIdQList.First<string>();
            SelectedPKIipq = PKIipqList.First<string>();

            // Sets every mask, including KeyNoMask, which has no list. None of these assignments
            // raises PropertyChanged, so a view already bound to a mask is not told about the new
            // value.
            KeyNoMask = MaskType.BASE_16;
            PKIKeyNoMask = MaskType.BASE_16;
            KeyNoCEKMask = MaskType.BASE_16;
            KeyNoVCEKMask = MaskType.BASE_16;
            RefNoKUCMask = MaskType.BASE_16;
            PKIeLenMask = MaskType.BASE_16;
            PKIeMask = MaskType.BASE_16;
            PKInLenMask = MaskType.BASE_16;
            PKIpLenMask = MaskType.BASE_16;
            PKIqLenMask = MaskType.BASE_16;
            PKInMask = MaskType.BASE_16;
            PKIpMask = MaskType.BASE_16;
            PKIqMask = MaskType.BASE_16;
            PKIdPMask = MaskType.BASE_16;
            PKIdQMask = MaskType.BASE_16;
            PKIipqMask = MaskType.BASE_16;
            
        }
    }
}
