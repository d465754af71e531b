/*
 * Turns trace records from the reader library into readable log text, one record per call to
 * Log_Data. Log_Data looks up the record's function name in a table built once at construction. It
 * then hands the record to a dedicated formatter, to the authentication handler, or to a generic
 * formatter. Formatters share state across calls: rndIdx, rnda and the RND flags label the random
 * numbers of one authentication, buff and mfL3Buff carry data between exchanges, and step flags on
 * CommObjects.Instance pick which call of a repeating sequence is printed. Output therefore
 * depends on records arriving in trace order, and on the CommObjects transaction fields being set
 * before the records they describe.
 */
using BraviNor;
using static BraviNor.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using static GALRENIA.Modules.ControlsAndUtilities.Utilities.HexStringConverter;

namespace ActionService
{
    /// <summary>
    /// Turns the trace records of the reader library into readable log text. There is only one
    /// instance. Some fields are static and others belong to the instance, and many step flags live
    /// on CommObjects.Instance. Together these carry the state of an authentication from one trace
    /// record to the next, so the output depends on the order in which records arrive.
    /// </summary>
    public sealed class SingletonLog
    {
        /// <summary>
        /// delegate for the log methods
        /// </summary>
        /// <param name="logEntry">array of log elements</param>
        /// <returns></returns>
        private delegate string LogDelegate(LogEntry_t[] logEntry);

        // singleton instance
        private static readonly SingletonLog m_log = new SingletonLog();
        /// <summary>
        /// Returned by Log_phhalHw_Exchange in place of formatted text when no ISO14443 layer call
        /// is open. It is public, so a caller of Log_Data can compare the result against it and
        /// drop the record.
        /// </summary>
        public const string NO_LOG = "NO LOG";

        /// <summary>
        /// Maps an exact function name from a trace record to the method that formats it. It is
        /// filled once by Start, which the private constructor calls.
        /// </summary>
        private static Dictionary<string, LogDelegate> loggers;

        /// <summary>
        /// Position in rndsName for the current authentication. The random generator advances it
        /// from 1 to 2 and an encrypt advances it from 2 to 3. A decrypt runs only at 0 or 3 and
        /// then wraps to 0, so it moves 0 to 1 and 3 to 0.
        /// </summary>
        private int rndIdx = 0;
        /// <summary>
        /// Gates Log_phhalHw_Exchange. It is set when an ISO14443 activation, select or similar
        /// record arrives and cleared when that function's status record arrives, so raw hardware
        /// exchanges are shown only inside those calls.
        /// </summary>
        private bool logHwEx = false;
        /// <summary>
        /// True from the first record of an authentication until its status record. The RND
        /// labelling in the crypto loggers runs only while it is set.
        /// </summary>
        private static bool rndAnnote = false;
        /// <summary>
        /// Taken from the bFirstAuth parameter of the current authentication. While set, a long
        /// decrypted reply at index 3 has its leading 4 bytes split off before RNDA' is printed.
        /// </summary>
        private static bool mfpFirstAuth = false;
        /// <summary>
        /// Hex of the random number most recently recorded at rndIdx 1. The encrypt loggers compare
        /// plaintexts against it to find RNDA.
        /// </summary>
        private static string rnda = "";
        /// <summary>
        /// Set when an encrypt plaintext equals rnda. The next different plaintext is then printed
        /// with rnda in front of it, as RNDA || RNDB'.
        /// </summary>
        private static bool hldRndA = false;
        /// <summary>
        /// Acts as a one-shot latch for ATQA. False lets the next idle-activation reply be
        /// captured, and true blocks capture. Inside this class only Log_phhalHw_Exchange sets it,
        /// and only to true.
        /// </summary>
        public bool printATQA = false;

        /// <summary>
        /// Labels indexed by rndIdx: 0 is the decrypted challenge from the card, 1 is the generated
        /// RNDA, 2 is the concatenation sent to the card, and 3 is the returned rotated RNDA.
        /// </summary>
        private string[] rndsName = new String[4]{"RNDB = ",
                                                  "RNDA = ",
                                                  "RNDA || RNDB' = ",
                                                  "RNDA' = "};
        /// <summary>
        /// Prefixes for the card exchange lines. The layer 3 and layer 4 loggers put sndStr in
        /// front of the whole line after the data has been added, so any receive text already
        /// gathered in the same record ends up after the send label.
        /// </summary>
        const string sndStr = "Send to card: ";
        const string rcvStr = "Recv from card: ";
        /// <summary>
        /// On a failed status, the exchange loggers replace all text gathered so far with this
        /// prefix followed by "Error: " and the status text. An error line therefore always starts
        /// with the receive label, even when the failure was on a send.
        /// </summary>
        const string rcvErrStr = "Recv from card: Error, ";
        /// <summary>
        /// Holds the last encrypted buffer. Set_Buff writes it and Get_Buff reads and clears it, so
        /// one read consumes it.
        /// </summary>
        private string buff = "";
        /// <summary>
        /// Collects transmit data from exchanges that are buffered. The collected data is shown in
        /// front of the next exchange that is sent, so a frame sent in several calls appears as one
        /// line.
        /// </summary>
        private string mfL3Buff = "";
        /// <summary>
        /// The first receive buffer seen during an activate-card transaction, as text. It stays
        /// fixed until printATQA is reset to false from outside this class.
        /// </summary>
        public string ATQA = "";


        /// <summary>
        /// Private so that the only instance is the static m_log.
        /// </summary>
        private SingletonLog()
        {
            // Runs while the static field m_log is being initialised, so the table exists before
            // Instance can return the object. loggers has no initializer of its own. If one were
            // added, it would run after this constructor, because m_log is declared first, and
            // would replace the filled table.
            Start();
        }

        /// <summary>
        /// Every caller gets the same object, so the instance fields rndIdx, buff and mfL3Buff are
        /// shared by all callers, just like the static fields.
        /// </summary>
        public static SingletonLog Instance
        {
            get
            {
                return m_log;
            }
        }

        /// <summary>
        /// Builds the table of exact function names. Names that are not in it go to the auth check
        /// or to Log_General inside Log_Data. Calling this a second time throws, because
        /// Dictionary.Add rejects a key that is already present.
        /// </summary>
        private void Start()
        {
            // The dictionary uses the default string comparer, which is ordinal and
            // case-sensitive, so a trace name must match a key exactly, including case. For
            // example, "PHHALHW_EXCHANGE" would not find the phhalHw_Exchange entry and would fall
            // through to the later checks in Log_Data.
            loggers = new Dictionary<string, LogDelegate>();

            // ISO14443P3a methods to log
            loggers.Add("phpalI14443p3a_ActivateCard", Log_Enable_Hw_Xchg);

            // crypto methods to log
            loggers.Add("phCryptoSym_LoadIv", Log_phCryptoSym_LoadIv);
            // All symmetric crypto and random-number records go to router methods. Each router
            // reads the transaction fields on CommObjects.Instance at the moment the record
            // arrives. It then picks the formatter for the MFP, DESFire, Identity, NTAG or
            // Ultralight C flow in progress.
            loggers.Add("phCryptoSym_Decrypt", Log_phCryptoSym_Decrypt);
            loggers.Add("phCryptoRng_Rnd", Log_phCryptoRng_Rnd);
            loggers.Add("phCryptoSym_Encrypt", Log_phCryptoSym_Encrypt);
            // Key loads and MAC calculations are not routed to separate formatters. Each of these
            // methods checks the transaction fields itself.
            loggers.Add("phCryptoSym_LoadKeyDirect", Log_CryptoSym_LoadKeyDirect);
            loggers.Add("phCryptoSym_CalculateMac", Log_CryptoSym_CalculateMac);

            //General for SL3
            loggers.Add("phpalMifare_ExchangeL3", Log_phpalMifare_ExchangeL3);
            // The layer 3, layer 4, hardware and secure module exchange loggers all read and write
            // the same mfL3Buff. A fragment buffered by one of them can therefore be printed in
            // front of a frame sent through another.
            loggers.Add("phpalMifare_ExchangeL4", Log_phpalMifare_ExchangeL4);
            //NTAG Methods/Functions
            loggers.Add("phhalHw_Exchange", Log_phhalHw_Exchange);
            // Every ISO14443 layer call listed here, including the layer 3 activation above, maps
            // to Log_Enable_Hw_Xchg. That method opens the gate for phhalHw_Exchange on the call's
            // records and closes it when the status record arrives.
            loggers.Add("phpalI14443p4a_ActivateCard", Log_Enable_Hw_Xchg);
            loggers.Add("phpalI14443p4a_Rats", Log_Enable_Hw_Xchg);
            loggers.Add("phpalI14443p4a_Pps", Log_Enable_Hw_Xchg);
            loggers.Add("phpalI14443p3a_RequestA", Log_Enable_Hw_Xchg);
            loggers.Add("phpalI14443p3a_Anticollision", Log_Enable_Hw_Xchg);
            loggers.Add("phpalI14443p3a_Select", Log_Enable_Hw_Xchg);
            loggers.Add("phpalI14443p3a_HaltA", Log_Enable_Hw_Xchg);
            loggers.Add("phpalI14443p3a_WakeUpA", Log_Enable_Hw_Xchg);
            // Deselect is registered with the same handler, so hardware exchanges made inside a
            // deselect are shown too.
            loggers.Add("phpalI14443p4_Deselect", Log_Enable_Hw_Xchg);

            //SAM methods

            loggers.Add("phbalReg_Exchange", Log_Sam_Bal_Xchg);

        }

        /// <summary>
        /// Returns the saved encrypted buffer and empties it. The encrypt loggers call it only to
        /// clear the stored value.
        /// </summary>
        private string Get_Buff()
        {
            string retVal = buff;
            buff = "";
            return retVal;
        }
        /// <summary>
        /// A plain overwrite. A value that was never read through Get_Buff is replaced by the next
        /// ciphertext without notice.
        /// </summary>
        private void Set_Buff(string txt)
        {
            buff = txt;
        }

        /// <summary>
        /// Returns the pending buffered transmit data and empties it, so the data is shown in front
        /// of exactly one later send.
        /// </summary>
        private string Get_mfL3Buff()
        {
            string retVal = mfL3Buff;
            mfL3Buff = "";
            return retVal;
        }
        /// <summary>
        /// A plain overwrite. Callers in buffering mode pass the old pending data already joined
        /// with the new fragment, so the buffer still grows across calls.
        /// </summary>
        private void Set_mfL3Buff(string txt)
        {
            mfL3Buff = txt;
        }

