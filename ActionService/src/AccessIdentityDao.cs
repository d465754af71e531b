/*
 * Implements IIdentityDao on top of the shared CommObjects singleton. It decides whether a reader
 * has been selected, and it turns a Status_t returned by a card command into an IdentityData
 * result. CheckSuccess sets Status and ErrorMessage, and, when timing logging is on,
 * ProcessingTime; for extra detail it queries the HAL, the generic PC/SC object or m_mfdf.
 * Failures it does not recognize are thrown as IdentityException instead of being returned. Two
 * lookup methods give a readable name to a specific error code read from m_mfdf. Two reset helpers
 * put the logging step flags and the current-transaction marker in CommObjects back to their
 * starting values.
 */
using System;
using BraviNor;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Resources;
using GALRENIA.Log;
using Bal = BraviNor.Bal;
using Hal = BraviNor.Hal;
using alMfdfLight = BraviNor.alMfdfLight;

namespace ActionService
{
    /// <summary>
    /// Holds no state of its own; every reader object, selection and logging flag it reads or
    /// writes lives on CommObjects.Instance, so results depend on what other code set there before
    /// the call.
    /// </summary>
    public class AccessIdentityDao : IIdentityDao
    {
        #region Private Constants

        private const string Identity_String_CommMode = "CommMode";

        #endregion
        #region Implements IIdentityDao

