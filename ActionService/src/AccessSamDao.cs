using BraviNor;
using static BraviNor.Hal.SamAV2;
using System;
using System.Collections.Generic;
using System.Linq;
using static BraviNor.Log;

namespace ActionService
{
    /// <summary>
    /// It implements the ISamDao interface. It provides SAM AV2 APIs defined by the FM SDK.
    /// 
    /// All the APIs which are defined by the FM SDK are defined in this class. 
    /// Each and every API calls are defined in this class. Only minimal modifications are 
    /// done to those API calls to suit the needs of the NxpReader. 
    /// All the FM SDK CLR calls are defined here.
    /// </summary>
    public class AccessSamDao : ISamDao
    {
        /// <summary>
        /// Returns whether commands can be executed, i.e. whether a SAM reader has been selected.
        /// </summary>
        /// <returns></returns>
        public bool CanExecuteCommands()
        {
            // "Not Used" is the value that marks no SAM reader as selected; any other value,
            // including an empty string, allows commands.
            if (CommObjects.Instance.m_SelectedSamReader != "Not Used")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Resets the reader attached to the system.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_DESFireResetReader(SamData sendData)
        {
            // Unlike the Cmd_ methods below, this call is not wrapped in a log entry or a try
            // block, so an exception from SamX reaches the caller.
            return CommObjects.Instance.SamX.ResetReader(sendData);
        }

        /// <summary>
        /// Selects the logical channel to connect to the SAM as 
        /// every connection from the reader to the SAM is established 
        /// through the logical channel.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_DESFireSelectLogicalChannel(SamData sendData)
        {
            return CommObjects.Instance.SamX.SetLC(sendData);
        }

        /// <summary>
        /// UA_7 / MF_9 / UA_10 / MF_11
        /// 
        /// This operation shall serve as first authentication functionality for the A7 PICC 
        /// and shall implement the full authentication functionality as defined in the already 
        /// released MIFARE DESFire EV1 Application Programming Interface.
        /// 
        /// Refer help of AuthenticatePICC_Option for AuthMode then use below values.
        /// OK AuthenticateA7 (New hardware required), AuthenticateD40, AuthenticateISO, AuthenticateEV2First, 
        /// AuthenticateEV2NonFirst, AuthenticateEV2NonFirstUidRetrieval, AuthenticateEV2FirstUidRetrieval, 
        /// AuthenticateEV2NonFirst
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_DESFireAuthenticatePICC(SamData sendData)
        {
            // Each Cmd_ method writes one Start log entry and exactly one End log entry. On
            // failure the exception message is appended to the same entry text before End is
            // written.
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_DESFireAuthenticatePICC";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            // Status starts at -1, so an exception thrown before CheckSuccess returns still yields
            // a failure result that carries the exception message.
            SamData result = new SamData() { Status = -1 };
            try
            {
                // Each ArgumentMap value is a list whose element 0 is the value. Unboxing casts
                // such as (byte) need the boxed object to be exactly that type, otherwise an
                // InvalidCastException is caught below and returned as the error message.
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_DESFireAuthenticatePICC(

                                                  (AuthenticatePICC_AuthMode)sendData.ArgumentMap["AuthMode"][0],            // M

                                                  (AuthenticatePICC_ISOMode)sendData.ArgumentMap["ISOMode"][0],              // M

                                                  (byte)sendData.ArgumentMap["DESFireKeyNo"][0],                             // M

                                                  (byte)sendData.ArgumentMap["SamKeyRefNum"][0],                             // M

                                                  (byte)sendData.ArgumentMap["SamKeyRefVer"][0],                             // M

                                                  (byte[])sendData.ArgumentMap["DivInp"][0])                                 // M
                                     );

                // ResultData.ArgumentMap Not used in this case 

                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                // Every exception is turned into a result rather than rethrown; this includes a
                // SamException raised by CheckSuccess and a KeyNotFoundException for a missing
                // argument.
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_19 / MF_20
        /// 
        /// This operation shall serve the MIFARE DESFire EV1 functionality to change a key of the A7 PICC.
        /// OK Cfg :IsoAwareMode ,IsoUnawareMode
        /// OK KeyCompMeth : KeyType16, KeyType24
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_DESFireChangeKeyPICC(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_DESFireChangeKeyPICC";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                // Both KeyCompMeth and Cfg are cast from the map, so the caller must store them as
                // these library enum types.
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_DESFireChangeKeyPICC(

                                                   (ChangeKeyPICC_KeyCompMeth)sendData.ArgumentMap["KeyCompMeth"][0],          // M

                                                   (DESFireChangeKeyPICC_Cfg)sendData.ArgumentMap["Cfg"][0],                   // M

                                                   (byte)sendData.ArgumentMap["KeyNoCurrent"][0],                              // M

                                                   (byte)sendData.ArgumentMap["KeyVCurrent"][0],                               // M

                                                   (byte)sendData.ArgumentMap["KeyNoNew"][0],                                  // M

                                                   (byte)sendData.ArgumentMap["KeyVNew"][0],                                   // M

                                                   (byte[])sendData.ArgumentMap["DivInp"][0])                                  // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_17 / MF_18 / UA_33 / MF_34
        /// 
        /// This functionality can be used either unencrypted or in combination with SAM Authentication. 
        /// The Cmd.DESFireReadX command shall implement partially the functionality defined in the already released 
        /// MIFARE DESFire EV1 Application Programming Interface. 
        /// This partial implementation is fully compliant with the Command Set of A7, and MF3D(h)x ICs.
        /// 
        /// OK Crypto : NoCrypto, CryptoAV2
        /// OK Option : Only
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_DESFireReadX(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_DESFireReadX";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                // recBuf starts empty rather than null, so the resize and offset arithmetic work
                // on the first chunk and a read with no data returns a zero-length array.
                byte[] recBuf = new byte[] { };
                byte[] receiveBuffer;
                Status_t status;
                // buf_opt is a local copy that the loop changes to request chaining. The caller's
                // Option value in sendData is left unchanged.
                Buffering_Option buf_opt = (Buffering_Option)sendData.ArgumentMap["Option"][0];
                do
                {
                    status = CommObjects.Instance.m_halSam.Cmd_DESFireReadX(buf_opt,   //M

                                                  (DESFireReadWriteX_Crypto)sendData.ArgumentMap["Crypto"][0],               //M

                                                  (byte[])sendData.ArgumentMap["Data"][0],// M                                     
                                                     out receiveBuffer
                                                  );

                    // On Success the final chunk is appended and the loop ends. On E_MFX_MORE_DATA
                    // the chunk is appended and the command is sent again. Any other status
                    // throws.
                    if (status.Equals(Error_Gen.Success))
                    {
                        // A null chunk is skipped, so a frame with no payload leaves the
                        // accumulated data unchanged.
                        if (receiveBuffer != null)
                        {
                            // Appending grows the array and copies the new chunk to its tail. For
                            // example, chunks of 3 and then 5 bytes give length 3 with the first
                            // copy at 0, then length 8 with the second copy at offset 3.
                            Array.Resize(ref recBuf, recBuf.Length + receiveBuffer.Length);
                            Array.Copy(receiveBuffer, 0, recBuf, recBuf.Length - receiveBuffer.Length, receiveBuffer.Length);
                        }
                        result = CheckSuccess(status);
                        break;
                    }
                    else if (status.Equals(Error_Gen.E_MFX_MORE_DATA))
                    {
                        if (receiveBuffer != null)
                        {
                            Array.Resize(ref recBuf, recBuf.Length + receiveBuffer.Length);
                            Array.Copy(receiveBuffer, 0, recBuf, recBuf.Length - receiveBuffer.Length, receiveBuffer.Length);
                        }
                        // More data to read
                        buf_opt.setRXChaining = true;
                    }
                    else
                    {
                        int errorByte;
                        // For IllegalStatus the detailed SAM error code is read into errorByte.
                        // The status is still thrown, and errorByte is not returned.
                        if (status.Equals((BraviNor.Error_CompCode)2, BraviNor.Hal.SamAV2.Error.IllegalStatus))
                        {
                            CommObjects.Instance.m_halSam.GetConfig(BraviNor.Hal.Config.IdentifyErrCode, out errorByte);

                        }
                        throw new SamException(status);
                    }
                } while (true);
                // The data is added only after the loop ends with Success. Any exception skips
                // this line, so a failed read never returns partial data.
                result.ArgumentMap.Add("ReceiveBuffer", new List<object>() { recBuf, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }


        /// <summary>
        /// UA_18 / MF_19 / UA_34 / MF_35
        /// 
        /// This functionality can be used either unencrypted or in combination with SAM Authentication.
        /// The Cmd.DESFireWriteX command shall implement partially the functionality defined in the already 
        /// released MIFARE DESFire EV1 Application Programming Interface. This partial implementation is 
        /// fully compliant with the Command Set of A7, and MF3D(h)x ICs.
        /// 
        /// OK Crypto : NoCrypto, CryptoAV2
        /// OK Option : Only
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_DESFireWriteX(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_DESFireWriteX";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_DESFireWriteX(

                                                  (Buffering_Option)sendData.ArgumentMap["Option"][0],                       // M

                                                  (DESFireReadWriteX_Crypto)sendData.ArgumentMap["Crypto"][0],               // M

                                                  (byte[])sendData.ArgumentMap["Data"][0])                                   // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_3 / UA_4 / MF_1 / MF_2 / UA_15 / MF_10 / UA_16 / MF_12 / UA_23 / UA_24 / MF_26 / MF_27
        /// 
        /// The MFAuthenticate command is used to do a mutual authentication between Host and card using both SAM 
        /// and PICC, having as result a session key. This session key is stored within the SAM CryptoCommand session.
        /// 
        /// Refer help of MfAuthenticate_Option for Option then use below values
        /// OK Option : MfAuthBeforeRead, MfAuthBeforeWrite, MfAuthBeforeReadISO, MfAuthBeforeWriteISO
        /// OK KeyType : KeyTypeA, KeyTypeB
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_MfAuthenticate(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_MfAuthenticate";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_MfAuthenticate(

                                                  (MfAuthenticate_Option)sendData.ArgumentMap["Option"][0],                  // M

                                                  (byte[])sendData.ArgumentMap["Uid"][0],                                    // M

                                                  (byte)sendData.ArgumentMap["KeyNoM"][0],                                   // M

                                                  (byte)sendData.ArgumentMap["KeyVM"][0],                                    // M

                                                  (byte)sendData.ArgumentMap["KeyType"][0],                                  // M

                                                  (byte)sendData.ArgumentMap["AuthBlockNo"][0],                              // M

                                                  (byte)sendData.ArgumentMap["DivBlockNo"][0])// M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }


        /// <summary>
        /// UA_5 / UA_6 / MF_3 / MF_4 / MF_7 / MF_8 / MF_13 / MF_14 / MF_22 / MF_23 / MF_28 / MF_29
        /// 
        /// This operation is used to do first-level mutual authentication between Host and PICC using parts of the 
        /// SAM. After successful generation of a session key, the session key will be stored in the SessionKey field 
        /// of either currently active LC Crypto context or a new Crypto context. The caller after this command 
        /// instructs the SAM to use this session key for further communication with the PICC. During this operation, 
        /// the session key is calculated (using key from selected KEYNOM location inside SAM) and sent to the host, 
        /// and also the resultant session key is derived and this session key is stored in the session key buffer, 
        /// which can be used for further communication, not visible to outside world.
        /// 
        /// Refer help of MfAuthenticateRead_Option for Option then use below values
        /// OK Option: MfStartAuthBeforeReading, MfStartAuthBeforeReadingISO, 
        ///            MfProcCompleteAuthBeforeReading, MfProcCompleteAuthBeforeReadingISO, MfDirectAuthBeforeReading
        ///            
        /// OK CmdSettings : MfAuthenticateReadWrite_EncMode
        /// OK KeyType: KeyTypeA, KeyTypeB
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_MfAuthenticateRead(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_MfAuthenticateRead";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] Data;
                // The Data out value is added even if CheckSuccess returned status 1 or -1 without
                // throwing.
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_MfAuthenticateRead(

                                                  (Buffering_Option)sendData.ArgumentMap["Option"][0],                       // M

                                                  (byte[])sendData.ArgumentMap["Uid"][0],                                    // M

                                                  (MfAuthenticateReadWrite_CmdSetting)sendData.ArgumentMap["CmdSettings"][0],                 // M

                                                  (byte)sendData.ArgumentMap["KeyNoM"][0],                                   // M

                                                  (byte)sendData.ArgumentMap["KeyVM"][0],                                    // M

                                                  (byte)sendData.ArgumentMap["KeyType"][0],                                  // M

                                                  (byte)sendData.ArgumentMap["AuthBlockNo"][0],                              // M

                                                  (byte)sendData.ArgumentMap["DivBlockNo"][0],                               // M

                                                  (byte[])sendData.ArgumentMap["Blocks"][0],                                 // M                                     
                                                     out Data
                                                  )
                                     );
                result.ArgumentMap.Add("Data", new List<object>() { Data, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_11 / UA_12 / MF_13 / MF_14
        /// 
        /// This operation is used to do first-level mutual authentication between Host and PICC using parts of the 
        /// SAM. After successful generation of a session key, the session key will be stored in the SessionKey field 
        /// of either currently active LC Crypto context or a new Crypto context. The caller after this command 
        /// instructs the SAM to use this session key for further communication with the PICC. During this operation, 
        /// the session key is calculated (using key from selected KEYNOM location inside SAM) and sent to the host, 
        /// and also the resultant session key is derived and this session key is stored in the session key buffer, 
        /// which can be used for further communication, not visible to outside world.
        /// 
        /// Refer help of MfAuthenticateReadWrite_Option for Option then use below values
        /// OK Option: MfStartAuthBeforeWriting, MfStartAuthBeforeWritingISO, 
        ///            MfProcCompleteAuthBeforeWriting, MfProcCompleteAuthBeforeWritingISO, MfDirectAuthBeforeWriting
        /// OK CmdSettings : MfAuthenticateReadWrite_EncMode
        /// OK KeyType: KeyTypeA, KeyTypeB
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_MfAuthenticateWrite(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_MfAuthenticateWrite";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_MfAuthenticateWrite(

                                                  (Buffering_Option)sendData.ArgumentMap["Option"][0],                       // M

                                                  (byte[])sendData.ArgumentMap["Uid"][0],                                    // M

                                                  (MfAuthenticateReadWrite_CmdSetting)sendData.ArgumentMap["CmdSettings"][0],                 // M

                                                  (byte)sendData.ArgumentMap["KeyNoM"][0],                                   // M

                                                  (byte)sendData.ArgumentMap["KeyVM"][0],                                    // M

                                                  (byte)sendData.ArgumentMap["KeyType"][0],                                  // M

                                                  (byte)sendData.ArgumentMap["AuthBlockNo"][0],                              // M

                                                  (byte)sendData.ArgumentMap["DivBlockNo"][0],                               // M

                                                  (byte[])sendData.ArgumentMap["Blocks"][0])                                 // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_9 / MF_16
        /// 
        /// Change Key entry on MIFARE PICCs
        /// 
        /// OK KeyCompMeth : KeyType16, KeyType24
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_MfChangeKey(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_MfChangeKey";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_MfChangeKey(

                                                  (MfChangeKey_KeyCompMeth)sendData.ArgumentMap["KeyCompMeth"][0],          // M

                                                  (byte)sendData.ArgumentMap["KeyNoM"][0],                                   // M

                                                  (byte)sendData.ArgumentMap["KeyVM_A"][0],                                  // M

                                                  (byte)sendData.ArgumentMap["KeyVM_B"][0],                                  // M

                                                  (byte)sendData.ArgumentMap["BlockNumber"][0],                              // M

                                                  (byte[])sendData.ArgumentMap["AC"][0],                                     // M

                                                  (byte[])sendData.ArgumentMap["Uid"][0],                                    // M 

                                                  (byte)sendData.ArgumentMap["DivBlockNumber"][0])                           // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_31
        /// 
        /// This functionality directly converts the provided cypher 
        /// plaintext to the corresponding crypto format and fills the result in PCD buffer.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_MfDecrement(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_MfDecrement";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_MfDecrement(

                                                  (byte[])sendData.ArgumentMap["Blocks"][0])                                 // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_32
        /// 
        /// This functionality directly converts the provided cypher plaintext to the corresponding 
        /// crypto format and fills the result in PCD buffer.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_MfIncrement(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_MfIncrement";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_MfIncrement(

                                                  (byte[])sendData.ArgumentMap["Blocks"][0])                                 // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_62
        /// 
        /// This operation invokes the first authentication on a MF3D(h)x PICC. 
        /// The AuthenticateMFP_Option options other than AuthenticateMfplSO and 
        /// AuthenticateMfpEV2First should not be used.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_MfpAuthenticate(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_MfpAuthenticate";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] PcdCapsOut;
                byte[] PdCaps;
                byte PiccReturnCode;
                // BlockNr must be boxed as UInt16. It is unboxed as UInt16 first and then widened
                // to int, so a boxed int or byte fails the cast.
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_MfpAuthenticate(

                                                  (AuthenticateMFP_Option)sendData.ArgumentMap["Option"][0],                 // M

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M

                                                  (byte)sendData.ArgumentMap["KeyVersion"][0],
                                                  (int)(UInt16)sendData.ArgumentMap["BlockNr"][0],

                                                  (byte[])sendData.ArgumentMap["PcdCapsIn"][0],                              // M

                                                  (byte[])sendData.ArgumentMap["DivInput"][0],                               // M


                                                     out PcdCapsOut,
                                                     out PdCaps,
                                                     out PiccReturnCode)
                                     );
                result.ArgumentMap.Add("PcdCapsOut", new List<object>() { PcdCapsOut, typeof(byte[]) });
                result.ArgumentMap.Add("PdCaps", new List<object>() { PdCaps, typeof(byte[]) });
                result.ArgumentMap.Add("PiccReturnCode", new List<object>() { PiccReturnCode, typeof(byte) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_63
        /// 
        /// This operation performs a change key operation on a MF3D(h)x PICC.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_MfpChangeKey(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_MfpChangeKey";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte PiccReturnCode;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_MfpChangeKey(

                                                  (byte)sendData.ArgumentMap["Cmd"][0],                                      // M

                                                  (int)(UInt16)sendData.ArgumentMap["BlockNr"][0],

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M

                                                  (byte)sendData.ArgumentMap["KeyVersion"][0],

                                                  (byte[])sendData.ArgumentMap["DivInput"][0],                               // M

                                                     out PiccReturnCode)
                                     );
                result.ArgumentMap.Add("PiccReturnCode", new List<object>() { PiccReturnCode, typeof(byte) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_64 / MF_65
        /// 
        /// This operation performs a read or write operation on a MF3D(h)x PICC.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_MfpCombinedRead(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_MfpCombinedRead";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                // This uses the same chunk accumulation as Cmd_DESFireReadX. piccReturnCode keeps
                // the value from the last call in the loop.
                byte[] rxBuffer = new byte[] { };
                byte piccReturnCode = 0x00;
                Status_t status;
                Buffering_Option buf_opt = (Buffering_Option)sendData.ArgumentMap["Option"][0];
                byte[] receiveBuffer;
                do
                {
                    status = CommObjects.Instance.m_halSam.Cmd_MfpCombinedRead(buf_opt,   //M

                                                  (byte[])sendData.ArgumentMap["PlainCommand"][0],                           // M
                                                     out receiveBuffer, out piccReturnCode)
                                           ;

                    if (status.Equals(Error_Gen.Success))
                    {
                        if (receiveBuffer != null)
                        {
                            Array.Resize(ref rxBuffer, rxBuffer.Length + receiveBuffer.Length);
                            Array.Copy(receiveBuffer, 0, rxBuffer, rxBuffer.Length - receiveBuffer.Length, receiveBuffer.Length);
                        }
                        result = CheckSuccess(status);
                        break;
                    }
                    else if (status.Equals(Error_Gen.E_MFX_MORE_DATA))
                    {
                        if (receiveBuffer != null)
                        {
                            Array.Resize(ref rxBuffer, rxBuffer.Length + receiveBuffer.Length);
                            Array.Copy(receiveBuffer, 0, rxBuffer, rxBuffer.Length - receiveBuffer.Length, receiveBuffer.Length);
                        }
                        // More data to read
                        buf_opt.setRXChaining = true;
                    }
                    else
                    {
                        // Unlike Cmd_DESFireReadX, IllegalStatus is not looked up here. Every
                        // status other than Success or more-data is thrown directly.
                        throw new SamException(status);
                    }
                } while (true);
                result.ArgumentMap.Add("Data", new List<object>() { rxBuffer, typeof(byte[]) });
                result.ArgumentMap.Add("PiccReturnCode", new List<object>() { piccReturnCode, typeof(byte) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_64 / MF_65
        /// 
        /// This operation performs a read or write operation on a MF3D(h)x PICC.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_MfpCombinedWrite(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_MfpCombinedWrite";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte piccReturnCode = 0x00;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_MfpCombinedWrite(

                                                  (Buffering_Option)sendData.ArgumentMap["Option"][0],                       // M

                                                  (byte[])sendData.ArgumentMap["Data"][0],                                   // M
                                                     out piccReturnCode)
                                     );
                result.ArgumentMap.Add("PiccReturnCode", new List<object>() { piccReturnCode, typeof(byte) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_67
        /// 
        /// This operation performs the proximity CheckMfp on a MF3D(h)x PICC.
        /// 
        /// OK Option: ProximityCheck_NoErrorDelay, ProximityCheck_ReportErrorImmediately
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_MfpProximityCheck(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_MfpProximityCheck";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte PiccReturnCode;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_MfpProximityCheck(

                                                  (MfpProximityCheck_Option)sendData.ArgumentMap["Option"][0],               // M

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M

                                                  (byte)sendData.ArgumentMap["KeyV"][0],                                     // M

                                                  (byte)sendData.ArgumentMap["BlCnt"][0],                                    // M

                                                  (byte[])sendData.ArgumentMap["DivInput"][0],                                          // M


                                                     out PiccReturnCode)
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }



        /// <summary>
        /// MF_60 /MF_61
        /// 
        /// This operation invokes one of the virtual card selection commands MFP_SelectPidPcd or MFP_SelectPidPicc.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_MfpSelectVirtualCard(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_MfpSelectVirtualCard";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte PiccReturnCode;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_MfpSelectVirtualCard(

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M

                                                  (byte)sendData.ArgumentMap["KeyVersion"][0],

                                                  (byte[])sendData.ArgumentMap["Vciid"][0],                                  // M

                                                  (byte[])sendData.ArgumentMap["DivInput"][0],                               // M
                                                     out PiccReturnCode)
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_68
        /// 
        /// This function generates the virtual card support response using the access rights stored in the SAM.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_MfpVirtualCardSupport(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_MfpVirtualCardSupport";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] SupportedCardInfo;
                byte PiccReturnCode;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_MfpVirtualCardSupport(

                                                  (Buffering_Option)sendData.ArgumentMap["Option"][0],                       // M

                                                  (byte[])sendData.ArgumentMap["Data"][0],                                   // M

                                                  (byte[])sendData.ArgumentMap["PcdCapabilities"][0],                        // M


                                                     out SupportedCardInfo,
                                                     out PiccReturnCode)
                                     );
                result.ArgumentMap.Add("SupportedCardInfo", new List<object>() { SupportedCardInfo, typeof(byte[]) });
                result.ArgumentMap.Add("PiccReturnCode", new List<object>() { PiccReturnCode, typeof(byte) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_66
        /// 
        /// This operation writes personalization data and can be invoked only in personalization mode.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_MfpWritePerso(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_MfpWritePerso";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte PiccReturnCode;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_MfpWritePerso(

                                                  (byte[])sendData.ArgumentMap["Data"][0],                                   // M

                                                     out PiccReturnCode)
                                     );
                result.ArgumentMap.Add("PiccReturnCode", new List<object>() { PiccReturnCode, typeof(byte) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_21 / MF_22 / UA_31 / MF_30
        /// 
        /// The functionality of this command is same as MIFARE Authentication. 
        /// It is an addition in the functionalities of AV2 operations to have complete 
        /// support of Mf operations in AV2 mode. 
        /// Successful operation of this command will result the PICC to Authenticated state.
        /// 
        /// Refer help of MfAuthenticateRead_Option for Option then use below values
        /// OK Option: MfDirectRead, MfDirectReadISO
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_MfRead(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_MfRead";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] Data;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_MfRead(

                                                  (MfRead_Option)sendData.ArgumentMap["Option"][0],                         // M

                                                  (byte[])sendData.ArgumentMap["Blocks"][0],                                // M                                     
                                                     out Data
                                                  )
                                     );
                result.ArgumentMap.Add("Data", new List<object>() { Data, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }


        /// <summary>
        /// MF_38
        /// 
        /// This functionality does invoke the restore command on the 
        /// session buffer. Can only be used in AuthenticatedSundle state.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_MfRestore(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_MfRestore";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_MfRestore(

                                                  (byte[])sendData.ArgumentMap["Blocks"][0])                                 // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_36
        /// 
        /// This functionality directly converts the provided cypher plaintext 
        /// to the corresponding crypto format and fills the result in PCD buffer.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_MfValueWrite(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_MfValueWrite";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_MfValueWrite(

                                                  (byte[])sendData.ArgumentMap["Blocks"][0])                                 // M
                                     );
                // ResultData.ArgumentMap Not used in this case 
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }


        /// <summary>
        /// UA_7 / UA_8 / MF_6
        /// 
        /// The Cmd.MfWrite command shall implement the functionality of the already released MIFARE DESFire EV1 Application 
        /// Programming Interface. This partial implementation is fully compliant with the Command Set of MF3D(h)x ICs.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_MfWrite(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_MfWrite";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_MfWrite(

                                                  (MfWrite_Option)sendData.ArgumentMap["Option"][0],                         // M

                                                  (byte[])sendData.ArgumentMap["Blocks"][0])                                 // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_20
        /// 
        /// To generate a new key pair. After successful execution of this command, the private key is disabled. 
        /// Session key must be active to generate the new key pair.
        /// 
        /// Refer help of PKIGenerateKey_Option for Option then use below values.
        /// OK Option: GenerateKeyWithCEK, GenerateKeyWithoutCEK
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_PKI_CreateKeyPair(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_PKI_CreateKeyPair";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_PKI_GenerateKeyPair(

                                                  (PKIGenerateKey_Option)sendData.ArgumentMap["Option"][0],                  // M

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M

                                                  (PKI_KeyEntry.PKI_Set)sendData.ArgumentMap["PKISet"][0],                   // M

                                                  (byte)sendData.ArgumentMap["KeyNoCEK"][0],                                 // M

                                                  (byte)sendData.ArgumentMap["KeyVerCEK"][0],                                // M

                                                  (byte)sendData.ArgumentMap["RefNoKUC"][0],                                 // M

                                                  (int)sendData.ArgumentMap["RSAKeyLengthN"][0],                             // M

                                                  (int)sendData.ArgumentMap["RSAKeyLengthE"][0],                             // M

                                                  (byte[])sendData.ArgumentMap["RSAKeyE"][0])    // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }



        /// <summary>
        /// UA_29
        /// 
        /// To export the Private Key Entry. This operation is not allowed if user has loaded PKI_ImportKey_Option.PrivateKeyEncrypted. 
        /// Session key must be active to invoke this command.
        /// 
        /// Refer help of Buffering_Option for Option then use below values.
        /// OK Option: ExportToOutBuf, ContinueExportToOutBuf
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_PKI_ExportPrivateKey(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_PKI_ExportPrivateKey";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                // This uses the same chunked accumulation as Cmd_DESFireReadX; the complete byte
                // stream is collected before it is converted to a PKI_KeyEntry.
                byte[] KeyEntry = new byte[] { };
                byte[] receiveBuffer;
                Status_t status;
                Buffering_Option buf_opt = (Buffering_Option)sendData.ArgumentMap["Option"][0];
                do
                {
                    status = CommObjects.Instance.m_halSam.Cmd_PKI_ExportPrivateKey(buf_opt,   //M

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M
                                                     out receiveBuffer
                                                  );

                    if (status.Equals(Error_Gen.Success))
                    {
                        if (receiveBuffer != null)
                        {
                            Array.Resize(ref KeyEntry, KeyEntry.Length + receiveBuffer.Length);
                            Array.Copy(receiveBuffer, 0, KeyEntry, KeyEntry.Length - receiveBuffer.Length, receiveBuffer.Length);
                        }
                        result = CheckSuccess(status);
                        break;
                    }
                    else if (status.Equals(Error_Gen.E_MFX_MORE_DATA))
                    {
                        if (receiveBuffer != null)
                        {
                            Array.Resize(ref KeyEntry, KeyEntry.Length + receiveBuffer.Length);
                            Array.Copy(receiveBuffer, 0, KeyEntry, KeyEntry.Length - receiveBuffer.Length, receiveBuffer.Length);
                        }
                        // More data to read
                        buf_opt.setRXChaining = true;
                    }
                    else
                    {
                        throw new SamException(status);
                    }
                } while (true);


                PKI_KeyEntry tempKeyEntry = new PKI_KeyEntry();
                // The cast converts the accumulated bytes into a key entry. The instance created
                // on the line above is replaced, and a conversion failure is reported through the
                // catch block.
                tempKeyEntry = (PKI_KeyEntry)KeyEntry;
                result.ArgumentMap.Add("KeyEntry", new List<object>() { tempKeyEntry, typeof(PKI_KeyEntry) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);

            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_28
        /// 
        /// To export the Public Key Entry
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_PKI_ExportPublicKey(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_PKI_ExportPublicKey";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] KeyEntry = new byte[] { };
                byte[] receiveBuffer;
                Status_t status;
                Buffering_Option buf_opt = (Buffering_Option)sendData.ArgumentMap["Option"][0];
                do
                {
                    status = CommObjects.Instance.m_halSam.Cmd_PKI_ExportPublicKey(buf_opt,                                     // M

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M
                                                     out receiveBuffer
                                                  );

                    if (status.Equals(Error_Gen.Success))
                    {
                        if (receiveBuffer != null)
                        {
                            Array.Resize(ref KeyEntry, KeyEntry.Length + receiveBuffer.Length);
                            Array.Copy(receiveBuffer, 0, KeyEntry, KeyEntry.Length - receiveBuffer.Length, receiveBuffer.Length);
                        }
                        result = CheckSuccess(status);
                        break;
                    }
                    else if (status.Equals(Error_Gen.E_MFX_MORE_DATA))
                    {
                        if (receiveBuffer != null)
                        {
                            Array.Resize(ref KeyEntry, KeyEntry.Length + receiveBuffer.Length);
                            Array.Copy(receiveBuffer, 0, KeyEntry, KeyEntry.Length - receiveBuffer.Length, receiveBuffer.Length);
                        }
                        // More data to read
                        buf_opt.setRXChaining = true;
                    }
                    else
                    {
                        throw new SamException(status);
                    }
                } while (true);
                // The key entry is built only from the complete concatenated response; a partial
                // stream is never converted.
                PKI_KeyEntry tempKeyEntry = new PKI_KeyEntry();
                tempKeyEntry = (PKI_KeyEntry)KeyEntry;
                result.ArgumentMap.Add("KeyEntry", new List<object>() { tempKeyEntry, typeof(PKI_KeyEntry) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_55 / UA_56
        /// 
        /// To generate Hash.
        /// Refer help of PKI_GenerateHash_Option for Option then use below values.
        /// OK Option: AbortGenerateHash, EndGenerateHash
        /// 
        /// Refer help of PKI_HashAlgorithm for HashingAlg then use below values.
        /// OK HashingAlg: PKI_SHA1
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_PKI_GenerateHash(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_PKI_GenerateHash";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] Hash;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_PKI_GenerateHash(

                                                  (PKI_GenerateHash_Option)sendData.ArgumentMap["Option"][0],                // M

                                                  (PKI_HashAlgorithm)sendData.ArgumentMap["HashingAlg"][0],                  // M

                                                  (Int64)sendData.ArgumentMap["MsgLength"][0],                               // M

                                                  (byte[])sendData.ArgumentMap["Message"][0],                                
                                                     out Hash
                                                  )
                                     );
                result.ArgumentMap.Add("Hash", new List<object>() { Hash, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_57
        /// 
        /// To generate Signature.
        /// 
        /// Refer help of PKI_HashAlgorithm for HashingAlg then use below values.
        /// OK HashingAlg: PKI_SHA1
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_PKI_GenerateSignature(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_PKI_GenerateSignature";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_PKI_GenerateSignature(

                                                  (PKI_HashAlgorithm)sendData.ArgumentMap["HashingAlg"][0],                  // M

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M

                                                  (byte[])sendData.ArgumentMap["Hash"][0])                                   // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }


        /// <summary>
        /// UA_30
        /// 
        /// To import the Key Entry.
        /// 
        /// OK Option :Default
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_PKI_ImportKey(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_PKI_ImportKey";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_PKI_ImportKey(

                                                  (PKI_ImportKey_Option)sendData.ArgumentMap["Option"][0],                   // M

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M

                                                  (PKI_KeyEntry)sendData.ArgumentMap["PKIKeyEntry"][0])                      // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_58 / UA_59
        /// 
        /// To send the signature. This operation can be invoked at least 3, at most 4.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_PKI_SendSignature(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_PKI_SendSignature";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] Signature = new byte[] { };
                byte[] receiveBuffer;
                Status_t status;

                // No buffering option is passed here. The loop just keeps calling until the status
                // is no longer the more-data status, and appends each chunk to Signature.
                do
                {
                    status = CommObjects.Instance.m_halSam.Cmd_PKI_SendSignature(                                              // M

                                                     out receiveBuffer
                                                  );

                    if (status.Equals(Error_Gen.Success))
                    {
                        if (receiveBuffer != null)
                        {
                            Array.Resize(ref Signature, Signature.Length + receiveBuffer.Length);
                            Array.Copy(receiveBuffer, 0, Signature, Signature.Length - receiveBuffer.Length, receiveBuffer.Length);
                        }
                        result = CheckSuccess(status);
                        break;
                    }
                    else if (status.Equals(Error_Gen.E_MFX_MORE_DATA))
                    {
                        if (receiveBuffer != null)
                        {
                            Array.Resize(ref Signature, Signature.Length + receiveBuffer.Length);
                            Array.Copy(receiveBuffer, 0, Signature, Signature.Length - receiveBuffer.Length, receiveBuffer.Length);
                        }
                        // More data to read
                    }
                    else
                    {
                        throw new SamException(status);
                    }
                } while (true);


                result.ArgumentMap.Add("Signature", new List<object>() { Signature, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_60
        /// 
        /// To update PKI related key entries onto the SAM.
        /// 
        /// OK HashingAlg : PKI_SHA1
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_PKI_UpdateKeyEntries(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_PKI_UpdateKeyEntries";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_PKI_UpdateKeyEntries(

                                                  (byte)sendData.ArgumentMap["NumberOfKeyEntries"][0],                       // M

                                                  (PKI_HashAlgorithm)sendData.ArgumentMap["HashingAlg"][0],                  // M

                                                  (byte)sendData.ArgumentMap["PKI_KeyNoEnc"][0],                             // M

                                                  (byte)sendData.ArgumentMap["PKI_KeyNoSign"][0],                            // M

                                                  (byte[])sendData.ArgumentMap["KeyFrame"][0])               // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_42
        /// 
        /// To calculate verification on the signature.
        /// 
        /// OK HashingAlg : PKI_SHA1
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_PKI_VerifySignature(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_PKI_VerifySignature";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_PKI_VerifySignature(

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M

                                                  (PKI_HashAlgorithm)sendData.ArgumentMap["HashingAlg"][0],                  // M

                                                  (byte[])sendData.ArgumentMap["Hash"][0],                                   // M

                                                  (byte[])sendData.ArgumentMap["Signature"][0])                              // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_47 / MF_46
        /// 
        /// This operation performs initialization of the RC and ensures that RC is in STANDBY state after execution of this command. 
        /// RC_Init operation establishes the communication between the SAM and the RC. 
        /// This operation must be invoked before invoking any other RC command on this logical channel. 
        /// After the completion of this operation, the SAM will configure the RC to return RF status upon sending the commands via the InpBuf. 
        /// This implies that first byte of the one or more commands sent into the InpBuf are configured for RF status.

        /// NOTE: This operation initializes the RC to a fixed state. Therefore, if the register settings in the RC were changed, 
        /// then RC_LoadRegisterValueSet must be invoked immediately after RC_Init.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_RC_Init(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_RC_Init";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_RC_Init(

                                                  (byte)sendData.ArgumentMap["LoadReg"][0])                                  // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_49
        /// 
        /// This operation loads the RC register address(es) and the values(s) to be stored in the register(s). 
        /// However, it should be noted that both the inputs should be invoked in the succeeding form.
        /// Example: IF RC.RegA<---ValueA THEN loadBlock should consist of [1, RegA, ValueA]
        /// IF registerAddress is { A, B } and values are { ValueA, ValueB } THEN RC.RegA<---ValueA RC.RegB<---ValueB Also the loadBlock should consist of [2, RegA, ValueA, RegB, ValueB].
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_RC_LoadRegisterValueSet(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_RC_LoadRegisterValueSet";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_RC_LoadRegisterValueSet(

                                                  (byte)sendData.ArgumentMap["StoreReg"][0],                                 // M

                                                  (byte[])sendData.ArgumentMap["Value"][0])                                  // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_48
        /// 
        /// This operation is used to read the RC register values.
        /// Example: RC_ReadRegister_In is {X, YI IF RC.RegX - 0x 23 and RC.RegY - 0x 34 THEN RC_ReadRegister_Out will be {0x 23,0x34}
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_RC_ReadRegister(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_RC_ReadRegister";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] Value;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_RC_ReadRegister(

                                                  (byte[])sendData.ArgumentMap["Address"][0],                                                     // M
                                                     out Value
                                                  )
                                     );
                result.ArgumentMap.Add("Value", new List<object>() { Value, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_46
        /// 
        /// This operation is used to execute the embedded RF application on the RC.
        /// 
        /// Note:
        /// 1. Only in case of MIFARE HCE SAM, the command has to be issued using the Logical Channel 2 and Supervisory Channel.
        /// 2. Only in case of Snake CL and Snake with Programmed Switch, the command has to be issued using the Logical Channel 0, 1 or 2 and Supervisory Channel.
        /// 3. For the normal SAM configurations the command has to be issued using the Logical Channel 0, 1 or 2.
        /// 4. Time interval between the command and the response (executed by the RC HW) DOES NOT include the channel switching time. 
        /// The channel switching time is very short and can be safely ignored.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_RC_RFControl(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_RC_RFControl";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_RC_RFControl(

                                                  (UInt16)sendData.ArgumentMap["Time"][0])                                   // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_50
        /// 
        /// This operation is used to write a RC register values to the RC.
        /// Example: IF RC_WriteRegister_In= {X, Y, Z, K} THEN RC.RegX--- Y and RC.RegZ--- K
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_RC_WriteRegister(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_RC_WriteRegister";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_RC_WriteRegister(

                                                  (byte[])sendData.ArgumentMap["Data"][0])                                   // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_53
        /// This operation activates an offline key which was disabled.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_ActivateOfflineKey(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_ActivateOfflineKey";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_ActivateOfflineKey(

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M

                                                  (byte)sendData.ArgumentMap["KeyV"][0],                                     // M

                                                  (byte[])sendData.ArgumentMap["DivInput"][0])                               // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_38 
        /// 
        /// This operation instructs the SAM to perform the host authentication i.e. 
        /// mutual authentication within the SAM and the RF reader module connected to the SAM.
        /// This is similar to SAM authentication (SAM_AuthenticateHost) using SAM keys, but this 
        /// command performs authentication using keys available within the RF reader. 
        /// As integrated readers have no key storage, it will require the SAM to supply these key entries directly to the reader.
        ///	
        ///	RdKeyRefNum - KeyStore entry
        ///	RdKeyRefVer - Key at Position 0
        ///	
        ///	SamKeyRefNum - KeyStore entry
        ///	SamKeyRefVer - Key at Position 0
        ///	
        ///	
        ///	Refer help of the AuthenticateHost_AuthMode for AuthMode then use below values.
        /// OK AuthModeOriginality, AuthModeOriginalityWithLed
        /// 
        /// Refer help of the AuthenticateHost_HostMode for HostMode then use below values.
        /// OK HostMode0, HostMode1, HostMode2, HostMode3
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_AuthenticateHost(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_AuthenticateHost";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                // The key is written into the software key store before authentication, so the
                // entry that RdKeyRefNum refers to holds this key when the SAM command runs.
                BraviNor.KeyStore.KeyType tempKeyStoreKeyType = (BraviNor.KeyStore.KeyType)sendData.ArgumentMap["KeyStore_KeyType"][0];
                byte tempKeyStoreKeyNo = (byte)sendData.ArgumentMap["KeyStore_KeyNo"][0];
                byte tempKeyStoreKeyVersion = (byte)sendData.ArgumentMap["KeyStore_KeyVersion"][0];
                byte tempKeyStoreKeyPos = (byte)sendData.ArgumentMap["KeyStore_KeyPos"][0];
                byte[] tempKeyStoreKey = (byte[])sendData.ArgumentMap["KeyStore_Key"][0];
                // FormatKeyEntry clears the entry and sets its type before SetKeyAtPos writes the
                // key. Any earlier contents of that key number are lost.
                CommObjects.Instance.m_keystoreSw.FormatKeyEntry(tempKeyStoreKeyNo, tempKeyStoreKeyType);
                CommObjects.Instance.m_keystoreSw.SetKeyAtPos(tempKeyStoreKeyNo, tempKeyStoreKeyPos, tempKeyStoreKeyType, tempKeyStoreKey, tempKeyStoreKeyVersion);
                int ac_mode = 0;
                // A compatibility mode value of 1 selects the AuthMode overload. Every other value
                // uses the HostMode overload, so the caller must supply the argument that matches
                // the active mode.
                CommObjects.Instance.m_halSam.GetConfig(Config.AvxAV1CompatibilityMode, out ac_mode);
                if (ac_mode == 1)
                {
                    result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_AuthenticateHost(

                                                  (AuthenticateHost_AuthMode)sendData.ArgumentMap["AuthMode"][0],            // M

                                                  (byte)sendData.ArgumentMap["RdKeyRefNum"][0],                              // M

                                                  (byte)sendData.ArgumentMap["RdKeyRefVer"][0],                              // M

                                                  (byte)sendData.ArgumentMap["SamKeyRefNum"][0],                              // M

                                                  (byte)sendData.ArgumentMap["SamKeyRefVer"][0],                              // M

                                                  (byte[])sendData.ArgumentMap["DivInp"][0])                                  // M
                                     );
                }
                else
                {
                    result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_AuthenticateHost(

                                                  (AuthenticateHost_HostMode)sendData.ArgumentMap["HostMode"][0],            // M

                                                  (byte)sendData.ArgumentMap["RdKeyRefNum"][0],                              // M

                                                  (byte)sendData.ArgumentMap["RdKeyRefVer"][0],                              // M

                                                  (byte)sendData.ArgumentMap["SamKeyRefNum"][0],                              // M

                                                  (byte)sendData.ArgumentMap["SamKeyRefVer"][0],                              // M

                                                  (byte[])sendData.ArgumentMap["DivInp"][0])                                  // M
                                     );
                }
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_13 / UA_31 / UA_32 / UA_41 / UA_42
        /// 
        /// This operation is used to do first-level mutual authentication between Host and PICC
        /// using original SAM, similar to Control 3. The original SAM instructs the PICC how to compute the session key.
        /// 
        /// Refer help of AuthenticateMFP_Option for Option then use below values
        /// OK AuthenticateMfpEV2Second
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_AuthenticateMfpPart1(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_AuthenticateMfpPart1";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] pRndARndB;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_AuthenticateMfp_Part1(

                                                  (AuthenticateMFP_Option)sendData.ArgumentMap["Option"][0],                 // M

                                                  (byte)sendData.ArgumentMap["KeyNumber"][0],                                // M
                                                  (byte)sendData.ArgumentMap["KeyVersion"][0],
                                                  (byte[])sendData.ArgumentMap["RndB"][0],
                                                  (byte[])sendData.ArgumentMap["DivInput"][0],               // M                         

                                                     out pRndARndB)
                                     );
                result.ArgumentMap.Add("pRndARndB", new List<object>() { pRndARndB, typeof(byte[]) });

                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_14 / UA_32 / UA_42
        /// 
        /// This operation is used to do first-level mutual authentication between Host and PICC
        /// using original SAM, similar to Control 3. The original SAM instructs the PICC how to compute the session key.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_AuthenticateMfpPart2(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_AuthenticateMfpPart2";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] PdCap;
                byte[] pcdCap;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_AuthenticateMfp_Part2(

                                                  (byte[])sendData.ArgumentMap["RndA"][0],                                   // M
                                                     out PdCap,
                                                     out pcdCap)
                                     );
                result.ArgumentMap.Add("PdCap", new List<object>() { PdCap, typeof(byte[]) });
                result.ArgumentMap.Add("PcdCap", new List<object>() { pcdCap, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_76 / MF_77
        /// This operation is used do perform first-level mutual authentication between Host and PICC using original SAM.
        /// After successful generation of session key, the session key will be stored in the SessionKey field 
        /// of the currently active CryptoCommand context and Host instructs the SAM to use this session key for 
        /// further communication with the PICC. During this operation the session key is calculated, first 
        /// encrypted (using session key) and then sent to the PICC, PICC responds with the encrypted TokenAB.
        /// 
        /// Refer help of AuthenticateMifare_Option for Option then use below values
        /// OK AuthenticateMifareStart
        /// OK KeyType : 0 / 1
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_AuthenticateMifarePart1(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_AuthenticateMifarePart1";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] TokenAB;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_AuthenticateMifare_Part1(

                                                  (AuthenticateMifare_Option)sendData.ArgumentMap["Option"][0],              // M
                                                  (byte[])sendData.ArgumentMap["Uid"][0],                                    // M
                                                  (byte)sendData.ArgumentMap["KeyNoM"][0],                                   // M
                                                  (byte)sendData.ArgumentMap["KeyVM"][0],                                    // M
                                                  (byte)sendData.ArgumentMap["KeyType"][0],                                  // M
                                                  (byte)sendData.ArgumentMap["BlockNr"][0],                                  // M     
                                                  (byte[])sendData.ArgumentMap["RndB"][0],                                   // M     
                                                  (byte)sendData.ArgumentMap["DivBlockNr"][0],                                  // M                                     

                                                     out TokenAB)
                                     );
                result.ArgumentMap.Add("TokenAB", new List<object>() { TokenAB, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_78 / MF_79
        /// This operation is used to compute the session key in the SAM and verify the received TokenAB from the Host in combination to first-level mutual authentication between PICC and Host where the authentication is driven by the original SAM.
        /// After successful generation of session key, the session key will be stored in the SessionKey field of the currently active CryptoCommand context.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_AuthenticateMifarePart2(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_AuthenticateMifarePart2";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_AuthenticateMifare_Part2(

                                                  (byte[])sendData.ArgumentMap["TokenAB"][0])                                // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_1 / MF_68 / MF_70
        /// 
        /// This apdu is used to do first-level mutual authentication between Host and PICC using parts of SAM.
        /// After successful generation of session key, the session key will be stored in the SessionKey field of the currently active CryptoCommand 
        /// context and Host instructs the SAM to use this session key for further communication with the PICC. During this operation the session key is 
        /// calculated (using partial inputs from both PICC and host) sent to the host and also the final result session key is stored in the session key buffer, 
        /// which can be used for further communication, not visible to outside world.
        /// 
        /// Refer help of AuthenticatePICC_AuthMode for AuthMode then use below values.
        /// OK AuthModeD40, AuthModeAESLegacy
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_AuthenticatePICC_Part1(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_AuthenticatePICC_Part1";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] RecData;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_AuthenticatePICC_Part1(

                                                  (AuthenticatePICC_AuthMode)sendData.ArgumentMap["AuthMode"][0],         // M

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                 // M

                                                  (byte)sendData.ArgumentMap["KeyVer"][0],                                // M

                                                  (byte[])sendData.ArgumentMap["EncRndB"][0],                              // M

                                                  (byte[])sendData.ArgumentMap["DivInp"][0],                              // M                         

                                                     out RecData)
                                     );
                result.ArgumentMap.Add("RecData", new List<object>() { RecData, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_2 / MF_71 / MF_73
        /// 
        /// This apdu is used to verify the received RndA' from the PICC in combination to first-level 
        /// mutual authentication between PICC and Host where the authentication is driven by the SAM.
        /// After successful generation of session key, the session key will be stored in the SessionKey field of the currently active CryptoCommand 
        /// context and Host instructs the SAM to use this session key for further communication with the PICC.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_AuthenticatePICC_Part2(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_AuthenticatePICC_Part2";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_AuthenticatePICC_Part2(

                                                  (byte[])sendData.ArgumentMap["InpData"][0])                               // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_25 / MF_24 
        /// 
        /// This operation changes a key entry of the KEsam of the SAM AV2. If the Option is Default then the key entry referenced by KeyNo is changed. 
        /// If Option is SoftWrappedKey then the change is done for the key entry referenced by bits 0–5 of KeyNo. 
        /// In that case bits 6-7 indicate the crypto suite that is to be used to compute the session key to decrypt the 
        /// encrypted part of the ChangeKeyEntry frame. For ControlSet1 the session key is computed using ChangeKeyEntry_KDFInputConstant, ControlSet2: ChangeKeyEntry.ProMas.keyUid
        /// 
        /// OK Option: Default, SoftWrappedKey
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_ChangeKeyEntry(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_ChangeKeyEntry";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                // The KeyEntry must be boxed as the library's SamAV2 KeyEntry type.
                BraviNor.Hal.SamAV2.KeyEntry tempkeyentry = (BraviNor.Hal.SamAV2.KeyEntry)sendData.ArgumentMap["KeyEntry"][0];
                byte[] key_entry_alloc;
                int ac_mode = 0;
                CommObjects.Instance.m_halSam.GetConfig(Config.AvxAV1CompatibilityMode, out ac_mode);
                // A compatibility mode of 2 is passed to the serializer as true, so the layout
                // follows the active mode. ProMas also controls whether key versions are
                // serialized separately.
                key_entry_alloc = tempkeyentry.ToByteArray((ac_mode == 2) ? true : false, ((ChangeKeyEntry_ProMas)sendData.ArgumentMap["ProMas"][0]).keyVersionsSentSeparately);
                byte[] samuid = (byte[])sendData.ArgumentMap["SamUid"][0];
                // The SAM UID, if given, is appended after the serialized entry. For example, an
                // N-byte entry and a 7-byte UID give an N+7 byte frame with the UID at offset N. A
                // null UID sends the entry alone.
                byte[] samKey1 = new byte[key_entry_alloc.Length + ((samuid == null)?0:samuid.Length)];
                key_entry_alloc.CopyTo(samKey1, 0);
                if (samuid != null)
                {
                    samuid.CopyTo(samKey1, key_entry_alloc.Length);
                }
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_ChangeKeyEntry(
                                                  (ChangeKeyEntry_Option)sendData.ArgumentMap["Option"][0],                  // M
                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M
                                                  (ChangeKeyEntry_ProMas)sendData.ArgumentMap["ProMas"][0],                  // M
                                                  samKey1)                                                                   // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_26 / MF_27 
        /// 
        /// This operation changes access rights of the provided key entry in a SAM AV2.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_ChangeKeyEntryOffline(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_ChangeKeyEntryOffline";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                // The option is always built here with sentPlain false and not taken from the
                // caller, so the offline cryptogram is never sent as plain.
                ChangeKeyEntry_Option temp_option = new ChangeKeyEntry_Option();
                temp_option.sentPlain = false;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_ChangeKeyEntry(
                                                  temp_option,// M
                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M
                                                  (ChangeKeyEntry_ProMas)sendData.ArgumentMap["ProMas"][0],                  // M
                                                  (byte[])sendData.ArgumentMap["OfflineCryptogram"][0])                                    // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_48 / MF_49
        /// 
        /// The command computes a key change on MIFARE ICs, where the computed two blocks are 
        /// supposed to be wrapped by the MIFARE_Write or MIFARE_CombinedAccess commands.
        /// 
        /// Apdu packaging:
        ///  * Uid, Uid_Len : 
        ///    Either 'open'  when AR1 = 0x00 --> ChangeKeyMfp_Uid_Length = 04, 
        ///    or exactly 7 in all other cases.
        ///  * DivInput of 0 .. 31 bytes.
        ///  
        /// Refer help of ChangeKeyMfp_Cmd for Cmd then use below values.
        /// OK Cmd: ChangeKey, ResetAuthentication
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_ChangeKeyMfpCommand(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_ChangeKeyMfpCommand";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] Output;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_ChangeKeyMfp_Part1(

                                                  (ChangeKeyMfp_Cmd)sendData.ArgumentMap["Cmd"][0],                          // M
                                                  (int)(UInt16)sendData.ArgumentMap["BlockNr"][0],
                                                  (byte)sendData.ArgumentMap["KeyNumber"][0],                                // M
                                                  (byte)sendData.ArgumentMap["KeyVersion"][0],
                                                  (byte[])sendData.ArgumentMap["DivInput"][0],               // M                         

                                                     out Output)
                                     );
                result.ArgumentMap.Add("Output", new List<object>() { Output, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_50 / MF_51 
        /// 
        /// The command computes an on-the-fly decryption with subsequent verification of a received response from a PICC.
        /// Apdu packaging: DataIn of 0 ... 8 byte.
        /// MF_52 / MF_53 
        /// 
        /// The command computes a key change on MIFARE ICs, where the computed two blocks are supposed to be wrapped by 
        /// the MIFARE_Write or MIFARE_CombinedAccess commands.
        ///
        /// Apdu packaging:
        /// * Uid, Uid_Len :  Either 'open'  when AR1 = 0x00 --> ChangeKeyMfp_Uid_Length = 04, or exactly 7 in all other cases.
        /// * DivInput of 0 .. 31 bytes.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_ChangeKeyMfpResponse(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_ChangeKeyMfpResponse";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_ChangeKeyMfp_Part2(

                                                  (byte[])sendData.ArgumentMap["DataIn"][0])                                 // M 
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_24 / MF_25
        /// 
        /// This command computes a key change on MIFARE ICs where the computed two blocks are 
        /// supposed to be wrapped by the MIFARE_Write or MIFARE_CombinedAccess commands.
        /// 
        /// OK KeyCompMeth : KeyType16, KeyType24
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_ChangeKeyMIFARE(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_ChangeKeyMIFARE";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] output = null;


                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_ChangeKeyMifare(

                                                  (ChangeKeyMifare_Option)sendData.ArgumentMap["Option"][0],                 // M

                                                  (byte)sendData.ArgumentMap["KeyNoM"][0],                                   // M

                                                  (byte)sendData.ArgumentMap["KeyVM_KeyA"][0],                               // M

                                                  (byte)sendData.ArgumentMap["KeyVM_KeyB"][0],                               // M

                                                  (byte[])sendData.ArgumentMap["AccessConditions"][0],                       // M

                                                  (byte[])sendData.ArgumentMap["MifareUID"][0],                              // M       
                                                  (byte)sendData.ArgumentMap["DivBlockNum"][0],
                                                     out output));

                result.ArgumentMap.Add("KeyData", new List<object>() { output, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_23 / MF_23
        /// 
        /// This command computes a key change on MIFARE AV2 ICs, where the computed data stream has to be 
        /// supplied to the PICC as part of a key setting command that uses secure messaging.
        /// 
        /// OK KeyCompMeth : KeyType16, KeyType24
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_ChangeKeyPICC(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_ChangeKeyPICC";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] EncStream;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_ChangeKeyPICC(

                                                  (ChangeKeyPICC_KeyCompMeth)sendData.ArgumentMap["KeyCompMeth"][0],        // M

                                                  (ChangeKeyPICC_Cfg)sendData.ArgumentMap["Cfg"][0],                          // M

                                                  (byte)sendData.ArgumentMap["KeyNoCurrent"][0],                             // M

                                                  (byte)sendData.ArgumentMap["KeyVCurrent"][0],                              // M

                                                  (byte)sendData.ArgumentMap["KeyNoNew"][0],                                 // M

                                                  (byte)sendData.ArgumentMap["KeyVNew"][0],                                  // M

                                                  (byte[])sendData.ArgumentMap["DivInp"][0],                                  // M

                                                     out EncStream)
                                     );
                result.ArgumentMap.Add("EncStream", new List<object>() { EncStream, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_27
        /// 
        /// To change a KUC Entry of the KUCsam of the SAM AV2. The real KUC key entry of the SAM AV2 and KUC key entry to be changed 
        /// are from the same key but are configured differently. The change KUC entry is both way, however the data has to be provided accordingly.
        /// 
        /// OK Option: NonContinuousKUCDecrypt, NonContinuousKUCIncrement, NonContinuousKUCDecryptIncrement, FormattedKUC, ContinuousKUCDecrement
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_ChangeKeyUsageCounter(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_ChangeKeyUsageCounter";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                // This uses the same layout as Cmd_SAM_ChangeKeyEntry: the serialized KUC entry
                // comes first and the optional SAM UID follows it.
                byte[] kuc_entry_alloc = ((KucEntry)sendData.ArgumentMap["KucEntry"][0]).ToByteArray();
                byte[] samuid = (byte[])sendData.ArgumentMap["SamUid"][0];
                byte[] samKUC = new byte[kuc_entry_alloc.Length + ((samuid==null) ? 0 : samuid.Length)];
                kuc_entry_alloc.CopyTo(samKUC, 0);
                if (samuid != null)
                {
                    samuid.CopyTo(samKUC, kuc_entry_alloc.Length);
                }
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_ChangeKUCEntry(

                                                  (ChangeKUCEntry_Option)sendData.ArgumentMap["Option"][0],                  // M

                                                  (byte)sendData.ArgumentMap["KucNo"][0],                                    // M

                                                  (ChangeKUCEntry_ProMas)sendData.ArgumentMap["ProMas"][0],                  // M

                                                  samKUC)                                                                    // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_28
        /// 
        /// To change a KUC Entry of the KUCsam of the SAM AV2. The real KUC key entry of the SAM AV2 and KUC key entry to be changed 
        /// are from the same key but are configured differently. The change KUC entry is both way, however the data has to be provided accordingly.
        /// 
        /// OK Option: NonContinuousKUCDecrypt, NonContinuousKUCIncrement, NonContinuousKUCDecryptIncrement, FormattedKUC, ContinuousKUCDecrement
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_ChangeKeyUsageCounterOffline(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_ChangeKeyUsageCounterOffline";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                // sentPlain is forced to false, as in Cmd_SAM_ChangeKeyEntryOffline. KucData is
                // already in wire form and is not serialized again.
                ChangeKUCEntry_Option temp_option = new ChangeKUCEntry_Option();
                temp_option.sentPlain = false;    
                byte[] kuc_data = (byte[])sendData.ArgumentMap["KucData"][0];
                byte[] samuid = (byte[])sendData.ArgumentMap["SamUid"][0];
                // kuc_data must not be null, because its Length is read unconditionally. A null
                // value leads to an exception that is reported as the error.
                byte[] samKUC = new byte[kuc_data.Length + ((samuid == null)?0:samuid.Length)];
                kuc_data.CopyTo(samKUC, 0);
                if (samuid != null)
                {
                    samuid.CopyTo(samKUC, kuc_data.Length);
                }
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_ChangeKUCEntry(

                                                  temp_option,                  // M

                                                  (byte)sendData.ArgumentMap["KucNo"][0],                                    // M

                                                  (ChangeKUCEntry_ProMas)sendData.ArgumentMap["ProMas"][0],                  // M

                                                  samKUC)                                                                    // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_54
        /// 
        /// This function performs secured multi block (two blocks) MIFARE Plus read or write 
        /// operation based on MFP option provided by the host. The reference plain text 
        /// command is provided by the Host.
        /// 
        /// Apdu packaging: 
        /// DATA of 32 byte, ie. Command ( 4 bytes ) + 2 x { [ Address (2 bytes) + Value ( 14 bytes) ] } 
        /// or Address (2 bytes) + Value (16 bytes) }.</n>
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_CombinedReadMfp(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_CombinedReadMfp";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] Output;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_CombinedReadMfp(

                                                  (CombinedReadWriteMfp_Option)sendData.ArgumentMap["Option"][0],            // M

                                                  (byte[])sendData.ArgumentMap["Data"][0],                                   // M
                                                     out Output)
                                     );
                result.ArgumentMap.Add("Output", new List<object>() { Output, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_57
        /// 
        /// This function performs secured multi block (two blocks) MIFARE Plus write or read 
        /// operation based on MFP option provided by the host. The reference plain text command is provided by the Host.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_CombinedWriteMfp(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_CombinedWriteMfp";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] Output;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_CombinedWriteMfp(

                                                  (CombinedReadWriteMfp_Option)sendData.ArgumentMap["Option"][0],            // M

                                                  (byte[])sendData.ArgumentMap["Data"][0],                                   // M
                                                     out Output)
                                     );
                result.ArgumentMap.Add("Output", new List<object>() { Output, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_12
        /// 
        /// The command computes an on-the-fly decryption with subsequent verification of a received response from a PICC.
        /// 
        /// Apdu packaging: DataIn of 0 ... 8 byte.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_DecipherData(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_DecipherData";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] RxBuffer;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_DecipherData(

                                                  (DecipherData_Option)sendData.ArgumentMap["Option"][0],                    // M

                                                  (byte[])sendData.ArgumentMap["TxBuffer"][0],                               // M

                                                  (int)sendData.ArgumentMap["LenEncInputData"][0],                           // M
                                                     out RxBuffer)
                                     );
                result.ArgumentMap.Add("RxBuffer", new List<object>() { RxBuffer, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_54
        /// 
        /// The command computes an on-the-fly decryption with subsequent verification 
        /// of a received response from a PICC.
        /// 
        /// Apdu packaging: DataIn of 0 ... 8 byte.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_DecipherOfflineData(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_DecipherOfflineData";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] RxBuffer;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_DecipherOfflineData(

                                                  (Buffering_Option)sendData.ArgumentMap["Option"][0],                       // M

                                                  (byte[])sendData.ArgumentMap["TxBuffer"][0],                               // M
                                                     out RxBuffer)
                                     );
                result.ArgumentMap.Add("RxBuffer", new List<object>() { RxBuffer, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// Upon invocation of SAM_AuthenticateHost with the right crypto context selected and 
        /// encipher and decipher parts working as the host expects, the CTA_Shared_Secret 
        /// is calculated and DECIPHERED Chal and DECIPHERED RandomA parts (same as in SAM 
        /// authenticate command) are copied to crypto context and are used for encryption and 
        /// decryption of the rest of the communication in the current session. 
        /// This will make sure that all communication after 
        /// SAM_AuthenticateHost command uses ENCIPHER and DECIPHER command instead of SAM 
        /// authenticate. This command disables such behavior and any communication after this 
        /// command is diciphered with session key (CTA_Shared_Secret).
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_DisableCrypto(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_DisableCrypto";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_DisableCrypto(

                                                  (DisableCrypto_ProMas)sendData.ArgumentMap["ProMas"][0])                   // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_29 / MF_28
        /// 
        /// This command disables a key entry on the SAM either by deleting it or only changing 
        /// the access conditions on the key entry to disabled.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_DisableKeyEntry(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_DisableKeyEntry";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_DisableKeyEntry(

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M

                                                  (byte[])sendData.ArgumentMap["OfflineCryptogram"][0])                      // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_30
        /// 
        /// This command disables a key entry on the SAM either by deleting it or only changing the access conditions on the key entry to disabled.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_DisableKeyEntryOffline(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_DisableKeyEntryOffline";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_DisableKeyEntry(

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M

                                                  (byte[])sendData.ArgumentMap["OfflineCryptogram"][0])                      // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_25
        /// 
        /// This command dumps a secret key out from the SAM AV2 RAM secret key memory.
        /// 
        /// OK Crypto: CryptoOriginal, Crypto3DESLegacy, CryptoAESLegacy
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_DumpSecretKey(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_DumpSecretKey";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] SecretKey;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_DumpSecretKey(
                                                  (DumpSecretKey_Crypto)sendData.ArgumentMap["Crypto"][0],                   // M

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M

                                                  (byte)sendData.ArgumentMap["KeyV"][0],                                     // M

                                                  (byte[])sendData.ArgumentMap["DivInput"][0],                               // M
                                                     out SecretKey)
                                     );
                result.ArgumentMap.Add("SecretKey", new List<object>() { SecretKey, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_37
        /// 
        /// This command dumps a secret key out from the SAM AV2 RAM secret key memory.
        /// 
        /// OK Crypto: CryptoOriginal, Crypto3DESLegacy, CryptoAESLegacy
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_DumpSessionKey(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_DumpSessionKey";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] SessionKey;
                // The Crypto value is unboxed twice. Its logicalChannelNo selects which
                // per-channel HAL is passed, so that number must be a valid index into m_halSamLC.
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_DumpSessionKey(
                                                     CommObjects.Instance.m_halSamLC[(int)((DumpSessionKey_Crypto)sendData.ArgumentMap["Crypto"][0]).logicalChannelNo],
                                                  (DumpSessionKey_Crypto)sendData.ArgumentMap["Crypto"][0],                  // M
                                                     out SessionKey)
                                     );
                result.ArgumentMap.Add("SessionKey", new List<object>() { SessionKey, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_22
        /// 
        /// This command performs an ENCIPHER function as per EAC operations using SAMKEY and KUC and KUCsam of SAM with SSC maintained by SAM. 
        /// This APDU is to be used in the non-2PP scenario. However if SSC maintainence is done by the host, the
        /// ENCIPHER operation can be moved to software.
        /// The operation returns 8 bytes of authentication token. Even if the additional data is 0 authentication token will be returned.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_EncipherData(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_EncipherData";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] RxBuffer;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_EncipherData(

                                                  (Buffering_Option)sendData.ArgumentMap["Option"][0],                       // M

                                                  (byte[])sendData.ArgumentMap["TxBuffer"][0],                               // M

                                                  (byte)sendData.ArgumentMap["Offset"][0],                                   // M
                                                     out RxBuffer)
                                     );
                result.ArgumentMap.Add("RxBuffer", new List<object>() { RxBuffer, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// OfflineEncipherError OfflineEncipherOffsetError
        /// 
        /// This command may only be executed if OfflineSecureCaching is disabled.
        /// This command is the ECC offline version of the Cmd_SAM_EncipherData (apdu 80 1C).
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_EncipherOfflineData(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_EncipherOfflineData";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] RxBuffer;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_EncipherOfflineData(

                                                  (Buffering_Option)sendData.ArgumentMap["Option"][0],                       // M

                                                  (byte[])sendData.ArgumentMap["TxBuffer"][0],                               // M
                                                     out RxBuffer)
                                     );
                result.ArgumentMap.Add("RxBuffer", new List<object>() { RxBuffer, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_51
        /// 
        /// This operation can be invoked without invoking a SAM_Authentication, however, 
        /// the RC shall to be intialized via RC_Init operation before the first invocation of this operation. 
        /// SAM must send the APDU completely in an un-interleaved manner. Therefore, 
        /// if the host wants to uplink a disjoint frame, it has to send multiple commands via the operation. 
        /// SAM will transmit the APDUs to the PICC in an un- interleaved sequence. 
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_ExchangeData(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_ExchangeData";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] RxBuffer;
                // The first argument is always 0 and does not come from sendData.
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_7816Exchange(0,
                                                  (byte[])sendData.ArgumentMap["TxBuffer"][0],                               // M
                                                     out RxBuffer)
                                     );
                result.ArgumentMap.Add("RxBuffer", new List<object>() { RxBuffer, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_43
        /// 
        /// This operations generates the MAC
        /// 
        /// OK Num: MAC32, MAC8
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_GenerateMAC(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_GenerateMAC";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] RxBuffer;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_GenerateMAC(

                                                  (Buffering_Option)sendData.ArgumentMap["Option"][0],                       // M

                                                  (VerifyGenerateMAC_Num)sendData.ArgumentMap["Num"][0],                     // M

                                                  (byte[])sendData.ArgumentMap["TxBuffer"][0],                               // M                         

                                                     out RxBuffer)
                                     );
                result.ArgumentMap.Add("RxBuffer", new List<object>() { RxBuffer, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_36
        /// 
        /// To get random bytes from the SAM.
        /// 
        /// Apdu packaging: number of requested bytes of range 0x01 ..... 0xD7, 
        /// single byte ( defines the required number of random bytes to be 
        /// returned by the SAM AV2).
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_GetChallenge(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_GetChallenge";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] RndBytes;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_GetChallenge(

                                                  (byte)sendData.ArgumentMap["NumRndBytes"][0],                              // M
                                                     out RndBytes)
                                     );
                result.ArgumentMap.Add("RndBytes", new List<object>() { RndBytes, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_22
        /// 
        /// To return the key entry of the provided key number.
        /// 
        /// OK Container: Container_1, Container_2, Container_3 (for AV2)
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_GetKeyEntry(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_GetKeyEntry";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] tempKeyEntry;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_GetKeyEntry(

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M
                                                     out tempKeyEntry)
                                     );
                // The raw entry is parsed with an AV mode flag that is true only when the selected
                // mode is 2, so the same bytes are read differently under other modes.
                BraviNor.Hal.SamAV2.KeyEntry temp_keyentry = new BraviNor.Hal.SamAV2.KeyEntry(tempKeyEntry, (CommObjects.Instance.m_SelectedSamAVMode == 2));
                result.ArgumentMap.Add("KeyEntry", new List<object>() { temp_keyentry, typeof(BraviNor.Hal.SamAV2.KeyEntry) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_27
        /// 
        /// To Returns Key Usage Counter of provided KUC Entry
        /// 
        /// OK Container: Container_1, Container_2, Container_3 (for AV2)
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_GetKeyUsageCounter(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_GetKeyUsageCounter";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] tempKucEntry = null;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_GetKUCEntry(

                                                  (byte)sendData.ArgumentMap["KucNo"][0],                                    // M
                                                     out tempKucEntry)
                                     );
                // tempKucEntry stays null if the call does not return data; the constructor then
                // receives null.
                BraviNor.Hal.SamAV2.KucEntry temp_kucentry = new BraviNor.Hal.SamAV2.KucEntry(tempKucEntry);
                result.ArgumentMap.Add("KucEntry", new List<object>() { temp_kucentry, typeof(BraviNor.Hal.SamAV2.KucEntry) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_44 / MF_40 
        /// 
        /// The get version command will return the current version in 
        /// data CLA INS P1 P2 Lc Information exchanged
        /// 80h 60h 00h 00h 00h 16 bytes version data
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_GetVersion(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_GetVersion";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] VersionInfo;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_GetVersion(
                                                     out VersionInfo)
                                     );
                result.ArgumentMap.Add("VersionInfo", new List<object>() { VersionInfo, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_73
        /// 
        /// This command invokes the first ISO authentication on the PICC from front side. 
        /// The GetChallenge command is invoked on the SAM with no input. 
        /// The received random challenge from SAM and the encrypted random challenge from 
        /// PICC are concatenated in defined manner and sent to SAM in the second part.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_IsoAuthenticatePICC_Part1(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_IsoAuthenticatePICC_Part1";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] RecData;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_IsoAuthenticatePICC_Part1(

                                                  (AuthenticatePICC_AuthMode)sendData.ArgumentMap["AuthMode"][0],            // M

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M

                                                  (byte)sendData.ArgumentMap["KeyVer"][0],                                   // M

                                                  (byte[])sendData.ArgumentMap["RndCardNo"][0],                              // M

                                                  (byte[])sendData.ArgumentMap["DivInp"][0],                                 // M

                                                     out RecData)
                                     );
                result.ArgumentMap.Add("RecData", new List<object>() { RecData, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_74
        /// 
        /// This command completes the authentication part 2 and verifies the received encrypted card challenge. 
        /// At the successful completion of this command the PICC is authenticated.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_IsoAuthenticatePICC_Part2(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_IsoAuthenticatePICC_Part2";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_IsoAuthenticatePICC_Part2(

                                                  (byte[])sendData.ArgumentMap["InpData"][0])                               // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_69
        /// 
        /// This operation implements functionality of the External Authenticate instruction 
        /// which is used to Authenticate the SAM for communication defined interindustry security 
        /// architecture for card product containing one or more cryptographic components, 
        /// and also as defined in ISO/IEC FDIS 7816-4:2004(E).
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_IsoExternalAuthenticate(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_IsoExternalAuthenticate";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_IsoExternalAuthenticate(

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M

                                                  (byte)sendData.ArgumentMap["KeyV"][0],                                     // M

                                                  (byte[])sendData.ArgumentMap["EncRnd"][0])//M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_72
        /// 
        /// 
        /// This command implements functionality of the Internal Authenticate instruction 
        /// which is used to authenticate SAM to PICC defined interindustry security architecture 
        /// for cardproduct containing one or more cryptographic componentsand also as defined in 
        /// ISO/IEC FDIS 7816-4:2004(E). The SAM generates random and sends it to PICC. The PICC uses 
        /// this random number and calculates the response. On receiving the response, SAM decrypts 
        /// it and compares with host supplied random number. 
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_IsoInternalAuthenticate(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_IsoInternalAuthenticate";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] EncResp;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_IsoInternalAuthenticate(

                                                  (byte[])sendData.ArgumentMap["RPcd2"][0],                               // M
                                                     out EncResp)
                                     );
                result.ArgumentMap.Add("EncResp", new List<object>() { EncResp, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_39
        /// 
        /// This operation terminates the current authentication on the SAM. 
        /// 
        /// OK Option: DisablePreAuthSAM, EnablePreAuthSAM, DisableMultipleBlock
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_KillAuthentication(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_KillAuthentication";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_KillAuthentication(
                                                  (KillAuthentication_Option)sendData.ArgumentMap["Option"][0])              // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_41
        /// 
        /// This operation loads an init vector for the subsequent CBC operations.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_LoadInitVector(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_LoadInitVector";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_LoadInitVector(
                                                  (byte[])sendData.ArgumentMap["InitVector"][0])             // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// UA_45 / MF_37
        /// 
        /// This operation shall serve as a lock&unlock functionality for the SAM AV2. If the SAM is in lock state, 
        /// then No functionality/operation will be allowed apart from unlocking and GetVersion. If the SAM is in 
        /// unlock state, all functionalities ( except lock) are allowed. On use of unlock operation, if the 
        /// SAM is in locked state, it will change its state to unlock. If the SAM is in unlocked mode, 
        /// unnecessary changing of the status from unlock to unlock will be done in the SAM.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_LockUnlock(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_LockUnlock";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                // As in Cmd_SAM_AuthenticateHost, the reader key entry is formatted and loaded
                // into the software key store before the SAM command uses RdKeyRefNo and
                // RdKeyRefVer.
                BraviNor.KeyStore.KeyType tempKeyStoreKeyType = (BraviNor.KeyStore.KeyType)sendData.ArgumentMap["RdKeyRefType"][0];
                byte tempKeyStoreKeyNo = (byte)sendData.ArgumentMap["RdKeyRefNo"][0];
                byte tempKeyStoreKeyVersion = (byte)sendData.ArgumentMap["RdKeyRefVer"][0];
                byte tempKeyStoreKeyPos = (byte)sendData.ArgumentMap["RdKeyRefPos"][0];
                byte[] tempKeyStoreKey = (byte[])sendData.ArgumentMap["RdKeyRefKey"][0];
                CommObjects.Instance.m_keystoreSw.FormatKeyEntry(tempKeyStoreKeyNo, tempKeyStoreKeyType);
                CommObjects.Instance.m_keystoreSw.SetKeyAtPos(tempKeyStoreKeyNo, tempKeyStoreKeyPos, tempKeyStoreKeyType, tempKeyStoreKey, tempKeyStoreKeyVersion);
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_LockUnlock(

                                                  (LockUnlock_Mode)sendData.ArgumentMap["Mode"][0],                          // M

                                                  (byte)sendData.ArgumentMap["RdKeyRefNo"][0],                               // M

                                                  (byte)sendData.ArgumentMap["RdKeyRefVer"][0],                              // M

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M

                                                  (byte)sendData.ArgumentMap["KeyVer"][0],                                   // M

                                                  (byte)sendData.ArgumentMap["UnlockKeyNo"][0],                              // M

                                                  (byte)sendData.ArgumentMap["UnlockKeyVer"][0],                             // M

                                                  (Int64)sendData.ArgumentMap["MaxChainBlocks"][0])                          // M
                                     );
                // Mode 0x03 is followed by a full reader reset. The reset result replaces the lock
                // or unlock result, so the caller sees the reset status. A reopened SAM's own
                // "SelectedAVmode: " line is replaced by this one.
                if ((LockUnlock_Mode)sendData.ArgumentMap["Mode"][0] == (LockUnlock_Mode)0x03)
                {
                    result = ResetReader();
                    string temp_log = string.Format("Select AV2 mode @ Logical channel 0");
                    result.ArgumentMap["SelectedAVmode: "] = new List<object>() { temp_log, typeof(string) };
                }
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (NoAntennaException noa)
            {
                result.ErrorMessage = "SUCCESS";
                result.Status = 0;
                string ignore = noa.Message;
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_65 / MF_66
        /// 
        /// This operation performs the first command of the proximity check on a MF3D(h)x 
        /// PICC: this is secure RC challenge, card response.
        /// 
        /// Apdu packaging: 
        /// - RndRC length is either 4 or 8
        /// - DivInput of 0 to 31 bytes.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_ProximityCheckMfp_Part1(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_ProximityCheckMfp_Part1";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] Mac = null;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_ProximityCheckMfp_Part1(

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M

                                                  (byte)sendData.ArgumentMap["KeyVersion"][0],                               // M

                                                  (byte)sendData.ArgumentMap["Ppse"][0],                                     // M

                                                  (byte[])sendData.ArgumentMap["RndRC"][0],                                  // M

                                                  (byte[])sendData.ArgumentMap["DivInput"][0],                               // M                         

                                                     out Mac)
                                     );
                result.ArgumentMap.Add("Mac", new List<object>() { Mac, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_67
        /// 
        /// This operation performs the second response command of the proximity check on a 
        /// MF3D(h)x PICC: RC forwards the PICC_MAC, the SAM verifies it and result is given 
        /// back to the Host in the response status.
        /// 
        /// Apdu packaging: 
        /// MAC of 8 bytes.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_ProximityCheckMfp_Part2(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_ProximityCheckMfp_Part2";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_ProximityCheckMfp_Part2(

                                                  (byte[])sendData.ArgumentMap["Mac"][0])                                 // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_59
        /// 
        /// This operation is used to set multiple application identifier should be 
        /// selected for a logical channel of the SAM.
        /// 
        /// Apdu packaging: 
        /// AID should have length 3, refer to the data sheet for more details
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_SelectApplication(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_SelectApplication";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_SelectApplication(

                                                  (byte[])sendData.ArgumentMap["DF_AID"][0])                                 // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_58 / MF_70 / MF_72 
        /// 
        /// This operation is used to compute MFP CryptoRequest.
        /// 
        /// Apdu packaging: 
        /// RndQ of 0,4,8 (0 if MFP security support = 0 (CS1) and Pdcap.bit7= 1 of PDcap1. 4 bytes in case NULL state is required), 1 or 2 bytes 
        /// 
        /// DivInput of 0 .. 31 bytes.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_SelectVirtualCardMfp(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_SelectVirtualCardMfp";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] Mac;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_SelectVirtualCardMfp(

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                    // M

                                                (byte)sendData.ArgumentMap["KeyVersion"][0],

                                                  (byte[])sendData.ArgumentMap["RndQ"][0],                                   // M

                                                  (byte[])sendData.ArgumentMap["DivInput"][0],                               // M                         

                                                     out Mac)
                                     );

                result.ArgumentMap.Add("Mac", new List<object>() { Mac, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_74
        /// 
        /// This operation performs/invokes the SAM_Sleep functionality which puts the  SAM to Monitor mode.
        /// Note that this is not a low power mode, but an intermediate mode.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_Sleep(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_Sleep";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_Sleep());
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // ResultData.ArgumentMap Not used in this case 
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// This operations performs a symmetric verification of the MAC.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_VerifyMAC(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_VerifyMAC";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_VerifyMAC(

                                                  (Buffering_Option)sendData.ArgumentMap["Option"][0],                       // M

                                                  (VerifyGenerateMAC_Num)sendData.ArgumentMap["Num"][0],                     // M

                                                  (byte[])sendData.ArgumentMap["TxBuffer"][0])                               // M                         
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// MF_73
        /// 
        /// This apdu is used to generate the virtual card support response using the 
        /// access rights stored in the SAM.
        /// 
        /// Apdu packaging: 
        /// Either 23 or 24 bytes of Data
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_VirtualCardSupportMfp(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_VirtualCardSupportMfp";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] SupportedCardInfo;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_SAM_VirtualCardSupportMfp(

                                                  (Buffering_Option)sendData.ArgumentMap["Option"][0],                       // M

                                                  (byte[])sendData.ArgumentMap["Data"][0],                                   // M

                                                  (byte[])sendData.ArgumentMap["PcdCapabilities"][0],
                                                     out SupportedCardInfo)
                                     );
                result.ArgumentMap.Add("SupportedCardInfo", new List<object>() { SupportedCardInfo, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// Exchange_UltraLight_AES_Authentication
        /// 
        /// This operation is used to do first part mutual authentication between Host 
        /// and PICC using original SAM.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_ULCAuthenticatePICC(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_ULCAuthenticatePICC";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_ULCAuthenticatePICC(

                                                  (byte)sendData.ArgumentMap["KeyNo"][0],                                     // M
 
                                                  (byte)sendData.ArgumentMap["KeyV"][0],                                      // M

                                                  (byte[])sendData.ArgumentMap["DivInp"][0])                                 // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }



        /// <summary>
        /// To activate ISO 14443 tags in idle state
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_X_ISO14443_3_ActivateIdle(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_X_ISO14443_3_ActivateIdle";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                BraviNor.Hal.SamAV2.ActivateIdleParams[] ActivateIdleParams;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_X_ISO14443_3_ActivateIdle(

                                                  (ActivateIdle_Option)sendData.ArgumentMap["Option"][0],                   // M

                                                  (byte)sendData.ArgumentMap["NumCardsToActivate"][0],                       // M

                                                  (int)sendData.ArgumentMap["Time"][0],                      // M

                                                  (byte[])sendData.ArgumentMap["AtqaIn"][0],                                 // M

                                                  (byte[])sendData.ArgumentMap["SakIn"][0],                                  // M

                                                     out ActivateIdleParams)
                                     );
                result.ArgumentMap.Add("ActivateIdleParams", new List<object>() { ActivateIdleParams, typeof(BraviNor.Hal.SamAV2.ActivateIdleParams[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// To wake up ISO 14443 tags.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_X_ISO14443_3_ActivateWakeUp(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_X_ISO14443_3_ActivateWakeUp";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_X_ISO14443_3_ActivateWakeUp(

                                                  (byte[])sendData.ArgumentMap["UidIn"][0])                                  // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }




        /// <summary>
        /// To do collision and anticollision on ISO 14443 tags
        /// 
        /// This operation performs the anticollision and select functionality for type A tags. 
        /// The loop is only terminated when the UID is completely resolved 
        /// (only in case Append to output buffer is set in the SelData[0]).
        /// 
        /// This operation works in two modes.
        /// 
        /// 1. Completely resolved option:
        /// This option continuously execute anticollision loop until UID is completely resolved i.e. user set Append to output buffer is set in the SelData[0]. 
        /// The output for this option is a completely resolved UID and SAK. 
        /// The flow of this option is
        /// 
        /// <- WUPA (Send WUP only if CascadeLevel set is 0)
        /// --> ATQA 
        /// <- SELECT SEL UIDCLn' -- ( n = 1, CascadeLevel = 1; n = 2, CascadeLevel = 2; n = 3, CascadeLevel = 3; <but UID not completely resolved, 
        /// Append to output is set, SelectFixed is not set>)
        /// --> SAK CT UID1' UID2' UID3' -- (All received UID0 UID1 .. UID6 are concatenated to the Uid-Buffer which finally contains the Complete UID. This 
        /// buffer is immediately available after the return from the function (even when the SelectFixed flag is not set) or the last CascadeLevel loop (if the SelectFixed flag is set) and has a length of 4, 7 or 10 bytes)
        /// until <UID still not completely resolved ---> back to SELECT SEL UIDCLn' (case SelectFixed not set)> 
        /// <- HLTA (Send HLT only if SelectFixed is not set)
        /// 
        /// 2. UID resolved with fixed grouping option:
        /// This option executes anticollision loop until UID is resolved with fixed grouping (but may not be resolved completely). 
        /// The output for this option is UID (might be partially resolved) and Sak. 
        /// The flow of this option is
        /// 
        /// 
        /// <- WUPA (Send WUP only if CascadeLevel set is 0)
        /// --> ATQA 
        /// <- SELECT SEL UIDCLn' -- ( n = 1, CascadeLevel = 1; n = 2, CascadeLevel = 2; n = 3, CascadeLevel = 3; <but UID not completely resolved, 
        /// Append to output buffer is not set, SelectFixed is set>)
        /// --> SAK CT UID1' UID2' UID3' -- (All received UID0 UID1 .. UID6 are concatenated to the Uid-Buffer which finally contains the Complete UID. 
        /// This buffer is immediately available after the return from the function (even when the SelectFixed flag is not set) or the last CascadeLevel 
        /// loop (if the SelectFixed flag is set) and has a length of 4, 7 or 10 bytes).
        /// <- HLTA (Send HLT only if SelectFixed is not set)
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_X_ISO14443_3_AnticollisionSelect(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_X_ISO14443_3_AnticollisionSelect";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] UidOut;
                byte Sak;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_X_ISO14443_3_AnticollisionSelect(

                                                  (byte[])sendData.ArgumentMap["SelData"][0],                                //M

                                                     out Sak,
                                                     out UidOut)
                                     );
                result.ArgumentMap.Add("UidOut", new List<object>() { UidOut, typeof(byte[]) });
                result.ArgumentMap.Add("Sak", new List<object>() { Sak, typeof(byte) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }


        /// <summary>
        /// To perform halt of type A cards
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_X_ISO14443_3_HaltA(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_X_ISO14443_3_HaltA";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_X_ISO14443_3_HaltA());
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }


        /// <summary>
        /// To request a tag or wakeup a tag using ISO 14443A REQA/WUPA command.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_X_ISO14443_3_RequestA_Wakeup(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_X_ISO14443_3_RequestA_Wakeup";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] Atqa;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_X_ISO14443_3_RequestA_Wakeup(

                                                  (byte)sendData.ArgumentMap["ReqaWakeupCode"][0],                          // M

                                                     out Atqa)
                                     );
                result.ArgumentMap.Add("Atqa", new List<object>() { Atqa, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }


        /// <summary>
        /// To transceive data from & to the tag
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_X_ISO14443_3_TransparentExchange(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_X_ISO14443_3_TransparentExchange";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] RxBuffer;
                byte RxBitLength;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_X_ISO14443_3_TransparentExchange(

                                                  (byte[])sendData.ArgumentMap["TxBuffer"][0],                               // M

                                                  (byte)sendData.ArgumentMap["TxBitLength"][0],                              // M
                                                     out RxBuffer, out RxBitLength)
                                     );
                result.ArgumentMap.Add("RxBuffer", new List<object>() { RxBuffer, typeof(byte[]) });
                result.ArgumentMap.Add("RxBitLength", new List<object>() { RxBitLength, typeof(byte) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }


        /// <summary>
        /// To de-select a type A card
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_X_ISO14443_4_Deselect(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_X_ISO14443_4_Deselect";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_X_ISO14443_4_Deselect(

                                                  (Deselect_FreeCid)sendData.ArgumentMap["FreeCid"][0])                      // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }

        /// <summary>
        /// To exchange block of data to ISO 14443-4 tag
        /// 
        /// This operation transparently transfers the AppDataIn to the PICC and provides the received AppDataOut.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_X_ISO14443_4_Exchange(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_X_ISO14443_4_Exchange";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] AppDataOut;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_X_ISO14443_4_Exchange(

                                                  (Buffering_Option)sendData.ArgumentMap["Option"][0],                       // M

                                                  (byte[])sendData.ArgumentMap["AppDataIn"][0],                              // M
                                                     out AppDataOut)
                                     );
                result.ArgumentMap.Add("AppDataOut", new List<object>() { AppDataOut, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }


        /// <summary>
        /// To free the CID used by ISO 14443-4 tag
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_X_ISO14443_4_FreeCid(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_X_ISO14443_4_FreeCid";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_X_ISO14443_4_FreeCid(

                                                  (byte[])sendData.ArgumentMap["CID"][0])                                    // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }



        /// <summary>
        /// To initialize ISO 14443-4 tag
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_X_ISO14443_4_Init(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_X_ISO14443_4_Init";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_X_ISO14443_4_Init(

                                                  (byte)sendData.ArgumentMap["Cid"][0],                                      // M

                                                  (byte)sendData.ArgumentMap["Dri"][0],                                      // M

                                                  (byte)sendData.ArgumentMap["Dsi"][0],                                      // M

                                                  (byte)sendData.ArgumentMap["Fwi"][0],                                      // M
 
                                                  (byte)sendData.ArgumentMap["Fsci"][0])                                     // M
                                     );
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }


        /// <summary>
        /// To check card presence for ISO 14443-4 tag
        /// 
        /// This operation shall verify the presence of the PICC via R(NAK). As basis for the presence check 
        /// the tag operation tagosiso14443_4_PollPresentStart is called.This function verifies if the NAD byte 
        /// is present in the command. If not NAD is absent the function returns E_FALSE and does not issue a presence check.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_X_ISO14443_4_PresenceCheck(SamData sendData)
        {
 
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_X_ISO14443_4_PresenceCheck";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_X_ISO14443_4_PresenceCheck());
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }





        /// <summary>
        /// To perform Request for answer to select (rats) or parameter selection (pps) on ISO 14443 type A tags.
        /// 
        /// This operation serves two functionalities RATS/PPS for ISO 14443 tags. The DRI and DSI parameters are ignored if RATS is required. 
        /// The operation with RATS option may only be started if the cards are in the correct ISO state. The operation with PPS option may 
        /// only be started if the type A card is selected and if ISO state indicates that RATS had already been performed.
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_X_ISO14443_4_RATS_PPS(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_X_ISO14443_4_RATS_PPS";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            try
            {
                byte[] Ats;
                byte Cid;
                byte Dsi;
                byte Dri;
                result = CheckSuccess(CommObjects.Instance.m_halSam.Cmd_X_ISO14443_4_RATS_PPS(

                                                  (byte)sendData.ArgumentMap["Cid"][0],                                      // M
                                                  (byte)sendData.ArgumentMap["Dsi"][0],                                      // M
                                                  (byte)sendData.ArgumentMap["Dri"][0],
                                                     out Cid, out Dsi, out Dri, 
                                                     out Ats)
                                     );
                result.ArgumentMap.Add("Cid", new List<object>() { Cid, typeof(byte) });
                result.ArgumentMap.Add("Dsi", new List<object>() { Dsi, typeof(byte) });
                result.ArgumentMap.Add("Dri", new List<object>() { Dri, typeof(byte) });
                result.ArgumentMap.Add("Ats", new List<object>() { Ats, typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;
        }


        /// <summary>
        /// To Exchange Raw APDUs
        /// </summary>
        /// <param name="sendData"></param>
        /// <returns></returns>
        public SamData Cmd_SAM_RawExchange(SamData sendData)
        {
            SAMlog log = new SAMlog();
            log.pLogEntries[0].pString = "Cmd_SAM_RawExchange";
            CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.Start, 1, log.pLogEntries);
            SamData result = new SamData() { Status = -1 };
            // Only the presence of each key matters. The stored values are never read, so a key
            // set to false still counts as requested.
            bool secure_communication_info_sndData = (bool)(sendData.ArgumentMap.ContainsKey("EncSndData"));
            bool secure_communication_info_rcvData = sendData.ArgumentMap.ContainsKey("DecRcvData");
            try
            {
                // The flag pairs map as follows: send and receive give 0x00, send only gives 0x20,
                // neither gives 0x10, and receive only matches no branch and keeps 0x30.
                int secureCommunicationInfo = 0x30;
                byte[] data = (byte[])sendData.ArgumentMap["Data"][0];
                byte[] received_data = null;
                // SAM encryption, decryption and verification are switched off in the HAL so the
                // raw data passes through unchanged. They are switched back on below, after the
                // exchange or in the catch block when it fails.
                CommObjects.Instance.m_hal[BraviNor.Hal.Config.SamConfigEncryptionMode] = 0;
                CommObjects.Instance.m_hal[BraviNor.Hal.Config.SamConfigDecryptionMode] = 0;
                CommObjects.Instance.m_hal[BraviNor.Hal.Config.SamConfigVerification] = 0;
                if (secure_communication_info_sndData && !secure_communication_info_rcvData)
                {
                    secureCommunicationInfo = 0x20;
                }
                else if (!secure_communication_info_sndData && secure_communication_info_rcvData == false)
                {
                    secureCommunicationInfo = 0x10;
                }
                else if (secure_communication_info_sndData)
                {
                    if (secure_communication_info_rcvData)
                    {
                        secureCommunicationInfo = 0x00;
                    }
                }
                byte SW2;
                result = CheckSuccess(CommObjects.Instance.m_mifare.ExchangeRaw(secureCommunicationInfo, data, 0x00, out received_data, out SW2));
                // A clone is stored so the result does not share the array returned by the
                // exchange. If received_data is null, this line throws and the exception is
                // reported.
                result.ArgumentMap.Add("outData", new List<object>() { received_data.Clone(), typeof(byte[]) });
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                // On the success path these three settings are set back to 1 after logging.
                CommObjects.Instance.m_hal[BraviNor.Hal.Config.SamConfigEncryptionMode] = 0x01;
                CommObjects.Instance.m_hal[BraviNor.Hal.Config.SamConfigDecryptionMode] = 0x01;
                CommObjects.Instance.m_hal[BraviNor.Hal.Config.SamConfigVerification] = 0x01;
            }
            catch (Exception e)
            {
                // A failed exchange switches them back on as well. With no reader HAL there was
                // nothing to switch off.
                if (CommObjects.Instance.m_hal != null)
                {
                    CommObjects.Instance.m_hal[BraviNor.Hal.Config.SamConfigEncryptionMode] = 0x01;
                    CommObjects.Instance.m_hal[BraviNor.Hal.Config.SamConfigDecryptionMode] = 0x01;
                    CommObjects.Instance.m_hal[BraviNor.Hal.Config.SamConfigVerification] = 0x01;
                }
                result.ErrorMessage = e.Message;
                log.pLogEntries[0].pString += " " + result.ErrorMessage;
                CommObjects.Instance.Log_Pegoda2_X_mode(eLogOption.End, 1, log.pLogEntries);
                return result;
            }
            return result;

        }

       


        /// <summary>
        /// Checks the success of SAM API consumption. Results in exceptions if API call fails.
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static SamData CheckSuccess(Status_t status)
        {
            // The result stays at -1 unless one of the branches below changes it.
            SamData result = new SamData()
            {
                Status = -1 //failure
            };
            // The exception is always built so its message can fill ErrorMessage, even for a
            // success status. It is thrown only in the final branch.
            SamException e = new SamException(status);

            result.ErrorMessage = e.Message;

            // Statuses map as follows: Success gives 0, any more-data, more-fragments,
            // pending-authentication or additional-frame status gives 1, IllegalStatus gives -1
            // without throwing, and every other status throws.
            if (status.Equals(Error_Gen.Success))
            {
                result.Status = 0; // success 
                // Below part is to measure the processing time of any command in the card.

                if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_X_Mode ||
                    CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode)
                {
                    UInt32 t;
                    byte[] byteArray = new byte[4];
                    int resMask = 0x10;
                    byte[] txBuffer = new byte[] { 0x00, 0x31, 0x20, 0x08, 0xA0, 0x0C, 0x04, 0x00, 0x01, 0x00, 0x00, 0xCC };
                    byte[] rxBuffer = null;
                    UInt16 resLen = 16;
                    // The fixed command frame is sent only for the two Pegoda2 modes to read the
                    // processing time of the last command. Any other reader gets no
                    // ProcessingTime.
                    CommObjects.Instance.m_PCSCWin.Exchange(resMask, txBuffer, resLen, out rxBuffer);
                    // The time is taken only from a reply of exactly 10 bytes. Any other length,
                    // or null, leaves ProcessingTime unset.
                    if (rxBuffer != null && rxBuffer.Length == 10)
                    {
                        byteArray[0] = rxBuffer[6];
                        byteArray[1] = rxBuffer[7];
                        byteArray[2] = rxBuffer[8];
                        byteArray[3] = rxBuffer[9];
                        // Bytes 6 to 9 are read in the machine's byte order, which is
                        // little-endian on x86. For example, 10 27 00 00 gives 10000, reported as
                        // "10000us".
                        t = BitConverter.ToUInt32(byteArray, 0);
                        result.ProcessingTime = t.ToString()+"us";
                    }
                }
            }
            else if (
                        status.Equals(Error_Gen.E_MFX_MORE_DATA) // 0x71
                        || status.Equals(Error_Gen.E_MFX_MORE_FRAGMENTS) // 0x72
                        || status.Equals((Error_CompCode)2, BraviNor.Hal.SamAV2.Error.AuthenticationPending)
                        || status.Equals((Error_CompCode)2, BraviNor.Hal.SamAV2.Error.AdditionalFrame)
                    )
            {
                result.Status = 1;
            }
            else if (status.Equals((Error_CompCode)2, BraviNor.Hal.SamAV2.Error.IllegalStatus))
            {
                int error;
                // The detailed error code is fetched, but the result is not changed. It is
                // returned with Status -1 and the message from the exception.
                CommObjects.Instance.m_halSam.GetConfig(BraviNor.Hal.Config.IdentifyErrCode, out error);
            }
            else
            {
                throw e;
            }

            return result;
        }

        /// <summary>
        /// Reset the reader used with the system.
        /// </summary>
        /// <returns></returns>
        public SamData ResetReader()
        {
            // Status keeps the default from SamData unless a branch changes it. Only an unknown
            // reader type sets -1 explicitly.
            SamData result = new SamData();

            try
            {
                if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_X_Mode)
                {
                    result = ResetPegoda2SAMXReader() ;
                }
                else if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode)
                {
                    result = ResetPegoda2NonXReader();
                }
                else if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_N_NonX)
                {
                    result = Reset_NonX_Reader("RD71x: NXP Pegoda N CL 0 0");
                }
                else if (CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701_NonX)
                {
                    result = Reset_NonX_Reader("RD70x: " + CommObjects.Instance.Pegoda1ReaderPort);
                }
                else if (CommObjects.Instance.cl_reader == CL_READER.RC_523_NonX)
                {
                    result = Reset_NonX_Reader("RC523: " + CommObjects.Instance.RC523ReaderPort);
                }
                else if (CommObjects.Instance.cl_reader == CL_READER.X_Mode_Reader)
                {
                    string SelectedReader = CommObjects.Instance.m_SelectedSamReader;
                    result.ArgumentMap.Add("SelectedReader", new List<object>() { SelectedReader, typeof(string) });
                    // For the X-mode reader and the no-reader case, this request object carries
                    // the reader name to SamX.ResetReader, whose result is returned.
                    result = CommObjects.Instance.SamX.ResetReader(result);
                }
                else if (CommObjects.Instance.cl_reader == CL_READER.No_reader)
                {
                    string SelectedReader = CommObjects.Instance.m_SelectedSamReader;
                    result.ArgumentMap.Add("SelectedReader", new List<object>() { SelectedReader, typeof(string) });
                    result = CommObjects.Instance.SamX.ResetReader(result);
                }
                else
                {
                    result.Status = -1;
                }
            }
            catch (NoAntennaException noa)
            {
                result.ErrorMessage = "SUCCESS";
                result.Status = 0;
                string ignore = noa.Message;
            }
            catch (Exception e)
            {
                result.ErrorMessage = e.Message;
                return result;
            }
            return result;
        }

        /// <summary>
        /// Reset pegoda2 reader connected through a mini USB cable to USB HID interface.
        /// </summary>
        /// <returns></returns>
        public SamData ResetPegoda2SAMXReader()
        {
            SamData close = new SamData();
            SamData open = new SamData();
            close.Status = -1;
            BraviNor.Status_t status_KA;
            // Authentication on the SAM is ended before the reader is closed. The returned status
            // is not checked, so the reset goes ahead even if this call fails.
            status_KA = CommObjects.Instance.m_halSam.Cmd_SAM_KillAuthentication((KillAuthentication_Option)(byte)0);
            bool timingfdt = false;
            bool timingot = false;
            // FDT and OT are mutually exclusive. Any other timing mode adds neither flag when the
            // reader is reopened.
            if (CommObjects.Instance.m_timing_mode == TIMING_MODE.FDT)
            {
                timingfdt = true;
                timingot = false;
            }
            else if (CommObjects.Instance.m_timing_mode == TIMING_MODE.OT)
            {
                timingfdt = false;
                timingot = true;
            }

            // The reader is closed and then opened again under the same name, and only the result
            // of the open is returned. A failed close does not stop the reopen.
            open.ArgumentMap.Add("SelectedReader", new List<object>() { "NXP Pegoda X 0 0", typeof(string) });
            close = CommObjects.Instance.SamX.CloseReader(open);

            open.ArgumentMap.Clear();
            open.ArgumentMap.Add("SelectedReader", new List<object>() { "NXP Pegoda X 0 0", typeof(string) });
            // The open request also carries the stored register-load byte, so the reopened reader
            // receives the same register setup.
            open.ArgumentMap.Add("LoadReg", new List<object>() { CommObjects.Instance.loadregbyte, typeof(byte) });
            if (timingfdt)
            {
                open.ArgumentMap.Add("FDT", new List<object>() { true, typeof(bool) });
            }
            else if (timingot)
            {
                open.ArgumentMap.Add("OT", new List<object>() { true, typeof(bool) });
            }
           

            close = CommObjects.Instance.SamX.OpenReader(open);

            return close;
        }

        /// <summary>
        /// Reset pegoda2 reader connected through HID Bus as non-X mode.
        /// </summary>
        /// <returns></returns>
        public SamData ResetPegoda2NonXReader()
        {
            SamData close = new SamData();
            RwdData close_rwd = new RwdData();
            SamData open = new SamData();
            KeyValuePair<SamData, RwdData> result = new KeyValuePair<SamData, RwdData>();

            bool timingfdt = false;
            bool timingot = false;
            if (CommObjects.Instance.m_timing_mode == TIMING_MODE.FDT)
            {
                timingfdt = true;
                timingot = false;
            }
            else if (CommObjects.Instance.m_timing_mode == TIMING_MODE.OT)
            {
                timingfdt = false;
                timingot = true;
            }

            close_rwd.ArgumentMap.Add("SelectedReader", new List<object>() { "RD71x: NXP Pegoda S CL 0 0", typeof(string) });
            close.ArgumentMap.Add("SelectedReader", new List<object>() { "NXP Pegoda S 0 0", typeof(string) });
            close.ArgumentMap.Add("Pegoda2NonX", new List<object>() { true, typeof(bool) });

            // Closing needs both the SAM half and the contactless reader half to report 0. If
            // either fails, the method returns -1 without trying to reopen.
            result = CommObjects.Instance.SamNoX.CloseReader(new KeyValuePair<SamData, RwdData>(close, close_rwd));

            if ((result.Key.Status == 0) && (result.Value.Status == 0))
            {
                open.Status = 0;
            }
            else
            {
                open.Status = -1;
                return open;
            }

            // The maps are cleared and rebuilt, so the close arguments do not carry over into the
            // open request. LoadReg goes only with the SAM half, and the timing flags only with
            // the reader half.
            close_rwd.ArgumentMap.Clear();
            close.ArgumentMap.Clear();

            close_rwd.ArgumentMap.Add("SelectedReader", new List<object>() { "RD71x: NXP Pegoda S CL 0 0", typeof(string) });
            close.ArgumentMap.Add("SelectedReader", new List<object>() { "NXP Pegoda S 0 0", typeof(string) });
            close.ArgumentMap.Add("LoadReg", new List<object>() { CommObjects.Instance.loadregbyte, typeof(byte) });
            close.ArgumentMap.Add("Pegoda2NonX", new List<object>() { true, typeof(bool) });

            if (timingfdt)
            {
                close_rwd.ArgumentMap.Add("FDT", new List<object>() { true, typeof(bool) });
            }
            if (timingot)
            {
                close_rwd.ArgumentMap.Add("OT", new List<object>() { true, typeof(bool) });
            }
            result = CommObjects.Instance.SamNoX.OpenReader(new KeyValuePair<SamData, RwdData>(close, close_rwd));
            if ((result.Key.Status == 0) && (result.Value.Status == 0))
            {
                open.Status = 0;
            }
            else
            {
                open.Status = -1;
            }

            return open;
        }

        /// <summary>
        /// Reset Reader as non-X mode.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public SamData Reset_NonX_Reader(string reader)
        {
            SamData open = new SamData();
            BraviNor.Status_t status_KA;
            RwdData open_rwd = new RwdData();
            SamData close = new SamData();
            KeyValuePair<SamData, RwdData> result = new KeyValuePair<SamData, RwdData>();
            // This follows the same order as the Pegoda2 X reset: authentication is ended and its
            // status ignored, both halves are closed, and they are reopened only if the close
            // succeeded.
            status_KA = CommObjects.Instance.m_halSam.Cmd_SAM_KillAuthentication((KillAuthentication_Option)(byte)0);
            bool timingfdt = false;
            bool timingot = false;
            if (CommObjects.Instance.m_timing_mode == TIMING_MODE.FDT)
            {
                timingfdt = true;
                timingot = false;
            }
            else if (CommObjects.Instance.m_timing_mode == TIMING_MODE.OT)
            {
                timingfdt = false;
                timingot = true;
            }
            open_rwd.ArgumentMap.Add("SelectedReader", new List<object>() { reader, typeof(string) });
            // The SAM half always uses the stored SamNonPegoda name, and only the contactless
            // reader name comes from the parameter.
            close.ArgumentMap.Add("SelectedReader", new List<object>() { CommObjects.Instance.SamNonPegoda, typeof(string) });

            result = CommObjects.Instance.SamNoX.CloseReader(new KeyValuePair<SamData, RwdData>(close, open_rwd));

            if ((result.Key.Status == 0) && (result.Value.Status == 0))
            {
                open.Status = 0;
            }
            else
            {
                open.Status = -1;
                return open;
            }
            open_rwd.ArgumentMap.Clear();
            close.ArgumentMap.Clear();

            open_rwd.ArgumentMap.Add("SelectedReader", new List<object>() { reader, typeof(string) });
            close.ArgumentMap.Add("SelectedReader", new List<object>() { CommObjects.Instance.SamNonPegoda, typeof(string) });
            close.ArgumentMap.Add("LoadReg", new List<object>() { CommObjects.Instance.loadregbyte, typeof(byte) });
            if (timingfdt)
            {
                open_rwd.ArgumentMap.Add("FDT", new List<object>() { true, typeof(bool) });
            }
            if (timingot)
            {
                open_rwd.ArgumentMap.Add("OT", new List<object>() { true, typeof(bool) });
            }

            result = CommObjects.Instance.SamNoX.OpenReader(new KeyValuePair<SamData, RwdData>(close, open_rwd));

            if ((result.Key.Status == 0) && (result.Value.Status == 0))
            {
                open.Status = 0;
            }
            else
            {
                open.Status = -1;
            }
            return open;
        }

    }

}