        /// <summary>
        /// Reads a two-byte option value as big-endian. For example, {0x40, 0x00} gives 16384. Any
        /// other length gives 0, which the exchange loggers treat as an immediate send.
        /// </summary>
        private int Get_Woption(byte[] pData)
        {
            // A null array throws NullReferenceException on Length. A one-byte or three-byte
            // option gives 0, so callers treat it the same as option 0.
            if (pData.Length == 2)
            {
                // The shift binds tighter than |, so the expression is (pData[0] << 8) | pData[1].
                // Both bytes are promoted to int before the shift, so the result stays between 0
                // and 65535.
                return pData[0] << 8 | pData[1];
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Inserts a space before every n-th character. For example, "A1B2C3" with n = 2 gives "A1
        /// B2 C3". An empty input returns an empty string. n must not be 0, because i % 0 throws.
        /// </summary>
        private string Split_Str(string input, int n)
        {
            StringBuilder newStr = new StringBuilder();

            for (int i = 0; i < input.Length; i++)
            {
                // The non-short-circuit & evaluates both sides every time. The i > 0 part keeps a
                // space out of the front. For n = 3, "ABCDEFG" gives "ABC DEF G".
                if (i > 0 & (i % n) == 0)
                {
                    newStr.Append(" ");
                }
                newStr.Append(input[i]);
            }
            return newStr.ToString();
        }

        /// <summary>
        /// log function that handles a log message and calls the appropriate logger
        /// </summary>
        /// <param name="logEntry">log message element array</param>
        /// <returns>log to be displayed</returns>
        public string Log_Data(LogEntry_t[] logEntry)
        {
            string retVal = "";

            // get function name (first log entry)
            string fn = logEntry[0].pString;
            // logEntry must hold at least one element, or logEntry[0] throws before the lookup. A
            // null function name makes ContainsKey throw ArgumentNullException, because dictionary
            // keys cannot be null.
            if (loggers.ContainsKey(fn))
            {
                // The table is consulted first, so an exact name wins over the pattern test below.
                // The formatter's text, including NO_LOG, is returned unchanged. Any exception the
                // formatter throws, such as one from a status entry shorter than two bytes, leaves
                // Log_Data without being caught.
                retVal = loggers[fn](logEntry);
            }
            else if (Regex.IsMatch(fn, "auth*", RegexOptions.IgnoreCase))
            {
                // The pattern is matched case-insensitively anywhere in the name, not only at its
                // start. Every record of a matching call comes here, so Log_Gen_Auth sees both the
                // opening record and the record that carries the status.
                retVal = Log_Gen_Auth(logEntry);
            }
            else
            {
                // Names with no match get the generic banner and parameter text. The blank line is
                // added only when the last entry is named status. A status entry elsewhere in the
                // record does not trigger it.
                retVal = Log_General(logEntry);
                //Add first blank line for certain logs of new or other formats
                if (logEntry[logEntry.Length - 1].pString == "status")
                    retVal += "\n";
            }

            return retVal;
        }

        /// <summary>
        /// Formats a record whose function has no dedicated logger. Names starting with "ph" or
        /// "Ph" get an ENTRY or LEAVE banner. Every other entry that has data is shown as "
        /// name=HEX".
        /// </summary>
        private string Log_General(LogEntry_t[] logEntry)
        {
            // logger to be called when an unrecognized function name arises
            string outTxt = "";
            // If any entry is named "status" or "wStatus", the record is treated as an end record.
            // Its banner then says LEAVE instead of ENTRY.
            bool isLogDetail = true;

            //Check if the log is clearIdentitySearchLog/clearIdentities/getIdentity
            //These logs are ended with only with the log of status entry and has no _ENTRY_ or _Leave_
            foreach (var st in logEntry)
            {
                // The comparison is case-sensitive, so an entry named "Status" does not mark the
                // record. The whole record is scanned before any text is built, so a status entry
                // placed after the function name still changes the banner chosen for that name.
                if (st.pString == "status" || st.pString == "wStatus")
                {
                    isLogDetail = false;
                }
            }

            //Header/Footer - regular entry always followed by _Entry_ call the log around it
            int logIdx = 0;
            // logIdx and logCount drift apart once a banner is written, because the banner path
            // continues without incrementing logIdx. For a three-entry record with a banner first,
            // logIdx is 0 at the second entry and 1 at the third, so the separator test below
            // skips the separator after the third entry.
            for (var logCount = 0; logCount < logEntry.Length; logCount++)
            {
                //Highlight start of a new function
                if (logEntry[logCount].bLogType == eLogType.LOG_ENTRY ||
                    ((CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL1_VCSUPPORTLASTISOL3) && (logEntry[logCount].bLogType == eLogType.LOG_INFO) && logEntry[logCount].pString.StartsWith("pInfo")))
                {
                    // A status entry with the entry type gives a " [STATUS = ...]" suffix.
                    // Get_Status needs at least 2 data bytes here.
                    if (logEntry[logCount].pString == "status")
                    {
                        // Only a status entry tagged LOG_ENTRY reaches this point. A status entry
                        // of any other type takes the data path below and prints as " status="
                        // followed by its hex.
                        string sts = Get_Status(logEntry[logCount]);
                        // When Status_t gives null text, nothing is added, but the entry still
                        // counts in logIdx like a printed one.
                        if (sts == null)
                        {
                            logIdx++;
                            continue;
                        }
                        outTxt += " [STATUS = " + sts + "]";
                        logIdx++;
                        continue;
                    }

                    // Header entries whose names are not library functions, such as parameters
                    // tagged as entry, get no banner and are skipped.
                    if (!logEntry[logCount].pString.StartsWith("ph") && !logEntry[logCount].pString.StartsWith("Ph") && !(logEntry[logCount].pString.StartsWith("pInfo") && (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL1_VCSUPPORTLASTISOL3)))
                    {
                        logIdx++;
                        continue;
                    }
                    string entryStr;
                    if (isLogDetail)
                    {
                        // ENTRY banners start on a fresh line. LEAVE banners get no newline here
                        // and continue the current line, unless the TI block below was added
                        // first.
                        entryStr = "--------ENTRY--------";
                        outTxt += "\n";
                    }
                    else
                    {
                        //TI RC WC displayed for each MFP SL3 write
                        if (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_WRITE ||
                            CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_READ ||
                            CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_INCR ||
                            CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_DECR ||
                            CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_INCTRANSFER ||
                            CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_DECTRANSFER ||
                            CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_RESTORE ||
                            CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_TRANSFER ||
                            CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_READ ||
                            CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_WRITE ||
                            CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_INCR ||
                            CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_DECR ||
                            CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_INCTRANSFER ||
                            CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_DECTRANSFER ||
                            CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_RESTORE ||
                            CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_TRANSFER)
                        {
                            // Transaction identifier and counters are added only for these readers
                            // and only when diversification input is not being logged. They come
                            // from the first software data params object for MFP or MFP EV1.
                            if (!CommObjects.Instance.log_MFP_DivInput &&
                                ((CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701) || (CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD622) || (CommObjects.Instance.cl_reader == CL_READER.Simulator)))
                            {
                                // add_TI_RdCntr_WrCntr returns text without a trailing newline, so
                                // one is added here to put the LEAVE banner on its own line. For
                                // other readers, or with diversification logging on, the counters
                                // are left out entirely.
                                outTxt += add_TI_RdCntr_WrCntr() + "\n";
                            }
                        }

                        // During VCSupportLastISOL3, the LEAVE banner itself carries the function
                        // name. It is used both for the pInfo entry and for ph-named entries in
                        // the same record.
                        if (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL1_VCSUPPORTLASTISOL3)
                        {
                            entryStr = "phalMfpEV1_VCSupportLastISOL3--------LEAVE--------";
                        }
                        else
                        {
                            entryStr = "--------LEAVE--------";
                        }
                    }

                    if (logEntry[logCount].pString.StartsWith("pInfo") && (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL1_VCSUPPORTLASTISOL3))
                    {
                        // For VCSupportLastISOL3 the banner comes first and the pInfo value
                        // follows it. For all other functions the function name is followed by the
                        // banner.
                        outTxt = outTxt + entryStr + logEntry[logCount].pString + "=" + Get_Hex_Str(logEntry[logCount].pData);

                    }
                    else
                    {
                        // For example, an entry named phalFoo with isLogDetail true appends a
                        // newline and then "phalFoo--------ENTRY--------" to the text.
                        outTxt = outTxt + logEntry[logCount].pString + entryStr;
                    }

                    // Banner entries skip the data and separator steps below and leave logIdx
                    // unchanged.
                    continue;
                }

                // append element string
                if ((logEntry[logCount].pData != null) && (logEntry[logCount].pData.Length != 0))
                {
                    // Entries whose data is null or empty print nothing, not even their name. The
                    // separator step below still runs for them, so two empty entries in a row can
                    // add four spaces.
                    outTxt = outTxt + " " + logEntry[logCount].pString;
                    outTxt = outTxt + "=" + Get_Hex_Str(logEntry[logCount].pData);
                }
                // A three-entry record gets no two-space separator after its middle entry, which
                // is index 1. After the text contains SentFrmHost or GivenToHost, separators are
                // no longer added for the rest of the record.
                if (!(logIdx == logEntry.Length - 2 && logEntry.Length == 3))
                {
                    // The markers are searched for in all the text built so far, which includes
                    // entry names printed above. Once one appears, every later entry in the record
                    // is joined only by the single space that starts each name=value pair.
                    if (!outTxt.Contains("SentFrmHost") && !outTxt.Contains("GivenToHost"))
                    {
                        outTxt += "  ";
                    }
                }
                logIdx++;
            }

            return outTxt;
        }
        /// <summary>
        /// Builds the status text from the first two data bytes, high byte first. For example,
        /// {0x00, 0x00} gives code 0. Data shorter than two bytes throws IndexOutOfRangeException.
        /// </summary>
        private string Get_Status(LogEntry_t logEntry)
        {
            string status;
            // For example, {0x12, 0x34} gives 0x1234, which is 4660. Bytes after the second are
            // ignored, and a null pData throws before indexing.
            int statusCode = (logEntry.pData[0] << 8 | logEntry.pData[1]);
            // Callers test the returned text for the substring SUCCESS, so the wording produced by
            // Status_t decides every error branch in this class.
            status = new Status_t(statusCode).ToString();
            return status;
        }

        /// <summary>
        /// Uppercase hex, two digits per byte, without separators. For example, {0x0A, 0xFF} gives
        /// "0AFF". Null or empty input gives "".
        /// </summary>
        private string Get_Hex_Str(byte[] byteArr)
        {
            string ret_str = "";
            // The null test must come before Length is read. strLen adds a second guard, so an
            // empty array also returns "".
            int strLen = (byteArr != null) ? byteArr.Length : 0;
            if ((byteArr != null) && (strLen != 0))
            {
                foreach (var buf in byteArr)
                {
                    // X2 pads each byte to two uppercase digits, so 0x05 gives "05" and the result
                    // is always twice as long as the input. The length checks in the encrypt
                    // loggers rely on this: 32 characters mean 16 bytes and 64 mean 32 bytes.
                    ret_str += String.Format("{0:X2}", buf);
                }
            }
            return ret_str;
        }

        /// <summary>
        /// Decimal values are joined without separators. For example, {1, 23} gives "123", which is
        /// ambiguous to read back. Unlike Get_Hex_Str, null input throws.
        /// </summary>
        private string Get_Dec_Str(byte[] byteArr)
        {
            string retVal = "";
            // Each byte gives one to three digits with no padding, so the output length does not
            // reveal the byte count. An empty array gives "".
            foreach (var buf in byteArr)
            {
                retVal += String.Format("{0}", buf);
            }
            return retVal;
        }

        /// <summary>
        /// Same as Log_Enable_Hw_Xchg except that it never turns hardware logging back off.
        /// </summary>
        private string Log_phpalI14443p3a_ActivateCard(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";
            logHwEx = true;
            // The generic formatter supplies all of the text. This method adds nothing of its own
            // to it.
            outTxt = Log_General(pLogEntries);
            return outTxt;
        }

        /// <summary>
        /// Only the first of each group of three IV loads is printed during SL3 authentication. The
        /// step flags on CommObjects rotate 1 to 2, 2 to 3, and 3 back to 1. If all three are
        /// false, nothing advances.
        /// </summary>
        private string Log_MFP_SL3_CryptoSym_LoadIv(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";
            // Entries are processed in record order. A record with two pIV entries would advance
            // the step cycle twice, and a record without pIV leaves the flags unchanged.
            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pIV")
                {
                    string pData_IV = Get_Hex_Str(t.pData);
                    // Worked cycle starting with step1 set: the first IV load prints and arms
                    // step2. The second load moves to step3, the third returns to step1 without
                    // printing, and the fourth prints again.
                    if (CommObjects.Instance.log_MFP_SL3_LoadIV_step1)
                    {
                        // Starts with a newline, so the IV goes on its own line below whatever the
                        // previous record left. The read variant below uses only two leading
                        // spaces.
                        outTxt += "\n  IV = " + pData_IV;
                        CommObjects.Instance.log_MFP_SL3_LoadIV_step1 = false;
                        CommObjects.Instance.log_MFP_SL3_LoadIV_step2 = true;

                    }
                    else if (CommObjects.Instance.log_MFP_SL3_LoadIV_step2)
                    {
                        CommObjects.Instance.log_MFP_SL3_LoadIV_step2 = false;
                        CommObjects.Instance.log_MFP_SL3_LoadIV_step3 = true;
                    }
                    else if (CommObjects.Instance.log_MFP_SL3_LoadIV_step3)
                    {
                        CommObjects.Instance.log_MFP_SL3_LoadIV_step3 = false;
                        CommObjects.Instance.log_MFP_SL3_LoadIV_step1 = true;
                    }
                }

                else if (t.pString == "status")
                {
                    // A failed status only adds an error note. The IV has already been handled by
                    // then.
                    string stat = Get_Status(t);
                    if (!stat.Contains("SUCCESS"))
                    {
                        // The error note follows any IV printed by the same record on the same
                        // line. It ends with a space and no newline.
                        outTxt += "Error in generating IV ";
                    }
                }
            }

            return outTxt;
        }

        /// <summary>
        /// Reads the transaction identifier and the read and write counters from the first MFP EV1
        /// data params for EV1 transactions, or from the first MFP data params otherwise. Both
        /// params objects are fetched up front, so both arrays must have an element 0.
        /// </summary>
        private unsafe string add_TI_RdCntr_WrCntr()
        {
            BraviNor.alMfp.Sw.DataParams_t m_mfSw = CommObjects.Instance.m_mfpSw[0].DataParams;
            BraviNor.alMfpEv1.Sw.DataParams_t m_mfSwev1 = CommObjects.Instance.m_mfpEv1Sw[0].DataParams;

            string outTxt = "";
            // The fixed sizes set the output: two bytes for each counter and four for the
            // identifier, whatever the transaction.
            byte[] numRead = new byte[2];
            byte[] numWrite = new byte[2];
            byte[] ti = new byte[4];

            if ((CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_READ) ||
                (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_WRITE) ||
                (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_INCR) ||
                (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_DECR) ||
                (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_INCTRANSFER) ||
                (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_DECTRANSFER) ||
                (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_RESTORE) ||
                (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_TRANSFER))
            {
                // Counters are stored low byte first before formatting. For example, wRCtr 0x0102
                // gives {0x02, 0x01}.
                numRead[0] = (byte)(m_mfSwev1.wRCtr & 0xFF);
                // wRCtr >> 8 keeps the high byte, and the byte cast drops any bits above the low
                // eight of that result.
                numRead[1] = (byte)(m_mfSwev1.wRCtr >> 8);
                numWrite[0] = (byte)(m_mfSwev1.wWCtr & 0xFF);
                numWrite[1] = (byte)(m_mfSwev1.wWCtr >> 8);
                // Only the first four bytes of bTi are copied. Any later bytes are ignored.
                ti[0] = m_mfSwev1.bTi[0];
                ti[1] = m_mfSwev1.bTi[1];
                ti[2] = m_mfSwev1.bTi[2];
                ti[3] = m_mfSwev1.bTi[3];

            }
            else
            {
                // The non-EV1 branch covers every transaction not listed above, including the
                // plain SL3 operations. It reads the MFP params in the same way.
                numRead[0] = (byte)(m_mfSw.wRCtr & 0xFF);
                numRead[1] = (byte)(m_mfSw.wRCtr >> 8);
                numWrite[0] = (byte)(m_mfSw.wWCtr & 0xFF);
                numWrite[1] = (byte)(m_mfSw.wWCtr >> 8);
                ti[0] = m_mfSw.bTi[0];
                ti[1] = m_mfSw.bTi[1];
                ti[2] = m_mfSw.bTi[2];
                ti[3] = m_mfSw.bTi[3];
            }



            // Each line starts with two spaces, and the second and third lines start with a
            // newline. The block has no trailing newline, so Log_General adds one after calling
            // this.
            outTxt += "  Transaction Identifier = " + HexStringConverter.ByteArrayToString2(ti, MaskType.ASCII);
            outTxt += "\n  Read Counter = " + HexStringConverter.ByteArrayToString2(numRead, MaskType.ASCII);
            outTxt += "\n  Write Counter = " + HexStringConverter.ByteArrayToString2(numWrite, MaskType.ASCII);
            return outTxt;
        }

        /// <summary>
        /// Chooses where to read the 4-byte transaction identifier based on which
        /// first-authentication transaction is active. The checks run in order, and the first match
        /// wins. If none matches, the array keeps its initial contents.
        /// </summary>
        private unsafe string add_TI_EV2()
        {
            string TI = "";
            // A new byte array is zero-filled. When no branch below matches, the identifier
            // printed is built from four zero bytes.
            byte[] txTiByteArr = new byte[4];
            // DESFire and Identity first authentications share this branch, and both read
            // m_mfdfSwev2[0]. An Identity authentication therefore reports the identifier held in
            // the DESFire EV2 params.
            if ((CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_FIRST) ||
                (CommObjects.Instance.Identity_current_transaction == Identity_CURRENT_TRANSACTION.AUTHEV2_FIRST))
            {
                BraviNor.alMfdfEv2.Sw.DataParams_t m_mfdfSw1 = CommObjects.Instance.m_mfdfSwev2[0].DataParams;
                txTiByteArr[0] = m_mfdfSw1.bTI[0];
                txTiByteArr[1] = m_mfdfSw1.bTI[1];
                txTiByteArr[2] = m_mfdfSw1.bTI[2];
                txTiByteArr[3] = m_mfdfSw1.bTI[3];
            }
            else if (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_FIRST_LIGHT ||
                CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHLRP_FIRST)
            {
                BraviNor.alMfdfLight.Sw.DataParams_t m_mfSwdfLight = CommObjects.Instance.m_mfSwdfLight[0].DataParams;
                txTiByteArr[0] = m_mfSwdfLight.bTI[0];
                txTiByteArr[1] = m_mfSwdfLight.bTI[1];
                txTiByteArr[2] = m_mfSwdfLight.bTI[2];
                txTiByteArr[3] = m_mfSwdfLight.bTI[3];
            }
            else if (CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_FIRST_424)
            {
                BraviNor.alMfNtag42XDna.Sw.DataParams_t m_mfSwntag424DNA = CommObjects.Instance.m_mfSwntag424DNA[0].DataParams;
                txTiByteArr[0] = m_mfSwntag424DNA.bTI[0];
                txTiByteArr[1] = m_mfSwntag424DNA.bTI[1];
                txTiByteArr[2] = m_mfSwntag424DNA.bTI[2];
                txTiByteArr[3] = m_mfSwntag424DNA.bTI[3];
            }
            else if (CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_FIRST_413)
            {
                BraviNor.alMifarePrimeNtag.Sw.DataParams_t m_mfSwntag413DNA = CommObjects.Instance.m_mfSwntag413DNA[0].DataParams;
                txTiByteArr[0] = m_mfSwntag413DNA.bTI[0];
                txTiByteArr[1] = m_mfSwntag413DNA.bTI[1];
                txTiByteArr[2] = m_mfSwntag413DNA.bTI[2];
                txTiByteArr[3] = m_mfSwntag413DNA.bTI[3];
            }

            // The result has two leading spaces and no newline. The key loggers put a newline in
            // front of it.
            TI += "  Transaction Identifier = " + HexStringConverter.ByteArrayToString2(txTiByteArr, MaskType.ASCII);

            return TI;
        }

        /// <summary>
        /// For an SL3 read with encrypted data, only every second IV load is printed, alternating
        /// step1 and step2. When log_mfp_sl3_encryptedData is 0, IVs are not shown and the flags do
        /// not move.
        /// </summary>
        private string Log_MFP_SL3_Read_CryptoSym_LoadIv(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";
            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pIV")
                {
                    string pData_IV = Get_Hex_Str(t.pData);
                    // With log_mfp_sl3_encryptedData at 0, no IV is printed and the flags stay
                    // where they are. The alternation then picks up from the same step once
                    // encrypted data is turned on.
                    if (CommObjects.Instance.log_mfp_sl3_encryptedData != 0)
                    {
                        if (CommObjects.Instance.log_MFP_SL3_Read_CryptoSym_LoadIv_step1)
                        {
                            // With encrypted data on and step1 set at the start, IV loads 1, 3 and
                            // 5 are printed and loads 2 and 4 are silent.
                            outTxt += "  IV = " + pData_IV;
                            CommObjects.Instance.log_MFP_SL3_Read_CryptoSym_LoadIv_step1 = false;
                            CommObjects.Instance.log_MFP_SL3_Read_CryptoSym_LoadIv_step2 = true;
                        }
                        else if (CommObjects.Instance.log_MFP_SL3_Read_CryptoSym_LoadIv_step2)
                        {
                            CommObjects.Instance.log_MFP_SL3_Read_CryptoSym_LoadIv_step1 = true;
                            CommObjects.Instance.log_MFP_SL3_Read_CryptoSym_LoadIv_step2 = false;
                        }
                    }
                }

                else if (t.pString == "status")
                {
                    string stat = Get_Status(t);
                    if (!stat.Contains("SUCCESS"))
                    {
                        outTxt += "Error in generating IV ";
                    }
                }
            }

            return outTxt;
        }

