/*
 * Turns requests packed in DesData argument maps into calls on the shared handles in
 * CommObjects.Instance: m_mfdfev2 for ISO file, record, authentication and signature-read
 * commands, m_vcaev2 for virtual card selection, proximity check and external authentication,
 * m_mfdfLight for the Light commands, and m_keystore for loading software keys. Every public
 * method follows the same path: it marks the current transaction UNKNOWN, unpacks named arguments,
 * passes each library call through CheckSuccess, and adds any output to the returned DesData under
 * a fixed key. When a software key is requested, it is written into the key store before the card
 * command that needs it, either inline or through FormatSetKey. Failures come back as Status -1
 * with the exception message, and only the DesException path calls Reset_DES_Current_Transaction.
 * Signature verification runs a separate command-line tool next to the assembly instead of a card
 * command.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BraviNor.KeyStore;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using KEY_TYPE = BraviNor.KeyStore.KeyType;

namespace ActionService
{
    public partial class AccessDesDao : IDesDao
    {
        #region EV2Functions
        /* EV2 Commands */
        public DesData EV2ISOInternalAuth(DesData sendData)
        {
            // Runs ISO internal authentication, loading a software key first when asked. The
            // response starts at Status -1 so that any early exit reports failure, and only a call
            // passed through CheckSuccess replaces it with that call's result.
            DesData recData = new DesData();
            recData.Status = -1;
            // The shared transaction marker is cleared before any argument is read, so even a
            // request that fails on unpacking leaves it at UNKNOWN.
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                // Each argument is the first element of its map entry, unboxed to an exact type; a
                // value boxed as another type, such as an int 5 read here as byte, throws
                // InvalidCastException and ends in the general catch.
                byte Algo = (byte)sendData.ArgumentMap["Algo"][0];
                byte IsDFKey = (byte)sendData.ArgumentMap["IsDFKey"][0];
                byte CardKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
                byte RndLen = (byte)sendData.ArgumentMap["RndLen"][0];
                byte KeyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                byte KeyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] Input = (byte[])sendData.ArgumentMap["Input"][0];
                byte InputLength = (byte)sendData.ArgumentMap["InputLength"][0];
                byte[] DataOut = null;
                int i = 0;
                // These keys are read on every call, so the caller must always supply them even
                // when the software key store is not used; SWKey alone is read only inside the
                // branch below.
                bool useSWKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStoreISO"][0];
                byte[] RPCD2 = (byte[])sendData.ArgumentMap["RPCD2"][0];
                byte extendedlenapdu = (byte)sendData.ArgumentMap["ExtendedLenAPDU"][0];
                byte[] SWKey;

                if (useSWKeyStore)
                {
                    // The first byte of Input chooses the key-store type: 0x02 gives
                    // KEY_TDEA_DESFIRE, 0x04 gives KEY_TDEA_ISO10116_3KEY and 0x09 gives
                    // KEY_AES128. An empty Input throws IndexOutOfRangeException here and ends in
                    // the general catch.
                    SWKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    if (Input[0] == 0x02)
                    {
                        // The entry is formatted for the chosen type before the key is written to
                        // position 0; each result goes through CheckSuccess, so the returned
                        // DesData is whatever the last of these calls produced until the
                        // authentication replaces it.
                        recData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, KEY_TYPE.KEY_TDEA_DESFIRE));
                        // The key store gets a clone of SWKey, so later changes to the caller's
                        // array do not reach the stored copy.
                        recData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, KEY_TYPE.KEY_TDEA_DESFIRE, SWKey.Clone() as byte[], KeyVersion));
                    }
                    else if (Input[0] == 0x04)
                    {
                        recData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, KEY_TYPE.KEY_TDEA_ISO10116_3KEY));
                        recData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, KEY_TYPE.KEY_TDEA_ISO10116_3KEY, SWKey.Clone() as byte[], KeyVersion));
                    }
                    else if (Input[0] == 0x09)
                    {
                        recData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, KEY_TYPE.KEY_AES128));
                        recData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, KEY_TYPE.KEY_AES128, SWKey.Clone() as byte[], KeyVersion));
                    }
                    else
                    {
                        // Any other first byte stops the request before the card is contacted; the
                        // DesException handler then reports this text and resets the transaction.
                        throw new DesException("GUI,WRONG KEYTYPE");
                    }
                }

                // For these three reader types the random value RPCD2 is copied into Input
                // starting at offset 4, overwriting whatever the caller placed there. Input must
                // therefore hold at least 12 bytes when InputLength is 16, and at least 20 bytes
                // when it is 24. RPCD2 must be at least as long as the number of bytes copied.
                // Other InputLength values leave Input untouched.
                if ((CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode) || (CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701_NonX) || (CommObjects.Instance.cl_reader == CL_READER.RC_523_NonX))
                {
                    // InputLength can equal only one of 16 and 24, so at most one copy runs; the
                    // copy starts at offset 4 and never touches Input[0], which already chose the
                    // key type above.
                    if (InputLength == 16)
                    {
                        for (i = 0; i < 8; i++) { Input[i + 4] = RPCD2[i]; }
                    }
                    if (InputLength == 24)
                    {
                        for (i = 0; i < 16; i++) { Input[i + 4] = RPCD2[i]; }
                    }
                }

                // Input and InputLength go to the card together with the extended-length APDU
                // flag. DataOut is added to the response only when this call returns, so on
                // failure the "DataOut" key is absent.
                recData = CheckSuccess(CommObjects.Instance.m_mfdfev2.IsoInternalAuthenticate(Input, InputLength, extendedlenapdu, out DataOut));
                // Outputs are stored as a two-element list of value and its type, the same shape
                // used for every output in this document.
                recData.ArgumentMap.Add("DataOut", new List<object> { DataOut, typeof(Byte[]) });
                return recData;
            }

            catch (DesException ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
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
         }

        /// <summary>
        /// Sends an ISO select by file identifier or DF name and returns the card's FCI bytes under
        /// "FCI".
        /// </summary>
        public DesData EV2ISOSelectFile(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                // Option and Selector are passed straight to IsoSelectFile; their meaning is set
                // by the library, not checked here.
                byte Option = (byte)sendData.ArgumentMap["Option"][0];
                byte Selector = (byte)sendData.ArgumentMap["Selector"][0];
                byte[] FID = (byte[])sendData.ArgumentMap["FID"][0];
                byte[] DFName = (byte[])sendData.ArgumentMap["DFName"][0];
                byte DFNameLength = (byte)sendData.ArgumentMap["DFNameLength"][0];
                byte extendedlenapdu = (byte)sendData.ArgumentMap["ExtendedLenAPDU"][0];
                byte[] FCI = null;

                // FCI is filled only by a completed call; if the command fails, the response
                // carries the error and no "FCI" entry.
                recData = CheckSuccess(CommObjects.Instance.m_mfdfev2.IsoSelectFile(Option, Selector, FID, DFName, extendedlenapdu, out FCI));
                recData.ArgumentMap.Add("FCI", new List<object> { FCI, typeof(Byte[]) });
                return recData;
            }

            catch (DesException ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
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
        }

        /// <summary>
        /// Reads one or more records through IsoReadRecords and returns the raw bytes under
        /// "RxBuffer".
        /// </summary>
        public DesData EV2ISOReadRecords(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;       
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {

                // Option here must be boxed as UInt16 and BytestoRead as UInt32; a boxed byte or
                // int under these keys fails the unboxing cast.
                UInt16 Option = (UInt16)sendData.ArgumentMap["Option"][0];
                byte RecNo = (byte)sendData.ArgumentMap["RecNo"][0];
                byte ReadAllP1 = (byte)sendData.ArgumentMap["ReadAllFromP1"][0];
                byte sFID = (byte)sendData.ArgumentMap["sFID"][0];
                UInt32 BytestoRead = (UInt32)sendData.ArgumentMap["BytestoRead"][0];
                byte extendedlenapdu = (byte)sendData.ArgumentMap["ExtendedLenAPDU"][0];
                Byte[] RxBuffer = null;

                // The record number, the read-all flag from P1, the short file identifier and the
                // byte count are handed on unchanged, so range checks are left to the library
                // call.
                recData = CheckSuccess(CommObjects.Instance.m_mfdfev2.IsoReadRecords(Option, RecNo, ReadAllP1, sFID, BytestoRead, extendedlenapdu,out RxBuffer));
                recData.ArgumentMap.Add("RxBuffer", new List<object> { RxBuffer, typeof(Byte[]) });
                return recData;
            }

            catch (DesException ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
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
         }

        /// <summary>
        /// Writes one record through IsoUpdateRecord; the instruction byte comes from the caller
        /// under "INS" and nothing is returned besides the status.
        /// </summary>
        public DesData EV2ISOUpdateRecord(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;       
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte ins = (byte)sendData.ArgumentMap["INS"][0];
                byte RecNo = (byte)sendData.ArgumentMap["RecNo"][0];
                byte sFID = (byte)sendData.ArgumentMap["sFID"][0];
                byte refCtrl = (byte)sendData.ArgumentMap["RefCtrl"][0];
                byte[] UpdateData = (byte[])sendData.ArgumentMap["UpdateData"][0];

                // UpdateData is passed as the caller's array, with no length taken from a separate
                // argument.
                recData = CheckSuccess(CommObjects.Instance.m_mfdfev2.IsoUpdateRecord(ins, RecNo, sFID, refCtrl, UpdateData));
                return recData;
            }

            catch (DesException ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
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
        }

        /// <summary>
        /// Appends a record to the file named by the short file identifier, using the
        /// extended-length flag when the caller sets it.
        /// </summary>
        public DesData EV2ISOAppendRecord(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;       
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {

                byte sFID = (byte)sendData.ArgumentMap["sFID"][0];
                byte[] UpdateData = (byte[])sendData.ArgumentMap["UpdateData"][0];
                byte extendedlenapdu = (byte)sendData.ArgumentMap["ExtendedLenAPDU"][0];

                // The argument order here is sFID, flag, data, which differs from the order in
                // which the values are read above.
                recData = CheckSuccess(CommObjects.Instance.m_mfdfev2.IsoAppendRecord(sFID, extendedlenapdu, UpdateData));
                return recData;
            }

            catch (DesException ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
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
        }

        /// <summary>
        /// Reads binary data from a file and returns it under "DataBuffer".
        /// </summary>
        public DesData EV2ISOReadBinary(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;       
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                // Offset is a single byte, so this request can only address offsets 0 to 255.
                byte Offset = (byte)sendData.ArgumentMap["Offset"][0];
                UInt16 Option = (UInt16)sendData.ArgumentMap["Option"][0];
                byte sFID = (byte)sendData.ArgumentMap["sFID"][0];
                UInt32 BytestoRead = (UInt32)sendData.ArgumentMap["BytestoRead"][0];
                byte extendedlenapdu = (byte)sendData.ArgumentMap["ExtendedLenAPDU"][0];
                Byte[] DataBuffer = null;

                // Option is passed before Offset, the reverse of the order they are read in; keep
                // this order if the call is changed.
                recData = CheckSuccess(CommObjects.Instance.m_mfdfev2.IsoReadBinary(Option,Offset, sFID, BytestoRead, extendedlenapdu,out DataBuffer));
                recData.ArgumentMap.Add("DataBuffer", new List<object> { DataBuffer, typeof(Byte[]) });
                return recData;
            }

            catch (DesException ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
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
        }

        /// <summary>
        /// Writes binary data at the given offset of the file selected by the short file
        /// identifier.
        /// </summary>
        public DesData EV2ISOUpdateBinary(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;       
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte Offset = (byte)sendData.ArgumentMap["Offset"][0];
                byte sFID = (byte)sendData.ArgumentMap["sFID"][0];
                byte extendedlenapdu = (byte)sendData.ArgumentMap["ExtendedLenAPDU"][0];
                // The data is read from the "UpdateData" key, the same key the record commands
                // use.
                byte[] UpdataData = (byte[])sendData.ArgumentMap["UpdateData"][0];

                recData = CheckSuccess(CommObjects.Instance.m_mfdfev2.IsoUpdateBinary(Offset, sFID, extendedlenapdu, UpdataData));
                return recData;
            }

            catch (DesException ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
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
        }

        /* EV2 VCA Commands */
        public DesData EV2VcaProximityCheck(DesData sendData)
        {
            // Runs a virtual card proximity check, optionally loading the proximity key into the
            // software key store first, and returns the random value the check used under
            // "UseRndRC".
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            // These outputs are declared outside the try so the library call can fill them; only
            // UseRndRC is placed in the response.
            Byte[] RndRC = null;
            Byte[] UseRndRC = null;

            try
            {
                byte GenerateRndC = (byte)sendData.ArgumentMap["GenerateRndC"][0];
                byte[] RndC = (byte[])sendData.ArgumentMap["RndC"][0];
                byte NumSteps = (byte)sendData.ArgumentMap["NumSteps"][0];
                // Key number and version are UInt16 here and widen implicitly to the int
                // parameters of FormatSetKey.
                UInt16 ProxKeyNo = (UInt16)sendData.ArgumentMap["ProxKeyNo"][0];
                UInt16 ProxKeyVersion = (UInt16)sendData.ArgumentMap["ProxKeyVersion"][0];
                byte Option = (byte)sendData.ArgumentMap["Option"][0];
                byte Pps1 = (byte)sendData.ArgumentMap["Pps1"][0];
                string KeyType = (string)sendData.ArgumentMap["KeyType"][0];
                byte[] SWKey = (byte[])sendData.ArgumentMap["ProxKey"][0];
                bool useSWKeyStore = (bool)sendData.ArgumentMap["PCSWKeyStore"][0];

                // With the software key store, the key is written first and card selection is
                // started afterwards, so the selection runs with the new key already in place.
                if (useSWKeyStore)
                {
                    recData = FormatSetKey(recData, SWKey, ProxKeyVersion, ProxKeyNo, KeyType);
                    recData = CheckSuccess(CommObjects.Instance.m_vcaev2.StartCardSelection());
                } 
                // The capability setting is written to 0x0001 on every call, whether or not the
                // software key store was used, before the proximity check starts.
                recData = CheckSuccess(CommObjects.Instance.m_vcaev2.SetConfig(BraviNor.alVca.Config._Capability, 0x0001));
                // Option and Pps1 are passed by reference, so the library may change them, but the
                // changed values are not returned to the caller.
                recData = CheckSuccess(CommObjects.Instance.m_vcaev2.ProximityCheckNew(GenerateRndC, RndC, NumSteps, ProxKeyNo, ProxKeyVersion, ref Option, out RndRC, ref Pps1, out UseRndRC));

                recData.ArgumentMap.Add("UseRndRC", new List<object> { UseRndRC, typeof(Byte[]) });

                return recData;
            }
            catch (DesException ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                recData.ProcessingTime = "";
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
        }

        /// <summary>
        /// Reads the card's originality signature with signature format fixed at 0x00; nothing is
        /// read from sendData.
        /// </summary>
        public DesData EV2ReadSignature(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte SignatureFormat = 0x00;

                byte[] TransactionIdentifier = null;

                // The output is named TransactionIdentifier but it is the data returned by
                // ReadSign, placed in the response under "Data".
                recData = CheckSuccess(CommObjects.Instance.m_mfdfev2.ReadSign(SignatureFormat, out TransactionIdentifier));
                if (TransactionIdentifier != null)
                {
                    // The array is cloned so the response does not share a buffer with the
                    // library's output.
                    recData.ArgumentMap.Add("Data", new List<object> { TransactionIdentifier.Clone(), typeof(Byte[]) });
                }
                else
                {
                    // A null result still adds the "Data" entry, so callers can read the key
                    // without checking whether it exists.
                    recData.ArgumentMap.Add("Data", new List<object> { null, typeof(Byte[]) });
                }
                return recData;
            }

            catch (DesException ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                recData.ProcessingTime = "";
                return recData;
            }
        }

        /// <summary>
        /// Checks a card signature against a public key by running verify_ecdsa_cli.exe from the
        /// assembly's directory and scanning its output.
        /// </summary>
        public DesData EV2VerifySignature(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte[] UID = (byte[])sendData.ArgumentMap["UID"][0];
                byte[] Signature = (byte[])sendData.ArgumentMap["Signature"][0];
                byte[] PublicKey = (byte[])sendData.ArgumentMap["PublicKey"][0];
                string strUID, strSignature, strPublicKey, strCurve, appDirectory, pathAssembly,libraryPath, verifierPath, strStdOut;

                // UID, signature and public key are turned into strings with no masking so they
                // can be passed as command-line arguments.
                strUID = HexStringConverter.ByteArrayToString2(UID, MaskType.None);
                strSignature = HexStringConverter.ByteArrayToString2(Signature, MaskType.None);
                strPublicKey = HexStringConverter.ByteArrayToString2(PublicKey, MaskType.None);

                // The curve name is fixed; every verification in this method uses secp224r1.
                strCurve = "secp224r1";

                // CodeBase is a URI rather than a plain path, so after taking its directory a
                // prefix of Constants.CODE_BASE_PREFIX_LENGTH characters is removed before the
                // string is joined with file names.
                pathAssembly = System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase;
                appDirectory = Path.GetDirectoryName(pathAssembly);
                appDirectory = appDirectory.Remove(0, Constants.CODE_BASE_PREFIX_LENGTH);
                libraryPath = appDirectory + "\\libeay32.dll";
                // The library file must be present in the same directory before the verifier
                // itself is even looked for; without it the response reports "libeay32.dll not
                // found".
                if (File.Exists(libraryPath))
                {
                    verifierPath = appDirectory + "\\verify_ecdsa_cli.exe";

                    if (File.Exists(verifierPath))
                    {
                        ProcessStartInfo processStartInfo = new ProcessStartInfo();
                        processStartInfo.FileName = verifierPath;
                        processStartInfo.UseShellExecute = false;
                        processStartInfo.RedirectStandardOutput = true;
                        processStartInfo.CreateNoWindow = true;
                        processStartInfo.UseShellExecute = false;
                        // Arguments are joined with single spaces in the order UID, UID length,
                        // signature, public key and curve. The length is half the character count,
                        // which assumes two characters per byte: a 14-character UID string passes
                        // 7.
                        processStartInfo.Arguments = strUID + " " + (strUID.Length / 2).ToString() + " " + strSignature + " " + strPublicKey + " " + strCurve;
                        using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(processStartInfo))
                        using (StreamReader reader = process.StandardOutput)
                        {
                            // The method blocks until the tool exits and only then reads all of
                            // its standard output.
                            process.WaitForExit();
                            strStdOut = reader.ReadToEnd();
                            // Success is decided only by the substring "success" in the output;
                            // the exit code is not consulted.
                            if (strStdOut.Contains("success"))
                            {
                                // Status 0 with message "PASS" is set here directly and not
                                // through CheckSuccess.
                                recData.Status = 0;
                                recData.ErrorMessage = "PASS";
                            }
                            else
                            {
                                recData.Status = -1;
                                recData.ErrorMessage = "Verify Signature Failed";
                                recData.ProcessingTime = "";
                            }
                        }
                    }

                }
                else
                {
                    recData.Status = -1;
                    recData.ErrorMessage = "libeay32.dll not found";
                    recData.ProcessingTime = "";
                }
            }
            catch (DesException ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                recData.ProcessingTime = "";
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                recData.ProcessingTime = "";
                return recData;
            }
            // Reached by every path that throws no exception, including both outcomes of the
            // verifier and the missing-library case.
            return recData;
        }

        /// <summary>
        /// Sends a virtual card ISO select with the given selection control, option and DF name,
        /// and returns the FCI under "FCI".
        /// </summary>
        public DesData EV2VcaISOSelect(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                bool IsSAMMode = (bool)sendData.ArgumentMap["IsSAMMode"][0];
                byte SelectionControl = (byte)sendData.ArgumentMap["SelectionControl"][0];
                byte Option = (byte)sendData.ArgumentMap["Option"][0];
                byte[] DFName = (byte[])sendData.ArgumentMap["DFName"][0];
                Byte[] FCI = null;

                // Only SelectionControl, Option and DFName are sent; the call's FCI output is
                // added to the response after it completes.
                recData = CheckSuccess(CommObjects.Instance.m_vcaev2.IsoSelect(SelectionControl,Option, DFName, out FCI));
                recData.ArgumentMap.Add("FCI", new List<object> { FCI, typeof(Byte[]) });
                return recData;
            }

            catch (DesException ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                recData.ProcessingTime = "";
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
        }

        /// <summary>
        /// Performs virtual card ISO external authentication. With the software key store, it first
        /// decrypts the card's response to build a 32-byte authentication value.
        /// </summary>
        public DesData EV2VcaISOExternalAuth(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            Byte[] VcTID, VcRC;
            // The buffer is always 32 bytes: the first 16 hold bytes of VcRC and the last 16 hold
            // bytes of VcTID.
            Byte[] Authkey = new Byte[32];
            // cnt indexes VcTID from 0 while the second loop writes Authkey from position 16.
            int cnt = 0;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                UInt16 VcFCIKeyNo = (UInt16)sendData.ArgumentMap["VcFCIKeyNo"][0];
                UInt16 VcFCIKeyVersion = (UInt16)sendData.ArgumentMap["VcFCIKeyVersion"][0];
                byte[] plnData = (byte[])sendData.ArgumentMap["plnData"][0];
                bool useSWKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStoreISO"][0];
                string KeyType = (string)sendData.ArgumentMap["KeyType"][0];
                byte[] SWKey = (byte[])sendData.ArgumentMap["SWKey"][0];


                if (useSWKeyStore)
                {
                    // The key is stored under VcFCIKeyNo and VcFCIKeyVersion so that
                    // DecryptResponse can find it by the same number and version.
                    recData = FormatSetKey(recData, SWKey, VcFCIKeyVersion, VcFCIKeyNo, KeyType);
                    // DecryptResponse turns plnData into VcRC and VcTID; each must hold at least
                    // 16 bytes, or the copy loops below throw IndexOutOfRangeException, which
                    // lands in the general catch.
                    recData = CheckSuccess(CommObjects.Instance.m_vcaev2.DecryptResponse(VcFCIKeyNo, VcFCIKeyVersion, plnData, out VcRC, out VcTID));
                    // Example: Authkey[0..15] receives VcRC[0..15].
                    for (int i = 0; i < 16; i++)
                    {
                        Authkey[i] = VcRC[i]; 
                    }
                    // Example: Authkey[16..31] receives VcTID[0..15] as cnt counts from 0 to 15.
                    for (int i = 16; i < 32; i++)
                    {
                        Authkey[i] = VcTID[cnt++];
                    }
                }
                // The same key number and version used for decryption are passed to the
                // authentication.
                recData = CheckSuccess(CommObjects.Instance.m_vcaev2.IsoExternalAuthenticate(Authkey, VcFCIKeyNo, VcFCIKeyVersion));
                return recData;   
            }

            catch (DesException ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                recData.ProcessingTime = "";
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
        }

        /// <summary>
        /// Writes a single virtual card configuration value chosen by the caller.
        /// </summary>
        public DesData EV2VcaSetConf(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;       
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                // The setting must be boxed as the BraviNor.alVca.Config enum itself and the value
                // as UInt16; other boxed types fail the cast.
                BraviNor.alVca.Config SetConf = (BraviNor.alVca.Config)sendData.ArgumentMap["SetConf"][0];
                UInt16 Value = (UInt16)sendData.ArgumentMap["Value"][0];

                recData = CheckSuccess(CommObjects.Instance.m_vcaev2.SetConfig(SetConf,Value));
                return recData;
            }

            catch (DesException ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                recData.ProcessingTime = "";
                return recData;
            }
            catch (Exception ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
                recData.ProcessingTime = "";
                return recData;
            }
        }
        #endregion

        #region EV2CommonFunctions

        /// <summary>
        /// Loads a software key into the key store, choosing the key-store type from the exact text
        /// of KeyType. Matching is case-sensitive and must match character for character, so a
        /// string differing only in spacing falls through to the exception.
        /// </summary>
        DesData FormatSetKey(DesData desData, byte[] SWKey,int KeyVersion,int KeyNo,string KeyType)
        {     
            // Each branch first formats entry KeyNo for its type and then writes the key at
            // position 0 of that entry; the key store receives a clone of SWKey.
            if (KeyType == "TDEA - DESFire")
            {         
                // The incoming desData is replaced by the result of each call, so the value
                // returned is the result of the final SetKeyAtPos, not the caller's object.
                desData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, KEY_TYPE.KEY_TDEA_DESFIRE));
                desData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, KEY_TYPE.KEY_TDEA_DESFIRE, SWKey.Clone() as byte[], KeyVersion));
            }
            else if (KeyType == "3 Key TDEA - ISO 10116")
            {
                desData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, KEY_TYPE.KEY_TDEA_ISO10116_3KEY));
                desData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, KEY_TYPE.KEY_TDEA_ISO10116_3KEY, SWKey.Clone() as byte[], KeyVersion));
            }
            else if (KeyType == "AES 128")
            {
                desData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, KEY_TYPE.KEY_AES128));
                desData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, KEY_TYPE.KEY_AES128, SWKey.Clone() as byte[], KeyVersion));
            }
            else if (KeyType == "AES 192")
            {
                desData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, KEY_TYPE.KEY_AES192));
                desData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, KEY_TYPE.KEY_AES192, SWKey.Clone() as byte[], KeyVersion));
            }
            else if (KeyType == "TDEA - ISO 10116(CRC16)")
            {
                // Both ISO 10116 CRC variants are stored with the same type as "TDEA - DESFire".
                desData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, KEY_TYPE.KEY_TDEA_DESFIRE));
                desData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, KEY_TYPE.KEY_TDEA_DESFIRE, SWKey.Clone() as byte[], KeyVersion));
            }
            else if (KeyType == "TDEA ISO 10116(CRC32)")
            {
                desData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, KEY_TYPE.KEY_TDEA_DESFIRE));
                desData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, KEY_TYPE.KEY_TDEA_DESFIRE, SWKey.Clone() as byte[], KeyVersion));
            }
            else if (KeyType == "DAM Default Key")
            {
                // "DAM Default Key" is stored as a three-key TDEA entry, like "3 Key TDEA - ISO
                // 10116".
                desData = CheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(KeyNo, KEY_TYPE.KEY_TDEA_ISO10116_3KEY));
                desData = CheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(KeyNo, 0, KEY_TYPE.KEY_TDEA_ISO10116_3KEY, SWKey.Clone() as byte[], KeyVersion));
            }
            else
            {
                // Unmatched text raises a DesException, which the calling method's handler turns
                // into an error response with a transaction reset; no key-store call is made in
                // that case.
                throw new DesException("GUI,WRONG KEYTYPE");
            }
            return desData;
        }
        #endregion

        #region LihgtFunctions
        /// <summary>
        /// Reads a key version from a Light card for KeyNo and returns it under "Value".
        /// </summary>
        public DesData LightGetKeyVer(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte KeyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                // The card key number is fixed at 0x00 for every call.
                byte CardKeyNo = 0x00;
                byte[] Value = null;

                recData = CheckSuccess(CommObjects.Instance.m_mfdfLight.GetKeyVersion(KeyNo, CardKeyNo, out Value));
                recData.ArgumentMap.Add("Value", new List<object> { Value, typeof(Byte[]) });
                return recData;
            }

            catch (DesException ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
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
        }

        /// <summary>
        /// Changes a key on a Light card, optionally loading the old and new keys into the software
        /// key store first.
        /// </summary>
        public DesData LightChangeKey(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                // DivOption and DivInput go unchanged to ChangeKey; no check of the
                // diversification input is made here.
                UInt16 DivOption = (UInt16)sendData.ArgumentMap["DivOption"][0];
                bool useSWKeyStoreOld = (bool)sendData.ArgumentMap["UseSWKeyStoreOld"][0];
                bool useSWKeyStoreNew = (bool)sendData.ArgumentMap["UseSWKeyStoreNew"][0];
                byte CardKeyNo = (byte)sendData.ArgumentMap["CardKeyNo"][0];
                byte KeyNoOld = (byte)sendData.ArgumentMap["KeyNoOld"][0];
                byte KeyVersionOld = (byte)sendData.ArgumentMap["KeyVersionOld"][0];
                byte KeyNoNew = (byte)sendData.ArgumentMap["KeyNoNew"][0];
                byte KeyVersionNew = (byte)sendData.ArgumentMap["KeyVersionNew"][0];
                byte[] DivInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                string KeyTypeOld = (string)sendData.ArgumentMap["KeyTypeOld"][0];
                string KeyTypeNew = (string)sendData.ArgumentMap["KeyTypeNew"][0];
                byte[] SWKeyOld, SWKeyNew;

                // The old key is loaded before the new one. If both use the software store with
                // the same key number, the second load reformats that entry and the old key is
                // replaced.
                if (useSWKeyStoreOld)
                {
                    // SWKeyOld and SWKeyNew are read only when their flag is set, so the caller
                    // may omit those keys otherwise.
                    SWKeyOld = (byte[])sendData.ArgumentMap["SWKeyOld"][0];
                    recData = FormatSetKey(recData, SWKeyOld, KeyVersionOld, KeyNoOld, KeyTypeOld);
                }
                if (useSWKeyStoreNew)
                {
                    SWKeyNew = (byte[])sendData.ArgumentMap["SWKeyNew"][0];
                    recData = FormatSetKey(recData, SWKeyNew, KeyVersionNew, KeyNoNew, KeyTypeNew);
                }
                
                // ChangeKey gets the key-store numbers and versions for both keys along with the
                // card key number, so the entries loaded above must match these numbers.
                recData = CheckSuccess(CommObjects.Instance.m_mfdfLight.ChangeKey(DivOption, KeyNoOld, KeyVersionOld, KeyNoNew, KeyVersionNew, CardKeyNo, DivInput));
                return recData;
            }

            catch (DesException ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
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
        }

        /// <summary>
        /// Reads the card UID from a Light card; no arguments are read, and the UID is returned
        /// under "CardUID".
        /// </summary>
        public DesData LightGetCardUID(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;       
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {

                Byte[] Value = null;

                recData = CheckSuccess(CommObjects.Instance.m_mfdfLight.GetCardUID(out Value));
                recData.ArgumentMap.Add("CardUID", new List<object> { Value, typeof(Byte[]) });
                return recData;
            }

            catch (DesException ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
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
        }

        /// <summary>
        /// Reads the settings of one file on a Light card and returns the raw bytes under
        /// "FileSettings".
        /// </summary>
        public DesData LightGetFileSettings(DesData sendData)
        {
            DesData recData = new DesData();
            recData.Status = -1;       
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte FileID = (byte)sendData.ArgumentMap["FileID"][0];
                byte[] Value = null;

                // FileID is a single byte passed as is; the returned bytes are added only when the
                // call completes.
                recData = CheckSuccess(CommObjects.Instance.m_mfdfLight.GetFileSettings(FileID, out Value));
                recData.ArgumentMap.Add("FileSettings", new List<object> { Value, typeof(Byte[]) });
                return recData;
            }

            catch (DesException ex)
            {
                recData.Status = -1;
                recData.ErrorMessage = ex.Message;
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
        }
        #endregion
    }
}
