/*
 * Turns request objects into single card commands for creating record and value files, reading and
 * writing records, data and values, committing or aborting a transaction, listing files and
 * applications, setting configuration, and ISO challenge and authentication. Each method reads its
 * arguments from sendData.ArgumentMap by key, using element 0 of each entry as the value. It sets
 * the shared des_current_transaction marker to UNKNOWN, makes one call on
 * CommObjects.Instance.m_mfdf, and hands that call's return value to CheckSuccess, whose DesData
 * becomes the result. Any output byte array is then added to the result's map as a value and type
 * pair. The ISO methods can first load a key into the shared software key store. Exceptions become
 * a DesData with Status -1 and the exception message, and most DesException handlers also call
 * Reset_DES_Current_Transaction.
 */
using BraviNor.KeyStore;
using System;
using System.Collections.Generic;

namespace ActionService
{
    // This class implements the methods of DES Dao, an access layer to MIFARE DESFire (c) specific function set.
    // It wraps the function calls to different MIFARE DESFire platforms.
    public partial class AccessDesDao : IDesDao
    {
        #region DES Read/Write Functions

        /// <summary>
        /// Creates a linear record file from seven arguments and passes them to the card layer in
        /// the order they are read. ISOFileID, AccessBytes, RecordSize and MaxRecords go through as
        /// the caller's byte arrays, so their length and byte order are whatever the card layer
        /// expects.
        /// </summary>
        public DesData CreateLinearRecordFile(DesData sendData)
        {
            // The preset Status of -1 is what the caller sees if anything throws before
            // CheckSuccess returns, because until then outData is still this fresh object.
            DesData outData = new DesData();
            outData.Status = -1;
            // The shared marker is cleared before any argument is read. Even a request that fails
            // on a missing argument therefore leaves it at UNKNOWN rather than holding the
            // previous command's value.
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                // Element 0 of a map entry is cast by unboxing. A boxed int or any type other than
                // byte throws InvalidCastException, which the general handler below turns into
                // Status -1 without resetting the transaction.
                byte isoOption = (byte)sendData.ArgumentMap["ISOOption"][0];
                byte fileID = (byte)sendData.ArgumentMap["FileID"][0];
                byte[] isoFileID = ((byte[])(sendData.ArgumentMap["ISOFileID"][0]));
                // The communication mode key comes from the DES_String_CommMode member rather than
                // a literal. Every method in this part that takes a mode reads the same key.
                byte commMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                byte[] accessBytes = ((byte[])(sendData.ArgumentMap["AccessBytes"][0]));
                byte[] recordSize = ((byte[])(sendData.ArgumentMap["RecordSize"][0]));
                byte[] maxRecords = ((byte[])(sendData.ArgumentMap["MaxRecords"][0]));

                // Whatever DesData CheckSuccess returns replaces the preset object, so its Status
                // and fields are what the caller receives on the normal path.
                outData = CheckSuccess(CommObjects.Instance.m_mfdf.CreateLinearRecordFile(
                    isoOption,
                    fileID,
                    isoFileID,
                    commMode,
                    accessBytes,
                    recordSize,
                    maxRecords));
            }
            catch (DesException ex)
            {
                // Card-layer errors are reported with the exception text, and the shared
                // transaction state is reset before returning.
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }
            catch (Exception ex)
            {
                // Any other exception, such as a bad cast or a missing argument, also yields
                // Status -1 but clears ProcessingTime and leaves the transaction state as it is.
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                outData.ProcessingTime = "";
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Takes the same seven argument keys, in the same order, as CreateLinearRecordFile and
        /// differs only in the card call. A renamed key has to be changed in both methods.
        /// </summary>
        public DesData CreateCyclicRecordFile(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte isoOption = (byte)sendData.ArgumentMap["ISOOption"][0];
                byte fileID = (byte)sendData.ArgumentMap["FileID"][0];
                byte[] isoFileID = ((byte[])(sendData.ArgumentMap["ISOFileID"][0]));
                byte commMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                byte[] accessBytes = ((byte[])(sendData.ArgumentMap["AccessBytes"][0]));
                byte[] recordSize = ((byte[])(sendData.ArgumentMap["RecordSize"][0]));
                byte[] maxRecords = ((byte[])(sendData.ArgumentMap["MaxRecords"][0]));

                outData = CheckSuccess(CommObjects.Instance.m_mfdf.CreateCyclicRecordFile(
                    isoOption,
                    fileID,
                    isoFileID,
                    commMode,
                    accessBytes,
                    recordSize,
                    maxRecords));
            }
            catch (DesException ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                outData.ProcessingTime = "";
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Creates a value file. LowerLimit, UpperLimit and InitialValue are passed on as the
        /// caller's byte arrays. LtdCreditEnable is a single boxed byte, not an array.
        /// </summary>
        public DesData CreateValueFile(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte fileID = (byte)sendData.ArgumentMap["FileID"][0];
                byte commMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                byte[] accessBytes = ((byte[])(sendData.ArgumentMap["AccessBytes"][0]));
                byte[] lowerLimit = ((byte[])(sendData.ArgumentMap["LowerLimit"][0]));
                byte[] upperLimit = ((byte[])(sendData.ArgumentMap["UpperLimit"][0]));
                byte[] initialValue = ((byte[])(sendData.ArgumentMap["InitialValue"][0]));
                byte ltdCreditEnable = (byte)sendData.ArgumentMap["LtdCreditEnable"][0];

                outData = CheckSuccess(CommObjects.Instance.m_mfdf.CreateValueFile(
                    fileID,
                    commMode,
                    accessBytes,
                    lowerLimit,
                    upperLimit,
                    initialValue,
                    ltdCreditEnable));
            }
            catch (DesException ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                outData.ProcessingTime = "";
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Reads Length bytes starting at Offset from a data file. Both are byte arrays handed
        /// unchanged to the card layer. The bytes read are returned under "RxData".
        /// </summary>
        public DesData ReadData(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte commMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                byte fileID = (byte)sendData.ArgumentMap["FileID"][0];
                byte[] offset = ((byte[])(sendData.ArgumentMap["Offset"][0]));
                byte[] length = ((byte[])(sendData.ArgumentMap["Length"][0]));

                byte[] RxData;

                outData = CheckSuccess(CommObjects.Instance.m_mfdf.ReadData(
                    commMode,
                    fileID,
                    offset,
                    length,
                    out RxData));

                // The output entry has the same shape as the inputs, a list of the array and
                // typeof(byte[]), so a caller reads element 0. It is added only if CheckSuccess
                // returns without throwing.
                outData.ArgumentMap.Add("RxData", new List<object>() { RxData, typeof(byte[]) });
            }
            catch (DesException ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                outData.ProcessingTime = "";
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Reads the current value of a value file. It is returned under "Value", the same key that
        /// Credit, Debit and LimitedCredit read their amount from.
        /// </summary>
        public DesData GetValue(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte commMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                byte fileID = (byte)sendData.ArgumentMap["FileID"][0];

                byte[] value;

                outData = CheckSuccess(CommObjects.Instance.m_mfdf.GetValue(
                    commMode,
                    fileID,
                    out value));

                outData.ArgumentMap.Add("Value", new List<object>() { value, typeof(byte[]) });
            }
            catch (DesException ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                outData.ProcessingTime = "";
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Credits a value file by the amount in the "Value" byte array, passed to the card layer
        /// unchanged. Nothing is returned beyond what CheckSuccess produces.
        /// </summary>
        public DesData Credit(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte commMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                byte fileID = (byte)sendData.ArgumentMap["FileID"][0];
                byte[] value = ((byte[])(sendData.ArgumentMap["Value"][0]));

                outData = CheckSuccess(CommObjects.Instance.m_mfdf.Credit(
                    commMode,
                    fileID,
                    value));
            }
            catch (DesException ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                outData.ProcessingTime = "";
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Has the same shape as Credit, with the amount again taken from "Value", but calls the
        /// card layer's Debit.
        /// </summary>
        public DesData Debit(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte commMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                byte fileID = (byte)sendData.ArgumentMap["FileID"][0];
                byte[] value = ((byte[])(sendData.ArgumentMap["Value"][0]));

                outData = CheckSuccess(CommObjects.Instance.m_mfdf.Debit(
                    commMode,
                    fileID,
                    value));
            }
            catch (DesException ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                outData.ProcessingTime = "";
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Has the same argument keys as Credit and Debit and calls LimitedCredit on the card
        /// layer.
        /// </summary>
        public DesData LimitedCredit(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte commMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                byte fileID = (byte)sendData.ArgumentMap["FileID"][0];
                byte[] value = ((byte[])(sendData.ArgumentMap["Value"][0]));

                outData = CheckSuccess(CommObjects.Instance.m_mfdf.LimitedCredit(
                    commMode,
                    fileID,
                    value));
            }
            catch (DesException ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                outData.ProcessingTime = "";
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Reads records from a record file through the card layer's ReadRecords. The count is read
        /// under the key "NoofRecords", spelled exactly that way, and RecordSize is passed
        /// alongside it. The returned bytes appear under "RxData", as in ReadData.
        /// </summary>
        public DesData ReadRecord(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte commMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                byte fileID = (byte)sendData.ArgumentMap["FileID"][0];
                byte[] offset = ((byte[])(sendData.ArgumentMap["Offset"][0]));
                byte[] noOfRecords = ((byte[])(sendData.ArgumentMap["NoofRecords"][0]));
                byte[] recordSize = ((byte[])(sendData.ArgumentMap["RecordSize"][0]));

                byte[] RxData;

                outData = CheckSuccess(CommObjects.Instance.m_mfdf.ReadRecords(
                    commMode,
                    fileID,
                    offset,
                    noOfRecords,
                    recordSize,
                    out RxData));

                outData.ArgumentMap.Add("RxData", new List<object>() { RxData, typeof(byte[]) });
            }
            catch (DesException ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                outData.ProcessingTime = "";
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Writes record data from WriteDataBytes at Offset, with Length read separately from the
        /// map.
        /// </summary>
        public DesData WriteRecord(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte commMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                byte fileID = (byte)sendData.ArgumentMap["FileID"][0];
                byte[] offset = ((byte[])(sendData.ArgumentMap["Offset"][0]));
                byte[] length = ((byte[])(sendData.ArgumentMap["Length"][0]));
                byte[] writeDataBytes = ((byte[])(sendData.ArgumentMap["WriteDataBytes"][0]));

                // The card call's argument order differs from the order the values are read: the
                // data array comes before the length. Keep this order if either side changes.
                outData = CheckSuccess(CommObjects.Instance.m_mfdf.WriteRecord(
                    commMode,
                    fileID,
                    offset,
                    writeDataBytes,
                    length));
            }
            catch (DesException ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                outData.ProcessingTime = "";
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Clears a record file identified only by FileID, using the card layer's ClearRecordFile.
        /// </summary>
        public DesData ClearRecord(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte fileID = (byte)sendData.ArgumentMap["FileID"][0];

                outData = CheckSuccess(CommObjects.Instance.m_mfdf.ClearRecordFile(
                    fileID));
            }
            catch (DesException ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                outData.ProcessingTime = "";
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Commits the pending transaction on the card. sendData is not read, so any request
        /// object, even one with an empty map, works.
        /// </summary>
        public DesData Commit(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                outData = CheckSuccess(CommObjects.Instance.m_mfdf.CommitTransaction());
            }
            catch (DesException ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                outData.ProcessingTime = "";
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Aborts the pending transaction and ignores sendData. It has one handler for all
        /// exceptions, so both card errors and other failures reset the transaction state, and
        /// ProcessingTime is left as it was.
        /// </summary>
        public DesData Abort(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                outData = CheckSuccess(CommObjects.Instance.m_mfdf.AbortTransaction());
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Changes a file's settings from Option, FileID, the communication mode and AccessBytes.
        /// Like Abort, its single handler resets the transaction state for every exception,
        /// including bad casts.
        /// </summary>
        public DesData ChangeFileSettings(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte option = (byte)sendData.ArgumentMap["Option"][0];
                byte fileID = (byte)sendData.ArgumentMap["FileID"][0];
                byte commMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                byte[] accessBytes = ((byte[])(sendData.ArgumentMap["AccessBytes"][0]));

                outData = CheckSuccess(CommObjects.Instance.m_mfdf.ChangeFileSettings(
                    option,
                    fileID,
                    commMode,
                    accessBytes));
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Lists the file identifiers of the current application under "FileIDs". Unlike most
        /// methods here, both of its handlers reset the transaction state.
        /// </summary>
        public DesData GetFileIDs(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte[] buffer = null;

                outData = CheckSuccess(CommObjects.Instance.m_mfdf.GetFileIDs(
                    out buffer));

                outData.ArgumentMap.Add("FileIDs", new List<object>() { buffer, typeof(byte[]) });
            }
            catch (DesException ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Lists ISO file identifiers under "ISOFileIDs". Its error handling follows the common
        /// two-handler pattern.
        /// </summary>
        public DesData GetISOFileIDs(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte[] buffer = null;

                outData = CheckSuccess(CommObjects.Instance.m_mfdf.GetISOFileIDs(
                    out buffer));

                outData.ArgumentMap.Add("ISOFileIDs", new List<object>() { buffer, typeof(byte[]) });
            }
            catch (DesException ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                outData.ProcessingTime = "";
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Deletes the file given by FileID. Only that one argument is read.
        /// </summary>
        public DesData DeleteFile(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte fileID = (byte)sendData.ArgumentMap["FileID"][0];

                outData = CheckSuccess(CommObjects.Instance.m_mfdf.DeleteFile(
                    fileID));
            }
            catch (DesException ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                outData.ProcessingTime = "";
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Returns the card's version bytes under "VersionInfo" and does not read sendData. Its one
        /// handler sets the message and resets the transaction but leaves Status as outData holds
        /// it: -1 if the failure came before CheckSuccess returned, otherwise whatever CheckSuccess
        /// set.
        /// </summary>
        public DesData GetVersion(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte[] versionInfo = null;

                outData = CheckSuccess(CommObjects.Instance.m_mfdf.GetVersion(
                    out versionInfo));

                outData.ArgumentMap.Add("VersionInfo", new List<object>() { versionInfo, typeof(byte[]) });
            }
            catch (Exception ex)
            {
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Requests the application names with the given Option. The raw buffer is returned under
        /// "DFBuffer" for the caller to split into entries.
        /// </summary>
        public DesData GetDFNames(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte option = (byte)sendData.ArgumentMap["Option"][0];
                byte[] dfBuffer = null;
                byte[] dfInfoLen = null;

                outData = CheckSuccess(CommObjects.Instance.m_mfdf.GetDFNames(
                    option,
                    out dfBuffer));

                // These outputs are used to decode DF Buffer
                outData.ArgumentMap.Add("DFBuffer", new List<object>() { dfBuffer, typeof(byte[]) });
                outData.ArgumentMap.Add("DFInfoLen", new List<object>() { dfInfoLen, typeof(byte[]) });
            }
            catch (DesException ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                outData.ProcessingTime = "";
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Sends configuration data selected by Option to the card. ConfKeyATS is cloned so the
        /// card call works on its own copy. If that entry is not a byte array, the as cast yields
        /// null, Clone throws NullReferenceException, and the general handler returns Status -1.
        /// </summary>
        public DesData SetConfiguration(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte option = (byte)sendData.ArgumentMap["Option"][0];
                byte[] ConfigData = (sendData.ArgumentMap["ConfKeyATS"][0] as byte[]).Clone() as byte[];
                // DataLen is read before the card call. A missing or wrongly typed entry stops the
                // command even though only Option and the cloned data are sent.
                byte DataLen = (byte)sendData.ArgumentMap["DataLen"][0];

                outData = CheckSuccess(CommObjects.Instance.m_mfdf.SetConfiguration(
                            option,
                            ConfigData));
            }
            catch (DesException ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                outData.ProcessingTime = "";
                return outData;
            }

            return outData;
        }

        #endregion DES Read/Write Functions

        #region ISO Commands

        /// <summary>
        /// Optionally loads a software key, then asks the card for a random challenge of RPICC1Len
        /// bytes using key number KeyNo and KeyVersion. The challenge is returned under "RPICC1".
        /// </summary>
        public DesData ISOGetChallenge(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte rndLen = (byte)sendData.ArgumentMap["RPICC1Len"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyversion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStoreISO"][0];
                String keyType = (String)sendData.ArgumentMap["KeyType"][0];

                byte[] RPICC1 = null;

                // When UseSWKeyStoreISO is true, the SWKey bytes are written into key store entry
                // KeyNo at position 0 with KeyVersion before the card is contacted. When it is
                // false, the key store is not touched.
                if (useSwKeyStore)
                {
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];

                    // Key type names are matched exactly and case-sensitively. "TDEA - DESFire",
                    // "TDEA - ISO 10116(CRC16)" and "TDEA ISO 10116(CRC32)" all map to
                    // KT_TDEA_DESFIRE. "3 Key TDEA - ISO 10116" maps to KT_TKTDEA_ISO10116, and
                    // "AES 128" maps to KT_AES_ISO10116.
                    if (keyType == "TDEA - DESFire")
                    {
                        // The entry is formatted for the chosen type before the key is set, and
                        // both calls use the same type. The key is cloned so the key store
                        // receives its own copy of the caller's array.
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(keyNo, BraviNor.KeyStore.KeyType.KT_TDEA_DESFIRE));
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(keyNo, 0, BraviNor.KeyStore.KeyType.KT_TDEA_DESFIRE, swKey.Clone() as byte[], keyversion));
                    }
                    else if (keyType == "3 Key TDEA - ISO 10116")
                    {
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(keyNo, BraviNor.KeyStore.KeyType.KT_TKTDEA_ISO10116));
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(keyNo, 0, BraviNor.KeyStore.KeyType.KT_TKTDEA_ISO10116, swKey.Clone() as byte[], keyversion));
                    }
                    else if (keyType == "AES 128")
                    {
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(keyNo, BraviNor.KeyStore.KeyType.KT_AES_ISO10116));
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(keyNo, 0, BraviNor.KeyStore.KeyType.KT_AES_ISO10116, swKey.Clone() as byte[], keyversion));
                    }
                    else if (keyType == "TDEA - ISO 10116(CRC16)")
                    {
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(keyNo, BraviNor.KeyStore.KeyType.KT_TDEA_DESFIRE));
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(keyNo, 0, BraviNor.KeyStore.KeyType.KT_TDEA_DESFIRE, swKey.Clone() as byte[], keyversion));
                    }
                    else if (keyType == "TDEA ISO 10116(CRC32)")
                    {
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(keyNo, BraviNor.KeyStore.KeyType.KT_TDEA_DESFIRE));
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(keyNo, 0, BraviNor.KeyStore.KeyType.KT_TDEA_DESFIRE, swKey.Clone() as byte[], keyversion));
                    }
                    else
                    {
                        // Any other name, including a null KeyType, throws a DesException here.
                        // The DesException handler then returns Status -1 with this message and
                        // resets the transaction, and the card is never asked for a challenge.
                        throw new DesException("GUI,WRONG KEYTYPE");
                    }
                }

                // The results of the key store steps are overwritten here, so the returned object
                // reflects the challenge call.
                outData = CheckSuccess(CommObjects.Instance.m_mfdf.IsoGetChallenge(
                    keyNo,
                    keyversion,
                    rndLen,
                    out RPICC1));

                // ISOExternalAuth reads its challenge from the request under this same "RPICC1"
                // key name.
                outData.ArgumentMap.Add("RPICC1", new List<object>() { RPICC1, typeof(byte[]) });
            }
            catch (DesException ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                outData.ProcessingTime = "";
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Optionally loads a software key exactly as ISOGetChallenge does, then runs ISO
        /// authentication. KeyNo and KeyVersion name the key store entry, CardKeyNo names the key
        /// on the card, and IsPICCMasKey is passed as a byte flag.
        /// </summary>
        public DesData ISOAuth(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte cardKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyversion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte isPICCMasKey = (byte)sendData.ArgumentMap["IsPICCMasKey"][0];
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStoreISO"][0];
                String keyType = (String)sendData.ArgumentMap["KeyType"][0];                

                if (useSwKeyStore)
                {
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];

                    // This name-to-type mapping duplicates the one in ISOGetChallenge. A new or
                    // renamed key type must be added to both methods.
                    if (keyType == "TDEA - DESFire")
                    {
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(keyNo, BraviNor.KeyStore.KeyType.KT_TDEA_DESFIRE));
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(keyNo, 0, BraviNor.KeyStore.KeyType.KT_TDEA_DESFIRE, swKey.Clone() as byte[], keyversion));
                    }
                    else if (keyType == "3 Key TDEA - ISO 10116")
                    {
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(keyNo, BraviNor.KeyStore.KeyType.KT_TKTDEA_ISO10116));
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(keyNo, 0, BraviNor.KeyStore.KeyType.KT_TKTDEA_ISO10116, swKey.Clone() as byte[], keyversion));
                    }
                    else if (keyType == "AES 128")
                    {
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(keyNo, BraviNor.KeyStore.KeyType.KT_AES_ISO10116));
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(keyNo, 0, BraviNor.KeyStore.KeyType.KT_AES_ISO10116, swKey.Clone() as byte[], keyversion));
                    }
                    else if (keyType == "TDEA - ISO 10116(CRC16)")
                    {
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(keyNo, BraviNor.KeyStore.KeyType.KT_TDEA_DESFIRE));
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(keyNo, 0, BraviNor.KeyStore.KeyType.KT_TDEA_DESFIRE, swKey.Clone() as byte[], keyversion));
                    }
                    else if (keyType == "TDEA ISO 10116(CRC32)")
                    {
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(keyNo, BraviNor.KeyStore.KeyType.KT_TDEA_DESFIRE));
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(keyNo, 0, BraviNor.KeyStore.KeyType.KT_TDEA_DESFIRE, swKey.Clone() as byte[], keyversion));
                    }
                    else
                    {
                        throw new DesException("GUI,WRONG KEYTYPE");
                    }
                }