        /// <summary>
        /// Prints no IV. It only keeps the write IV step flags in sync: a cycle of 2 without
        /// encrypted data and a cycle of 3 with encrypted data. The two cycles share step1 and
        /// step2, so switching modes partway through continues from the current flags.
        /// </summary>
        private string Log_MFP_SL3_Write_CryptoSym_LoadIv(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";
            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pIV")
                {
                    string pData = Get_Hex_Str(t.pData);

                    // Without encrypted data, the cycle is step1, step2, step1. If the cycle
                    // stands at step3 when encryptedData is 0, neither step1 nor step2 is set, so
                    // nothing moves until encryptedData is nonzero again.
                    if (CommObjects.Instance.log_mfp_sl3_encryptedData == 0)
                    {
                        if (CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step1)
                        {
                            CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step1 = false;
                            CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step2 = true;
                        }
                        else if (CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step2)
                        {
                            CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step1 = true;
                            CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step2 = false;
                        }
                    }
                    else
                    {
                        // Starting at step1, three loads with encrypted data move to step2, then
                        // step3, then back to step1. Each branch sets all three flags, so flags
                        // left over from the two-step cycle are overwritten.
                        if (CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step1)
                        {
                            CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step1 = false;
                            CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step2 = true;
                            CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step3 = false;
                        }
                        else if (CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step2)
                        {
                            CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step1 = false;
                            CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step2 = false;
                            CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step3 = true;
                        }
                        else if (CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step3)
                        {
                            CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step1 = true;
                            CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step2 = false;
                            CommObjects.Instance.log_MFP_SL3_Write_CryptoSym_LoadIv_step3 = false;
                        }
                    }

                }

                else if (t.pString == "status")
                {
                    string stat = Get_Status(t);
                    if (!stat.Contains("SUCCESS"))
                    {
                        outTxt += "Error in generating IV ";
                    }
                }
            }

            return outTxt;
        }

        /// <summary>
        /// Routes by transaction. MFP SL3 authentication, MFP SL3 read, and MFP SL3 write-type
        /// operations come first. Then DESFire, Identity, Light and NTAG authentications are
        /// checked, but only when the MFP transaction is not an SL1 or SL2 authentication. During
        /// SL1 or SL2 authentication nothing is logged for an IV load.
        /// </summary>
        private string Log_phCryptoSym_LoadIv(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            // SL3 authentication with diversification logging on skips this branch. It is not an
            // SL1 or SL2 transaction either, so it drops to the DESFire, NTAG and fallback checks
            // further down.
            if (((CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_FIRST_AUTH) ||
                (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_FOLLOWING_AUTH)) &&
                !CommObjects.Instance.log_MFP_DivInput)
            {
                outTxt = Log_MFP_SL3_CryptoSym_LoadIv(pLogEntries);
            }
            else if ((CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_READ)
                || (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_READ))
            {
                // Reads are routed without looking at the diversification flag, unlike
                // authentication.
                outTxt = Log_MFP_SL3_Read_CryptoSym_LoadIv(pLogEntries);
            }
            else if ((CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_WRITE)
                || (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_INCR)
                || (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_DECR)
                || (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_RESTORE)
                || (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_TRANSFER)
                || (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_INCTRANSFER)
                || (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_DECTRANSFER)
                || (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_WRITE)
                || (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_INCR)
                || (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_DECR)
                || (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_RESTORE)
                || (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_TRANSFER)
                || (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_INCTRANSFER)
                || (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_DECTRANSFER))
            {
                // Plain SL3 and MFP EV1 SL3 write-type operations share one set of write flags, so
                // mixing them continues the same cycle.
                outTxt = Log_MFP_SL3_Write_CryptoSym_LoadIv(pLogEntries);
            }


            else if (((CommObjects.Instance.mfp_current_transaction != MFP_CURRENT_TRANSACTION.SL1_FIRST_AUTH) &&
                (CommObjects.Instance.mfp_current_transaction != MFP_CURRENT_TRANSACTION.SL1_FOLLOWING_AUTH)
                && (CommObjects.Instance.mfp_current_transaction != MFP_CURRENT_TRANSACTION.SL2_FIRST_AUTH)
                && (CommObjects.Instance.mfp_current_transaction != MFP_CURRENT_TRANSACTION.SL2_FOLLOWING_AUTH)))
            {
                // Reached by any MFP transaction not already matched, other than SL1 and SL2
                // authentication. The DESFire, EV2, Light and NTAG formatters only report errors,
                // so only the fallback below can print an IV.
                if (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTH)
                {
                    outTxt = Log_DES_Auth_CryptoSym_LoadIv(pLogEntries);
                }
                else if ((CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_FIRST) ||
                        (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_NONFIRST) ||
                        (CommObjects.Instance.Identity_current_transaction == Identity_CURRENT_TRANSACTION.AUTHEV2_FIRST) ||
                        (CommObjects.Instance.Identity_current_transaction == Identity_CURRENT_TRANSACTION.AUTHEV2_NONFIRST))
                {
                    outTxt = Log_DESEV2_Auth_CryptoSym_LoadIv(pLogEntries);
                }
                else if (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_FIRST_LIGHT ||
                    CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_NONFIRST_LIGHT ||
                    CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHLRP_FIRST ||
                    CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHLRP_NONFIRST)
                {
                    outTxt = Log_DESLight_Auth_CryptoSym_LoadIv(pLogEntries);
                }
                else if (CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_FIRST_413 ||
                    CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_NONFIRST_413 ||
                    CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_FIRST_424 ||
                    CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_NONFIRST_424)
                {
                    outTxt = Log_NTAG413DNA_Auth_CryptoSym_LoadIv(pLogEntries);
                }
                else
                {
                    // Fallback: prints the IV only while the SL3 LoadIV step1 flag is set, without
                    // advancing it.
                    foreach (LogEntry_t t in pLogEntries)
                    {
                        if (t.pString == "pIV")
                        {
                            string pData_IV = Get_Hex_Str(t.pData);
                            // The step1 flag is only read here. While it stays set, every fallback
                            // IV load is printed, and while it is clear, none is.
                            if (CommObjects.Instance.log_MFP_SL3_LoadIV_step1)
                                outTxt += "  IV = " + pData_IV;
                        }

                        if (t.pString == "status")
                        {
                            string stat = Get_Status(t);
                            if (!stat.Contains("SUCCESS"))
                            {
                                outTxt += "Error in generating IV ";
                            }
                        }
                    }

                }
            }
            return outTxt;
        }
        /// <summary>
        /// Alternates labels between the two replies from the card. Step1 labels the encrypted
        /// RNDB, step2 prints its plaintext, step3 labels the encrypted RNDA', and step4 prints
        /// that plaintext before returning to step1.
        /// </summary>
        private string Log_MFP_SL2_CryptoSym_Decrypt(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            // The ciphertext branch arms step2 or step4, and the plaintext branch consumes that
            // flag. A plaintext is therefore labelled only if its ciphertext step ran first,
            // either in this record or in an earlier one.
            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pEncryptedBuffer")
                {
                    string enc = Get_Hex_Str(t.pData);
                    // Only step1 and step3 react to a ciphertext. In step2 or step4 the ciphertext
                    // is not printed and the flags do not move.
                    if (CommObjects.Instance.log_MFP_SL2_CryptoSym_Decrypt_step1)
                    {
                        outTxt += "  PICC-to->PCD E(Kx, RNDB): " + enc;
                        CommObjects.Instance.log_MFP_SL2_CryptoSym_Decrypt_step1 = false;
                        CommObjects.Instance.log_MFP_SL2_CryptoSym_Decrypt_step2 = true;
                    }
                    else if (CommObjects.Instance.log_MFP_SL2_CryptoSym_Decrypt_step3)
                    {
                        // The label for the second reply starts on a new line.
                        outTxt += "\n  PICC-to->PCD E(Kx, RndA'): " + enc;
                        CommObjects.Instance.log_MFP_SL2_CryptoSym_Decrypt_step3 = false;
                        CommObjects.Instance.log_MFP_SL2_CryptoSym_Decrypt_step4 = true;
                    }
                }

                if (t.pString == "pPlainBuffer")
                {
                    string plain = Get_Hex_Str(t.pData);
                    // Outside an authentication, or at index 1 or 2, the plaintext is ignored and
                    // rndIdx stays where it is.
                    if (rndAnnote && ((rndIdx == 0) || (rndIdx == 3)))
                    {
                        // For a first authentication, a reply of at least 64 hex characters (32
                        // bytes) at index 3 has hex characters 8 to 39 kept. That is 16 bytes
                        // after a leading 4-byte field. A shorter reply is printed whole.
                        if (mfpFirstAuth && (rndIdx == 3) && plain.Length >= 64)
                        {
                            string pcdCapsStr = plain.Substring(0, 8);
                            // The 64-character test ensures Substring(8, 32) has enough
                            // characters. For a reply of exactly 64 characters, characters 8 to 39
                            // are kept, and the first 8 and the last 24 are dropped.
                            plain = plain.Substring(8, 32);
                        }

                        // rndsName gives "RNDB = " at index 0 and "RNDA' = " at index 3. If
                        // neither step2 nor step4 is set, nothing is printed, but rndIdx still
                        // moves below.
                        if (CommObjects.Instance.log_MFP_SL2_CryptoSym_Decrypt_step2)
                        {
                            outTxt += "  Plain " + rndsName[rndIdx] + plain;
                            CommObjects.Instance.log_MFP_SL2_CryptoSym_Decrypt_step2 = false;
                            CommObjects.Instance.log_MFP_SL2_CryptoSym_Decrypt_step3 = true;

                        }
                        else if (CommObjects.Instance.log_MFP_SL2_CryptoSym_Decrypt_step4)
                        {
                            outTxt += "  Plain " + rndsName[rndIdx] + plain;
                            CommObjects.Instance.log_MFP_SL2_CryptoSym_Decrypt_step4 = false;
                            CommObjects.Instance.log_MFP_SL2_CryptoSym_Decrypt_step1 = true;
                        }
                        // rndIdx 0 becomes 1, ready for the random generator. rndIdx 3 becomes 4
                        // and wraps to 0, ending the cycle.
                        rndIdx++;
                        if (rndIdx >= 3)
                        {
                            rndIdx = 0;
                        }
                    }
                }

                else if (t.pString == "status")
                {
                    // The error text is appended directly after any label in the same record, with
                    // no space or newline between them.
                    string pStatus = Get_Status(t);
                    if (!pStatus.Contains("SUCCESS"))
                    {
                        outTxt += "Error in phCryptoSym_Decrypt " + pStatus;
                    }
                }


            }

