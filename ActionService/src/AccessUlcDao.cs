using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using BraviNor;
using BraviNor.Bal;
using BraviNor.Hal;
using BraviNor.KeyStore;
using BraviNor.palMifare;
using GALRENIA.Resources;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Reflection;
using KeyType = BraviNor.KeyStore.KeyType;

namespace ActionService
{
    public class AccessUlcDao : IUlcDao
    {
        /// <summary>
        /// This holds the success status text for the BAL component and is not read in this class.
        /// </summary>
        private readonly string SUCCESS = new Status_t(Error_CompCode.BAL, Error_Gen.SUCCESS).ToString();

        /// <summary>
        /// To check whether reader is connected and reader library instance is created.
        /// </summary>
        /// <returns>Returns true, if reader library instance is created.
        ///          Returns false, if reader library instance is not created.</returns>
        public bool CanExecuteCommands()
        {
            // Reports false when neither a native nor a PC/SC reader is chosen, whether the names
            // are empty, both are "Not Used", or one is empty and the other "Not Used".
            if (String.IsNullOrEmpty(CommObjects.Instance.m_SelectedReader) &&
                String.IsNullOrEmpty(CommObjects.Instance.m_SelectedPCSCReader))
                return false;

            else if ((String.IsNullOrEmpty(CommObjects.Instance.m_SelectedReader) || CommObjects.Instance.m_SelectedReader == "Not Used") &&
                (String.IsNullOrEmpty(CommObjects.Instance.m_SelectedPCSCReader) || CommObjects.Instance.m_SelectedPCSCReader == "Not Used"))
                return false;

            else
                return true;
        }

