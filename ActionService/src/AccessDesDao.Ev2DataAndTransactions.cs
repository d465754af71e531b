/*
 * Each public method carries out one card operation for a caller that talks in DesData. It unpacks
 * typed arguments from sendData.ArgumentMap and calls a single method on an object held by the
 * shared CommObjects.Instance. The call's return code goes through CheckSuccess, whose DesData
 * becomes the result, and any out values are added to its ArgumentMap as {value, Type} pairs.
 * Every method first sets the shared des_current_transaction to UNKNOWN. Some methods load a key
 * into a key store before the card call that needs it. Every thrown exception is turned into a
 * returned DesData with Status -1 and the exception's message rather than passed on.
 */
using System;
using System.Collections.Generic;

namespace ActionService
{
    public partial class AccessDesDao : IDesDao
    {
        /// <summary>
        /// Reads a byte range from a data file on the card and returns the bytes under "RxData".
        /// </summary>
        public DesData EV2ReadData(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            // Each method overwrites the shared transaction marker on entry, so a value left by an
            // earlier call never reaches this one. Only the DesException path below goes on to
            // call Reset_DES_Current_Transaction.
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                // Each map entry is a list with the argument at index 0. An unboxing cast such as
                // (byte) succeeds only if that object is exactly a boxed byte. A boxed int 3, for
                // example, throws InvalidCastException, which lands in the general catch and
                // yields Status -1.
                byte CommMode = (byte)(sendData.ArgumentMap[DES_String_CommMode][0]);
                byte FileID = (byte)(sendData.ArgumentMap["FileID"][0]);
                byte ISOOpt = (byte)(sendData.ArgumentMap["ISOOpt"][0]);
                // Offset and Length are passed on as byte arrays of whatever length the caller
                // supplied; this method does not check or convert them.
                byte[] Offset = (byte[])(sendData.ArgumentMap["Offset"][0]);
                byte[] Length = (byte[])(sendData.ArgumentMap["Length"][0]);
                
                // Starts as null and is filled by the out parameter of ReadData.
                byte[] RxData = null;

                
                // The DesData returned by CheckSuccess replaces the placeholder, so Status,
                // ErrorMessage and the other fields of the result come from it rather than from
                // the defaults set above.
                recData = CheckSuccess( CommObjects.Instance.m_mfdfev2.ReadData(CommMode, ISOOpt, FileID, Offset, Length, out RxData));
                // Outputs follow the same two-element layout as the inputs, value first and its
                // Type second. They are added only after CheckSuccess has returned without
                // throwing.
                recData.ArgumentMap.Add("RxData", new List<object> { RxData, typeof(byte[]) });
            }
            catch (DesException des)
            {
                // The status is forced to -1 even if recData already holds a CheckSuccess result,
                // for example when adding the output entry throws afterwards.
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                // Only this catch calls the reset helper; the general catch below skips it.
                // ProcessingTime is left as it was here.
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                // This catch handles any other exception, such as a missing or mistyped argument.
                // ProcessingTime is also cleared to an empty string here.
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Issues the transaction abort command; no arguments are read from sendData, and the
        /// result carries only what CheckSuccess produced.
        /// </summary>
        public DesData EV2Abort(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                recData = CheckSuccess(CommObjects.Instance.m_mfdfev2.AbortTransaction());
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Commits the open transaction with one option byte and returns two byte arrays, "TMC" and
        /// "TMV", produced by the commit call.
        /// </summary>
        public DesData EV2Commit(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {                                
                // Option must arrive as a boxed byte; the parentheses differ from the other
                // methods but the unboxing rule is the same.
                byte Option = ((byte)sendData.ArgumentMap["Option"][0]);
                byte[] TMC = null;
                byte[] TMV = null;
                
                recData = CheckSuccess(CommObjects.Instance.m_mfdfev2.CommitTransaction(Option, out TMC, out TMV));
                // Both outputs are added only after CheckSuccess succeeds, so a failed commit
                // returns neither key.
                recData.ArgumentMap.Add("TMC", new List<object> { TMC, typeof(byte[]) });
                recData.ArgumentMap.Add("TMV", new List<object> { TMV, typeof(byte[]) });                
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Sends the caller's "TMRI" bytes with the commit-reader-ID command and returns the card's
        /// answer under "EncTMRI". Note the input key "TMRI" differs from the output key.
        /// </summary>
        public DesData EV2CommitReaderId(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            
            try
            {
                byte[] TMRI = (byte[])(sendData.ArgumentMap["TMRI"][0]);
                byte[] EncTmri = null;

                recData = CheckSuccess( CommObjects.Instance.m_mfdfev2.CommitReaderID(TMRI, out EncTmri));

                recData.ArgumentMap.Add("EncTMRI", new List<object> { EncTmri, typeof(byte[]) });
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Reads no arguments and calls GetTMI on m_TMIUtilEv2, a different shared object from the
        /// card object used elsewhere. The resulting bytes are returned under "TMI".
        /// </summary>
        public DesData EV2GetTMI(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte[] TMI = null;
                recData = CheckSuccess( CommObjects.Instance.m_TMIUtilEv2.GetTMI(out TMI));
                recData.ArgumentMap.Add("TMI", new List<object> { TMI, typeof(byte[]) });
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Loads the software key, then asks the card object to calculate a TMV from the
        /// diversification input, TMC, UID and TMI, and returns it under "TMV".
        /// </summary>
        public DesData EV2CalculateTMV(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {                
                // UseSWKeyStore, TMACRamKeyNo and TMACRamKeyVer must still be present and
                // correctly typed, because a missing or wrong entry throws before any card call.
                bool UseSWKeyStore = ((bool)sendData.ArgumentMap["UseSWKeyStore"][0]);
                string KeyType = (string)(sendData.ArgumentMap["KeyType"][0]);
                byte Option = ((byte)sendData.ArgumentMap["Option"][0]);
                byte TMACKeyNo = ((byte)sendData.ArgumentMap["TMACKeyNo"][0]);
                byte TMACKeyVer = ((byte)sendData.ArgumentMap["TMACKeyVer"][0]);
                byte TMACRamKeyNo = ((byte)sendData.ArgumentMap["TMACRamKeyNo"][0]);
                byte TMACRamKeyVer = ((byte)sendData.ArgumentMap["TMACRamKeyVer"][0]);
                byte[] DivInput = ((byte[])sendData.ArgumentMap["DivInput"][0]);
                byte[] TMC = ((byte[])sendData.ArgumentMap["TMC"][0]);
                byte[] UID = ((byte[])sendData.ArgumentMap["UID"][0]);
                byte[] TMI = ((byte[])sendData.ArgumentMap["TMI"][0]);
                byte[] TMV = null;

                byte[] SWKey = ((byte[])sendData.ArgumentMap["SWKey"][0]);
                // Unlike the ISO methods, this call runs on every path, not only when a
                // software-store flag is set. Its returned DesData is replaced by the CheckSuccess
                // result on the next statement.
                recData = FormatSetKey(recData, SWKey, TMACKeyVer, (byte)TMACKeyNo, KeyType);


                // The byte-to-ushort casts only widen and keep the value, so key number 5 is
                // passed as 5.
                recData = CheckSuccess( CommObjects.Instance.m_mfdfev2.CalculateTMV((ushort)Option, (ushort)TMACKeyNo,(ushort)TMACKeyVer,DivInput,TMC,UID,TMI,out TMV));
                recData.ArgumentMap.Add("TMV", new List<object> { TMV, typeof(byte[]) });
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Reads the current value of a value file in the given communication mode and returns the
        /// raw bytes under "Value", undecoded.
        /// </summary>
        public DesData EV2GetValue(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte CommMode = ((byte)sendData.ArgumentMap[DES_String_CommMode][0]);
                byte FileID = ((byte)sendData.ArgumentMap["FileID"][0]);
                byte[] Value = null;
                

                // Value is filled only through the out parameter and is then added whatever its
                // length.
                recData = CheckSuccess( CommObjects.Instance.m_mfdfev2.GetValue(CommMode, FileID, out Value));
                recData.ArgumentMap.Add("Value", new List<object> { Value, typeof(byte[]) });
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Debits a value file. The amount is a byte array passed through unchanged, and no output
        /// is added on success.
        /// </summary>
        public DesData EV2Debit(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {                
                byte CommMode = ((byte)sendData.ArgumentMap[DES_String_CommMode][0]);
                byte FileID = ((byte)sendData.ArgumentMap["FileID"][0]);
                byte[] Value = ((byte[])sendData.ArgumentMap["Value"][0]);
                                
                // If this throws, recData still holds the placeholder from the start, whose Status
                // is -1.
                recData = CheckSuccess( CommObjects.Instance.m_mfdfev2.Debit(CommMode, FileID, Value));
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Credits a value file; it has the same argument shape as EV2Debit, with CommMode, FileID
        /// and a byte-array Value.
        /// </summary>
        public DesData EV2Credit(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte CommMode = ((byte)sendData.ArgumentMap[DES_String_CommMode][0]);
                byte FileID = ((byte)sendData.ArgumentMap["FileID"][0]);
                byte[] Value = ((byte[])sendData.ArgumentMap["Value"][0]);
                
                recData = CheckSuccess( CommObjects.Instance.m_mfdfev2.Credit(CommMode, FileID, Value));
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Performs a limited credit on a value file, with the same arguments and result handling
        /// as EV2Credit.
        /// </summary>
        public DesData EV2LimitedCredit(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte CommMode = ((byte)sendData.ArgumentMap[DES_String_CommMode][0]);
                byte FileID = ((byte)sendData.ArgumentMap["FileID"][0]);
                byte[] Value = ((byte[])sendData.ArgumentMap["Value"][0]);
                
                recData = CheckSuccess( CommObjects.Instance.m_mfdfev2.LimitedCredit(CommMode, FileID, Value));
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Reads records from a record file; record number, count and size each arrive as byte
        /// arrays, and the data is returned under "RxData".
        /// </summary>
        public DesData EV2ReadRecord(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte CommMode = ((byte)sendData.ArgumentMap[DES_String_CommMode][0]);
                byte ISOOpt = ((byte)sendData.ArgumentMap["ISOOpt"][0]);
                byte FileID = ((byte)sendData.ArgumentMap["FileID"][0]);
                byte[] RecordNo = ((byte[])sendData.ArgumentMap["RecordNo"][0]);
                byte[] RecordCount = ((byte[])sendData.ArgumentMap["RecordCount"][0]);
                byte[] RecordSize = ((byte[])sendData.ArgumentMap["RecordSize"][0]);
                byte[] RxData = null;
                
                // The six inputs are passed in map order after CommMode, ISOOpt and FileID, and
                // RxData is filled through the out parameter.
                recData = CheckSuccess( CommObjects.Instance.m_mfdfev2.ReadRecords(CommMode, ISOOpt, FileID, RecordNo, RecordCount, RecordSize, out RxData));
                recData.ArgumentMap.Add("RxData", new List<object> { RxData, typeof(byte[]) });
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Loads the software key, then decrypts an encrypted reader ID and returns the earlier
        /// reader ID under "TMRIPrev".
        /// </summary>
        public DesData EV2DecryptReaderId(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                string KeyType = (string)(sendData.ArgumentMap["KeyType"][0]);
                byte[] SWKey = ((byte[])sendData.ArgumentMap["SWKey"][0]);
                byte TMACKeyNo = ((byte)sendData.ArgumentMap["TMACKeyNo"][0]);
                byte TMACKeyVer = ((byte)sendData.ArgumentMap["TMACKeyVer"][0]);
                byte TMACRamKeyNo = ((byte)sendData.ArgumentMap["TMACRamKeyNo"][0]);
                byte TMACRamKeyVer = ((byte)sendData.ArgumentMap["TMACRamKeyVer"][0]);
                bool TMACSWKeyStore = ((bool)sendData.ArgumentMap["TMACSWKeyStore"][0]);
                byte Option = ((byte)sendData.ArgumentMap["Option"][0]);
                byte[] DivInput = ((byte[])sendData.ArgumentMap["DivInput"][0]);
                byte[] TMC = ((byte[])sendData.ArgumentMap["TMC"][0]);
                // This method looks up "Uid", while EV2CalculateTMV looks up "UID". Callers must
                // use the exact spelling each method reads.
                byte[] Uid = ((byte[])sendData.ArgumentMap["Uid"][0]);
                byte[] EncTMRI = ((byte[])sendData.ArgumentMap["EncTMRI"][0]);
                byte[] TMRIPrev = null;

                // The key must be placed before DecryptReaderID is called, since that call takes
                // only the key number and version and not the key bytes.
                recData = FormatSetKey(recData, SWKey, TMACKeyVer, (byte)TMACKeyNo, KeyType);

                recData = CheckSuccess( CommObjects.Instance.m_mfdfev2.DecryptReaderID((ushort)Option, (ushort)TMACKeyNo,(ushort)TMACKeyVer,DivInput,TMC,Uid,EncTMRI, out TMRIPrev));
                recData.ArgumentMap.Add("TMRIPrev", new List<object> { TMRIPrev, typeof(byte[]) });                
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Reads one ushort configuration value from the card object and returns it under "Value"
        /// tagged as typeof(ushort).
        /// </summary>
        public DesData EV2UtilitiesGetConfig(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            
            try
            {
                // Config must be a boxed ushort; a boxed int or byte with the same number fails
                // the unboxing cast.
                ushort Config = (ushort)(sendData.ArgumentMap["Config"][0]);
                // Value starts at 0 and is passed by ref, so GetConfig receives that starting
                // value.
                ushort Value = 0;
                

                recData = CheckSuccess( CommObjects.Instance.m_mfdfev2.GetConfig(Config, ref Value));
                recData.ArgumentMap.Add("Value", new List<object> { Value, typeof(ushort) });
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Writes a ushort configuration value on the card object. Both Config and Value must be
        /// boxed ushorts, and nothing is added to the result on success.
        /// </summary>
        public DesData EV2UtilitiesSetConfig(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                ushort Config = (ushort)(sendData.ArgumentMap["Config"][0]);
                ushort Value = (ushort)(sendData.ArgumentMap["Value"][0]);
                                
                recData = CheckSuccess( CommObjects.Instance.m_mfdfev2.SetConfig(Config, Value));
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Resets authentication through the EV2 card object and reads no arguments.
        /// </summary>
        public DesData EV2ResetAuth(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                recData = CheckSuccess( CommObjects.Instance.m_mfdfev2.ResetAuthentication());
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Does the same job through m_mfdf rather than m_mfdfev2, calling its ResetAuthStatus.
        /// </summary>
        public DesData EV1ResetAuth(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                recData = CheckSuccess( CommObjects.Instance.m_mfdf.ResetAuthStatus());
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Writes bytes into a record file at the given offset and length.
        /// </summary>
        public DesData EV2WriteRecord(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte CommMode = ((byte)sendData.ArgumentMap[DES_String_CommMode][0]);
                byte ISOOpt = ((byte)sendData.ArgumentMap["ISOOpt"][0]);
                byte FileID = ((byte)sendData.ArgumentMap["FileID"][0]);
                byte[] Offset = ((byte[])sendData.ArgumentMap["Offset"][0]);
                byte[] Length = ((byte[])sendData.ArgumentMap["Length"][0]);
                byte[] WriteDataBytes = ((byte[])sendData.ArgumentMap["WriteDataBytes"][0]);
                                
                // The order here is Offset, then WriteDataBytes, then Length, which differs from
                // the order the values were read. Reordering these would pass the data where the
                // length is expected.
                recData = CheckSuccess( CommObjects.Instance.m_mfdfev2.WriteRecord(CommMode, ISOOpt, FileID, Offset, WriteDataBytes, Length));
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Updates an existing record, given as RecNo, at the given offset. It keeps the same
        /// data-before-length order as EV2WriteRecord.
        /// </summary>
        public DesData EV2UpdateRecord(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte CommMode = ((byte)sendData.ArgumentMap[DES_String_CommMode][0]);
                byte ISOOpt = ((byte)sendData.ArgumentMap["ISOOpt"][0]);
                byte FileID = ((byte)sendData.ArgumentMap["FileID"][0]);
                byte[] RecNo = ((byte[])sendData.ArgumentMap["RecNo"][0]);
                byte[] Offset = ((byte[])sendData.ArgumentMap["Offset"][0]);
                byte[] Length = ((byte[])sendData.ArgumentMap["Length"][0]);
                byte[] WriteDataBytes = ((byte[])sendData.ArgumentMap["WriteDataBytes"][0]);

                recData = CheckSuccess( CommObjects.Instance.m_mfdfev2.UpdateRecord(CommMode, ISOOpt, FileID, RecNo, Offset, WriteDataBytes, Length));
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Clears a record file identified by FileID alone; no communication mode is read.
        /// </summary>
        public DesData EV2ClearRecord(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte FileID = (byte)sendData.ArgumentMap["FileID"][0];

                recData = CheckSuccess( CommObjects.Instance.m_mfdfev2.ClearRecordFile(FileID));
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Requests a random challenge of RPICC1Len bytes for the given key and returns it under
        /// "RPICC1".
        /// </summary>
        public DesData EV2ISOGetChallenge(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte RPICC1Len = (byte)sendData.ArgumentMap["RPICC1Len"][0];                
                byte PICCKeyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte PICCKeyVer = (byte)sendData.ArgumentMap["KeyVersion"][0];
                bool UseSWKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStoreISO"][0];
                string KeyType = (string)(sendData.ArgumentMap["KeyType"][0]);
                byte[] RPICC1 = null;
                byte ExtendedLenAPDU = (byte)sendData.ArgumentMap["ExtendedLenAPDU"][0];
                // The software key is loaded only when "UseSWKeyStoreISO" is true. When it is
                // false, "SWKey" is not read and may be absent from the map.
                if (UseSWKeyStore)
                {
                    byte[] SWKey = ((byte[])sendData.ArgumentMap["SWKey"][0]);
                    recData = FormatSetKey(recData, SWKey, PICCKeyVer, PICCKeyNo, KeyType);
                }
                // RPICC1Len widens to uint and the key values to ushort, with no change in value;
                // ExtendedLenAPDU is passed as a byte.
                recData = CheckSuccess( CommObjects.Instance.m_mfdfev2.IsoGetChallenge((ushort)PICCKeyNo, (ushort)PICCKeyVer, (uint)RPICC1Len, ExtendedLenAPDU, out RPICC1));
                recData.ArgumentMap.Add("RPICC1", new List<object> { RPICC1, typeof(byte[]) });
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Runs the ISO authentication for a card key number and key version, optionally loading
        /// the software key first. No output is added beyond the CheckSuccess result.
        /// </summary>
        public DesData EV2ISOAuth(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                // The map key "CardKeyNo" feeds PCDKeyNo and "KeyNo" feeds PICCKeyNo, so the names
                // of the locals do not match the names of the map entries.
                byte PCDKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
                byte PICCKeyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte PICCKeyVer = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte IsPICCMasKey = (byte)sendData.ArgumentMap["IsPICCMasKey"][0];
                bool UseSWKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStoreISO"][0];
                string KeyType = (string)(sendData.ArgumentMap["KeyType"][0]);

                if (UseSWKeyStore)
                {
                    byte[] SWKey = ((byte[])sendData.ArgumentMap["SWKey"][0]);
                    recData = FormatSetKey(recData, SWKey, PICCKeyVer, PICCKeyNo, KeyType);
                }
                recData = CheckSuccess( CommObjects.Instance.m_mfdfev2.IsoAuthenticate((ushort)PICCKeyNo, (ushort)PICCKeyVer, PCDKeyNo, IsPICCMasKey));
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            return recData;
        }

        /// <summary>
        /// Loads the software key into m_keystore directly, with a key type chosen from Input[0].
        /// For three reader kinds it then shortens Input in place, and it sends Input to
        /// IsoExternalAuthenticate, returning the reply under "DataOut".
        /// </summary>
        public DesData EV2ISOExternalAuth(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1; //No command issued yet
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            // Declared outside the try but assigned and used only inside it.
            byte ExtendedLenAPDU;
            try
            {
                byte Algo = (byte)sendData.ArgumentMap["Algo"][0];
                byte IsDFKey = (byte)sendData.ArgumentMap["IsDFKey"][0];
                byte CardKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
                byte[] RPICC1 = ((byte[])(sendData.ArgumentMap["RPICC1"][0]));
                byte[] RPCD1 = ((byte[])(sendData.ArgumentMap["RPCD1"][0]));
                byte RndLen = (byte)sendData.ArgumentMap["RndLen"][0];
                byte PCDKeyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte PCDKeyVer = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] Input = ((byte[])(sendData.ArgumentMap["Input"][0]));
                byte InputLength = (byte)(sendData.ArgumentMap["InputLength"][0]);
                byte[] DataOut = null;
                int i=0;
                bool UseSWKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStoreISO"][0];

                // Algo, IsDFKey, CardKeyNo, RPICC1, RPCD1 and RndLen must still be present and
                // correctly typed, because each read can throw.
                ExtendedLenAPDU = (byte)sendData.ArgumentMap["ExtendedLenAPDU"][0];

                if (UseSWKeyStore)
                {
                    byte[] SWKey = ((byte[])sendData.ArgumentMap["SWKey"][0]);
                    // Input[0] selects the store key type: 2 maps to KeyType 4, 4 maps to 5, and 9
                    // maps to 0. An empty Input array throws IndexOutOfRangeException here, which
                    // goes to the general catch.
                    if (Input[0] == 2)
                    {
                        // The entry at PCDKeyNo is formatted for the chosen type first, and then
                        // the key is written into position 0 of that entry with PCDKeyVer.
                        recData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)PCDKeyNo, (BraviNor.KeyStore.KeyType)4));
                        // Clone gives SetKeyAtPos its own copy of the key bytes instead of the
                        // array held in sendData.
                        recData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)PCDKeyNo, 0, (BraviNor.KeyStore.KeyType)4, (byte[])SWKey.Clone(), (int)PCDKeyVer));
                    }
                    else if (Input[0] == 4)
                    {
                        recData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)PCDKeyNo, (BraviNor.KeyStore.KeyType)5));
                        recData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)PCDKeyNo, 0, (BraviNor.KeyStore.KeyType)5, (byte[])SWKey.Clone(), (int)PCDKeyVer));
                    }
                    else if (Input[0] == 9)
                    {
                        recData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry((int)PCDKeyNo, (BraviNor.KeyStore.KeyType)0));
                        recData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos((int)PCDKeyNo, 0, (BraviNor.KeyStore.KeyType)0, (byte[])SWKey.Clone(), (int)PCDKeyVer));
                    }
                    else
                    {
                        // Any other first byte throws a DesException, so this failure takes the
                        // catch that calls Reset_DES_Current_Transaction.
                        throw new DesException("GUI,WRONG KEYTYPE");
                    }
                }

                #region For Compatibility with SAM AV1 Functionality
                // The shortening applies only to these three CL_READER values. Other readers get
                // Input and InputLength unchanged.
                if(CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode 
                    || CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701_NonX
                    || CommObjects.Instance.cl_reader == CL_READER.RC_523_NonX)
                {
                    // Trace for length 24: Input[4..11] is overwritten with the old Input[12..19],
                    // and InputLength becomes 16. Positions 12 and up are not written. Other
                    // lengths skip both branches.
                    if (InputLength == 24)
                    {
                        // The copy runs forward in place without corrupting its source, because
                        // every index read (12..19) lies beyond the last index written (11). The
                        // array inside sendData is itself modified.
                        for (i = 4; i < 12; i++)
                            Input[i] = Input[i + 8];
                        InputLength -= 8;
                    }
                    else if (InputLength == 40)
                    {
                        // Trace for length 40: Input[4..19] takes the old Input[20..35], and
                        // InputLength becomes 24. An Input array shorter than the indexes read
                        // throws, which goes to the general catch.
                        for (i = 4; i < 20; i++)
                            Input[i] = Input[i + 16];
                        InputLength -= 16;
                    }

                }
                #endregion

                // Input and the possibly reduced InputLength go to the card object together, and
                // the reply arrives through the out parameter DataOut.
                recData = CheckSuccess( CommObjects.Instance.m_mfdfev2.IsoExternalAuthenticate(Input, InputLength, ExtendedLenAPDU, out DataOut));
                recData.ArgumentMap.Add("DataOut", new List<object> { DataOut, typeof(byte[]) });                
            }
            catch (DesException des)
            {
                recData.Status = -1;
                recData.ErrorMessage = des.Message;
                Reset_DES_Current_Transaction();
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            // Reached only when every step above succeeded, so DataOut is present in the map.
            return recData;
        }
    }
}