                // The local key number and version come first and the card key number third.
                // Swapping KeyNo and CardKeyNo would authenticate with a different key.
                outData = CheckSuccess(CommObjects.Instance.m_mfdf.IsoAuthenticate(
                    keyNo, keyversion, cardKeyNo, isPICCMasKey));
            }
            catch (DesException ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                outData.ProcessingTime = "";
                return outData;
            }

            return outData;
        }

        /// <summary>
        /// Runs ISO external authentication with the caller's prepared Input bytes and InputLength,
        /// returning the card response under "DataOut". When the software key store is used, the
        /// key type is chosen from the first Input byte rather than from a name.
        /// </summary>
        public DesData ISOExternalAuth(DesData sendData)
        {
            DesData outData = new DesData();
            outData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte algo = (byte)sendData.ArgumentMap["Algo"][0];
                byte isDfKey = (byte)sendData.ArgumentMap["IsDFKey"][0];
                byte cardKeyno = (byte)sendData.ArgumentMap["CardKeyNo"][0];
                byte[] RPICC1 = (byte[])sendData.ArgumentMap["RPICC1"][0];
                byte[] RPCD1 = (byte[])sendData.ArgumentMap["RPCD1"][0];
                byte rnd1Len = (byte)sendData.ArgumentMap["RndLen"][0];
                byte keyno = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte keyversion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] input = (byte[])sendData.ArgumentMap["Input"][0];
                byte ilen = (byte)sendData.ArgumentMap["InputLength"][0];
                byte[] DataOut = null;

                int i = 0;

                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStoreISO"][0];

                if (useSwKeyStore)
                {
                    byte[] swKey = (byte[])sendData.ArgumentMap["SWKey"][0];

                    // Only the values 2, 4 and 9 in Input[0] select a key type, for the TDEA
                    // DESFire, three-key TDEA and AES entries respectively. Any other value throws
                    // before the card is contacted. An empty Input array throws
                    // IndexOutOfRangeException, which the general handler reports without
                    // resetting the transaction.
                    if (input[0] == 2)
                    {
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(keyno, BraviNor.KeyStore.KeyType.KT_TDEA_DESFIRE));
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(keyno, 0, BraviNor.KeyStore.KeyType.KT_TDEA_DESFIRE, swKey.Clone() as byte[], keyversion));
                    }
                    else if (input[0] == 4)
                    {
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(keyno, BraviNor.KeyStore.KeyType.KT_TKTDEA_ISO10116));
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(keyno, 0, BraviNor.KeyStore.KeyType.KT_TKTDEA_ISO10116, swKey.Clone() as byte[], keyversion));
                    }
                    else if (input[0] == 9)
                    {
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(keyno, BraviNor.KeyStore.KeyType.KT_AES_ISO10116));
                        outData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(keyno, 0, BraviNor.KeyStore.KeyType.KT_AES_ISO10116, swKey.Clone() as byte[], keyversion));
                    }
                    else
                    {
                        throw new DesException("GUI,WRONG KEYTYPE");
                    }
                }

                // The three listed reader kinds get a shortened input; every other reader, and
                // every other length, passes Input and InputLength unchanged.
                if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode || CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701_NonX || CommObjects.Instance.cl_reader == CL_READER.RC_523_NonX)
                {
                    // For 24 bytes, positions 4 to 11 are overwritten with the bytes from
                    // positions 12 to 19, and the length drops to 16. The card call then uses
                    // positions 0 to 15 of the rewritten array. The caller's Input array is
                    // changed in place, while InputLength in the map still says 24.
                    if (ilen == 24)
                    {
                        for (i = 4; i < 12; i++)
                        {
                            input[i] = input[i + 8];
                        }
                        ilen = (byte)(ilen - 8);
                    }
                    else if (ilen == 40)
                    {
                        // For 40 bytes, positions 4 to 19 are overwritten with the bytes from
                        // positions 20 to 35, and the length drops to 24. As with 24 bytes, the
                        // rewrite happens in the caller's own array.
                        for (i = 4; i < 20; i++)
                        {
                            input[i] = input[i + 16];
                        }
                        ilen = (byte)(ilen - 16);
                    }
                }

                // Only the possibly rewritten Input and its adjusted length are sent. Algo,
                // IsDFKey, CardKeyNo, RPICC1, RPCD1 and RndLen are read above but not passed to
                // this call.
                outData = CheckSuccess(CommObjects.Instance.m_mfdf.IsoExternalAuthenticate(
                input,
                ilen,
                out DataOut));

                // The card's response is returned under "DataOut" in the usual value and type
                // pair.
                outData.ArgumentMap.Add("DataOut", new List<object>() { DataOut, typeof(byte[]) });
            }
            catch (DesException ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return outData;
            }
            catch (Exception ex)
            {
                outData.Status = -1;
                outData.ErrorMessage = ex.Message;
                outData.ProcessingTime = "";
                return outData;
            }

            return outData;
        }

        #endregion ISO Commands
    }
}
