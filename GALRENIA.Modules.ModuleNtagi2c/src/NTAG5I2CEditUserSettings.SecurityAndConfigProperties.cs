/*
 * Holds the editable security and configuration settings as public properties, each a plain
 * get/set wrapper over its own m_ backing field, so bound views and other listeners can follow
 * edits through INotifyPropertyChanged. Every setter stores the incoming value unchanged and then
 * calls OnPropertyChanged with that property's own name. No setter validates, parses, compares
 * with the old value or touches any other property. Settings that belong together therefore stay
 * consistent only if the caller assigns each one. Bools carry single flags, and strings carry text
 * whose format is left to whatever code reads it.
 */
using System.ComponentModel;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG5I2CEditUserSettings : INotifyPropertyChanged
    {
		/// <summary>
		/// KeyPriv0_7 is the first of the KeyPrivN_M flags. Each flag is an independent bool, so
		/// writing one never sets or clears its neighbours. A caller that needs a whole row to
		/// change together must assign each flag in turn, and gets one PropertyChanged per
		/// assignment.
		/// </summary>
		public bool KeyPriv0_7{
            get{
                // The getter returns the backing field directly, so between assignments it always
                // reports the last value set, including the default the field started with.
                return m_KeyPriv0_7;
            }
            set{
                // The field is written before the notification is raised. A handler that reads
                // KeyPriv0_7 back during the event therefore already sees the new value. Swapping
                // these two lines would hand listeners the stale value.
                m_KeyPriv0_7=value;
                // This literal must match the property name exactly, including case and the
                // underscore. Binding listeners match PropertyChanged by this string, so renaming
                // the property without editing the literal leaves bound controls showing the old
                // value with no error raised.
                OnPropertyChanged("KeyPriv0_7");
            }
        }
        /// <summary>
        /// Row 1 of the flag grid runs through suffixes 0 to 7 in order. As with every setter here,
        /// assigning the same value again still raises PropertyChanged, so handlers must not assume
        /// that a notification means the value differs.
        /// </summary>
        public bool KeyPriv1_0 {
            get {
                return m_KeyPriv1_0;
            }
            set {
                // Each block pairs one property with one field and one literal. When copying a
                // block for a new suffix, change all three, or the wrong field is written or the
                // wrong name is announced.
                m_KeyPriv1_0 = value;
                OnPropertyChanged("KeyPriv1_0");
            }
        }
        public bool KeyPriv1_1{
            get {
                return m_KeyPriv1_1;
            }
            set {
                m_KeyPriv1_1 = value;
                OnPropertyChanged("KeyPriv1_1");
            }
        }
        public bool KeyPriv1_2 {
            get {
                return m_KeyPriv1_2;
            }
            set {
                m_KeyPriv1_2 = value;
                OnPropertyChanged("KeyPriv1_2");
            }
        }
        public bool KeyPriv1_3 {
            get {
                return m_KeyPriv1_3;
            }
            set {
                m_KeyPriv1_3 = value;
                OnPropertyChanged("KeyPriv1_3");
            }
        }
        public bool KeyPriv1_4 {
            get {
                return m_KeyPriv1_4;
            }
            set {
                m_KeyPriv1_4 = value;
                OnPropertyChanged("KeyPriv1_4");
            }
        }
        public bool KeyPriv1_5 {
            get {
                return m_KeyPriv1_5;
            }
            set {
                m_KeyPriv1_5 = value;
                OnPropertyChanged("KeyPriv1_5");
            }
        }
        public bool KeyPriv1_6 {
            get {
                return m_KeyPriv1_6;
            }
            set {
                m_KeyPriv1_6 = value;
                OnPropertyChanged("KeyPriv1_6");
            }
        }
        public bool KeyPriv1_7 {
            get {
                return m_KeyPriv1_7;
            }
            set {
                m_KeyPriv1_7 = value;
                OnPropertyChanged("KeyPriv1_7");
            }
        }
        /// <summary>
        /// Row 2 repeats the row 1 pattern flag for flag, and each flag has its own backing field.
        /// Setting KeyPriv2_3, for example, leaves KeyPriv1_3 and KeyPriv3_3 exactly as they were.
        /// </summary>
        public bool KeyPriv2_0 {
            get {
                return m_KeyPriv2_0;
            }
            set {
                m_KeyPriv2_0 = value;
                OnPropertyChanged("KeyPriv2_0");
            }
        }
        public bool KeyPriv2_1 {
            get {
                return m_KeyPriv2_1;
            }
            set {
                m_KeyPriv2_1 = value;
                OnPropertyChanged("KeyPriv2_1");
            }
        }
        public bool KeyPriv2_2 {
            get {
                return m_KeyPriv2_2;
            }
            set {
                m_KeyPriv2_2 = value;
                OnPropertyChanged("KeyPriv2_2");
            }
        }
        public bool KeyPriv2_3 {
            get {
                return m_KeyPriv2_3;
            }
            set {
                m_KeyPriv2_3 = value;
                OnPropertyChanged("KeyPriv2_3");
            }
        }
        public bool KeyPriv2_4 {
            get {
                return m_KeyPriv2_4;
            }
            set {
                m_KeyPriv2_4 = value;
                OnPropertyChanged("KeyPriv2_4");
            }
        }
        public bool KeyPriv2_5 {
            get {
                return m_KeyPriv2_5;
            }
            set {
                m_KeyPriv2_5 = value;
                OnPropertyChanged("KeyPriv2_5");
            }
        }
        public bool KeyPriv2_6 {
            get {
                return m_KeyPriv2_6;
            }
            set {
                m_KeyPriv2_6 = value;
                OnPropertyChanged("KeyPriv2_6");
            }
        }
        public bool KeyPriv2_7 {
            get {
                return m_KeyPriv2_7;
            }
            set {
                m_KeyPriv2_7 = value;
                OnPropertyChanged("KeyPriv2_7");
            }
        }
        /// <summary>
        /// Row 3 completes the grid with suffixes 0 to 7. No setter in the grid checks or adjusts
        /// another row, so any rule linking rows must be kept by whoever reads or writes these
        /// flags.
        /// </summary>
        public bool KeyPriv3_0 {
            get {
                return m_KeyPriv3_0;
            }
            set {
                m_KeyPriv3_0 = value;
                OnPropertyChanged("KeyPriv3_0");
            }
        }
        public bool KeyPriv3_1 {
            get {
                return m_KeyPriv3_1;
            }
            set {
                m_KeyPriv3_1 = value;
                OnPropertyChanged("KeyPriv3_1");
            }
        }
        public bool KeyPriv3_2 {
            get {
                return m_KeyPriv3_2;
            }
            set {
                m_KeyPriv3_2 = value;
                OnPropertyChanged("KeyPriv3_2");
            }
        }
        public bool KeyPriv3_3 {
            get {
                return m_KeyPriv3_3;
            }
            set {
                m_KeyPriv3_3 = value;
                OnPropertyChanged("KeyPriv3_3");
            }
        }
        public bool KeyPriv3_4 {
            get {
                return m_KeyPriv3_4;
            }
            set {
                m_KeyPriv3_4 = value;
                OnPropertyChanged("KeyPriv3_4");
            }
        }
        public bool KeyPriv3_5 {
            get {
                return m_KeyPriv3_5;
            }
            set {
                m_KeyPriv3_5 = value;
                OnPropertyChanged("KeyPriv3_5");
            }
        }
        public bool KeyPriv3_6 {
            get {
                return m_KeyPriv3_6;
            }
            set {
                m_KeyPriv3_6 = value;
                OnPropertyChanged("KeyPriv3_6");
            }
        }
        public bool KeyPriv3_7 {
            get {
                return m_KeyPriv3_7;
            }
            set {
                m_KeyPriv3_7 = value;
                OnPropertyChanged("KeyPriv3_7");
            }
        }
        /// <summary>
        /// ReadArea_L and ReadArea_H are two separate flags, not one two-bit value. Each setter
        /// stores only its own half and announces only its own name. A listener that needs the
        /// combined pair must read both getters, and it sees two notifications if both halves are
        /// changed.
        /// </summary>
        public bool ReadArea_L {
            get {
                return m_ReadArea_L;
            }
            set {
                m_ReadArea_L = value;
                OnPropertyChanged("ReadArea_L");
            }
        }
        public bool ReadArea_H {
            get {
                return m_ReadArea_H;
            }
            set {
                m_ReadArea_H = value;
                OnPropertyChanged("ReadArea_H");
            }
        }
        /// <summary>
        /// WriteArea_L and WriteArea_H follow the same split as the read pair. Changing the read
        /// halves never alters these, and changing these never alters the read halves.
        /// </summary>
        public bool WriteArea_L {
            get {
                return m_WriteArea_L;
            }
            set {
                m_WriteArea_L = value;
                OnPropertyChanged("WriteArea_L");
            }
        }
        public bool WriteArea_H {
            get {
                return m_WriteArea_H;
            }
            set {
                m_WriteArea_H = value;
                OnPropertyChanged("WriteArea_H");
            }
        }
        /// <summary>
        /// The NFC_-prefixed read and write pairs mirror ReadArea and WriteArea in shape but keep
        /// their own fields. Setting ReadArea_L does not change NFC_ReadArea_L, and the reverse
        /// holds as well.
        /// </summary>
        public bool NFC_ReadArea_L {
            get {
                return m_NFC_ReadArea_L;
            }
            set {
                m_NFC_ReadArea_L = value;
                OnPropertyChanged("NFC_ReadArea_L");
            }
        }
        public bool NFC_ReadArea_H {
            get {
                return m_NFC_ReadArea_H;
            }
            set {
                m_NFC_ReadArea_H = value;
                OnPropertyChanged("NFC_ReadArea_H");
            }
        }
        public bool NFC_WriteArea_L {
            get {
                return m_NFC_WriteArea_L;
            }
            set {
                m_NFC_WriteArea_L = value;
                OnPropertyChanged("NFC_WriteArea_L");
            }
        }
        public bool NFC_WriteArea_H {
            get {
                return m_NFC_WriteArea_H;
            }
            set {
                m_NFC_WriteArea_H = value;
                OnPropertyChanged("NFC_WriteArea_H");
            }
        }
        /// <summary>
        /// The four TxtCompilePrivKey strings are stored exactly as assigned, with no check on
        /// length, characters or null. An empty or null value is kept and announced like any other,
        /// and any conversion to bytes is left to the code that reads it.
        /// </summary>
        public string TxtCompilePrivKey0{
            get{
                return m_TxtCompilePrivKey0;
            }
            set{
                m_TxtCompilePrivKey0=value;
                OnPropertyChanged("TxtCompilePrivKey0");
            }
        }
        /// <summary>
        /// Each key string has its own field and its own notification name. A view bound to
        /// TxtCompilePrivKey1 does not refresh when TxtCompilePrivKey0 changes.
        /// </summary>
        public string TxtCompilePrivKey1{
            get{
                return m_TxtCompilePrivKey1;
            }
            set{
                m_TxtCompilePrivKey1=value;
                OnPropertyChanged("TxtCompilePrivKey1");
            }
        }
        public string TxtCompilePrivKey2 {
            get {
                return m_TxtCompilePrivKey2;
            }
            set {
                m_TxtCompilePrivKey2 = value;
                OnPropertyChanged("TxtCompilePrivKey2");
            }
        }
        public string TxtCompilePrivKey3 {
            get {
                return m_TxtCompilePrivKey3;
            }
            set {
                m_TxtCompilePrivKey3 = value;
                OnPropertyChanged("TxtCompilePrivKey3");
            }
        }
        /// <summary>
        /// AFI, DSFID and EASID are kept as text rather than numbers, so a bound text box can hold
        /// any input, including partial or malformed text. The setter never rejects a value;
        /// parsing is left to whatever consumes it.
        /// </summary>
        public string AFI {
            get {
                return m_AFI;
            }

            set {
                m_AFI = value;
                OnPropertyChanged("AFI");
            }
        }
        /// <summary>
        /// Like AFI, DSFID is stored and announced unchanged. Setting one of these three
        /// identifiers leaves the other two untouched.
        /// </summary>
        public string DSFID {
            get {
                return m_DSFID;
            }

            set {
                m_DSFID = value;
                OnPropertyChanged("DSFID");
            }
        }
        public string EASID {
            get {
                return m_EASID;
            }

            set {
                m_EASID = value;
                OnPropertyChanged("EASID");
            }
        }

        /// <summary>
        /// The TxtPlain group holds one text field per access kind: read, write, privacy, destroy,
        /// EAS, restricted read and restricted write. Each field is independent, so setting one
        /// leaves the rest of the group and the TxtI2C group as they were.
        /// </summary>
        public string TxtPlainRead {
            get {
                return m_TxtPlainRead;
            }
            set {
                m_TxtPlainRead = value;
                OnPropertyChanged("TxtPlainRead");
            }
        }
        public string TxtPlainWrite {
            get {
                return m_TxtPlainWrite;
            }
            set {
                m_TxtPlainWrite = value;
                OnPropertyChanged("TxtPlainWrite");
            }
        }

        public string TxtPlainPrivacy {
            get {
                return m_TxtPlainPrivacy;
            }
            set {
                m_TxtPlainPrivacy = value;
                OnPropertyChanged("TxtPlainPrivacy");
            }
        }

        /// <summary>
        /// TxtPlainDestroy is a plain string like its neighbours. Assigning it only stores text and
        /// raises a notification; nothing here acts on the value.
        /// </summary>
        public string TxtPlainDestroy {
            get {
                return m_TxtPlainDestroy;
            }
            set {
                m_TxtPlainDestroy = value;
                OnPropertyChanged("TxtPlainDestroy");
            }
        }
        public string TxtPlainEAS {
            get {
                return m_TxtPlainEAS;
            }
            set {
                m_TxtPlainEAS = value;
                OnPropertyChanged("TxtPlainEAS");
            }
        }

        /// <summary>
        /// The restricted read and write texts sit beside, but separate from, the unrestricted
        /// TxtPlainRead and TxtPlainWrite. Updating the unrestricted text does not copy anything
        /// into these.
        /// </summary>
        public string TxtPlainRestrictedRead {
            get {
                return m_TxtPlainRestrictedRead;
            }
            set {
                m_TxtPlainRestrictedRead = value;
                OnPropertyChanged("TxtPlainRestrictedRead");
            }
        }

        public string TxtPlainRestrictedWrite {
            get {
                return m_TxtPlainRestrictedWrite;
            }
            set {
                m_TxtPlainRestrictedWrite = value;
                OnPropertyChanged("TxtPlainRestrictedWrite");
            }
        }

        /// <summary>
        /// The TxtI2C group has read, write and restricted read and write fields, matching the
        /// TxtPlain names. It has no privacy, destroy or EAS counterparts, and the two groups share
        /// no storage, so both must be assigned if they are meant to agree.
        /// </summary>
        public string TxtI2CRead {
            get {
                return m_TxtI2CRead;
            }
            set {
                m_TxtI2CRead = value;
                OnPropertyChanged("TxtI2CRead");
            }
        }
        public string TxtI2CWrite {
            get {
                return m_TxtI2CWrite;
            }
            set {
                m_TxtI2CWrite = value;
                OnPropertyChanged("TxtI2CWrite");
            }
        }

        public string TxtI2CRestrictedRead {
            get {
                return m_TxtI2CRestrictedRead;
            }
            set {
                m_TxtI2CRestrictedRead = value;
                OnPropertyChanged("TxtI2CRestrictedRead");
            }
        }

        public string TxtI2CRestrictedWrite {
            get {
                return m_TxtI2CRestrictedWrite;
            }
            set {
                m_TxtI2CRestrictedWrite = value;
                OnPropertyChanged("TxtI2CRestrictedWrite");
            }
        }

        /// <summary>
        /// SelectedI2CKeyHeader holds whatever selection text is assigned. Nothing here ties it to
        /// the TxtCompilePrivKey strings, so changing the selection does not by itself change any
        /// key text.
        /// </summary>
        public string SelectedI2CKeyHeader {
            get {
                return m_SelectedI2CKeyHeader;
            }
            set {
                m_SelectedI2CKeyHeader = value;
                OnPropertyChanged("SelectedI2CKeyHeader");
            }
        }

        /// <summary>
        /// The limit value is held as text, so it is neither range-checked nor converted here. A
        /// value that does not parse reaches listeners unchanged.
        /// </summary>
        public string TxtI2CAuthLimitVal {
            get {
                return m_TxtI2CAuthLimitVal;
            }
            set {
                m_TxtI2CAuthLimitVal = value;
                OnPropertyChanged("TxtI2CAuthLimitVal");
            }
        }

        /// <summary>
        /// TxtSynchBlock is separate from the EnableSynchBlockRead and EnableSynchBlockWrite flags
        /// further down. Setting either side never updates the other.
        /// </summary>
        public string TxtSynchBlock {
            get {
                return m_TxtSynchBlock;
            }
            set {
                m_TxtSynchBlock = value;
                OnPropertyChanged("TxtSynchBlock");
            }
        }
        /// <summary>
        /// TxtPPC, TxtNFCPPC and TxtNFCPP are three distinct strings with similar names. Each
        /// setter announces only its own name, so a view bound to TxtNFCPP does not refresh when
        /// TxtNFCPPC changes. Take care to match each field with its own literal when editing.
        /// </summary>
        public string TxtPPC {
            get {
                return m_TxtPPC;
            }
            set {
                m_TxtPPC = value;
                OnPropertyChanged("TxtPPC");
            }
        }
        public string TxtNFCPPC {
            get {
                return m_TxtNFCPPC;
            }
            set {
                m_TxtNFCPPC = value;
                OnPropertyChanged("TxtNFCPPC");
            }
        }
        public string TxtNFCPP {
            get {
                return m_TxtNFCPP;
            }
            set {
                m_TxtNFCPP = value;
                OnPropertyChanged("TxtNFCPP");
            }
        }
        /// <summary>
        /// The pointer is held as text, with no bounds or format check applied here.
        /// </summary>
        public string TxtRestrictedAreaPtr {
            get {
                return m_TxtRestrictedAreaPtr;
            }
            set {
                m_TxtRestrictedAreaPtr = value;
                OnPropertyChanged("TxtRestrictedAreaPtr");
            }
        }
        
        /// <summary>
        /// The PWM values come as ON/OFF string pairs for channels 0 and 1. Nothing enforces a
        /// relation between ON and OFF or between the two channels, and TxtPWMConfig is not
        /// recomputed when any of them change.
        /// </summary>
        public string PWM0_ON
        {
            get
            {
                return m_PWM0_ON;
            }
            set
            {
                m_PWM0_ON = value;
                OnPropertyChanged("PWM0_ON");
            }
        }
        
        /// <summary>
        /// PWM0_OFF is stored independently of PWM0_ON. Assigning only one of the pair leaves the
        /// other at its previous value.
        /// </summary>
        public string PWM0_OFF
        {
            get
            {
                return m_PWM0_OFF;
            }
            set
            {
                m_PWM0_OFF = value;
                OnPropertyChanged("PWM0_OFF");
            }
        }
        
        /// <summary>
        /// Channel 1 keeps its own ON and OFF fields. Editing channel 0 never changes these.
        /// </summary>
        public string PWM1_ON
        {
            get
            {
                return m_PWM1_ON;
            }
            set
            {
                m_PWM1_ON = value;
                OnPropertyChanged("PWM1_ON");
            }
        }

        public string PWM1_OFF
        {
            get
            {
                return m_PWM1_OFF;
            }
            set
            {
                m_PWM1_OFF = value;
                OnPropertyChanged("PWM1_OFF");
            }
        }
        /// <summary>
        /// TxtWDTConfig and EnableWDT, declared just below, are stored separately. Toggling
        /// EnableWDT leaves this text as it was, and editing the text does not change the flag.
        /// </summary>
        public string TxtWDTConfig
        {
            get
            {
                return m_TxtWDTConfig;
            }
            set
            {
                m_TxtWDTConfig = value;
                OnPropertyChanged("TxtWDTConfig");
            }
        }
       
        public bool EnableWDT
        {
            get
            {
                return m_EnableWDT;
            }
            set
            {
                m_EnableWDT = value;
                OnPropertyChanged("EnableWDT");
            }
        }
        /// <summary>
        /// The NFC configuration read and write permissions are two independent flags. Setting
        /// write does not imply or force read, so any rule where one requires the other is not
        /// enforced by these setters.
        /// </summary>
        public bool EnableNFCConfigRead
        {
            get
            {
                return m_EnableNFCConfigRead;
            }
            set
            {
                m_EnableNFCConfigRead = value;
                OnPropertyChanged("EnableNFCConfigRead");
            }
        }
        public bool EnableNFCConfigWrite
        {
            get
            {
                return m_EnableNFCConfigWrite;
            }
            set
            {
                m_EnableNFCConfigWrite = value;
                OnPropertyChanged("EnableNFCConfigWrite");
            }
        }
        /// <summary>
        /// TxtSRAMConfig is separate from the EnableNFCSRAMRead, EnableNFCSRAMWrite and SRAMEnable
        /// flags. None of those setters rewrite this text, and this setter changes none of them.
        /// </summary>
        public string TxtSRAMConfig
        {
            get
            {
                return m_TxtSRAMConfig;
            }
            set
            {
                m_TxtSRAMConfig = value;
                OnPropertyChanged("TxtSRAMConfig");
            }
        }

        /// <summary>
        /// The NFC SRAM read and write flags are independent of each other and of the NFC
        /// configuration read and write flags above.
        /// </summary>
        public bool EnableNFCSRAMRead
        {
            get
            {
                return m_EnableNFCSRAMRead;
            }
            set
            {
                m_EnableNFCSRAMRead = value;
                OnPropertyChanged("EnableNFCSRAMRead");
            }
        }
        public bool EnableNFCSRAMWrite
        {
            get
            {
                return m_EnableNFCSRAMWrite;
            }
            set
            {
                m_EnableNFCSRAMWrite = value;
                OnPropertyChanged("EnableNFCSRAMWrite");
            }
        }

        /// <summary>
        /// The I2C configuration read and write flags parallel the NFC pair but have their own
        /// fields. Setting EnableNFCConfigRead leaves EnableI2CConfigRead unchanged.
        /// </summary>
        public bool EnableI2CConfigRead
        {
            get
            {
                return m_EnableI2CConfigRead;
            }
            set
            {
                m_EnableI2CConfigRead = value;
                OnPropertyChanged("EnableI2CConfigRead");
            }
        }
        public bool EnableI2CConfigWrite
        {
            get
            {
                return m_EnableI2CConfigWrite;
            }
            set
            {
                m_EnableI2CConfigWrite = value;
                OnPropertyChanged("EnableI2CConfigWrite");
            }
        }
        /// <summary>
        /// NFC0Section0 to NFC0Section7 are eight independent flags. Loading all eight from one
        /// stored value means eight assignments and eight separate notifications; there is no
        /// single notification for the group.
        /// </summary>
        public bool NFC0Section0
        {
            get
            {
                return m_NFC0Section0;
            }
            set
            {
                m_NFC0Section0 = value;
                OnPropertyChanged("NFC0Section0");
            }
        }

        /// <summary>
        /// Section flags are numbered from 0. Each setter announces its own numbered name, so a
        /// view bound to NFC0Section1 refreshes only when that flag is assigned.
        /// </summary>
        public bool NFC0Section1
        {
            get
            {
                return m_NFC0Section1;
            }
            set
            {
                m_NFC0Section1 = value;
                OnPropertyChanged("NFC0Section1");
            }
        }
        public bool NFC0Section2
        {
            get
            {
                return m_NFC0Section2;
            }
            set
            {
                m_NFC0Section2 = value;
                OnPropertyChanged("NFC0Section2");
            }
        }
        public bool NFC0Section3
        {
            get
            {
                return m_NFC0Section3;
            }
            set
            {
                m_NFC0Section3 = value;
                OnPropertyChanged("NFC0Section3");
            }
        }
        public bool NFC0Section4
        {
            get
            {
                return m_NFC0Section4;
            }
            set
            {
                m_NFC0Section4 = value;
                OnPropertyChanged("NFC0Section4");
            }
        }
        public bool NFC0Section5
        {
            get
            {
                return m_NFC0Section5;
            }
            set
            {
                m_NFC0Section5 = value;
                OnPropertyChanged("NFC0Section5");
            }
        }
        public bool NFC0Section6
        {
            get
            {
                return m_NFC0Section6;
            }
            set
            {
                m_NFC0Section6 = value;
                OnPropertyChanged("NFC0Section6");
            }
        }
        public bool NFC0Section7
        {
            get
            {
                return m_NFC0Section7;
            }
            set
            {
                m_NFC0Section7 = value;
                OnPropertyChanged("NFC0Section7");
            }
        }
        /// <summary>
        /// NFC1Section repeats the eight-flag pattern with its own fields, so the NFC0 and NFC1
        /// rows can hold different patterns at the same time.
        /// </summary>
        public bool NFC1Section0
        {
            get
            {
                return m_NFC1Section0;
            }
            set
            {
                m_NFC1Section0 = value;
                OnPropertyChanged("NFC1Section0");
            }
        }
        public bool NFC1Section1
        {
            get
            {
                return m_NFC1Section1;
            }
            set
            {
                m_NFC1Section1 = value;
                OnPropertyChanged("NFC1Section1");
            }
        }
        public bool NFC1Section2
        {
            get
            {
                return m_NFC1Section2;
            }
            set
            {
                m_NFC1Section2 = value;
                OnPropertyChanged("NFC1Section2");
            }
        }
        public bool NFC1Section3
        {
            get
            {
                return m_NFC1Section3;
            }
            set
            {
                m_NFC1Section3 = value;
                OnPropertyChanged("NFC1Section3");
            }
        }
        public bool NFC1Section4
        {
            get
            {
                return m_NFC1Section4;
            }
            set
            {
                m_NFC1Section4 = value;
                OnPropertyChanged("NFC1Section4");
            }
        }
        public bool NFC1Section5
        {
            get
            {
                return m_NFC1Section5;
            }
            set
            {
                m_NFC1Section5 = value;
                OnPropertyChanged("NFC1Section5");
            }
        }
        public bool NFC1Section6
        {
            get
            {
                return m_NFC1Section6;
            }
            set
            {
                m_NFC1Section6 = value;
                OnPropertyChanged("NFC1Section6");
            }
        }
        public bool NFC1Section7
        {
            get
            {
                return m_NFC1Section7;
            }
            set
            {
                m_NFC1Section7 = value;
                OnPropertyChanged("NFC1Section7");
            }
        }

        /// <summary>
        /// The I2C0 and I2C1 section rows match the NFC rows in shape but share no storage with
        /// them. NFC0Section3 being true says nothing about I2C0Section3 unless that property is
        /// set as well.
        /// </summary>
        public bool I2C0Section0
        {
            get
            {
                return m_I2C0Section0;
            }
            set
            {
                m_I2C0Section0 = value;
                OnPropertyChanged("I2C0Section0");
            }
        }

        /// <summary>
        /// Like every section flag, I2C0Section1 starts at whatever the backing field was
        /// initialised to and changes only through this setter.
        /// </summary>
        public bool I2C0Section1
        {
            get
            {
                return m_I2C0Section1;
            }
            set
            {
                m_I2C0Section1 = value;
                OnPropertyChanged("I2C0Section1");
            }
        }
        public bool I2C0Section2
        {
            get
            {
                return m_I2C0Section2;
            }
            set
            {
                m_I2C0Section2 = value;
                OnPropertyChanged("I2C0Section2");
            }
        }
        public bool I2C0Section3
        {
            get
            {
                return m_I2C0Section3;
            }
            set
            {
                m_I2C0Section3 = value;
                OnPropertyChanged("I2C0Section3");
            }
        }
        public bool I2C0Section4
        {
            get
            {
                return m_I2C0Section4;
            }
            set
            {
                m_I2C0Section4 = value;
                OnPropertyChanged("I2C0Section4");
            }
        }
        public bool I2C0Section5
        {
            get
            {
                return m_I2C0Section5;
            }
            set
            {
                m_I2C0Section5 = value;
                OnPropertyChanged("I2C0Section5");
            }
        }
        public bool I2C0Section6
        {
            get
            {
                return m_I2C0Section6;
            }
            set
            {
                m_I2C0Section6 = value;
                OnPropertyChanged("I2C0Section6");
            }
        }
        public bool I2C0Section7
        {
            get
            {
                return m_I2C0Section7;
            }
            set
            {
                m_I2C0Section7 = value;
                OnPropertyChanged("I2C0Section7");
            }
        }
        /// <summary>
        /// I2C1Section0 to I2C1Section7 complete the fourth eight-flag row. Any code that copies
        /// all four rows must address thirty-two separate properties.
        /// </summary>
        public bool I2C1Section0
        {
            get
            {
                return m_I2C1Section0;
            }
            set
            {
                m_I2C1Section0 = value;
                OnPropertyChanged("I2C1Section0");
            }
        }

        /// <summary>
        /// The notification literal carries the row digit as well as the section digit. In a copied
        /// block, both digits must be edited to match the property name.
        /// </summary>
        public bool I2C1Section1
        {
            get
            {
                return m_I2C1Section1;
            }
            set
            {
                m_I2C1Section1 = value;
                OnPropertyChanged("I2C1Section1");
            }
        }
        public bool I2C1Section2
        {
            get
            {
                return m_I2C1Section2;
            }
            set
            {
                m_I2C1Section2 = value;
                OnPropertyChanged("I2C1Section2");
            }
        }
        public bool I2C1Section3
        {
            get
            {
                return m_I2C1Section3;
            }
            set
            {
                m_I2C1Section3 = value;
                OnPropertyChanged("I2C1Section3");
            }
        }
        public bool I2C1Section4
        {
            get
            {
                return m_I2C1Section4;
            }
            set
            {
                m_I2C1Section4 = value;
                OnPropertyChanged("I2C1Section4");
            }
        }
        public bool I2C1Section5
        {
            get
            {
                return m_I2C1Section5;
            }
            set
            {
                m_I2C1Section5 = value;
                OnPropertyChanged("I2C1Section5");
            }
        }
        public bool I2C1Section6
        {
            get
            {
                return m_I2C1Section6;
            }
            set
            {
                m_I2C1Section6 = value;
                OnPropertyChanged("I2C1Section6");
            }
        }
        public bool I2C1Section7
        {
            get
            {
                return m_I2C1Section7;
            }
            set
            {
                m_I2C1Section7 = value;
                OnPropertyChanged("I2C1Section7");
            }
        }
        /// <summary>
        /// The lock texts are plain strings stored as given. They are not derived from, or kept in
        /// step with, any of the section flags above.
        /// </summary>
        public string TxtNFCLock0
        {
            get
            {
                return m_TxtNFCLock0;
            }
            set
            {
                m_TxtNFCLock0 = value;
                OnPropertyChanged("TxtNFCLock0");
            }
        }
        public string TxtNFCLock1
        {
            get
            {
                return m_TxtNFCLock1;
            }
            set
            {
                m_TxtNFCLock1 = value;
                OnPropertyChanged("TxtNFCLock1");
            }
        }

        /// <summary>
        /// The I2C lock texts mirror the NFC lock texts but have their own fields. Editing
        /// TxtNFCLock0 does not change TxtI2CLock0.
        /// </summary>
        public string TxtI2CLock0
        {
            get
            {
                return m_TxtI2CLock0;
            }
            set
            {
                m_TxtI2CLock0 = value;
                OnPropertyChanged("TxtI2CLock0");
            }
        }
        public string TxtI2CLock1
        {
            get
            {
                return m_TxtI2CLock1;
            }
            set
            {
                m_TxtI2CLock1 = value;
                OnPropertyChanged("TxtI2CLock1");
            }
        }

        /// <summary>
        /// EnableNFCField through EnableVCCBoot are independent bools placed ahead of
        /// TxtStatusRegister. That text is never rebuilt from them, so after the flags change it
        /// still shows whatever was last assigned to it.
        /// </summary>
        public bool EnableNFCField
        {
            get
            {
                return m_EnableNFCField;
            }
            set
            {
                m_EnableNFCField = value;
                OnPropertyChanged("EnableNFCField");
            }
        }

        /// <summary>
        /// EnableVCCSupply and EnableNFCField can both be true or both false. No setter here makes
        /// them exclusive.
        /// </summary>
        public bool EnableVCCSupply
        {
            get
            {
                return m_EnableVCCSupply;
            }
            set
            {
                m_EnableVCCSupply = value;
                OnPropertyChanged("EnableVCCSupply");
            }
        }

        /// <summary>
        /// EnablePTTransferDir is a different property from PTTransferEnable further down and has
        /// its own field. Setting one never changes the other, so bind each control to the one it
        /// means.
        /// </summary>
        public bool EnablePTTransferDir
        {
            get
            {
                return m_EnablePTTransferDir;
            }
            set
            {
                m_EnablePTTransferDir = value;
                OnPropertyChanged("EnablePTTransferDir");
            }
        }
        
        /// <summary>
        /// The synch block read and write flags are separate from each other and from the
        /// TxtSynchBlock text.
        /// </summary>
        public bool EnableSynchBlockRead
        {
            get
            {
                return m_EnableSynchBlockRead;
            }
            set
            {
                m_EnableSynchBlockRead = value;
                OnPropertyChanged("EnableSynchBlockRead");
            }
        }
        public bool EnableSynchBlockWrite
        {
            get
            {
                return m_EnableSynchBlockWrite;
            }
            set
            {
                m_EnableSynchBlockWrite = value;
                OnPropertyChanged("EnableSynchBlockWrite");
            }
        }
        
        /// <summary>
        /// EnableSRAMDataReady is stored independently of SRAMEnable and the SRAM read and write
        /// flags.
        /// </summary>
        public bool EnableSRAMDataReady
        {
            get
            {
                return m_EnableSRAMDataReady;
            }
            set
            {
                m_EnableSRAMDataReady = value;
                OnPropertyChanged("EnableSRAMDataReady");
            }
        }
        
        /// <summary>
        /// The EEPROM write error and write busy flags are independent. Any combination of the two
        /// can be stored.
        /// </summary>
        public bool EnableEEPROMWriteError
        {
            get
            {
                return m_EnableEEPROMWriteError;
            }
            set
            {
                m_EnableEEPROMWriteError = value;
                OnPropertyChanged("EnableEEPROMWriteError");
            }
        }
        public bool EnableEEPROMWriteBusy
        {
            get
            {
                return m_EnableEEPROMWriteBusy;
            }
            set
            {
                m_EnableEEPROMWriteBusy = value;
                OnPropertyChanged("EnableEEPROMWriteBusy");
            }
        }
        /// <summary>
        /// The NFC and I2C interface-locked flags are independent bools. Setting one does not clear
        /// the other.
        /// </summary>
        public bool EnableNFCInterfaceLocked
        {
            get
            {
                return m_EnableNFCInterfaceLocked;
            }
            set
            {
                m_EnableNFCInterfaceLocked = value;
                OnPropertyChanged("EnableNFCInterfaceLocked");
            }
        }
        
        public bool EnableI2CInterfaceLocked
        {
            get
            {
                return m_EnableI2CInterfaceLocked;
            }
            set
            {
                m_EnableI2CInterfaceLocked = value;
                OnPropertyChanged("EnableI2CInterfaceLocked");
            }
        }
        
        /// <summary>
        /// EnableALMPLM and ALMPLMEnable, further down, are two separate properties with two
        /// separate fields. Assigning one leaves the other unchanged, and each raises only its own
        /// name.
        /// </summary>
        public bool EnableALMPLM
        {
            get
            {
                return m_EnableALMPLM;
            }
            set
            {
                m_EnableALMPLM = value;
                OnPropertyChanged("EnableALMPLM");
            }
        }
        /// <summary>
        /// EnableGPIOPAD0 and EnableGPIOPAD1 are distinct from GPIO0PadEnable and GPIO1PadEnable
        /// further down. The four share no storage.
        /// </summary>
        public bool EnableGPIOPAD0
        {
            get
            {
                return m_EnableGPIOPAD0;
            }
            set
            {
                m_EnableGPIOPAD0 = value;
                OnPropertyChanged("EnableGPIOPAD0");
            }
        }
        public bool EnableGPIOPAD1
        {
            get
            {
                return m_EnableGPIOPAD1;
            }
            set
            {
                m_EnableGPIOPAD1 = value;
                OnPropertyChanged("EnableGPIOPAD1");
            }
        }
        /// <summary>
        /// EnableNFCBoot and EnableVCCBoot are independent. Both may be set at once, since nothing
        /// here chooses between them.
        /// </summary>
        public bool EnableNFCBoot
        {
            get
            {
                return m_EnableNFCBoot;
            }
            set
            {
                m_EnableNFCBoot = value;
                OnPropertyChanged("EnableNFCBoot");
            }
        }
        public bool EnableVCCBoot
        {
            get
            {
                return m_EnableVCCBoot;
            }
            set
            {
                m_EnableVCCBoot = value;
                OnPropertyChanged("EnableVCCBoot");
            }
        }
        /// <summary>
        /// TxtStatusRegister holds whatever text is assigned. Its setter does not push values into
        /// the Enable flags above, so loading this text alone leaves those flags unchanged.
        /// </summary>
        public string TxtStatusRegister
        {
            get
            {
                return m_TxtStatusRegister;
            }
            set
            {
                m_TxtStatusRegister = value;
                OnPropertyChanged("TxtStatusRegister");
            }
        }
        
        /// <summary>
        /// The underscores in this name must appear in the literal exactly as written.
        /// EnableI2C_Repeated_Start and EnableI2C_Silence are the only Enable properties here that
        /// use them, which makes them easy to misspell.
        /// </summary>
        public bool EnableI2C_Repeated_Start
        {
            get
            {
                return m_EnableI2C_Repeated_Start;
            }
            set
            {
                m_EnableI2C_Repeated_Start = value;
                OnPropertyChanged("EnableI2C_Repeated_Start");
            }
        }
        
        /// <summary>
        /// EnableI2C_Silence is unrelated in storage to NFCSilenceEnable further down. Setting one
        /// never changes the other.
        /// </summary>
        public bool EnableI2C_Silence
        {
            get
            {
                return m_EnableI2C_Silence;
            }
            set
            {
                m_EnableI2C_Silence = value;
                OnPropertyChanged("EnableI2C_Silence");
            }
        }
        /// <summary>
        /// The I2C slave address is held as text, so no format or range check on the address
        /// happens here.
        /// </summary>
        public string TxtI2CSlaveAddr
        {
            get
            {
                return m_TxtI2CSlaveAddr;
            }
            set
            {
                m_TxtI2CSlaveAddr = value;
                OnPropertyChanged("TxtI2CSlaveAddr");
            }
        }
        /// <summary>
        /// The SCL low and high values are two separate strings. No relation between them is
        /// checked, and setting one does not adjust the other.
        /// </summary>
        public string TxtI2C_Master_SCL_Low
        {
            get
            {
                return m_TxtI2C_Master_SCL_Low;
            }
            set
            {
                m_TxtI2C_Master_SCL_Low = value;
                OnPropertyChanged("TxtI2C_Master_SCL_Low");
            }
        }
        public string TxtI2C_Master_SCL_High
        {
            get
            {
                return m_TxtI2C_Master_SCL_High;
            }
            set
            {
                m_TxtI2C_Master_SCL_High = value;
                OnPropertyChanged("TxtI2C_Master_SCL_High");
            }
        }
        /// <summary>
        /// TxtTagConfig precedes the configuration flags that follow but is independent of them.
        /// Changing any of those flags does not rewrite this text.
        /// </summary>
        public string TxtTagConfig
        {
            get
            {
                return m_TxtTagConfig;
            }
            set
            {
                m_TxtTagConfig = value;
                OnPropertyChanged("TxtTagConfig");
            }
        }
        /// <summary>
        /// StandbyModeEnable and StandbyAutoEnable are separate flags. Turning off
        /// StandbyModeEnable does not clear StandbyAutoEnable.
        /// </summary>
        public bool StandbyModeEnable
        {
            get
            {
                return m_StandbyModeEnable;
            }
            set
            {
                m_StandbyModeEnable = value;
                OnPropertyChanged("StandbyModeEnable");
            }
        }
        /// <summary>
        /// The NFC and I2C wakeup flags are independent bools. Note the different capitalisation,
        /// WakeUp versus Wakeup, which each literal repeats exactly.
        /// </summary>
        public bool NFCWakeUpEnable
        {
            get
            {
                return m_NFCWakeUpEnable;
            }
            set
            {
                m_NFCWakeUpEnable = value;
                OnPropertyChanged("NFCWakeUpEnable");
            }
        }
        
        public bool I2CWakeupEnable
        {
            get
            {
                return m_I2CWakeupEnable;
            }
            set
            {
                m_I2CWakeupEnable = value;
                OnPropertyChanged("I2CWakeupEnable");
            }
        }
        public bool StandbyAutoEnable
        {
            get
            {
                return m_StandbyAutoEnable;
            }
            set
            {
                m_StandbyAutoEnable = value;
                OnPropertyChanged("StandbyAutoEnable");
            }
        }
        
        /// <summary>
        /// NFCWriteEnable is not tied to EnableNFCConfigWrite or NFC_WriteArea_L/H. Each keeps its
        /// own field.
        /// </summary>
        public bool NFCWriteEnable
        {
            get
            {
                return m_NFCWriteEnable;
            }
            set
            {
                m_NFCWriteEnable = value;
                OnPropertyChanged("NFCWriteEnable");
            }
        }
        public bool NFCSilenceEnable
        {
            get
            {
                return m_NFCSilenceEnable;
            }
            set
            {
                m_NFCSilenceEnable = value;
                OnPropertyChanged("NFCSilenceEnable");
            }
        }
        /// <summary>
        /// SRAMCopyEnable and SRAMEnable are stored separately. Enabling copy does not enable
        /// SRAMEnable, or the reverse.
        /// </summary>
        public bool SRAMCopyEnable
        {
            get
            {
                return m_SRAMCopyEnable;
            }
            set
            {
                m_SRAMCopyEnable = value;
                OnPropertyChanged("SRAMCopyEnable");
            }
        }
        public bool SRAMEnable
        {
            get
            {
                return m_SRAMEnable;
            }
            set
            {
                m_SRAMEnable = value;
                OnPropertyChanged("SRAMEnable");
            }
        }
        /// <summary>
        /// ArbiterModeEnable, ActiveNFCSenseEnable and PTTransferEnable are independent flags. No
        /// setter makes any of them depend on another.
        /// </summary>
        public bool ArbiterModeEnable
        {
            get
            {
                return m_ArbiterModeEnable;
            }
            set
            {
                m_ArbiterModeEnable = value;
                OnPropertyChanged("ArbiterModeEnable");
            }
        }
        public bool ActiveNFCSenseEnable
        {
            get
            {
                return m_ActiveNFCSenseEnable;
            }
            set
            {
                m_ActiveNFCSenseEnable = value;
                OnPropertyChanged("ActiveNFCSenseEnable");
            }
        }

        public bool PTTransferEnable
        {
            get
            {
                return m_PTTransferEnable;
            }
            set
            {
                m_PTTransferEnable = value;
                OnPropertyChanged("PTTransferEnable");
            }
        }
        
        /// <summary>
        /// UseCaseEnable, ALMPLMEnable, LockBlockEnable and ExtendedCmdEnable each hold one flag
        /// with no cross-checks between them.
        /// </summary>
        public bool UseCaseEnable
        {
            get
            {
                return m_UseCaseEnable;
            }
            set
            {
                m_UseCaseEnable = value;
                OnPropertyChanged("UseCaseEnable");
            }
        }
        public bool ALMPLMEnable
        {
            get
            {
                return m_ALMPLMEnable;
            }
            set
            {
                m_ALMPLMEnable = value;
                OnPropertyChanged("ALMPLMEnable");
            }
        }
        public bool LockBlockEnable
        {
            get
            {
                return m_LockBlockEnable;
            }
            set
            {
                m_LockBlockEnable = value;
                OnPropertyChanged("LockBlockEnable");
            }
        }

        public bool ExtendedCmdEnable
        {
            get
            {
                return m_ExtendedCmdEnable;
            }
            set
            {
                m_ExtendedCmdEnable = value;
                OnPropertyChanged("ExtendedCmdEnable");
            }
        }

        /// <summary>
        /// PadVoltageEnable is independent of the GPIO pad and slew flags that follow.
        /// </summary>
        public bool PadVoltageEnable
        {
            get
            {
                return m_PadVoltageEnable;
            }
            set
            {
                m_PadVoltageEnable = value;
                OnPropertyChanged("PadVoltageEnable");
            }
        }
        /// <summary>
        /// GPIO0PadEnable and GPIO1PadEnable are per-pad flags with their own fields, separate from
        /// EnableGPIOPAD0 and EnableGPIOPAD1 above.
        /// </summary>
        public bool GPIO0PadEnable
        {
            get
            {
                return m_GPIO0PadEnable;
            }
            set
            {
                m_GPIO0PadEnable = value;
                OnPropertyChanged("GPIO0PadEnable");
            }
        }
        public bool GPIO1PadEnable
        {
            get
            {
                return m_GPIO1PadEnable;
            }
            set
            {
                m_GPIO1PadEnable = value;
                OnPropertyChanged("GPIO1PadEnable");
            }
        }
        /// <summary>
        /// The slew flags pair with the pad flags by number only. Setting GPIO0SlewEnable does not
        /// require or change GPIO0PadEnable.
        /// </summary>
        public bool GPIO0SlewEnable
        {
            get
            {
                return m_GPIO0SlewEnable;
            }
            set
            {
                m_GPIO0SlewEnable = value;
                OnPropertyChanged("GPIO0SlewEnable");
            }
        }
        public bool GPIO1SlewEnable
        {
            get
            {
                return m_GPIO1SlewEnable;
            }
            set
            {
                m_GPIO1SlewEnable = value;
                OnPropertyChanged("GPIO1SlewEnable");
            }
        }
        /// <summary>
        /// TxtPWMConfig is stored as given and is not recomputed from the PWM ON/OFF strings or
        /// from the PWM pad flags below.
        /// </summary>
        public string TxtPWMConfig
        {
            get
            {
                return m_TxtPWMConfig;
            }
            set
            {
                m_TxtPWMConfig = value;
                OnPropertyChanged("TxtPWMConfig");
            }
        }

        /// <summary>
        /// GPIO_PWM0_SCL_PADEnable and GPIO_PWM1_SDA_PADEnable are independent flags. Each literal
        /// must repeat every underscore and the mixed case of its property name.
        /// </summary>
        public bool GPIO_PWM0_SCL_PADEnable
        {
            get
            {
                return m_GPIO_PWM0_SCL_PADEnable;
            }
            set
            {
                m_GPIO_PWM0_SCL_PADEnable = value;
                OnPropertyChanged("GPIO_PWM0_SCL_PADEnable");
            }
        }

        /// <summary>
        /// Like every setter above, this one stores the flag first and then notifies under its own
        /// name. It changes no other setting.
        /// </summary>
        public bool GPIO_PWM1_SDA_PADEnable
        {
            get
            {
                return m_GPIO_PWM1_SDA_PADEnable;
            }
            set
            {
                m_GPIO_PWM1_SDA_PADEnable = value;
                OnPropertyChanged("GPIO_PWM1_SDA_PADEnable");
            }
        }
    }
}
