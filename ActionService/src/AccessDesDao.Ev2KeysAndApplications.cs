using System;
using System.Collections.Generic;
using BraviNor.KeyStore;
using KeyStore = BraviNor.KeyStore;

namespace ActionService
{
    public partial class AccessDesDao : IDesDao
    {

        /// <summary>
        /// used to perform ISO internal authentication to the selected file.
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// Algo 1 byte 0 - keys 1 - crypto 1
        /// IsDFKey 1 byte 0 - PICC 1 - Application
        /// CardKeyNo 1 byte card key number to be used for authentication
        /// RndLen 1 byte card challenge length
        /// KeyNo 1 byte keyno
        /// KeyVersion 1 byte keyversion
        /// Input Variable command parameters
        /// InputLength 1 byte length of input parameters
        /// UseSWKeyStoreISO bool "True" to use SW key 
        /// SWKey Variable key to be used if SW keystore is used
        /// RPCD2 Variable if Pegoda used
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// DataOut Variable variable length RPC message returned from DESFire if input length is 16 or 24 bytes
        /// empty result if input length is 0 bytes
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>

        public DesData ISOInternalAuth(DesData sendData)
        {
            // The result starts at Status -1, so any path that leaves before a card call has set
            // it reports failure to the caller.
            DesData result = new DesData();

            //for status return codes
            result.Status = -1;
            //to log error codes to the DES logfile
            //reset the current transaction for each ReaderLib call to prevent invalid logging of incorrect transactions
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            // Every read below unboxes with an exact cast. A missing key, or a value boxed as
            // another type (an int where a byte is expected, for example), throws. The generic
            // catch then turns that into Status -1 with the exception text.
            try
            {
                //optional
                byte algonum = (byte)sendData.ArgumentMap["Algo"][0];
                //optional
                byte picc_or_app = (byte)sendData.ArgumentMap["IsDFKey"][0];
                //dont care
                byte cardkeyno = (byte)sendData.ArgumentMap["CardKeyNo"][0];
                //dont care
                byte rndlen = (byte)sendData.ArgumentMap["RndLen"][0];
                //mandated
                byte keyno = (byte)sendData.ArgumentMap["KeyNo"][0];
                //mandated
                byte keyversion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                //mandated
                byte[] cmd_parms = (byte[])sendData.ArgumentMap["Input"][0];
                //mandated
                byte cmd_parms_length = (byte)sendData.ArgumentMap["InputLength"][0];
                //optional and dependent on the algo     
                byte[] dataout = null;
                //optional
                int internal_counter = 0;

                // These two keys are read even when the software keystore is not used and the
                // reader is not one of the listed ones. Both must therefore always be present in
                // the map.
                bool useSWKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStoreISO"][0];
                byte[] RPCD2 = (byte[])sendData.ArgumentMap["RPCD2"][0];
                byte[] SWKey;

                // Only with the software keystore is the key loaded here. The key entry is then at
                // slot keyno before the card call uses keyno and keyversion.
                if (useSWKeyStore)
                {
                    // SWKey is read only on this branch, so callers that pass false may leave it
                    // out of the map.
                    SWKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    //Format the respective key entry and store the passed input data
                    if (cmd_parms[0] == 2)
                    {
                        // The entry is formatted to the chosen type before the key is set, so
                        // SetKeyAtPos writes into an entry of the matching type. Each assignment
                        // replaces result, so only the last call's result is kept.
                        result = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(keyno, KeyStore.KeyType.DES2K3));
                        // The key goes to position 0 of entry keyno with the caller's keyversion.
                        // Clone hands the keystore its own array rather than the caller's buffer.
                        result = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(keyno, 0, KeyStore.KeyType.DES2K3, SWKey.Clone() as byte[], keyversion));
                    }
                    else if (cmd_parms[0] == 4)
                    {
                        result = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(keyno, KeyStore.KeyType.DES3K3));
                        result = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(keyno, 0, KeyStore.KeyType.DES3K3, SWKey.Clone() as byte[], keyversion));
                    }
                    else if (cmd_parms[0] == 9)
                    {
                        result = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(keyno, KeyStore.KeyType.AES128));
                        result = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(keyno, 0, KeyStore.KeyType.AES128, SWKey.Clone() as byte[], keyversion));
                    }
                    else
                    {
                        // Any other first byte ends the method here with this text and Status -1,
                        // before anything is sent to the card.
                        throw new DesException("GUI,WRONG KEYTYPE");
                    }
                }


                // Only for these three reader modes are RPCD2 bytes copied over the command
                // parameters. For every other reader, Input is sent exactly as given.
                if ((CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode) ||
                    (CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701_NonX) ||
                    (CommObjects.Instance.cl_reader == CL_READER.RC_523_NonX))
                {

                    // The splice depends on the InputLength value, not on the real array length.
                    // Lengths other than 16 or 24 leave Input untouched.
                    if (cmd_parms_length == 16)
                    {
                        // For length 16, RPCD2[0..7] overwrite Input[4..11], so Input needs at
                        // least 12 bytes and RPCD2 at least 8. A shorter array throws
                        // IndexOutOfRangeException, which ends in the generic catch.
                        for (internal_counter = 0; internal_counter < 8; internal_counter++)
                        {
                            // The copy starts at offset 4, so the first four bytes of Input,
                            // including the type byte read above, are kept.
                            cmd_parms[internal_counter + 4] = RPCD2[internal_counter];
                        }
                    }
                    else if (cmd_parms_length == 24)
                    {
                        // For length 24, RPCD2[0..15] overwrite Input[4..19]. For example, 16
                        // bytes are copied, so Input needs at least 20 bytes and RPCD2 at least
                        // 16.
                        for (internal_counter = 0; internal_counter < 16; internal_counter++)
                        {
                            cmd_parms[internal_counter + 4] = RPCD2[internal_counter];
                        }

                    }

                }

                // The length passed to the card call is the caller's InputLength, not
                // cmd_parms.Length. The two must agree for the command to carry the intended
                // bytes.
                result = CheckSuccess(CommObjects.Instance.m_mfdf.IsoInternalAuthenticate(cmd_parms, cmd_parms_length, out dataout));
                // DataOut is added only when the card call returned without throwing. Callers must
                // not expect it on Status -1.
                result.ArgumentMap.Add("DataOut", new List<object>() {  dataout, typeof(byte[]) });
            }
            catch (DesException e)
            {
                // Failures raised as DesException also reset the current transaction. The generic
                // path below instead clears ProcessingTime and leaves the transaction as it is.
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                return result;

            }
            catch (Exception errGeneric)
            {
                // A generic failure keeps whatever transaction state was last set and reports an
                // empty ProcessingTime.
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }
            // On success the status and any output are those filled in by CheckSuccess and the Add
            // above.
            return result;
        } //end of arguments


        /// <summary>
        /// used to perform ISO select file to the selected file.
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// Option 1 byte of reset stateisocmdparams - PC(SCD)100%
        /// Selector 1 byte of reset stateisocmdparams - PC(SCD)100%
        /// FID 2 byte File ID of the data buffer containing the data to update
        /// DFName 16 bytes DF Name
        /// DFNameLength Length of DF Name in bytes
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>

        public DesData ISOSelectFile(DesData sendData)
        {
            // Same result convention as the other methods: Status -1 until a card call succeeds.
            DesData result = new DesData();

            //for status return codes
            result.Status = -1;
            //to log error codes to the DES logfile
            //reset the current transaction for each ReaderLib call to prevent invalid logging of incorrect transactions
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            // Option and Selector are passed to the card unchanged. Their values must follow the
            // card's rules, since nothing here checks them.
            try
            {
                //mandated
                // ** PC AND APPLICATION SHALL SET BOTH BYTES OF STATE TO MANDATED VALUES AS PER DESFIRE SPECIFICATIONS ** //
                byte option = (byte)sendData.ArgumentMap["Option"][0];
                //mandated
                // ** PC AND APPLICATION SHALL SET BOTH BYTES OF STATE TO MANDATED VALUES AS PER DESFIRE SPECIFICATIONS ** //
                byte selector = (byte)sendData.ArgumentMap["Selector"][0];
                //optional
                byte[] fid = (byte[])sendData.ArgumentMap["FID"][0];
                //optional
                byte[] dfname = (byte[])sendData.ArgumentMap["DFName"][0];
                //optional
                byte dfname_length = (byte)sendData.ArgumentMap["DFNameLength"][0];
                byte[] data_out = null;
                // The file ID and DF name arrays are forwarded as given. The FCI the card returns
                // goes under "FCI"; with none the map stays empty, as the select model expects.
                result = CheckSuccess(CommObjects.Instance.m_mfdf.IsoSelectFile(option, selector, fid, dfname, out data_out));
                if (data_out != null)
                    result.ArgumentMap.Add("FCI", new List<object> { data_out, typeof(byte[]) });
            }
            catch (DesException e)
            {
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                return result;

            }
            catch (Exception errGeneric)
            {
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        } //end of arguments
        /// <summary>
        /// used to perform ISO Read Binary from a selected file.
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// offset 1 byte of address(offset) to start reading the data from
        /// option 1 byte
        /// sFID 1 byte Short File ID
        /// BytestoRead 1 byte of number of bytes to read
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// DataBuffer Variable data buffer containing the read data
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>

        public DesData ISOReadBinary(DesData sendData)
        {
            // Status -1 until the read succeeds.
            DesData result = new DesData();

            //for status return codes
            result.Status = -1;
            //to log error codes to the DES logfile
            //reset the current transaction for each ReaderLib call to prevent invalid logging of incorrect transactions
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            // Option is unboxed as UInt16 here but as byte in other methods. The map entry for
            // this call must hold a boxed UInt16.
            try
            {
                //optional
                byte offset = (byte)sendData.ArgumentMap["Offset"][0];
                //optional
                UInt16 option = (UInt16)sendData.ArgumentMap["Option"][0];
                //optional
                byte sFID = (byte)sendData.ArgumentMap["sFID"][0];
                //mandated
                byte byte_to_read = (byte)sendData.ArgumentMap["BytestoRead"][0];

                byte[] dataBuffer = null;

                // The library call takes the option first and the offset second, which is the
                // reverse of the order the values are read above.
                result = CheckSuccess(CommObjects.Instance.m_mfdf.IsoReadBinary(option, offset, sFID, byte_to_read, out dataBuffer));
                // DataBuffer is added only after a read that did not throw.
                result.ArgumentMap.Add("DataBuffer", new List<object>() { dataBuffer, typeof(byte[]) });

            }
            catch (DesException e)
            {
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                return result;

            }
            catch (Exception errGeneric)
            {
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        } //end of arguments
        /// <summary>
        /// used to update the binary contents of a file.
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// offset 1 byte Offset of the data to update into the file
        /// sFID 1 byte Short File ID
        /// UpdateData Variable number The data to update the file with
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>

        public DesData ISOUpdateBinary(DesData sendData)
        {

            // Status -1 until the update succeeds.
            DesData result = new DesData();
            //for status return codes
            result.Status = -1;
            //to log error codes to the DES logfile
            //reset the current transaction for each ReaderLib call to prevent invalid logging of incorrect transactions
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            // Offset and sFID are unboxed as byte, so offsets above 255 cannot be expressed
            // through this map.
            try
            {
                //optional
                byte offset = (byte)sendData.ArgumentMap["Offset"][0];
                //optional
                byte sFID = (byte)sendData.ArgumentMap["sFID"][0];
                //mandated
                byte[] update_data = (byte[])sendData.ArgumentMap["UpdateData"][0];
                // The update data array is passed as given. Its length is not checked here.
                result = CheckSuccess(CommObjects.Instance.m_mfdf.IsoUpdateBinary(offset, sFID, update_data));
            }
            catch (DesException e)
            {
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                return result;

            }
            catch (Exception errGeneric)
            {
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        } //end of arguments
        /// <summary>
        /// used to read records from a record file.
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// Option 1 byte of reset state
        /// RecNo 1 byte of record number to read
        /// ReadAllFromP1 1 byte option to define if subsequent records are to be read
        /// sFID 1 byte Short File ID
        /// BytestoRead 1 byte of number of bytes to read
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// RxBuffer Variable record read
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>

        public DesData ISOReadRecords(DesData sendData)
        {
            // Status -1 until the read succeeds.
            DesData result = new DesData();

            //for status return codes
            result.Status = -1;
            //to log error codes to the DES logfile
            //reset the current transaction for each ReaderLib call to prevent invalid logging of incorrect transactions
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            // All five keys must be present with these exact boxed types, Option as UInt16 and the
            // rest as byte, or the generic catch reports the cast or lookup error.
            try
            {
                UInt16 option = (UInt16)sendData.ArgumentMap["Option"][0];
                byte RecNumber = (byte)sendData.ArgumentMap["RecNo"][0];
                byte fEnableReadAll = (byte)sendData.ArgumentMap["ReadAllFromP1"][0];
                byte sFID = (byte)sendData.ArgumentMap["sFID"][0];
                byte ByteToRead = (byte)sendData.ArgumentMap["BytestoRead"][0];
                byte[] RxBuffer = null;
                // ReadAllFromP1 is passed through as a byte flag. Its meaning is decided by the
                // library call.
                result = CheckSuccess(CommObjects.Instance.m_mfdf.IsoReadRecords(option, RecNumber, fEnableReadAll, sFID, ByteToRead, out RxBuffer));
                // RxBuffer is added only after a read that did not throw.
                result.ArgumentMap.Add("RxBuffer", new List<object>() { RxBuffer, typeof(byte[]) });
            }
            catch (DesException e)
            {
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                return result;

            }
            catch (Exception errGeneric)
            {
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        } //end of arguments


        /// <summary>
        /// used to write data to a record in a record file.
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// RecNo 1 byte of record number to update
        /// sFID 1 byte Short File ID
        /// UpdateData Variable number The data to update the record with
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>

        public DesData ISOUpdateRecord(DesData sendData)
        {
            // Status -1 is what this method returns unless a later step assigns otherwise.
            DesData result = new DesData();

            //for status return codes
            result.Status = -1;
            //to log error codes to the DES logfile
            //reset the current transaction for each ReaderLib call to prevent invalid logging of incorrect transactions
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            // All three keys must exist with the expected boxed types, or the catch blocks return
            // Status -1 with the error text.
            try
            {
                //optional
                byte RecNo = (byte)sendData.ArgumentMap["RecNo"][0];
                //optional
                byte sFID = (byte)sendData.ArgumentMap["sFID"][0];
                //optional
                byte[] update_data = (byte[])sendData.ArgumentMap["UpdateData"][0];

            }
            catch (DesException e)
            {
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                return result;

            }
            catch (Exception errGeneric)
            {
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        } //end of arguments
        /// <summary>
        /// used to append a record in a record file.
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// sFID 1 byte Short File ID
        /// UpdateData Variable number The data to update the file with
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>

        public DesData ISOAppendRecord(DesData sendData)
        {
            // Status -1 until the append succeeds.
            DesData result = new DesData();
            //for status return codes
            result.Status = -1;
            //to log error codes to the DES logfile
            //reset the current transaction for each ReaderLib call to prevent invalid logging of incorrect transactions
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                //optional
                byte sFID = (byte)sendData.ArgumentMap["sFID"][0];
                //mandated
                byte[] update_data = (byte[])sendData.ArgumentMap["UpdateData"][0];
                // The record data is appended as given to the file chosen by sFID.
                result = CheckSuccess(CommObjects.Instance.m_mfdf.IsoAppendRecord(sFID, update_data));
            }
            catch (DesException e)
            {
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                return result;

            }
            catch (Exception errGeneric)
            {
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        } //end of arguments



        /// <summary>
        /// Used to start transactions with application master keys or application keys
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// DivOption word This bit pattern controls the use of a diversification module as specified in Section 3.6
        /// UseSWKeyStore boolean selects whether internal or software keystore is used for authentication
        /// CardKeyNo byte This parameter represents the content of the PCB as specified in Section 3.6
        /// KeyNo word Logical number of the key to be used for entirely authentication
        /// KeyVersion word Version of the key to be used for authentication
        /// DivInput byte Up to 31 input bytes for the diversification processSome GUI options in the help menu
        /// sKeyType byte'TDEA_2 KEY' or 'TDEA_3 KEY' or 'AES 128' or 'TDEA_2 KEY ONLY'
        /// SWKey byte keep it as blank if keystore is to be used
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>
        /// 1)  For step 1, make sure card is detected and select an AppID as required.
        ///     i)      In step 2 of the Authenticate GUI,
        ///             Depending on whether an application master key or application key is being used for authentication:-
        ///             A) if master key is being used, set CardKeyNo as '0'
        ///             B) if key1-key13 is being used, set CardKeyNo as '1'
        ///             
        ///             This zero will be transmitted it in the DESFire native command to select whether an application master key or application key is being used for authentication
        ///     ii)     Enter the KeyNo and KeyVersion as mandated by the processing center
        ///                Keyno values fall in ranges as follows
        ///                    0-Master Key (within current application)
        ///                    1-13-Keys1-Keys13 Key (within current key set)

        public DesData EV2AuthenticateNative(DesData sendData)
        {
            // Unlike the file commands, the authenticate methods do not reset the transaction to
            // UNKNOWN on entry. The state is set to AUTH only after the keystore step.
            DesData result = new DesData();
            //for status return codes
            result.Status = -1;

            // DivInput and KeyType are read even when they are unused, so the map must always
            // contain them.
            try
            {
                //optional
                UInt16 DivOption = (UInt16)sendData.ArgumentMap["DivOption"][0];
                //mandated
                bool UseSWKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                //mandated
                byte CardKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
                //optional
                byte KeyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                //optional
                byte KeyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                //optional
                byte[] DivInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                //optional
                string KeyType = (string)sendData.ArgumentMap["KeyType"][0];

                // With the software keystore, the key is loaded at KeyNo with KeyVersion before
                // authentication, so the card call finds it there.
                if (UseSWKeyStore)
                {
                    byte[] SWKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    result = FormatSetKey(result, SWKey, KeyVersion, KeyNo, KeyType);
                }

                // AUTH is set only just before the card call, so failures while loading the
                // software key happen under the previous transaction state.
                CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.AUTH;

                // Byte values are widened to UInt16 for the library call. For example, KeyNo 3
                // becomes 0x0003, so no value is lost.
                result = CheckSuccess(CommObjects.Instance.m_mfdfev2.Authenticate((UInt16)DivOption,
                (UInt16)KeyNo,
                (UInt16)KeyVersion,
                CardKeyNo, DivInput));
            }
            catch (DesException e)
            {
                // Authentication failures reset both the transaction and the log variables, so a
                // failed authentication leaves no half-set log state.
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                Reset_DES_Log_vars();
                return result;
            }
            catch (Exception errGeneric)
            {
                // This generic path also resets both, unlike the ISO and AES variants below, which
                // only clear ProcessingTime.
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                Reset_DES_Current_Transaction();
                Reset_DES_Log_vars();
                return result;
            }

            return result;
        } //end of arguments

        /// <summary>
        /// used to start transactions with application master keys or application keys
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// DivOption word This bit pattern controls the use of a diversification module as specified in Section 3.6
        /// UseSWKeyStore boolean selects whether internal or software keystore is used for authentication
        /// CardKeyNo byte This parameter represents the content of the PCB as specified in Section 3.6
        /// KeyNo word Logical number of the key to be used for entirely authentication
        /// KeyVersion word Version of the key to be used for authentication
        /// DivInput byte Up to 31 input bytes for the diversification processSome GUI options in the help menu
        /// sKeyType byte'TDEA_2 KEY' or 'TDEA_3 KEY' or 'AES 128' or 'TDEA_2 KEY ONLY'
        /// SWKey byte keep it as blank if keystore is to be used
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>
        /// 1)  For step 1, make sure card is detected and select an AppID as required.
        ///     i)      In step 2 of the Authenticate GUI,
        ///             Depending on whether an application master key or application key is being used for authentication:-
        ///             A) if master key is being used, set CardKeyNo as '0'
        ///             B) if key1-key13 is being used, set CardKeyNo as '1'
        ///             
        ///             This zero will be transmitted it in the DESFire native command to select whether an application master key or application key is being used for authentication
        ///     ii)     Enter the KeyNo and KeyVersion as mandated by the processing center
        ///                Keyno values fall in ranges as follows
        ///                    0-Master Key (within current application)
        ///                    1-13-Keys1-Keys13 Key (within current key set)
        public DesData EV2AuthenticateISO(DesData sendData)
        {
            // Status -1 until authentication succeeds.
            DesData result = new DesData();
            //for status return codes
            result.Status = -1;

            try
            {
                //optional
                UInt16 DivOption = (UInt16)sendData.ArgumentMap["DivOption"][0];
                //mandated
                bool UseSWKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                //mandated
                byte CardKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
                //optional
                byte KeyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                //optional
                byte KeyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                //optional
                byte[] DivInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                //optional
                string KeyType = (string)sendData.ArgumentMap["KeyType"][0];

                // The software key is loaded before AUTH is set and before the ISO authentication
                // uses KeyNo and KeyVersion.
                if (UseSWKeyStore)
                {
                    byte[] SWKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    result = FormatSetKey(result, SWKey, KeyVersion, KeyNo, KeyType);
                }

                // The transaction is marked AUTH so that logging of the following card call is
                // attributed to authentication.
                CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.AUTH;
                result = CheckSuccess(CommObjects.Instance.m_mfdfev2.AuthenticateISO((UInt16)DivOption,
                    (UInt16)KeyNo,
                    (UInt16)KeyVersion,
                    CardKeyNo, DivInput));
            }
            catch (DesException e)
            {
                // Only DesException failures reset the transaction and log variables here.
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                Reset_DES_Log_vars();
                return result;
            }
            catch (Exception errGeneric)
            {
                // Generic failures leave the AUTH state set and only clear ProcessingTime.
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }

            return result;
        } //end of arguments

        /// <summary>
        /// used to start transactions with application master keys or application keys
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// DivOption word This bit pattern controls the use of a diversification module as specified in Section 3.6
        /// UseSWKeyStore boolean selects whether internal or software keystore is used for authentication
        /// CardKeyNo byte This parameter represents the content of the PCB as specified in Section 3.6
        /// KeyNo word Logical number of the key to be used for entirely authentication
        /// KeyVersion word Version of the key to be used for authentication
        /// DivInput byte Up to 31 input bytes for the diversification processSome GUI options in the help menu
        /// sKeyType byte'TDEA_2 KEY' or 'TDEA_3 KEY' or 'AES 128' or 'TDEA_2 KEY ONLY'
        /// SWKey byte keep it as blank if keystore is to be used
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>
        /// 1)  For step 1, make sure card is detected and select an AppID as required.
        ///     i)      In step 2 of the Authenticate GUI,
        ///             Depending on whether an application master key or application key is being used for authentication:-
        ///             A) if master key is being used, set CardKeyNo as '0'
        ///             B) if key1-key13 is being used, set CardKeyNo as '1'
        ///             
        ///             This zero will be transmitted it in the DESFire native command to select whether an application master key or application key is being used for authentication
        ///     ii)     Enter the KeyNo and KeyVersion as mandated by the processing center
        ///                Keyno values fall in ranges as follows
        ///                    0-Master Key (within current application)
        ///                    1-13-Keys1-Keys13 Key (within current key set)
        public DesData EV2AuthenticateAES(DesData sendData)
        {
            // Status -1 until authentication succeeds.
            DesData result = new DesData();
            //for status return codes
            result.Status = -1;

            try
            {
                //optional
                UInt16 DivOption = (UInt16)sendData.ArgumentMap["DivOption"][0];
                //mandated
                bool UseSWKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                //mandated
                byte CardKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
                //optional
                byte KeyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                //optional
                byte KeyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                //optional
                byte[] DivInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                //optional
                string KeyType = (string)sendData.ArgumentMap["KeyType"][0];

                // The software key is loaded under KeyNo and KeyVersion before the AES
                // authentication refers to them.
                if (UseSWKeyStore)
                {
                    byte[] SWKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    result = FormatSetKey(result, SWKey, KeyVersion, KeyNo, KeyType);
                }


                // AUTH is set after the key load and immediately before the card call.
                CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.AUTH;
                result = CheckSuccess(CommObjects.Instance.m_mfdfev2.AuthenticateAES((UInt16)DivOption,
                    (UInt16)KeyNo,
                    (UInt16)KeyVersion,
                    CardKeyNo, DivInput));
            }
            catch (DesException e)
            {
                // Only DesException failures reset the transaction and log variables here.
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                Reset_DES_Log_vars();
                return result;
            }
            catch (Exception errGeneric)
            {
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }

            return result;
        } //end of arguments


        /// <summary>
        /// used to perform EV2 first or non-first authentication.
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// FirstAuthentication 1 byte 1 - first authentication, other - non-first authentication
        /// DivOption word This bit pattern controls the use of a diversification module
        /// UseSWKeyStore bool "True" to use SW key
        /// CardKeyNo 1 byte card key number to be used for authentication
        /// KeyNo 1 byte keyno
        /// KeyVersion 1 byte keyversion
        /// DivInput Variable input bytes for the diversification process
        /// PcdCaps Variable PCD capability bytes
        /// KeyType string type of the SW key
        /// SWKey Variable key to be used if SW keystore is used
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// PcdCapsOut Variable ISO capability bytes of PCD transferred
        /// PdCapsOut Variable ISO capability bytes of PICC transferred
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>

        public DesData EV2First_OR_NonFirstAuthenticate(DesData sendData)
        {
            // Status -1 until authentication succeeds.
            DesData result = new DesData();
            //for status return codes
            result.Status = -1;

            // Every key is read up front, including PcdCaps and KeyType, whether or not the
            // software keystore or first authentication uses them.
            try
            {
                //optional
                byte FirstAuthentication = (byte)sendData.ArgumentMap["FirstAuthentication"][0];
                //optional
                UInt16 DivOption = (UInt16)sendData.ArgumentMap["DivOption"][0];
                //optional
                bool UseSWKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                //optional
                byte CardKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
                //optional
                byte KeyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                //optional
                byte KeyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                //optional
                byte[] DivInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                //optional
                byte[] PcdCaps = (byte[])sendData.ArgumentMap["PcdCaps"][0];
                //optional
                string KeyType = (string)sendData.ArgumentMap["KeyType"][0];

                // The software key is stored at KeyNo with KeyVersion before the EV2 call refers
                // to them.
                if (UseSWKeyStore)
                {
                    byte[] SWKey2 = (byte[])sendData.ArgumentMap["SWKey"][0];
                    result = FormatSetKey(result, SWKey2, KeyVersion, KeyNo, KeyType);
                }

                // These start as null and are filled only by the library call through its out
                // parameters.
                byte[] PcdCapsOut = null;
                byte[] PdCapsOut = null;
                // Only the value 1 selects first authentication. Every other value, including 0
                // and 2, is logged and sent as non-first.
                if (FirstAuthentication == 1)
                {
                    CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.AUTHEV2_FIRST;
                }
                else
                {
                    CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.AUTHEV2_NONFIRST;
                }


                // The same FirstAuthentication byte picks the logging state above and is passed to
                // the card call, so the two always agree.
                result = CheckSuccess(CommObjects.Instance.m_mfdfev2.AuthenticateEv2(FirstAuthentication,
                    DivOption,
                    (UInt16)KeyNo,
                    (UInt16)KeyVersion,
                    CardKeyNo,
                    DivInput,
                    PcdCaps,
                    out PcdCapsOut,
                    out PdCapsOut));
                // Both capability outputs are added only when authentication did not throw.
                result.ArgumentMap.Add("PcdCapsOut", new List<object>() { PcdCapsOut, typeof(byte[]) });
                result.ArgumentMap.Add("PdCapsOut", new List<object>() { PdCapsOut, typeof(byte[]) });
            }
            catch (DesException e)
            {
                // Only DesException failures reset the transaction and log variables here.
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                Reset_DES_Log_vars();
                return result;
            }
            catch (Exception errGeneric)
            {
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        } //end of arguments
        /// <summary>
        /// used to change key settings.
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// KeySettings 1 byte key setting to be written
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>
        public DesData EV2ChangeKeySettings(DesData sendData)
        {
            // Status -1 until the change succeeds.
            DesData result = new DesData();
            //for status return codes
            result.Status = -1;
            //to log error codes to the DES logfile
            //reset the current transaction for each ReaderLib call to prevent invalid logging of incorrect transactions
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                //mandated
                byte KeySettings = (byte)sendData.ArgumentMap["KeySettings"][0];
                // The settings byte is sent unchanged. Its bit meaning is left to the card.
                result = CheckSuccess(CommObjects.Instance.m_mfdfev2.ChangeKeySettings(KeySettings));
            }
            catch (DesException e)
            {
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception errGeneric)
            {
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        } //end of arguments
        /// <summary>
        /// used to get key settings.
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// empty argument buffer
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// GetKeySets Variable key set read from the card
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>
        public DesData EV2GetKeySettings(DesData sendData)
        {
            // Status -1 until the read succeeds. No input keys are read, so an empty map is
            // enough.
            DesData result = new DesData();
            //for status return codes
            result.Status = -1;
            //to log error codes to the DES logfile
            //reset the current transaction for each ReaderLib call to prevent invalid logging of incorrect transactions
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte[] GetKeySets = null;
                // The key settings bytes come back through the out parameter.
                result = CheckSuccess(CommObjects.Instance.m_mfdfev2.GetKeySettings(out GetKeySets));
                // GetKeySets is added only after a call that did not throw.
                result.ArgumentMap.Add("GetKeySets", new List<object>() { GetKeySets, typeof(byte[]) });
            }
            catch (DesException e)
            {
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception errGeneric)
            {
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        } //end of arguments
        /// <summary>
        /// used to get key version.
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// KeyNo 1 byte number of key for which version is to be retrieved
        /// KeySetNo 1 byte number of the keyset which this key belongs to
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// Value Variable keyset read from the card
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>
        public DesData EV2GetKeyVersion(DesData sendData)
        {
            // Status -1 until the read succeeds.
            DesData result = new DesData();
            //for status return codes
            result.Status = -1;
            //to log error codes to the DES logfile
            //reset the current transaction for each ReaderLib call to prevent invalid logging of incorrect transactions
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte keyno = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte Keysetno = (byte)sendData.ArgumentMap["KeySetNo"][0];
                byte[] out_buffer = null;
                result = CheckSuccess(CommObjects.Instance.m_mfdfev2.GetKeyVersion(keyno, Keysetno, out out_buffer));
                // The version bytes are returned under the key name Value.
                result.ArgumentMap.Add("Value", new List<object>() { out_buffer, typeof(byte[]) });
            }
            catch (DesException e)
            {
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                return result;

            }
            catch (Exception errGeneric)
            {
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        } //end of arguments
        /// <summary>
        /// used to change keys with PCD capabilities support.
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// DivOption word This bit pattern controls the use of a diversification module as specified in Section 3.6
        /// KeyNoNew byte Logical number of the new key
        /// KeyVersionNew byte Version of the new key
        /// KeyNoOld byte Logical number of the key to be changed
        /// KeyVersionOld byte Version of the key to be changed
        /// KeyTypeNew byte'TDEA_2 KEY' or 'TDEA_3 KEY' or 'AES128' or 'TDEA_2 KEY ONLY' of new key
        /// KeyTypeOld byte'TDEA_2 KEY' or 'TDEA_3 KEY' or 'AES128' or 'TDEA_2 KEY ONLY' of old key
        /// UseSWKeyStoreOld boolean selects whether internal or software keystore is used for EV2 old key
        /// UseSWKeyStoreNew boolean selects whether internal or software keystore is used for EV2 new key
        /// SWKeyOld byte keep it as blank if keystore is to be used
        /// SWKeyNew byte keep it as blank if keystore is to be used
        /// CardKeyNo byte This parameter represents the content of the PCB as specified in Section 3.6
        /// DivInput byte Up to 31 input bytes for the diversification process
        /// KeySetNo byte logcal number of keyset number(favorable to use as 0) to which the key to be changed or the new key to added belongs.
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>
        public DesData EV2ChangeKeyV2(DesData sendData)
        {
            // Status -1 until the change succeeds.
            DesData result = new DesData();
            //for status return codes
            result.Status = -1;
            //to log error codes to the DES logfile
            //reset the current transaction for each ReaderLib call to prevent invalid logging of incorrect transactions
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                // The old and new key numbers and versions must be boxed as byte. They are widened
                // to UInt16 here, so values stay within 0 to 255.
                UInt16 optionv2 = (UInt16)sendData.ArgumentMap["DivOption"][0];
                bool UseSWKeyStoreOld = (bool)sendData.ArgumentMap["UseSWKeyStoreOld"][0];
                bool UseSWKeyStoreNew = (bool)sendData.ArgumentMap["UseSWKeyStoreNew"][0];
                byte CardKeyNo = (Byte)sendData.ArgumentMap["CardKeyNo"][0];
                UInt16 KeyNoOld = (byte)sendData.ArgumentMap["KeyNoOld"][0];
                UInt16 KeyVersionOld = (byte)sendData.ArgumentMap["KeyVersionOld"][0];
                UInt16 KeyNoNew = (byte)sendData.ArgumentMap["KeyNoNew"][0];
                UInt16 KeyVersionNew = (byte)sendData.ArgumentMap["KeyVersionNew"][0];
                byte[] DivInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                string KeyTypeOld = (string)sendData.ArgumentMap["KeyTypeOld"][0];
                string KeyTypeNew = (string)sendData.ArgumentMap["KeyTypeNew"][0];
                byte keysetnov2 = (byte)sendData.ArgumentMap["KeySetNo"][0];

                // The old key is loaded before the new one. Each load replaces result, so only the
                // last call's outcome is kept.
                if (UseSWKeyStoreOld)
                {
                    byte[] SWKeyOld = (byte[])sendData.ArgumentMap["SWKeyOld"][0];
                    // The narrowing casts back to byte lose nothing, because these values were
                    // read as byte above.
                    result = FormatSetKey(result, SWKeyOld, (byte)KeyVersionOld, (byte)KeyNoOld, KeyTypeOld);
                }

                // The new key is loaded only when asked for. SWKeyNew may be left out of the map
                // otherwise.
                if (UseSWKeyStoreNew)
                {
                    byte[] SWKeyNew = (byte[])sendData.ArgumentMap["SWKeyNew"][0];
                    result = FormatSetKey(result, SWKeyNew, (byte)KeyVersionNew, (byte)KeyNoNew, KeyTypeNew);
                }

                // This variant passes the key set number to the card call, and EV2ChangeKey below
                // does not.
                result = CheckSuccess(CommObjects.Instance.m_mfdfev2.ChangeKeyEv2(optionv2,
                                                    KeyNoOld,
                                                    KeyVersionOld,
                                                    KeyNoNew,
                                                    KeyVersionNew,
                                                    keysetnov2,
                                                    CardKeyNo,
                                                    DivInput));
            }
            catch (DesException e)
            {
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception errGeneric)
            {
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        } //end of arguments
        /// <summary>
        /// used to change keys without PCD capabilities support.
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// DivOption word This bit pattern controls the use of a diversification module as specified in Section 3.6
        /// KeyNoNew byte Logical number of the new key
        /// KeyVersionNew byte Version of the new key
        /// KeyNoOld byte Logical number of the key to be changed
        /// KeyVersionOld byte Version of the key to be changed
        /// KeyTypeNew byte'TDEA_2 KEY' or 'TDEA_3 KEY' or 'AES128' or 'TDEA_2 KEY ONLY' of new key
        /// KeyTypeOld byte'TDEA_2 KEY' or 'TDEA_3 KEY' or 'AES128' or 'TDEA_2 KEY ONLY' of old key
        /// UseSWKeyStoreOld boolean selects whether internal or software keystore is used for EV1 old key
        /// UseSWKeyStoreNew boolean selects whether internal or software keystore is used for EV1 new key
        /// SWKeyOld byte keep it as blank if keystore is to be used
        /// SWKeyNew byte keep it as blank if keystore is to be used
        /// CardKeyNo byte This parameter represents the content of the PCB as specified in Section 3.6
        /// DivInput byte Up to 31 input bytes for the diversification process
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>
        public DesData EV2ChangeKey(DesData sendData)
        {
            // Status -1 until the change succeeds.
            DesData result = new DesData();
            //for status return codes
            result.Status = -1;
            //to log error codes to the DES logfile
            //reset the current transaction for each ReaderLib call to prevent invalid logging of incorrect transactions
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                // The key numbers and versions must be boxed as byte even though they are held as
                // UInt16.
                UInt16 optionv2 = (UInt16)sendData.ArgumentMap["DivOption"][0];
                bool UseSWKeyStoreOld = (bool)sendData.ArgumentMap["UseSWKeyStoreOld"][0];
                bool UseSWKeyStoreNew = (bool)sendData.ArgumentMap["UseSWKeyStoreNew"][0];
                byte CardKeyNo = (Byte)sendData.ArgumentMap["CardKeyNo"][0];
                UInt16 KeyNoOld = (byte)sendData.ArgumentMap["KeyNoOld"][0];
                UInt16 KeyVersionOld = (byte)sendData.ArgumentMap["KeyVersionOld"][0];
                UInt16 KeyNoNew = (byte)sendData.ArgumentMap["KeyNoNew"][0];
                UInt16 KeyVersionNew = (byte)sendData.ArgumentMap["KeyVersionNew"][0];
                byte[] DivInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                string KeyTypeOld = (string)sendData.ArgumentMap["KeyTypeOld"][0];
                string KeyTypeNew = (string)sendData.ArgumentMap["KeyTypeNew"][0];

                // The old key is loaded before the new one, each under its own number and version.
                if (UseSWKeyStoreOld)
                {
                    byte[] SWKeyOld = (byte[])sendData.ArgumentMap["SWKeyOld"][0];
                    result = FormatSetKey(result, SWKeyOld, (byte)KeyVersionOld, (byte)KeyNoOld, KeyTypeOld);
                }

                if (UseSWKeyStoreNew)
                {
                    byte[] SWKeyNew = (byte[])sendData.ArgumentMap["SWKeyNew"][0];
                    result = FormatSetKey(result, SWKeyNew, (byte)KeyVersionNew, (byte)KeyNoNew, KeyTypeNew);
                }
                // Same call shape as ChangeKeyEv2 without the key set number.
                result = CheckSuccess(CommObjects.Instance.m_mfdfev2.ChangeKey(optionv2,
                    KeyNoOld,
                    KeyVersionOld,
                    KeyNoNew,
                    KeyVersionNew,
                    CardKeyNo,
                    DivInput));
            }
            catch (DesException e)
            {
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception errGeneric)
            {
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        } //end of arguments
        /// <summary>
        /// used to initialize key set.
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// KeySetNo 1 byte keyset number
        /// KeySetType 1 byte payment sytem
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>
        public DesData EV2InitKeySet(DesData sendData)
        {
            // Status -1 until the key set is initialized.
            DesData result = new DesData();
            //for status return codes
            result.Status = -1;
            //to log error codes to the DES logfile
            //reset the current transaction for each ReaderLib call to prevent invalid logging of incorrect transactions
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte keysetno = (byte)sendData.ArgumentMap["KeySetNo"][0];
                byte keysettype = (byte)sendData.ArgumentMap["KeySetType"][0];
                // The key set number and type are passed unchanged to the card.
                result = CheckSuccess(CommObjects.Instance.m_mfdfev2.InitializeKeySet(keysetno, keysettype));
            }
            catch (DesException e)
            {
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception errGeneric)
            {
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        } //end of arguments
        /// <summary>
        /// used to finalize key set.
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// KeySetNo 1 byte keyset number to finalize
        /// KeySetVer 1 byte keyset version
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>
        public DesData EV2FinalizeKeySet(DesData sendData)
        {
            // Status -1 until the key set is finalized.
            DesData result = new DesData();
            //for status return codes
            result.Status = -1;
            //to log error codes to the DES logfile
            //reset the current transaction for each ReaderLib call to prevent invalid logging of incorrect transactions
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte keysetno = (byte)sendData.ArgumentMap["KeySetNo"][0];
                byte keyversion = (byte)sendData.ArgumentMap["KeySetVer"][0];
                // The value read as KeySetVer is passed as the key set version.
                result = CheckSuccess(CommObjects.Instance.m_mfdfev2.FinalizeKeySet(keysetno, keyversion));
            }
            catch (DesException e)
            {
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception errGeneric)
            {
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        } //end of arguments
        /// <summary>
        /// used to roll keyset.
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// KeySetNo 1 byte keyset number
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>
        public DesData EV2RollKeySet(DesData sendData)
        {
            // Status -1 until the roll succeeds.
            DesData result = new DesData();
            //for status return codes
            result.Status = -1;
            //to log error codes to the DES logfile
            //reset the current transaction for each ReaderLib call to prevent invalid logging of incorrect transactions
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte keysetno = (byte)sendData.ArgumentMap["KeySetNo"][0];
                result = CheckSuccess(CommObjects.Instance.m_mfdfev2.RollKeySet(keysetno));
            }
            catch (DesException e)
            {
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception errGeneric)
            {
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        } //end of arguments
        /// <summary>
        /// used to get application id's available in card.
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// Option 1 byte Resetstateapplication command parameters
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// AppIDs Variable appid array read from the card
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>
        public DesData EV2GetAppIDs(DesData sendData)
        {
            // Status -1 until the IDs are read.
            DesData result = new DesData();
            //for status return codes
            result.Status = -1;
            //to log error codes to the DES logfile
            //reset the current transaction for each ReaderLib call to prevent invalid logging of incorrect transactions
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte[] AppIDs = null;
                byte Option = (byte)sendData.ArgumentMap["Option"][0];
                // Option is a byte here, and the IDs come back as one flat byte array.
                result = CheckSuccess(CommObjects.Instance.m_mfdfev2.GetApplicationIDs(Option, out AppIDs));
                // AppIDs is added only after a call that did not throw.
                result.ArgumentMap.Add("AppIDs", new List<object>() { AppIDs, typeof(byte[]) });
            }
            catch (DesException e)
            {
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception errGeneric)
            {
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        } //end of arguments
        /// <summary>
        /// used to select application in card.
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// Option 1 byte Resetstateapplication command parameters
        /// AppID1 1 byte AppID to be selected
        /// AppID2 1 byte AppID to be selected
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>
        public DesData EV2SelectApp(DesData sendData)
        {
            // Status -1 until the selection succeeds.
            DesData result = new DesData();
            //for status return codes
            result.Status = -1;
            //to log error codes to the DES logfile
            //reset the current transaction for each ReaderLib call to prevent invalid logging of incorrect transactions
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            // Option is read outside the try, so a missing or wrongly typed Option throws to the
            // caller instead of returning Status -1.
            byte Option = (byte)sendData.ArgumentMap["Option"][0];
            byte[] AppID1 = null;
            byte[] AppID2 = null;
            try
            {
                // Any failure reading either AppID, missing or wrong type, is reported as this one
                // DesException text, which also resets the transaction.
                try
                {
                    AppID1 = (byte[])sendData.ArgumentMap["AppID1"][0];
                    AppID2 = (byte[])sendData.ArgumentMap["AppID2"][0];
                }
                catch
                {
                    throw new DesException("GUI, INVALID APP ID");
                }
                // Both AppID arrays are passed as given. Their lengths are not checked here.
                result = CheckSuccess(CommObjects.Instance.m_mfdfev2.SelectApplication(Option, AppID1, AppID2));

            }
            catch (DesException e)
            {
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception errGeneric)
            {
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        } //end of arguments
        /// <summary>
        /// used to delete application from card.
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// AppID 1 byte appid to be deleted
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>
        public DesData EV2DeleteApp(DesData sendData)
        {
            // Status -1 until the deletion succeeds.
            DesData result = new DesData();
            //for status return codes
            result.Status = -1;
            //to log error codes to the DES logfile
            //reset the current transaction for each ReaderLib call to prevent invalid logging of incorrect transactions
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            byte[] appidout = null;
            try
            {
                // A missing or non byte[] AppID becomes the same "GUI, INVALID APP ID" text used
                // by EV2SelectApp.
                try
                {
                    appidout = (byte[])sendData.ArgumentMap["AppID"][0];
                }
                catch
                {
                    throw new DesException("GUI, INVALID APP ID");
                }
                // The AppID array is passed unchanged.
                result = CheckSuccess(CommObjects.Instance.m_mfdfev2.DeleteApplication(appidout));

            }
            catch (DesException e)
            {
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception errGeneric)
            {
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        } //end of arguments
        /// <summary>
        /// used to create application in card.
        /// </summary>
        /// <param name="sendData">
        /// DataMap contains the following
        /// Option 1 byte ResetStateApplication command parameters
        /// AppID 1 byte AppID to be created
        /// KeySettings1 1 byte keysettings to be written
        /// KeySettings2 1 byte keysettings to be written
        /// KeySettings3 1 byte keysettings to be written
        /// KeySetValues 1 byte keys to be written
        /// ISOFileID 1 byte ISO Fileid to be created
        /// ISODFName 1 byte ISO DFName to be created
        /// </param>
        /// <returns>
        /// DataMap contains the following
        /// ProcessingTime 1 byte code to show the processing time of the APDU command
        /// Status -1 unknown error
        /// Status 0 success with no error data
        /// Status 0xAF if ADDITIONAL RESPONSE data is expected
        /// Status 0x90xx response from DESFire to check status/error codes
        /// For Status codes:
        /// AF - command successful, but more data expected (data exchange to be continued)
        /// 00 - command execution OK
        /// other - UID not read or error has occurred
        /// </returns>
        public DesData EV2CreateApp(DesData sendData)
        {
            // Status -1 until the application is created.
            DesData result = new DesData();
            //for status return codes
            result.Status = -1;
            //to log error codes to the DES logfile
            //reset the current transaction for each ReaderLib call to prevent invalid logging of incorrect transactions
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                // All eight keys must be present with these exact types. Unlike select and delete,
                // a bad AppID here reports the raw exception text.
                byte Option = (byte)sendData.ArgumentMap["Option"][0];
                byte[] AppID = (byte[])sendData.ArgumentMap["AppID"][0];
                byte KeySettings1 = (byte)sendData.ArgumentMap["KeySettings1"][0];
                byte KeySettings2 = (byte)sendData.ArgumentMap["KeySettings2"][0];
                byte KeySettings3 = (byte)sendData.ArgumentMap["KeySettings3"][0];
                byte[] KeySetValues = (byte[])sendData.ArgumentMap["KeySetValues"][0];
                byte[] ISOFileID = (byte[])sendData.ArgumentMap["ISOFileID"][0];
                byte[] ISODFName = (byte[])sendData.ArgumentMap["ISODFName"][0];

                // The values are forwarded in the order read, with no checks on array lengths.
                result = CheckSuccess(CommObjects.Instance.m_mfdfev2.
                    CreateApplication(Option, AppID, KeySettings1, KeySettings2, KeySettings3, KeySetValues, ISOFileID, ISODFName));
            }
            catch (DesException e)
            {
                result.Status = -1;
                result.ErrorMessage = e.Message;
                Reset_DES_Current_Transaction();
                return result;
            }
            catch (Exception errGeneric)
            {
                result.Status = -1;
                result.ErrorMessage = errGeneric.Message;
                result.ProcessingTime = "";
                return result;
            }
            return result;
        } //end of arguments
    }
}
