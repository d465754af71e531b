/*
 * Exposes a large set of boolean and string settings as properties that raise change
 * notifications, so a bound view or any other listener can follow each edit. Every property has
 * the same shape: the getter returns its m_-prefixed backing field, and the setter stores the new
 * value and then passes the property's own name, as a string literal, to OnPropertyChanged, the
 * class's hook for INotifyPropertyChanged. The boolean properties act as independent switches,
 * grouped by region into key privileges, access conditions, per-section protection flags,
 * configuration enables and tag configuration. The string properties keep their values as raw
 * text. No setter compares, validates, converts or couples values, so changing one property never
 * changes or notifies another, and the class keeps whatever it is given.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using ActionService;




namespace GALRENIA.Modules.ModuleNtagi2c
{
    public partial class NTAG5I2CActiveEditUserSettings : INotifyPropertyChanged
    {

        #region Public Members

        #region KeyPriv

        /// <summary>
        /// Declares 27 independent flags, from KeyPriv0_5 through KeyPriv3_7, each indexed by two
        /// numbers in its name; nothing here derives one flag from another, so a caller that wants
        /// several set must assign each one and will see one notification per assignment.
        /// </summary>
        public bool KeyPriv0_5
        {
            // Returns the backing field as it is; reading has no side effects and raises no
            // notification.
            get { return m_KeyPriv0_5; }
            set
            {

                // The field is written before the notification so that any handler reading
                // KeyPriv0_5 back during the event sees the new value; reversing these two lines
                // would hand listeners the old one.
                m_KeyPriv0_5 = value;
                // The literal must match the property name exactly, because the compiler does not
                // check it; a typo here would leave any listener that matches on the name unaware
                // of the change, with no error raised.
                OnPropertyChanged("KeyPriv0_5");
            }
        }

        /// <summary>
        /// There is no equality check, so assigning false when the flag is already false still
        /// notifies; for example, two successive assignments of true produce two notifications
        /// named "KeyPriv0_6".
        /// </summary>
        public bool KeyPriv0_6
        {
            get { return m_KeyPriv0_6; }
            set
            {

                m_KeyPriv0_6 = value;
                // The string passed on is the only link between this setter and its listeners, so
                // renaming the property means renaming this literal too.
                OnPropertyChanged("KeyPriv0_6");
            }
        }

        public bool KeyPriv0_7
        {
            get { return m_KeyPriv0_7; }
            set
            {

                m_KeyPriv0_7 = value;
                OnPropertyChanged("KeyPriv0_7");
            }
        }

        /// <summary>
        /// Starts the row of eight flags with first index 1, KeyPriv1_0 through KeyPriv1_7; the
        /// rows for indexes 2 and 3 follow the same pattern of eight.
        /// </summary>
        public bool KeyPriv1_0
        {
            get { return m_KeyPriv1_0; }
            set
            {

                // Assignment is unconditional, so a binding that writes back the value it just
                // read still runs the full notify path.
                m_KeyPriv1_0 = value;
                OnPropertyChanged("KeyPriv1_0");
            }
        }

        public bool KeyPriv1_1
        {
            get { return m_KeyPriv1_1; }
            set
            {

                m_KeyPriv1_1 = value;
                OnPropertyChanged("KeyPriv1_1");
            }
        }

        public bool KeyPriv1_2
        {
            get { return m_KeyPriv1_2; }
            set
            {

                m_KeyPriv1_2 = value;
                OnPropertyChanged("KeyPriv1_2");
            }
        }

        public bool KeyPriv1_3
        {
            get { return m_KeyPriv1_3; }
            set
            {

                m_KeyPriv1_3 = value;
                OnPropertyChanged("KeyPriv1_3");
            }
        }

        public bool KeyPriv1_4
        {
            get { return m_KeyPriv1_4; }
            set
            {

                m_KeyPriv1_4 = value;
                OnPropertyChanged("KeyPriv1_4");
            }
        }

        /// <summary>
        /// Each flag has its own backing field, so toggling KeyPriv1_5 leaves KeyPriv1_4 and
        /// KeyPriv1_6 untouched and unannounced.
        /// </summary>
        public bool KeyPriv1_5
        {
            get { return m_KeyPriv1_5; }
            set
            {

                m_KeyPriv1_5 = value;
                OnPropertyChanged("KeyPriv1_5");
            }
        }

        public bool KeyPriv1_6
        {
            get { return m_KeyPriv1_6; }
            set
            {

                m_KeyPriv1_6 = value;
                OnPropertyChanged("KeyPriv1_6");
            }
        }

        public bool KeyPriv1_7
        {
            get { return m_KeyPriv1_7; }
            set
            {

                m_KeyPriv1_7 = value;
                OnPropertyChanged("KeyPriv1_7");
            }
        }

        /// <summary>
        /// Opens the row with first index 2, KeyPriv2_0 through KeyPriv2_7, which behaves exactly
        /// like the row above it.
        /// </summary>
        public bool KeyPriv2_0
        {
            get { return m_KeyPriv2_0; }
            set
            {

                m_KeyPriv2_0 = value;
                OnPropertyChanged("KeyPriv2_0");
            }
        }

        public bool KeyPriv2_1
        {
            get { return m_KeyPriv2_1; }
            set
            {

                m_KeyPriv2_1 = value;
                OnPropertyChanged("KeyPriv2_1");
            }
        }

        public bool KeyPriv2_2
        {
            get { return m_KeyPriv2_2; }
            set
            {

                m_KeyPriv2_2 = value;
                OnPropertyChanged("KeyPriv2_2");
            }
        }

        public bool KeyPriv2_3
        {
            get { return m_KeyPriv2_3; }
            set
            {

                m_KeyPriv2_3 = value;
                OnPropertyChanged("KeyPriv2_3");
            }
        }

        public bool KeyPriv2_4
        {
            get { return m_KeyPriv2_4; }
            set
            {

                m_KeyPriv2_4 = value;
                OnPropertyChanged("KeyPriv2_4");
            }
        }

        public bool KeyPriv2_5
        {
            get { return m_KeyPriv2_5; }
            set
            {

                m_KeyPriv2_5 = value;
                OnPropertyChanged("KeyPriv2_5");
            }
        }

        public bool KeyPriv2_6
        {
            get { return m_KeyPriv2_6; }
            set
            {

                m_KeyPriv2_6 = value;
                OnPropertyChanged("KeyPriv2_6");
            }
        }

        public bool KeyPriv2_7
        {
            get { return m_KeyPriv2_7; }
            set
            {

                m_KeyPriv2_7 = value;
                OnPropertyChanged("KeyPriv2_7");
            }
        }

        /// <summary>
        /// Opens the last row of this group, KeyPriv3_0 through KeyPriv3_7.
        /// </summary>
        public bool KeyPriv3_0
        {
            get { return m_KeyPriv3_0; }
            set
            {

                m_KeyPriv3_0 = value;
                OnPropertyChanged("KeyPriv3_0");
            }
        }

        public bool KeyPriv3_1
        {
            get { return m_KeyPriv3_1; }
            set
            {

                m_KeyPriv3_1 = value;
                OnPropertyChanged("KeyPriv3_1");
            }
        }

        public bool KeyPriv3_2
        {
            get { return m_KeyPriv3_2; }
            set
            {

                m_KeyPriv3_2 = value;
                OnPropertyChanged("KeyPriv3_2");
            }
        }

        public bool KeyPriv3_3
        {
            get { return m_KeyPriv3_3; }
            set
            {

                m_KeyPriv3_3 = value;
                OnPropertyChanged("KeyPriv3_3");
            }
        }

        public bool KeyPriv3_4
        {
            get { return m_KeyPriv3_4; }
            set
            {

                m_KeyPriv3_4 = value;
                OnPropertyChanged("KeyPriv3_4");
            }
        }

        public bool KeyPriv3_5
        {
            get { return m_KeyPriv3_5; }
            set
            {

                m_KeyPriv3_5 = value;
                OnPropertyChanged("KeyPriv3_5");
            }
        }

        public bool KeyPriv3_6
        {
            get { return m_KeyPriv3_6; }
            set
            {

                m_KeyPriv3_6 = value;
                OnPropertyChanged("KeyPriv3_6");
            }
        }

        /// <summary>
        /// Last flag of the key privilege group; any code that walks these flags by name must cover
        /// all 27 names from KeyPriv0_5 to here.
        /// </summary>
        public bool KeyPriv3_7
        {
            get { return m_KeyPriv3_7; }
            set
            {

                m_KeyPriv3_7 = value;
                OnPropertyChanged("KeyPriv3_7");
            }
        }

        #endregion

        #region NFC AccessConditions

        /// <summary>
        /// ReadArea and WriteArea each come as an _L and _H pair of separate flags; setting both
        /// halves takes two assignments and raises two notifications, so a listener can observe the
        /// in-between state, such as ReadArea_L true while ReadArea_H is still false.
        /// </summary>
        public bool ReadArea_L
        {
            get { return m_ReadArea_L; }
            set
            {

                m_ReadArea_L = value;
                OnPropertyChanged("ReadArea_L");
            }
        }

        public bool ReadArea_H
        {
            get { return m_ReadArea_H; }
            set
            {

                m_ReadArea_H = value;
                OnPropertyChanged("ReadArea_H");
            }
        }

        /// <summary>
        /// Independent of the ReadArea pair: nothing ties write access to read access, so any
        /// combination of the four flags can be stored.
        /// </summary>
        public bool WriteArea_L
        {
            get { return m_WriteArea_L; }
            set
            {

                m_WriteArea_L = value;
                OnPropertyChanged("WriteArea_L");
            }
        }

        public bool WriteArea_H
        {
            get { return m_WriteArea_H; }
            set
            {

                m_WriteArea_H = value;
                OnPropertyChanged("WriteArea_H");
            }
        }

        #endregion

        #region I2C AccessConditions

        /// <summary>
        /// These NFC_-prefixed flags have their own backing fields, separate from ReadArea_L and
        /// its siblings; setting ReadArea_L never changes NFC_ReadArea_L or the reverse.
        /// </summary>
        public bool NFC_ReadArea_L
        {
            get { return m_NFC_ReadArea_L; }
            set
            {

                m_NFC_ReadArea_L = value;
                OnPropertyChanged("NFC_ReadArea_L");
            }
        }

        public bool NFC_ReadArea_H
        {
            get { return m_NFC_ReadArea_H; }
            set
            {

                m_NFC_ReadArea_H = value;
                OnPropertyChanged("NFC_ReadArea_H");
            }
        }

        /// <summary>
        /// Like the read pair above, the write pair stores any combination of _L and _H without
        /// checking it against the read flags.
        /// </summary>
        public bool NFC_WriteArea_L
        {
            get { return m_NFC_WriteArea_L; }
            set
            {

                m_NFC_WriteArea_L = value;
                OnPropertyChanged("NFC_WriteArea_L");
            }
        }

        public bool NFC_WriteArea_H
        {
            get { return m_NFC_WriteArea_H; }
            set
            {

                m_NFC_WriteArea_H = value;
                OnPropertyChanged("NFC_WriteArea_H");
            }
        }

        #endregion

        #region TxtCompilePrivKey

        /// <summary>
        /// Holds one of four text values, TxtCompilePrivKey0 through TxtCompilePrivKey3; the setter
        /// stores null, an empty string or text of any length verbatim, so any format or length
        /// rule has to be applied by the code that reads these values.
        /// </summary>
        public string TxtCompilePrivKey0
        {
            get { return m_TxtCompilePrivKey0; }
            set
            {

                // No trimming or case change happens here, so text with spaces or mixed case comes
                // back exactly as it was typed.
                m_TxtCompilePrivKey0 = value;
                OnPropertyChanged("TxtCompilePrivKey0");
            }
        }

        public string TxtCompilePrivKey1
        {
            get { return m_TxtCompilePrivKey1; }
            set
            {

                m_TxtCompilePrivKey1 = value;
                OnPropertyChanged("TxtCompilePrivKey1");
            }
        }

        public string TxtCompilePrivKey2
        {
            get { return m_TxtCompilePrivKey2; }
            set
            {

                m_TxtCompilePrivKey2 = value;
                OnPropertyChanged("TxtCompilePrivKey2");
            }
        }

        public string TxtCompilePrivKey3
        {
            get { return m_TxtCompilePrivKey3; }
            set
            {

                m_TxtCompilePrivKey3 = value;
                OnPropertyChanged("TxtCompilePrivKey3");
            }
        }

        #endregion

        #region Others

        /// <summary>
        /// AFI, DSFID and EASID are kept as strings rather than numbers, so "1A", "26" and "" are
        /// all stored unchanged; turning them into bytes is not done by this class.
        /// </summary>
        public string AFI
        {
            get { return m_AFI; }
            set
            {

                // Because the value is text, an empty string is a legal stored value and is
                // announced like any other.
                m_AFI = value;
                OnPropertyChanged("AFI");
            }
        }

        public string DSFID
        {
            get { return m_DSFID; }
            set
            {

                m_DSFID = value;
                OnPropertyChanged("DSFID");
            }
        }

        public string EASID
        {
            get { return m_EASID; }
            set
            {

                m_EASID = value;
                OnPropertyChanged("EASID");
            }
        }

        /// <summary>
        /// Begins seven TxtPlain strings, for read, write, privacy, destroy, EAS, restricted read
        /// and restricted write; each is stored verbatim and announced under its own name.
        /// </summary>
        public string TxtPlainRead
        {
            get { return m_TxtPlainRead; }
            set
            {

                m_TxtPlainRead = value;
                OnPropertyChanged("TxtPlainRead");
            }
        }

        public string TxtPlainWrite
        {
            get { return m_TxtPlainWrite; }
            set
            {

                m_TxtPlainWrite = value;
                OnPropertyChanged("TxtPlainWrite");
            }
        }

        /// <summary>
        /// Setting this value touches no other TxtPlain field, even where the names suggest related
        /// settings.
        /// </summary>
        public string TxtPlainPrivacy
        {
            get { return m_TxtPlainPrivacy; }
            set
            {

                m_TxtPlainPrivacy = value;
                OnPropertyChanged("TxtPlainPrivacy");
            }
        }

        public string TxtPlainDestroy
        {
            get { return m_TxtPlainDestroy; }
            set
            {

                m_TxtPlainDestroy = value;
                OnPropertyChanged("TxtPlainDestroy");
            }
        }

        public string TxtPlainEAS
        {
            get { return m_TxtPlainEAS; }
            set
            {

                m_TxtPlainEAS = value;
                OnPropertyChanged("TxtPlainEAS");
            }
        }

        /// <summary>
        /// The restricted read and restricted write texts are two separate fields and are never
        /// checked against TxtPlainRead or TxtPlainWrite.
        /// </summary>
        public string TxtPlainRestrictedRead
        {
            get { return m_TxtPlainRestrictedRead; }
            set
            {

                m_TxtPlainRestrictedRead = value;
                OnPropertyChanged("TxtPlainRestrictedRead");
            }
        }

        public string TxtPlainRestrictedWrite
        {
            get { return m_TxtPlainRestrictedWrite; }
            set
            {

                m_TxtPlainRestrictedWrite = value;
                OnPropertyChanged("TxtPlainRestrictedWrite");
            }
        }

        /// <summary>
        /// Begins four TxtI2C strings for read, write, restricted read and restricted write, which
        /// parallel the TxtPlain group but share no fields with it.
        /// </summary>
        public string TxtI2CRead
        {
            get { return m_TxtI2CRead; }
            set
            {

                m_TxtI2CRead = value;
                OnPropertyChanged("TxtI2CRead");
            }
        }

        public string TxtI2CWrite
        {
            get { return m_TxtI2CWrite; }
            set
            {

                m_TxtI2CWrite = value;
                OnPropertyChanged("TxtI2CWrite");
            }
        }

        public string TxtI2CRestrictedRead
        {
            get { return m_TxtI2CRestrictedRead; }
            set
            {

                m_TxtI2CRestrictedRead = value;
                OnPropertyChanged("TxtI2CRestrictedRead");
            }
        }

        public string TxtI2CRestrictedWrite
        {
            get { return m_TxtI2CRestrictedWrite; }
            set
            {

                m_TxtI2CRestrictedWrite = value;
                OnPropertyChanged("TxtI2CRestrictedWrite");
            }
        }

        /// <summary>
        /// Holds the selected header as plain text; the setter does not check it against any list,
        /// so a value that matches no option is stored as it is.
        /// </summary>
        public string SelectedI2CKeyHeader
        {
            get { return m_SelectedI2CKeyHeader; }
            set
            {

                m_SelectedI2CKeyHeader = value;
                OnPropertyChanged("SelectedI2CKeyHeader");
            }
        }

        /// <summary>
        /// The value stays text here; no numeric parse or range check happens, so "0", "255" and
        /// "abc" are all accepted and announced.
        /// </summary>
        public string TxtI2CAuthLimitVal
        {
            get { return m_TxtI2CAuthLimitVal; }
            set
            {

                m_TxtI2CAuthLimitVal = value;
                OnPropertyChanged("TxtI2CAuthLimitVal");
            }
        }

        /// <summary>
        /// TxtSynchBlock is stored as text; the related flags EnableSynchBlockRead and
        /// EnableSynchBlockWrite are separate properties, and neither is updated when this changes.
        /// </summary>
        public string TxtSynchBlock
        {
            get { return m_TxtSynchBlock; }
            set
            {

                m_TxtSynchBlock = value;
                OnPropertyChanged("TxtSynchBlock");
            }
        }

        /// <summary>
        /// TxtPPC, TxtNFCPPC and TxtNFCPP are three distinct fields with their own names, and none
        /// is derived from another.
        /// </summary>
        public string TxtPPC
        {
            get { return m_TxtPPC; }
            set
            {

                m_TxtPPC = value;
                OnPropertyChanged("TxtPPC");
            }
        }

        public string TxtNFCPPC
        {
            get { return m_TxtNFCPPC; }
            set
            {

                m_TxtNFCPPC = value;
                OnPropertyChanged("TxtNFCPPC");
            }
        }


        public string TxtNFCPP
        {
            get { return m_TxtNFCPP; }
            set
            {

                m_TxtNFCPP = value;
                OnPropertyChanged("TxtNFCPP");
            }
        }


        /// <summary>
        /// Stores the pointer as text, with no parsing or bounds check in this setter.
        /// </summary>
        public string TxtRestrictedAreaPtr
        {
            get { return m_TxtRestrictedAreaPtr; }
            set
            {

                m_TxtRestrictedAreaPtr = value;
                OnPropertyChanged("TxtRestrictedAreaPtr");
            }
        }

        /// <summary>
        /// Four PWM strings follow as two numbered channels, each with an ON and an OFF value; the
        /// setters do not compare ON with OFF, so any pair, even two empty strings, can be held at
        /// once.
        /// </summary>
        public string PWM0_ON
        {
            get { return m_PWM0_ON; }
            set
            {

                m_PWM0_ON = value;
                OnPropertyChanged("PWM0_ON");
            }
        }

        public string PWM0_OFF
        {
            get { return m_PWM0_OFF; }
            set
            {

                m_PWM0_OFF = value;
                OnPropertyChanged("PWM0_OFF");
            }
        }

        /// <summary>
        /// Channel 1 has its own fields, so editing PWM1_ON leaves PWM0_ON and PWM0_OFF unchanged.
        /// </summary>
        public string PWM1_ON
        {
            get { return m_PWM1_ON; }
            set
            {

                m_PWM1_ON = value;
                OnPropertyChanged("PWM1_ON");
            }
        }

        public string PWM1_OFF
        {
            get { return m_PWM1_OFF; }
            set
            {

                m_PWM1_OFF = value;
                OnPropertyChanged("PWM1_OFF");
            }
        }

        #endregion

        #region TxtNFCConfig

        /// <summary>
        /// TxtWDTConfig holds the watchdog setting as text, while EnableWDT below is a separate
        /// flag; neither setter updates the other, so code that needs them consistent must assign
        /// both.
        /// </summary>
        public string TxtWDTConfig
        {
            get { return m_TxtWDTConfig; }
            set
            {

                m_TxtWDTConfig = value;
                OnPropertyChanged("TxtWDTConfig");
            }
        }


        /// <summary>
        /// Toggling this flag does not clear or rewrite TxtWDTConfig.
        /// </summary>
        public bool EnableWDT
        {
            get { return m_EnableWDT; }
            set
            {

                m_EnableWDT = value;
                OnPropertyChanged("EnableWDT");
            }
        }

        /// <summary>
        /// EnableNFCConfigRead and EnableNFCConfigWrite are independent flags, so write can be
        /// enabled while read is off; no combination is rejected here.
        /// </summary>
        public bool EnableNFCConfigRead
        {
            get { return m_EnableNFCConfigRead; }
            set
            {

                m_EnableNFCConfigRead = value;
                OnPropertyChanged("EnableNFCConfigRead");
            }
        }


        public bool EnableNFCConfigWrite
        {
            get { return m_EnableNFCConfigWrite; }
            set
            {

                m_EnableNFCConfigWrite = value;
                OnPropertyChanged("EnableNFCConfigWrite");
            }
        }


        /// <summary>
        /// TxtSRAMConfig stores text only; the EnableNFCSRAMRead and EnableNFCSRAMWrite flags below
        /// are not derived from it and do not change it.
        /// </summary>
        public string TxtSRAMConfig
        {
            get { return m_TxtSRAMConfig; }
            set
            {

                m_TxtSRAMConfig = value;
                OnPropertyChanged("TxtSRAMConfig");
            }
        }


        /// <summary>
        /// Like the config read and write pair, the SRAM read and write flags accept any
        /// combination.
        /// </summary>
        public bool EnableNFCSRAMRead
        {
            get { return m_EnableNFCSRAMRead; }
            set
            {

                m_EnableNFCSRAMRead = value;
                OnPropertyChanged("EnableNFCSRAMRead");
            }
        }


        public bool EnableNFCSRAMWrite
        {
            get { return m_EnableNFCSRAMWrite; }
            set
            {

                m_EnableNFCSRAMWrite = value;
                OnPropertyChanged("EnableNFCSRAMWrite");
            }
        }

        #endregion

        #region TxtI2CConfig

        /// <summary>
        /// The I2C configuration read and write flags mirror the NFC ones above, with separate
        /// fields, so an NFC setting is never copied here automatically.
        /// </summary>
        public bool EnableI2CConfigRead
        {
            get { return m_EnableI2CConfigRead; }
            set
            {

                m_EnableI2CConfigRead = value;
                OnPropertyChanged("EnableI2CConfigRead");
            }
        }

        public bool EnableI2CConfigWrite
        {
            get { return m_EnableI2CConfigWrite; }
            set
            {

                m_EnableI2CConfigWrite = value;
                OnPropertyChanged("EnableI2CConfigWrite");
            }
        }

        #endregion

        #region NFC0 RFBlockProtection

        /// <summary>
        /// Begins four groups of eight section flags, NFC0, NFC1, I2C0 and I2C1, making 32 booleans
        /// in all, each with its own field and notification; setting Section0 in one group has no
        /// effect on Section0 in another.
        /// </summary>
        public bool NFC0Section0
        {
            get { return m_NFC0Section0; }
            set
            {

                m_NFC0Section0 = value;
                OnPropertyChanged("NFC0Section0");
            }
        }

        public bool NFC0Section1
        {
            get { return m_NFC0Section1; }
            set
            {

                m_NFC0Section1 = value;
                OnPropertyChanged("NFC0Section1");
            }
        }

        /// <summary>
        /// The section number in the name is the only thing that identifies the flag; the
        /// properties are not backed by an array, so they cannot be reached by index.
        /// </summary>
        public bool NFC0Section2
        {
            get { return m_NFC0Section2; }
            set
            {

                m_NFC0Section2 = value;
                OnPropertyChanged("NFC0Section2");
            }
        }

        public bool NFC0Section3
        {
            get { return m_NFC0Section3; }
            set
            {

                m_NFC0Section3 = value;
                OnPropertyChanged("NFC0Section3");
            }
        }

        public bool NFC0Section4
        {
            get { return m_NFC0Section4; }
            set
            {

                m_NFC0Section4 = value;
                OnPropertyChanged("NFC0Section4");
            }
        }

        public bool NFC0Section5
        {
            get { return m_NFC0Section5; }
            set
            {

                m_NFC0Section5 = value;
                OnPropertyChanged("NFC0Section5");
            }
        }

        public bool NFC0Section6
        {
            get { return m_NFC0Section6; }
            set
            {

                m_NFC0Section6 = value;
                OnPropertyChanged("NFC0Section6");
            }
        }


        /// <summary>
        /// Last of the eight NFC0 flags, which run from Section0 to Section7.
        /// </summary>
        public bool NFC0Section7
        {
            get { return m_NFC0Section7; }
            set
            {

                m_NFC0Section7 = value;
                OnPropertyChanged("NFC0Section7");
            }
        }
        #endregion

        #region NFC1 RFBlockProtection

        /// <summary>
        /// Second group, NFC1Section0 through NFC1Section7, with the same independent behaviour as
        /// the NFC0 group.
        /// </summary>
        public bool NFC1Section0
        {
            get { return m_NFC1Section0; }
            set
            {

                m_NFC1Section0 = value;
                OnPropertyChanged("NFC1Section0");
            }
        }

        public bool NFC1Section1
        {
            get { return m_NFC1Section1; }
            set
            {

                m_NFC1Section1 = value;
                OnPropertyChanged("NFC1Section1");
            }
        }

        public bool NFC1Section2
        {
            get { return m_NFC1Section2; }
            set
            {

                m_NFC1Section2 = value;
                OnPropertyChanged("NFC1Section2");
            }
        }

        public bool NFC1Section3
        {
            get { return m_NFC1Section3; }
            set
            {

                m_NFC1Section3 = value;
                OnPropertyChanged("NFC1Section3");
            }
        }

        public bool NFC1Section4
        {
            get { return m_NFC1Section4; }
            set
            {

                m_NFC1Section4 = value;
                OnPropertyChanged("NFC1Section4");
            }
        }

        /// <summary>
        /// Each assignment here raises exactly one notification, named "NFC1Section5", whatever the
        /// old value was.
        /// </summary>
        public bool NFC1Section5
        {
            get { return m_NFC1Section5; }
            set
            {

                m_NFC1Section5 = value;
                OnPropertyChanged("NFC1Section5");
            }
        }

        public bool NFC1Section6
        {
            get { return m_NFC1Section6; }
            set
            {

                m_NFC1Section6 = value;
                OnPropertyChanged("NFC1Section6");
            }
        }

        public bool NFC1Section7
        {
            get { return m_NFC1Section7; }
            set
            {

                m_NFC1Section7 = value;
                OnPropertyChanged("NFC1Section7");
            }
        }
        #endregion

        #region I2C0 RFBlockProtection

        /// <summary>
        /// Third group, I2C0Section0 through I2C0Section7; these fields are separate from the NFC
        /// groups even though the section numbers repeat.
        /// </summary>
        public bool I2C0Section0
        {
            get { return m_I2C0Section0; }
            set
            {

                m_I2C0Section0 = value;
                OnPropertyChanged("I2C0Section0");
            }
        }

        public bool I2C0Section1
        {
            get { return m_I2C0Section1; }
            set
            {

                m_I2C0Section1 = value;
                OnPropertyChanged("I2C0Section1");
            }
        }

        public bool I2C0Section2
        {
            get { return m_I2C0Section2; }
            set
            {

                m_I2C0Section2 = value;
                OnPropertyChanged("I2C0Section2");
            }
        }

        public bool I2C0Section3
        {
            get { return m_I2C0Section3; }
            set
            {

                m_I2C0Section3 = value;
                OnPropertyChanged("I2C0Section3");
            }
        }

        public bool I2C0Section4
        {
            get { return m_I2C0Section4; }
            set
            {

                m_I2C0Section4 = value;
                OnPropertyChanged("I2C0Section4");
            }
        }

        public bool I2C0Section5
        {
            get { return m_I2C0Section5; }
            set
            {

                m_I2C0Section5 = value;
                OnPropertyChanged("I2C0Section5");
            }
        }

        public bool I2C0Section6
        {
            get { return m_I2C0Section6; }
            set
            {

                m_I2C0Section6 = value;
                OnPropertyChanged("I2C0Section6");
            }
        }


        /// <summary>
        /// Last of the I2C0 flags; a caller that updates all eight sections at once will raise
        /// eight notifications.
        /// </summary>
        public bool I2C0Section7
        {
            get { return m_I2C0Section7; }
            set
            {

                m_I2C0Section7 = value;
                OnPropertyChanged("I2C0Section7");
            }
        }
        #endregion

        #region I2C1 RFBlockProtection

        /// <summary>
        /// Fourth and last group, I2C1Section0 through I2C1Section7.
        /// </summary>
        public bool I2C1Section0
        {
            get { return m_I2C1Section0; }
            set
            {

                m_I2C1Section0 = value;
                OnPropertyChanged("I2C1Section0");
            }
        }

        public bool I2C1Section1
        {
            get { return m_I2C1Section1; }
            set
            {

                m_I2C1Section1 = value;
                OnPropertyChanged("I2C1Section1");
            }
        }

        public bool I2C1Section2
        {
            get { return m_I2C1Section2; }
            set
            {

                m_I2C1Section2 = value;
                OnPropertyChanged("I2C1Section2");
            }
        }

        public bool I2C1Section3
        {
            get { return m_I2C1Section3; }
            set
            {

                m_I2C1Section3 = value;
                OnPropertyChanged("I2C1Section3");
            }
        }

        public bool I2C1Section4
        {
            get { return m_I2C1Section4; }
            set
            {

                m_I2C1Section4 = value;
                OnPropertyChanged("I2C1Section4");
            }
        }

        public bool I2C1Section5
        {
            get { return m_I2C1Section5; }
            set
            {

                m_I2C1Section5 = value;
                OnPropertyChanged("I2C1Section5");
            }
        }

        public bool I2C1Section6
        {
            get { return m_I2C1Section6; }
            set
            {

                m_I2C1Section6 = value;
                OnPropertyChanged("I2C1Section6");
            }
        }


        /// <summary>
        /// Closes the 32 section flags; nothing in this class sums or packs them into a single
        /// value.
        /// </summary>
        public bool I2C1Section7
        {
            get { return m_I2C1Section7; }
            set
            {

                m_I2C1Section7 = value;
                OnPropertyChanged("I2C1Section7");
            }
        }
        #endregion

        #region Lock

        /// <summary>
        /// Four lock texts follow, two for NFC and two for I2C, each stored verbatim with no format
        /// check.
        /// </summary>
        public string TxtNFCLock0
        {
            get { return m_TxtNFCLock0; }
            set
            {

                m_TxtNFCLock0 = value;
                OnPropertyChanged("TxtNFCLock0");
            }
        }

        public string TxtNFCLock1
        {
            get { return m_TxtNFCLock1; }
            set
            {

                m_TxtNFCLock1 = value;
                OnPropertyChanged("TxtNFCLock1");
            }
        }

        /// <summary>
        /// The I2C lock texts share no fields with TxtNFCLock0 and TxtNFCLock1, so each side has to
        /// be set on its own.
        /// </summary>
        public string TxtI2CLock0
        {
            get { return m_TxtI2CLock0; }
            set
            {

                m_TxtI2CLock0 = value;
                OnPropertyChanged("TxtI2CLock0");
            }
        }

        public string TxtI2CLock1
        {
            get { return m_TxtI2CLock1; }
            set
            {

                m_TxtI2CLock1 = value;
                OnPropertyChanged("TxtI2CLock1");
            }
        }

        #endregion

        #region GPIOConfig

        #region MemoryConfig

        /// <summary>
        /// Begins the memory configuration flags; each is a plain switch and enabling one never
        /// disables another here, so mutually exclusive settings, if any, are not enforced by these
        /// setters.
        /// </summary>
        public bool EnableNFCField
        {
            get { return m_EnableNFCField; }
            set
            {

                m_EnableNFCField = value;
                OnPropertyChanged("EnableNFCField");
            }
        }

        public bool EnableVCCSupply
        {
            get { return m_EnableVCCSupply; }
            set
            {

                m_EnableVCCSupply = value;
                OnPropertyChanged("EnableVCCSupply");
            }
        }

        /// <summary>
        /// A single bool, so it holds only two states; the setter attaches no meaning to true or
        /// false beyond storing the value.
        /// </summary>
        public bool EnablePTTransferDir
        {
            get { return m_EnablePTTransferDir; }
            set
            {

                m_EnablePTTransferDir = value;
                OnPropertyChanged("EnablePTTransferDir");
            }
        }

        /// <summary>
        /// Separate from TxtSynchBlock, which keeps its own text value.
        /// </summary>
        public bool EnableSynchBlockRead
        {
            get { return m_EnableSynchBlockRead; }
            set
            {

                m_EnableSynchBlockRead = value;
                OnPropertyChanged("EnableSynchBlockRead");
            }
        }


        public bool EnableSynchBlockWrite
        {
            get { return m_EnableSynchBlockWrite; }
            set
            {

                m_EnableSynchBlockWrite = value;
                OnPropertyChanged("EnableSynchBlockWrite");
            }
        }


        /// <summary>
        /// Independent of the SRAM enables in the tag configuration region; setting this flag does
        /// not change SRAMEnable or its siblings.
        /// </summary>
        public bool EnableSRAMDataReady
        {
            get { return m_EnableSRAMDataReady; }
            set
            {

                m_EnableSRAMDataReady = value;
                OnPropertyChanged("EnableSRAMDataReady");
            }
        }




        /// <summary>
        /// EnableEEPROMWriteError and EnableEEPROMWriteBusy are two separate flags, so both may be
        /// true at once.
        /// </summary>
        public bool EnableEEPROMWriteError
        {
            get { return m_EnableEEPROMWriteError; }
            set
            {

                m_EnableEEPROMWriteError = value;
                OnPropertyChanged("EnableEEPROMWriteError");
            }
        }


        public bool EnableEEPROMWriteBusy
        {
            get { return m_EnableEEPROMWriteBusy; }
            set
            {

                m_EnableEEPROMWriteBusy = value;
                OnPropertyChanged("EnableEEPROMWriteBusy");
            }
        }

        /// <summary>
        /// The NFC and I2C interface lock flags are independent of each other and of the lock texts
        /// in the lock region.
        /// </summary>
        public bool EnableNFCInterfaceLocked
        {
            get { return m_EnableNFCInterfaceLocked; }
            set
            {

                m_EnableNFCInterfaceLocked = value;
                OnPropertyChanged("EnableNFCInterfaceLocked");
            }
        }

        public bool EnableI2CInterfaceLocked
        {
            get { return m_EnableI2CInterfaceLocked; }
            set
            {

                m_EnableI2CInterfaceLocked = value;
                OnPropertyChanged("EnableI2CInterfaceLocked");
            }
        }

        #endregion

        #region PadConfig

        /// <summary>
        /// Pad configuration flags; EnableALMPLM here and ALMPLMEnable in the tag configuration
        /// region are two different properties with different fields, so setting one never updates
        /// the other.
        /// </summary>
        public bool EnableALMPLM
        {
            get { return m_EnableALMPLM; }
            set
            {

                m_EnableALMPLM = value;
                OnPropertyChanged("EnableALMPLM");
            }
        }

        /// <summary>
        /// EnableGPIOPAD0 is likewise distinct from GPIO0PadEnable further down; a binding to one
        /// will not see changes made to the other.
        /// </summary>
        public bool EnableGPIOPAD0
        {
            get { return m_EnableGPIOPAD0; }
            set
            {

                m_EnableGPIOPAD0 = value;
                OnPropertyChanged("EnableGPIOPAD0");
            }
        }

        public bool EnableGPIOPAD1
        {
            get { return m_EnableGPIOPAD1; }
            set
            {

                m_EnableGPIOPAD1 = value;
                OnPropertyChanged("EnableGPIOPAD1");
            }
        }

        /// <summary>
        /// EnableNFCBoot and EnableVCCBoot are not exclusive here: both, one or neither may be
        /// stored.
        /// </summary>
        public bool EnableNFCBoot
        {
            get { return m_EnableNFCBoot; }
            set
            {

                m_EnableNFCBoot = value;
                OnPropertyChanged("EnableNFCBoot");
            }
        }

        public bool EnableVCCBoot
        {
            get { return m_EnableVCCBoot; }
            set
            {

                m_EnableVCCBoot = value;
                OnPropertyChanged("EnableVCCBoot");
            }
        }

        #endregion

        #endregion

        #region I2COnly

        /// <summary>
        /// Keeps the status register as text; no bit is split out of it into the boolean flags, so
        /// those flags do not follow changes to this string.
        /// </summary>
        public string TxtStatusRegister
        {
            get { return m_TxtStatusRegister; }
            set
            {

                m_TxtStatusRegister = value;
                OnPropertyChanged("TxtStatusRegister");
            }
        }



        #region CON Config

        /// <summary>
        /// Repeated start and silence are two independent I2C flags; neither is cleared when the
        /// other is set.
        /// </summary>
        public bool EnableI2C_Repeated_Start
        {
            get { return m_EnableI2C_Repeated_Start; }
            set
            {

                m_EnableI2C_Repeated_Start = value;
                OnPropertyChanged("EnableI2C_Repeated_Start");
            }
        }


        public bool EnableI2C_Silence
        {
            get { return m_EnableI2C_Silence; }
            set
            {

                m_EnableI2C_Silence = value;
                OnPropertyChanged("EnableI2C_Silence");
            }
        }


        /// <summary>
        /// The slave address is stored as text with no parse or range check, so "" or an
        /// out-of-range value is kept and announced as given.
        /// </summary>
        public string TxtI2CSlaveAddr
        {
            get { return m_TxtI2CSlaveAddr; }
            set
            {

                m_TxtI2CSlaveAddr = value;
                OnPropertyChanged("TxtI2CSlaveAddr");
            }
        }


        /// <summary>
        /// The SCL low and high values are separate strings, and their relation is not checked
        /// here; any pair, including two empty strings, can be held.
        /// </summary>
        public string TxtI2C_Master_SCL_Low
        {
            get { return m_TxtI2C_Master_SCL_Low; }
            set
            {

                m_TxtI2C_Master_SCL_Low = value;
                OnPropertyChanged("TxtI2C_Master_SCL_Low");
            }
        }


        public string TxtI2C_Master_SCL_High
        {
            get { return m_TxtI2C_Master_SCL_High; }
            set
            {

                m_TxtI2C_Master_SCL_High = value;
                OnPropertyChanged("TxtI2C_Master_SCL_High");
            }
        }
        #endregion

        #endregion

        #region Tag Config 

        /// <summary>
        /// TxtTagConfig keeps the tag configuration as text, while the many flags that follow are
        /// separate fields; changing the text does not set any flag, and setting a flag does not
        /// rewrite the text.
        /// </summary>
        public string TxtTagConfig
        {
            get { return m_TxtTagConfig; }
            set
            {

                m_TxtTagConfig = value;
                OnPropertyChanged("TxtTagConfig");
            }
        }


        /// <summary>
        /// StandbyModeEnable and StandbyAutoEnable are distinct flags, and either can be true
        /// without the other.
        /// </summary>
        public bool StandbyModeEnable
        {
            get { return m_StandbyModeEnable; }
            set
            {

                m_StandbyModeEnable = value;
                OnPropertyChanged("StandbyModeEnable");
            }
        }


        /// <summary>
        /// The NFC and I2C wake-up flags are independent, so both, one or neither may be enabled.
        /// </summary>
        public bool NFCWakeUpEnable
        {
            get { return m_NFCWakeUpEnable; }
            set
            {

                m_NFCWakeUpEnable = value;
                OnPropertyChanged("NFCWakeUpEnable");
            }
        }

        public bool I2CWakeupEnable
        {
            get { return m_I2CWakeupEnable; }
            set
            {

                m_I2CWakeupEnable = value;
                OnPropertyChanged("I2CWakeupEnable");
            }
        }

        public bool StandbyAutoEnable
        {
            get { return m_StandbyAutoEnable; }
            set
            {

                m_StandbyAutoEnable = value;
                OnPropertyChanged("StandbyAutoEnable");
            }
        }

        public bool NFCWriteEnable
        {
            get { return m_NFCWriteEnable; }
            set
            {

                m_NFCWriteEnable = value;
                OnPropertyChanged("NFCWriteEnable");
            }
        }


        /// <summary>
        /// Separate from EnableI2C_Silence in the I2C region; each silence flag changes only its
        /// own field.
        /// </summary>
        public bool NFCSilenceEnable
        {
            get { return m_NFCSilenceEnable; }
            set
            {

                m_NFCSilenceEnable = value;
                OnPropertyChanged("NFCSilenceEnable");
            }
        }

        /// <summary>
        /// SRAMCopyEnable, SRAMEnable and the SRAM mode flags below are all separate; enabling copy
        /// does not turn on SRAMEnable here.
        /// </summary>
        public bool SRAMCopyEnable
        {
            get { return m_SRAMCopyEnable; }
            set
            {

                m_SRAMCopyEnable = value;
                OnPropertyChanged("SRAMCopyEnable");
            }
        }

        public bool SRAMEnable
        {
            get { return m_SRAMEnable; }
            set
            {

                m_SRAMEnable = value;
                OnPropertyChanged("SRAMEnable");
            }
        }

        public bool ArbiterModeEnable
        {
            get { return m_ArbiterModeEnable; }
            set
            {

                m_ArbiterModeEnable = value;
                OnPropertyChanged("ArbiterModeEnable");
            }
        }


        /// <summary>
        /// Pass-through mode and PHDC mode are held as two independent flags, and nothing here
        /// prevents both from being true.
        /// </summary>
        public bool SRAM_PassthroughMode_Enable
        {
            get { return m_SRAM_PassthroughMode_Enable; }
            set
            {

                m_SRAM_PassthroughMode_Enable = value;
                OnPropertyChanged("SRAM_PassthroughMode_Enable");
            }
        }


        public bool SRAM_PHDC_Enable
        {
            get { return m_SRAM_PHDC_Enable; }
            set
            {

                m_SRAM_PHDC_Enable = value;
                OnPropertyChanged("SRAM_PHDC_Enable");
            }
        }

        public bool ActiveNFCSenseEnable
        {
            get { return m_ActiveNFCSenseEnable; }
            set
            {

                m_ActiveNFCSenseEnable = value;
                OnPropertyChanged("ActiveNFCSenseEnable");
            }
        }

        /// <summary>
        /// PTTransferEnable is distinct from EnablePTTransferDir in the memory configuration
        /// region; they share no field.
        /// </summary>
        public bool PTTransferEnable
        {
            get { return m_PTTransferEnable; }
            set
            {

                m_PTTransferEnable = value;
                OnPropertyChanged("PTTransferEnable");
            }
        }

        /// <summary>
        /// UseCaseEnable and the GPIO and tri-state use-case flags after it are stored separately,
        /// so the sub-flags keep their values even when UseCaseEnable is false.
        /// </summary>
        public bool UseCaseEnable
        {
            get { return m_UseCaseEnable; }
            set
            {

                m_UseCaseEnable = value;
                OnPropertyChanged("UseCaseEnable");
            }
        }


        public bool UseCase_GPIO_Enable
        {
            get { return m_UseCase_GPIO_Enable; }
            set
            {

                m_UseCase_GPIO_Enable = value;
                OnPropertyChanged("UseCase_GPIO_Enable");
            }
        }

        public bool UseCase_TriState_Enable
        {
            get { return m_UseCase_TriState_Enable; }
            set
            {

                m_UseCase_TriState_Enable = value;
                OnPropertyChanged("UseCase_TriState_Enable");
            }
        }

        /// <summary>
        /// Same-named counterpart of EnableALMPLM in the pad configuration region, but backed by
        /// its own field and announced under its own name.
        /// </summary>
        public bool ALMPLMEnable
        {
            get { return m_ALMPLMEnable; }
            set
            {

                m_ALMPLMEnable = value;
                OnPropertyChanged("ALMPLMEnable");
            }
        }

        public bool LockBlockEnable
        {
            get { return m_LockBlockEnable; }
            set
            {

                m_LockBlockEnable = value;
                OnPropertyChanged("LockBlockEnable");
            }
        }

        public bool ExtendedCmdEnable
        {
            get { return m_ExtendedCmdEnable; }
            set
            {

                m_ExtendedCmdEnable = value;
                OnPropertyChanged("ExtendedCmdEnable");
            }
        }

        /// <summary>
        /// A plain switch with no link to the pad flags in the pad configuration region.
        /// </summary>
        public bool PadVoltageEnable
        {
            get { return m_PadVoltageEnable; }
            set
            {

                m_PadVoltageEnable = value;
                OnPropertyChanged("PadVoltageEnable");
            }
        }

        /// <summary>
        /// Last property; it is distinct from EnableGPIOPAD0, and as with every setter here the
        /// value is stored before the notification is raised.
        /// </summary>
        public bool GPIO0PadEnable
        {
            get { return m_GPIO0PadEnable; }
            set
            {

                m_GPIO0PadEnable = value;
                OnPropertyChanged("GPIO0PadEnable");
            }
        }

        #endregion

        #endregion
    }
}
