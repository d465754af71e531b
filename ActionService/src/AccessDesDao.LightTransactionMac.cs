/*
 * Carries out the light-variant card commands for the data-access class. Each public method reads
 * typed arguments from the request's ArgumentMap, calls one command on the shared CommObjects
 * singleton (m_mfdfLight or m_TMIUtildfLight), and turns the returned Status_t into a DesData
 * reply through CheckSuccess. Every method first sets the shared des_current_transaction to
 * UNKNOWN and starts its reply at Status -1. Any exception is caught and copied into Status -1
 * plus ErrorMessage. Command outputs are added to the reply's ArgumentMap as a two-item list
 * holding the value, then its Type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using BraviNor;
using BraviNor.alMfdf;
using BraviNor.Bal;
using System.Reflection;
using Utilities = GALRENIA.Modules.ControlsAndUtilities.Utilities;
using Hal = BraviNor.Hal;


namespace ActionService
{
    public partial class AccessDesDao : IDesDao
    {
        /// <summary>
        /// Passes the request's 'Config' and 'Value' entries to SetConfig. Each is the first item
        /// of its list, unboxed as ushort, so it must be stored as a ushort exactly. A boxed int
        /// fails the cast, and a missing key throws KeyNotFoundException; both end in the general
        /// catch with Status -1.
        /// </summary>
        public DesData LightUtilitiesSetConfig(DesData sendData)
        {
            // This default reply is what the caller gets if an exception is thrown before
            // CheckSuccess returns a replacement.
            DesData desData = new DesData();
            desData.Status = -1;

            // Shared singleton state. It is set to UNKNOWN before each command in this file, and
            // again in every DesException handler.
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                ushort config = (ushort)sendData.ArgumentMap["Config"][0];
                ushort value = (ushort)sendData.ArgumentMap["Value"][0];
                // CheckSuccess returns a new DesData on success or on one of its handled error
                // codes. For any other status it throws DesException, which the first catch turns
                // into the error reply.
                desData = CheckSuccess(CommObjects.Instance.m_mfdfLight.SetConfig(config, value));
            }
            catch (DesException ex)
            {
                desData.Status = -1;
                desData.ErrorMessage = ex.Message;
                // Only the DesException path resets the shared transaction state here; the general
                // path below blanks ProcessingTime instead.
                Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception ex)
            {
                desData.Status = -1;
                desData.ErrorMessage = ex.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        /// <summary>
        /// Checks a signature over the tag UID without sending any card command. The UID, signature
        /// and public key are turned into text and passed, with the secp224r1 curve name, to
        /// verify_ecdsa_cli.exe in the application directory. The result is judged by whether the
        /// tool's standard output contains 'success'. CheckSuccess is not used, so no
        /// ProcessingTime is measured.
        /// </summary>
        public DesData LightVerifySignature(DesData sendData)
        {
            DesData desData = new DesData();
            desData.Status = -1;
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte[] tagUid = (byte[])sendData.ArgumentMap["UID"][0];
                byte[] sigR = (byte[])sendData.ArgumentMap["Signature"][0];
                byte[] publicKey = (byte[])sendData.ArgumentMap["PublicKey"][0];

                // The length argument built below divides this string's length by two, so the
                // conversion is relied on to give two characters per byte.
                string tagUidStr = Utilities.HexStringConverter.ByteArrayToString2(tagUid, GALRENIA.Resources.MaskType.mtN);
                string sigRStr = Utilities.HexStringConverter.ByteArrayToString2(sigR, GALRENIA.Resources.MaskType.mtN);
                string publicKeyStr = Utilities.HexStringConverter.ByteArrayToString2(publicKey, GALRENIA.Resources.MaskType.mtN);

                string curve = "secp224r1";

                // CodeBase is a URI form of the assembly location. Its directory part is taken,
                // and CODE_BASE_PREFIX_LENGTH characters are cut from the front to leave a
                // file-system path that the file names are appended to.
                string codeBaseDirectory = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                string appDirectory = codeBaseDirectory.Remove(0, GALRENIA.Resources.Constants.CODE_BASE_PREFIX_LENGTH);
                string libraryPath = appDirectory + "\\libeay32.dll";

                // The library file's presence gates the whole check. If it is missing, the reply
                // carries the 'not found' message below.
                if (System.IO.File.Exists(libraryPath))
                {
                    string verifierPath = appDirectory + "\\verify_ecdsa_cli.exe";

                    // If the library exists but the verifier does not, neither branch runs, and
                    // the reply keeps Status -1 with no ErrorMessage set.
                    if (System.IO.File.Exists(verifierPath))
                    {
                        ProcessStartInfo psi = new ProcessStartInfo();
                        psi.FileName = verifierPath;
                        psi.UseShellExecute = false;
                        psi.RedirectStandardOutput = true;
                        psi.CreateNoWindow = true;
                        psi.UseShellExecute = false;

                        // The arguments are space-separated in this order: UID text, UID byte
                        // count, signature text, public key text, curve name. For example, a
                        // 7-byte UID gives 14 characters and a count of 7.
                        psi.Arguments = tagUidStr + " " + (tagUidStr.Length / 2) + " " + sigRStr + " " + publicKeyStr + " " + curve;

                        using (Process p = Process.Start(psi))
                        {
                            p.WaitForExit();

                            using (StreamReader reader = p.StandardOutput)
                            {
                                string output = reader.ReadToEnd();

                                // String.Contains is a case-sensitive ordinal substring test, so
                                // the word may appear anywhere in the output.
                                if (output.Contains("success"))
                                {
                                    // A verified signature is reported as Status 0 with the text
                                    // 'PASS' in ErrorMessage.
                                    desData.Status = 0;
                                    desData.ErrorMessage = "PASS";
                                }
                                else
                                {
                                    // Any output without the word, including empty output, is
                                    // treated as a failed verification.
                                    desData.Status = -1;
                                    desData.ErrorMessage = "Verify Signature Failed";
                                    desData.ProcessingTime = "";
                                }
                            }
                        }
                    }
                }
                else
                {
                    desData.Status = -1;
                    desData.ErrorMessage = "libeay32.dll not found";
                    desData.ProcessingTime = "";
                }
            }
            catch (DesException ex)
            {
                desData.Status = -1;
                desData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                desData.ProcessingTime = "";
                return desData;
            }
            catch (Exception ex)
            {
                // Failures to start or read the process end up here. Unlike the other methods in
                // this file, this general handler also resets the shared transaction state.
                desData.Status = -1;
                desData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        /// <summary>
        /// Does not read sendData. It calls ResetAuthentication on the shared light object and maps
        /// the status through CheckSuccess.
        /// </summary>
        public DesData LightResetAuth(DesData sendData)
        {
            DesData desData = new DesData();
            desData.Status = -1;

            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                desData = CheckSuccess(CommObjects.Instance.m_mfdfLight.ResetAuthentication());
            }
            catch (DesException ex)
            {
                desData.Status = -1;
                desData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception ex)
            {
                desData.Status = -1;
                desData.ErrorMessage = ex.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        /// <summary>
        /// Creates a transaction MAC file using one of two overloads, chosen by 'UseHWKeyStore'.
        /// False passes the key bytes with 'TMKeyVer'. True passes the key bytes with 'KeyNo',
        /// 'KeyVersion' and 'DivInput'. All ten arguments are read before the branch, so the
        /// request must contain every key, even the ones the chosen overload ignores.
        /// </summary>
        public DesData LightCreateTranMacFile(DesData sendData)
        {
            DesData desData = new DesData();
            desData.Status = -1;

            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                
                byte fileNb = (byte)sendData.ArgumentMap["FileID"][0];
                byte comMode = (byte)sendData.ArgumentMap[DES_String_CommMode][0];
                byte[] accessBytes = (byte[])sendData.ArgumentMap["AccessBytes"][0];
                byte[] tmKey = (byte[])sendData.ArgumentMap["TMKey"][0];
                byte tmKeyOpt = (byte)sendData.ArgumentMap["TMKeyOpt"][0];
                byte tmKeyVer = (byte)sendData.ArgumentMap["TMKeyVer"][0];
                byte keyNo = (byte)sendData.ArgumentMap["KeyNo"][0];
                bool useHwKeyStore = (bool)sendData.ArgumentMap["UseHWKeyStore"][0];
                byte keyVersion = (byte)sendData.ArgumentMap["KeyVersion"][0];
                byte[] diversifyInput = (byte[])sendData.ArgumentMap["DivInput"][0];

                if (!useHwKeyStore)
                {
                    desData = CheckSuccess(
                        CommObjects.Instance.m_mfdfLight.CreateTransactionMacFile(
                        fileNb, comMode, accessBytes, tmKeyOpt, tmKey, tmKeyVer));
                }
                else
                {
                    // This overload receives tmKey as well as keyNo, keyVersion and
                    // diversifyInput; tmKeyVer is not passed.
                    desData = CheckSuccess(
                        CommObjects.Instance.m_mfdfLight.CreateTransactionMacFile(
                        fileNb, comMode, accessBytes, tmKeyOpt, tmKey, keyNo, keyVersion, diversifyInput));
                }
            }
            catch (DesException ex)
            {
                desData.Status = -1;
                desData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception ex)
            {
                desData.Status = -1;
                desData.ErrorMessage = ex.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        /// <summary>
        /// Sends the reader ID given under 'TMRI' and returns the command's encrypted output under
        /// 'EncTMRI'.
        /// </summary>
        public DesData LightCommitReaderId(DesData sendData)
        {
            DesData desData = new DesData();
            desData.Status = -1;

            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte[] tmri = (byte[])sendData.ArgumentMap["TMRI"][0];
                byte[] encTmri = null;
                desData = CheckSuccess(CommObjects.Instance.m_mfdfLight.CommitReaderID(tmri, out encTmri));

                // The entry is added only when CheckSuccess returns, which means on success or on
                // a handled error code. When CheckSuccess throws, the reply has no 'EncTMRI'.
                desData.ArgumentMap.Add("EncTMRI", new List<object> { encTmri, typeof(byte[]) });
            }
            catch (DesException ex)
            {
                desData.Status = -1;
                desData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception ex)
            {
                desData.Status = -1;
                desData.ErrorMessage = ex.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        /// <summary>
        /// Reads from m_TMIUtildfLight, the same object LightActivateTMICol initializes with the
        /// shared TMIBufferEv2. The output is returned under 'TMI'.
        /// </summary>
        public DesData LightGetTMI(DesData sendData)
        {
            DesData desData = new DesData();
            desData.Status = -1;

            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte[] TMI = null;
                desData = CheckSuccess(CommObjects.Instance.m_TMIUtildfLight.GetTMI(out TMI));
                desData.ArgumentMap.Add("TMI", new List<object> { TMI, typeof(byte[]) });
            }
            catch (DesException ex)
            {
                desData.Status = -1;
                desData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception ex)
            {
                desData.Status = -1;
                desData.ErrorMessage = ex.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        /// <summary>
        /// Computes a transaction MAC value from 'TMC', 'UID' and 'TMI' and returns it under 'TMV'.
        /// 'UseSWKeyStore' picks the overload. True first stores 'SWKey' via FormatSetKey, then
        /// passes option, key number, version and 'DivInput'. False passes the key number and
        /// version plus 'TMACRamKeyNo' and 'TMACRamKeyVer'. Every argument except 'SWKey' is read
        /// up front, so all of them must be present whichever branch runs.
        /// </summary>
        public DesData LightCalculateTMV(DesData sendData)
        {
            DesData desData = new DesData();
            desData.Status = -1;

            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte[] TMV = null;
                bool useSwKeyStore = (bool)sendData.ArgumentMap["UseSWKeyStore"][0];
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                byte option = (byte)sendData.ArgumentMap["Option"][0];
                byte TMACKeyNo = (byte)sendData.ArgumentMap["TMACKeyNo"][0];
                byte TMACKeyVer = (byte)sendData.ArgumentMap["TMACKeyVer"][0];
                byte TMACRamKeyNo = (byte)sendData.ArgumentMap["TMACRamKeyNo"][0];
                byte TMACRamKeyVer = (byte)sendData.ArgumentMap["TMACRamKeyVer"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                byte[] TMC = (byte[])sendData.ArgumentMap["TMC"][0];
                byte[] UID = (byte[])sendData.ArgumentMap["UID"][0];
                byte[] TMI = (byte[])sendData.ArgumentMap["TMI"][0];

                if (useSwKeyStore)
                {
                    byte[] SWKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                    // The key is stored under the same TMACKeyNo and TMACKeyVer that CalculateTMV
                    // then uses, so this call must come first. The DesData it returns is replaced
                    // by the next assignment.
                    desData = FormatSetKey(desData, SWKey, TMACKeyVer, TMACKeyNo, keyType);
                    desData = CheckSuccess(
                        CommObjects.Instance.m_mfdfLight.CalculateTMV(option, TMACKeyNo, TMACKeyVer, divInput, TMC, UID, TMI, out TMV)
                        );
                    desData.ArgumentMap.Add("TMV", new List<object> { TMV, typeof(byte[]) });
                }
                else
                {
                    // In this branch 'Option' and 'DivInput' are read but not passed on; the RAM
                    // key pair takes their place.
                    desData = CheckSuccess(
                        CommObjects.Instance.m_mfdfLight.CalculateTMV(TMACKeyNo, TMACKeyVer, TMACRamKeyNo, TMACRamKeyVer, TMC, UID, TMI, out TMV)
                        );
                    desData.ArgumentMap.Add("TMV", new List<object> { TMV, typeof(byte[]) });

                }
            }
            catch (DesException ex)
            {
                desData.Status = -1;
                desData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception ex)
            {
                desData.Status = -1;
                desData.ErrorMessage = ex.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        /// <summary>
        /// Decrypts the value under 'EncTMRI', the key that LightCommitReaderId writes its output
        /// to, and returns the previous reader ID under 'TMRIPrev'. 'TMACSWKeyStore' chooses
        /// between storing 'SWKey' and using option plus 'DivInput', or using the RAM key pair.
        /// </summary>
        public DesData LightDecryptReaderId(DesData sendData)
        {
            DesData desData = new DesData();
            desData.Status = -1;

            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                string keyType = (string)sendData.ArgumentMap["KeyType"][0];
                // Unlike LightCalculateTMV, 'SWKey' is read before the branch, so it must be
                // present even when the flag is false.
                byte[] SWKey = (byte[])sendData.ArgumentMap["SWKey"][0];
                byte TMACKeyNo = (byte)sendData.ArgumentMap["TMACKeyNo"][0];
                byte TMACKeyVer = (byte)sendData.ArgumentMap["TMACKeyVer"][0];
                byte TMACRamKeyNo = (byte)sendData.ArgumentMap["TMACRamKeyNo"][0];
                byte TMACRamKeyVer = (byte)sendData.ArgumentMap["TMACRamKeyVer"][0];
                bool TMACSWKeyStore = (bool)sendData.ArgumentMap["TMACSWKeyStore"][0];
                byte option = (byte)sendData.ArgumentMap["Option"][0];
                byte[] divInput = (byte[])sendData.ArgumentMap["DivInput"][0];
                byte[] TMC = (byte[])sendData.ArgumentMap["TMC"][0];
                // The UID entry is spelled 'Uid' here, whereas LightCalculateTMV reads 'UID'.
                byte[] Uid = (byte[])sendData.ArgumentMap["Uid"][0];
                byte[] encTmri = (byte[])sendData.ArgumentMap["EncTMRI"][0];

                byte[] tmriPrev = null;
                if (TMACSWKeyStore)
                {
                    // The software key must be stored under TMACKeyNo and TMACKeyVer before
                    // DecryptReaderID uses that pair.
                    desData = FormatSetKey(desData, SWKey, TMACKeyVer, TMACKeyNo, keyType);
                    desData = CheckSuccess(
                        CommObjects.Instance.m_mfdfLight.DecryptReaderID(option, TMACKeyNo, TMACKeyVer, divInput, TMC, Uid, encTmri, out tmriPrev)
                        );
                    desData.ArgumentMap.Add("TMRIPrev", new List<object> { tmriPrev, typeof(byte[]) });
                }
                else
                {
                    desData = CheckSuccess(
                        CommObjects.Instance.m_mfdfLight.DecryptReaderID(TMACKeyNo, TMACKeyVer, TMACRamKeyNo, TMACRamKeyVer, TMC, Uid, encTmri, out tmriPrev)
                        );
                    desData.ArgumentMap.Add("TMRIPrev", new List<object> { tmriPrev, typeof(byte[]) });
                }
            }
            catch (DesException ex)
            {
                desData.Status = -1;
                desData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception ex)
            {
                desData.Status = -1;
                desData.ErrorMessage = ex.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        /// <summary>
        /// Option 0x01 first initializes the TMI utility with the shared TMIBufferEv2. Every option
        /// then calls ActivateTMICollection. The Init reply is overwritten, so only a status that
        /// makes CheckSuccess throw stops activation from running.
        /// </summary>
        public DesData LightActivateTMICol(DesData sendData)
        {
            DesData desData = new DesData();
            desData.Status = -1;

            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte option = (byte)sendData.ArgumentMap["Option"][0];
                byte[] TMIbuffer = (byte[])sendData.ArgumentMap["TMIBuffer"][0];

                if (option == 0x01)
                {
                    // The length passed is the buffer length minus one, cast to ushort. A 256-byte
                    // buffer is passed as 255. An empty buffer gives -1, which the unchecked cast
                    // turns into 65535.
                    desData = CheckSuccess(CommObjects.Instance.m_TMIUtildfLight.Init(CommObjects.Instance.TMIBufferEv2, (ushort)(CommObjects.Instance.TMIBufferEv2.Length - 1)));
                }
                desData = CheckSuccess(CommObjects.Instance.m_TMIUtildfLight.ActivateTMICollection(option));
            }
            catch (DesException ex)
            {
                desData.Status = -1;
                desData.ErrorMessage = ex.Message;
                Reset_DES_Current_Transaction();
                return desData;
            }
            catch (Exception ex)
            {
                desData.Status = -1;
                desData.ErrorMessage = ex.Message;
                desData.ProcessingTime = "";
                return desData;
            }
            return desData;
        }

        #region//helpers
        /// <summary>
        /// Turns a library status into a reply. Success gives Status 0 and, when m_EnableTimingLog
        /// is set, a ProcessingTime read from the reader or the HAL. Four handled error kinds
        /// return a reply instead of throwing. Any other status throws a DesException built from
        /// it. ErrorMessage is filled from the exception text on every returned path, including
        /// success.
        /// </summary>
        private DesData CheckSuccess(Status_t status)
        {
            int processingTime;
            DesData desData = new DesData();

            desData.Status = -1;
            // The exception is built before the status is checked, so its message serves as
            // ErrorMessage on every path and the same object is thrown in the last branch.
            DesException ex = new DesException(status);
            desData.ErrorMessage = ex.Message;

            if (status.Equals(Error_Gen.Success))
            {
                desData.Status = 0;
                if (CommObjects.Instance.m_EnableTimingLog)
                {
                    Status_t status_CalTime = new Status_t();
                    // The two Pegoda2 modes read a cycle count through a raw exchange on
                    // m_PCSCWin. Any other reader asks the HAL for its timing configuration.
                    if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_X_Mode)
                    {
                        
                        UInt32 rfCycle;
                        byte[] byArr = new byte[4];
                        int cmdLen = 16;
                        byte[] sendBuffer = { 0x00, 0x31, 0x20, 0x08, 0xA0, 0x0C, 0x04, 0x00, 0x01, 0x00, 0x00, 0xCC };
                        byte[] recvBuffer = null;
                        ushort recvLen = 16;
                        CommObjects.Instance.m_PCSCWin.Exchange(cmdLen, sendBuffer, (int)recvLen, out recvBuffer);
                        // Only a 10-byte response is used. Bytes 6 to 9 become a UInt32 in the
                        // machine's byte order, which is little-endian on Windows: 0x10 0x27 0x00
                        // 0x00 gives 10000, shown as '10000us'. Any other length leaves
                        // ProcessingTime unset.
                        if (recvBuffer.Length == 10)
                        {
                            byArr[0] = recvBuffer[6];
                            byArr[1] = recvBuffer[7];
                            byArr[2] = recvBuffer[8];
                            byArr[3] = recvBuffer[9];
                            rfCycle = BitConverter.ToUInt32(byArr, 0);
                            desData.ProcessingTime = rfCycle.ToString() + "us";
                        }
                    }
                    else if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode)
                    {
                        UInt32 samCycle;
                        byte[] byArr = new byte[4];
                        int cmdLen = 16;
                        byte[] sendBuffer = { 0x00, 0x31, 0x20, 0x08, 0xA0, 0x0C, 0x04, 0x00, 0x01, 0x00, 0x00, 0xCC };
                        byte[] recvBuffer = null;
                        ushort recvLen = 16;
                        CommObjects.Instance.m_PCSCWin.Exchange(cmdLen, sendBuffer, (int)recvLen, out recvBuffer);
                        if (recvBuffer.Length == 10)
                        {
                            byArr[0] = recvBuffer[6];
                            byArr[1] = recvBuffer[7];
                            byArr[2] = recvBuffer[8];
                            byArr[3] = recvBuffer[9];
                            samCycle = BitConverter.ToUInt32(byArr, 0);
                            desData.ProcessingTime = "SAM-Host = " + samCycle.ToString() + "us";
                            desData.ProcessingTime += "\nPCD-PIC = ";
                        }

                        // Microseconds are tried first. If the communication server answers
                        // CommandNotExecuted, the value is read again in milliseconds, and the
                        // suffix matches whichever read was kept.
                        status_CalTime = CommObjects.Instance.m_hal.GetConfig(Hal.Config.TimingDurationInMicroSec, out processingTime);

                        if (status_CalTime.Equals((Error_CompCode)Error_Gen.ComServerErr, (Error_Param)Error_ComSrv.CommandNotExecuted))
                        {
                            status_CalTime = CommObjects.Instance.m_hal.GetConfig(Hal.Config.TimingDurationInMilliSec, out processingTime);
                            desData.ProcessingTime += processingTime.ToString() + "ms";
                        }
                        else
                        {
                            desData.ProcessingTime += processingTime.ToString() + "us";
                        }
                    }
                    else
                    {
                        status_CalTime = CommObjects.Instance.m_hal.GetConfig(Hal.Config.TimingDurationInMicroSec, out processingTime);

                        if (status_CalTime.Equals((Error_CompCode)Error_Gen.ComServerErr, (Error_Param)Error_ComSrv.CommandNotExecuted))
                        {
                            status_CalTime = CommObjects.Instance.m_hal.GetConfig(Hal.Config.TimingDurationInMilliSec, out processingTime);
                            desData.ProcessingTime = processingTime.ToString() + "ms";
                        }
                        else
                        {
                            desData.ProcessingTime = processingTime.ToString() + "us";
                        }
                    }
                }
            }
            else if (status.Equals((Error_CompCode)Error_Gen.ComServerErr, (Error_Param)Error_ComSrv.CommandNotExecuted))
            {
                // A CommandNotExecuted status is returned with Status -1 and the HAL's millisecond
                // timing, not thrown.
                CommObjects.Instance.m_hal.GetConfig(Hal.Config.TimingDurationInMilliSec, out processingTime);
                desData.ProcessingTime = processingTime.ToString() + "ms";
            }
            else if (status.Equals(Error_Gen.MemoryErr))
            {
                // MemoryErr is returned with Status 0x71 rather than -1 and is not thrown.
                desData.Status = 0x71;
            }
            else if (status.Equals(Error_CompCode.alMfdfComponent, BraviNor.alMfdf.Error.PHAL_MFDF_ERR_IPC_ERROR))
            {
                ushort ipcError = 0;
                // The detail code is read from config 0xA1 of m_mfdf, not the light object, and
                // then translated. For example, 0x6A82 appends
                // ',\nPHAL_MFDF_ISO7816_ERR_FILE_NOT_FOUND' to the message.
                CommObjects.Instance.m_mfdf.GetConfig((ushort)0xA1, ref ipcError);
                string strIpcError = GetDes7816SpecificErrCode(ipcError);
                desData.ErrorMessage = desData.ErrorMessage + ",\n" + strIpcError;
            }
            else if (status.Equals(Error_CompCode.alMfdfComponent, BraviNor.alMfdf.Error.PHAL_MFDF_ERR_AUTH_ERROR))
            {
                ushort desGenErrorVal = 0;
                // Uses the same config read as the IPC branch but decodes it with
                // GetDesGenSpecificErrCode. For example, 0xEE appends PHAL_MFDF_ERR_EEPROM_ERROR.
                CommObjects.Instance.m_mfdf.GetConfig((ushort)0xA1, ref desGenErrorVal);
                string desGenErrStr = GetDesGenSpecificErrCode(desGenErrorVal);
                desData.ErrorMessage = desData.ErrorMessage + ",\n" + desGenErrStr;
            }
            else
            {
                // Any other status blanks ProcessingTime and throws. In the public methods this
                // lands in the DesException catch, which resets the transaction state.
                CommObjects.Instance.m_hal.GetConfig(Hal.Config.TimingDurationInMicroSec, out processingTime);
                desData.ProcessingTime = "";
                throw ex;
            }
            return desData;
        }

        /// <summary>
        /// Decides equality through Status_t's Equals(object), with the int boxed. On a match, the
        /// reply carries checkagainst as its Status and no timing. Otherwise the DesException is
        /// thrown.
        /// </summary>
        private DesData CheckSuccess(Status_t status, int checkagainst)
        {
            DesData desData = new DesData();
            desData.Status = -1;
            DesException ex = new DesException(status);
            desData.ErrorMessage = ex.Message;

            if (((object)status).Equals((object)checkagainst))
            {
                desData.Status = checkagainst;
            }
            else
            {
                throw ex;
            }
            return desData;
        }

        /// <summary>
        /// Maps a single-byte card error code to a constant name. Any value not listed, 0x00
        /// included, becomes PHAL_MFDF_ERR_INTERNAL_ERROR.
        /// </summary>
        private string GetDesGenSpecificErrCode(ushort Err_Val)
        {
            string strMsg;
            switch (Err_Val)
            {
                case 0xA1:
                    strMsg = "PHAL_MFDF_ERR_APPL_INTEGRITY_ERROR";
                    break;
                case 0xC1:
                    strMsg = "PHAL_MFDF_ERR_PICC_INTEGRITY_ERROR";
                    break;
                case 0xCD:
                    strMsg = "PHAL_MFDF_ERR_PIC_DISABLED_ERROR";
                    break;
                case 0xEE:
                    strMsg = "PHAL_MFDF_ERR_EEPROM_ERROR";
                    break;
                case 0xF1:
                    strMsg = "PHAL_MFDF_ERR_FILE_INTEGRITY_ERROR";
                    break;
                case 0x1C:
                    strMsg = "PHAL_MFDF_ERR_ILLEGAL_COMMAND_CODE";
                    break;
                default:
                    strMsg = "PHAL_MFDF_ERR_INTERNAL_ERROR";
                    break;
            }
            return strMsg;
        }

        /// <summary>
        /// Maps a 16-bit ISO 7816 status word to a constant name. Unlisted words are formatted by
        /// UShortToString instead, so the message still shows the raw code.
        /// </summary>
        private string GetDes7816SpecificErrCode(ushort Err_Val)
        {
            string strMsg;
            switch (Err_Val)
            {
                case 0x6700:
                    strMsg = "PHAL_MFDF_ISO7816_ERR_WRONG_LENGTH";
                    break;
                case 0x6C00:
                    strMsg = "PHAL_MFDF_ISO7816_ERR_WRONG_LE";
                    break;
                case 0x6A82:
                    strMsg = "PHAL_MFDF_ISO7816_ERR_FILE_NOT_FOUND";
                    break;
                case 0x6A86:
                    strMsg = "PHAL_MFDF_ISO7816_ERR_WRONG_PARAMS";
                    break;
                case 0x6A87:
                    strMsg = "PHAL_MFDF_ISO7816_ERR_WRONG_LC";
                    break;
                case 0x6282:
                    strMsg = "PHAL_MFDF_ISO7816_ERR_EOF_REACHED";
                    break;
                case 0x6982:
                    strMsg = "PHAL_MFDF_ISO7816_ERR_FILE_ACCESS";
                    break;
                case 0x6985:
                    strMsg = "PHAL_MFDF_ISO7816_ERR_FILE_EMPTY";
                    break;
                case 0x6581:
                    strMsg = "PHAL_MFDF_ISO7816_ERR_MEMORY_FAILURE";
                    break;
                case 0x6B00:
                    strMsg = "PHAL_MFDF_ISO7816_ERR_INCORRECT_PARAMS";
                    break;
                case 0x6F00:
                    strMsg = "PHAL_MFDF_ISO7816_ERR_NO_PRECISE_DIAGNOSTICS";
                    break;
                case 0x6E00:
                    strMsg = "PHAL_MFDF_ISO7816_ERR_WRONG_CLA";
                    break;
                case 0x6D00:
                    strMsg = "PHAL_MFDF_ISO7816_ERR_UNSUPPORTED_INS";
                    break;
                default:
                    strMsg = Utilities.HexStringConverter.UShortToString(Err_Val, GALRENIA.Resources.MaskType.mtN);
                    break;
            }
            return strMsg;
        }

        /// <summary>
        /// Returns the shared log flags to their starting state: the first step of each group is
        /// true and the later steps set here are false.
        /// </summary>
        private void Reset_DES_Log_vars()
        {
            CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step1 = true;
            CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step2 = false;
            CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step3 = false;
            CommObjects.Instance.log_DES_AUTH_CryptoSym_Decrypt_step4 = false;

            CommObjects.Instance.log_DES_AUTH_SessionKey_step1 = true;
            CommObjects.Instance.log_DES_AUTH_SessionKey_step2 = false;

            CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step1 = true;
            CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step3 = false;
            CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step3 = false;
            CommObjects.Instance.log_DES_After_Auth_LoadKeyDirect_step3 = false;
        }

        /// <summary>
        /// Called from every DesException handler in this file and from LightVerifySignature's
        /// general handler.
        /// </summary>
        private void Reset_DES_Current_Transaction()
        {
            CommObjects.Instance.des_current_transaction = DES_CURRENT_TRANSACTION.UNKNOWN;
        }


        #endregion
    }
}