        /// <summary>
        /// Returns true when at least one of the two reader selections names a real reader, meaning
        /// non-empty and not the literal "Not Used". Example: m_SelectedReader = "Not Used" with
        /// m_SelectedPCSCReader = "" skips the first branch because the first string is non-empty,
        /// fails both halves of the second test, and reaches the final false.
        /// </summary>
        public bool CanExecuteCommands()
        {
            // Both selections empty or null means no reader was ever chosen.
            if (string.IsNullOrEmpty(CommObjects.Instance.m_SelectedReader) && string.IsNullOrEmpty(CommObjects.Instance.m_SelectedPCSCReader))
            {
                return false;
            }
            else if ((!string.IsNullOrEmpty(CommObjects.Instance.m_SelectedReader) && CommObjects.Instance.m_SelectedReader != "Not Used") || (!string.IsNullOrEmpty(CommObjects.Instance.m_SelectedPCSCReader) && CommObjects.Instance.m_SelectedPCSCReader != "Not Used"))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Maps a status to an IdentityData. Status starts at -1, and ErrorMessage is filled from
        /// IdentityException even when the call succeeded, so callers must read Status, not the
        /// presence of a message, to tell success from failure. Success gives 0 and an EEPROM sign
        /// error gives 113. A parameter range error keeps -1 but still reports a millisecond time.
        /// The two irrecoverable cases keep -1 and append detail to the message; any other status
        /// throws.
        /// </summary>
        private IdentityData CheckSuccess(Status_t status)
        {
            int procTime;
            IdentityData data = new IdentityData();
            data.Status = -1;
            IdentityException ex = new IdentityException(status);
            data.ErrorMessage = ex.Message;
            // Timing is gathered only on success and only when m_EnableTimingLog is set; otherwise
            // ProcessingTime stays unset.
            if (status.Equals(Error_Gen.NX_STATUS_SUCCESS)) //success
            {
                data.Status = 0;
                if (CommObjects.Instance.m_EnableTimingLog)
                {
                    Status_t stat = new Status_t();
                    // The X_Mode reader gets its time from an Exchange through m_PCSCWin, which
                    // must actually be a Bal.Generic or the cast throws InvalidCastException.
                    if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_X_Mode)
                    {
                        byte[] responseBuff = new byte[4];
                        int cmd_code = 16;
                        byte[] exchangeBuffer = new byte[12] { 0x00, 0x31, 0x20, 0x08, 0xA0, 0x0C, 0x04, 0x00, 0x01, 0x00, 0x00, 0xCC };
                        byte[] pExchangeResponseBuffer = null;
                        ushort nBufferSize = 16;
                        uint TimeInMicrosec;

                        //send Exchange comm
                        ((Bal.Generic)CommObjects.Instance.m_PCSCWin).Exchange(cmd_code, exchangeBuffer, (int)nBufferSize, out pExchangeResponseBuffer);

                        // Only a 10-byte reply is read, and its last four bytes, 6 to 9, form the
                        // time. BitConverter uses the machine byte order, so on a little-endian
                        // host bytes 10 27 00 00 give 10000 and ProcessingTime becomes "10000us".
                        // Any other length leaves ProcessingTime unset.
                        if (pExchangeResponseBuffer.Length == 10)
                        {
                            responseBuff[0] = pExchangeResponseBuffer[6];
                            responseBuff[1] = pExchangeResponseBuffer[7];
                            responseBuff[2] = pExchangeResponseBuffer[8];
                            responseBuff[3] = pExchangeResponseBuffer[9];

                            TimeInMicrosec = BitConverter.ToUInt32(responseBuff, 0);

                            data.ProcessingTime = TimeInMicrosec.ToString() + "us";
                        }
                    }
                    else if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode)
                    {
                        // The S_Mode branch sends the same exchange, then also appends the
                        // card-side time read from the HAL.
                        byte[] responseBuff = new byte[4];
                        int cmd_code = 16;
                        byte[] exchangeBuffer = new byte[12] { 0x00, 0x31, 0x20, 0x08, 0xA0, 0x0C, 0x04, 0x00, 0x01, 0x00, 0x00, 0xCC };
                        byte[] pExchangeResponseBuffer = null;
                        ushort nBufferSize = 16;
                        uint TimeInMicrosec;

                        //send Exchange comm
                        ((Bal.Generic)CommObjects.Instance.m_PCSCWin).Exchange(cmd_code, exchangeBuffer, (int)nBufferSize, out pExchangeResponseBuffer);

                        if (pExchangeResponseBuffer.Length == 10)
                        {
                            responseBuff[0] = pExchangeResponseBuffer[6];
                            responseBuff[1] = pExchangeResponseBuffer[7];
                            responseBuff[2] = pExchangeResponseBuffer[8];
                            responseBuff[3] = pExchangeResponseBuffer[9];

                            TimeInMicrosec = BitConverter.ToUInt32(responseBuff, 0);

                            // The text is built in two parts; this prefix ends with "PCD-PIC = "
                            // so the HAL value below can be appended directly, giving for example
                            // "SAM-Host = 10000us\nPCD-PIC = 250us".
                            data.ProcessingTime = "SAM-Host = " + TimeInMicrosec.ToString() + "us";
                            data.ProcessingTime += "\nPCD-PIC = ";
                        }

                        // PCD-PIC
                        stat = CommObjects.Instance.m_hal.GetConfig(Hal.Config.NX_TIMING_PCDPICCPU, out procTime);
                        // If the reply was not 10 bytes, ProcessingTime is still null here; C#
                        // concatenation treats null as empty, so the result is just the PCD-PIC
                        // number and its unit.
                        if (stat.Equals(Error_CompCode.NX_COMP_ERROR, Error_Param.NX_E_PARAMETER_RANGE))
                        {
                            //If GET_TIMING command is not supported, display message in ms
                            CommObjects.Instance.m_hal.GetConfig(Hal.Config.NX_TIMING_PCDPICCPU_1MS, out procTime);
                            data.ProcessingTime = data.ProcessingTime + procTime.ToString() + "ms";
                        }
                        else
                        {
                            data.ProcessingTime = data.ProcessingTime + procTime.ToString() + "us";
                        }
                    }
                    else
                    {
                        // Other readers report only the HAL PCD-PIC timing, in microseconds when
                        // that setting is supported.
                        stat = CommObjects.Instance.m_hal.GetConfig(Hal.Config.NX_TIMING_PCDPICCPU, out procTime);
                        if (stat.Equals(Error_CompCode.NX_COMP_ERROR, Error_Param.NX_E_PARAMETER_RANGE))
                        {
                            //If GET_TIMING command is not supported, display message in ms
                            CommObjects.Instance.m_hal.GetConfig(Hal.Config.NX_TIMING_PCDPICCPU_1MS, out procTime);
                            data.ProcessingTime = procTime.ToString() + "ms";
                        }
                        else
                        {
                            data.ProcessingTime = procTime.ToString() + "us";
                        }
                    }
                }
            }
            else if (status.Equals(Error_CompCode.NX_COMP_ERROR, Error_Param.NX_E_PARAMETER_RANGE))
            {
                // A parameter range status is returned rather than thrown: Status stays -1, but
                // the millisecond timing is still read and returned.
                CommObjects.Instance.m_hal.GetConfig(Hal.Config.NX_TIMING_PCDPICCPU_1MS, out procTime);
                data.ProcessingTime = procTime.ToString() + "ms";
            }
            else if (status.Equals(Error_Gen.NX_STATUS_EEPROM_SIGN_ERR)) //EEPROM Sign Error after loading
            {
                // This case is returned with 113 instead of -1 and without an exception, so
                // callers can handle it separately.
                data.Status = 113;
            }
            else if (status.Equals(Error_CompCode.NX_COMP_IRRECOVERABLE_ERROR, alMfdfLight.Error.PHAL_MFDFLIGHT_ERR_APP_SPECIFIC)) //irrecoverable error and application specific error
            {
                ushort specificErr = 0;
                // The detail code comes from m_mfdf's GetConfig with id 0xA1 and is named through
                // the ISO 7816 table; the name is added after ",\n", which puts it on a second
                // line of the message.
                CommObjects.Instance.m_mfdf.GetConfig(0xA1, ref specificErr);
                string specific7816ErrorCode = GetIdentity7816SpecificErrCode(specificErr);
                data.ErrorMessage = data.ErrorMessage + ",\n" + specific7816ErrorCode;
            }
            else if (status.Equals(Error_CompCode.NX_COMP_IRRECOVERABLE_ERROR, alMfdfLight.Error.PHAL_MFDFLIGHT_ERR_SPECIFIC)) //irrecoverable error and specific error
            {
                ushort specificErr = 0;
                CommObjects.Instance.m_mfdf.GetConfig(0xA1, ref specificErr);
                // Same read as above, but decoded with the general table, where every unlisted
                // value becomes the internal-error name.
                string specificGenErrorCode = GetIdentityGenSpecificErrCode(specificErr);
                data.ErrorMessage = data.ErrorMessage + ",\n" + specificGenErrorCode;
            }
            else
            {
                // For every other status the prepared data object is dropped and the exception
                // built at the top is thrown, so callers must catch IdentityException.
                CommObjects.Instance.m_hal.GetConfig(Hal.Config.NX_TIMING_PCDPICCPU, out procTime);
                data.ProcessingTime = "";
                throw ex;
            }
            return data;
        }

