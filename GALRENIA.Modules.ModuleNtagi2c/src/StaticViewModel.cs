/*
 * Builds one process-wide object holding fixed option lists and lookup tables. The private
 * constructor fills all of them once, and callers reach them through the static Instance property.
 * For each of three variants, prefixed GPIO, I2C and I2CActive, it keeps three things: an ordered
 * list of entry names, a map from those names to short numeric strings, and a map from the names
 * to byte arrays. The byte-array maps hold references to the ga fields rather than their own
 * buffers, so one array can sit under the same name in two or three maps, and a change made
 * through any map shows in all of them. Every property returns the live field, never a copy, so
 * one caller's edits are seen by every other.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    /// <summary>
    /// Singleton holder. The only constructor is private, so the object made for the static field
    /// is the one every caller gets. All content is decided in the constructor. After that,
    /// contents change only when a caller uses a setter or mutates a returned collection or buffer.
    /// </summary>
    public class StaticViewModel
    {
        /// <summary>
        /// Created by the static field initializer, which the runtime runs once before the type is
        /// first used, so the constructor body runs a single time. If the constructor throws, for
        /// example on a repeated dictionary key, type initialization fails. Every later access to
        /// Instance then throws TypeInitializationException instead of returning an object.
        /// </summary>
        private static StaticViewModel instance = new StaticViewModel();

        /// <summary>
        /// Holds the five two-character hex strings "00" through "04" built by the constructor's
        /// first loop. AccessOptions exposes it without a setter, so the reference cannot be
        /// swapped, but the list contents can still be edited by whoever holds it.
        /// </summary>
        private List<String> m_AccessOptions;
        /// <summary>
        /// Holds the same five strings as m_AccessOptions, "00" to "04", in a separate list object.
        /// Adding or removing an entry in one list leaves the other unchanged.
        /// </summary>
        private List<String> m_SecurityKeyListNTAG424DNA;
        /// <summary>
        /// Holds four hex strings, "00" to "03". Its loop uses an inclusive bound of 3 where the
        /// other two loops use an exclusive bound of 5, which is why it has one entry fewer.
        /// </summary>
        private List<String> m_SecurityKeyListDNA;

        /// <summary>
        /// Seven fixed bit-rate names, kept in the order the constructor adds them. That order is
        /// not sorted by the rate in each name, so any code relying on an index depends on
        /// insertion order, not on the numeric rate.
        /// </summary>
        private List<String> m_ParameterBitRates;
        /// <summary>
        /// Four timing names, kept in the order the constructor adds them. That order is not sorted
        /// by the number in each name.
        /// </summary>
        private List<String> m_ParameterTimingInfo;

        /// <summary>
        /// Sixty-four names, NFC_LOCK_BL00 to NFC_LOCK_BL63. The number is zero-padded to two
        /// digits, so an ordinal text sort gives the same order as the list.
        /// </summary>
        private List<String> m_NFCLockBytes;
        /// <summary>
        /// Sixteen names, I2C_LOCK_BL00 to I2C_LOCK_BL15, zero-padded the same way as the NFC list.
        /// </summary>
        private List<String> m_I2CLockBytes;

        /// <summary>
        /// The constructor never assigns this field. It stays null until a caller stores a
        /// dictionary through dictParameterDataType, so code reading it must allow for null.
        /// </summary>
        private Dictionary<String, String> m_dictParameterDataType;

        #region GPIO_CONFIGDataType
        /// <summary>
        /// Ordered GPIO names, holding the same keys as m_GPIO_dictConfigDataType in the same
        /// order. The list sits beside the dictionary because List keeps insertion order, which
        /// Dictionary enumeration does not promise.
        /// </summary>
        private List<String> m_GPIO_ConfigDataType;
        /// <summary>
        /// Maps each GPIO entry name to a short numeric string. It has no I2C-only names such as
        /// I2C_KEY_HEADER, SYNCH_DATA_BLOCK or WATCH_DOG_TIMER_CONFIGURATION, so looking one of
        /// those up here with the indexer throws KeyNotFoundException.
        /// </summary>
        private Dictionary<String, String> m_GPIO_dictConfigDataType;
        #endregion

        #region GPIO_WRITECONFIGDataType
        /// <summary>
        /// Names offered for the GPIO write path. It repeats m_GPIO_ConfigDataType entry for entry,
        /// including ORIGINALITY_SIGNATURE, which has no buffer in m_GPIO_dictWriteConfigDataType.
        /// </summary>
        private List<String> m_GPIO_WriteConfigDataType;
        /// <summary>
        /// GPIO name-to-buffer map. Each value is a reference to one of the ga fields, not a copy.
        /// Bytes written into a value here are therefore visible under the same name in the I2C and
        /// I2CActive maps that hold the same array.
        /// </summary>
        private Dictionary<String, byte[]> m_GPIO_dictWriteConfigDataType;
        #endregion

        #region I2CCONFIGDataType
        /// <summary>
        /// Ordered I2C names. It contains every GPIO name and adds the I2C password, key header,
        /// lock, synch, watchdog, SRAM and I2C register entries. Its lock entries stop at NFC pair
        /// 14/15 and I2C pair 2/3.
        /// </summary>
        private List<String> m_I2C_ConfigDataType;
        /// <summary>
        /// I2C name-to-string map, filled in the same order as m_I2C_ConfigDataType. Keys use the
        /// default ordinal, case-sensitive comparer. "I2C_Write_PWD" must be given with exactly
        /// that mixed case; "I2C_WRITE_PWD" finds nothing.
        /// </summary>
        private Dictionary<String, String> m_I2C_dictConfigDataType;
        #endregion

        #region I2CACTIVECONFIGDataType
        /// <summary>
        /// Ordered I2CActive names, the widest set. It adds the four NFC key headers and
        /// privileges, NFC_KEY_0 to NFC_KEY_3, ACTIVE_NFC_CONF, every NFC lock pair up to 62/63 and
        /// every I2C lock pair up to 14/15.
        /// </summary>
        private List<String> m_I2CActive_ConfigDataType;
        /// <summary>
        /// I2CActive name-to-string map. Its insertion order differs from
        /// m_I2CActive_ConfigDataType: the NFC_KEY entries come before the passwords here but after
        /// them in the list. Do not treat the list order and this map's order as interchangeable.
        /// </summary>
        private Dictionary<String, String> m_I2CActive_dictConfigDataType;
        #endregion

        #region I2C_WRITECONFIGDataType
        /// <summary>
        /// Names for the I2C write path. It matches m_I2C_ConfigDataType entry for entry,
        /// ORIGINALITY_SIGNATURE included.
        /// </summary>
        private List<String> m_I2C_WriteConfigDataType;
        /// <summary>
        /// I2C name-to-buffer map. For the names it has in common with the GPIO map it holds the
        /// same arrays as that map. Every one of its names also appears in the I2CActive write map
        /// with the same array.
        /// </summary>
        private Dictionary<String, byte[]> m_I2C_dictWriteConfigDataType;
        #endregion

        #region I2CACTIVE_WRITECONFIGDataType
        /// <summary>
        /// Names for the I2CActive write path. Unlike the GPIO and I2C write lists, it leaves out
        /// ORIGINALITY_SIGNATURE, so each name in it has a buffer in
        /// m_I2CActive_dictWriteConfigDataType.
        /// </summary>
        private List<String> m_I2CActive_WriteConfigDataType;
        /// <summary>
        /// I2CActive name-to-buffer map, and the only one holding these buffers: the NFC keys, key
        /// headers and privileges, ACTIVE_NFC_CONF, and the lock buffers beyond NFC pair 14/15 and
        /// I2C pair 2/3.
        /// </summary>
        private Dictionary<String, byte[]> m_I2CActive_dictWriteConfigDataType;
        #endregion

    /// <summary>
    /// Two-character hex strings, "81" and "E7". The other header lists hold eight-character
    /// strings, so code parsing entries from these lists has to handle both widths.
    /// </summary>
    private List<String> m_ConfigHeader;
    /// <summary>
    /// Five eight-character hex strings, kept as text; nothing in this class converts them to
    /// bytes.
    /// </summary>
    private List<String> m_GlobalCyptoHeader;
    /// <summary>
    /// Two eight-character hex strings, equal to the first and last entries of m_GlobalCyptoHeader
    /// but held in their own list object.
    /// </summary>
    private List<String> m_CyptoConfigHeader;
    /// <summary>
    /// Four eight-character hex strings in the same layout as m_GlobalCyptoHeader: two zero
    /// characters, then the varying pair, then four zeros.
    /// </summary>
    private List<String> m_KeyHeader;
    /// <summary>
    /// Three eight-character hex strings. The varying pair comes first here rather than second, so
    /// these values are not interchangeable with m_KeyHeader even where the pairs match.
    /// </summary>
    private List<String> m_I2CKeyHeader;

    /// <summary>
    /// The ga buffers start zero-filled. They are instance field initializers, which C# runs before
    /// the constructor body, so each array already exists when the constructor stores it in the
    /// write maps. Most buffers are four bytes; the NFC keys and the NFC section lock bytes are
    /// sixteen.
    /// </summary>
    private byte[] gaConfigurationHeader = new byte[4];
    private byte[] gaCustomerID = new byte[4];
    private byte[] gaNFCGlobalCryptoHeader = new byte[4];
    private byte[] gaNFCCryptoConfigurationHeader = new byte[4];
    private byte[] gaNFCAuthenticationLimitCounter = new byte[4];
    /// <summary>
    /// The key header and privilege buffers for slots 0 to 3 are referenced only by the I2CActive
    /// write map, under the NFC_KEY_HEADER and NFC_KEY_PRIVILEGES names.
    /// </summary>
    private byte[] gaNFCKeyHeader0 = new byte[4];
    private byte[] gaNFCKeyPrivileges0 = new byte[4];
    private byte[] gaNFCKeyHeader1 = new byte[4];
    private byte[] gaNFCKeyPrivileges1 = new byte[4];
    private byte[] gaNFCKeyHeader2 = new byte[4];
    private byte[] gaNFCKeyPrivileges2 = new byte[4];
    private byte[] gaNFCKeyHeader3 = new byte[4];
    private byte[] gaNFCKeyPrivileges3 = new byte[4];
    /// <summary>
    /// Sixteen-byte key buffers, four times the usual size, referenced only by the I2CActive write
    /// map. Code filling a buffer taken from a write map should size its copy from Length rather
    /// than assume four bytes, or it will write past the end or leave bytes untouched.
    /// </summary>
    private byte[] gaNFCkey0 = new byte[16];
    private byte[] gaNFCkey1 = new byte[16];
    private byte[] gaNFCkey2 = new byte[16];
    private byte[] gaNFCkey3 = new byte[16];
    /// <summary>
    /// The I2C key header, protection, limit and password buffers from here on are shared by the
    /// I2C and I2CActive write maps but not the GPIO one.
    /// </summary>
    private byte[] gaI2CKeyHeader = new byte[4];
    private byte[] gaI2CProtectionPointerandConfig = new byte[4];
    private byte[] gaI2CAuthenticationLimitCounter = new byte[4];
    private byte[] gaI2CReadPassword = new byte[4];
    private byte[] gaI2CWritePassword = new byte[4];
    private byte[] gaRestrictedAreaI2CReadPassword = new byte[4];
    private byte[] gaRestrictedAreaI2CWritePassword = new byte[4];
    /// <summary>
    /// The NFC password buffers appear in all three write maps under the NFC_PWD names. A password
    /// written through any map is the one every map returns.
    /// </summary>
    private byte[] gaNFCReadPassword = new byte[4];
    private byte[] gaNFCWritePassword = new byte[4];
    private byte[] gaRestrictedAreaNFCReadPassword = new byte[4];
    private byte[] gaRestrictedAreaNFCWritePassword = new byte[4];
    private byte[] gaNFCPrivacyPassword = new byte[4];
    private byte[] gaNFCDestroyPassword = new byte[4];
    private byte[] gaNFCEASPassword = new byte[4];
    private byte[] gaTagConfiguration = new byte[4];
    /// <summary>
    /// Shared only by the I2C and I2CActive maps, as are the watchdog, I2C configuration and SRAM
    /// content buffers.
    /// </summary>
    private byte[] gaSynchDataBlock = new byte[4];
    private byte[] gaPWMandGPIOConfig = new byte[4];
    private byte[] gaPWM0Configuration = new byte[4];
    private byte[] gaPWM1Configuration = new byte[4];
    private byte[] gaWatchDogTimerConfig = new byte[4];
    private byte[] gaEnergyHarvestingandEventDetection = new byte[4];
    private byte[] gaI2CConfiguration = new byte[4];
    /// <summary>
    /// One buffer under the combined device-security, SRAM-protection and restricted-area-pointer
    /// key, shared by all three maps.
    /// </summary>
    private byte[] gaDeviceSecConfigandSRAMConfigProtectionandRestrictedAreaPointer = new byte[4];
    private byte[] gaActiveNFCConfig = new byte[4];
    private byte[] gaSRAMContent = new byte[4];
    private byte[] gaAFI = new byte[4];
    private byte[] gaDSFID = new byte[4];
    private byte[] gaEASID = new byte[4];
    private byte[] gaNFCProtectionPTRandNFCProtectionPTRConditions = new byte[4];
    /// <summary>
    /// The NFC lock buffers for pairs 0/1 to 14/15 are in all three write maps. The pairs from
    /// 16/17 upward are referenced only by the I2CActive map.
    /// </summary>
    private byte[] gaNFCLockBlock0_Block1Config = new byte[4];
    private byte[] gaNFCLockBlock2_Block3Config = new byte[4];
    private byte[] gaNFCLockBlock4_Block5Config = new byte[4];
    private byte[] gaNFCLockBlock6_Block7Config = new byte[4];
    private byte[] gaNFCLockBlock8_Block9Config = new byte[4];
    private byte[] gaNFCLockBlock10_Block11Config = new byte[4];
    private byte[] gaNFCLockBlock12_Block13Config = new byte[4];
    private byte[] gaNFCLockBlock14_Block15Config = new byte[4];
    private byte[] gaNFCLockBlock16_Block17Config = new byte[4];
    private byte[] gaNFCLockBlock18_Block19Config = new byte[4];
    private byte[] gaNFCLockBlock20_Block21Config = new byte[4];
    private byte[] gaNFCLockBlock22_Block23Config = new byte[4];
    private byte[] gaNFCLockBlock24_Block25Config = new byte[4];
    private byte[] gaNFCLockBlock26_Block27Config = new byte[4];
    private byte[] gaNFCLockBlock28_Block29Config = new byte[4];
    private byte[] gaNFCLockBlock30_Block31Config = new byte[4];
    private byte[] gaNFCLockBlock32_Block33Config = new byte[4];
    private byte[] gaNFCLockBlock34_Block35Config = new byte[4];
    private byte[] gaNFCLockBlock36_Block37Config = new byte[4];
    private byte[] gaNFCLockBlock38_Block39Config = new byte[4];
    private byte[] gaNFCLockBlock40_Block41Config = new byte[4];
    private byte[] gaNFCLockBlock42_Block43Config = new byte[4];
    private byte[] gaNFCLockBlock44_Block45Config = new byte[4];
    private byte[] gaNFCLockBlock46_Block47Config = new byte[4];
    private byte[] gaNFCLockBlock48_Block49Config = new byte[4];
    private byte[] gaNFCLockBlock50_Block51Config = new byte[4];
    private byte[] gaNFCLockBlock52_Block53Config = new byte[4];
    private byte[] gaNFCLockBlock54_Block55Config = new byte[4];
    private byte[] gaNFCLockBlock56_Block57Config = new byte[4];
    private byte[] gaNFCLockBlock58_Block59Config = new byte[4];
    private byte[] gaNFCLockBlock60_Block61Config = new byte[4];
    private byte[] gaNFCLockBlock62_Block63Config = new byte[4];
    /// <summary>
    /// I2C lock buffers. Pairs 0/1 and 2/3 are shared by the I2C and I2CActive maps; pairs 4/5 to
    /// 14/15 appear only in the I2CActive map.
    /// </summary>
    private byte[] gaI2CLockBlock0_Block1Config = new byte[4];
    private byte[] gaI2CLockBlock2_Block3Config = new byte[4];
    private byte[] gaI2CLockBlock4_Block5Config = new byte[4];
    private byte[] gaI2CLockBlock6_Block7Config = new byte[4];
    private byte[] gaI2CLockBlock8_Block9Config = new byte[4];
    private byte[] gaI2CLockBlock10_Block11Config = new byte[4];
    private byte[] gaI2CLockBlock12_Block13Config = new byte[4];
    private byte[] gaI2CLockBlock14_Block15Config = new byte[4];
    /// <summary>
    /// Sized as 4 * 4, so sixteen bytes, unlike the four-byte I2C counterpart below. All three
    /// write maps share this one array.
    /// </summary>
    private byte[] gaNFCSectionLockBytes = new byte[4 * 4];
    /// <summary>
    /// Four bytes, shared by the I2C and I2CActive write maps.
    /// </summary>
    private byte[] gaI2CSectionLockBytes = new byte[4];
    /// <summary>
    /// Password-authentication buffers, shared by the I2C and I2CActive write maps.
    /// </summary>
    private byte[] gaI2CReadPwdAuth = new byte[4];
    private byte[] gaI2CWritePwdAuth = new byte[4]; 
    private byte[] gaRestrictedAreaI2CReadPwdAuth = new byte[4];
    private byte[] gaRestrictedAreaI2CWritePwdAuth = new byte[4];
    /// <summary>
    /// Register buffers from here on. Tag status, tag config, PWM/GPIO, PWM0, PWM1, EH, ED, reset
    /// and clear-event are in all three maps. Synch data, watchdog, I2C slave and both I2C master
    /// buffers are in the I2C and I2CActive maps only.
    /// </summary>
    private byte[] gaTagStatus = new byte[4];
    private byte[] gaTagConfigReg = new byte[4];
    private byte[] gaSynchDataReg = new byte[4];
    private byte[] gaPWMGPIOConfigReg = new byte[4];
    private byte[] gaPWM0Reg = new byte[4];
    private byte[] gaPWM1Reg = new byte[4];
    private byte[] gaWDTConfigReg = new byte[4];
    private byte[] gaEHConfigReg = new byte[4];
    private byte[] gaEDConfigReg = new byte[4];
    private byte[] gaI2CSlaveReg = new byte[4];
    private byte[] gaResetReg = new byte[4];
    private byte[] gaClearEventReg = new byte[4];
    private byte[] gaI2CMasterReg = new byte[4];
    private byte[] gaI2CMasterStatusReg = new byte[4];

        /// <summary>
        /// Fills every collection in a fixed sequence: the short hex lists, the header lists, the
        /// lock names, the three string maps, the three name lists, bit rates and timings, the
        /// three write lists, and last the three buffer maps. Dictionary.Add throws
        /// ArgumentException on a repeated key. A duplicate name added to any map therefore stops
        /// construction, and because this runs from the static initializer, it leaves the whole
        /// type unusable.
        /// </summary>
        private StaticViewModel()
        {
            m_AccessOptions = new List<String>();
            // i runs from 0 to 4. Each value is cast to byte and formatted with X2, giving two
            // uppercase hex digits: 3 becomes "03", and 10 would become "0A". The byte cast wraps
            // in the default unchecked context, so a bound above 256 would start repeating from
            // "00".
            for (int i = 0; i < 5; i++)
            {
                m_AccessOptions.Add(String.Format("{0:X2}", (byte)i));
            }

            m_SecurityKeyListNTAG424DNA = new List<String>();
            // Same loop as the one above, producing a second, independent list with the same five
            // strings.
            for (int i = 0; i < 5; i++)
            {
                m_SecurityKeyListNTAG424DNA.Add(String.Format("{0:X2}", (byte)i));
            }

            m_SecurityKeyListDNA = new List<String>();
            // Inclusive bound: i takes 0, 1, 2 and 3, giving "00", "01", "02" and "03".
            for (int i = 0; i <= 3; i++)
            {
                m_SecurityKeyListDNA.Add(String.Format("{0:X2}", (byte)i));
            }

            // Insertion order fixes each header string's index. The getter hands out this list
            // itself, so a caller that inserts or removes entries shifts the indices for every
            // other reader.
            m_GlobalCyptoHeader = new List<String>();
            m_GlobalCyptoHeader.Add("00810000");
            m_GlobalCyptoHeader.Add("00870000");
            m_GlobalCyptoHeader.Add("00C10000");
            m_GlobalCyptoHeader.Add("00C70000");
            m_GlobalCyptoHeader.Add("00E70000");

            // Only two entries, both in the two-character form rather than the eight-character
            // form used by the other header lists.
            m_ConfigHeader = new List<String>();
                m_ConfigHeader.Add("81");
                m_ConfigHeader.Add("E7");

                // Reuses the first and last global header strings, but as a separate list, so
                // editing GlobalCyptoHeader does not change it.
                m_CyptoConfigHeader = new List<String>();
                m_CyptoConfigHeader.Add("00810000");
                m_CyptoConfigHeader.Add("00E70000");

                // Four entries, one more than the I2C key header list that follows.
                m_KeyHeader = new List<String>();

                m_KeyHeader.Add("00810000");
                m_KeyHeader.Add("00C30000");
                m_KeyHeader.Add("00E70000");
                m_KeyHeader.Add("00FF0000");

                // Uses the same pairs as the first three KeyHeader entries, placed at the start of
                // the eight-character string.
                m_I2CKeyHeader = new List<String>();

                m_I2CKeyHeader.Add("81000000");
                m_I2CKeyHeader.Add("C3000000");
                m_I2CKeyHeader.Add("E7000000");

            #region SectionLockBytes

            // One Add per name. The result equals formatting 0 through 63 as two digits after
            // NFC_LOCK_BL, so index n holds the name ending in n; for example, index 7 is
            // NFC_LOCK_BL07.
            m_NFCLockBytes = new List<String>();
            m_NFCLockBytes.Add("NFC_LOCK_BL00");
            m_NFCLockBytes.Add("NFC_LOCK_BL01");
            m_NFCLockBytes.Add("NFC_LOCK_BL02");
            m_NFCLockBytes.Add("NFC_LOCK_BL03");
            m_NFCLockBytes.Add("NFC_LOCK_BL04");
            m_NFCLockBytes.Add("NFC_LOCK_BL05");
            m_NFCLockBytes.Add("NFC_LOCK_BL06");
            m_NFCLockBytes.Add("NFC_LOCK_BL07");
            m_NFCLockBytes.Add("NFC_LOCK_BL08");
            m_NFCLockBytes.Add("NFC_LOCK_BL09");
            m_NFCLockBytes.Add("NFC_LOCK_BL10");
            m_NFCLockBytes.Add("NFC_LOCK_BL11");
            m_NFCLockBytes.Add("NFC_LOCK_BL12");
            m_NFCLockBytes.Add("NFC_LOCK_BL13");
            m_NFCLockBytes.Add("NFC_LOCK_BL14");
            m_NFCLockBytes.Add("NFC_LOCK_BL15");
            m_NFCLockBytes.Add("NFC_LOCK_BL16");
            m_NFCLockBytes.Add("NFC_LOCK_BL17");
            m_NFCLockBytes.Add("NFC_LOCK_BL18");
            m_NFCLockBytes.Add("NFC_LOCK_BL19");
            m_NFCLockBytes.Add("NFC_LOCK_BL20");
            m_NFCLockBytes.Add("NFC_LOCK_BL21");
            m_NFCLockBytes.Add("NFC_LOCK_BL22");
            m_NFCLockBytes.Add("NFC_LOCK_BL23");
            m_NFCLockBytes.Add("NFC_LOCK_BL24");
            m_NFCLockBytes.Add("NFC_LOCK_BL25");
            m_NFCLockBytes.Add("NFC_LOCK_BL26");
            m_NFCLockBytes.Add("NFC_LOCK_BL27");
            m_NFCLockBytes.Add("NFC_LOCK_BL28");
            m_NFCLockBytes.Add("NFC_LOCK_BL29");
            m_NFCLockBytes.Add("NFC_LOCK_BL30");
            m_NFCLockBytes.Add("NFC_LOCK_BL31");
            m_NFCLockBytes.Add("NFC_LOCK_BL32");
            m_NFCLockBytes.Add("NFC_LOCK_BL33");
            m_NFCLockBytes.Add("NFC_LOCK_BL34");
            m_NFCLockBytes.Add("NFC_LOCK_BL35");
            m_NFCLockBytes.Add("NFC_LOCK_BL36");
            m_NFCLockBytes.Add("NFC_LOCK_BL37");
            m_NFCLockBytes.Add("NFC_LOCK_BL38");
            m_NFCLockBytes.Add("NFC_LOCK_BL39");
            m_NFCLockBytes.Add("NFC_LOCK_BL40");
            m_NFCLockBytes.Add("NFC_LOCK_BL41");
            m_NFCLockBytes.Add("NFC_LOCK_BL42");
            m_NFCLockBytes.Add("NFC_LOCK_BL43");
            m_NFCLockBytes.Add("NFC_LOCK_BL44");
            m_NFCLockBytes.Add("NFC_LOCK_BL45");
            m_NFCLockBytes.Add("NFC_LOCK_BL46");
            m_NFCLockBytes.Add("NFC_LOCK_BL47");
            m_NFCLockBytes.Add("NFC_LOCK_BL48");
            m_NFCLockBytes.Add("NFC_LOCK_BL49");
            m_NFCLockBytes.Add("NFC_LOCK_BL50");
            m_NFCLockBytes.Add("NFC_LOCK_BL51");
            m_NFCLockBytes.Add("NFC_LOCK_BL52");
            m_NFCLockBytes.Add("NFC_LOCK_BL53");
            m_NFCLockBytes.Add("NFC_LOCK_BL54");
            m_NFCLockBytes.Add("NFC_LOCK_BL55");
            m_NFCLockBytes.Add("NFC_LOCK_BL56");
            m_NFCLockBytes.Add("NFC_LOCK_BL57");
            m_NFCLockBytes.Add("NFC_LOCK_BL58");
            m_NFCLockBytes.Add("NFC_LOCK_BL59");
            m_NFCLockBytes.Add("NFC_LOCK_BL60");
            m_NFCLockBytes.Add("NFC_LOCK_BL61");
            m_NFCLockBytes.Add("NFC_LOCK_BL62");
            m_NFCLockBytes.Add("NFC_LOCK_BL63");

            // Sixteen I2C names built the same way, 00 through 15, with index n holding the name
            // ending in n.
            m_I2CLockBytes = new List<String>();
            m_I2CLockBytes.Add("I2C_LOCK_BL00");
            m_I2CLockBytes.Add("I2C_LOCK_BL01");
            m_I2CLockBytes.Add("I2C_LOCK_BL02");
            m_I2CLockBytes.Add("I2C_LOCK_BL03");
            m_I2CLockBytes.Add("I2C_LOCK_BL04");
            m_I2CLockBytes.Add("I2C_LOCK_BL05");
            m_I2CLockBytes.Add("I2C_LOCK_BL06");
            m_I2CLockBytes.Add("I2C_LOCK_BL07");
            m_I2CLockBytes.Add("I2C_LOCK_BL08");
            m_I2CLockBytes.Add("I2C_LOCK_BL09");
            m_I2CLockBytes.Add("I2C_LOCK_BL10");
            m_I2CLockBytes.Add("I2C_LOCK_BL11");
            m_I2CLockBytes.Add("I2C_LOCK_BL12");
            m_I2CLockBytes.Add("I2C_LOCK_BL13");
            m_I2CLockBytes.Add("I2C_LOCK_BL14");
            m_I2CLockBytes.Add("I2C_LOCK_BL15");

            #endregion

            #region GPIO_CONFIGDataTpe
            // Values are strings; some have a leading zero ("08", "09") and the rest are plain
            // decimal. Callers must parse them as numbers rather than compare text, since "08" and
            // "8" differ as strings.
            m_GPIO_dictConfigDataType = new Dictionary<String,String>();

            // ORIGINALITY_SIGNATURE maps to "00" here and in the other two string maps, yet none
            // of the byte maps has a buffer for it.
            m_GPIO_dictConfigDataType.Add("ORIGINALITY_SIGNATURE", "00");
            m_GPIO_dictConfigDataType.Add("CONFIGURATION_HEADER", "08");
            m_GPIO_dictConfigDataType.Add("CUSTOMER_ID", "09");
            m_GPIO_dictConfigDataType.Add("NFC_GLOBAL_CRYPTO_HEADER", "12");
            m_GPIO_dictConfigDataType.Add("NFC_CRYPTO_CONFIGURATION_HEADER", "13");
            m_GPIO_dictConfigDataType.Add("NFC_AUTH_LIMIT_COUNTER", "14");
            // The password names contain a comma and a space, and the keys match only when written
            // exactly so; dropping either part of the text misses the entry.
            m_GPIO_dictConfigDataType.Add("NFC_PWD_0, READ PASSWORD", "32");
            m_GPIO_dictConfigDataType.Add("NFC_PWD_1, WRITE PASSWORD", "33");
            m_GPIO_dictConfigDataType.Add("NFC_PWD_2, PRIVACY PASSWORD", "34");
            m_GPIO_dictConfigDataType.Add("NFC_PWD_3, DESTROY PASSWORD", "35");
            m_GPIO_dictConfigDataType.Add("NFC_PWD_4, EAS/AFI PASSWORD", "36");
            m_GPIO_dictConfigDataType.Add("NFC_PWD_5, RESTRICTED AREA READ PASSWORD", "37");
            m_GPIO_dictConfigDataType.Add("NFC_PWD_6, RESTRICTED AREA WRITE PASSWORD", "38");
            m_GPIO_dictConfigDataType.Add("TAG_CONFIGURATION", "55");
            m_GPIO_dictConfigDataType.Add("PWM_GPIO_CONFIG", "57");
            m_GPIO_dictConfigDataType.Add("PWM0_CONFIGURATION", "58");
            m_GPIO_dictConfigDataType.Add("PWM1_CONFIGURATION", "59");
            // A key joining parts with " & " is a single entry, and the spaces around the
            // ampersand are part of the key.
            m_GPIO_dictConfigDataType.Add("ENERGY_HARVESTING & EVENT_DETECTION_PIN_CONFIG", "61");
            m_GPIO_dictConfigDataType.Add("DEV_SEC_CONF & SRAM_CONF_PROT & RESTRICTED_AREA_PTR", "63");
            m_GPIO_dictConfigDataType.Add("AFI", "85");
            m_GPIO_dictConfigDataType.Add("DSFID", "86");
            m_GPIO_dictConfigDataType.Add("EAS_ID", "87");
            m_GPIO_dictConfigDataType.Add("NFC_PROTECTION_PTR & NFC_PROTECTION_PTR_CONDITIONS", "88");
            // The NFC lock pairs take consecutive values, from "106" for pair 0/1 to "113" for
            // pair 14/15. The I2CActive map continues the run to "137" for pair 62/63.
            m_GPIO_dictConfigDataType.Add("NFC_LOCK_BLOCK0_BLOCK1", "106");
            m_GPIO_dictConfigDataType.Add("NFC_LOCK_BLOCK2_BLOCK3", "107");
            m_GPIO_dictConfigDataType.Add("NFC_LOCK_BLOCK4_BLOCK5", "108");
            m_GPIO_dictConfigDataType.Add("NFC_LOCK_BLOCK6_BLOCK7", "109");
            m_GPIO_dictConfigDataType.Add("NFC_LOCK_BLOCK8_BLOCK9", "110");
            m_GPIO_dictConfigDataType.Add("NFC_LOCK_BLOCK10_BLOCK11", "111");
            m_GPIO_dictConfigDataType.Add("NFC_LOCK_BLOCK12_BLOCK13", "112");
            m_GPIO_dictConfigDataType.Add("NFC_LOCK_BLOCK14_BLOCK15", "113");
            // Jumps from "113" to "146"; the GPIO map has no entries between them.
            m_GPIO_dictConfigDataType.Add("NFC_SECTION_LOCK_BYTES", "146");
            m_GPIO_dictConfigDataType.Add("TAG_STATUS", "160");
            m_GPIO_dictConfigDataType.Add("TAG_CONFIG_REGISTER", "161");
            m_GPIO_dictConfigDataType.Add("PWM_GPIO_CONFIG_REGISTER", "163");
            m_GPIO_dictConfigDataType.Add("PWM0_ON_REGISTER", "164");
            m_GPIO_dictConfigDataType.Add("PWM1_ON_REGISTER", "165");
            m_GPIO_dictConfigDataType.Add("EH_CONFIG_REGISTER", "167");
            m_GPIO_dictConfigDataType.Add("ED_CONFIG_REGISTER", "168");
            m_GPIO_dictConfigDataType.Add("RESET_GEN_REGISTER", "170");
            m_GPIO_dictConfigDataType.Add("CLEAR_EVENT_DETECTION", "171");

            #endregion

            #region I2C_CONFIGDataTpe
            // Shares every GPIO key with the same value; for example, TAG_CONFIGURATION is "55" in
            // both. The I2C-only entries are inserted at their own values.
            m_I2C_dictConfigDataType = new Dictionary<String, String>();

            m_I2C_dictConfigDataType.Add("ORIGINALITY_SIGNATURE", "00");
            m_I2C_dictConfigDataType.Add("CONFIGURATION_HEADER", "08");
            m_I2C_dictConfigDataType.Add("CUSTOMER_ID", "09");
            m_I2C_dictConfigDataType.Add("NFC_GLOBAL_CRYPTO_HEADER", "12");
            m_I2C_dictConfigDataType.Add("NFC_CRYPTO_CONFIGURATION_HEADER", "13");
            m_I2C_dictConfigDataType.Add("NFC_AUTH_LIMIT_COUNTER", "14");
            m_I2C_dictConfigDataType.Add("NFC_PWD_0, READ PASSWORD", "32");
            m_I2C_dictConfigDataType.Add("NFC_PWD_1, WRITE PASSWORD", "33");
            m_I2C_dictConfigDataType.Add("NFC_PWD_2, PRIVACY PASSWORD", "34");
            m_I2C_dictConfigDataType.Add("NFC_PWD_3, DESTROY PASSWORD", "35");
            m_I2C_dictConfigDataType.Add("NFC_PWD_4, EAS/AFI PASSWORD", "36");
            m_I2C_dictConfigDataType.Add("NFC_PWD_5, RESTRICTED AREA READ PASSWORD", "37");
            m_I2C_dictConfigDataType.Add("NFC_PWD_6, RESTRICTED AREA WRITE PASSWORD", "38");
            // The I2C-only block runs from "48" to "54" for the key header, protection, limit and
            // four password entries, filling the gap between the NFC passwords and
            // TAG_CONFIGURATION.
            m_I2C_dictConfigDataType.Add("I2C_KEY_HEADER", "48");
            m_I2C_dictConfigDataType.Add("I2C_PROTECTION_PTR & CONFIG", "49");
            m_I2C_dictConfigDataType.Add("I2C_AUTH_LIMIT", "50");
            m_I2C_dictConfigDataType.Add("I2C_READ_PWD", "51");
            m_I2C_dictConfigDataType.Add("I2C_Write_PWD", "52");
            m_I2C_dictConfigDataType.Add("RESTRICTED_AREA_I2C_READ_PWD", "53");
            m_I2C_dictConfigDataType.Add("RESTRICTED_AREA_I2C_WRITE_PWD", "54");
            m_I2C_dictConfigDataType.Add("TAG_CONFIGURATION", "55");
            m_I2C_dictConfigDataType.Add("SYNCH_DATA_BLOCK", "56");
            m_I2C_dictConfigDataType.Add("PWM_GPIO_CONFIG", "57");
            m_I2C_dictConfigDataType.Add("PWM0_CONFIGURATION", "58");
            m_I2C_dictConfigDataType.Add("PWM1_CONFIGURATION", "59");
            m_I2C_dictConfigDataType.Add("WATCH_DOG_TIMER_CONFIGURATION", "60");
            m_I2C_dictConfigDataType.Add("ENERGY_HARVESTING & EVENT_DETECTION_PIN_CONFIG", "61");
            m_I2C_dictConfigDataType.Add("I2C_CONFIGURATION", "62");
            m_I2C_dictConfigDataType.Add("DEV_SEC_CONF & SRAM_CONF_PROT & RESTRICTED_AREA_PTR", "63");
            m_I2C_dictConfigDataType.Add("SRAM_CONTENT", "69");
            m_I2C_dictConfigDataType.Add("AFI", "85");
            m_I2C_dictConfigDataType.Add("DSFID", "86");
            m_I2C_dictConfigDataType.Add("EAS_ID", "87");
            m_I2C_dictConfigDataType.Add("NFC_PROTECTION_PTR & NFC_PROTECTION_PTR_CONDITIONS", "88");
            m_I2C_dictConfigDataType.Add("NFC_LOCK_BLOCK0_BLOCK1", "106");
            m_I2C_dictConfigDataType.Add("NFC_LOCK_BLOCK2_BLOCK3", "107");
            m_I2C_dictConfigDataType.Add("NFC_LOCK_BLOCK4_BLOCK5", "108");
            m_I2C_dictConfigDataType.Add("NFC_LOCK_BLOCK6_BLOCK7", "109");
            m_I2C_dictConfigDataType.Add("NFC_LOCK_BLOCK8_BLOCK9", "110");
            m_I2C_dictConfigDataType.Add("NFC_LOCK_BLOCK10_BLOCK11", "111");
            m_I2C_dictConfigDataType.Add("NFC_LOCK_BLOCK12_BLOCK13", "112");
            m_I2C_dictConfigDataType.Add("NFC_LOCK_BLOCK14_BLOCK15", "113");
            // Only I2C lock pairs 0/1 and 2/3 appear here, at "138" and "139"; the I2CActive map
            // adds pairs up to "145".
            m_I2C_dictConfigDataType.Add("I2C_LOCK_BLOCK0_BLOCK1", "138");
            m_I2C_dictConfigDataType.Add("I2C_LOCK_BLOCK2_BLOCK3", "139");
            m_I2C_dictConfigDataType.Add("NFC_SECTION_LOCK_BYTES", "146");
            m_I2C_dictConfigDataType.Add("I2C_SECTION_LOCK_BYTES", "148");
            m_I2C_dictConfigDataType.Add("I2C_READ_PWD_AUTH", "150");
            m_I2C_dictConfigDataType.Add("I2C_WRITE_PWD_AUTH", "151");
            m_I2C_dictConfigDataType.Add("RESTRICTED_AREA_I2C_READ_PWD_AUTH", "152");
            m_I2C_dictConfigDataType.Add("RESTRICTED_AREA_I2C_WRITE_PWD_AUTH", "153");
            m_I2C_dictConfigDataType.Add("TAG_STATUS", "160");
            m_I2C_dictConfigDataType.Add("TAG_CONFIG_REGISTER", "161");
            m_I2C_dictConfigDataType.Add("SYNCH_DATA_CONFIG_REGISTER", "162");
            m_I2C_dictConfigDataType.Add("PWM_GPIO_CONFIG_REGISTER", "163");
            m_I2C_dictConfigDataType.Add("PWM0_ON_REGISTER", "164");
            m_I2C_dictConfigDataType.Add("PWM1_ON_REGISTER", "165");
            m_I2C_dictConfigDataType.Add("WDT_CONFIG_REGISTER", "166");
            m_I2C_dictConfigDataType.Add("EH_CONFIG_REGISTER", "167");
            m_I2C_dictConfigDataType.Add("ED_CONFIG_REGISTER", "168");
            m_I2C_dictConfigDataType.Add("I2C_SLAVE_CONFIG_REGISTER", "169");
            m_I2C_dictConfigDataType.Add("RESET_GEN_REGISTER", "170");
            m_I2C_dictConfigDataType.Add("CLEAR_EVENT_DETECTION", "171");
            m_I2C_dictConfigDataType.Add("I2C_MASTER_CONFIG", "172");
            m_I2C_dictConfigDataType.Add("I2C_STATUS_REGISTER", "173");
            #endregion

            #region I2C_ACTIVECONFIGDataTpe
            // The widest string map. For every key it shares with the I2C map, it gives the same
            // value.
            m_I2CActive_dictConfigDataType = new Dictionary<String, String>();

            m_I2CActive_dictConfigDataType.Add("ORIGINALITY_SIGNATURE", "00");
            m_I2CActive_dictConfigDataType.Add("CONFIGURATION_HEADER", "08");
            m_I2CActive_dictConfigDataType.Add("CUSTOMER_ID", "09");
            m_I2CActive_dictConfigDataType.Add("NFC_GLOBAL_CRYPTO_HEADER", "12");
            m_I2CActive_dictConfigDataType.Add("NFC_CRYPTO_CONFIGURATION_HEADER", "13");
            m_I2CActive_dictConfigDataType.Add("NFC_AUTH_LIMIT_COUNTER", "14");
            // Key headers and privileges alternate at consecutive values from "16" to "23", with
            // the header first for each slot.
            m_I2CActive_dictConfigDataType.Add("NFC_KEY_HEADER_0", "16");
            m_I2CActive_dictConfigDataType.Add("NFC_KEY_PRIVILEGES_0", "17");
            m_I2CActive_dictConfigDataType.Add("NFC_KEY_HEADER_1", "18");
            m_I2CActive_dictConfigDataType.Add("NFC_KEY_PRIVILEGES_1", "19");
            m_I2CActive_dictConfigDataType.Add("NFC_KEY_HEADER_2", "20");
            m_I2CActive_dictConfigDataType.Add("NFC_KEY_PRIVILEGES_2", "21");
            m_I2CActive_dictConfigDataType.Add("NFC_KEY_HEADER_3", "22");
            m_I2CActive_dictConfigDataType.Add("NFC_KEY_PRIVILEGES_3", "23");
            // NFC_KEY_0 and NFC_KEY_1 get "32" and "36", the same strings as NFC_PWD_0 and
            // NFC_PWD_4 below. Values in this map are therefore not unique, and a value cannot be
            // mapped back to a single key.
            m_I2CActive_dictConfigDataType.Add("NFC_KEY_0", "32");
            m_I2CActive_dictConfigDataType.Add("NFC_KEY_1", "36");
            m_I2CActive_dictConfigDataType.Add("NFC_KEY_2", "40");
            m_I2CActive_dictConfigDataType.Add("NFC_KEY_3", "44");
            m_I2CActive_dictConfigDataType.Add("NFC_PWD_0, READ PASSWORD", "32");
            m_I2CActive_dictConfigDataType.Add("NFC_PWD_1, WRITE PASSWORD", "33");
            m_I2CActive_dictConfigDataType.Add("NFC_PWD_2, PRIVACY PASSWORD", "34");
            m_I2CActive_dictConfigDataType.Add("NFC_PWD_3, DESTROY PASSWORD", "35");
            m_I2CActive_dictConfigDataType.Add("NFC_PWD_4, EAS/AFI PASSWORD", "36");
            m_I2CActive_dictConfigDataType.Add("NFC_PWD_5, RESTRICTED AREA READ PASSWORD", "37");
            m_I2CActive_dictConfigDataType.Add("NFC_PWD_6, RESTRICTED AREA WRITE PASSWORD", "38");
            m_I2CActive_dictConfigDataType.Add("I2C_KEY_HEADER", "48");
            m_I2CActive_dictConfigDataType.Add("I2C_PROTECTION_PTR & CONFIG", "49");
            m_I2CActive_dictConfigDataType.Add("I2C_AUTH_LIMIT", "50");
            m_I2CActive_dictConfigDataType.Add("I2C_READ_PWD", "51");
            m_I2CActive_dictConfigDataType.Add("I2C_Write_PWD", "52");
            m_I2CActive_dictConfigDataType.Add("RESTRICTED_AREA_I2C_READ_PWD", "53");
            m_I2CActive_dictConfigDataType.Add("RESTRICTED_AREA_I2C_WRITE_PWD", "54");
            m_I2CActive_dictConfigDataType.Add("TAG_CONFIGURATION", "55");
            m_I2CActive_dictConfigDataType.Add("SYNCH_DATA_BLOCK", "56");
            m_I2CActive_dictConfigDataType.Add("PWM_GPIO_CONFIG", "57");
            m_I2CActive_dictConfigDataType.Add("PWM0_CONFIGURATION", "58");
            m_I2CActive_dictConfigDataType.Add("PWM1_CONFIGURATION", "59");
            m_I2CActive_dictConfigDataType.Add("WATCH_DOG_TIMER_CONFIGURATION", "60");
            m_I2CActive_dictConfigDataType.Add("ENERGY_HARVESTING & EVENT_DETECTION_PIN_CONFIG", "61");
            m_I2CActive_dictConfigDataType.Add("I2C_CONFIGURATION", "62");
            m_I2CActive_dictConfigDataType.Add("DEV_SEC_CONF & SRAM_CONF_PROT & RESTRICTED_AREA_PTR", "63");
            // ACTIVE_NFC_CONF, at "64", exists only in this map.
            m_I2CActive_dictConfigDataType.Add("ACTIVE_NFC_CONF", "64");
            m_I2CActive_dictConfigDataType.Add("SRAM_CONTENT", "69");
            m_I2CActive_dictConfigDataType.Add("AFI", "85");
            m_I2CActive_dictConfigDataType.Add("DSFID", "86");
            m_I2CActive_dictConfigDataType.Add("EAS_ID", "87");
            m_I2CActive_dictConfigDataType.Add("NFC_PROTECTION_PTR & NFC_PROTECTION_PTR_CONDITIONS", "88");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK0_BLOCK1", "106");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK2_BLOCK3", "107");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK4_BLOCK5", "108");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK6_BLOCK7", "109");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK8_BLOCK9", "110");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK10_BLOCK11", "111");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK12_BLOCK13", "112");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK14_BLOCK15", "113");
            // Lock pairs from 16/17 onward, with values "114" to "137", exist only in this map.
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK16_BLOCK17", "114");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK18_BLOCK19", "115");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK20_BLOCK21", "116");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK22_BLOCK23", "117");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK24_BLOCK25", "118");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK26_BLOCK27", "119");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK28_BLOCK29", "120");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK30_BLOCK31", "121");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK32_BLOCK33", "122");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK34_BLOCK35", "123");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK36_BLOCK37", "124");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK38_BLOCK39", "125");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK40_BLOCK41", "126");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK42_BLOCK43", "127");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK44_BLOCK45", "128");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK46_BLOCK47", "129");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK48_BLOCK49", "130");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK50_BLOCK51", "131");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK52_BLOCK53", "132");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK54_BLOCK55", "133");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK56_BLOCK57", "134");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK58_BLOCK59", "135");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK60_BLOCK61", "136");
            m_I2CActive_dictConfigDataType.Add("NFC_LOCK_BLOCK62_BLOCK63", "137");
            // The I2C lock pairs continue from "138" to "145", one value per pair.
            m_I2CActive_dictConfigDataType.Add("I2C_LOCK_BLOCK0_BLOCK1", "138");
            m_I2CActive_dictConfigDataType.Add("I2C_LOCK_BLOCK2_BLOCK3", "139");
            m_I2CActive_dictConfigDataType.Add("I2C_LOCK_BLOCK4_BLOCK5", "140");
            m_I2CActive_dictConfigDataType.Add("I2C_LOCK_BLOCK6_BLOCK7", "141");
            m_I2CActive_dictConfigDataType.Add("I2C_LOCK_BLOCK8_BLOCK9", "142");
            m_I2CActive_dictConfigDataType.Add("I2C_LOCK_BLOCK10_BLOCK11", "143");
            m_I2CActive_dictConfigDataType.Add("I2C_LOCK_BLOCK12_BLOCK13", "144");
            m_I2CActive_dictConfigDataType.Add("I2C_LOCK_BLOCK14_BLOCK15", "145");
            m_I2CActive_dictConfigDataType.Add("NFC_SECTION_LOCK_BYTES", "146");
            m_I2CActive_dictConfigDataType.Add("I2C_SECTION_LOCK_BYTES", "148");
            m_I2CActive_dictConfigDataType.Add("I2C_READ_PWD_AUTH", "150");
            m_I2CActive_dictConfigDataType.Add("I2C_WRITE_PWD_AUTH", "151");
            m_I2CActive_dictConfigDataType.Add("RESTRICTED_AREA_I2C_READ_PWD_AUTH", "152");
            m_I2CActive_dictConfigDataType.Add("RESTRICTED_AREA_I2C_WRITE_PWD_AUTH", "153");
            m_I2CActive_dictConfigDataType.Add("TAG_STATUS", "160");
            m_I2CActive_dictConfigDataType.Add("TAG_CONFIG_REGISTER", "161");
            m_I2CActive_dictConfigDataType.Add("SYNCH_DATA_CONFIG_REGISTER", "162");
            m_I2CActive_dictConfigDataType.Add("PWM_GPIO_CONFIG_REGISTER", "163");
            m_I2CActive_dictConfigDataType.Add("PWM0_ON_REGISTER", "164");
            m_I2CActive_dictConfigDataType.Add("PWM1_ON_REGISTER", "165");
            m_I2CActive_dictConfigDataType.Add("WDT_CONFIG_REGISTER", "166");
            m_I2CActive_dictConfigDataType.Add("EH_CONFIG_REGISTER", "167");
            m_I2CActive_dictConfigDataType.Add("ED_CONFIG_REGISTER", "168");
            m_I2CActive_dictConfigDataType.Add("I2C_SLAVE_CONFIG_REGISTER", "169");
            m_I2CActive_dictConfigDataType.Add("RESET_GEN_REGISTER", "170");
            m_I2CActive_dictConfigDataType.Add("CLEAR_EVENT_DETECTION", "171");
            m_I2CActive_dictConfigDataType.Add("I2C_MASTER_CONFIG", "172");
            m_I2CActive_dictConfigDataType.Add("I2C_STATUS_REGISTER", "173");
                #endregion

            #region GPIO_dictDataType
            // Same names in the same order as m_GPIO_dictConfigDataType, held as a list so that
            // order is kept.
            m_GPIO_ConfigDataType = new List<String>();

            m_GPIO_ConfigDataType.Add("ORIGINALITY_SIGNATURE");
            m_GPIO_ConfigDataType.Add("CONFIGURATION_HEADER");
            m_GPIO_ConfigDataType.Add("CUSTOMER_ID");
            m_GPIO_ConfigDataType.Add("NFC_GLOBAL_CRYPTO_HEADER");
            m_GPIO_ConfigDataType.Add("NFC_CRYPTO_CONFIGURATION_HEADER");
            m_GPIO_ConfigDataType.Add("NFC_AUTH_LIMIT_COUNTER");
            m_GPIO_ConfigDataType.Add("NFC_PWD_0, READ PASSWORD");
            m_GPIO_ConfigDataType.Add("NFC_PWD_1, WRITE PASSWORD");
            m_GPIO_ConfigDataType.Add("NFC_PWD_2, PRIVACY PASSWORD");
            m_GPIO_ConfigDataType.Add("NFC_PWD_3, DESTROY PASSWORD");
            m_GPIO_ConfigDataType.Add("NFC_PWD_4, EAS/AFI PASSWORD");
            m_GPIO_ConfigDataType.Add("NFC_PWD_5, RESTRICTED AREA READ PASSWORD");
            m_GPIO_ConfigDataType.Add("NFC_PWD_6, RESTRICTED AREA WRITE PASSWORD");
            m_GPIO_ConfigDataType.Add("TAG_CONFIGURATION");
            m_GPIO_ConfigDataType.Add("PWM_GPIO_CONFIG");
            m_GPIO_ConfigDataType.Add("PWM0_CONFIGURATION");
            m_GPIO_ConfigDataType.Add("PWM1_CONFIGURATION");
            m_GPIO_ConfigDataType.Add("ENERGY_HARVESTING & EVENT_DETECTION_PIN_CONFIG");
            m_GPIO_ConfigDataType.Add("DEV_SEC_CONF & SRAM_CONF_PROT & RESTRICTED_AREA_PTR");
            m_GPIO_ConfigDataType.Add("AFI");
            m_GPIO_ConfigDataType.Add("DSFID");
            m_GPIO_ConfigDataType.Add("EAS_ID");
            m_GPIO_ConfigDataType.Add("NFC_PROTECTION_PTR & NFC_PROTECTION_PTR_CONDITIONS");
            m_GPIO_ConfigDataType.Add("NFC_LOCK_BLOCK0_BLOCK1");
            m_GPIO_ConfigDataType.Add("NFC_LOCK_BLOCK2_BLOCK3");
            m_GPIO_ConfigDataType.Add("NFC_LOCK_BLOCK4_BLOCK5");
            m_GPIO_ConfigDataType.Add("NFC_LOCK_BLOCK6_BLOCK7");
            m_GPIO_ConfigDataType.Add("NFC_LOCK_BLOCK8_BLOCK9");
            m_GPIO_ConfigDataType.Add("NFC_LOCK_BLOCK10_BLOCK11");
            m_GPIO_ConfigDataType.Add("NFC_LOCK_BLOCK12_BLOCK13");
            m_GPIO_ConfigDataType.Add("NFC_LOCK_BLOCK14_BLOCK15");
            m_GPIO_ConfigDataType.Add("NFC_SECTION_LOCK_BYTES");
            m_GPIO_ConfigDataType.Add("TAG_STATUS");
            m_GPIO_ConfigDataType.Add("TAG_CONFIG_REGISTER");
            m_GPIO_ConfigDataType.Add("PWM_GPIO_CONFIG_REGISTER");
            m_GPIO_ConfigDataType.Add("PWM0_ON_REGISTER");
            m_GPIO_ConfigDataType.Add("PWM1_ON_REGISTER");
            m_GPIO_ConfigDataType.Add("EH_CONFIG_REGISTER");
            m_GPIO_ConfigDataType.Add("ED_CONFIG_REGISTER");
            m_GPIO_ConfigDataType.Add("RESET_GEN_REGISTER");
            m_GPIO_ConfigDataType.Add("CLEAR_EVENT_DETECTION");
            #endregion

            #region I2C_dictDataType
            // Same names and order as m_I2C_dictConfigDataType.
            m_I2C_ConfigDataType = new List<String>();

            m_I2C_ConfigDataType.Add("ORIGINALITY_SIGNATURE");
            m_I2C_ConfigDataType.Add("CONFIGURATION_HEADER");
            m_I2C_ConfigDataType.Add("CUSTOMER_ID");
            m_I2C_ConfigDataType.Add("NFC_GLOBAL_CRYPTO_HEADER");
            m_I2C_ConfigDataType.Add("NFC_CRYPTO_CONFIGURATION_HEADER");
            m_I2C_ConfigDataType.Add("NFC_AUTH_LIMIT_COUNTER");
            m_I2C_ConfigDataType.Add("NFC_PWD_0, READ PASSWORD");
            m_I2C_ConfigDataType.Add("NFC_PWD_1, WRITE PASSWORD");
            m_I2C_ConfigDataType.Add("NFC_PWD_2, PRIVACY PASSWORD");
            m_I2C_ConfigDataType.Add("NFC_PWD_3, DESTROY PASSWORD");
            m_I2C_ConfigDataType.Add("NFC_PWD_4, EAS/AFI PASSWORD");
            m_I2C_ConfigDataType.Add("NFC_PWD_5, RESTRICTED AREA READ PASSWORD");
            m_I2C_ConfigDataType.Add("NFC_PWD_6, RESTRICTED AREA WRITE PASSWORD");
            m_I2C_ConfigDataType.Add("I2C_KEY_HEADER");
            m_I2C_ConfigDataType.Add("I2C_PROTECTION_PTR & CONFIG");
            m_I2C_ConfigDataType.Add("I2C_AUTH_LIMIT");
            m_I2C_ConfigDataType.Add("I2C_READ_PWD");
            m_I2C_ConfigDataType.Add("I2C_Write_PWD");
            m_I2C_ConfigDataType.Add("RESTRICTED_AREA_I2C_READ_PWD");
            m_I2C_ConfigDataType.Add("RESTRICTED_AREA_I2C_WRITE_PWD");
            m_I2C_ConfigDataType.Add("TAG_CONFIGURATION");
            m_I2C_ConfigDataType.Add("SYNCH_DATA_BLOCK");
            m_I2C_ConfigDataType.Add("PWM_GPIO_CONFIG");
            m_I2C_ConfigDataType.Add("PWM0_CONFIGURATION");
            m_I2C_ConfigDataType.Add("PWM1_CONFIGURATION");
            m_I2C_ConfigDataType.Add("WATCH_DOG_TIMER_CONFIGURATION");
            m_I2C_ConfigDataType.Add("ENERGY_HARVESTING & EVENT_DETECTION_PIN_CONFIG");
            m_I2C_ConfigDataType.Add("I2C_CONFIGURATION");
            m_I2C_ConfigDataType.Add("DEV_SEC_CONF & SRAM_CONF_PROT & RESTRICTED_AREA_PTR");
            m_I2C_ConfigDataType.Add("SRAM_CONTENT");
            m_I2C_ConfigDataType.Add("AFI");
            m_I2C_ConfigDataType.Add("DSFID");
            m_I2C_ConfigDataType.Add("EAS_ID");
            m_I2C_ConfigDataType.Add("NFC_PROTECTION_PTR & NFC_PROTECTION_PTR_CONDITIONS");
            m_I2C_ConfigDataType.Add("NFC_LOCK_BLOCK0_BLOCK1");
            m_I2C_ConfigDataType.Add("NFC_LOCK_BLOCK2_BLOCK3");
            m_I2C_ConfigDataType.Add("NFC_LOCK_BLOCK4_BLOCK5");
            m_I2C_ConfigDataType.Add("NFC_LOCK_BLOCK6_BLOCK7");
            m_I2C_ConfigDataType.Add("NFC_LOCK_BLOCK8_BLOCK9");
            m_I2C_ConfigDataType.Add("NFC_LOCK_BLOCK10_BLOCK11");
            m_I2C_ConfigDataType.Add("NFC_LOCK_BLOCK12_BLOCK13");
            m_I2C_ConfigDataType.Add("NFC_LOCK_BLOCK14_BLOCK15");
            m_I2C_ConfigDataType.Add("I2C_LOCK_BLOCK0_BLOCK1");
            m_I2C_ConfigDataType.Add("I2C_LOCK_BLOCK2_BLOCK3");
            m_I2C_ConfigDataType.Add("NFC_SECTION_LOCK_BYTES");
            m_I2C_ConfigDataType.Add("I2C_SECTION_LOCK_BYTES");
            m_I2C_ConfigDataType.Add("I2C_READ_PWD_AUTH");
            m_I2C_ConfigDataType.Add("I2C_WRITE_PWD_AUTH");
            m_I2C_ConfigDataType.Add("RESTRICTED_AREA_I2C_READ_PWD_AUTH");
            m_I2C_ConfigDataType.Add("RESTRICTED_AREA_I2C_WRITE_PWD_AUTH");
            m_I2C_ConfigDataType.Add("TAG_STATUS");
            m_I2C_ConfigDataType.Add("TAG_CONFIG_REGISTER");
            m_I2C_ConfigDataType.Add("SYNCH_DATA_CONFIG_REGISTER");
            m_I2C_ConfigDataType.Add("PWM_GPIO_CONFIG_REGISTER");
            m_I2C_ConfigDataType.Add("PWM0_ON_REGISTER");
            m_I2C_ConfigDataType.Add("PWM1_ON_REGISTER");
            m_I2C_ConfigDataType.Add("WDT_CONFIG_REGISTER");
            m_I2C_ConfigDataType.Add("EH_CONFIG_REGISTER");
            m_I2C_ConfigDataType.Add("ED_CONFIG_REGISTER");
            m_I2C_ConfigDataType.Add("I2C_SLAVE_CONFIG_REGISTER");
            m_I2C_ConfigDataType.Add("RESET_GEN_REGISTER");
            m_I2C_ConfigDataType.Add("CLEAR_EVENT_DETECTION");
            m_I2C_ConfigDataType.Add("I2C_MASTER_CONFIG");
            m_I2C_ConfigDataType.Add("I2C_STATUS_REGISTER");
            #endregion

            #region I2CACTIVE_dictDataType
            // Same names as m_I2CActive_dictConfigDataType, but not in the same order.
            m_I2CActive_ConfigDataType = new List<String>();

                m_I2CActive_ConfigDataType.Add("ORIGINALITY_SIGNATURE");
                m_I2CActive_ConfigDataType.Add("CONFIGURATION_HEADER");
                m_I2CActive_ConfigDataType.Add("CUSTOMER_ID");
                m_I2CActive_ConfigDataType.Add("NFC_GLOBAL_CRYPTO_HEADER");
                m_I2CActive_ConfigDataType.Add("NFC_CRYPTO_CONFIGURATION_HEADER");
                m_I2CActive_ConfigDataType.Add("NFC_AUTH_LIMIT_COUNTER");
                m_I2CActive_ConfigDataType.Add("NFC_KEY_HEADER_0");
                m_I2CActive_ConfigDataType.Add("NFC_KEY_PRIVILEGES_0");
                m_I2CActive_ConfigDataType.Add("NFC_KEY_HEADER_1");
                m_I2CActive_ConfigDataType.Add("NFC_KEY_PRIVILEGES_1");
                m_I2CActive_ConfigDataType.Add("NFC_KEY_HEADER_2");
                m_I2CActive_ConfigDataType.Add("NFC_KEY_PRIVILEGES_2");
                m_I2CActive_ConfigDataType.Add("NFC_KEY_HEADER_3");
                m_I2CActive_ConfigDataType.Add("NFC_KEY_PRIVILEGES_3");
                m_I2CActive_ConfigDataType.Add("NFC_PWD_0, READ PASSWORD");
                m_I2CActive_ConfigDataType.Add("NFC_PWD_1, WRITE PASSWORD");
                m_I2CActive_ConfigDataType.Add("NFC_PWD_2, PRIVACY PASSWORD");
                m_I2CActive_ConfigDataType.Add("NFC_PWD_3, DESTROY PASSWORD");
                m_I2CActive_ConfigDataType.Add("NFC_PWD_4, EAS/AFI PASSWORD");
                m_I2CActive_ConfigDataType.Add("NFC_PWD_5, RESTRICTED AREA READ PASSWORD");
                m_I2CActive_ConfigDataType.Add("NFC_PWD_6, RESTRICTED AREA WRITE PASSWORD");
                // The four NFC_KEY names come after the passwords here, whereas the string map
                // adds them before the passwords.
                m_I2CActive_ConfigDataType.Add("NFC_KEY_0");
                m_I2CActive_ConfigDataType.Add("NFC_KEY_1");
                m_I2CActive_ConfigDataType.Add("NFC_KEY_2");
                m_I2CActive_ConfigDataType.Add("NFC_KEY_3");
                m_I2CActive_ConfigDataType.Add("I2C_KEY_HEADER");
                m_I2CActive_ConfigDataType.Add("I2C_PROTECTION_PTR & CONFIG");
                m_I2CActive_ConfigDataType.Add("I2C_AUTH_LIMIT");
                m_I2CActive_ConfigDataType.Add("I2C_READ_PWD");
                m_I2CActive_ConfigDataType.Add("I2C_Write_PWD");
                m_I2CActive_ConfigDataType.Add("RESTRICTED_AREA_I2C_READ_PWD");
                m_I2CActive_ConfigDataType.Add("RESTRICTED_AREA_I2C_WRITE_PWD");
                m_I2CActive_ConfigDataType.Add("TAG_CONFIGURATION");
                m_I2CActive_ConfigDataType.Add("SYNCH_DATA_BLOCK");
                m_I2CActive_ConfigDataType.Add("PWM_GPIO_CONFIG");
                m_I2CActive_ConfigDataType.Add("PWM0_CONFIGURATION");
                m_I2CActive_ConfigDataType.Add("PWM1_CONFIGURATION");
                m_I2CActive_ConfigDataType.Add("WATCH_DOG_TIMER_CONFIGURATION");
                m_I2CActive_ConfigDataType.Add("ENERGY_HARVESTING & EVENT_DETECTION_PIN_CONFIG");
                m_I2CActive_ConfigDataType.Add("I2C_CONFIGURATION");
                m_I2CActive_ConfigDataType.Add("DEV_SEC_CONF & SRAM_CONF_PROT & RESTRICTED_AREA_PTR");
                m_I2CActive_ConfigDataType.Add("ACTIVE_NFC_CONF");
                m_I2CActive_ConfigDataType.Add("SRAM_CONTENT");
                m_I2CActive_ConfigDataType.Add("AFI");
                m_I2CActive_ConfigDataType.Add("DSFID");
                m_I2CActive_ConfigDataType.Add("EAS_ID");
                m_I2CActive_ConfigDataType.Add("NFC_PROTECTION_PTR & NFC_PROTECTION_PTR_CONDITIONS");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK0_BLOCK1");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK2_BLOCK3");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK4_BLOCK5");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK6_BLOCK7");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK8_BLOCK9");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK10_BLOCK11");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK12_BLOCK13");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK14_BLOCK15");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK16_BLOCK17");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK18_BLOCK19");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK20_BLOCK21");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK22_BLOCK23");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK24_BLOCK25");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK26_BLOCK27");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK28_BLOCK29");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK30_BLOCK31");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK32_BLOCK33");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK34_BLOCK35");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK36_BLOCK37");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK38_BLOCK39");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK40_BLOCK41");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK42_BLOCK43");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK44_BLOCK45");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK46_BLOCK47");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK48_BLOCK49");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK50_BLOCK51");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK52_BLOCK53");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK54_BLOCK55");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK56_BLOCK57");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK58_BLOCK59");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK60_BLOCK61");
                m_I2CActive_ConfigDataType.Add("NFC_LOCK_BLOCK62_BLOCK63");
                m_I2CActive_ConfigDataType.Add("I2C_LOCK_BLOCK0_BLOCK1");
                m_I2CActive_ConfigDataType.Add("I2C_LOCK_BLOCK2_BLOCK3");
                m_I2CActive_ConfigDataType.Add("I2C_LOCK_BLOCK4_BLOCK5");
                m_I2CActive_ConfigDataType.Add("I2C_LOCK_BLOCK6_BLOCK7");
                m_I2CActive_ConfigDataType.Add("I2C_LOCK_BLOCK8_BLOCK9");
                m_I2CActive_ConfigDataType.Add("I2C_LOCK_BLOCK10_BLOCK11");
                m_I2CActive_ConfigDataType.Add("I2C_LOCK_BLOCK12_BLOCK13");
                m_I2CActive_ConfigDataType.Add("I2C_LOCK_BLOCK14_BLOCK15");
                m_I2CActive_ConfigDataType.Add("NFC_SECTION_LOCK_BYTES");
                m_I2CActive_ConfigDataType.Add("I2C_SECTION_LOCK_BYTES");
                m_I2CActive_ConfigDataType.Add("I2C_READ_PWD_AUTH");
                m_I2CActive_ConfigDataType.Add("I2C_WRITE_PWD_AUTH");
                m_I2CActive_ConfigDataType.Add("RESTRICTED_AREA_I2C_READ_PWD_AUTH");
                m_I2CActive_ConfigDataType.Add("RESTRICTED_AREA_I2C_WRITE_PWD_AUTH");
                m_I2CActive_ConfigDataType.Add("TAG_STATUS");
                m_I2CActive_ConfigDataType.Add("TAG_CONFIG_REGISTER");
                m_I2CActive_ConfigDataType.Add("SYNCH_DATA_CONFIG_REGISTER");
                m_I2CActive_ConfigDataType.Add("PWM_GPIO_CONFIG_REGISTER");
                m_I2CActive_ConfigDataType.Add("PWM0_ON_REGISTER");
                m_I2CActive_ConfigDataType.Add("PWM1_ON_REGISTER");
                m_I2CActive_ConfigDataType.Add("WDT_CONFIG_REGISTER");
                m_I2CActive_ConfigDataType.Add("EH_CONFIG_REGISTER");
                m_I2CActive_ConfigDataType.Add("ED_CONFIG_REGISTER");
                m_I2CActive_ConfigDataType.Add("I2C_SLAVE_CONFIG_REGISTER");
                m_I2CActive_ConfigDataType.Add("RESET_GEN_REGISTER");
                m_I2CActive_ConfigDataType.Add("CLEAR_EVENT_DETECTION");
                m_I2CActive_ConfigDataType.Add("I2C_MASTER_CONFIG");
                m_I2CActive_ConfigDataType.Add("I2C_STATUS_REGISTER");
            #endregion


            #region ParameterBitRates
            // Added in the text order of the names, not by rate: 106, 212, 26, then 53.
            m_ParameterBitRates = new List<String>();
            m_ParameterBitRates.Add("BITRATE_106KBPS_VCD_VICC");
            m_ParameterBitRates.Add("BITRATE_106KBPS_VICC_VCD");
            m_ParameterBitRates.Add("BITRATE_212KBPS_VCD_VICC");
            m_ParameterBitRates.Add("BITRATE_212KBPS_VICC_VCD");
            m_ParameterBitRates.Add("BITRATE_26KBPS_BOTH_DIRECTIONS");
            m_ParameterBitRates.Add("BITRATE_53KBPS_VCD_VICC");
            m_ParameterBitRates.Add("BITRATE_53KBPS_VICC_VCD");
            #endregion

            #region ParameterTimingRates
            // Also in the text order of the names: 160, 320, 80, with the same-both-directions
            // entry last.
            m_ParameterTimingInfo = new List<String>();
            m_ParameterTimingInfo.Add("TIMING_160_5_US");
            m_ParameterTimingInfo.Add("TIMING_320_9_US");
            m_ParameterTimingInfo.Add("TIMING_80_2_US");
            m_ParameterTimingInfo.Add("TIMING_SAME_BOTH_DIRECTIONS");
            #endregion

            #region GPIO_WRITEDataType
            // Copies the GPIO name list entry for entry. ORIGINALITY_SIGNATURE stays in, though
            // the buffer map built later has no such key.
            m_GPIO_WriteConfigDataType = new List<String>();

            // Looking this name up in m_GPIO_dictWriteConfigDataType with the indexer throws
            // KeyNotFoundException; TryGetValue returns false for it.
            m_GPIO_WriteConfigDataType.Add("ORIGINALITY_SIGNATURE");
            m_GPIO_WriteConfigDataType.Add("CONFIGURATION_HEADER");
            m_GPIO_WriteConfigDataType.Add("CUSTOMER_ID");
            m_GPIO_WriteConfigDataType.Add("NFC_GLOBAL_CRYPTO_HEADER");
            m_GPIO_WriteConfigDataType.Add("NFC_CRYPTO_CONFIGURATION_HEADER");
            m_GPIO_WriteConfigDataType.Add("NFC_AUTH_LIMIT_COUNTER");
            m_GPIO_WriteConfigDataType.Add("NFC_PWD_0, READ PASSWORD");
            m_GPIO_WriteConfigDataType.Add("NFC_PWD_1, WRITE PASSWORD");
            m_GPIO_WriteConfigDataType.Add("NFC_PWD_2, PRIVACY PASSWORD");
            m_GPIO_WriteConfigDataType.Add("NFC_PWD_3, DESTROY PASSWORD");
            m_GPIO_WriteConfigDataType.Add("NFC_PWD_4, EAS/AFI PASSWORD");
            m_GPIO_WriteConfigDataType.Add("NFC_PWD_5, RESTRICTED AREA READ PASSWORD");
            m_GPIO_WriteConfigDataType.Add("NFC_PWD_6, RESTRICTED AREA WRITE PASSWORD");
            m_GPIO_WriteConfigDataType.Add("TAG_CONFIGURATION");
            m_GPIO_WriteConfigDataType.Add("PWM_GPIO_CONFIG");
            m_GPIO_WriteConfigDataType.Add("PWM0_CONFIGURATION");
            m_GPIO_WriteConfigDataType.Add("PWM1_CONFIGURATION");
            m_GPIO_WriteConfigDataType.Add("ENERGY_HARVESTING & EVENT_DETECTION_PIN_CONFIG");
            m_GPIO_WriteConfigDataType.Add("DEV_SEC_CONF & SRAM_CONF_PROT & RESTRICTED_AREA_PTR");
            m_GPIO_WriteConfigDataType.Add("AFI");
            m_GPIO_WriteConfigDataType.Add("DSFID");
            m_GPIO_WriteConfigDataType.Add("EAS_ID");
            m_GPIO_WriteConfigDataType.Add("NFC_PROTECTION_PTR & NFC_PROTECTION_PTR_CONDITIONS");
            m_GPIO_WriteConfigDataType.Add("NFC_LOCK_BLOCK0_BLOCK1");
            m_GPIO_WriteConfigDataType.Add("NFC_LOCK_BLOCK2_BLOCK3");
            m_GPIO_WriteConfigDataType.Add("NFC_LOCK_BLOCK4_BLOCK5");
            m_GPIO_WriteConfigDataType.Add("NFC_LOCK_BLOCK6_BLOCK7");
            m_GPIO_WriteConfigDataType.Add("NFC_LOCK_BLOCK8_BLOCK9");
            m_GPIO_WriteConfigDataType.Add("NFC_LOCK_BLOCK10_BLOCK11");
            m_GPIO_WriteConfigDataType.Add("NFC_LOCK_BLOCK12_BLOCK13");
            m_GPIO_WriteConfigDataType.Add("NFC_LOCK_BLOCK14_BLOCK15");
            m_GPIO_WriteConfigDataType.Add("NFC_SECTION_LOCK_BYTES");
            m_GPIO_WriteConfigDataType.Add("TAG_STATUS");
            m_GPIO_WriteConfigDataType.Add("TAG_CONFIG_REGISTER");
            m_GPIO_WriteConfigDataType.Add("PWM_GPIO_CONFIG_REGISTER");
            m_GPIO_WriteConfigDataType.Add("PWM0_ON_REGISTER");
            m_GPIO_WriteConfigDataType.Add("PWM1_ON_REGISTER");
            m_GPIO_WriteConfigDataType.Add("EH_CONFIG_REGISTER");
            m_GPIO_WriteConfigDataType.Add("ED_CONFIG_REGISTER");
            m_GPIO_WriteConfigDataType.Add("RESET_GEN_REGISTER");
            m_GPIO_WriteConfigDataType.Add("CLEAR_EVENT_DETECTION");
            #endregion

            #region I2C_WRITEDataType
            // Same names as m_I2C_ConfigDataType, again including ORIGINALITY_SIGNATURE without a
            // matching buffer.
            m_I2C_WriteConfigDataType = new List<String>();

            m_I2C_WriteConfigDataType.Add("ORIGINALITY_SIGNATURE");
            m_I2C_WriteConfigDataType.Add("CONFIGURATION_HEADER");
            m_I2C_WriteConfigDataType.Add("CUSTOMER_ID");
            m_I2C_WriteConfigDataType.Add("NFC_GLOBAL_CRYPTO_HEADER");
            m_I2C_WriteConfigDataType.Add("NFC_CRYPTO_CONFIGURATION_HEADER");
            m_I2C_WriteConfigDataType.Add("NFC_AUTH_LIMIT_COUNTER");
            m_I2C_WriteConfigDataType.Add("NFC_PWD_0, READ PASSWORD");
            m_I2C_WriteConfigDataType.Add("NFC_PWD_1, WRITE PASSWORD");
            m_I2C_WriteConfigDataType.Add("NFC_PWD_2, PRIVACY PASSWORD");
            m_I2C_WriteConfigDataType.Add("NFC_PWD_3, DESTROY PASSWORD");
            m_I2C_WriteConfigDataType.Add("NFC_PWD_4, EAS/AFI PASSWORD");
            m_I2C_WriteConfigDataType.Add("NFC_PWD_5, RESTRICTED AREA READ PASSWORD");
            m_I2C_WriteConfigDataType.Add("NFC_PWD_6, RESTRICTED AREA WRITE PASSWORD");
            m_I2C_WriteConfigDataType.Add("I2C_KEY_HEADER");
            m_I2C_WriteConfigDataType.Add("I2C_PROTECTION_PTR & CONFIG");
            m_I2C_WriteConfigDataType.Add("I2C_AUTH_LIMIT");
            m_I2C_WriteConfigDataType.Add("I2C_READ_PWD");
            m_I2C_WriteConfigDataType.Add("I2C_Write_PWD");
            m_I2C_WriteConfigDataType.Add("RESTRICTED_AREA_I2C_READ_PWD");
            m_I2C_WriteConfigDataType.Add("RESTRICTED_AREA_I2C_WRITE_PWD");
            m_I2C_WriteConfigDataType.Add("TAG_CONFIGURATION");
            m_I2C_WriteConfigDataType.Add("SYNCH_DATA_BLOCK");
            m_I2C_WriteConfigDataType.Add("PWM_GPIO_CONFIG");
            m_I2C_WriteConfigDataType.Add("PWM0_CONFIGURATION");
            m_I2C_WriteConfigDataType.Add("PWM1_CONFIGURATION");
            m_I2C_WriteConfigDataType.Add("WATCH_DOG_TIMER_CONFIGURATION");
            m_I2C_WriteConfigDataType.Add("ENERGY_HARVESTING & EVENT_DETECTION_PIN_CONFIG");
            m_I2C_WriteConfigDataType.Add("I2C_CONFIGURATION");
            m_I2C_WriteConfigDataType.Add("DEV_SEC_CONF & SRAM_CONF_PROT & RESTRICTED_AREA_PTR");
            m_I2C_WriteConfigDataType.Add("SRAM_CONTENT");
            m_I2C_WriteConfigDataType.Add("AFI");
            m_I2C_WriteConfigDataType.Add("DSFID");
            m_I2C_WriteConfigDataType.Add("EAS_ID");
            m_I2C_WriteConfigDataType.Add("NFC_PROTECTION_PTR & NFC_PROTECTION_PTR_CONDITIONS");
            m_I2C_WriteConfigDataType.Add("NFC_LOCK_BLOCK0_BLOCK1");
            m_I2C_WriteConfigDataType.Add("NFC_LOCK_BLOCK2_BLOCK3");
            m_I2C_WriteConfigDataType.Add("NFC_LOCK_BLOCK4_BLOCK5");
            m_I2C_WriteConfigDataType.Add("NFC_LOCK_BLOCK6_BLOCK7");
            m_I2C_WriteConfigDataType.Add("NFC_LOCK_BLOCK8_BLOCK9");
            m_I2C_WriteConfigDataType.Add("NFC_LOCK_BLOCK10_BLOCK11");
            m_I2C_WriteConfigDataType.Add("NFC_LOCK_BLOCK12_BLOCK13");
            m_I2C_WriteConfigDataType.Add("NFC_LOCK_BLOCK14_BLOCK15");
            m_I2C_WriteConfigDataType.Add("I2C_LOCK_BLOCK0_BLOCK1");
            m_I2C_WriteConfigDataType.Add("I2C_LOCK_BLOCK2_BLOCK3");
            m_I2C_WriteConfigDataType.Add("NFC_SECTION_LOCK_BYTES");
            m_I2C_WriteConfigDataType.Add("I2C_SECTION_LOCK_BYTES");
            m_I2C_WriteConfigDataType.Add("I2C_READ_PWD_AUTH");
            m_I2C_WriteConfigDataType.Add("I2C_WRITE_PWD_AUTH");
            m_I2C_WriteConfigDataType.Add("RESTRICTED_AREA_I2C_READ_PWD_AUTH");
            m_I2C_WriteConfigDataType.Add("RESTRICTED_AREA_I2C_WRITE_PWD_AUTH");
            m_I2C_WriteConfigDataType.Add("TAG_STATUS");
            m_I2C_WriteConfigDataType.Add("TAG_CONFIG_REGISTER");
            m_I2C_WriteConfigDataType.Add("SYNCH_DATA_CONFIG_REGISTER");
            m_I2C_WriteConfigDataType.Add("PWM_GPIO_CONFIG_REGISTER");
            m_I2C_WriteConfigDataType.Add("PWM0_ON_REGISTER");
            m_I2C_WriteConfigDataType.Add("PWM1_ON_REGISTER");
            m_I2C_WriteConfigDataType.Add("WDT_CONFIG_REGISTER");
            m_I2C_WriteConfigDataType.Add("EH_CONFIG_REGISTER");
            m_I2C_WriteConfigDataType.Add("ED_CONFIG_REGISTER");
            m_I2C_WriteConfigDataType.Add("I2C_SLAVE_CONFIG_REGISTER");
            m_I2C_WriteConfigDataType.Add("RESET_GEN_REGISTER");
            m_I2C_WriteConfigDataType.Add("CLEAR_EVENT_DETECTION");
            m_I2C_WriteConfigDataType.Add("I2C_MASTER_CONFIG");
            m_I2C_WriteConfigDataType.Add("I2C_STATUS_REGISTER");
            #endregion

            #region I2CACTIVE_WRITEDataType
            // Starts at CONFIGURATION_HEADER rather than ORIGINALITY_SIGNATURE. Every later entry
            // sits one index lower than in m_I2CActive_ConfigDataType: ACTIVE_NFC_CONF is at index
            // 40 here and index 41 there.
            m_I2CActive_WriteConfigDataType = new List<String>();

            m_I2CActive_WriteConfigDataType.Add("CONFIGURATION_HEADER");
            m_I2CActive_WriteConfigDataType.Add("CUSTOMER_ID");
            m_I2CActive_WriteConfigDataType.Add("NFC_GLOBAL_CRYPTO_HEADER");
            m_I2CActive_WriteConfigDataType.Add("NFC_CRYPTO_CONFIGURATION_HEADER");
            m_I2CActive_WriteConfigDataType.Add("NFC_AUTH_LIMIT_COUNTER");
            m_I2CActive_WriteConfigDataType.Add("NFC_KEY_HEADER_0");
            m_I2CActive_WriteConfigDataType.Add("NFC_KEY_PRIVILEGES_0");
            m_I2CActive_WriteConfigDataType.Add("NFC_KEY_HEADER_1");
            m_I2CActive_WriteConfigDataType.Add("NFC_KEY_PRIVILEGES_1");
            m_I2CActive_WriteConfigDataType.Add("NFC_KEY_HEADER_2");
            m_I2CActive_WriteConfigDataType.Add("NFC_KEY_PRIVILEGES_2");
            m_I2CActive_WriteConfigDataType.Add("NFC_KEY_HEADER_3");
            m_I2CActive_WriteConfigDataType.Add("NFC_KEY_PRIVILEGES_3");
            m_I2CActive_WriteConfigDataType.Add("NFC_PWD_0, READ PASSWORD");
            m_I2CActive_WriteConfigDataType.Add("NFC_PWD_1, WRITE PASSWORD");
            m_I2CActive_WriteConfigDataType.Add("NFC_PWD_2, PRIVACY PASSWORD");
            m_I2CActive_WriteConfigDataType.Add("NFC_PWD_3, DESTROY PASSWORD");
            m_I2CActive_WriteConfigDataType.Add("NFC_PWD_4, EAS/AFI PASSWORD");
            m_I2CActive_WriteConfigDataType.Add("NFC_PWD_5, RESTRICTED AREA READ PASSWORD");
            m_I2CActive_WriteConfigDataType.Add("NFC_PWD_6, RESTRICTED AREA WRITE PASSWORD");
            m_I2CActive_WriteConfigDataType.Add("NFC_KEY_0");
            m_I2CActive_WriteConfigDataType.Add("NFC_KEY_1");
            m_I2CActive_WriteConfigDataType.Add("NFC_KEY_2");
            m_I2CActive_WriteConfigDataType.Add("NFC_KEY_3");
            m_I2CActive_WriteConfigDataType.Add("I2C_KEY_HEADER");
            m_I2CActive_WriteConfigDataType.Add("I2C_PROTECTION_PTR & CONFIG");
            m_I2CActive_WriteConfigDataType.Add("I2C_AUTH_LIMIT");
            m_I2CActive_WriteConfigDataType.Add("I2C_READ_PWD");
            m_I2CActive_WriteConfigDataType.Add("I2C_Write_PWD");
            m_I2CActive_WriteConfigDataType.Add("RESTRICTED_AREA_I2C_READ_PWD");
            m_I2CActive_WriteConfigDataType.Add("RESTRICTED_AREA_I2C_WRITE_PWD");
            m_I2CActive_WriteConfigDataType.Add("TAG_CONFIGURATION");
            m_I2CActive_WriteConfigDataType.Add("SYNCH_DATA_BLOCK");
            m_I2CActive_WriteConfigDataType.Add("PWM_GPIO_CONFIG");
            m_I2CActive_WriteConfigDataType.Add("PWM0_CONFIGURATION");
            m_I2CActive_WriteConfigDataType.Add("PWM1_CONFIGURATION");
            m_I2CActive_WriteConfigDataType.Add("WATCH_DOG_TIMER_CONFIGURATION");
            m_I2CActive_WriteConfigDataType.Add("ENERGY_HARVESTING & EVENT_DETECTION_PIN_CONFIG");
            m_I2CActive_WriteConfigDataType.Add("I2C_CONFIGURATION");
            m_I2CActive_WriteConfigDataType.Add("DEV_SEC_CONF & SRAM_CONF_PROT & RESTRICTED_AREA_PTR");
            m_I2CActive_WriteConfigDataType.Add("ACTIVE_NFC_CONF");
            m_I2CActive_WriteConfigDataType.Add("SRAM_CONTENT");
            m_I2CActive_WriteConfigDataType.Add("AFI");
            m_I2CActive_WriteConfigDataType.Add("DSFID");
            m_I2CActive_WriteConfigDataType.Add("EAS_ID");
            m_I2CActive_WriteConfigDataType.Add("NFC_PROTECTION_PTR & NFC_PROTECTION_PTR_CONDITIONS");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK0_BLOCK1");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK2_BLOCK3");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK4_BLOCK5");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK6_BLOCK7");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK8_BLOCK9");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK10_BLOCK11");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK12_BLOCK13");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK14_BLOCK15");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK16_BLOCK17");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK18_BLOCK19");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK20_BLOCK21");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK22_BLOCK23");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK24_BLOCK25");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK26_BLOCK27");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK28_BLOCK29");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK30_BLOCK31");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK32_BLOCK33");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK34_BLOCK35");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK36_BLOCK37");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK38_BLOCK39");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK40_BLOCK41");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK42_BLOCK43");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK44_BLOCK45");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK46_BLOCK47");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK48_BLOCK49");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK50_BLOCK51");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK52_BLOCK53");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK54_BLOCK55");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK56_BLOCK57");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK58_BLOCK59");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK60_BLOCK61");
            m_I2CActive_WriteConfigDataType.Add("NFC_LOCK_BLOCK62_BLOCK63");
            m_I2CActive_WriteConfigDataType.Add("I2C_LOCK_BLOCK0_BLOCK1");
            m_I2CActive_WriteConfigDataType.Add("I2C_LOCK_BLOCK2_BLOCK3");
            m_I2CActive_WriteConfigDataType.Add("I2C_LOCK_BLOCK4_BLOCK5");
            m_I2CActive_WriteConfigDataType.Add("I2C_LOCK_BLOCK6_BLOCK7");
            m_I2CActive_WriteConfigDataType.Add("I2C_LOCK_BLOCK8_BLOCK9");
            m_I2CActive_WriteConfigDataType.Add("I2C_LOCK_BLOCK10_BLOCK11");
            m_I2CActive_WriteConfigDataType.Add("I2C_LOCK_BLOCK12_BLOCK13");
            m_I2CActive_WriteConfigDataType.Add("I2C_LOCK_BLOCK14_BLOCK15");
            m_I2CActive_WriteConfigDataType.Add("NFC_SECTION_LOCK_BYTES");
            m_I2CActive_WriteConfigDataType.Add("I2C_SECTION_LOCK_BYTES");
            m_I2CActive_WriteConfigDataType.Add("I2C_READ_PWD_AUTH");
            m_I2CActive_WriteConfigDataType.Add("I2C_WRITE_PWD_AUTH");
            m_I2CActive_WriteConfigDataType.Add("RESTRICTED_AREA_I2C_READ_PWD_AUTH");
            m_I2CActive_WriteConfigDataType.Add("RESTRICTED_AREA_I2C_WRITE_PWD_AUTH");
            m_I2CActive_WriteConfigDataType.Add("TAG_STATUS");
            m_I2CActive_WriteConfigDataType.Add("TAG_CONFIG_REGISTER");
            m_I2CActive_WriteConfigDataType.Add("SYNCH_DATA_CONFIG_REGISTER");
            m_I2CActive_WriteConfigDataType.Add("PWM_GPIO_CONFIG_REGISTER");
            m_I2CActive_WriteConfigDataType.Add("PWM0_ON_REGISTER");
            m_I2CActive_WriteConfigDataType.Add("PWM1_ON_REGISTER");
            m_I2CActive_WriteConfigDataType.Add("WDT_CONFIG_REGISTER");
            m_I2CActive_WriteConfigDataType.Add("EH_CONFIG_REGISTER");
            m_I2CActive_WriteConfigDataType.Add("ED_CONFIG_REGISTER");
            m_I2CActive_WriteConfigDataType.Add("I2C_SLAVE_CONFIG_REGISTER");
            m_I2CActive_WriteConfigDataType.Add("RESET_GEN_REGISTER");
            m_I2CActive_WriteConfigDataType.Add("CLEAR_EVENT_DETECTION");
            m_I2CActive_WriteConfigDataType.Add("I2C_MASTER_CONFIG");
            m_I2CActive_WriteConfigDataType.Add("I2C_STATUS_REGISTER");
            #endregion

            #region GPIO_dictDataType
            // The field initializers created the buffers before this body ran, so each Add stores
            // a reference to an existing array. Because of that sharing, replacing an entry's
            // value with a new array breaks its link to the same name in the other two maps.
            m_GPIO_dictWriteConfigDataType = new Dictionary<String,byte[]>();

                m_GPIO_dictWriteConfigDataType.Add("CONFIGURATION_HEADER", gaConfigurationHeader);
                m_GPIO_dictWriteConfigDataType.Add("CUSTOMER_ID", gaCustomerID);
                m_GPIO_dictWriteConfigDataType.Add("NFC_GLOBAL_CRYPTO_HEADER", gaNFCGlobalCryptoHeader);
                m_GPIO_dictWriteConfigDataType.Add("NFC_CRYPTO_CONFIGURATION_HEADER", gaNFCCryptoConfigurationHeader);
                m_GPIO_dictWriteConfigDataType.Add("NFC_AUTH_LIMIT_COUNTER", gaNFCAuthenticationLimitCounter);                
                m_GPIO_dictWriteConfigDataType.Add("NFC_PWD_0, READ PASSWORD", gaNFCReadPassword);
                m_GPIO_dictWriteConfigDataType.Add("NFC_PWD_1, WRITE PASSWORD", gaNFCWritePassword);
                m_GPIO_dictWriteConfigDataType.Add("NFC_PWD_2, PRIVACY PASSWORD", gaNFCPrivacyPassword);
                m_GPIO_dictWriteConfigDataType.Add("NFC_PWD_3, DESTROY PASSWORD", gaNFCDestroyPassword);
                m_GPIO_dictWriteConfigDataType.Add("NFC_PWD_4, EAS/AFI PASSWORD", gaNFCEASPassword);
                m_GPIO_dictWriteConfigDataType.Add("NFC_PWD_5, RESTRICTED AREA READ PASSWORD", gaRestrictedAreaNFCReadPassword);
                m_GPIO_dictWriteConfigDataType.Add("NFC_PWD_6, RESTRICTED AREA WRITE PASSWORD", gaRestrictedAreaNFCWritePassword);
                m_GPIO_dictWriteConfigDataType.Add("TAG_CONFIGURATION", gaTagConfiguration);
                m_GPIO_dictWriteConfigDataType.Add("PWM_GPIO_CONFIG", gaPWMandGPIOConfig);
                m_GPIO_dictWriteConfigDataType.Add("PWM0_CONFIGURATION", gaPWM0Configuration);
                m_GPIO_dictWriteConfigDataType.Add("PWM1_CONFIGURATION", gaPWM1Configuration);
                m_GPIO_dictWriteConfigDataType.Add("ENERGY_HARVESTING & EVENT_DETECTION_PIN_CONFIG", gaEnergyHarvestingandEventDetection);
                m_GPIO_dictWriteConfigDataType.Add("DEV_SEC_CONF & SRAM_CONF_PROT & RESTRICTED_AREA_PTR", gaDeviceSecConfigandSRAMConfigProtectionandRestrictedAreaPointer);
                m_GPIO_dictWriteConfigDataType.Add("AFI", gaAFI);
                m_GPIO_dictWriteConfigDataType.Add("DSFID", gaDSFID);
                m_GPIO_dictWriteConfigDataType.Add("EAS_ID", gaEASID);
                m_GPIO_dictWriteConfigDataType.Add("NFC_PROTECTION_PTR & NFC_PROTECTION_PTR_CONDITIONS", gaNFCProtectionPTRandNFCProtectionPTRConditions);
                m_GPIO_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK0_BLOCK1", gaNFCLockBlock0_Block1Config);
                m_GPIO_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK2_BLOCK3", gaNFCLockBlock2_Block3Config);
                m_GPIO_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK4_BLOCK5", gaNFCLockBlock4_Block5Config);
                m_GPIO_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK6_BLOCK7", gaNFCLockBlock6_Block7Config);
                m_GPIO_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK8_BLOCK9", gaNFCLockBlock8_Block9Config);
                m_GPIO_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK10_BLOCK11", gaNFCLockBlock10_Block11Config);
                m_GPIO_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK12_BLOCK13", gaNFCLockBlock12_Block13Config);
                m_GPIO_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK14_BLOCK15", gaNFCLockBlock14_Block15Config);
                // The sixteen-byte section lock buffer; every other GPIO entry is four bytes.
                m_GPIO_dictWriteConfigDataType.Add("NFC_SECTION_LOCK_BYTES", gaNFCSectionLockBytes);
                m_GPIO_dictWriteConfigDataType.Add("TAG_STATUS", gaTagStatus);
                m_GPIO_dictWriteConfigDataType.Add("TAG_CONFIG_REGISTER", gaTagConfigReg);
                m_GPIO_dictWriteConfigDataType.Add("PWM_GPIO_CONFIG_REGISTER", gaPWMGPIOConfigReg);
                m_GPIO_dictWriteConfigDataType.Add("PWM0_ON_REGISTER", gaPWM0Reg);
                m_GPIO_dictWriteConfigDataType.Add("PWM1_ON_REGISTER", gaPWM1Reg);
                m_GPIO_dictWriteConfigDataType.Add("EH_CONFIG_REGISTER", gaEHConfigReg);
                m_GPIO_dictWriteConfigDataType.Add("ED_CONFIG_REGISTER", gaEDConfigReg);
                m_GPIO_dictWriteConfigDataType.Add("RESET_GEN_REGISTER", gaResetReg);
                m_GPIO_dictWriteConfigDataType.Add("CLEAR_EVENT_DETECTION", gaClearEventReg);

            #endregion

            #region I2C_dictDataType
            // Built from the same ga fields as the GPIO map. The I2C-only names point at buffers
            // the GPIO map never references.
            m_I2C_dictWriteConfigDataType = new Dictionary<String, byte[]>();

            m_I2C_dictWriteConfigDataType.Add("CONFIGURATION_HEADER", gaConfigurationHeader);
            m_I2C_dictWriteConfigDataType.Add("CUSTOMER_ID", gaCustomerID);
            m_I2C_dictWriteConfigDataType.Add("NFC_GLOBAL_CRYPTO_HEADER", gaNFCGlobalCryptoHeader);
            m_I2C_dictWriteConfigDataType.Add("NFC_CRYPTO_CONFIGURATION_HEADER", gaNFCCryptoConfigurationHeader);
            m_I2C_dictWriteConfigDataType.Add("NFC_AUTH_LIMIT_COUNTER", gaNFCAuthenticationLimitCounter);
            m_I2C_dictWriteConfigDataType.Add("NFC_PWD_0, READ PASSWORD", gaNFCReadPassword);
            m_I2C_dictWriteConfigDataType.Add("NFC_PWD_1, WRITE PASSWORD", gaNFCWritePassword);
            m_I2C_dictWriteConfigDataType.Add("NFC_PWD_2, PRIVACY PASSWORD", gaNFCPrivacyPassword);
            m_I2C_dictWriteConfigDataType.Add("NFC_PWD_3, DESTROY PASSWORD", gaNFCDestroyPassword);
            m_I2C_dictWriteConfigDataType.Add("NFC_PWD_4, EAS/AFI PASSWORD", gaNFCEASPassword);
            m_I2C_dictWriteConfigDataType.Add("NFC_PWD_5, RESTRICTED AREA READ PASSWORD", gaRestrictedAreaNFCReadPassword);
            m_I2C_dictWriteConfigDataType.Add("NFC_PWD_6, RESTRICTED AREA WRITE PASSWORD", gaRestrictedAreaNFCWritePassword);
            // The I2C key header through the restricted-area write password: buffers shared with
            // the I2CActive map only.
            m_I2C_dictWriteConfigDataType.Add("I2C_KEY_HEADER", gaI2CKeyHeader);
            m_I2C_dictWriteConfigDataType.Add("I2C_PROTECTION_PTR & CONFIG", gaI2CProtectionPointerandConfig);
            m_I2C_dictWriteConfigDataType.Add("I2C_AUTH_LIMIT", gaI2CAuthenticationLimitCounter);
            m_I2C_dictWriteConfigDataType.Add("I2C_READ_PWD", gaI2CReadPassword);
            m_I2C_dictWriteConfigDataType.Add("I2C_Write_PWD", gaI2CWritePassword);
            m_I2C_dictWriteConfigDataType.Add("RESTRICTED_AREA_I2C_READ_PWD", gaRestrictedAreaI2CReadPassword);
            m_I2C_dictWriteConfigDataType.Add("RESTRICTED_AREA_I2C_WRITE_PWD", gaRestrictedAreaI2CWritePassword);
            m_I2C_dictWriteConfigDataType.Add("TAG_CONFIGURATION", gaTagConfiguration);
            m_I2C_dictWriteConfigDataType.Add("SYNCH_DATA_BLOCK", gaSynchDataBlock);
            m_I2C_dictWriteConfigDataType.Add("PWM_GPIO_CONFIG", gaPWMandGPIOConfig);
            m_I2C_dictWriteConfigDataType.Add("PWM0_CONFIGURATION", gaPWM0Configuration);
            m_I2C_dictWriteConfigDataType.Add("PWM1_CONFIGURATION", gaPWM1Configuration);
            m_I2C_dictWriteConfigDataType.Add("WATCH_DOG_TIMER_CONFIGURATION", gaWatchDogTimerConfig);
            m_I2C_dictWriteConfigDataType.Add("ENERGY_HARVESTING & EVENT_DETECTION_PIN_CONFIG", gaEnergyHarvestingandEventDetection);
            m_I2C_dictWriteConfigDataType.Add("I2C_CONFIGURATION", gaI2CConfiguration);
            m_I2C_dictWriteConfigDataType.Add("DEV_SEC_CONF & SRAM_CONF_PROT & RESTRICTED_AREA_PTR", gaDeviceSecConfigandSRAMConfigProtectionandRestrictedAreaPointer);
            m_I2C_dictWriteConfigDataType.Add("SRAM_CONTENT", gaSRAMContent);
            m_I2C_dictWriteConfigDataType.Add("AFI", gaAFI);
            m_I2C_dictWriteConfigDataType.Add("DSFID", gaDSFID);
            m_I2C_dictWriteConfigDataType.Add("EAS_ID", gaEASID);
            m_I2C_dictWriteConfigDataType.Add("NFC_PROTECTION_PTR & NFC_PROTECTION_PTR_CONDITIONS", gaNFCProtectionPTRandNFCProtectionPTRConditions);
            m_I2C_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK0_BLOCK1", gaNFCLockBlock0_Block1Config);
            m_I2C_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK2_BLOCK3", gaNFCLockBlock2_Block3Config);
            m_I2C_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK4_BLOCK5", gaNFCLockBlock4_Block5Config);
            m_I2C_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK6_BLOCK7", gaNFCLockBlock6_Block7Config);
            m_I2C_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK8_BLOCK9", gaNFCLockBlock8_Block9Config);
            m_I2C_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK10_BLOCK11", gaNFCLockBlock10_Block11Config);
            m_I2C_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK12_BLOCK13", gaNFCLockBlock12_Block13Config);
            m_I2C_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK14_BLOCK15", gaNFCLockBlock14_Block15Config);
            m_I2C_dictWriteConfigDataType.Add("I2C_LOCK_BLOCK0_BLOCK1", gaI2CLockBlock0_Block1Config);
            m_I2C_dictWriteConfigDataType.Add("I2C_LOCK_BLOCK2_BLOCK3", gaI2CLockBlock2_Block3Config);
            m_I2C_dictWriteConfigDataType.Add("NFC_SECTION_LOCK_BYTES", gaNFCSectionLockBytes);
            m_I2C_dictWriteConfigDataType.Add("I2C_SECTION_LOCK_BYTES", gaI2CSectionLockBytes);
            m_I2C_dictWriteConfigDataType.Add("I2C_READ_PWD_AUTH", gaI2CReadPwdAuth);
            m_I2C_dictWriteConfigDataType.Add("I2C_WRITE_PWD_AUTH", gaI2CWritePwdAuth);
            m_I2C_dictWriteConfigDataType.Add("RESTRICTED_AREA_I2C_READ_PWD_AUTH", gaRestrictedAreaI2CReadPwdAuth);
            m_I2C_dictWriteConfigDataType.Add("RESTRICTED_AREA_I2C_WRITE_PWD_AUTH", gaRestrictedAreaI2CWritePwdAuth);
            m_I2C_dictWriteConfigDataType.Add("TAG_STATUS", gaTagStatus);
            m_I2C_dictWriteConfigDataType.Add("TAG_CONFIG_REGISTER", gaTagConfigReg);
            m_I2C_dictWriteConfigDataType.Add("SYNCH_DATA_CONFIG_REGISTER", gaSynchDataReg);
            m_I2C_dictWriteConfigDataType.Add("PWM_GPIO_CONFIG_REGISTER", gaPWMGPIOConfigReg);
            m_I2C_dictWriteConfigDataType.Add("PWM0_ON_REGISTER", gaPWM0Reg);
            m_I2C_dictWriteConfigDataType.Add("PWM1_ON_REGISTER", gaPWM1Reg);
            m_I2C_dictWriteConfigDataType.Add("WDT_CONFIG_REGISTER", gaWDTConfigReg);
            m_I2C_dictWriteConfigDataType.Add("EH_CONFIG_REGISTER", gaEHConfigReg);
            m_I2C_dictWriteConfigDataType.Add("ED_CONFIG_REGISTER", gaEDConfigReg);
            m_I2C_dictWriteConfigDataType.Add("I2C_SLAVE_CONFIG_REGISTER", gaI2CSlaveReg);
            m_I2C_dictWriteConfigDataType.Add("RESET_GEN_REGISTER", gaResetReg);
            m_I2C_dictWriteConfigDataType.Add("CLEAR_EVENT_DETECTION", gaClearEventReg);
            m_I2C_dictWriteConfigDataType.Add("I2C_MASTER_CONFIG", gaI2CMasterReg);
            m_I2C_dictWriteConfigDataType.Add("I2C_STATUS_REGISTER", gaI2CMasterStatusReg);
            #endregion

            #region I2CACTIVE_dictDataType
            // Built last. It references every ga field the other two maps use, plus the key, key
            // header, privilege, ACTIVE_NFC_CONF and upper lock buffers.
            m_I2CActive_dictWriteConfigDataType = new Dictionary<String, byte[]>();

                m_I2CActive_dictWriteConfigDataType.Add("CONFIGURATION_HEADER", gaConfigurationHeader);
                m_I2CActive_dictWriteConfigDataType.Add("CUSTOMER_ID", gaCustomerID);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_GLOBAL_CRYPTO_HEADER", gaNFCGlobalCryptoHeader);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_CRYPTO_CONFIGURATION_HEADER", gaNFCCryptoConfigurationHeader);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_AUTH_LIMIT_COUNTER", gaNFCAuthenticationLimitCounter);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_KEY_HEADER_0", gaNFCKeyHeader0);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_KEY_PRIVILEGES_0", gaNFCKeyPrivileges0);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_KEY_HEADER_1", gaNFCKeyHeader1);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_KEY_PRIVILEGES_1", gaNFCKeyPrivileges1);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_KEY_HEADER_2", gaNFCKeyHeader2);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_KEY_PRIVILEGES_2", gaNFCKeyPrivileges2);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_KEY_HEADER_3", gaNFCKeyHeader3);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_KEY_PRIVILEGES_3", gaNFCKeyPrivileges3);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_PWD_0, READ PASSWORD", gaNFCReadPassword);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_PWD_1, WRITE PASSWORD", gaNFCWritePassword);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_PWD_2, PRIVACY PASSWORD", gaNFCPrivacyPassword);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_PWD_3, DESTROY PASSWORD", gaNFCDestroyPassword);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_PWD_4, EAS/AFI PASSWORD", gaNFCEASPassword);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_PWD_5, RESTRICTED AREA READ PASSWORD", gaRestrictedAreaNFCReadPassword);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_PWD_6, RESTRICTED AREA WRITE PASSWORD", gaRestrictedAreaNFCWritePassword);
                // The four sixteen-byte key buffers. Every other value here is four bytes, except
                // the NFC section lock buffer.
                m_I2CActive_dictWriteConfigDataType.Add("NFC_KEY_0", gaNFCkey0);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_KEY_1", gaNFCkey1);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_KEY_2", gaNFCkey2);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_KEY_3", gaNFCkey3);
                m_I2CActive_dictWriteConfigDataType.Add("I2C_KEY_HEADER", gaI2CKeyHeader);
                m_I2CActive_dictWriteConfigDataType.Add("I2C_PROTECTION_PTR & CONFIG", gaI2CProtectionPointerandConfig);
                m_I2CActive_dictWriteConfigDataType.Add("I2C_AUTH_LIMIT", gaI2CAuthenticationLimitCounter);
                m_I2CActive_dictWriteConfigDataType.Add("I2C_READ_PWD", gaI2CReadPassword);
                m_I2CActive_dictWriteConfigDataType.Add("I2C_Write_PWD", gaI2CWritePassword);
                m_I2CActive_dictWriteConfigDataType.Add("RESTRICTED_AREA_I2C_READ_PWD", gaRestrictedAreaI2CReadPassword);
                m_I2CActive_dictWriteConfigDataType.Add("RESTRICTED_AREA_I2C_WRITE_PWD", gaRestrictedAreaI2CWritePassword);
                m_I2CActive_dictWriteConfigDataType.Add("TAG_CONFIGURATION", gaTagConfiguration);
                m_I2CActive_dictWriteConfigDataType.Add("SYNCH_DATA_BLOCK", gaSynchDataBlock);
                m_I2CActive_dictWriteConfigDataType.Add("PWM_GPIO_CONFIG", gaPWMandGPIOConfig);
                m_I2CActive_dictWriteConfigDataType.Add("PWM0_CONFIGURATION", gaPWM0Configuration);
                m_I2CActive_dictWriteConfigDataType.Add("PWM1_CONFIGURATION", gaPWM1Configuration);
                m_I2CActive_dictWriteConfigDataType.Add("WATCH_DOG_TIMER_CONFIGURATION", gaWatchDogTimerConfig);
                m_I2CActive_dictWriteConfigDataType.Add("ENERGY_HARVESTING & EVENT_DETECTION_PIN_CONFIG", gaEnergyHarvestingandEventDetection);
                m_I2CActive_dictWriteConfigDataType.Add("I2C_CONFIGURATION", gaI2CConfiguration);
                m_I2CActive_dictWriteConfigDataType.Add("DEV_SEC_CONF & SRAM_CONF_PROT & RESTRICTED_AREA_PTR", gaDeviceSecConfigandSRAMConfigProtectionandRestrictedAreaPointer);
                m_I2CActive_dictWriteConfigDataType.Add("ACTIVE_NFC_CONF", gaActiveNFCConfig);
                m_I2CActive_dictWriteConfigDataType.Add("SRAM_CONTENT", gaSRAMContent);
                m_I2CActive_dictWriteConfigDataType.Add("AFI", gaAFI);
                m_I2CActive_dictWriteConfigDataType.Add("DSFID", gaDSFID);
                m_I2CActive_dictWriteConfigDataType.Add("EAS_ID", gaEASID);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_PROTECTION_PTR & NFC_PROTECTION_PTR_CONDITIONS", gaNFCProtectionPTRandNFCProtectionPTRConditions);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK0_BLOCK1", gaNFCLockBlock0_Block1Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK2_BLOCK3", gaNFCLockBlock2_Block3Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK4_BLOCK5", gaNFCLockBlock4_Block5Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK6_BLOCK7", gaNFCLockBlock6_Block7Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK8_BLOCK9", gaNFCLockBlock8_Block9Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK10_BLOCK11", gaNFCLockBlock10_Block11Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK12_BLOCK13", gaNFCLockBlock12_Block13Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK14_BLOCK15", gaNFCLockBlock14_Block15Config);
                // The upper NFC lock pairs, referenced from no other map.
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK16_BLOCK17", gaNFCLockBlock16_Block17Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK18_BLOCK19", gaNFCLockBlock18_Block19Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK20_BLOCK21", gaNFCLockBlock20_Block21Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK22_BLOCK23", gaNFCLockBlock22_Block23Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK24_BLOCK25", gaNFCLockBlock24_Block25Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK26_BLOCK27", gaNFCLockBlock26_Block27Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK28_BLOCK29", gaNFCLockBlock28_Block29Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK30_BLOCK31", gaNFCLockBlock30_Block31Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK32_BLOCK33", gaNFCLockBlock32_Block33Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK34_BLOCK35", gaNFCLockBlock34_Block35Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK36_BLOCK37", gaNFCLockBlock36_Block37Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK38_BLOCK39", gaNFCLockBlock38_Block39Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK40_BLOCK41", gaNFCLockBlock40_Block41Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK42_BLOCK43", gaNFCLockBlock42_Block43Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK44_BLOCK45", gaNFCLockBlock44_Block45Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK46_BLOCK47", gaNFCLockBlock46_Block47Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK48_BLOCK49", gaNFCLockBlock48_Block49Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK50_BLOCK51", gaNFCLockBlock50_Block51Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK52_BLOCK53", gaNFCLockBlock52_Block53Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK54_BLOCK55", gaNFCLockBlock54_Block55Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK56_BLOCK57", gaNFCLockBlock56_Block57Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK58_BLOCK59", gaNFCLockBlock58_Block59Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK60_BLOCK61", gaNFCLockBlock60_Block61Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_LOCK_BLOCK62_BLOCK63", gaNFCLockBlock62_Block63Config);
                m_I2CActive_dictWriteConfigDataType.Add("I2C_LOCK_BLOCK0_BLOCK1", gaI2CLockBlock0_Block1Config);
                m_I2CActive_dictWriteConfigDataType.Add("I2C_LOCK_BLOCK2_BLOCK3", gaI2CLockBlock2_Block3Config);
                m_I2CActive_dictWriteConfigDataType.Add("I2C_LOCK_BLOCK4_BLOCK5", gaI2CLockBlock4_Block5Config);
                m_I2CActive_dictWriteConfigDataType.Add("I2C_LOCK_BLOCK6_BLOCK7", gaI2CLockBlock6_Block7Config);
                m_I2CActive_dictWriteConfigDataType.Add("I2C_LOCK_BLOCK8_BLOCK9", gaI2CLockBlock8_Block9Config);
                m_I2CActive_dictWriteConfigDataType.Add("I2C_LOCK_BLOCK10_BLOCK11", gaI2CLockBlock10_Block11Config);
                m_I2CActive_dictWriteConfigDataType.Add("I2C_LOCK_BLOCK12_BLOCK13", gaI2CLockBlock12_Block13Config);
                m_I2CActive_dictWriteConfigDataType.Add("I2C_LOCK_BLOCK14_BLOCK15", gaI2CLockBlock14_Block15Config);
                m_I2CActive_dictWriteConfigDataType.Add("NFC_SECTION_LOCK_BYTES", gaNFCSectionLockBytes);
                m_I2CActive_dictWriteConfigDataType.Add("I2C_SECTION_LOCK_BYTES", gaI2CSectionLockBytes);
                m_I2CActive_dictWriteConfigDataType.Add("I2C_READ_PWD_AUTH", gaI2CReadPwdAuth);
                m_I2CActive_dictWriteConfigDataType.Add("I2C_WRITE_PWD_AUTH", gaI2CWritePwdAuth);
                m_I2CActive_dictWriteConfigDataType.Add("RESTRICTED_AREA_I2C_READ_PWD_AUTH", gaRestrictedAreaI2CReadPwdAuth);
                m_I2CActive_dictWriteConfigDataType.Add("RESTRICTED_AREA_I2C_WRITE_PWD_AUTH", gaRestrictedAreaI2CWritePwdAuth);
                m_I2CActive_dictWriteConfigDataType.Add("TAG_STATUS", gaTagStatus);
                m_I2CActive_dictWriteConfigDataType.Add("TAG_CONFIG_REGISTER", gaTagConfigReg);
                m_I2CActive_dictWriteConfigDataType.Add("SYNCH_DATA_CONFIG_REGISTER", gaSynchDataReg);
                m_I2CActive_dictWriteConfigDataType.Add("PWM_GPIO_CONFIG_REGISTER", gaPWMGPIOConfigReg);
                m_I2CActive_dictWriteConfigDataType.Add("PWM0_ON_REGISTER", gaPWM0Reg);
                m_I2CActive_dictWriteConfigDataType.Add("PWM1_ON_REGISTER", gaPWM1Reg);
                m_I2CActive_dictWriteConfigDataType.Add("WDT_CONFIG_REGISTER", gaWDTConfigReg);
                m_I2CActive_dictWriteConfigDataType.Add("EH_CONFIG_REGISTER", gaEHConfigReg);
                m_I2CActive_dictWriteConfigDataType.Add("ED_CONFIG_REGISTER", gaEDConfigReg);
                m_I2CActive_dictWriteConfigDataType.Add("I2C_SLAVE_CONFIG_REGISTER", gaI2CSlaveReg);
                m_I2CActive_dictWriteConfigDataType.Add("RESET_GEN_REGISTER", gaResetReg);
                m_I2CActive_dictWriteConfigDataType.Add("CLEAR_EVENT_DETECTION", gaClearEventReg);
                m_I2CActive_dictWriteConfigDataType.Add("I2C_MASTER_CONFIG", gaI2CMasterReg);
                m_I2CActive_dictWriteConfigDataType.Add("I2C_STATUS_REGISTER", gaI2CMasterStatusReg);
            #endregion
        }

        /// <summary>
        /// The only way to reach the object, since the constructor is private; it returns the same
        /// reference on every call.
        /// </summary>
        public static StaticViewModel Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Getter only, so the list reference cannot be replaced. Callers can still add or remove
        /// strings in it, and every other reader sees those edits.
        /// </summary>
        public List<String> AccessOptions
        {
            get { return m_AccessOptions; }
        }

        /// <summary>
        /// The setter replaces the list for every later reader of the singleton. Nothing here
        /// copies entries between the old list and the new one.
        /// </summary>
        public List<String> SecurityKeyListNTAG424DNA
        {
            get { return m_SecurityKeyListNTAG424DNA; }
            set { m_SecurityKeyListNTAG424DNA = value; }
        }

        /// <summary>
        /// Same sharing as SecurityKeyListNTAG424DNA: the getter returns the live four-entry list,
        /// and the setter swaps it for everyone.
        /// </summary>
        public List<String> SecurityKeyListDNA
        {
            get { return m_SecurityKeyListDNA; }
            set { m_SecurityKeyListDNA = value; }
        }

        /// <summary>
        /// Returns the live GPIO write-name list. It includes ORIGINALITY_SIGNATURE, which
        /// GPIODictWriteConfigDataType cannot resolve.
        /// </summary>
        public List<String> GPIOWriteConfigDataType
        {
            get { return m_GPIO_WriteConfigDataType; }
            set { m_GPIO_WriteConfigDataType = value; }
        }

        /// <summary>
        /// Hands out the map whose values are the shared ga buffers. Writing bytes into a returned
        /// array changes the same array in the I2C and I2CActive maps. Assigning a new dictionary
        /// here leaves the other two maps on the old buffers.
        /// </summary>
        public Dictionary<String, byte[]> GPIODictWriteConfigDataType
        {
            get { return m_GPIO_dictWriteConfigDataType; }
            set { m_GPIO_dictWriteConfigDataType = value; }
        }

        /// <summary>
        /// GPIO names in order; pair each with GPIOdictConfigDataType to get its string value.
        /// </summary>
        public List<String> GPIOConfigDataType
        {
            get { return m_GPIO_ConfigDataType; }
            set { m_GPIO_ConfigDataType = value; }
        }

        /// <summary>
        /// GPIO name-to-string map. A name that is absent throws KeyNotFoundException through the
        /// indexer.
        /// </summary>
        public Dictionary<String, String> GPIOdictConfigDataType
        {
            get { return m_GPIO_dictConfigDataType; }
            set { m_GPIO_dictConfigDataType = value; }
        }

        /// <summary>
        /// Returns the live I2C write-name list, including ORIGINALITY_SIGNATURE without a matching
        /// buffer.
        /// </summary>
        public List<String> I2CWriteConfigDataType
        {
            get { return m_I2C_WriteConfigDataType; }
            set { m_I2C_WriteConfigDataType = value; }
        }

        /// <summary>
        /// I2C buffer map. Writes to its arrays also show in the I2CActive map, and in the GPIO map
        /// for shared names.
        /// </summary>
        public Dictionary<String, byte[]> I2CDictWriteConfigDataType
        {
            get { return m_I2C_dictWriteConfigDataType; }
            set { m_I2C_dictWriteConfigDataType = value; }
        }

        /// <summary>
        /// I2C names in order, the same order as the I2C string map.
        /// </summary>
        public List<String> I2CConfigDataType
        {
            get { return m_I2C_ConfigDataType; }
            set { m_I2C_ConfigDataType = value; }
        }

        /// <summary>
        /// I2C name-to-string map; lookups are case-sensitive and must match the text exactly.
        /// </summary>
        public Dictionary<String, String> I2CdictConfigDataType
        {
            get { return m_I2C_dictConfigDataType; }
            set { m_I2C_dictConfigDataType = value; }
        }

        /// <summary>
        /// The unprefixed properties from here through dictConfigDataType expose the I2CActive
        /// collections, not a fourth variant.
        /// </summary>
        public List<String> WriteConfigDataType
        {
            get { return m_I2CActive_WriteConfigDataType; }
            set { m_I2CActive_WriteConfigDataType = value; }
        }

        /// <summary>
        /// The I2CActive buffer map, the only place to reach the NFC key and upper lock buffers.
        /// </summary>
        public Dictionary<String, byte[]> DictWriteConfigDataType
        {
            get { return m_I2CActive_dictWriteConfigDataType; }
            set { m_I2CActive_dictWriteConfigDataType = value; }
        }

        /// <summary>
        /// I2CActive names in list order, which places the NFC_KEY entries after the passwords,
        /// unlike dictConfigDataType.
        /// </summary>
        public List<String> ConfigDataType
        {
            get { return m_I2CActive_ConfigDataType; }
            set { m_I2CActive_ConfigDataType = value; }
        }

        /// <summary>
        /// Lower-case property name over the I2CActive string map. Its values are not unique, so
        /// the map cannot be inverted from value back to name.
        /// </summary>
        public Dictionary<String, String> dictConfigDataType
        {
            get { return m_I2CActive_dictConfigDataType; }
            set { m_I2CActive_dictConfigDataType = value; }
        }

        /// <summary>
        /// The seven bit-rate names, in insertion order.
        /// </summary>
        public List<String> ParameterBitRates
        {
            get { return m_ParameterBitRates; }
            set { m_ParameterBitRates = value; }
        }

        /// <summary>
        /// The four timing names, in insertion order.
        /// </summary>
        public List<String> ParameterTimingInfo
        {
            get { return m_ParameterTimingInfo; }
            set { m_ParameterTimingInfo = value; }
        }

        /// <summary>
        /// Null until assigned, since the constructor never creates the backing dictionary.
        /// </summary>
        public Dictionary<String, String> dictParameterDataType
        {
            get { return m_dictParameterDataType; }
            set { m_dictParameterDataType = value; }
        }

        /// <summary>
        /// The two-character header strings, "81" and "E7".
        /// </summary>
        public List<String> ConfigHeader
        {
            get { return m_ConfigHeader; }
            set { m_ConfigHeader = value; }
        }

        /// <summary>
        /// Five eight-character header strings; replacing or editing the list shifts indices for
        /// every reader.
        /// </summary>
        public List<String> GlobalCyptoHeader
        {
            get { return m_GlobalCyptoHeader; }
            set { m_GlobalCyptoHeader = value; }
        }

        /// <summary>
        /// Two eight-character header strings, independent of GlobalCyptoHeader.
        /// </summary>
        public List<String> CyptoConfigHeader
        {
            get { return m_CyptoConfigHeader; }
            set { m_CyptoConfigHeader = value; }
        }

        /// <summary>
        /// Four eight-character header strings, with the varying pair second.
        /// </summary>
        public List<String> KeyHeader
        {
            get { return m_KeyHeader; }
            set { m_KeyHeader = value; }
        }

        /// <summary>
        /// Three eight-character header strings, with the varying pair first.
        /// </summary>
        public List<String> I2CKeyHeader
        {
            get { return m_I2CKeyHeader; }
            set { m_I2CKeyHeader = value; }
        }

        /// <summary>
        /// The sixty-four NFC lock names. Replacing or editing the list changes what every caller
        /// sees.
        /// </summary>
        public List<String> NFCLockBytes
        {
            get { return m_NFCLockBytes; }
            set { m_NFCLockBytes = value; }
        }

        /// <summary>
        /// The sixteen I2C lock names, shared the same way as NFCLockBytes.
        /// </summary>
        public List<String> I2CLockBytes
        {
            get { return m_I2CLockBytes; }
            set { m_I2CLockBytes = value; }
        }
    }
}