        /// <summary>
        /// To execute authentication and to get status of authentication.
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap. 
        ///                        ArgumentMap must contain the below.
        ///                        UseSWKeyStore Boolean value. true, if using Sw KeyStore.
        ///                        KeyNo Byte Value.
        ///                        KeyVersion Byte Value
        ///                        SWKey byte[] value, only if UseSWkeyStore is true.
        ///                        Option Byte Value, only if UseSWkeyStore is false.
        ///                        DivInput byte[] Value, only if UseSWkeyStore is false.</param>
        /// <returns>returns UlcData object with Status and ErrorMessage and ProcessingTime.</returns>
        public UlcData Authenticate(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            // Resetting locally used residual log variables
            Reset_ULC_Log_vars();
            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.AUTH;

            try
            {
                // ArgumentMap values are lists whose item 0 is the value and item 1 its type. A
                // missing key or a wrong type lands in the general Exception catch.
                bool hostKey = (bool)sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_USE_SW_KEYSTORE][0];
                byte authKeyNo = (byte)sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_KEYNO][0];
                byte authKeyVersion = (byte)sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_KEY_VERSION][0];
                // With a host key, entry authKeyNo is formatted as 2K3DES before the key is
                // stored, and only then used. Skipping the format or set would authenticate with
                // whatever that entry held before. Each step overwrites store, and a non-success
                // status throws, so a later step never runs after a failed one.
                if (hostKey)
                {
                    byte[] authKey = (byte[])sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_SW_KEY][0];
                    store = ULCCheckSuccess(CommObjects.Instance.m_keystore.FormatKeyEntry(authKeyNo, KeyType.DES2K3));
                    // A clone is passed so that the key store never shares the caller's array.
                    store = ULCCheckSuccess(CommObjects.Instance.m_keystore.SetKeyAtPos(authKeyNo, 0, KeyType.DES2K3, (byte[])authKey.Clone(), authKeyVersion));
                    store = ULCCheckSuccess(CommObjects.Instance.m_mful.UlcAuthenticate(authKeyNo, authKeyVersion));

                }
                else
                {
                    // The hardware key store path takes its diversification option and input from
                    // the map. Here the key itself never passes through this class.
                    byte authOption = (byte)sendData.ArgumentMap["Option"][0];
                    byte[] authDivInput = (byte[])sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_DIV_INPUT][0];

                    store = ULCCheckSuccess(CommObjects.Instance.m_mful.UlcAuthenticate(authOption, authKeyNo, authKeyVersion, authDivInput));
                }
            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                //Resetting all the ULC Specific residual log variables
                Reset_ULC_Current_Transaction();

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                //Resetting all the ULC Specific residual log variables
                Reset_ULC_Current_Transaction();

                return store;
            }
            return store;
        }

        /// <summary>
        /// To execute a read command and receive information of the command response. Ultralight C cards
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap.</param>
        /// <returns>Returns the ordered List of string for response returned from the reader for the specified ultralight C Read command. 
        ///          na for unavailable result,
        ///          Returns ErrMsg if there is an error, if an agument exception etc.</returns>
        public UlcData UltralightCRead(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.READ;

            try
            {
                byte pageNo = (byte)sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_PAGE_NO][0];
                byte[] resultBuffer = null;

                store = ULCCheckSuccess(CommObjects.Instance.m_mful.Read(pageNo, out resultBuffer));
                // The buffer is cloned so that the returned data does not alias the library's
                // buffer. If the library gives back null, Clone throws and the general catch
                // reports a failure.
                store.ArgumentMap.Add(GALRENIA.Resources.Constants.DT_DATA, new List<object>() { resultBuffer.Clone(), typeof(byte[]) });
            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To execute a write page command and receive information of the command response for Ultralight C cards.
        /// This function uses the UltralightCWrite command which ensures that the ACK sent from reader to Ultralight card is valid one and then the 
        /// IDLE command is sent back to terminate the communication else the card may not be released properly sometimes.
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap.</param>
        /// <returns>Returns the ordered List of string pairs for response returned from the reader for the specified command. 
        ///          na for unavailable result,
        ///          Returns ErrMsg if there is an error, if an agument exception etc.</returns>
        public UlcData UltralightCWrite(UlcData sendData)
        {

            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;
            // With the short timeout, a failed write that sends no ACK fails fast instead of
            // stalling for seconds.
            ushort SysClkTimeout = 10; // Timeout set to 10 msecs because if the write command fails, then write command will not send back an ACK to the reader and the reader waits for few sec to receive ACK, so we are setting explicitly to 10ms
            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.WRITE;

            try
            {
                byte pageNo = (byte)sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_PAGE_NO][0];
                byte[] writeData = (byte[])sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_DATA][0];

                // Only these reader types get the short 10 ms timeout before a write. The setting
                // is made on the shared HAL and is not restored here, so later commands on those
                // readers keep 10 ms until something else changes it.
                if (CommObjects.Instance.cl_reader == CL_READER.PROTOCOL_FELICA || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_N_NonX || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_X_Mode)
                {
                    CommObjects.Instance.m_hal.SetConfig(BraviNor.Hal.Config.TIMEOUT_VALUE_MS, SysClkTimeout);
                }

                store = ULCCheckSuccess(CommObjects.Instance.m_mful.Write(pageNo, writeData));

            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To execute a write page command and receive information of the command response for Ultralight C cards.
        /// This function uses the UltralightCWriteComp command which just writes the page with the data provided without waiting for an ACK.
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap.</param>
        /// <returns>Returns the ordered List of string pairs for response returned from the reader for the specified command. 
        ///          na for unavailable result,
        ///          Returns ErrMsg if there is an error, if an agument exception etc.</returns>
        public UlcData UltralightCWriteComp(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.WRITE;

            try
            {
                byte pageNo = (byte)sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_PAGE_NO][0];
                byte[] writeData = (byte[])sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_DATA][0];

                store = ULCCheckSuccess(CommObjects.Instance.m_mful.CompatiblityWrite(pageNo, writeData));

            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To execute a read command and receive information of the command response. For Ev1 cards
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap.</param>
        /// <returns>Returns the ordered List of string for response returned from the reader for the specified ultralight C Read command. 
        ///          na for unavailable result,
        ///          Returns ErrMsg if there is an error, if an agument exception etc.</returns>
        public UlcData UltralightRead(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.READ;

            try
            {
                byte pageNo = (byte)sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_PAGE_NO][0];
                byte[] resultBuffer = null;

                store = EV1CheckSuccess(CommObjects.Instance.m_mful.Read(pageNo, out resultBuffer));
                store.ArgumentMap.Add(GALRENIA.Resources.Constants.DT_DATA, new List<object>() { resultBuffer.Clone(), typeof(byte[]) });
            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To execute a write page command and receive information of the command response for Ev1 cards.
        /// This function uses the UltralightCWrite command which ensures that the ACK sent from reader to Ultralight card is valid one and then the 
        /// IDLE command is sent back to terminate the communication else the card may not be released properly sometimes.
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap.</param>
        /// <returns>Returns the ordered List of string pairs for response returned from the reader for the specified command. 
        ///          na for unavailable result,
        ///          Returns ErrMsg if there is an error, if an agument exception etc.</returns>
        public UlcData UltralightWrite(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;
            ushort SysClkTimeout = 10; // Timeout set to 10 msecs because if the write command fails, then write command will not send back an ACK to the reader and the reader waits for few sec to receive ACK, so we are setting explicitly to 10ms

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.WRITE;

            try
            {
                byte pageNo = (byte)sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_PAGE_NO][0];
                byte[] writeData = (byte[])sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_DATA][0];

                if (CommObjects.Instance.cl_reader == CL_READER.PROTOCOL_FELICA || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_N_NonX || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_X_Mode)
                {
                    CommObjects.Instance.m_hal.SetConfig(BraviNor.Hal.Config.TIMEOUT_VALUE_MS, SysClkTimeout);
                }

                store = EV1CheckSuccess(CommObjects.Instance.m_mful.Write(pageNo, writeData));

            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To execute a write page command and receive information of the command response for Ev1 cards.
        /// This function uses the UltralightCWriteComp command which just writes the page with the data provided without waiting for an ACK.
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap.</param>
        /// <returns>Returns the ordered List of string pairs for response returned from the reader for the specified command. 
        ///          na for unavailable result,
        ///          Returns ErrMsg if there is an error, if an agument exception etc.</returns>
        public UlcData UltralightWriteComp(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.WRITE;

            try
            {
                byte pageNo = (byte)sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_PAGE_NO][0];
                byte[] writeData = (byte[])sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_DATA][0];

                store = EV1CheckSuccess(CommObjects.Instance.m_mful.CompatiblityWrite(pageNo, writeData));

            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To execute a password authentication for EV1 cards.
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap. 
        /// ArgumentMap must contain the below.
        /// Passwd byte[] value
        /// UseHWKeystore Boolean value</param>
        /// <returns>Returns the status whether command succeeded or failed in ordered list format.</returns>
        public UlcData UltralightPasswdAuth(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte[] pack = null;
                bool hwKeystore = (bool)sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_USE_HW_KEYSTORE][0];
                if (hwKeystore)
                {
                    // Empty arrays are passed for the hardware key store path. The key comes from
                    // the store entry, and pack is an out value set by PwdAuth.
                    pack = new byte[] { };
                    byte[] key = new byte[] { };

                    store = EV1CheckSuccess(CommObjects.Instance.m_mful.PwdAuth((byte)sendData.ArgumentMap["Option"][0],
                                             (byte)sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_KEYNO][0],
                                             (byte)sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_KEY_VERSION][0],
                                             (byte[])sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_DIV_INPUT][0],
                                             key, out pack));
                }
                else
                {
                    byte[] passwd = (byte[])sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_PASSWD][0];
                    store = EV1CheckSuccess(CommObjects.Instance.m_mful.PwdAuth(passwd, out pack));
                }

                // DT_PACK is always added, even as null, so callers can index it after a
                // successful authentication.
                if (pack != null)
                    store.ArgumentMap.Add(GALRENIA.Resources.Constants.DT_PACK, new List<object>() { pack.Clone(), typeof(byte[]) });
                else
                    store.ArgumentMap.Add(GALRENIA.Resources.Constants.DT_PACK, new List<object>() { null, typeof(byte[]) });
            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To execute a increment counter for for EV1 cards.
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap. 
        /// ArgumentMap must contain the below.
        /// Counter byte value
        /// Data byte[] value</param>
        /// <returns>Returns the status whether command succeeded or failed in ordered list format.</returns>
        public UlcData UltralightIncrementCntr(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.UNKNOWN;

            try
            {
                byte counter = (byte)sendData.ArgumentMap["Counter"][0];
                byte[] value = (byte[])sendData.ArgumentMap["Data"][0];
                store = EV1CheckSuccess(CommObjects.Instance.m_mful.IncrCnt(counter, value));
            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To read value of counter for for EV1 cards.
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap. 
        /// ArgumentMap must contain the below.
        /// Counter byte value</param>
        /// <returns>Returns the status whether command succeeded or failed along with counter value in ordered pair format.</returns>
        public UlcData UltralightReadCntr(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte counter = (byte)sendData.ArgumentMap["Counter"][0];
                byte[] value = null;
                store = EV1CheckSuccess(CommObjects.Instance.m_mful.ReadCnt(counter, out value));
                store.ArgumentMap.Add("Data", new List<object>() { value.Clone(), typeof(byte[]) });
            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To read value of counter2 for for NTAG cards.
        /// </summary>
        /// <param name="sendData">sendData is not used</param>
        /// <returns>Returns the status whether command succeeded or failed along with counter value in ordered pair format.</returns>
        public UlcData NTAGReadCntr(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                // Counter 2 is fixed here, and sendData is ignored.
                byte counter = (byte)0x02;
                byte[] value = null;
                store = EV1CheckSuccess(CommObjects.Instance.m_mful.ReadCnt(counter, out value));
                store.ArgumentMap.Add("Data", new List<object>() { value.Clone(), typeof(byte[]) });
            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To check whether tearing event has occured or not for EV1 cards.
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap. 
        /// ArgumentMap must contain the below.
        /// Counter byte value</param>
        /// <returns>Returns the status whether command succeeded or failed along with result flag in ordered pair format.</returns>
        public UlcData UltralightCheckTearingEvent(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte counter = (byte)sendData.ArgumentMap["Counter"][0];
                byte[] resultFlag = null;
                store = EV1CheckSuccess(CommObjects.Instance.m_mful.ChkTearingEvent(counter, out resultFlag));
                store.ArgumentMap.Add("Data", new List<object>() { resultFlag.Clone(), typeof(byte[]) });
            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To get version information for EV1 cards.
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap. 
        /// ArgumentMap is not used for this command</param>
        /// <returns>Returns the status whether command succeeded or failed along with version information in ordered pair format.</returns>
        public UlcData UltralightGetVersion(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte[] version = null;
                store = EV1CheckSuccess(CommObjects.Instance.m_mful.GetVersion(out version));
                store.ArgumentMap.Add(GALRENIA.Resources.Constants.DT_DATA, new List<object> { version.Clone(), typeof(byte[]) });
            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To fast read a range of pages for EV1 cards.
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap.
        /// ArgumentMap contains:
        ///     StartAddr byte value
        ///     EndAddr byte value</param>
        /// <returns>Returns the status whether command succeeded or failed along with data in ordered pair format.</returns>
        public UlcData UltralightFastRead(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte startAddr = (byte)sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_STARTADDR][0];
                byte endAddr = (byte)sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_ENDADDR][0];
                byte[] buffData = null;
                store = EV1CheckSuccess(CommObjects.Instance.m_mful.FastRead(startAddr, endAddr, out buffData));
                store.ArgumentMap.Add(GALRENIA.Resources.Constants.DT_DATA, new List<object> { buffData.Clone(), typeof(byte[]) });
            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To read Signature for Ev1 cards.
        /// </summary>
        /// <param name="sendData">sendData is not used</param>
        /// <returns>Returns the status whether command succeeded or failed along with signature in ordered pair format.</returns>
        public UlcData UltralightReadSignature(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                // The signature is always read from address 0.
                byte addr = 0;
                byte[] buffData = null;
                store = EV1CheckSuccess(CommObjects.Instance.m_mful.ReadSign(addr, out buffData));

                // A null signature buffer is stored as a null entry rather than cloned, so a read
                // with no data does not throw.
                if (buffData != null)
                    store.ArgumentMap.Add(GALRENIA.Resources.Constants.DT_DATA, new List<object> { buffData.Clone(), typeof(byte[]) });
                else
                    store.ArgumentMap.Add(GALRENIA.Resources.Constants.DT_DATA, new List<object> { null, typeof(byte[]) });

            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To verify signature for Ev1 cards.
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap.
        /// ArgumentMap must contain UID, Signature and PublicKey as byte[] values.</param>
        /// <returns>Returns the status whether command succeeded or failed in ordered pair format.</returns>
        public UlcData UltralightVerifySignature(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.UNKNOWN;

            // These lookups sit outside any try block, so a missing or mistyped argument throws
            // out of this method instead of coming back as a FAIL result.
            byte[] uid = (byte[])sendData.ArgumentMap["UID"][0];
            byte[] signature = (byte[])sendData.ArgumentMap["Signature"][0];
            byte[] PublicKey = (byte[])sendData.ArgumentMap["PublicKey"][0];

            string uidHexStr = HexStringConverter.ByteArrayToString2(uid, MaskType.Base16);
            string signatureHexStr = HexStringConverter.ByteArrayToString2(signature, MaskType.Base16);
            string pubKeyHexStr = HexStringConverter.ByteArrayToString2(PublicKey, MaskType.Base16);
            // The curve name is passed verbatim to the external verifier as its last argument.
            string curveName = "secp128r1";

            string output;
            // CodeBase is a URI, so its "file:\" prefix is stripped to
            // get a file-system directory. Both the DLL and the verifier executable are looked up
            // next to this assembly.
            var codeBaseDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
            var appDirectory = codeBaseDirectory.Remove(0, GALRENIA.Resources.Constants.CODE_BASE_PREFIX_LENGTH);
            string libraryPath = appDirectory + "\\libeay32.dll";

            if (File.Exists(libraryPath))
            {
                string verifierPath = appDirectory + "\\verify_ecdsa_cli.exe";

                // If the DLL exists but the executable does not, the method returns the initial
                // FAIL result with no error message.
                if (File.Exists(verifierPath))
                {
                    var info = new ProcessStartInfo();
                    info.FileName = verifierPath;
                    info.UseShellExecute = false;
                    info.RedirectStandardOutput = true;
                    info.CreateNoWindow = true;
                    info.UseShellExecute = false;
                    // The arguments are, in order: the UID in hex, the UID length in bytes (hex
                    // length / 2, so 7 bytes give "14"/2 = 7), the signature in hex, the public
                    // key in hex, and the curve. The result is judged only by whether standard
                    // output contains "success".
                    info.Arguments = uidHexStr + " " + (uidHexStr.Length / 2) + " " + signatureHexStr + " " + pubKeyHexStr + " " + curveName;

                    using (var proc = Process.Start(info))
                    {
                        // The process is waited on before its output is read. Output larger than
                        // the pipe buffer could block the child before it exits.
                        proc.WaitForExit();

                        using (StreamReader recvReader = proc.StandardOutput)
                        {
                            output = recvReader.ReadToEnd();

                            if (output.Contains("success"))
                            {
                                //final output
                                store.Status = GALRENIA.Resources.Constants.SUCCESS;
                                store.ErrorMessage = "PASS";
                            }
                            else
                            {
                                store.Status = GALRENIA.Resources.Constants.FAIL;
                                store.ErrorMessage = "Verify Signature Failed";
                                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;
                            }
                        }
                    }
                }
            }
            else
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = "libeay32.dll not found";
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;
            }

            return store;
        }

        /// <summary>
        /// To execute a read command and receive information of the command response. For ULCNANO card
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap.</param>
        /// <returns>Returns the ordered List of string for response returned from the reader for the specified ultralight C Read command. 
        ///          na for unavailable result,
        ///          Returns ErrMsg if there is an error, if an agument exception etc.</returns>
        public UlcData UltralightNANORead(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.READ;

            try
            {
                byte pageNo = (byte)sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_PAGE_NO][0];
                byte[] resultBuffer = null;

                store = EV1CheckSuccess(CommObjects.Instance.m_mful_nano.Read(pageNo, out resultBuffer));
                store.ArgumentMap.Add(GALRENIA.Resources.Constants.DT_DATA, new List<object>() { resultBuffer.Clone(), typeof(byte[]) });
            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To execute a write page command and receive information of the command response for ULCNANO cards.
        /// This function uses the UltralightCWrite command which ensures that the ACK sent from reader to Ultralight card is valid one and then the 
        /// IDLE command is sent back to terminate the communication else the card may not be released properly sometimes.
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap.</param>
        /// <returns>Returns the ordered List of string pairs for response returned from the reader for the specified command. 
        ///          na for unavailable result,
        ///          Returns ErrMsg if there is an error, if an agument exception etc.</returns>
        public UlcData UltralightNANOWrite(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;
            ushort SysClkTimeout = 10; // Timeout set to 10 msecs because if the write command fails, then write command will not send back an ACK to the reader and the reader waits for few sec to receive ACK, so we are setting explicitly to 10ms

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.WRITE;

            try
            {
                byte pageNo = (byte)sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_PAGE_NO][0];
                byte[] writeData = (byte[])sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_DATA][0];

                if (CommObjects.Instance.cl_reader == CL_READER.PROTOCOL_FELICA || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_N_NonX || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode || CommObjects.Instance.cl_reader == CL_READER.Pegoda2_X_Mode)
                {
                    CommObjects.Instance.m_hal.SetConfig(BraviNor.Hal.Config.TIMEOUT_VALUE_MS, SysClkTimeout);
                }

                store = EV1CheckSuccess(CommObjects.Instance.m_mful_nano.Write(pageNo, writeData));

            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To execute a write page command and receive information of the command response for ULCNANO cards.
        /// This function uses the UltralightCWriteComp command which just writes the page with the data provided without waiting for an ACK.
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap.</param>
        /// <returns>Returns the ordered List of string pairs for response returned from the reader for the specified command. 
        ///          na for unavailable result,
        ///          Returns ErrMsg if there is an error, if an agument exception etc.</returns>
        public UlcData UltralightNANOWriteComp(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.WRITE;

            try
            {
                byte pageNo = (byte)sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_PAGE_NO][0];
                byte[] writeData = (byte[])sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_DATA][0];

                store = EV1CheckSuccess(CommObjects.Instance.m_mful_nano.CompatiblityWrite(pageNo, writeData));

            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To get version information for ULCNANO cards.
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap. 
        /// ArgumentMap is not used for this command</param>
        /// <returns>Returns the status whether command succeeded or failed along with version information in ordered pair format.</returns>
        public UlcData UltralightNANOGetVersion(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte[] version = null;
                store = EV1CheckSuccess(CommObjects.Instance.m_mful_nano.GetVersion(out version));
                store.ArgumentMap.Add(GALRENIA.Resources.Constants.DT_DATA, new List<object> { version.Clone(), typeof(byte[]) });
            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To read Signature for ULCNANO cards.
        /// </summary>
        /// <param name="sendData">sendData is not used</param>
        /// <returns>Returns the status whether command succeeded or failed along with signature in ordered pair format.</returns>
        public UlcData UltralightNANOReadSignature(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte addr = 0;
                byte[] buffData = null;
                store = EV1CheckSuccess(CommObjects.Instance.m_mful_nano.ReadSign(addr, out buffData));

                if (buffData != null)
                    store.ArgumentMap.Add(GALRENIA.Resources.Constants.DT_DATA, new List<object> { buffData.Clone(), typeof(byte[]) });
                else
                    store.ArgumentMap.Add(GALRENIA.Resources.Constants.DT_DATA, new List<object> { null, typeof(byte[]) });

            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To write the 32 byte Ecc Signature data on the Virtual Card. 
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap.</param>
        /// <returns>Returns an UlcData object with Status, ErrorMessage and ProcessingTime.</returns>
        public UlcData UltralightNANOWriteSignature(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                // The signature offset is the relative address given by the caller, and the data
                // is written as supplied. No length check is done here.
                byte startAddr = (byte)sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_RELATIVE_ADDRESS][0];
                byte[] buffData = (byte[])sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_SIGNATURE_DATA][0];

                store = EV1CheckSuccess(CommObjects.Instance.m_mful_nano.WriteSign(startAddr, buffData));

            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To lock the Ecc signature on the Virtual Card.
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap.</param>
        /// <returns>Returns an UlcData object with Status, ErrorMessage and ProcessingTime.</returns>
        public UlcData UltralightNANOLockSignature(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte lockType = (byte)sendData.ArgumentMap[GALRENIA.Resources.Constants.DT_LOCK_STATUS][0];

                store = EV1CheckSuccess(CommObjects.Instance.m_mful_nano.LockSign(lockType));

            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        /// <summary>
        /// To select the virtual card on the UltraLightNANO card.
        /// </summary>
        /// <param name="sendData">sendData contains request parameters in ArgumentMap.</param>
        /// <returns>Returns an UlcData object with Status, ErrorMessage and ProcessingTime.</returns>
        public UlcData UltralightNANOVirtualCardSelect(UlcData sendData)
        {
            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.UNKNOWN;
            try
            {
                byte[] iid = (byte[])sendData.ArgumentMap["IID"][0];
                byte vctid = 0x00;

                store = EV1CheckSuccess(CommObjects.Instance.m_mful_nano.VirtualCardSelect(iid, out vctid));
                // VCTID is returned as a single byte typed as byte. It stays 0x00 if the library
                // does not set it.
                store.ArgumentMap.Add("VCTID", new List<object> { vctid, typeof(byte) });
            }
            catch (UlcException txpEx)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = txpEx.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            catch (Exception ex)
            {
                store.Status = GALRENIA.Resources.Constants.FAIL;
                store.ErrorMessage = ex.Message;
                store.ProcessingTime = GALRENIA.Resources.Constants.EMPTY_STRING;

                return store;
            }
            return store;
        }

        #region CheckSuccess Private functions for Ultratlight variants
        /// <summary>
        /// To check success of a ulc command and get execution time of particular ActionService function.
        /// </summary>
        /// <param name="status">Status value</param>
        /// <returns>Returns the status whether command succeeded or failed along with execution time of particular ActionService function.</returns>
        private UlcData ULCCheckSuccess(Status_t status)
        {
            // Outside timing mode, ProcessingTime stays unset on success.
            int executionTime;

            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            // The exception is built before the status is tested so that its message can fill
            // ErrorMessage on every path. It is thrown only in the final branch.
            UlcException ex = new UlcException(status);
            store.ErrorMessage = ex.Message;

            // Only a plain success carries timing. An unsupported-parameter status still returns
            // with Status left at FAIL and the timeout in ms. Every other status throws, so
            // callers see it through their UlcException catch, not through the returned object.
            if (status.Equals(Error_Gen.SUCCESS))
            {
                store.Status = GALRENIA.Resources.Constants.SUCCESS;

                if (CommObjects.Instance.m_EnableTimingLog)
                {
                    Status_t RetStatus = new Status_t();
                    if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_X_Mode)
                    {
                        byte[] res = new byte[4];
                        UInt32 microsec;
                        int RdRegTimeout = 16;
                        byte[] RdRegCmd = new byte[] { 0x00, 0x31, 0x20, 0x08, 0xA0, 0x0C, 0x04, 0x00, 0x01, 0x00, 0x00, 0xCC };
                        byte[] Resp;
                        ushort ExpRespLen = 16;

                        CommObjects.Instance.m_Bal.Exchange((int)RdRegTimeout, RdRegCmd, ExpRespLen, out Resp);

                        if (Resp.Length == 10)
                        {
                            res[0] = (byte)Resp[6];
                            res[1] = (byte)Resp[7];
                            res[2] = (byte)Resp[8];
                            res[3] = Resp[9];

                            // BitConverter follows machine byte order, which on .NET Framework on
                            // x86/x64 is little-endian. For example, Resp[6..9] = 10 27 00 00
                            // gives 0x00002710 = 10000 us.
                            microsec = (System.BitConverter.ToUInt32(res, 0));
                            store.ProcessingTime = microsec.ToString() + "us";
                        }
                    }
                    else if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode)
                    {
                        byte[] res = new byte[4];
                        UInt32 microsec;
                        int RdRegTimeout = 16;
                        byte[] RdRegCmd = new byte[] { 0x00, 0x31, 0x20, 0x08, 0xA0, 0x0C, 0x04, 0x00, 0x01, 0x00, 0x00, 0xCC };
                        byte[] Resp;
                        ushort ExpRespLen = 16;

                        ((BraviNor.Bal.Generic)CommObjects.Instance.m_PCSCWin).Exchange((int)RdRegTimeout, RdRegCmd, ExpRespLen, out Resp);

                        if (Resp.Length == 10)
                        {
                            res[0] = (byte)Resp[6];
                            res[1] = (byte)Resp[7];
                            res[2] = (byte)Resp[8];
                            res[3] = Resp[9];

                            microsec = (System.BitConverter.ToUInt32(res, 0));
                            // In S mode the text is built in two parts: the SAM-host figure from
                            // the raw exchange, then the PCD-PIC figure added from the HAL below.
                            // If the exchange reply is not 10 bytes, ProcessingTime starts from
                            // the PCD-PIC figure alone.
                            store.ProcessingTime = "SAM-Host = " + microsec.ToString() + "us";
                            store.ProcessingTime += "\nPCD-PIC = ";
                        }

                        // PollingTime is tried first and read as microseconds. A HAL that reports
                        // UNSUPPORTED_PARAMETER for it falls back to TimeOut, read as
                        // milliseconds, so the unit suffix follows which query answered.
                        RetStatus = CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.PollingTime, out executionTime);
                        if (RetStatus.Equals(Error_CompCode.HAL, Error_Param.UNSUPPORTED_PARAMETER))
                        {
                            CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.TimeOut, out executionTime);
                            store.ProcessingTime += executionTime.ToString() + "ms";
                        }
                        else
                        {
                            store.ProcessingTime += executionTime.ToString() + "us";
                        }

                    }
                    else
                    {
                    RetStatus = CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.PollingTime, out executionTime);
                    if (RetStatus.Equals(Error_CompCode.HAL, Error_Param.UNSUPPORTED_PARAMETER))
                    {
                        CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.TimeOut, out executionTime);
                        store.ProcessingTime = executionTime.ToString() + "ms";
                    }
                    else
                    {
                        store.ProcessingTime = executionTime.ToString() + "us";
                    }
                    }
                }
            }
            else if (status.Equals(Error_CompCode.HAL, Error_Param.UNSUPPORTED_PARAMETER))
            {
                CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.TimeOut, out executionTime);
                store.ProcessingTime = executionTime.ToString() + "ms";
            }
            else
            {
                // The polling-time value is read before throwing, but the result is discarded.
                CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.PollingTime, out executionTime);
                throw ex;
            }

            return store;
        }

        /// <summary>
        /// To check success of a ulc command and get execution time of particular ActionService function.
        /// </summary>
        /// <param name="status">Status value</param>
        /// <returns>Returns the status whether command succeeded or failed along with execution time of particular ActionService function.</returns>
        private UlcData EV1CheckSuccess(Status_t status)
        {
            int executionTime;

            UlcData store = new UlcData();
            store.Status = GALRENIA.Resources.Constants.FAIL;

            UlcException ex = new UlcException(status);
            store.ErrorMessage = ex.Message;

            // Unlike ULCCheckSuccess, the known MIFARE-layer card errors listed below do not
            // throw. They return with Status FAIL and a readable reason added to the message, so
            // the caller can show card-level refusals such as counter overflow without an
            // exception.
            if (status.Equals(Error_Gen.SUCCESS))
            {
                store.Status = GALRENIA.Resources.Constants.SUCCESS;

                if (CommObjects.Instance.m_EnableTimingLog)
                {
                    Status_t RetStatus = new Status_t();
                    if (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_X_Mode)
                    {
                        byte[] res = new byte[4];
                        UInt32 microsec;
                        int RdRegTimeout = 16;
                        byte[] RdRegCmd = new byte[] { 0x00, 0x31, 0x20, 0x08, 0xA0, 0x0C, 0x04, 0x00, 0x01, 0x00, 0x00, 0xCC };
                        byte[] Resp;
                        ushort ExpRespLen = 16;

                        CommObjects.Instance.m_Bal.Exchange((int)RdRegTimeout, RdRegCmd, ExpRespLen, out Resp);

                        if (Resp.Length == 10)
                        {
                            res[0] = (byte)Resp[6];
                            res[1] = (byte)Resp[7];
                            res[2] = (byte)Resp[8];
                            res[3] = Resp[9];

                            microsec = (System.BitConverter.ToUInt32(res, 0));
                            store.ProcessingTime = microsec.ToString() + "us";
                        }
                    }
                    else
                    {
                    RetStatus = CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.PollingTime, out executionTime);
                    if (RetStatus.Equals(Error_CompCode.HAL, Error_Param.UNSUPPORTED_PARAMETER))
                    {
                        CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.TimeOut, out executionTime);
                        store.ProcessingTime = executionTime.ToString() + "ms";
                    }
                    else
                    {
                        store.ProcessingTime = executionTime.ToString() + "us";
                    }
                    }
                }
            }
            else if (status.Equals(Error_CompCode.HAL, Error_Param.UNSUPPORTED_PARAMETER))
            {
                CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.TimeOut, out executionTime);
                store.ProcessingTime = executionTime.ToString() + "ms";
            }
            else if (status.Equals(Error_CompCode.PAL_MIFARE, BraviNor.palMifare.Error.INVALID_ARG))
            {
                // Each branch adds its reason on a new line after the library's own status text,
                // and never replaces that text.
                store.ErrorMessage = store.ErrorMessage + "\nInvalid Argument";
            }
            else if (status.Equals(Error_CompCode.PAL_MIFARE, BraviNor.palMifare.Error.PARITY_OR_CRC_ERR))
            {
                store.ErrorMessage = store.ErrorMessage + "\nParity OR CRC Error";
            }
            else if (status.Equals(Error_CompCode.PAL_MIFARE, BraviNor.palMifare.Error.CNTR_OVERFLOW))
            {
                store.ErrorMessage = store.ErrorMessage + "\nCounter Overflow";
            }
            else if (status.Equals(Error_CompCode.PAL_MIFARE, BraviNor.palMifare.Error.SENSOR_TRIG))
            {
                store.ErrorMessage = store.ErrorMessage + "\n1.5V Sensor Triggered";
            }
            else if (status.Equals(Error_CompCode.PAL_MIFARE, BraviNor.palMifare.Error.NO_VALID_PAGE))
            {
                store.ErrorMessage = store.ErrorMessage + "\nNo valid page for\nprotected memory element";
            }
            else if (status.Equals(Error_CompCode.PAL_MIFARE, BraviNor.palMifare.Error.HV_ERR))
            {
                store.ErrorMessage = store.ErrorMessage + "\nHV Error";
            }
            else if (status.Equals(Error_CompCode.PAL_MIFARE, BraviNor.palMifare.Error.MUTE_MODE))
            {
                store.ErrorMessage = store.ErrorMessage + "\nMute Mode";
            }
            else
            {
                // Unrecognised statuses are thrown as UlcException. The prebuilt exception keeps
                // the original status text.
                CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.PollingTime, out executionTime);
                throw ex;
            }

            return store;
        }
        #endregion

        #region Private functions for Ultralight variants Log Stuff

        /// <summary>
        /// To reset ULC_current_transaction to default value
        /// </summary>
        private void Reset_ULC_Current_Transaction()
        {
            CommObjects.Instance.ulc_current_transaction = ULC_CURRENT_TRANSACTION.UNKNOWN;
        }

        /// <summary>
        /// To reset ULC log variables to default values
        /// </summary>
        private void Reset_ULC_Log_vars()
        {
            // Step 1 of decrypt and encrypt starts true, with the later steps false, so that
            // authentication logging begins at its first step.
            CommObjects.Instance.log_ULC_AUTH_CryptoSym_Decrypt_step1 = true;
            CommObjects.Instance.log_ULC_AUTH_CryptoSym_Decrypt_step2 = false;
            CommObjects.Instance.log_ULC_AUTH_CryptoSym_Decrypt_step3 = false;
            CommObjects.Instance.log_ULC_AUTH_CryptoSym_Decrypt_step4 = false;
            CommObjects.Instance.log_ULC_AUTH_CryptoSym_Encrypt_step1 = true;
            CommObjects.Instance.log_ULC_AUTH_CryptoSym_Encrypt_step2 = false;
            CommObjects.Instance.log_ULC_AUTH_CryptoSym_Encrypt_step3 = false;
            CommObjects.Instance.log_ULC_AUTH_CryptoSym_Encrypt_step4 = false;
        }
        #endregion

    }
}
