/*
 * Wraps card commands on CommObjects.Instance.m_mfdfev2, and for TMI collection m_TMIUtilEv2, in
 * one request/response shape. Each public method reads the typed arguments it needs from
 * sendData.ArgumentMap by key and calls a library command, in a few cases after loading keys
 * through FormatSetKey or initialising the TMI buffer. The command's return value goes through
 * CheckSuccess, whose DesData becomes the result, and out parameters are added to that result's
 * ArgumentMap as a value and its Type. Every method first sets the shared
 * CommObjects.Instance.des_current_transaction to UNKNOWN and starts with Status -1, so a failure
 * before CheckSuccess runs still reports -1. A DesException also triggers
 * Reset_DES_Current_Transaction, while any other exception clears ProcessingTime instead; both put
 * the exception message in ErrorMessage.
 */
using System;
using System.Collections.Generic;

namespace ActionService {
    public partial class AccessDesDao : IDesDao {

        // Application Functions

        public DesData EV2GenerateDAMENCKey(DesData sendData) {
            // Stores the DAM encryption key and the default key in the software key store when
            // asked, then has GenerateDAMEncKey fill dAMEncKey, which is returned in the result
            // map.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try {
                // Each lookup takes element 0 of the list under its key and unboxes it. Unboxing
                // needs the exact stored type, so a boxed int 5 under "KeyNoDAMEnc" throws
                // InvalidCastException here, and the generic catch reports it with Status -1.
                ushort keyNoDAMEnc = (ushort)sendData.ArgumentMap["KeyNoDAMEnc"][0];
                ushort keyVerDAMEnc = (ushort)sendData.ArgumentMap["KeyVerDAMEnc"][0];
                ushort keyNoDefault = (ushort)sendData.ArgumentMap["KeyNoAppDAMDefault"][0];
                ushort keyVerDefault = (ushort)sendData.ArgumentMap["KeyVerAppDAMDefault"][0];
                string keyTypeDAMEnc = (string)sendData.ArgumentMap["KeyTypeEnc"][0];
                string keyTypeDefault = (string)sendData.ArgumentMap["KeyTypeDefault"][0];
                // When false, both FormatSetKey calls are skipped, and the two key byte arrays
                // read from the map are not passed to anything else in this method.
                bool addToSwKeyStore = (bool)sendData.ArgumentMap["UseDAMEncDefaultSWKeyStore"][0];

                byte[] dAMEncKey;

                byte[] dAMEncKeyVal = (byte[])sendData.ArgumentMap["DAMEncKey"][0];

                if (addToSwKeyStore)
                {
                    // FormatSetKey takes the running desData and returns its replacement. Its
                    // arguments come in the order value, version, number, type, which differs from
                    // the number-then-version order of the reads above.
                    desData = FormatSetKey(desData, dAMEncKeyVal, keyVerDAMEnc, keyNoDAMEnc, keyTypeDAMEnc);
                }

                // Create default key
                byte[] damDefaultKey = (byte[])sendData.ArgumentMap["DAMDefaultKey"][0];

                if (addToSwKeyStore)
                {
                    // The default key is stored after the encryption key. Each FormatSetKey result
                    // replaces desData in turn, and the CheckSuccess call below replaces it again.
                    desData = FormatSetKey(desData, damDefaultKey, keyVerDefault, keyNoDefault, keyTypeDefault);
                }

                // An explicit ushort-to-byte conversion keeps only the low eight bits in an
                // unchecked context: a version of 0x0105 becomes 0x05, while 0x0005 stays 5. Both
                // the full ushort and this byte are passed to the command.
                byte keyVerDefaultByte = (byte)keyVerDefault;

                desData = CheckSuccess(CommObjects.Instance.m_mfdfev2.GenerateDAMEncKey(
                keyNoDAMEnc, keyVerDAMEnc, keyNoDefault, keyVerDefault, keyVerDefaultByte, out dAMEncKey));

                // The generated key goes back under "DAMEncKey", the same name the input key value
                // was read from, but in the result map rather than in sendData's.
                desData.ArgumentMap.Add("DAMEncKey", new List<object>(new object[] { dAMEncKey, typeof(byte[]) }));
            }
            catch (DesException de) {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                // Only this path resets the current transaction; the generic catch below leaves it
                // at the UNKNOWN set on entry.
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e) {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                // ProcessingTime is emptied only for exceptions other than DesException.
                desData.ProcessingTime = "";
                return desData;
            }
            // Reached only without an exception; desData is then the object CheckSuccess returned,
            // plus any entries added after it.
            return desData;
        }

