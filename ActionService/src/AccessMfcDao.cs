/*
 * Sends card selection commands through the shared m_iso3 object and block and value commands
 * through m_mfc, both reached via the CommObjects singleton, and wraps every result in an MfcData
 * reply. Each command starts with a fresh reply at Status -1, reads its inputs from the request's
 * ArgumentMap and hands the library status to CheckSuccess. CheckSuccess accepts only success: it
 * sets Status 0 and records a processing time, and it throws for every other status. The commands
 * catch all exceptions and keep Status -1 with the exception text as ErrorMessage. Outputs are
 * stored as lists of value and Type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraviNor;
using BraviNor.Hal;

namespace ActionService
{
    public class AccessMfcDao : IMfcDao
    {
        /// <summary>
        /// Unlike the check in AccessEPCUIDDao, a usable value in either m_SelectedReader or
        /// m_SelectedPCSCReader is enough. When both are null or empty, the method returns false
        /// before the per-field test.
        /// </summary>
        public bool CanExecuteCommands()
        {
            if (String.IsNullOrEmpty(CommObjects.Instance.m_SelectedReader) && String.IsNullOrEmpty(CommObjects.Instance.m_SelectedPCSCReader))
            {
                return false;
            }
            else
            {
                // Commands are allowed when at least one of the two reader fields is set to
                // something other than empty or "Not Used".
                if ((!String.IsNullOrEmpty(CommObjects.Instance.m_SelectedReader) && CommObjects.Instance.m_SelectedReader != "Not Used") || (!String.IsNullOrEmpty(CommObjects.Instance.m_SelectedPCSCReader) && CommObjects.Instance.m_SelectedPCSCReader != "Not Used"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Sends RequestA and returns ATQA. It takes nothing from sendData, and this class has no
        /// DisableLoging handling.
        /// </summary>
        public MfcData RequestA(MfcData sendData)
        {
            MfcData receivedData = new MfcData();
            receivedData.Status = -1;

            try
            {
                byte[] ATQA = null;
                receivedData = CheckSuccess(CommObjects.Instance.m_iso3.RequestA(out ATQA));
                receivedData.ArgumentMap.Add("ATQA", new List<object>() { ATQA, typeof(byte[]) });
            }
            catch (MfcException exception)
            {
                // Status stays -1 because the reply is still the one created above when
                // CheckSuccess throws. ProcessingTime is not set on this path.
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            catch (Exception exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }

            return receivedData;
        }

        /// <summary>
        /// Runs one anticollision step at the given CascadeLevel with the known UID part and NVB,
        /// and returns the UID and NVB that the library reports. All three inputs are unboxed by
        /// exact cast, so CascadeLevel and NVB must be boxed bytes. A boxed int raises
        /// InvalidCastException, which the generic catch turns into a Status -1 reply.
        /// </summary>
        public MfcData Anticollsion(MfcData sendData)
        {
            MfcData receivedData = new MfcData();
            receivedData.Status = -1;

            try
            {
                byte[] UID;
                byte NVB;

                receivedData = CheckSuccess(CommObjects.Instance.m_iso3.Anticollision((byte)sendData.ArgumentMap["CascadeLevel"][0], (byte[])sendData.ArgumentMap["UID"][0], (byte)sendData.ArgumentMap["NVB"][0], out UID, out NVB));
                receivedData.ArgumentMap.Add("UID", new List<object>() { UID, typeof(byte[]) });
                receivedData.ArgumentMap.Add("NVB", new List<object>() { NVB, typeof(byte) });
            }
            catch (MfcException exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            catch (Exception exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }

            return receivedData;
        }

        /// <summary>
        /// Selects at CascadeLevel with the given UID bytes and returns SAK. It needs the same
        /// exact byte and byte[] types as Anticollsion.
        /// </summary>
        public MfcData Select(MfcData sendData)
        {
            MfcData receivedData = new MfcData();
            receivedData.Status = -1;

            try
            {
                byte SAK;
                receivedData = CheckSuccess(CommObjects.Instance.m_iso3.Select((byte)sendData.ArgumentMap["CascadeLevel"][0], (byte[])sendData.ArgumentMap["UID"][0], out SAK));
                receivedData.ArgumentMap.Add("SAK", new List<object>() { SAK, typeof(byte) });
            }
            catch (MfcException exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            catch (Exception exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }

            return receivedData;
        }

        /// <summary>
        /// Activates a card in one call with a null first argument and returns UID, SAK and More
        /// together. It takes nothing from sendData.
        /// </summary>
        public MfcData ActivateIdle(MfcData sendData)
        {
            MfcData receivedData = new MfcData();
            receivedData.Status = -1;

            try
            {
                byte[] UID = null;
                byte SAK;
                byte More;
                receivedData = CheckSuccess(CommObjects.Instance.m_iso3.ActivateCard(null, out UID, out SAK, out More));
                receivedData.ArgumentMap.Add("UID", new List<object>() { UID, typeof(byte[]) });
                receivedData.ArgumentMap.Add("SAK", new List<object>() { SAK, typeof(byte) });
                receivedData.ArgumentMap.Add("More", new List<object>() { More, typeof(byte) });
            }
            catch (MfcException exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            catch (Exception exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }

            return receivedData;
        }

        /// <summary>
        /// Sends HaltA and adds no output entries to the reply.
        /// </summary>
        public MfcData HaltA(MfcData sendData)
        {
            MfcData receivedData = new MfcData();
            receivedData.Status = -1;

            try
            {
                receivedData = CheckSuccess(CommObjects.Instance.m_iso3.HaltA());
            }
            catch (MfcException exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            catch (Exception exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }

            return receivedData;
        }

        /// <summary>
        /// Works like RequestA but goes through WakeUpA and returns its ATQA.
        /// </summary>
        public MfcData WakeupA(MfcData sendData)
        {
            MfcData receivedData = new MfcData();
            receivedData.Status = -1;

            try
            {
                byte[] ATQA = null;
                receivedData = CheckSuccess(CommObjects.Instance.m_iso3.WakeUpA(out ATQA));
                receivedData.ArgumentMap.Add("ATQA", new List<object>() { ATQA, typeof(byte[]) });
            }
            catch (MfcException exception)
            {
                // An exception whose message is exactly "HAL,SUCCESS_INCOMPLETE_BYTE" is reported
                // as the card being in mute mode. Because this is an exact string match, any other
                // message text passes through unchanged.
                if (exception.Message == "HAL,SUCCESS_INCOMPLETE_BYTE")
                {
                    receivedData.ErrorMessage = "PICC IN MUTE MODE";
                }
                else
                {
                    receivedData.ErrorMessage = exception.Message;
                }

                return receivedData;
            }
            catch (Exception exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }

            return receivedData;
        }

        /// <summary>
        /// Sends raw TxData with caller-chosen CRC settings and returns the reply bytes as RxData.
        /// The three HAL settings are read first so that the finally block can put them back.
        /// </summary>
        public MfcData Exchange(MfcData sendData)
        {
            MfcData receivedData = new MfcData();
            receivedData.Status = -1;

            try
            {
                byte[] RXDATA = null;
                // These reads sit outside the inner try, so if one of them fails, no setting has
                // been changed yet and nothing needs restoring.
                int RXCRC = CommObjects.Instance.m_hal[Config.ConfigRxCRC];
                int TXCRC = CommObjects.Instance.m_hal[Config.ConfigTxCRC];
                int RxAlign = CommObjects.Instance.m_hal[Config.ConfigRxAlign];
                try
                {
                // RXCRC and TXCRC must be boxed bools. Each one becomes 1 for on or 0 for off in
                // its HAL setting.
                if ((bool)sendData.ArgumentMap["RXCRC"][0])
                {
                    CommObjects.Instance.m_hal[Config.ConfigRxCRC] = 1;
                }
                else
                {
                    CommObjects.Instance.m_hal[Config.ConfigRxCRC] = 0;
                }

                if ((bool)sendData.ArgumentMap["TXCRC"][0])
                {
                    CommObjects.Instance.m_hal[Config.ConfigTxCRC] = 1;
                }
                else
                {
                    CommObjects.Instance.m_hal[Config.ConfigTxCRC] = 0;
                }

                // RxAlign changes only for a positive NoOfBits. With NoOfBits 3 the alignment is 3
                // during this exchange and is then restored; with 0 the existing alignment stays
                // in effect.
                if ((byte)sendData.ArgumentMap["NoOfBits"][0] > 0)
                {
                    CommObjects.Instance.m_hal[Config.ConfigRxAlign] = (byte)sendData.ArgumentMap["NoOfBits"][0];
                }

                receivedData = CheckSuccess(CommObjects.Instance.m_iso3.Exchange(0, (byte[])sendData.ArgumentMap["TxData"][0], out RXDATA));
                receivedData.ArgumentMap.Add("RxData", new List<object>() { RXDATA, typeof(byte[]) });

                }
                finally
                {
                // The settings are restored whether the exchange succeeds or throws, so the
                // changed CRC and alignment settings never stay active for later commands.
                CommObjects.Instance.m_hal[Config.ConfigRxCRC] = RXCRC;
                CommObjects.Instance.m_hal[Config.ConfigTxCRC] = TXCRC;
                CommObjects.Instance.m_hal[Config.ConfigRxAlign] = RxAlign;
                }
            }
            catch (MfcException exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            catch (Exception exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            return receivedData;
        }

        /// <summary>
        /// Authenticates BlockNo with the key chosen by KeyNo and KeyV for the given Uid, passing
        /// 0x0A where AuthenticateB passes 0x0B. KeyNo and KeyV must be boxed ushorts, so a boxed
        /// byte or int fails the cast and returns Status -1.
        /// </summary>
        public MfcData AuthenticateA(MfcData sendData)
        {
            MfcData receivedData = new MfcData();
            receivedData.Status = -1;

            try
            {
                receivedData = CheckSuccess(CommObjects.Instance.m_mfc.Authenticate((byte)sendData.ArgumentMap["BlockNo"][0], (byte)0x0A, (ushort)sendData.ArgumentMap["KeyNo"][0], (ushort)sendData.ArgumentMap["KeyV"][0], (byte[])sendData.ArgumentMap["Uid"][0]));
            }
            catch (MfcException exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            catch (Exception exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            return receivedData;

        }

        /// <summary>
        /// Identical to AuthenticateA except for the 0x0B value.
        /// </summary>
        public MfcData AuthenticateB(MfcData sendData)
        {
            MfcData receivedData = new MfcData();
            receivedData.Status = -1;

            try
            {
                receivedData = CheckSuccess(CommObjects.Instance.m_mfc.Authenticate((byte)sendData.ArgumentMap["BlockNo"][0], (byte)0x0B, (ushort)sendData.ArgumentMap["KeyNo"][0], (ushort)sendData.ArgumentMap["KeyV"][0], (byte[])sendData.ArgumentMap["Uid"][0]));
            }
            catch (MfcException exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            catch (Exception exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            return receivedData;
        }

        /// <summary>
        /// Reads BlockNo and returns its bytes as BlockData. The entry is added only after
        /// CheckSuccess returns, so a failed read has none.
        /// </summary>
        public MfcData Read(MfcData sendData)
        {
            MfcData receivedData = new MfcData();
            receivedData.Status = -1;

            try
            {
                byte[] BlockData = null;
                receivedData = CheckSuccess(CommObjects.Instance.m_mfc.Read((byte)sendData.ArgumentMap["BlockNo"][0], out BlockData));
                receivedData.ArgumentMap.Add("BlockData", new List<object>() { BlockData, typeof(byte[]) });
            }
            catch (MfcException exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            catch (Exception exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            return receivedData;
        }

        /// <summary>
        /// Writes the BlockData bytes to BlockNo. The reply carries only Status, ErrorMessage and,
        /// on success, ProcessingTime.
        /// </summary>
        public MfcData Write(MfcData sendData)
        {
            MfcData receivedData = new MfcData();
            receivedData.Status = -1;

            try
            {
                receivedData = CheckSuccess(CommObjects.Instance.m_mfc.Write((byte)sendData.ArgumentMap["BlockNo"][0], (byte[])sendData.ArgumentMap["BlockData"][0]));
            }
            catch (MfcException exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            catch (Exception exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            return receivedData;
        }

        /// <summary>
        /// Passes BlockNo, the Value bytes and the AddrData byte to WriteValue. All three keys must
        /// be present with exact types.
        /// </summary>
        public MfcData ValueWrite(MfcData sendData)
        {
            MfcData receivedData = new MfcData();
            receivedData.Status = -1;

            try
            {
                receivedData = CheckSuccess(CommObjects.Instance.m_mfc.WriteValue((byte)sendData.ArgumentMap["BlockNo"][0], (byte[])sendData.ArgumentMap["Value"][0], (byte)sendData.ArgumentMap["AddrData"][0]));
            }
            catch (MfcException exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            catch (Exception exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            return receivedData;
        }

        /// <summary>
        /// Passes BlockNo and the Value bytes to Increment and returns status only. Decrement below
        /// takes the same inputs.
        /// </summary>
        public MfcData Increment(MfcData sendData)
        {
            MfcData receivedData = new MfcData();
            receivedData.Status = -1;

            try
            {
                receivedData = CheckSuccess(CommObjects.Instance.m_mfc.Increment((byte)sendData.ArgumentMap["BlockNo"][0], (byte[])sendData.ArgumentMap["Value"][0]));
            }
            catch (MfcException exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            catch (Exception exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            return receivedData;
        }

        public MfcData Decrement(MfcData sendData)
        {
            MfcData receivedData = new MfcData();
            receivedData.Status = -1;

            try
            {
                receivedData = CheckSuccess(CommObjects.Instance.m_mfc.Decrement((byte)sendData.ArgumentMap["BlockNo"][0], (byte[])sendData.ArgumentMap["Value"][0]));
            }
            catch (MfcException exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            catch (Exception exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            return receivedData;
        }

        /// <summary>
        /// Restore and Transfer take only BlockNo and return status only.
        /// </summary>
        public MfcData Restore(MfcData sendData)
        {
            MfcData receivedData = new MfcData();
            receivedData.Status = -1;

            try
            {
                receivedData = CheckSuccess(CommObjects.Instance.m_mfc.Restore((byte)sendData.ArgumentMap["BlockNo"][0]));
            }
            catch (MfcException exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            catch (Exception exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            return receivedData;
        }

        public MfcData Transfer(MfcData sendData)
        {
            MfcData receivedData = new MfcData();
            receivedData.Status = -1;

            try
            {
                receivedData = CheckSuccess(CommObjects.Instance.m_mfc.Transfer((byte)sendData.ArgumentMap["BlockNo"][0]));
            }
            catch (MfcException exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            catch (Exception exception)
            {
                receivedData.ErrorMessage = exception.Message;
                return receivedData;
            }
            return receivedData;
        }

        /// <summary>
        /// Only Error_Gen.SUCCESS counts as success here. Unlike the EPC/UID version, collision and
        /// no-tag statuses are not mapped to Status 1 and throw like any other error. On success
        /// the HAL's ConfigSample value is stored as text in ProcessingTime, so a sample of 1520
        /// becomes "1520". ErrorMessage is filled from the status before the check, so even a
        /// Status 0 reply carries that text.
        /// </summary>
        private MfcData CheckSuccess(Status_t status)
        {
            MfcData sendData = new MfcData();
            sendData.Status = -1;
            MfcException e = new MfcException(status);
            sendData.ErrorMessage = e.Message;
            if (status.Equals(Error_Gen.SUCCESS))
            {
                sendData.Status = 0;
                int processTime;
                CommObjects.Instance.m_hal.GetConfig(Config.ConfigSample, out processTime);
                sendData.ProcessingTime = processTime.ToString();
            }
            else
            {
                throw e;
            }
            return sendData;
        }
    }
}