        /// <summary>
        /// Stricter overload that accepts only the one expected status and copies that value into
        /// Status; any status that does not equal checkagainst is thrown as IdentityException.
        /// </summary>
        private IdentityData CheckSuccess(Status_t status, int checkagainst)
        {
            IdentityData data = new IdentityData();
            data.Status = -1;
            IdentityException ex = new IdentityException(status);
            data.ErrorMessage = ex.Message;

            if (status.Equals(checkagainst))
            {
                data.Status = checkagainst;
            }
            else
            {
                throw ex;
            }
            return data;
        }

        /// <summary>
        /// Names a specific error code from the general table; any unlisted value, zero included,
        /// falls to the internal-error name, so unknown codes cannot be told apart in the message.
        /// </summary>
        private string GetIdentityGenSpecificErrCode(ushort Err_Val)
        {
            string str_7816_err;
            switch (Err_Val)
            {
                case 0xA1:
                    str_7816_err = "PHAL_MFID_ERR_APPL_INTEGRITY_ERROR";
                    break;
                case 0xC1:
                    str_7816_err = "PHAL_MFID_ERR_PICC_INTEGRITY_ERROR";
                    break;
                case 0xCD:
                    str_7816_err = "PHAL_MFID_ERR_PIC_DISABLED_ERROR";
                    break;
                case 0xEE:
                    str_7816_err = "PHAL_MFID_ERR_EEPROM_ERROR";
                    break;
                case 0xF1:
                    str_7816_err = "PHAL_MFID_ERR_FILE_INTEGRITY_ERROR";
                    break;
                case 0x1C:
                    str_7816_err = "PHAL_MFID_ERR_ILLEGAL_COMMAND_CODE";
                    break;
                default:
                    str_7816_err = "PHAL_MFID_ERR_INTERNAL_ERROR";
                    break;
            }
            return str_7816_err;
        }
        /// <summary>
        /// Names an ISO 7816 status word. An unlisted value is shown as the text from
        /// HexStringConverter.UShortToString with no mask, so unknown codes still keep their value
        /// in the message.
        /// </summary>
        private string GetIdentity7816SpecificErrCode(ushort Err_Val)
        {
            string str_7816_err;
            switch (Err_Val)
            {
                case 0x6282:
                    str_7816_err = "PHAL_MFID_ISO7816_ERR_EOF_REACHED";
                    break;
                case 0x6982:
                    str_7816_err = "PHAL_MFID_ISO7816_ERR_FILE_ACCESS";
                    break;
                case 0x6985:
                    str_7816_err = "PHAL_MFID_ISO7816_ERR_FILE_EMPTY";
                    break;
                case 0x6581:
                    str_7816_err = "PHAL_MFID_ISO7816_ERR_MEMORY_FAILURE";
                    break;
                case 0x6B00:
                    str_7816_err = "PHAL_MFID_ISO7816_ERR_INCORRECT_PARAMS";
                    break;
                case 0x6A82:
                    str_7816_err = "PHAL_MFID_ISO7816_ERR_FILE_NOT_FOUND";
                    break;
                case 0x6A86:
                    str_7816_err = "PHAL_MFID_ISO7816_ERR_WRONG_PARAMS";
                    break;
                case 0x6700:
                    str_7816_err = "PHAL_MFID_ISO7816_ERR_WRONG_LENGTH";
                    break;
                case 0x6A87:
                    str_7816_err = "PHAL_MFID_ISO7816_ERR_WRONG_LC";
                    break;
                case 0x6C00:
                    str_7816_err = "PHAL_MFID_ISO7816_ERR_WRONG_LE";
                    break;
                case 0x6F00:
                    str_7816_err = "PHAL_MFID_ISO7816_ERR_NO_PRECISE_DIAGNOSTICS";
                    break;
                case 0x6E00:
                    str_7816_err = "PHAL_MFID_ISO7816_ERR_WRONG_CLA";
                    break;
                case 0x6D00:
                    str_7816_err = "PHAL_MFID_ISO7816_ERR_UNSUPPORTED_INS";
                    break;
                default:
                    str_7816_err = HexStringConverter.UShortToString(Err_Val, MaskType.NoMask);
                    break;
            }
            return str_7816_err;
        }