        public DesData EV2GenerateDAMMAC(DesData sendData) {
            // Computes the DAM MAC for a delegated application. GenerateDAMMAC receives the DAM
            // MAC key number and version plus the application fields that EV2CreateDegatedApp also
            // reads (Option, AppID, DamParams, three key settings, KeySetValues, ISOFileID,
            // ISODFName, EncKey), and the MAC comes back under "DAMMAC".
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try {
                byte option = (byte)sendData.ArgumentMap["Option"][0];
                ushort keyNo = (ushort)sendData.ArgumentMap["DAMMACKeyNo"][0];
                ushort keyVer = (ushort)sendData.ArgumentMap["DAMMACKeyVer"][0];
                string keyType = (string)sendData.ArgumentMap["DAMMACKeyType"][0];
                byte[] aID = (byte[])sendData.ArgumentMap["AppID"][0];
                byte[] damParams = (byte[])sendData.ArgumentMap["DamParams"][0];
                byte keysettings1 = (byte)sendData.ArgumentMap["KeySettings1"][0];
                byte keysettings2 = (byte)sendData.ArgumentMap["KeySettings2"][0];
                byte keysettings3 = (byte)sendData.ArgumentMap["KeySettings3"][0];
                byte[] keyval = (byte[])sendData.ArgumentMap["KeySetValues"][0];
                byte[] fileid = (byte[])sendData.ArgumentMap["ISOFileID"][0];
                byte[] isodfid = (byte[])sendData.ArgumentMap["ISODFName"][0];
                byte[] enacKey = (byte[])sendData.ArgumentMap["EncKey"][0];
                byte[] damMacKey = (byte[])sendData.ArgumentMap["DAMMACKey"][0];
                // Only when true is DAMMACKey put into the software key store; DAMMACKeyType is
                // read in both cases but used only by FormatSetKey.
                bool swKeyStore = (bool)sendData.ArgumentMap["UseDAMSWKeyStore"][0];
                if (swKeyStore)
                {
                    // This FormatSetKey result lasts only until CheckSuccess below replaces
                    // desData.
                    desData = FormatSetKey(desData, damMacKey, keyVer, keyNo, keyType);
                }
                byte[] damMAC = null;

                desData = CheckSuccess(
                    CommObjects.Instance.m_mfdfev2.GenerateDAMMAC(
                    option, keyNo, keyVer, aID, damParams, keysettings1, keysettings2, keysettings3, keyval, fileid, isodfid, enacKey, out damMAC
                ));
                // The MAC is published under "DAMMAC", the key EV2CreateDegatedApp reads its MAC
                // from, so one result can feed the next request.
                desData.ArgumentMap.Add("DAMMAC", new List<object>(new object[] { damMAC, typeof(byte[]) }));
            }
            catch (DesException de) {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e) {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        public DesData EV2CreateDegatedApp(DesData sendData) {
            // Creates the delegated application from the same fields EV2GenerateDAMMAC took, plus
            // the MAC it produced. No key store step runs and no output is added, so the result
            // holds only what CheckSuccess builds.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try {
                byte option = (byte)sendData.ArgumentMap["Option"][0];
				byte[] aid = (byte[])sendData.ArgumentMap["AppID"][0];
				byte[] damParams = (byte[])sendData.ArgumentMap["DamParams"][0];
                byte keysettings1 = (byte)sendData.ArgumentMap["KeySettings1"][0];
                byte keysettings2 = (byte)sendData.ArgumentMap["KeySettings2"][0];
                byte keysettings3 = (byte)sendData.ArgumentMap["KeySettings3"][0];
                byte[] keyval = (byte[])sendData.ArgumentMap["KeySetValues"][0];
                byte[] fileid = (byte[])sendData.ArgumentMap["ISOFileID"][0];
                byte[] isodfid = (byte[])sendData.ArgumentMap["ISODFName"][0];
                byte[] enacKey = (byte[])sendData.ArgumentMap["EncKey"][0];
                // This value pairs with the fields read above: EV2GenerateDAMMAC took the same
                // fields, under the same keys, when it produced it.
                byte[] DAMMAC = (byte[])sendData.ArgumentMap["DAMMAC"][0];



                desData = CheckSuccess(
                    CommObjects.Instance.m_mfdfev2.CreateDelegatedApplication(
                    option, aid, damParams, keysettings1, keysettings2, keysettings3, keyval, fileid, isodfid, enacKey, DAMMAC
                ));
            }
            catch (DesException de) {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e) {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;

        }

        // EV2 Commands

        public DesData EV2GetDFNames(DesData sendData) {
            // Lists DF names for the given option. The raw buffer is returned under "DFBuffer"
            // without parsing, and a "DFInfoLen" entry is added beside it.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try {
                byte option = (byte)sendData.ArgumentMap["Option"][0];
                byte[] dfBuffer = null;
                byte[] dfInfoLen = null;

                desData = CheckSuccess(
                    CommObjects.Instance.m_mfdfev2.GetDFNames(option, out dfBuffer)
                    );

                desData.ArgumentMap.Add("DFBuffer", new List<object>(new object[] { dfBuffer, typeof(byte[]) }));
                desData.ArgumentMap.Add("DFInfoLen", new List<object>(new object[] { dfInfoLen, typeof(byte[]) }));
            }
            catch (DesException de) {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e) {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        public DesData GetDelegatedInfo(DesData sendData)
        {
            // Returns the slot version, quota limit, free blocks and AID for the DAM slot given
            // under "DAMSlot". It returns from inside the try, and its result keys ("DamSlotVer",
            // "Aid") differ from the names of the out variables.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte[] damSlot = new byte[2];
                // damSlot now refers to sendData's own array, whatever its length, not the
                // two-byte array allocated on the line above.
                damSlot = (byte[])sendData.ArgumentMap["DAMSlot"][0];
                
                byte damSlotVer;
                byte[] QuotaLimit = null;
                byte[] FreeBlocks = null;
                byte[] DAMSlotAid = new byte[2];

                desData = CheckSuccess(
                    CommObjects.Instance.m_mfdfev2.GetDelegatedInfo(damSlot, out damSlotVer, out QuotaLimit, out FreeBlocks, out DAMSlotAid));
                
                // The slot version is a single byte, so its pair records typeof(byte) rather than
                // typeof(byte[]).
                desData.ArgumentMap.Add("DamSlotVer", new List<object>(new object[] { damSlotVer, typeof(byte) }));
                desData.ArgumentMap.Add("QuotaLimit", new List<object>(new object[] { QuotaLimit, typeof(byte[]) }));
                desData.ArgumentMap.Add("FreeBlocks", new List<object>(new object[] { FreeBlocks, typeof(byte[]) }));
                desData.ArgumentMap.Add("Aid", new List<object>(new object[] { DAMSlotAid, typeof(byte[]) }));

               return desData;
            }
            catch (DesException de)
            {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e)
            {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }

        }


        public DesData EV2FreeMem(DesData sendData) {
            // Reads no arguments; asks for the free memory and returns the raw bytes under
            // "FreeMemory" without converting them to a number.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try {
                byte[] FreeMemory = null;
                desData = CheckSuccess(
                    CommObjects.Instance.m_mfdfev2.FreeMem(out FreeMemory)
                    );
                desData.ArgumentMap.Add("FreeMemory", new List<object>(new object[] { FreeMemory, typeof(byte[]) }));
            }
            catch (DesException de) {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e) {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        public DesData EV2FormatPICC(DesData sendData) {
            // Sends Format without reading sendData and adds no outputs; the result is whatever
            // CheckSuccess builds from the call's return value.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try {
                desData = CheckSuccess(
                    CommObjects.Instance.m_mfdfev2.Format()
                    );
            }
            catch (DesException de) {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e) {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        public DesData EV2GetVersion(DesData sendData) {
            // Returns the version information exactly as the library gives it, under
            // "VersionInfo"; sendData is not read.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try {
                byte[] versioninfo = null;

                desData = CheckSuccess(
                    CommObjects.Instance.m_mfdfev2.GetVersion(out versioninfo)
                    );
                desData.ArgumentMap.Add("VersionInfo", new List<object>(new object[] { versioninfo, typeof(byte[]) }));
            }
            catch (DesException de) {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e) {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        public DesData EV2SetConfGenerateDAMMAC(DesData sendData) {
            // Computes the DAM MAC used with SetConfig from an old and a new ISO DF name and the
            // DAM MAC key number and version. The MAC is returned under "DAMMAC", the same result
            // key EV2GenerateDAMMAC uses.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try {
                ushort keyNo = (ushort)sendData.ArgumentMap["DAMMACKeyNo"][0];
                ushort keyVer = (ushort)sendData.ArgumentMap["DAMMACKeyVer"][0];
                byte[] isodfNameOld = (byte[])sendData.ArgumentMap["ISODFNameOld"][0];
                byte[] isodfNameNew = (byte[])sendData.ArgumentMap["ISODFNameNew"][0];
                string keyType = (string)sendData.ArgumentMap["DAMMACKeyType"][0];
                byte[] damMacKey = (byte[])sendData.ArgumentMap["DAMMACKey"][0];
                bool swKeyStore = (bool)sendData.ArgumentMap["UseDAMSWKeyStore"][0];
                if (swKeyStore)
                {
                    // As in EV2GenerateDAMMAC: the DAM MAC key is loaded into the software key
                    // store, where GenerateDAMMACSetConfig looks it up by keyNo and keyVer.
                    desData = FormatSetKey(desData, damMacKey, keyVer, keyNo, keyType);
                }

                byte[] DAMMAC = null;

                // Any FormatSetKey result is replaced here, so the returned status reflects the
                // MAC generation.
                desData = CheckSuccess(
                    CommObjects.Instance.m_mfdfev2.GenerateDAMMACSetConfig(keyNo, keyVer, isodfNameOld, isodfNameNew, out DAMMAC));
                desData.ArgumentMap.Add("DAMMAC", new List<object>(new object[] { DAMMAC, typeof(byte[]) }));
            }
            catch (DesException de) {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e) {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        public DesData EV2SetConfiguration(DesData sendData) {
            // Sends one SetConfiguration command with an option byte and a data block taken from
            // the request.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try {
                byte option = (byte)sendData.ArgumentMap["Option"][0];
                // Clone gives the library its own copy, so whatever it does to the array does not
                // appear in the caller's sendData. A null Data value throws
                // NullReferenceException, which the generic catch handles.
                byte[] data = (byte[])((byte[])sendData.ArgumentMap["Data"][0]).Clone();
                desData = CheckSuccess(
                    CommObjects.Instance.m_mfdfev2.SetConfiguration(option, data));
            }
            catch (DesException de) {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e) {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }


        // Security Features

        public DesData EV2GetCardUID(DesData sendData) {
            // Fetches the card UID and returns it under "CardUID"; the method reads no arguments.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try {
                byte[] cardUID = null;

                desData = CheckSuccess(
                    CommObjects.Instance.m_mfdfev2.GetCardUID(out cardUID)
                );
                desData.ArgumentMap.Add("CardUID", new List<object>(new object[] { cardUID, typeof(byte[]) }));
            }
            catch (DesException de) {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e) {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        // File Handling

        public DesData EV2CreateStdDataFile(DesData sendData)
        {
            // Creates a standard data file. The standard, backup, linear record and cyclic record
            // create methods read the same ISOOption, FileID, ISOFileID, comm mode and AccessBytes
            // keys, and differ only in their size keys and the library call.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte isoOption = (byte)sendData.ArgumentMap["ISOOption"][0];
                // FileID is a single-byte file number, while ISOFileID is a byte array; they are
                // passed as separate arguments.
                byte fileNo = (byte)sendData.ArgumentMap["FileID"][0];
                byte[] isoFileId = (byte[])sendData.ArgumentMap["ISOFileID"][0];
                // The comm mode key comes from the shared constant DES_String_CommMode rather than
                // a literal, so every reader in this file uses the same name.
                byte commMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                byte[] accessBytes = (byte[])sendData.ArgumentMap["AccessBytes"][0];
                // FileSize is passed as raw bytes; this method does not check its length or byte
                // order.
                byte[] fileSize = (byte[])sendData.ArgumentMap["FileSize"][0];

                desData = CheckSuccess(
                    CommObjects.Instance.m_mfdfev2.CreateStdDataFile(isoOption, fileNo, isoFileId, commMode, accessBytes, fileSize)
                    );
            }
            catch (DesException de)
            {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e)
            {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;

        }

        public DesData EV2CreateBackupDataFile(DesData sendData) {
            // Reads the same arguments as EV2CreateStdDataFile but sends them to
            // CreateBackupDataFile.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte isoOption = (byte)sendData.ArgumentMap["ISOOption"][0];
                byte fileNo = (byte)sendData.ArgumentMap["FileID"][0];
                byte[] isoFileId = (byte[])sendData.ArgumentMap["ISOFileID"][0];
                byte commMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                byte[] accessBytes = (byte[])sendData.ArgumentMap["AccessBytes"][0];
                byte[] fileSize = (byte[])sendData.ArgumentMap["FileSize"][0];

                desData = CheckSuccess(
                    CommObjects.Instance.m_mfdfev2.CreateBackupDataFile(isoOption, fileNo, isoFileId, commMode, accessBytes, fileSize)
                    );
            }
            catch (DesException de)
            {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e)
            {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        public DesData EV2CreateLinearRecordFile(DesData sendData) {
            // Record files take RecordSize and MaxRecords instead of FileSize. Both are passed
            // through as byte arrays, record size first.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte isoOption = (byte)sendData.ArgumentMap["ISOOption"][0];
                byte fileNo = (byte)sendData.ArgumentMap["FileID"][0];
                byte[] isoFileId = (byte[])sendData.ArgumentMap["ISOFileID"][0];
                byte commMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                byte[] accessBytes = (byte[])sendData.ArgumentMap["AccessBytes"][0];
                byte[] recordSize = (byte[])sendData.ArgumentMap["RecordSize"][0];
                byte[] maxRecords = (byte[])sendData.ArgumentMap["MaxRecords"][0];

                desData = CheckSuccess(
                    CommObjects.Instance.m_mfdfev2.CreateLinearRecordFile(isoOption, fileNo, isoFileId, commMode, accessBytes, recordSize, maxRecords)
                    );
            }
            catch (DesException de)
            {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e)
            {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        public DesData EV2CreateCyclicRecordFile(DesData sendData) {
            // Matches EV2CreateLinearRecordFile except for the library call,
            // CreateCyclicRecordFile.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try {
                byte isoOption = (byte)sendData.ArgumentMap["ISOOption"][0];
                byte fileNo = (byte)sendData.ArgumentMap["FileID"][0];
                byte[] isoFileId = (byte[])sendData.ArgumentMap["ISOFileID"][0];
                byte commMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                byte[] accessBytes = (byte[])sendData.ArgumentMap["AccessBytes"][0];
                byte[] recordSize = (byte[])sendData.ArgumentMap["RecordSize"][0];
                byte[] maxRecords = (byte[])sendData.ArgumentMap["MaxRecords"][0];

                desData = CheckSuccess(
                    CommObjects.Instance.m_mfdfev2.CreateCyclicRecordFile(isoOption, fileNo, isoFileId, commMode, accessBytes, recordSize, maxRecords)
                    );
            }
            catch (DesException de) {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e) {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        public DesData EV2CreateValueFile(DesData sendData)
        {
            // Creates a value file. Unlike the other create methods, it reads no ISOOption or
            // ISOFileID. LowerLimit, UpperLimit and InitialValue are passed as raw byte arrays and
            // are not compared with one another here.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte fileNo = (byte)sendData.ArgumentMap["FileID"][0];
                byte commMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                byte[] accessBytes = (byte[])sendData.ArgumentMap["AccessBytes"][0];
                byte[] lowerLimit = (byte[])sendData.ArgumentMap["LowerLimit"][0];
                byte[] upperLimit = (byte[])sendData.ArgumentMap["UpperLimit"][0];
                byte[] initialValue = (byte[])sendData.ArgumentMap["InitialValue"][0];
                // LtdCreditEnable is a single byte passed unchanged as the last argument.
                byte limitedCreditEnalbed = (byte)sendData.ArgumentMap["LtdCreditEnable"][0];

                desData = CheckSuccess(CommObjects.Instance.m_mfdfev2.CreateValueFile(
                        fileNo, commMode, accessBytes, lowerLimit, upperLimit, initialValue, limitedCreditEnalbed));

            }
            catch (DesException de)
            {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e)
            {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        public DesData EV2ActivateTMICol(DesData sendData) {
            // Controls TMI collection through m_TMIUtilEv2 rather than m_mfdfev2. The buffer it
            // initialises is the shared CommObjects.Instance.TMIBufferEv2, not a value taken from
            // sendData.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try {
                byte option = (byte)sendData.ArgumentMap["Option"][0];
                byte[] TMIBuffer = (byte[])sendData.ArgumentMap["TMIBuffer"][0];

                // Only option 1 reinitialises the shared buffer; any other value goes straight to
                // ActivateTMICollection.
                if (option == 1)
                {
                    // Init is given a length one less than the buffer size, so a 256-byte buffer
                    // passes 255. An empty buffer gives -1, which the unchecked ushort cast turns
                    // into 65535; a null buffer throws NullReferenceException into the generic
                    // catch.
                    desData = CheckSuccess(CommObjects.Instance.m_TMIUtilEv2.Init(CommObjects.Instance.TMIBufferEv2, (ushort)(CommObjects.Instance.TMIBufferEv2.Length - 1)));
                     
                }

                // This result replaces the one from Init, so the returned desData reflects the
                // activation call.
                desData = CheckSuccess(
                    CommObjects.Instance.m_TMIUtilEv2.ActivateTMICollection(
                        option)
                    );
            }
            catch (DesException de) {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e) {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        public DesData EV2CreateTranMacFile(DesData sendData) {
            // Creates a transaction MAC file from the file number, comm mode, access bytes and the
            // TM key with its option and version.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try {
                // Navigation, ISO file ID offset and ISO file name are fixed at 0, 0 and null, so
                // a request cannot set them through this method.
                ushort libNavigation = 0;
                ushort ISOFileIDOffset = 0;
                byte[] ISOFileName = null;

                byte fileNo = (byte)sendData.ArgumentMap["FileID"][0];
                byte commMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                byte[] accessBytes = (byte[])sendData.ArgumentMap["AccessBytes"][0];
                byte[] TMKey = (byte[])sendData.ArgumentMap["TMKey"][0];
                byte TMKeyOpt = (byte)sendData.ArgumentMap["TMKeyOpt"][0];
                byte TMKeyVer = (byte)sendData.ArgumentMap["TMKeyVer"][0];

                // The arguments are passed in the library's order, which interleaves the fixed
                // values with the request values: navigation first, then the offset after the
                // access bytes, and the file name last.
                desData = CheckSuccess(CommObjects.Instance.m_mfdfev2.CreateTransactionMacFile(
                    libNavigation, fileNo, commMode, accessBytes, 
                    ISOFileIDOffset, TMKeyOpt, TMKey, TMKeyVer, ISOFileName));
            }
            catch (DesException de) {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e) {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }


        public DesData EV2GetFileIDs(DesData sendData) {
            // Returns the file identifiers under "FileIDs" as the raw byte array from GetFileIDs;
            // the method reads no arguments.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try {
                byte[] FileIDs = null;

                desData = CheckSuccess(
                    CommObjects.Instance.m_mfdfev2.GetFileIDs(
                        out FileIDs));
                desData.ArgumentMap.Add("FileIDs", new List<object>(new object[] { FileIDs, typeof(byte[]) }));
            }
            catch (DesException de) {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e) {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        public DesData EV2DeleteFile(DesData sendData) {
            // Deletes the file whose number is under "FileID"; nothing is added to the result.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try {
                byte fileNo = (byte)sendData.ArgumentMap["FileID"][0];
                
                desData = CheckSuccess(
                    CommObjects.Instance.m_mfdfev2.DeleteFile(
                        fileNo));
            }
            catch (DesException de) {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e) {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        public DesData EV2GetISOFileIDs(DesData sendData) {
            // Returns the ISO file identifiers under "ISOFileIDs" as raw bytes, without splitting
            // them into individual IDs.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try {
                byte[] ISOFileIDs = null;

                desData = CheckSuccess(CommObjects.Instance.m_mfdfev2.GetISOFileIDs(out ISOFileIDs));
                desData.ArgumentMap.Add("ISOFileIDs", new List<object>(new object[] { ISOFileIDs, typeof(byte[]) }));
            }
            catch (DesException de) {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e) {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        public DesData EV2GetFileSettings(DesData sendData) {
            // Reads the settings of the file numbered by "FileID" and returns them unparsed under
            // "FileSettings".
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try {
                byte fileNo = (byte)sendData.ArgumentMap["FileID"][0];
                byte[] FileSettings = null;
                
                desData = CheckSuccess(
                    CommObjects.Instance.m_mfdfev2.GetFileSettings(fileNo, out FileSettings));
                desData.ArgumentMap.Add("FileSettings", new List<object>(new object[] { FileSettings, typeof(byte[]) }));
            }
            catch (DesException de) {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e) {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }
       
        public DesData EV2ChangeFileSettings(DesData sendData) {
            // Changes a file's settings: the option, file number, comm mode and access bytes, plus
            // a count and a block of additional access rights.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try {
                byte option = (byte)sendData.ArgumentMap["Option"][0];
                byte fileNo = (byte)sendData.ArgumentMap["FileID"][0];
                byte commMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                byte[] accessBytes = (byte[])sendData.ArgumentMap["AccessBytes"][0];
                // The count and the AddARs array are passed separately; this method does not check
                // that the array holds that many entries.
                byte numAddAcessRights = (byte)sendData.ArgumentMap["NumAddAccRgts"][0];
                byte[] addARs = (byte[])sendData.ArgumentMap["AddARs"][0];

                desData = CheckSuccess(CommObjects.Instance.m_mfdfev2.ChangeFileSettings(
                        option, fileNo, commMode, accessBytes, 
                        numAddAcessRights, addARs));
            }
            catch (DesException de) {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e) {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        
        public DesData EV2WriteData(DesData sendData) {
            // Writes bytes to the file numbered by "FileID", starting at the given offset.
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try {
                byte commMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                byte fileNo = (byte)sendData.ArgumentMap["FileID"][0];
                byte isoOpt = (byte)sendData.ArgumentMap["ISOOpt"][0];
                byte[] offset = (byte[])sendData.ArgumentMap["Offset"][0];
                byte[] length = (byte[])sendData.ArgumentMap["Length"][0];
                byte[] writeData = (byte[])sendData.ArgumentMap["WriteDataBytes"][0];

                // WriteData takes its arguments in a different order from the reads above: comm
                // mode, ISO option, file number, offset, then the data before its length. Offset
                // and length stay raw byte arrays and are not checked against the size of
                // writeData here.
                desData = CheckSuccess(CommObjects.Instance.m_mfdfev2.WriteData(
                    commMode, isoOpt, fileNo, offset, 
                    writeData, length));
            }
            catch (DesException de) {
                desData.Status = -1;
                desData.ErrorMessage = de.Message;
                this.Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception e) {
                desData.Status = -1;
                desData.ErrorMessage = e.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            // As in every method here, success returns the CheckSuccess result, while both catch
            // paths return earlier with Status -1.
            return desData;

        }
    }
}
