/*
 * Turns generic DesData requests into calls on the shared CommObjects.Instance.m_mfdfLight object.
 * Each public method reads typed arguments from sendData.ArgumentMap by key and calls one
 * m_mfdfLight command. It passes that command's return through CheckSuccess to get the reply, then
 * adds any output buffers to the reply's ArgumentMap as {value, Type} pairs. The
 * non-authentication methods first set the shared des_current_transaction to UNKNOWN; the two
 * authentication methods instead set an AUTH marker chosen from the FirstAuthentication byte.
 * Failures come back as Status -1 with the exception message rather than being thrown, and the ISO
 * record methods reuse the record methods after forcing ISOOpt to 0x01.
 */
using System;
using System.Collections.Generic;


namespace ActionService
{
    public partial class AccessDesDao : IDesDao
    {
        #region "Light Passthru specific methods"

        /// <summary>
        /// Writes WriteDataBytes into FileID at Offset. Offset and Length arrive as byte arrays and
        /// are passed through unchanged, so their width and byte order are whatever
        /// m_mfdfLight.WriteData expects. The call receives the data before the length, the reverse
        /// of the order in which they are read here.
        /// </summary>
        public DesData LightWriteData(DesData sendData)
        {
            DesData result = new DesData();

            // Status starts at -1 so that, if anything throws before CheckSuccess returns, the
            // caught result still reports failure. Once CheckSuccess returns, this object is
            // replaced, and the status is whatever CheckSuccess produced.
            result.Status = -1;
            // Clears the shared transaction marker before the command, so a marker set by an
            // earlier authentication method is not left in place during this call.
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte lightCommMode;
                byte lightFileID = 0;
                byte lightISOOption = 0;
                byte[] lightOffset = null;
                byte[] lightByteCount = null;
                byte[] lightTxData = null;

                // Each argument is a list whose element 0 is the boxed value. Unboxing with (byte)
                // succeeds only when the boxed object is exactly a byte, so an int such as 3
                // throws InvalidCastException and is handled by the general catch below.
                lightCommMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                lightFileID = (byte)sendData.ArgumentMap["FileID"][0];
                lightISOOption = (byte)sendData.ArgumentMap["ISOOpt"][0];
                lightOffset = (byte[])sendData.ArgumentMap["Offset"][0];
                lightByteCount = (byte[])sendData.ArgumentMap["Length"][0];
                lightTxData = (byte[])sendData.ArgumentMap["WriteDataBytes"][0];

                //------------------ Pull out the attributes and put it in the call
                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.WriteData(
                        lightCommMode, lightISOOption, lightFileID, lightOffset, lightTxData, lightByteCount));

            }
            catch (DesException error)
            {
                // Card-level failure: the message is reported and Reset_DES_Current_Transaction is
                // called. ProcessingTime is left as it was on result.
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                // Any other exception, such as a bad cast while reading arguments, is reported the
                // same way without resetting the transaction state; ProcessingTime is blanked
                // instead.
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }
            // Reached only when nothing threw; result is then the CheckSuccess output plus any
            // entries added after it.
            return result;
        }

        /// <summary>
        /// Reads Length bytes from FileID starting at Offset. The bytes come back through the out
        /// parameter and are returned under "RxData".
        /// </summary>
        public DesData LightReadData(DesData sendData)
        {
            DesData result = new DesData();
            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte lightCommMode;
                byte lightFileID = 0;
                byte lightISOOption = 0;
                byte[] lightOffset = null;
                byte[] lightByteCount = null;
                byte[] lightRxData = null;

                lightCommMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                lightFileID = (byte)sendData.ArgumentMap["FileID"][0];
                lightISOOption = (byte)sendData.ArgumentMap["ISOOpt"][0];
                lightOffset = (byte[])sendData.ArgumentMap["Offset"][0];
                lightByteCount = (byte[])sendData.ArgumentMap["Length"][0];

                //------------------ Pull out the attributes and put it in the call
                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.ReadData(lightCommMode, lightISOOption, lightFileID, lightOffset, lightByteCount, out lightRxData));

                // Outputs use the same {value, Type} layout as inputs, so the caller can unpack
                // them alike. Because this Add comes after CheckSuccess, an exception from
                // CheckSuccess means no RxData entry exists and the initial Status -1 result is
                // returned.
                result.ArgumentMap.Add("RxData", new List<object> { lightRxData, typeof(byte[]) });
            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Reads the value held by FileID and returns the raw bytes under "Value", without
        /// converting them to a number.
        /// </summary>
        public DesData LightGetValue(DesData sendData)
        {
            DesData result = new DesData();
            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte lightCommMode;
                byte lightFileID = 0;
                byte[] lightValue = null;

                lightCommMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                lightFileID = (byte)sendData.ArgumentMap["FileID"][0];

                //------------------ Pull out the attributes and put it in the call
                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.GetValue(
                        lightCommMode, lightFileID, out lightValue));

                result.ArgumentMap.Add("Value", new List<object> { lightValue, typeof(byte[]) });
            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Credit, Debit and LimitedCredit share one shape: CommMode, FileID and a Value byte
        /// array, passed unchanged to the matching m_mfdfLight command. None of them returns data
        /// beyond the CheckSuccess result.
        /// </summary>
        public DesData LightCredit(DesData sendData)
        {
            DesData result = new DesData();
            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte lightCommMode;
                byte lightFileID = 0;
                byte[] lightValue = null;

                lightCommMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                lightFileID = (byte)sendData.ArgumentMap["FileID"][0];
                // Value is a raw byte array; its length and byte order are forwarded as received,
                // with no conversion here.
                lightValue = (byte[])sendData.ArgumentMap["Value"][0];

                //------------------ Pull out the attributes and put it in the call
                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.Credit(
                        lightCommMode, lightFileID, lightValue));

            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Same argument keys and flow as LightCredit; only the m_mfdfLight command differs.
        /// </summary>
        public DesData LightDebit(DesData sendData)
        {
            DesData result = new DesData();
            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte lightCommMode;
                byte lightFileID = 0;
                byte[] lightValue = null;

                lightCommMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                lightFileID = (byte)sendData.ArgumentMap["FileID"][0];
                lightValue = (byte[])sendData.ArgumentMap["Value"][0];
                //------------------ Pull out the attributes and put it in the call

                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.Debit(
                        lightCommMode, lightFileID, lightValue));

            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Same argument keys and flow as LightCredit and LightDebit, calling LimitedCredit
        /// instead.
        /// </summary>
        public DesData LightLimitedCredit(DesData sendData)
        {
            DesData result = new DesData();
            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte lightCommMode;
                byte lightFileID = 0;
                byte[] lightValue = null;

                lightCommMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                lightFileID = (byte)sendData.ArgumentMap["FileID"][0];
                lightValue = (byte[])sendData.ArgumentMap["Value"][0];
                //------------------ Pull out the attributes and put it in the call

                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.LimitedCredit(
                        lightCommMode, lightFileID, lightValue));

            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Reads RecordCount records of RecordSize bytes from FileID, starting at RecordNo. The
        /// keys differ from those of the record write methods: this one uses "RecordNo", while
        /// LightUpdateRecord uses "RecNo". ISOOpt is taken from the request, which
        /// LightISOReadRecords sets to 0x01 before calling here.
        /// </summary>
        public DesData LightReadRecord(DesData sendData)
        {
            DesData result = new DesData();
            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte lightCommMode = 0;
                byte lightFileID = 0;
                byte lightISOOption = 0;
                byte[] lightRecordNo = null;
                byte[] lightRecordCount = null;
                byte[] lightRecordSize = null;
                byte[] lightRxData = null;

                lightCommMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                lightISOOption = (byte)sendData.ArgumentMap["ISOOpt"][0];
                lightFileID = (byte)sendData.ArgumentMap["FileID"][0];
                lightRecordNo = (byte[])sendData.ArgumentMap["RecordNo"][0];
                lightRecordCount = (byte[])sendData.ArgumentMap["RecordCount"][0];
                lightRecordSize = (byte[])sendData.ArgumentMap["RecordSize"][0];
                // All three record parameters stay byte arrays and are passed in read order, with
                // the received records returned through lightRxData.
                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.ReadRecords(
                    lightCommMode, lightISOOption, lightFileID, lightRecordNo, lightRecordCount, lightRecordSize, out lightRxData));

                // Stored under "RxData", the same key LightReadData uses, so callers can unpack
                // file reads and record reads in one way.
                result.ArgumentMap.Add("RxData", new List<object> { lightRxData, typeof(byte[]) });
            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }

            return result;
        }

        /// <summary>
        /// Writes WriteDataBytes to record file FileID using the same Offset, Length and
        /// WriteDataBytes keys as LightWriteData. LightISOAppendRecord routes here with ISOOpt
        /// forced to 0x01.
        /// </summary>
        public DesData LightWriteRecord(DesData sendData)
        {
            DesData result = new DesData();
            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte lightCommMode;
                byte lightISOOption = 0;
                byte lightFileID = 0;
                byte[] lightOffset = null;
                byte[] lightByteCount = null;
                byte[] lightTxData;

                lightCommMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                lightISOOption = (byte)sendData.ArgumentMap["ISOOpt"][0];
                lightFileID = (byte)sendData.ArgumentMap["FileID"][0];
                lightOffset = (byte[])sendData.ArgumentMap["Offset"][0];
                lightByteCount = (byte[])sendData.ArgumentMap["Length"][0];
                lightTxData = (byte[])sendData.ArgumentMap["WriteDataBytes"][0];
                // As in LightWriteData, the data goes before the length in the call, although
                // Length is read first.
                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.WriteRecord(lightCommMode, lightISOOption, lightFileID, lightOffset, lightTxData, lightByteCount));
            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }

            return result;
        }

        /// <summary>
        /// Only FileID is read. ClearRecordFile takes just the file number, so no CommMode or
        /// ISOOpt key is needed in the request.
        /// </summary>
        public DesData LightClearRecord(DesData sendData)
        {
            DesData result = new DesData();
            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte lightFileID = 0;

                lightFileID = (byte)sendData.ArgumentMap["FileID"][0];
                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.ClearRecordFile(lightFileID));
            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Commits with the Option byte and returns the two out buffers, TMC and TMV, as separate
        /// entries.
        /// </summary>
        public DesData LightCommit(DesData sendData)
        {
            DesData result = new DesData();

            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte lightCommitOption = 0;
                byte[] lightTMC = null;
                byte[] lightTMV = null;

                lightCommitOption = (byte)sendData.ArgumentMap["Option"][0];

                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.CommitTransaction(lightCommitOption, out lightTMC, out lightTMV));

                // Both entries are added after CheckSuccess, so on any exception neither key is
                // present in the returned result.
                result.ArgumentMap.Add("TMC", new List<object> { lightTMC, typeof(byte[]) });
                result.ArgumentMap.Add("TMV", new List<object> { lightTMV, typeof(byte[]) });
            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// sendData is not read at all; the abort takes no arguments, so any request object works.
        /// </summary>
        public DesData LightAbort(DesData sendData)
        {
            DesData result = new DesData();

            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.AbortTransaction());
            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// All seven arguments are read before the overload is chosen. Each key, including
        /// TMCLimitLength and TMCLimit, must therefore be present and boxed as the right type even
        /// when its value is not used by the chosen call.
        /// </summary>
        public DesData LightChangeFileSettings(DesData sendData)
        {
            DesData result = new DesData();

            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte lightComOption = 0;
                byte lightMFM = 0;
                byte lightFileID = 0;
                byte lightCommMode = 0;
                byte[] lightAccessBytes;
                byte lightTMCLimitLength;
                byte[] lightTMCLimit;

                lightComOption = (byte)sendData.ArgumentMap["Option"][0];
                lightMFM = (byte)sendData.ArgumentMap["MFM"][0];
                lightFileID = (byte)sendData.ArgumentMap["FileID"][0];
                lightCommMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                lightAccessBytes = (byte[])sendData.ArgumentMap["AccessBytes"][0];
                lightTMCLimitLength = (byte)sendData.ArgumentMap["TMCLimitLength"][0];
                lightTMCLimit = (byte[])sendData.ArgumentMap["TMCLimit"][0];

                // MFM equal to 1 selects the overload that also receives the MFM byte. Any other
                // value, for example 0 or 2, calls the overload without it, so MFM itself is not
                // forwarded in that case.
                if (lightMFM == 1)
                {
                    result = CheckSuccess(CommObjects.Instance.m_mfdfLight.ChangeFileSettings(
                            lightComOption, lightMFM, lightFileID, lightCommMode, lightAccessBytes, lightTMCLimitLength, lightTMCLimit));
                }
                else
                {
                    result = CheckSuccess(CommObjects.Instance.m_mfdfLight.ChangeFileSettings(
                            lightComOption, lightFileID, lightCommMode, lightAccessBytes, lightTMCLimitLength, lightTMCLimit));
                }
            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Lists the file identifiers and returns them as one byte array under "FileIDs". Its
        /// general catch resets the transaction state and leaves ProcessingTime untouched, whereas
        /// most methods here blank ProcessingTime instead.
        /// </summary>
        public DesData LightGetFileIDs(DesData sendData)
        {
            DesData result = new DesData();

            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte[] FileIDs = null;

                // No arguments are read from sendData; the list comes back only through the out
                // parameter.
                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.GetFileIDs(out FileIDs));

                result.ArgumentMap.Add("FileIDs", new List<object> { FileIDs, typeof(byte[]) });

            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }

            return result;
        }

        /// <summary>
        /// Same shape as LightGetFileIDs but calls GetISOFileIDs and stores the result under
        /// "ISOFileIDs". Its general catch blanks ProcessingTime, like most of the other methods.
        /// </summary>
        public DesData LightGetISOFileIDs(DesData sendData)
        {
            DesData result = new DesData();

            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte[] ISOFileIDs = null;

                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.GetISOFileIDs(out ISOFileIDs));

                result.ArgumentMap.Add("ISOFileIDs", new List<object> { ISOFileIDs, typeof(byte[]) });

            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Deletes FileID; that single byte is the only value read from the request.
        /// </summary>
        public DesData LightDeleteFile(DesData sendData)
        {
            DesData result = new DesData();

            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte lightFileID = 0;

                lightFileID = (byte)sendData.ArgumentMap["FileID"][0];
                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.DeleteFile(lightFileID));

            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }

        /// <summary>
        /// Returns the raw version bytes under "VersionInfo" without parsing them into separate
        /// fields.
        /// </summary>
        public DesData LightGetVersion(DesData sendData)
        {
            DesData result = new DesData();

            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {


                byte[] versionInfo = null;
                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.GetVersion(out versionInfo));

                result.ArgumentMap.Add("VersionInfo", new List<object> { versionInfo, typeof(byte[]) });
            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }

            return result;
        }

        /// <summary>
        /// Sends the Option byte and the Data bytes to SetConfiguration, with no output entries
        /// added.
        /// </summary>
        public DesData LightSetConfiguration(DesData sendData)
        {
            DesData result = new DesData();
            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte lightOption;
                byte[] lightData;

                lightOption = (byte)sendData.ArgumentMap["Option"][0];
                // Data is cloned before the call, so SetConfiguration works on a separate array
                // and cannot alter the caller's request. A null Data makes Clone throw
                // NullReferenceException, which the general catch reports.
                lightData = (byte[])(((byte[])sendData.ArgumentMap["Data"][0]).Clone());

                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.SetConfiguration(lightOption, lightData));
            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }

            return result;
        }

        /// <summary>
        /// Passes Option, Selector, FID, DFName and ExtendedLenAPDU to IsoSelectFile and returns
        /// its out buffer under "FCI". FID and DFName are both byte arrays read from the request.
        /// </summary>
        public DesData LightISOSelectFile(DesData sendData)
        {
            DesData result = new DesData();

            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte lightOption = 0;
                byte lightSelector = 0;
                byte[] lightFID = null;
                byte[] lightDFName = null;
                byte lightDFNameLength = 0;
                byte lightExtendedLenAPDU = 0;
                byte[] lightFCI = null;
                lightOption = (byte)sendData.ArgumentMap["Option"][0];
                lightSelector = (byte)sendData.ArgumentMap["Selector"][0];
                lightFID = (byte[])sendData.ArgumentMap["FID"][0];
                lightDFName = (byte[])sendData.ArgumentMap["DFName"][0];
                lightDFNameLength = (byte)sendData.ArgumentMap["DFNameLength"][0];
                lightExtendedLenAPDU = (byte)sendData.ArgumentMap["ExtendedLenAPDU"][0];

                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.IsoSelectFile(lightOption, lightSelector, lightFID, lightDFName, lightExtendedLenAPDU, out lightFCI));

                result.ArgumentMap.Add("FCI", new List<object> { lightFCI, typeof(byte[]) });
            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }

            return result;
        }

        /// <summary>
        /// Reads binary data in ISO form. The arguments have mixed widths: Offset and sFID are
        /// bytes, Option is a UInt16 and BytestoRead is a UInt32. Each must be boxed as exactly
        /// that type, or unboxing throws.
        /// </summary>
        public DesData LightISOReadBinary(DesData sendData)
        {
            DesData result = new DesData();

            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte lightOffset = 0;
                UInt16 lightOption = 0;
                byte lightSFID = 0;
                UInt32 lightByteCount = 0;
                byte[] lightDataBuffer = null;

                // Offset here is a single byte, unlike the byte-array Offset of LightReadData, so
                // the value range is 0 to 255.
                lightOffset = (byte)sendData.ArgumentMap["Offset"][0];
                lightOption = (UInt16)sendData.ArgumentMap["Option"][0];
                lightSFID = (byte)sendData.ArgumentMap["sFID"][0];
                lightByteCount = (UInt32)sendData.ArgumentMap["BytestoRead"][0];

                // The UInt32 count is narrowed with (byte), which in the default unchecked context
                // keeps only the low 8 bits: 200 stays 200, 256 becomes 0 and 300 becomes 44. The
                // call also takes Option before Offset, the reverse of the read order above.
                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.IsoReadBinary(lightOption, lightOffset, lightSFID, (byte)lightByteCount, out lightDataBuffer));

                result.ArgumentMap.Add("DataBuffer", new List<object> { lightDataBuffer, typeof(byte[]) });
            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }

            return result;
        }
        /// <summary>
        /// Writes UpdateData at a one-byte Offset within the file named by sFID. The array is
        /// passed as given, with no separate length argument.
        /// </summary>
        public DesData LightISOUpdateBinary(DesData sendData)
        {
            DesData result = new DesData();

            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte lightOffset = 0;
                byte lightSFID = 0;
                byte[] lightUpdateData;

                lightOffset = (byte)sendData.ArgumentMap["Offset"][0];
                lightSFID = (byte)sendData.ArgumentMap["sFID"][0];
                lightUpdateData = (byte[])sendData.ArgumentMap["UpdateData"][0];

                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.IsoUpdateBinary(lightOffset, lightSFID, lightUpdateData));
            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }

            return result;
        }

        /// <summary>
        /// The ISO record commands are the record commands above sent in ISO escape format: they
        /// read the same arguments, with "ISOOpt" set to 0x01.
        /// </summary>
        public DesData LightISOReadRecords(DesData sendData)
        {
            return LightReadRecord(WithISOOption(sendData));
        }

        public DesData LightISOUpdateRecord(DesData sendData)
        {
            // Routes to LightUpdateRecord, so RecNo, Offset, Length, WriteDataBytes, CommMode and
            // FileID must be supplied as for that method.
            return LightUpdateRecord(WithISOOption(sendData));
        }

        public DesData LightISOAppendRecord(DesData sendData)
        {
            // The append form goes through LightWriteRecord and needs that method's Offset, Length
            // and WriteDataBytes keys.
            return LightWriteRecord(WithISOOption(sendData));
        }

        /// <summary>
        /// Sets the ISOOpt entry on the caller's own request object, not a copy. If the caller
        /// reuses the same sendData afterwards, it still carries ISOOpt 0x01. The entry keeps the
        /// {value, Type} layout, so the (byte) unboxing in the record methods succeeds.
        /// </summary>
        private static DesData WithISOOption(DesData sendData)
        {
            sendData.ArgumentMap["ISOOpt"] = new List<object> { (byte)0x01, typeof(byte) };
            return sendData;
        }

        /// <summary>
        /// Reads the signature with the option fixed at 0x00; nothing is taken from sendData.
        /// </summary>
        public DesData LightReadSignature(DesData sendData)
        {
            DesData result = new DesData();

            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte lightOption = 0;
                byte[] lightData = null;
                lightOption = 0x00;
                // Whatever Option the request might carry is ignored, because the value is set
                // here rather than read.
                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.ReadSign(lightOption, out lightData));
                if (lightData != null)
                {
                    // The returned bytes are cloned so the reply holds its own array. A null
                    // buffer is still recorded under "Data" as null, so the key is present in both
                    // branches once CheckSuccess returns.
                    result.ArgumentMap.Add("Data", new List<object> { lightData.Clone(), typeof(byte[]) });
                }
                else
                {
                    result.ArgumentMap.Add("Data", new List<object> { null, typeof(byte[]) });
                }
            }
            catch (DesException error)
            {
                // In this method the DesException path blanks ProcessingTime without resetting the
                // transaction state, and the general path below does both. This is the reverse of
                // the pattern in most other methods of this region.
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                result.ProcessingTime = "";
                return result;
            }
            return result;
        }
        /// <summary>
        /// Authenticates with the EV2 scheme. All nine common arguments are read before anything is
        /// sent, so a missing or mistyped key fails before any authentication call. The transaction
        /// marker is not set to UNKNOWN at the start; it is set just before AuthenticateEv2.
        /// </summary>
        public DesData EV2First_OR_NonFirstAuthenticateLight(DesData sendData)
        {
            DesData result = new DesData();
            result.Status = -1;
            try
            {
                // Each value must be boxed as the exact type of its cast: FirstAuthentication a
                // byte, DivOption a UInt16, UseSWKeyStore a bool, the key numbers and version
                // bytes, DivInput and PcdCaps byte arrays, and KeyType a string.
                byte firstAuth = (byte)sendData.ArgumentMap["FirstAuthentication"][0];
                UInt16 divOption = (UInt16)sendData.ArgumentMap["DivOption"][0];
                bool useSWKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                byte cardKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                byte[] pcdCaps = (byte[])sendData.ArgumentMap["PcdCaps"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];

                // With UseSWKeyStore true, the SWKey bytes are first passed to FormatSetKey with
                // KeyNo, KeyVersion and KeyType. The DesData it returns is replaced by the
                // CheckSuccess result below, so only an exception thrown by it stops the
                // authentication.
                if (useSWKeyStore)
                {
                    byte[] SWKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    result = FormatSetKey(result, SWKey, keyVersion, keyNo, keyType);
                }

                byte[] pcdCapsOut = null;
                byte[] pdCapsOut = null;


                // Only FirstAuthentication equal to 1 marks a first authentication. 0 and any
                // other value, such as 3, are marked non-first, while the byte itself is still
                // passed to AuthenticateEv2 unchanged.
                if (firstAuth == (byte)1)
                {
                    CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.AUTHEV2_FIRST_LIGHT;
                }
                else
                {
                    CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.AUTHEV2_NONFIRST_LIGHT;
                }
                // LRPFirst_OR_NonFirstAuthenticate makes the identical AuthenticateEv2 call; the
                // two methods differ only in which transaction marker they set beforehand.
                result = CheckSuccess(
                    CommObjects.Instance.m_mfdfLight.AuthenticateEv2(firstAuth, divOption, keyNo,
                                                                      keyVersion, cardKeyNo, divInput, pcdCaps, out pcdCapsOut, out pdCapsOut)
                    );

                // The two out buffers are returned under "PcdCapsOut" and "PdCapsOut" after
                // CheckSuccess succeeds.
                result.ArgumentMap.Add("PcdCapsOut", new List<object> { pcdCapsOut, typeof(byte[]) });
                result.ArgumentMap.Add("PdCapsOut", new List<object> { pdCapsOut, typeof(byte[]) });

            }
            catch (DesException error)
            {
                // Besides resetting the transaction marker, this path also calls
                // Reset_DES_Log_vars. Only the DesException path does this; other exceptions call
                // neither reset.
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                Reset_DES_Log_vars();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }

            return result;
        }
        /// <summary>
        /// Uses the same argument keys, key-store handling and AuthenticateEv2 call as
        /// EV2First_OR_NonFirstAuthenticateLight. It differs only in which FirstAuthentication
        /// value counts as first and which markers are set.
        /// </summary>
        public DesData LRPFirst_OR_NonFirstAuthenticate(DesData sendData)
        {
            DesData result = new DesData();
            result.Status = -1;
            try
            {
                byte firstAuth = (byte)sendData.ArgumentMap["FirstAuthentication"][0];
                UInt16 divOption = (UInt16)sendData.ArgumentMap["DivOption"][0];
                bool useSWKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                byte cardKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                byte[] pcdCaps = (byte[])sendData.ArgumentMap["PcdCaps"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];

                if (useSWKeyStore)
                {
                    // As in the EV2 method, SWKey is read only when UseSWKeyStore is true, so the
                    // key may be absent otherwise.
                    byte[] SWKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    result = FormatSetKey(result, SWKey, keyVersion, keyNo, keyType);
                }

                byte[] pcdCapsOut = null;
                byte[] pdCapsOut = null;

                // Here the value 3 marks a first authentication and everything else, including 1,
                // is marked non-first. Sending 1 to this method therefore calls AuthenticateEv2
                // with 1 but records AUTHLRP_NONFIRST.
                if (firstAuth == (byte)3)
                {
                    CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.AUTHLRP_FIRST;
                }
                else
                {
                    CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.AUTHLRP_NONFIRST;
                }
                result = CheckSuccess(
                    CommObjects.Instance.m_mfdfLight.AuthenticateEv2(firstAuth, divOption, keyNo, keyVersion,
                                                                          cardKeyNo, divInput, pcdCaps, out pcdCapsOut, out pdCapsOut)
                    );

                result.ArgumentMap.Add("PcdCapsOut", new List<object> { pcdCapsOut, typeof(byte[]) });
                result.ArgumentMap.Add("PdCapsOut", new List<object> { pdCapsOut, typeof(byte[]) });

            }
            catch (DesException error)
            {
                // Resets both the transaction marker and the log variables on a card error,
                // matching the EV2 method.
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                Reset_DES_Log_vars();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }

            return result;

        }

        /// <summary>
        /// Updates part of one record: RecNo picks the record, Offset and Length the span within
        /// it, and WriteDataBytes the new bytes. LightISOUpdateRecord also calls this method after
        /// setting ISOOpt.
        /// </summary>
        public DesData LightUpdateRecord(DesData sendData)
        {
            DesData result = new DesData();

            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte lightCommMode;
                byte lightISOOption = 0;
                byte lightFileID = 0;
                byte[] lightRecNo;
                byte[] lightOffset;
                byte[] lightByteCount;
                byte[] lightTxData;
                
                lightCommMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                lightISOOption = (byte)sendData.ArgumentMap["ISOOpt"][0];
                lightFileID = (byte)sendData.ArgumentMap["FileID"][0];
                lightRecNo = (byte[])sendData.ArgumentMap["RecNo"][0];
                lightOffset = (byte[])sendData.ArgumentMap["Offset"][0];
                lightByteCount = (byte[])sendData.ArgumentMap["Length"][0];
                lightTxData = (byte[])sendData.ArgumentMap["WriteDataBytes"][0];

                // Arguments go in the order record number, offset, data, then length, so the
                // length again follows the data.
                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.UpdateRecord(lightCommMode, lightISOOption, lightFileID, lightRecNo, lightOffset, lightTxData, lightByteCount
                        ));
            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }

            return result;
        }
        /// <summary>
        /// Reads the configuration item selected by the UInt16 Config value and returns it under
        /// "Value" as a UInt16, not as a byte array like the other outputs.
        /// </summary>
        public DesData LightUtilitiesGetConfig(DesData sendData)
        {
            DesData result = new DesData();

            result.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                UInt16 lightConfig = 0;
                // Passed by ref and preset to 0, so if GetConfig does not write it, the reply
                // carries 0.
                UInt16 lightGetConfigValue = 0;
                
                lightConfig = (UInt16)sendData.ArgumentMap["Config"][0];
                
                result = CheckSuccess(CommObjects.Instance.m_mfdfLight.GetConfig(lightConfig, ref lightGetConfigValue));

                // The entry's Type is typeof(UInt16), so callers must unbox it as UInt16 rather
                // than as a byte or int.
                result.ArgumentMap.Add("Value", new List<object> { lightGetConfigValue, typeof(UInt16) });
            }
            catch (DesException error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception error)
            {
                result.Status = -1;
                result.ErrorMessage = error.Message;
                result.ProcessingTime = "";
                return result;
            }

            return result;
        }
        #endregion
    }
}