        #endregion

        /// <summary>
        /// Puts the logging step flags on CommObjects back to their starting point: in each group
        /// the step1 flag is set true and the later step flags written here are set false.
        /// </summary>
        private void Reset_Identity_Log_vars()
        {
            CommObjects.Instance.log_Identity_AUTH_CryptoSym_Decrypt_step1 = true;
            CommObjects.Instance.log_Identity_AUTH_CryptoSym_Decrypt_step2 = false;
            CommObjects.Instance.log_Identity_AUTH_CryptoSym_Decrypt_step3 = false;
            CommObjects.Instance.log_Identity_AUTH_CryptoSym_Decrypt_step4 = false;

            CommObjects.Instance.log_Identity_AUTH_SessionKey_step1 = true;
            CommObjects.Instance.log_Identity_AUTH_SessionKey_step2 = false;

            CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step1 = true;
            CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step3 = false;
            CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step3 = false;
            CommObjects.Instance.log_Identity_After_Auth_LoadKeyDirect_step3 = false;
        }

        /// <summary>
        /// Sets the shared Identity_current_transaction back to UNKNOWN; because it lives on the
        /// singleton, every user of CommObjects sees the change.
        /// </summary>
        private void Reset_Identity_Current_Transaction()
        {
            CommObjects.Instance.Identity_current_transaction = Identity_CURRENT_TRANSACTION.UNKNOWN;
        }
    }
}