            return outTxt;
        }

        /// <summary>
        /// The SL3 version of the decrypt labelling. On the second reply, the leading 4 bytes split
        /// off for a first authentication are printed as TI before RNDA'.
        /// </summary>
        private string Log_MFP_SL3_CryptoSym_Decrypt(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pEncryptedBuffer")
                {
                    string enc = Get_Hex_Str(t.pData);
                    // The SL3 cycle uses its own step flags, separate from SL2, but shares rndIdx
                    // with every other crypto logger.
                    if (CommObjects.Instance.log_MFP_SL3_CryptoSym_Decrypt_step1)
                    {
                        outTxt += "  PICC-to->PCD E(Kx, RNDB): " + enc;
                        CommObjects.Instance.log_MFP_SL3_CryptoSym_Decrypt_step1 = false;
                        CommObjects.Instance.log_MFP_SL3_CryptoSym_Decrypt_step2 = true;
                    }
                    else if (CommObjects.Instance.log_MFP_SL3_CryptoSym_Decrypt_step3)
                    {
                        if (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_FIRST_AUTH)
                        {
                            // The text for the encrypted reply depends on whether this is the
                            // first or a following SL3 authentication. Any other transaction gets
                            // a plain label.
                            outTxt += "\n  PICC-to->PCD E(Kx, TI||RndA'||PICCcap2||PCDcap2): " + enc;
                        }
                        else if (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_FOLLOWING_AUTH)
                        {
                            outTxt += "\n  PICC-to->PCD E(Kx, RndA'): " + enc;
                        }
                        else
                        {
                            outTxt += "\n  PICC-to->PCD : " + enc;
                        }
                        CommObjects.Instance.log_MFP_SL3_CryptoSym_Decrypt_step3 = false;
                        CommObjects.Instance.log_MFP_SL3_CryptoSym_Decrypt_step4 = true;
                    }
                }

                if (t.pString == "pPlainBuffer")
                {
                    string plain = Get_Hex_Str(t.pData);
                    // frmYou stays empty unless a long first-authentication reply is split below,
                    // so only that case prints a TI line.
                    string frmYou = "";

                    if (rndAnnote && ((rndIdx == 0) || (rndIdx == 3)))
                    {
                        if (mfpFirstAuth && (rndIdx == 3) && plain.Length >= 64)
                        {
                            // For a 64-character reply, characters 0 to 7 become the TI text and
                            // characters 8 to 39 the RNDA' text. Nothing from character 40 on is
                            // printed.
                            frmYou = plain.Substring(0, 8);
                            plain = plain.Substring(8, 32);
                        }

                        if (CommObjects.Instance.log_MFP_SL3_CryptoSym_Decrypt_step2)
                        {
                            outTxt += "  Plain " + rndsName[rndIdx] + plain;
                            CommObjects.Instance.log_MFP_SL3_CryptoSym_Decrypt_step2 = false;
                            CommObjects.Instance.log_MFP_SL3_CryptoSym_Decrypt_step3 = true;
                        }
                        else if (CommObjects.Instance.log_MFP_SL3_CryptoSym_Decrypt_step4)
                        {

                            // The TI line is printed only in step4. A split reply that arrives
                            // while step2 is set shows RNDA' without its TI.
                            if (frmYou.Length > 0)
                            {
                                // Ends with a newline, so the RNDA' label starts on the next line.
                                outTxt += "  Plain TI = " + frmYou + "\n";
                            }
                            outTxt += "  Plain " + rndsName[rndIdx] + plain;
                            CommObjects.Instance.log_MFP_SL3_CryptoSym_Decrypt_step4 = false;
                            CommObjects.Instance.log_MFP_SL3_CryptoSym_Decrypt_step1 = true;
                        }
                        rndIdx++;
                        if (rndIdx >= 3)
                        {
                            rndIdx = 0;
                        }
                    }
                }
                else if (t.pString == "status")
                {
                    string pStatus = Get_Status(t);
                    if (!pStatus.Contains("SUCCESS"))
                    {
                        outTxt += "Error in phCryptoSym_Decrypt " + pStatus;
                    }
                }
            }

            return outTxt;
        }

        /// <summary>
        /// SL3 read: both the ciphertext and the plaintext are printed as they are, with no step
        /// tracking.
        /// </summary>
        private string Log_MFP_SL3_Read(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";
            foreach (LogEntry_t t in pLogEntries)
            {
                // Each value is printed with two leading spaces and no newline, so a record
                // holding both buffers yields them side by side in record order.
                if (t.pString == "pEncryptedBuffer")
                {
                    string enc = Get_Hex_Str(t.pData);
                    outTxt += "  Encrypted stream(in): " + enc;
                }

                else if (t.pString == "pPlainBuffer")
                {
                    string plain = Get_Hex_Str(t.pData);
                    outTxt += "  Decrypted stream(out): " + plain;
                }

                else if (t.pString == "status")
                {
                    string pStatus = Get_Status(t);
                    if (!pStatus.Contains("SUCCESS"))
                    {
                        outTxt += "Error in phCryptoSym_Decrypt " + pStatus;
                    }
                }
            }

            return outTxt;
        }


        /// <summary>
        /// Routes a decrypt record. The order matters. MFP transactions are checked first and only
        /// when diversification input is not being logged. Then DESFire and Identity are checked,
        /// then Light and LRP (which also covers SETCONFIG), then NTAG, then Ultralight C. If more
        /// than one transaction field is set at the same time, the earliest match wins.
        /// </summary>
        private string Log_phCryptoSym_Decrypt(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            // All three MFP branches require log_MFP_DivInput to be off. With it on, an MFP record
            // falls through to the DESFire and later checks, and reaches the fallback if none of
            // them matches.
            if (((CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_FIRST_AUTH) ||
                (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_FOLLOWING_AUTH)) &&
                !CommObjects.Instance.log_MFP_DivInput)
            {
                outTxt = Log_MFP_SL3_CryptoSym_Decrypt(pLogEntries);
            }
            else if (((CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL2_FIRST_AUTH) ||
                (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL2_FOLLOWING_AUTH) ||
                (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL1_FIRST_AUTH) ||
                (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL1_FOLLOWING_AUTH)) &&
                !CommObjects.Instance.log_MFP_DivInput)
            {
                outTxt = Log_MFP_SL2_CryptoSym_Decrypt(pLogEntries);
            }
            else if (((CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_READ)
                || (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.MFPEV1_SL3_READ)) &&
                !CommObjects.Instance.log_MFP_DivInput)
            {
                outTxt = Log_MFP_SL3_Read(pLogEntries);
            }

            else if (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTH)
            {
                // Every authentication formatter below shares rndIdx, rnda and rndAnnote with the
                // MFP ones, so the labels assume only one authentication is in progress at a time.
                outTxt = Log_DES_AUTH_CryptoSym_Decrypt(pLogEntries);
            }
            else if ((CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_FIRST) ||
                (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_NONFIRST) ||
                (CommObjects.Instance.Identity_current_transaction == Identity_CURRENT_TRANSACTION.AUTHEV2_FIRST) ||
                (CommObjects.Instance.Identity_current_transaction == Identity_CURRENT_TRANSACTION.AUTHEV2_NONFIRST))
            {
                // Identity EV2 authentications use the EV2 formatter, and therefore the DES_AUTH
                // decrypt flags.
                outTxt = Log_DESEV2_AUTH_CryptoSym_Decrypt(pLogEntries);
            }
            else if (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_FIRST_LIGHT ||
                CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_NONFIRST_LIGHT ||
                CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHLRP_FIRST ||
                CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHLRP_NONFIRST ||
                CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.SETCONFIG)
            {
                // SETCONFIG shares the Light formatter. When rndAnnote is off, only the ciphertext
                // labels are printed, because the plaintext branch there is gated by it.
                outTxt = Log_DESLight_AUTH_CryptoSym_Decrypt(pLogEntries);
            }
            else if (CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_FIRST_413 ||
                CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_NONFIRST_413 ||
                CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_FIRST_424 ||
                CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_NONFIRST_424)
            {
                outTxt = Log_NTAG413DNA_AUTH_CryptoSym_Decrypt(pLogEntries);
            }
            else if (CommObjects.Instance.ulc_current_transaction == ULC_CURRENT_TRANSACTION.AUTH)
            {
                outTxt = Log_ULC_AUTH_CryptoSym_Decrypt(pLogEntries);
            }

            else
            {
                // Fallback for any other transaction. Both streams are printed in full, and the
                // plaintext is also labelled during an authentication at index 0 or 3.
                foreach (LogEntry_t t in pLogEntries)
                {
                    if (t.pString == "pEncryptedBuffer")
                    {
                        string enc = Get_Hex_Str(t.pData);
                        outTxt += "Encrypted stream(in): " + enc;
                    }

                    else if (t.pString == "pPlainBuffer")
                    {
                        string plain = Get_Hex_Str(t.pData);
                        outTxt += "Decrypted stream(out): " + plain;
                        if (rndAnnote && ((rndIdx == 0) || (rndIdx == 3)))
                        {
                            // In the fallback, a first-authentication reply at index 3 adds a bare
                            // label line before the labelled value.
                            if (mfpFirstAuth && (rndIdx == 3))
                            {
                                // A long reply keeps characters 8 to 39, and a shorter one keeps
                                // its full length. The leading characters are dropped without a TI
                                // line.
                                if (plain.Length >= 64)
                                {
                                    plain = plain.Substring(8, 32);
                                }
                                // Writes the label alone on one line. The next line repeats it
                                // with the value, so at index 3 of a first authentication RNDA'
                                // appears twice.
                                outTxt += "\n" + rndsName[rndIdx];
                            }
                            outTxt += "\n" + rndsName[rndIdx] + plain;

                            // The same wrap as in the dedicated loggers: index 0 moves to 1, and
                            // index 3 moves to 0.
                            rndIdx++;
                            if (rndIdx >= 3)
                            {
                                rndIdx = 0;
                            }
                        }
                    }

                    else if (t.pString == "status")
                    {
                        string pStatus = Get_Status(t);
                        if (!pStatus.Contains("SUCCESS"))
                        {
                            outTxt += "Error in phCryptoSym_Decrypt " + pStatus;
                        }
                    }
                }
            }

            return outTxt;
        }



        /// <summary>
        /// During SL3 authentication, records the generated challenge as RNDA and moves rndIdx from
        /// 1 to 2, so the next encrypt can recognise it. An entry named wNoOfRndBytes is ignored.
        /// </summary>
        private string Log_MFP_SL3_phCryptoRng_Rnd(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            foreach (LogEntry_t t in pLogEntries)
            {
                // wNoOfRndBytes is filtered out before any other test, so its value never appears
                // in the text.
                if (t.pString != "wNoOfRndBytes")
                {
                    if (t.pString == "pRnd")
                    {
                        string rf = Get_Hex_Str(t.pData);
                        // rndIdx reaches 1 only through a decrypt at index 0. The random number is
                        // therefore recorded only after the card's challenge has been labelled in
                        // the same authentication.
                        if (rndAnnote && rndIdx == 1)
                        {
                            // rnda keeps this value until an encrypt logger clears it after
                            // joining it with the next plaintext.
                            rnda = rf;
                            outTxt += "  " + rndsName[rndIdx] + rf;
                            // Moves to 2, so a second random record in the same authentication is
                            // ignored.
                            rndIdx++;
                        }
                    }

                    else if (t.pString == "status")
                    {
                        string pStatus = Get_Status(t);
                        if (!pStatus.Contains("SUCCESS"))
                        {
                            // The error is reported even outside an authentication, where the
                            // random value itself is not printed.
                            outTxt += "Error in rand gen " + pStatus;
                        }
                    }
                }
            }

            return outTxt;
        }

        /// <summary>
        /// Routes random-number records. SL3 authentication without diversification logging uses
        /// the SL3 formatter. Every other transaction runs the same logic inline, which differs
        /// only in the "Plain " prefix on the label.
        /// </summary>
        private string Log_phCryptoRng_Rnd(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            if (((CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_FIRST_AUTH) ||
                (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_FOLLOWING_AUTH)) &&
                !CommObjects.Instance.log_MFP_DivInput)
            {
                outTxt = Log_MFP_SL3_phCryptoRng_Rnd(pLogEntries);
            }


            else
            {
                foreach (LogEntry_t t in pLogEntries)
                {
                    if (t.pString != "wNoOfRndBytes")
                    {
                        if (t.pString == "pRnd")
                        {
                            string rf = Get_Hex_Str(t.pData);
                            // Outside an authentication, or when rndIdx is not 1, random data is
                            // not printed at all.
                            if (rndAnnote && rndIdx == 1)
                            {
                                rnda = rf;
                                outTxt += "  Plain " + rndsName[rndIdx] + rf;
                                rndIdx++;
                            }
                        }

                        else if (t.pString == "status")
                        {
                            string pStatus = Get_Status(t);
                            if (!pStatus.Contains("SUCCESS"))
                            {
                                outTxt += "Error in rand gen " + pStatus;
                            }
                        }
                    }
                }

            }

            return outTxt;
        }

        /// <summary>
        /// SL1 following authentication (layer 4 flag 0). Two independent 4-step cycles run here:
        /// one for plaintext inputs and one for ciphertext outputs. Only plaintext step 3 (the
        /// session key) and ciphertext steps 1 to 3 produce text.
        /// </summary>
        private string Log_MFP_SL1_phCryptoSym_Encrypt(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pPlainBuffer")
                {
                    string pb = Get_Hex_Str(t.pData);
                    // At index 2, a plaintext equal to RNDA is held back, and the next different
                    // plaintext is shown as RNDA followed by that value. Only the different
                    // plaintext moves rndIdx on, to 3.
                    if ((rndIdx == 2) && rndAnnote)
                    {
                        // Worked example at index 2 with rnda "AA": plaintext "AA" sets hldRndA
                        // and adds nothing. The next plaintext, "BB", becomes "AABB", rnda is
                        // cleared and rndIdx becomes 3.
                        if (rnda == pb)
                        {
                            hldRndA = true;
                        }
                        else
                        {
                            if (hldRndA)
                            {
                                hldRndA = false;
                                pb = rnda + pb;
                                rnda = "";

                            }
                            rndIdx++;
                            // This path is entered only at index 2, so rndIdx becomes 3 and the
                            // wrap to 0 never fires here.
                            if (rndIdx > 3)
                            {
                                rndIdx = 0;
                            }
                        }
                    }

                    // The returned value is discarded. The call only clears the ciphertext saved
                    // by the previous encrypt.
                    Get_Buff();

                    // Plaintext cycle: the first two encrypts are silent, the third prints the
                    // session key, and the fourth is silent and returns to step1.
                    if (CommObjects.Instance.log_MFP_SL1_SessionKey_step1)
                    {
                        CommObjects.Instance.log_MFP_SL1_SessionKey_step1 = false;
                        CommObjects.Instance.log_MFP_SL1_SessionKey_step2 = true;
                    }
                    else if (CommObjects.Instance.log_MFP_SL1_SessionKey_step2)
                    {
                        CommObjects.Instance.log_MFP_SL1_SessionKey_step2 = false;
                        CommObjects.Instance.log_MFP_SL1_SessionKey_step3 = true;
                    }
                    else if (CommObjects.Instance.log_MFP_SL1_SessionKey_step3)
                    {
                        // pb may already have rnda in front of it, if the held RNDA was released
                        // by this same entry.
                        outTxt += "  Plain SessionKey = " + pb;
                        CommObjects.Instance.log_MFP_SL1_SessionKey_step3 = false;
                        CommObjects.Instance.log_MFP_SL1_SessionKey_step4 = true;
                    }
                    else if (CommObjects.Instance.log_MFP_SL1_SessionKey_step4)
                    {
                        CommObjects.Instance.log_MFP_SL1_SessionKey_step4 = false;
                        CommObjects.Instance.log_MFP_SL1_SessionKey_step1 = true;
                    }


                }
                else if (t.pString == "pEncryptedBuffer")
                {
                    string eb = Get_Hex_Str(t.pData);
                    // Saved before the label is chosen, so the next plaintext entry clears it
                    // whatever step this ciphertext lands in.
                    Set_Buff(eb);
                    // Ciphertext cycle: the first prints RndA, the second RndB', the third the
                    // session key ciphertext, and the fourth is silent. The plaintext and
                    // ciphertext cycles advance independently of each other.
                    if (CommObjects.Instance.log_MFP_SL1_CryptoSym_step1)
                    {
                        outTxt += "  Encrypted RndA = " + eb;
                        CommObjects.Instance.log_MFP_SL1_CryptoSym_step1 = false;
                        CommObjects.Instance.log_MFP_SL1_CryptoSym_step2 = true;
                    }
                    else if (CommObjects.Instance.log_MFP_SL1_CryptoSym_step2)
                    {
                        outTxt += "  Encrypted RndB' =  " + eb + "\n";
                        CommObjects.Instance.log_MFP_SL1_CryptoSym_step2 = false;
                        CommObjects.Instance.log_MFP_SL1_CryptoSym_step3 = true;
                    }
                    else if (CommObjects.Instance.log_MFP_SL1_CryptoSym_step3)
                    {
                        outTxt += "  Encrypted SessionKeyEnc = " + eb + "\n";
                        CommObjects.Instance.log_MFP_SL1_CryptoSym_step3 = false;
                        CommObjects.Instance.log_MFP_SL1_CryptoSym_step4 = true;
                    }
                    else if (CommObjects.Instance.log_MFP_SL1_CryptoSym_step4)
                    {
                        CommObjects.Instance.log_MFP_SL1_CryptoSym_step4 = false;
                        CommObjects.Instance.log_MFP_SL1_CryptoSym_step1 = true;
                    }
                }

                else if (t.pString == "status")
                {
                    string pStatus = Get_Status(t);
                    if (!pStatus.Contains("SUCCESS"))
                    {
                        outTxt += "Error in phCryptoSym_Encrypt " + pStatus;
                    }
                }
            }
            return outTxt;
        }


        /// <summary>
        /// The SL2 version. When log_MFP_Layer4 is 1, both cycles go through a fourth silent step
        /// before returning to step1. Otherwise they skip it and return to step1 directly after
        /// step3.
        /// </summary>
        private string Log_MFP_SL2_phCryptoSym_Encrypt(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pPlainBuffer")
                {
                    string pb = Get_Hex_Str(t.pData);
                    // The RNDA hold and release work as in the SL1 logger, with the same shared
                    // rnda and hldRndA.
                    if ((rndIdx == 2) && rndAnnote)
                    {
                        if (rnda == pb)
                        {
                            hldRndA = true;
                        }
                        else
                        {
                            if (hldRndA)
                            {
                                hldRndA = false;
                                pb = rnda + pb;
                                rnda = "";

                            }
                            rndIdx++;
                            if (rndIdx > 3)
                            {
                                rndIdx = 0;
                            }
                        }
                    }

                    Get_Buff();
                    if (CommObjects.Instance.log_MFP_SL2_SessionKey_step1)
                    {
                        CommObjects.Instance.log_MFP_SL2_SessionKey_step1 = false;
                        CommObjects.Instance.log_MFP_SL2_SessionKey_step2 = true;
                    }
                    else if (CommObjects.Instance.log_MFP_SL2_SessionKey_step2)
                    {
                        CommObjects.Instance.log_MFP_SL2_SessionKey_step2 = false;
                        CommObjects.Instance.log_MFP_SL2_SessionKey_step3 = true;
                    }
                    else if (CommObjects.Instance.log_MFP_SL2_SessionKey_step3)
                    {
                        outTxt += "  Plain SessionKey = " + pb;
                        CommObjects.Instance.log_MFP_SL2_SessionKey_step3 = false;
                        // With log_MFP_Layer4 at 1, the cycle is step1, 2, 3, 4, 1. With any other
                        // value, it is step1, 2, 3, 1.
                        if (CommObjects.Instance.log_MFP_Layer4 == 1)
                        {
                            CommObjects.Instance.log_MFP_SL2_SessionKey_step4 = true;
                            CommObjects.Instance.log_MFP_SL2_SessionKey_step1 = false;
                        }
                        else
                        {
                            CommObjects.Instance.log_MFP_SL2_SessionKey_step4 = false;
                            CommObjects.Instance.log_MFP_SL2_SessionKey_step1 = true;
                        }
                    }
                    else if (CommObjects.Instance.log_MFP_SL2_SessionKey_step4)
                    {
                        CommObjects.Instance.log_MFP_SL2_SessionKey_step4 = false;
                        CommObjects.Instance.log_MFP_SL2_SessionKey_step1 = true;
                    }
                }
                else if (t.pString == "pEncryptedBuffer")
                {
                    string eb = Get_Hex_Str(t.pData);
                    Set_Buff(eb);
                    if (CommObjects.Instance.log_MFP_SL2_CryptoSym_step1)
                    {
                        outTxt += "  Encrypted RndA = " + eb;
                        CommObjects.Instance.log_MFP_SL2_CryptoSym_step1 = false;
                        CommObjects.Instance.log_MFP_SL2_CryptoSym_step2 = true;
                    }
                    else if (CommObjects.Instance.log_MFP_SL2_CryptoSym_step2)
                    {
                        outTxt += "  Encrypted RndB' =  " + eb + "\n";
                        CommObjects.Instance.log_MFP_SL2_CryptoSym_step2 = false;
                        CommObjects.Instance.log_MFP_SL2_CryptoSym_step3 = true;
                    }
                    else if (CommObjects.Instance.log_MFP_SL2_CryptoSym_step3)
                    {
                        outTxt += "  Encrypted SessionKeyEnc = " + eb + "\n";
                        CommObjects.Instance.log_MFP_SL2_CryptoSym_step3 = false;
                        // The ciphertext cycle makes the same choice as the plaintext cycle, so
                        // for a given layer 4 setting both cycles have the same length.
                        if (CommObjects.Instance.log_MFP_Layer4 == 1)
                        {

                            CommObjects.Instance.log_MFP_SL2_CryptoSym_step4 = true;
                            CommObjects.Instance.log_MFP_SL2_CryptoSym_step1 = false;
                        }
                        else
                        {
                            CommObjects.Instance.log_MFP_SL2_CryptoSym_step4 = false;
                            CommObjects.Instance.log_MFP_SL2_CryptoSym_step1 = true;
                        }
                    }
                    else if (CommObjects.Instance.log_MFP_SL2_CryptoSym_step4)
                    {
                        CommObjects.Instance.log_MFP_SL2_CryptoSym_step4 = false;
                        CommObjects.Instance.log_MFP_SL2_CryptoSym_step1 = true;
                    }
                }

                else if (t.pString == "status")
                {
                    string pStatus = Get_Status(t);
                    if (!pStatus.Contains("SUCCESS"))
                    {
                        outTxt += "Error in phCryptoSym_Encrypt " + pStatus;
                    }
                }
            }
            return outTxt;
        }

        /// <summary>
        /// The SL3 version. Plaintext steps 3 and 4 are the ENC and MAC session key inputs, and
        /// ciphertext steps 3 and 4 are the two derived keys. Each cycle has four calls.
        /// </summary>
        private string Log_MFP_SL3_phCryptoSym_Encrypt(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pPlainBuffer")
                {
                    string pb = Get_Hex_Str(t.pData);
                    if ((rndIdx == 2) && rndAnnote)
                    {
                        if (rnda == pb)
                        {
                            hldRndA = true;
                        }
                        else
                        {
                            if (hldRndA)
                            {
                                hldRndA = false;
                                pb = rnda + pb;
                                rnda = "";

                            }
                            rndIdx++;
                            if (rndIdx > 3)
                            {
                                rndIdx = 0;
                            }
                        }
                    }

                    Get_Buff();

                    // Plaintext steps 1 and 2 are silent. Step 3 prints the ENC key input and step
                    // 4 the MAC key input before the cycle restarts. Unlike SL1 and SL2, every
                    // step of the ciphertext cycle prints.
                    if (CommObjects.Instance.log_MFP_SL3_SessionKey_step1)
                    {
                        CommObjects.Instance.log_MFP_SL3_SessionKey_step1 = false;
                        CommObjects.Instance.log_MFP_SL3_SessionKey_step2 = true;
                    }
                    else if (CommObjects.Instance.log_MFP_SL3_SessionKey_step2)
                    {
                        CommObjects.Instance.log_MFP_SL3_SessionKey_step2 = false;
                        CommObjects.Instance.log_MFP_SL3_SessionKey_step3 = true;
                    }
                    else if (CommObjects.Instance.log_MFP_SL3_SessionKey_step3)
                    {
                        outTxt += "  Plain SessionKeyEnc KENC = " + pb;
                        CommObjects.Instance.log_MFP_SL3_SessionKey_step3 = false;
                        CommObjects.Instance.log_MFP_SL3_SessionKey_step4 = true;
                    }
                    else if (CommObjects.Instance.log_MFP_SL3_SessionKey_step4)
                    {
                        outTxt += "  Plain SessionKeyMac MAC = " + pb;
                        CommObjects.Instance.log_MFP_SL3_SessionKey_step4 = false;
                        CommObjects.Instance.log_MFP_SL3_SessionKey_step1 = true;
                    }
                }
                else if (t.pString == "pEncryptedBuffer")
                {
                    string eb = Get_Hex_Str(t.pData);
                    Set_Buff(eb);
                    if (CommObjects.Instance.log_MFP_SL3_CryptoSym_step1)
                    {
                        outTxt += "  Encrypted RndA = " + eb;
                        CommObjects.Instance.log_MFP_SL3_CryptoSym_step1 = false;
                        CommObjects.Instance.log_MFP_SL3_CryptoSym_step2 = true;
                    }
                    else if (CommObjects.Instance.log_MFP_SL3_CryptoSym_step2)
                    {
                        outTxt += "  Encrypted RndB' =  " + eb + "\n";
                        CommObjects.Instance.log_MFP_SL3_CryptoSym_step2 = false;
                        CommObjects.Instance.log_MFP_SL3_CryptoSym_step3 = true;
                    }
                    else if (CommObjects.Instance.log_MFP_SL3_CryptoSym_step3)
                    {
                        // The KENC line ends without a newline, while the RndB' and KMAC lines end
                        // with one.
                        outTxt += "  Encrypted SessionKeyEnc KENC = " + eb;
                        CommObjects.Instance.log_MFP_SL3_CryptoSym_step3 = false;
                        CommObjects.Instance.log_MFP_SL3_CryptoSym_step4 = true;
                    }
                    else if (CommObjects.Instance.log_MFP_SL3_CryptoSym_step4)
                    {
                        outTxt += "  Encrypted SessionKeyMAC KMAC = " + eb + "\n";
                        CommObjects.Instance.log_MFP_SL3_CryptoSym_step4 = false;
                        CommObjects.Instance.log_MFP_SL3_CryptoSym_step1 = true;
                    }
                }

                else if (t.pString == "status")
                {
                    string pStatus = Get_Status(t);
                    if (!pStatus.Contains("SUCCESS"))
                    {
                        outTxt += "Error in phCryptoSym_Encrypt " + pStatus;
                    }
                }
            }
            return outTxt;
        }


        /// <summary>
        /// Routes an encrypt record with the same priority as the decrypt routing. SL1 is included
        /// only for a following authentication with layer 4 flag 0. Identity transactions are not
        /// checked here, so they reach the fallback.
        /// </summary>
        private string Log_phCryptoSym_Encrypt(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            // The priority is MFP SL3, then SL2, then SL1, then DESFire, Light, NTAG and
            // Ultralight C. The diversification flag excludes all the MFP branches.
            if (((CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_FIRST_AUTH) ||
                (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL3_FOLLOWING_AUTH)) &&
                !CommObjects.Instance.log_MFP_DivInput)
            {
                outTxt = Log_MFP_SL3_phCryptoSym_Encrypt(pLogEntries);
            }
            else if (((CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL2_FIRST_AUTH) ||
                (CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL2_FOLLOWING_AUTH)) &&
                !CommObjects.Instance.log_MFP_DivInput)
            {
                outTxt = Log_MFP_SL2_phCryptoSym_Encrypt(pLogEntries);
            }

            else if ((CommObjects.Instance.mfp_current_transaction == MFP_CURRENT_TRANSACTION.SL1_FOLLOWING_AUTH) && (CommObjects.Instance.log_MFP_Layer4 == 0) &&
                !CommObjects.Instance.log_MFP_DivInput)
            {
                // SL1 first authentication, and SL1 following authentication with a layer 4 flag
                // other than 0, pass this branch. They are matched by the later checks or by the
                // fallback.
                outTxt = Log_MFP_SL1_phCryptoSym_Encrypt(pLogEntries);
            }



            else if (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTH)
            {
                outTxt = Log_DES_AUTH_phCryptoSym_Encrypt(pLogEntries);
            }
            else if ((CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_FIRST) ||
                (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_NONFIRST))
            {
                outTxt = Log_DESEV2_AUTH_phCryptoSym_Encrypt(pLogEntries);
            }
            else if (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_FIRST_LIGHT ||
                CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_NONFIRST_LIGHT ||
                CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHLRP_FIRST ||
                CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHLRP_NONFIRST ||
                CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.SETCONFIG)
            {
                outTxt = Log_DESLight_AUTH_phCryptoSym_Encrypt(pLogEntries);
            }
            else if (CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_FIRST_413 ||
                CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_NONFIRST_413 ||
                CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_FIRST_424 ||
                CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_NONFIRST_424)
            {
                outTxt = Log_NTAG413DNA_AUTH_phCryptoSym_Encrypt(pLogEntries);
            }
            else if (CommObjects.Instance.ulc_current_transaction == ULC_CURRENT_TRANSACTION.AUTH)
            {
                outTxt = Log_ULC_AUTH_phCryptoSym_Encrypt(pLogEntries);
            }

            else
            {
                // Fallback: every plaintext and ciphertext is printed, and the combined RNDA value
                // is also labelled at index 2 during an authentication.
                foreach (LogEntry_t t in pLogEntries)
                {
                    if (t.pString == "pPlainBuffer")
                    {
                        string pb = Get_Hex_Str(t.pData);
                        if ((rndIdx == 2) && rndAnnote)
                        {
                            if (rnda == pb)
                            {
                                hldRndA = true;
                            }
                            else
                            {
                                if (hldRndA)
                                {
                                    hldRndA = false;
                                    pb = rnda + pb;
                                    rnda = "";

                                }
                                // In the fallback, the combined value is also printed with the
                                // label for the current index before rndIdx advances.
                                outTxt += rndsName[rndIdx] + pb + "\n";
                                rndIdx++;
                                if (rndIdx > 3)
                                {
                                    rndIdx = 0;
                                }
                            }
                        }

                        Get_Buff();
                        // The plaintext line reads "  plain stream(in): plain= " followed by the
                        // hex. A held RNDA plaintext is still printed here, even though no label
                        // was added above.
                        pb = "plain= " + pb;
                        outTxt += "  plain stream(in): " + pb;
                    }
                    else if (t.pString == "pEncryptedBuffer")
                    {
                        string eb = Get_Hex_Str(t.pData);
                        // The "enc= " prefix is stored in buff together with the hex.
                        eb = "enc= " + eb;
                        Set_Buff(eb);
                        // The ciphertext line likewise reads "  Encrypted stream(out): enc= "
                        // followed by the hex.
                        outTxt += "  Encrypted stream(out): " + eb;
                    }
                    else if (t.pString == "status")
                    {
                        string pStatus = Get_Status(t);
                        if (!pStatus.Contains("SUCCESS"))
                        {
                            outTxt += "  Error in phCryptoSym_Encrypt " + pStatus;
                        }
                    }
                }
            }
            return outTxt;
        }


        /// <summary>
        /// Counts direct key loads during an authentication. For legacy DES AUTH, the third load in
        /// each cycle of four is printed as the session key.
        /// </summary>
        private string Log_CryptoSym_LoadKeyDirect(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            // Only DESFire, Identity and NTAG authentications are handled. Any other transaction
            // returns "" and moves no flags.
            if (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTH)
            {
                // Legacy DES cycle: loads 1 and 2 are silent, load 3 prints the key and key type,
                // and load 4 is silent and returns to step1.
                if (CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step1)
                {
                    CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step1 = false;
                    CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step2 = true;
                }
                else if (CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step2)
                {
                    CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step2 = false;
                    CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step3 = true;
                }
                else if (CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step3)
                {
                    foreach (LogEntry_t t in pLogEntries)
                    {
                        if (t.pString == "pKey")
                        {
                            string pData_sesKey = Get_Hex_Str(t.pData);
                            // Assigned, not appended. If wKeyType comes before pKey in the record,
                            // the key line replaces the key type text.
                            outTxt = "  Session Key = " + pData_sesKey;
                        }
                        if (t.pString == "wKeyType")
                        {
                            string wKeyType_PDCap2 = Get_Hex_Str(t.pData);
                            outTxt += "\n  Session KeyType = " + wKeyType_PDCap2;
                        }
                    }
                    // These step flags are shared with the EV2, Light and LRP branch below. Moving
                    // from one authentication type to another therefore continues the cycle where
                    // it stopped.
                    CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step3 = false;
                    CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step4 = true;
                }
                else if (CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step4)
                {
                    CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step4 = false;
                    CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step1 = true;
                }
            }

            else if (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_NONFIRST ||
                CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_FIRST ||
                CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_NONFIRST_LIGHT ||
                CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_FIRST_LIGHT ||
                CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHLRP_FIRST ||
                CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHLRP_NONFIRST)
            {
                // For EV2, Light and LRP, step2 arms step3 with the ENC flag set. The next load
                // prints the ENC key and clears the flag. The load after that prints the MAC key,
                // plus TI for a first authentication, and moves to step4. The next load then
                // returns to step1.
                if (CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step1)
                {
                    CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step1 = false;
                    CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step2 = true;
                }
                else if (CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step2)
                {
                    CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step2 = false;
                    CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step3 = true;
                    // The ENC flag is a sub-step of step3. While it is set, the next load in step3
                    // prints the ENC key.
                    CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step3_ENC = true;
                }
                else if (CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step3)
                {
                    // This check comes before the ENC branch. Because the ENC branch clears the
                    // flag, the first load in step3 prints only ENC and the second load prints
                    // only MAC.
                    if (!CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step3_ENC)
                    {
                        // Entered on the second load of step3, after the ENC branch has cleared
                        // the flag.
                        foreach (LogEntry_t t in pLogEntries)
                        {
                            if (t.pString == "pKey")
                            {
                                string pData_sesKey = Get_Hex_Str(t.pData);
                                // step3 ends only when a pKey entry is seen. A load without pKey
                                // leaves step3 set, and the next load takes this MAC branch again.
                                outTxt = "  Encrypted SessionKeyMAC KSesAuthMAC = " + pData_sesKey;
                                CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step3 = false;
                                CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step4 = true;
                            }
                            if (t.pString == "wKeyType")
                            {
                                string wKeyType_PDCap2 = Get_Hex_Str(t.pData);
                                outTxt += "\n  Session KeyType MAC = " + wKeyType_PDCap2;
                                if ((CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_FIRST) ||
                                    (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_FIRST_LIGHT) ||
                                    (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHLRP_FIRST))
                                {
                                    // add_TI_EV2 picks its source from the current transaction,
                                    // which this check has already narrowed to a first
                                    // authentication.
                                    outTxt += "\n" + add_TI_EV2();
                                }
                            }
                        }
                        // Already false on this path. The write keeps the flag cleared.
                        CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step3_ENC = false;
                    }
                    if (CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step3_ENC)
                    {
                        foreach (LogEntry_t t in pLogEntries)
                        {
                            if (t.pString == "pKey")
                            {
                                string pData_sesKey = Get_Hex_Str(t.pData);
                                outTxt = "  Encrypted SessionKeyEnc KSesAuthENC = " + pData_sesKey;
                            }
                            if (t.pString == "wKeyType")
                            {
                                string wKeyType_PDCap2 = Get_Hex_Str(t.pData);
                                outTxt += "\n  Session KeyType ENC = " + wKeyType_PDCap2;
                            }
                        }
                        // Clearing the flag here sends the next load in step3 to the MAC branch.
                        CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step3_ENC = false;
                    }
                }
                else if (CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step4)
                {
                    // The fourth load closes the cycle without printing anything.
                    CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step4 = false;
                    CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step1 = true;
                }
            }
            else if (CommObjects.Instance.Identity_current_transaction == Identity_CURRENT_TRANSACTION.AUTHEV2_NONFIRST ||
                CommObjects.Instance.Identity_current_transaction == Identity_CURRENT_TRANSACTION.AUTHEV2_FIRST)
            {
                // The same ENC-then-MAC sequence as above, using the Identity transaction and its
                // own set of step flags.
                if (CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step1)
                {
                    CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step1 = false;
                    CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step2 = true;
                }
                else if (CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step2)
                {
                    CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step2 = false;
                    CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step3 = true;
                    CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step3_ENC = true;
                }
                else if (CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step3)
                {
                    if (!CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step3_ENC)
                    {
                        foreach (LogEntry_t t in pLogEntries)
                        {
                            if (t.pString == "pKey")
                            {
                                string pData_sesKey = Get_Hex_Str(t.pData);
                                outTxt = "  Encrypted SessionKeyMAC KSesAuthMAC = " + pData_sesKey;
                                CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step3 = false;
                                CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step4 = true;
                            }
                            if (t.pString == "wKeyType")
                            {
                                string wKeyType_PDCap2 = Get_Hex_Str(t.pData);
                                outTxt += "\n  Session KeyType MAC = " + wKeyType_PDCap2;
                                // Only an Identity first authentication adds the TI block.
                                if (CommObjects.Instance.Identity_current_transaction == Identity_CURRENT_TRANSACTION.AUTHEV2_FIRST)
                                {
                                    outTxt += "\n" + add_TI_EV2();
                                }
                            }
                        }
                        CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step3_ENC = false;
                    }
                    if (CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step3_ENC)
                    {
                        foreach (LogEntry_t t in pLogEntries)
                        {
                            if (t.pString == "pKey")
                            {
                                string pData_sesKey = Get_Hex_Str(t.pData);
                                outTxt = "  Encrypted SessionKeyEnc KSesAuthENC = " + pData_sesKey;
                            }
                            if (t.pString == "wKeyType")
                            {
                                string wKeyType_PDCap2 = Get_Hex_Str(t.pData);
                                outTxt += "\n  Session KeyType ENC = " + wKeyType_PDCap2;
                            }
                        }
                        CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step3_ENC = false;
                    }
                }
                else if (CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step4)
                {
                    CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step4 = false;
                    CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step1 = true;
                }
            }
            else if (CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_FIRST_413 ||
                CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_NONFIRST_413 ||
                CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_FIRST_424 ||
                CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_NONFIRST_424)
            {
                // The NTAG branch repeats the EV2 sequence with its own flags. A first
                // authentication of either the 413 or the 424 type adds the TI block.
                if (CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step1)
                {
                    CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step1 = false;
                    CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step2 = true;
                }
                else if (CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step2)
                {
                    CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step2 = false;
                    CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step3 = true;
                    CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step3_ENC = true;
                }
                else if (CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step3)
                {
                    if (!CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step3_ENC)
                    {
                        foreach (LogEntry_t t in pLogEntries)
                        {
                            if (t.pString == "pKey")
                            {
                                string pData_sesKey = Get_Hex_Str(t.pData);
                                outTxt = "  Encrypted SessionKeyMAC KSesAuthMAC = " + pData_sesKey;
                                CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step3 = false;
                                CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step4 = true;
                            }
                            if (t.pString == "wKeyType")
                            {
                                string wKeyType_PDCap2 = Get_Hex_Str(t.pData);
                                outTxt += "\n  Session KeyType MAC = " + wKeyType_PDCap2;
                                if (CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_FIRST_413 ||
                                    CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_FIRST_424)
                                {
                                    outTxt += "\n" + add_TI_EV2();
                                }
                            }
                        }
                        CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step3_ENC = false;
                    }
                    if (CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step3_ENC)
                    {
                        foreach (LogEntry_t t in pLogEntries)
                        {
                            if (t.pString == "pKey")
                            {
                                string pData_sesKey = Get_Hex_Str(t.pData);
                                outTxt = "  Encrypted SessionKeyEnc KSesAuthENC = " + pData_sesKey;
                            }
                            if (t.pString == "wKeyType")
                            {
                                string wKeyType_PDCap2 = Get_Hex_Str(t.pData);
                                outTxt += "\n  Session KeyType ENC = " + wKeyType_PDCap2;
                            }
                        }
                        CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step3_ENC = false;
                    }
                }
                else if (CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step4)
                {
                    CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step4 = false;
                    CommObjects.Instance.log_NTAG413DNA_After_Auth_LoadKeyDirect_step1 = true;
                }
            }
            return outTxt;
        }


        /// <summary>
        /// Prints the MAC input and output. The input is labelled with a fixed layout. A status
        /// entry is checked only when the same entry is not named pMac.
        /// </summary>
        private string Log_CryptoSym_CalculateMac(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            foreach (LogEntry_t t in pLogEntries)
            {
                // Prints a fixed description of the input layout, then the hex on the next line.
                // Both lines start with one space.
                if (t.pString == "pData")
                {
                    string pData = Get_Hex_Str(t.pData);
                    outTxt += " MAC Input Data = Cmd||CmdCtr||TI||CmdHeader||E(CmdData) \n MAC Input Data = " + pData;
                }

                // A separate if, not an else-if, so a pData entry is also tested against pMac and
                // status below, though it cannot match either of them.
                if (t.pString == "pMac")
                {
                    string pData_Mac = Get_Hex_Str(t.pData);
                    outTxt += " MAC = " + pData_Mac;
                }

                else if (t.pString == "status")
                {
                    string stat = Get_Status(t);
                    if (!stat.Contains("SUCCESS"))
                    {
                        outTxt += "Error in Calculating MAC ";
                    }
                }
            }
            return outTxt;
        }

        /// <summary>
        /// Layer 3 exchange. A wOption value other than 0 or 16384 means the transmit data is only
        /// collected into mfL3Buff. A send-now option shows all collected data followed by this
        /// frame. wOption must appear before pTxBuffer in the record, because the flag starts as
        /// false on each call.
        /// </summary>
        private string Log_phpalMifare_ExchangeL3(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";
            // Reset to send-now on every call. Buffering state carries between records only
            // through mfL3Buff.
            bool l3Buff = false;
            foreach (LogEntry_t t in pLogEntries)
            {
                // A separate if, so ppRxBuffer is never compared in the else-if chain below. Its
                // text is appended wherever it appears in the record.
                if (t.pString == "ppRxBuffer")
                {
                    outTxt += rcvStr + Get_Hex_Str(t.pData);
                }
                if (t.pString == "wOption")
                {
                    int opt = Get_Woption(t.pData);
                    // For example, {0x40, 0x00} gives 16384 and sends now, a missing wOption also
                    // sends now, and {0x00, 0x01} gives 1 and buffers.
                    if ((opt == 0) || (opt == 16384))
                    {
                        l3Buff = false;
                    }
                    else
                    {
                        l3Buff = true;
                    }
                }
                else if (t.pString == "status")
                {
                    string sts = Get_Status(t);
                    if (!sts.Contains("SUCCESS"))
                    {
                        // A failed status replaces everything gathered so far with the error text.
                        // Entries after it still append to it.
                        outTxt = rcvErrStr + "Error: " + sts;
                    }
                }


                else if (t.pString == "pTxBuffer")
                {
                    if (!l3Buff)
                    {
                        // Pending fragments come before this frame's data. For example, pending
                        // "0102" and data "03" with no receive text give "Send to card: 010203".
                        string mfL3 = Get_mfL3Buff();
                        if (mfL3 != "")
                        {
                            outTxt += mfL3;
                        }
                        outTxt += Get_Hex_Str(t.pData);
                        // The send label goes in front of any receive text already added, because
                        // the transmit data comes after the receive entry in the record.
                        outTxt = sndStr + outTxt;
                    }
                    else
                    {
                        // Buffering mode overwrites outTxt, so any receive or error text gathered
                        // earlier in this record is dropped. The method returns "" unless later
                        // entries add text.
                        outTxt = Get_Hex_Str(t.pData);
                        string mfStr = Get_mfL3Buff();
                        if (mfStr != "")
                        {
                            // For example, pending "0102" and this fragment "03" store "010203"
                            // for the next send.
                            outTxt = mfStr + outTxt;
                        }
                        Set_mfL3Buff(outTxt);
                        outTxt = "";
                    }
                }
            }
            return outTxt;
        }

        /// <summary>
        /// Layer 4 exchange, with the same buffering rules as layer 3. Here the pending data is
        /// prefixed even when it is empty.
        /// </summary>
        private string Log_phpalMifare_ExchangeL4(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";
            bool l3Buff = false;
            foreach (LogEntry_t t in pLogEntries)
            {
                // Parsing and output layout match the layer 3 logger, and both use the same
                // mfL3Buff, so fragments buffered by one can be sent by the other.
                if (t.pString == "ppRxBuffer")
                {
                    outTxt += rcvStr + Get_Hex_Str(t.pData);
                }
                if (t.pString == "wOption")
                {
                    int opt = Get_Woption(t.pData);
                    if ((opt == 0) || (opt == 16384))
                    {
                        l3Buff = false;
                    }
                    else
                    {
                        l3Buff = true;
                    }
                }
                else if (t.pString == "status")
                {
                    string sts = Get_Status(t);
                    if (!sts.Contains("SUCCESS"))
                    {
                        outTxt = rcvErrStr + "Error: " + sts;
                    }
                }


                else if (t.pString == "pTxBuffer")
                {
                    if (!l3Buff)
                    {
                        string mfL3 = Get_mfL3Buff();
                        if (mfL3 != "")
                        {
                            outTxt += mfL3;
                        }
                        outTxt += Get_Hex_Str(t.pData);
                        outTxt = sndStr + outTxt;
                    }
                    else
                    {
                        outTxt = Get_Hex_Str(t.pData);
                        string mfStr = Get_mfL3Buff();
                        outTxt = mfStr + outTxt;
                        Set_mfL3Buff(outTxt);
                        outTxt = "";
                    }
                }
            }
            return outTxt;
        }

        /// <summary>
        /// Returns NO_LOG unless an ISO14443 layer call is in progress. The caller receives this
        /// marker instead of an empty string.
        /// </summary>
        private string Log_phhalHw_Exchange(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";
            // A local send-now flag, separate from the layer 3 one but feeding the same mfL3Buff.
            bool mflSL1SL2Buff = false;

            // Checked once per record. An exchange outside an ISO14443 layer call produces no
            // text, does not touch mfL3Buff, and does not capture ATQA.
            if (!logHwEx)
            {
                return NO_LOG;
            }
            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "ppRxBuffer")
                {
                    // During MFP SL1 or SL2 authentication and reads, the raw reply is hidden. The
                    // crypto loggers show the values for those steps instead.
                    if ((CommObjects.Instance.mfp_current_transaction != MFP_CURRENT_TRANSACTION.SL1_FIRST_AUTH) &&
                        (CommObjects.Instance.mfp_current_transaction != MFP_CURRENT_TRANSACTION.SL1_FOLLOWING_AUTH)
                        && (CommObjects.Instance.mfp_current_transaction != MFP_CURRENT_TRANSACTION.SL1_READ)
                        && (CommObjects.Instance.mfp_current_transaction != MFP_CURRENT_TRANSACTION.SL2_FIRST_AUTH)
                        && (CommObjects.Instance.mfp_current_transaction != MFP_CURRENT_TRANSACTION.SL2_FOLLOWING_AUTH)
                        && (CommObjects.Instance.mfp_current_transaction != MFP_CURRENT_TRANSACTION.SL2_READ)
                        )
                    {
                        outTxt += rcvStr + Get_Hex_Str(t.pData);
                    }
                    // Keeps only the first reply of an activation as ATQA, until printATQA is
                    // cleared elsewhere.
                    if ((CommObjects.Instance.ISOLayers_current_transaction == ISOLAYER_CURRENT_TRANSACTION.ACTIVATEIDLE) && (!printATQA))
                    {
                        // Captured even when the receive text above was hidden, because this test
                        // sits outside that condition.
                        ATQA = HexStringConverter.ByteArrayToString2(t.pData, MaskType.ASCII);
                        printATQA = true;
                    }
                }
                if (t.pString == "wOption")
                {
                    int opt = Get_Woption(t.pData);
                    if ((opt == 0) || (opt == 16384))
                    {
                        mflSL1SL2Buff = false;
                    }
                    else
                    {
                        mflSL1SL2Buff = true;
                    }
                }
                else if (t.pString == "status")
                {
                    string sts = Get_Status(t);
                    if (!sts.Contains("SUCCESS"))
                    {
                        outTxt = rcvErrStr + "Error: " + sts;
                    }
                }


                else if (t.pString == "pTxBuffer")
                {
                    if (!mflSL1SL2Buff)
                    {
                        string mfL3 = Get_mfL3Buff();

                        if (mfL3 != "")
                        {
                            outTxt += mfL3;
                        }
                        // Unlike layer 3 and layer 4, the pending data here is placed before the
                        // send label instead of after it.
                        outTxt += sndStr;

                        // For example, pending "0102" and data "03" with no receive text give
                        // "0102Send to card: 03".
                        outTxt += Get_Hex_Str(t.pData);
                    }
                    else
                    {
                        outTxt = Get_Hex_Str(t.pData);
                        string mfStr = Get_mfL3Buff();
                        if (mfStr != "")
                        {
                            outTxt = mfStr + outTxt;
                        }
                        Set_mfL3Buff(outTxt);
                        outTxt = "";
                    }
                }
            }

            return outTxt;
        }


        /// <summary>
        /// Turns on raw hardware logging for the duration of an ISO14443 call. The status entry,
        /// present only in the call's end record, turns it off again.
        /// </summary>
        private string Log_Enable_Hw_Xchg(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";
            logHwEx = true;
            // The gate is opened before the generic text is built. It has no effect on that text,
            // only on phhalHw_Exchange records that arrive later.
            outTxt = Log_General(pLogEntries);

            foreach (LogEntry_t t in pLogEntries)
            {
                // Only the entry name is checked, so a status entry closes the gate whatever its
                // value.
                if (t.pString == "status")
                {
                    logHwEx = false;
                    // One newline per status entry, appended after the generic text, which may
                    // already end with the status suffix.
                    outTxt += "\n";
                }
            }

            return outTxt;
        }

        /// <summary>
        /// Begins RND labelling for an authentication and records whether it is a first
        /// authentication. The status entry in the end record prints the result and resets both
        /// flags. rndIdx is not reset here.
        /// </summary>
        private string Log_Gen_Auth(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";
            // Set on every record of the call, not only the opening one, so labelling stays on for
            // the rest of the call even if the opening record was missed.
            rndAnnote = true;
            outTxt = Log_General(pLogEntries);

            foreach (LogEntry_t t in pLogEntries)
            {
                // Parsed after Log_General runs, so the flag affects only crypto records that
                // arrive after this one.
                if (t.pString == "bFirstAuth")
                {
                    // bFirstAuth must have at least one data byte. Only the value 1 counts as
                    // true.
                    mfpFirstAuth = t.pData[0] == 1;
                }
                else if (t.pString == "status")
                {
                    string stat = Get_Status(t);
                    if (!stat.Contains("SUCCESS"))
                    {
                        // A status without SUCCESS is shown with its own text. With SUCCESS, only
                        // a fixed word is shown.
                        outTxt += " AUTHENTICATE ERROR, " + stat;
                    }
                    else
                    {
                        outTxt += " AUTHENTICATED ";
                    }

                    // Only rndAnnote and mfpFirstAuth are reset here. rndIdx, rnda and hldRndA
                    // carry their values into the next authentication.
                    rndAnnote = false;
                    mfpFirstAuth = false;

                    outTxt += "\n";
                }
            }
            return outTxt;
        }

        /// <summary>
        /// Secure module bus exchange. Option 0x0010 is also treated as an immediate send, like 0
        /// and 16384.
        /// </summary>
        private string Log_Sam_Bal_Xchg(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";
            bool samBuff = false;
            foreach (LogEntry_t t in pLogEntries)
            {
                // The secure module logger reads pRxBuffer, while the card exchange loggers read
                // ppRxBuffer.
                if (t.pString == "pRxBuffer")
                {
                    // Set when the matching command below is sent. It hides exactly one following
                    // reply and is then cleared.
                    if (CommObjects.Instance.log_SAM_GetConfig_FdtOt)
                    {
                        // Clearing the flag here hides exactly this reply. A record without
                        // pRxBuffer leaves the suppression pending for a later record.
                        CommObjects.Instance.log_SAM_GetConfig_FdtOt = false;
                    }
                    else
                    {
                        outTxt += " Recv from SAM: " + Get_Hex_Str(t.pData);
                    }
                }
                if (t.pString == "wOption")
                {
                    int opt = Get_Woption(t.pData);
                    if ((opt == 0) || (opt == 16384))
                    {
                        samBuff = false;
                    }
                    else if (opt == 0x0010)
                    {
                        // Option 0x0010 (16 decimal) sends now only in this logger. The card
                        // exchange loggers buffer on it.
                        samBuff = false;
                    }
                    else
                    {
                        samBuff = true;
                    }
                }
                else if (t.pString == "status")
                {
                    string sts = Get_Status(t);
                    if (!sts.Contains("SUCCESS"))
                    {
                        // A failed status replaces everything gathered so far, as in the card
                        // exchange loggers, but with the module label.
                        outTxt = "Recv from SAM: Error: " + sts;
                    }
                }


                else if (t.pString == "pTxBuffer")
                {
                    if (!samBuff)
                    {
                        string mfL3 = Get_mfL3Buff();
                        string input = Get_Hex_Str(t.pData);
                        // This exact command is not printed, and its reply is suppressed once
                        // through log_SAM_GetConfig_FdtOt. Any pending buffered data is consumed
                        // but not shown.
                        if (input == "00312008A00C0400010000CC")
                        {
                            CommObjects.Instance.log_SAM_GetConfig_FdtOt = true;
                        }
                        else
                        {
                            // Unlike the hardware exchange, pending data follows the label. For
                            // example, pending "0102" and data "03" give " Send to SAM: 010203".
                            outTxt += " Send to SAM: " + mfL3;
                            outTxt += input;
                        }
                    }
                    else
                    {
                        outTxt = Get_Hex_Str(t.pData);
                        string mfStr = Get_mfL3Buff();
                        if (mfStr != "")
                        {
                            outTxt = mfStr + outTxt;
                        }
                        Set_mfL3Buff(outTxt);
                        outTxt = "";
                    }
                }
            }

            return outTxt;
        }

        /// <summary>
        /// Legacy DES authentication decrypt. It uses the same labelling cycle as SL2, with the
        /// DES_AUTH step flags. Those flags are shared with the EV2 and Light versions below.
        /// </summary>
        private string Log_DES_AUTH_CryptoSym_Decrypt(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            // The same flow as the SL2 decrypt: ciphertext steps 1 and 3 and plaintext steps 2 and
            // 4 print, and a plaintext in any other step still moves rndIdx.
            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pEncryptedBuffer")
                {
                    string enc = Get_Hex_Str(t.pData);
                    if (CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step1)
                    {
                        outTxt += "  PICC-to->PCD E(Kx, RNDB): " + enc;
                        CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step1 = false;
                        CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step2 = true;
                    }
                    else if (CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step3)
                    {
                        // Unlike the SL2 and SL3 versions, this second-reply label has no leading
                        // newline.
                        outTxt += "  PICC-to->PCD E(Kx, RndA'): " + enc;
                        CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step3 = false;
                        CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step4 = true;
                    }
                }

                if (t.pString == "pPlainBuffer")
                {
                    string plain = Get_Hex_Str(t.pData);
                    if (rndAnnote && ((rndIdx == 0) || (rndIdx == 3)))
                    {
                        if (mfpFirstAuth && (rndIdx == 3) && plain.Length >= 64)
                        {
                            string pcdCapsStr = plain.Substring(0, 8);
                            plain = plain.Substring(8, 32);
                        }

                        if (CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step2)
                        {
                            outTxt += "  Plain " + rndsName[rndIdx] + plain;
                            CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step2 = false;
                            CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step3 = true;

                        }
                        else if (CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step4)
                        {
                            outTxt += "  Plain " + rndsName[rndIdx] + plain;
                            CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step4 = false;
                            CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step1 = true;
                        }
                        rndIdx++;
                        if (rndIdx >= 3)
                        {
                            rndIdx = 0;
                        }
                    }
                }

                else if (t.pString == "status")
                {
                    string pStatus = Get_Status(t);
                    if (!pStatus.Contains("SUCCESS"))
                    {
                        outTxt += "Error in phCryptoSym_Decrypt " + pStatus;
                    }
                }


            }

            return outTxt;
        }

        /// <summary>
        /// The EV2 version. On the second reply, the label depends on whether the DESFire or
        /// Identity transaction is a first or non-first authentication. If neither matches, only
        /// the steps advance.
        /// </summary>
        private string Log_DESEV2_AUTH_CryptoSym_Decrypt(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pEncryptedBuffer")
                {
                    string enc = Get_Hex_Str(t.pData);
                    if (CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step1)
                    {
                        outTxt += "  PICC-to->PCD E(Kx, RNDB): " + enc;
                        CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step1 = false;
                        CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step2 = true;
                    }
                    else if (CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step3)
                    {
                        // Either field naming a first authentication selects the long label, even
                        // if the other field names a non-first one.
                        if (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_FIRST ||
                            CommObjects.Instance.Identity_current_transaction == Identity_CURRENT_TRANSACTION.AUTHEV2_FIRST)
                        {
                            outTxt += "  PICC-to->PCD E(Kx, TI||RndA'||PDcap2||PCDcap2): " + enc;
                        }
                        else if (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_NONFIRST ||
                            CommObjects.Instance.Identity_current_transaction == Identity_CURRENT_TRANSACTION.AUTHEV2_NONFIRST)
                        {
                            outTxt += "  PICC-to->PCD E(Kx, RndA'): " + enc;
                        }
                        // The flags advance even when neither label above matched.
                        CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step3 = false;
                        CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step4 = true;
                    }
                }

                if (t.pString == "pPlainBuffer")
                {
                    string plain = Get_Hex_Str(t.pData);
                    if (rndAnnote && ((rndIdx == 0) || (rndIdx == 3)))
                    {
                        if (mfpFirstAuth && (rndIdx == 3) && plain.Length >= 64)
                        {
                            string pcdCapsStr = plain.Substring(0, 8);
                            plain = plain.Substring(8, 32);
                        }

                        if (CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step2)
                        {
                            outTxt += "  Plain " + rndsName[rndIdx] + plain;
                            CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step2 = false;
                            CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step3 = true;

                        }
                        else if (CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step4)
                        {
                            outTxt += "  Plain " + rndsName[rndIdx] + plain;
                            CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step4 = false;
                            CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step1 = true;
                        }
                        rndIdx++;
                        if (rndIdx >= 3)
                        {
                            rndIdx = 0;
                        }
                    }
                }

                else if (t.pString == "status")
                {
                    string pStatus = Get_Status(t);
                    if (!pStatus.Contains("SUCCESS"))
                    {
                        outTxt += "Error in phCryptoSym_Decrypt " + pStatus;
                    }
                }
            }

            return outTxt;
        }

        /// <summary>
        /// The Light and LRP version. SETCONFIG is labelled like a non-first authentication.
        /// </summary>
        private string Log_DESLight_AUTH_CryptoSym_Decrypt(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pEncryptedBuffer")
                {
                    string enc = Get_Hex_Str(t.pData);
                    if (CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step1)
                    {
                        outTxt += "  PICC-to->PCD E(Kx, RNDB): " + enc;
                        CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step1 = false;
                        CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step2 = true;
                    }
                    else if (CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step3)
                    {
                        // Only the DESFire field is tested here. The Identity field plays no part.
                        if (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_FIRST_LIGHT ||
                            CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHLRP_FIRST)
                        {
                            outTxt += "  PICC-to->PCD E(Kx, TI||RndA'||PDcap2||PCDcap2): " + enc;
                        }
                        else if (CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHEV2_NONFIRST_LIGHT ||
                            CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.AUTHLRP_NONFIRST ||
                            CommObjects.Instance.des_current_transaction == DES_CURRENT_TRANSACTION.SETCONFIG)
                        {
                            outTxt += "  PICC-to->PCD E(Kx, RndA'): " + enc;
                        }
                        CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step3 = false;
                        CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step4 = true;
                    }
                }

                if (t.pString == "pPlainBuffer")
                {
                    string plain = Get_Hex_Str(t.pData);
                    if (rndAnnote && ((rndIdx == 0) || (rndIdx == 3)))
                    {
                        if (mfpFirstAuth && (rndIdx == 3) && plain.Length >= 64)
                        {
                            string pcdCapsStr = plain.Substring(0, 8);
                            plain = plain.Substring(8, 32);
                        }

                        if (CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step2)
                        {
                            outTxt += "  Plain " + rndsName[rndIdx] + plain;
                            CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step2 = false;
                            CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step3 = true;

                        }
                        else if (CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step4)
                        {
                            outTxt += "  Plain " + rndsName[rndIdx] + plain;
                            CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step4 = false;
                            CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step1 = true;
                        }
                        rndIdx++;
                        if (rndIdx >= 3)
                        {
                            rndIdx = 0;
                        }
                    }
                }

                else if (t.pString == "status")
                {
                    string pStatus = Get_Status(t);
                    if (!pStatus.Contains("SUCCESS"))
                    {
                        outTxt += "Error in phCryptoSym_Decrypt " + pStatus;
                    }
                }


            }

            return outTxt;
        }

        /// <summary>
        /// A two-step cycle shared with the EV2 and Light encrypt loggers. A plaintext arms step2,
        /// and the next ciphertext is printed only if it is 32 or 64 hex characters (16 or 32
        /// bytes).
        /// </summary>
        private string Log_DES_AUTH_phCryptoSym_Encrypt(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pPlainBuffer")
                {
                    string pb = Get_Hex_Str(t.pData);
                    // The RNDA hold and release work as in the MFP encrypt loggers.
                    if ((rndIdx == 2) && rndAnnote)
                    {
                        if (rnda == pb)
                        {
                            hldRndA = true;
                        }
                        else
                        {
                            if (hldRndA)
                            {
                                hldRndA = false;
                                pb = rnda + pb;
                                rnda = "";

                            }
                            rndIdx++;
                            if (rndIdx > 3)
                            {
                                rndIdx = 0;
                            }
                        }
                    }

                    Get_Buff();

                    // Only step1 reacts to a plaintext. A second plaintext before any ciphertext
                    // leaves step2 set.
                    if (CommObjects.Instance.log_DES_AUTH_SessionKey_step1)
                    {
                        CommObjects.Instance.log_DES_AUTH_SessionKey_step1 = false;
                        CommObjects.Instance.log_DES_AUTH_SessionKey_step2 = true;
                    }

                }
                else if (t.pString == "pEncryptedBuffer")
                {
                    string eb = Get_Hex_Str(t.pData);
                    Set_Buff(eb);
                    if (CommObjects.Instance.log_DES_AUTH_SessionKey_step2)
                    {
                        string inByArr = eb;
                        // For example, a 16-byte ciphertext gives 32 hex characters and is
                        // printed. An 8-byte one gives 16 characters and is not printed, though
                        // the cycle still returns to step1.
                        if ((inByArr != null && inByArr.Length == 32) || (inByArr != null && inByArr.Length == 64))
                        {
                            outTxt += "  Encrypted (RndA || RndB') = " + eb;
                        }
                        CommObjects.Instance.log_DES_AUTH_SessionKey_step2 = false;
                        CommObjects.Instance.log_DES_AUTH_SessionKey_step1 = true;
                    }
                }

                else if (t.pString == "status")
                {
                    string pStatus = Get_Status(t);
                    if (!pStatus.Contains("SUCCESS"))
                    {
                        outTxt += "Error in phCryptoSym_Encrypt " + pStatus;
                    }
                }
            }
            return outTxt;
        }

        /// <summary>
        /// Same as the legacy DES encrypt logger and uses the same DES_AUTH_SessionKey flags, so
        /// the two share one cycle.
        /// </summary>
        private string Log_DESEV2_AUTH_phCryptoSym_Encrypt(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pPlainBuffer")
                {
                    string pb = Get_Hex_Str(t.pData);
                    if ((rndIdx == 2) && rndAnnote)
                    {
                        if (rnda == pb)
                        {
                            hldRndA = true;
                        }
                        else
                        {
                            if (hldRndA)
                            {
                                hldRndA = false;
                                pb = rnda + pb;
                                rnda = "";

                            }
                            rndIdx++;
                            if (rndIdx > 3)
                            {
                                rndIdx = 0;
                            }
                        }
                    }

                    Get_Buff();

                    if (CommObjects.Instance.log_DES_AUTH_SessionKey_step1)
                    {
                        CommObjects.Instance.log_DES_AUTH_SessionKey_step1 = false;
                        CommObjects.Instance.log_DES_AUTH_SessionKey_step2 = true;
                    }

                }
                else if (t.pString == "pEncryptedBuffer")
                {
                    string eb = Get_Hex_Str(t.pData);
                    Set_Buff(eb);
                    if (CommObjects.Instance.log_DES_AUTH_SessionKey_step2)
                    {
                        string inByArr = eb;
                        if ((inByArr != null && inByArr.Length == 32) || (inByArr != null && inByArr.Length == 64))
                        {
                            outTxt += "  Encrypted (RndA || RndB') = " + eb;
                        }
                        CommObjects.Instance.log_DES_AUTH_SessionKey_step2 = false;
                        CommObjects.Instance.log_DES_AUTH_SessionKey_step1 = true;
                    }
                }

                else if (t.pString == "status")
                {
                    string pStatus = Get_Status(t);
                    if (!pStatus.Contains("SUCCESS"))
                    {
                        outTxt += "Error in phCryptoSym_Encrypt " + pStatus;
                    }
                }
            }
            return outTxt;
        }

        /// <summary>
        /// Uses the same cycle and flags as the other two DES encrypt loggers. It differs only in
        /// printing the ciphertext split into RndA and RndB' halves.
        /// </summary>
        private string Log_DESLight_AUTH_phCryptoSym_Encrypt(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pPlainBuffer")
                {
                    string pb = Get_Hex_Str(t.pData);
                    if ((rndIdx == 2) && rndAnnote)
                    {
                        if (rnda == pb)
                        {
                            hldRndA = true;
                        }
                        else
                        {
                            if (hldRndA)
                            {
                                hldRndA = false;
                                pb = rnda + pb;
                                rnda = "";

                            }
                            rndIdx++;
                            if (rndIdx > 3)
                            {
                                rndIdx = 0;
                            }
                        }
                    }

                    Get_Buff();

                    if (CommObjects.Instance.log_DES_AUTH_SessionKey_step1)
                    {
                        CommObjects.Instance.log_DES_AUTH_SessionKey_step1 = false;
                        CommObjects.Instance.log_DES_AUTH_SessionKey_step2 = true;
                    }

                }
                else if (t.pString == "pEncryptedBuffer")
                {
                    string eb = Get_Hex_Str(t.pData);
                    Set_Buff(eb);
                    if (CommObjects.Instance.log_DES_AUTH_SessionKey_step2)
                    {
                        string inByArr = eb;
                        // A 32 hex character (16-byte) ciphertext is split into two 8-byte halves,
                        // labelled RndA and RndB'. 64 characters are split into two 16-byte
                        // halves. Any other length is printed whole.
                        if (inByArr != null && inByArr.Length == 32)
                        {
                            char[] r2 = new char[16];
                            char[] rndb2 = new char[16];
                            int l = 0;
                            // String.CopyTo copies 16 characters from each offset. The length test
                            // above guarantees that both ranges exist.
                            inByArr.CopyTo(0, r2, 0, 16);
                            inByArr.CopyTo(16, rndb2, 0, 16);
                            // The combined value is printed first, on the same line as the RndA
                            // half. RndB' then goes on the next line.
                            outTxt += "  Encrypted (RndA || RndB') = " + eb;
                            outTxt += "  Encrypted RndA = ";
                            for (l = 0; l < 16; l++)
                            {
                                outTxt += r2[l].ToString();
                            }
                            outTxt += "\n";
                            outTxt += "  Encrypted RndB' = ";
                            for (l = 0; l < 16; l++)
                            {
                                outTxt += rndb2[l].ToString();
                            }
                        }

                        else if ((inByArr != null) && (inByArr.Length == 64))
                        {
                            char[] r2 = new char[32];
                            char[] rndb2 = new char[32];
                            inByArr.CopyTo(0, r2, 0, 32);
                            inByArr.CopyTo(32, rndb2, 0, 32);
                            // In the 64-character case the combined value is not printed, only the
                            // two halves.
                            outTxt += "  Encrypted RndA = ";
                            for (int l = 0; l < 32; l++)
                            {
                                outTxt += r2[l].ToString();
                            }
                            outTxt += "\n";
                            outTxt += "  Encrypted RndB' = ";
                            for (int l = 0; l < 32; l++)
                            {
                                outTxt += rndb2[l].ToString();
                            }
                        }
                        else
                        {
                            // Any other length, including an empty ciphertext, prints the whole
                            // value under the combined label.
                            outTxt += "  Encrypted (RndA || RndB') = " + eb;
                        }
                        CommObjects.Instance.log_DES_AUTH_SessionKey_step2 = false;
                        CommObjects.Instance.log_DES_AUTH_SessionKey_step1 = true;
                    }
                }

                else if (t.pString == "status")
                {
                    string pStatus = Get_Status(t);
                    if (!pStatus.Contains("SUCCESS"))
                    {
                        outTxt += "Error in phCryptoSym_Encrypt " + pStatus;
                    }
                }
            }
            return outTxt;
        }

        /// <summary>
        /// During DES authentication an IV load prints nothing on success. Only an error status
        /// adds text.
        /// </summary>
        private string Log_DES_Auth_CryptoSym_LoadIv(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";
            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pIV")
                {
                    string pData_IV = Get_Hex_Str(t.pData);
                }

                else if (t.pString == "status")
                {
                    string stat = Get_Status(t);
                    if (!stat.Contains("SUCCESS"))
                    {
                        outTxt += "Error in generating IV ";
                    }
                }
            }

            return outTxt;
        }

        /// <summary>
        /// Same as the DES IV logger: nothing on success, and an error note otherwise.
        /// </summary>
        private string Log_DESEV2_Auth_CryptoSym_LoadIv(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";
            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pIV")
                {
                    string pData_IV = Get_Hex_Str(t.pData);
                }

                else if (t.pString == "status")
                {
                    string stat = Get_Status(t);
                    if (!stat.Contains("SUCCESS"))
                    {
                        outTxt += "Error in generating IV ";
                    }
                }
            }

            return outTxt;
        }

        /// <summary>
        /// The same behaviour for Light and LRP authentications.
        /// </summary>
        private string Log_DESLight_Auth_CryptoSym_LoadIv(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";
            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pIV")
                {
                    string pData_IV = Get_Hex_Str(t.pData);
                }

                else if (t.pString == "status")
                {
                    string stat = Get_Status(t);
                    if (!stat.Contains("SUCCESS"))
                    {
                        outTxt += "Error in generating IV ";
                    }
                }
            }

            return outTxt;
        }

        /// <summary>
        /// The NTAG version. The decrypted RNDA' is not printed. Only the flags and rndIdx advance.
        /// </summary>
        private string Log_NTAG413DNA_AUTH_CryptoSym_Decrypt(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pEncryptedBuffer")
                {
                    string enc = Get_Hex_Str(t.pData);
                    // The NTAG flags are separate from the DES_AUTH ones, but rndIdx is shared
                    // with every crypto logger.
                    if (CommObjects.Instance.log_NTAG413DNA_AUTH_CryptoSym_Decrypt_step1)
                    {
                        outTxt += "  PICC-to->PCD E(Kx, RNDB): " + enc;
                        CommObjects.Instance.log_NTAG413DNA_AUTH_CryptoSym_Decrypt_step1 = false;
                        CommObjects.Instance.log_NTAG413DNA_AUTH_CryptoSym_Decrypt_step2 = true;
                    }
                    else if (CommObjects.Instance.log_NTAG413DNA_AUTH_CryptoSym_Decrypt_step3)
                    {
                        if (CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_FIRST_413 ||
                            CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_FIRST_424)
                        {
                            outTxt += "  PICC-to->PCD E(Kx, TI||RndA'||PDcap2||PCDcap2): " + enc;
                        }
                        else if (CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_NONFIRST_413 ||
                            CommObjects.Instance.ntag_current_transaction == NTAG_CURRENT_TRANSACTION.AUTHEV2_NONFIRST_424)
                        {
                            outTxt += "  PICC-to->PCD E(Kx, RndA'): " + enc;
                        }
                        CommObjects.Instance.log_NTAG413DNA_AUTH_CryptoSym_Decrypt_step3 = false;
                        CommObjects.Instance.log_NTAG413DNA_AUTH_CryptoSym_Decrypt_step4 = true;
                    }
                }

                if (t.pString == "pPlainBuffer")
                {
                    string plain = Get_Hex_Str(t.pData);
                    if (rndAnnote && ((rndIdx == 0) || (rndIdx == 3)))
                    {
                        if (mfpFirstAuth && (rndIdx == 3) && plain.Length >= 64)
                        {
                            string pcdCapsStr = plain.Substring(0, 8);
                            plain = plain.Substring(8, 32);
                        }

                        if (CommObjects.Instance.log_NTAG413DNA_AUTH_CryptoSym_Decrypt_step2)
                        {
                            outTxt += "  Plain " + rndsName[rndIdx] + plain;
                            CommObjects.Instance.log_NTAG413DNA_AUTH_CryptoSym_Decrypt_step2 = false;
                            CommObjects.Instance.log_NTAG413DNA_AUTH_CryptoSym_Decrypt_step3 = true;

                        }
                        else if (CommObjects.Instance.log_NTAG413DNA_AUTH_CryptoSym_Decrypt_step4)
                        {
                            // Step4 moves the flags without printing, yet rndIdx still wraps from
                            // 3 to 0 below.
                            CommObjects.Instance.log_NTAG413DNA_AUTH_CryptoSym_Decrypt_step4 = false;
                            CommObjects.Instance.log_NTAG413DNA_AUTH_CryptoSym_Decrypt_step1 = true;
                        }
                        rndIdx++;
                        if (rndIdx >= 3)
                        {
                            rndIdx = 0;
                        }
                    }
                }

                else if (t.pString == "status")
                {
                    string pStatus = Get_Status(t);
                    if (!pStatus.Contains("SUCCESS"))
                    {
                        outTxt += "Error in phCryptoSym_Decrypt " + pStatus;
                    }
                }
            }

            return outTxt;
        }

        /// <summary>
        /// NTAG encrypt uses its own two-step cycle with the same 32 or 64 hex character check as
        /// DES.
        /// </summary>
        private string Log_NTAG413DNA_AUTH_phCryptoSym_Encrypt(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pPlainBuffer")
                {
                    string pb = Get_Hex_Str(t.pData);
                    if ((rndIdx == 2) && rndAnnote)
                    {
                        if (rnda == pb)
                        {
                            hldRndA = true;
                        }
                        else
                        {
                            if (hldRndA)
                            {
                                hldRndA = false;
                                pb = rnda + pb;
                                rnda = "";

                            }
                            rndIdx++;
                            if (rndIdx > 3)
                            {
                                rndIdx = 0;
                            }
                        }
                    }

                    Get_Buff();

                    // The same two-step cycle as the DES encrypt loggers, using the NTAG flags.
                    if (CommObjects.Instance.log_NTAG413DNA_AUTH_SessionKey_step1)
                    {
                        CommObjects.Instance.log_NTAG413DNA_AUTH_SessionKey_step1 = false;
                        CommObjects.Instance.log_NTAG413DNA_AUTH_SessionKey_step2 = true;
                    }

                }
                else if (t.pString == "pEncryptedBuffer")
                {
                    string eb = Get_Hex_Str(t.pData);
                    Set_Buff(eb);
                    if (CommObjects.Instance.log_NTAG413DNA_AUTH_SessionKey_step2)
                    {
                        string inByArr = eb;
                        if ((inByArr != null && inByArr.Length == 32) || (inByArr != null && inByArr.Length == 64))
                        {
                            outTxt += "  Encrypted (RndA || RndB') = " + eb;
                        }
                        CommObjects.Instance.log_NTAG413DNA_AUTH_SessionKey_step2 = false;
                        CommObjects.Instance.log_NTAG413DNA_AUTH_SessionKey_step1 = true;
                    }
                }

                else if (t.pString == "status")
                {
                    string pStatus = Get_Status(t);
                    if (!pStatus.Contains("SUCCESS"))
                    {
                        outTxt += "Error in phCryptoSym_Encrypt " + pStatus;
                    }
                }
            }
            return outTxt;
        }

        /// <summary>
        /// The same behaviour for NTAG authentications.
        /// </summary>
        private string Log_NTAG413DNA_Auth_CryptoSym_LoadIv(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";
            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pIV")
                {
                    string pData_IV = Get_Hex_Str(t.pData);
                }

                else if (t.pString == "status")
                {
                    string stat = Get_Status(t);
                    if (!stat.Contains("SUCCESS"))
                    {
                        outTxt += "Error in generating IV ";
                    }
                }
            }

            return outTxt;
        }

        /// <summary>
        /// Ultralight C decrypt. There is no special handling for a first authentication: the
        /// plaintext is printed whole at index 0 and index 3.
        /// </summary>
        private string Log_ULC_AUTH_CryptoSym_Decrypt(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pEncryptedBuffer")
                {
                    string enc = Get_Hex_Str(t.pData);
                    if (CommObjects.Instance.log_ULC_AUTH_CryptoSym_Decrypt_step1)
                    {
                        outTxt += "  PICC-to->PCD E(Kx, RNDB): " + enc;
                        CommObjects.Instance.log_ULC_AUTH_CryptoSym_Decrypt_step1 = false;
                        CommObjects.Instance.log_ULC_AUTH_CryptoSym_Decrypt_step2 = true;
                    }
                    else if (CommObjects.Instance.log_ULC_AUTH_CryptoSym_Decrypt_step3)
                    {
                        outTxt += "  PICC-to->PCD E(Kx, RndA'): " + enc;
                        CommObjects.Instance.log_ULC_AUTH_CryptoSym_Decrypt_step3 = false;
                        CommObjects.Instance.log_ULC_AUTH_CryptoSym_Decrypt_step4 = true;
                    }
                }

                if (t.pString == "pPlainBuffer")
                {
                    string plain = Get_Hex_Str(t.pData);
                    if (rndAnnote && ((rndIdx == 0) || (rndIdx == 3)))
                    {
                        // The ULC flags are separate from the DES_AUTH and NTAG ones, so an
                        // Ultralight C authentication does not disturb their cycles.
                        if (CommObjects.Instance.log_ULC_AUTH_CryptoSym_Decrypt_step2)
                        {
                            outTxt += "  Plain " + rndsName[rndIdx] + plain;
                            CommObjects.Instance.log_ULC_AUTH_CryptoSym_Decrypt_step2 = false;
                            CommObjects.Instance.log_ULC_AUTH_CryptoSym_Decrypt_step3 = true;

                        }
                        else if (CommObjects.Instance.log_ULC_AUTH_CryptoSym_Decrypt_step4)
                        {
                            outTxt += "  Plain " + rndsName[rndIdx] + plain;
                            CommObjects.Instance.log_ULC_AUTH_CryptoSym_Decrypt_step4 = false;
                            CommObjects.Instance.log_ULC_AUTH_CryptoSym_Decrypt_step1 = true;
                        }
                        rndIdx++;
                        if (rndIdx >= 3)
                        {
                            rndIdx = 0;
                        }
                    }
                }

                else if (t.pString == "status")
                {
                    string pStatus = Get_Status(t);
                    if (!pStatus.Contains("SUCCESS"))
                    {
                        outTxt += "Error in phCryptoSym_Decrypt " + pStatus;
                    }
                }


            }

            return outTxt;
        }

        /// <summary>
        /// Worked sequence from step1: the first plaintext arms step2, and its ciphertext prints
        /// RndA and arms step3. The next plaintext moves step3 to step4, and its ciphertext prints
        /// RndB' and returns to step1.
        /// </summary>
        private string Log_ULC_AUTH_phCryptoSym_Encrypt(LogEntry_t[] pLogEntries)
        {
            string outTxt = "";

            foreach (LogEntry_t t in pLogEntries)
            {
                if (t.pString == "pPlainBuffer")
                {
                    string pb = Get_Hex_Str(t.pData);
                    if ((rndIdx == 2) && rndAnnote)
                    {
                        if (rnda == pb)
                        {
                            hldRndA = true;
                        }
                        else
                        {
                            if (hldRndA)
                            {
                                hldRndA = false;
                                pb = rnda + pb;
                                rnda = "";

                            }
                            rndIdx++;
                            if (rndIdx > 3)
                            {
                                rndIdx = 0;
                            }
                        }
                    }

                    Get_Buff();

                    // These are two separate checks, not an else-if chain. One plaintext can clear
                    // step1 (arming step2) and, in the same record, can also move step3 to step4.
                    if (CommObjects.Instance.log_ULC_AUTH_CryptoSym_Encrypt_step1)
                    {
                        CommObjects.Instance.log_ULC_AUTH_CryptoSym_Encrypt_step1 = false;
                        CommObjects.Instance.log_ULC_AUTH_CryptoSym_Encrypt_step2 = true;
                    }
                    if (CommObjects.Instance.log_ULC_AUTH_CryptoSym_Encrypt_step3)
                    {
                        CommObjects.Instance.log_ULC_AUTH_CryptoSym_Encrypt_step3 = false;
                        CommObjects.Instance.log_ULC_AUTH_CryptoSym_Encrypt_step4 = true;
                    }
                }
                else if (t.pString == "pEncryptedBuffer")
                {
                    string eb = Get_Hex_Str(t.pData);
                    Set_Buff(eb);
                    // These are also two separate checks. The first ciphertext in a cycle is
                    // labelled RndA and moves to step3. A ciphertext arriving in step4 is labelled
                    // RndB' and returns to step1.
                    if (CommObjects.Instance.log_ULC_AUTH_CryptoSym_Encrypt_step2)
                    {
                        outTxt += "  Encrypted RndA: " + eb;
                        CommObjects.Instance.log_ULC_AUTH_CryptoSym_Encrypt_step2 = false;
                        CommObjects.Instance.log_ULC_AUTH_CryptoSym_Encrypt_step3 = true;
                    }
                    if (CommObjects.Instance.log_ULC_AUTH_CryptoSym_Encrypt_step4)
                    {
                        outTxt += "  Encrypted RndB': " + eb;
                        CommObjects.Instance.log_ULC_AUTH_CryptoSym_Encrypt_step4 = false;
                        CommObjects.Instance.log_ULC_AUTH_CryptoSym_Encrypt_step1 = true;
                    }
                }

                else if (t.pString == "status")
                {
                    string pStatus = Get_Status(t);
                    if (!pStatus.Contains("SUCCESS"))
                    {
                        // The error text here starts with two spaces, like the one in the fallback
                        // encrypt logger.
                        outTxt += "  Error in phCryptoSym_Encrypt " + pStatus;
                    }
                }
            }
            return outTxt;
        }

    }
}
