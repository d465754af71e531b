/*
 * Turns requests carried in IsoLayersData argument maps into calls on the contactless reader
 * layers held by the shared CommObjects singleton: HAL settings, ISO 14443-3 and ISO 14443-4
 * objects, and an ISO 15693 object. Every public method follows the same path. It builds a default
 * reply with Status -1, reads typed arguments from sendData.ArgumentMap by key, calls one or more
 * layer methods, and passes each returned status through CheckSuccess. CheckSuccess either
 * produces a fresh reply for the success codes or throws, and the catch blocks turn any exception
 * into Status -1 with the message and an empty ProcessingTime. The state the methods share lives
 * in CommObjects: HAL configuration values, the logging flag, the current transaction marker and
 * the ISO 14443-4 object picked by CID. Under ISO 14443, a card is activated at layer 3 before
 * layer 4 steps such as RATS, PPS and ExchangeL4 can be used.
 */
using System;
using System.Collections.Generic;
using BraviNor.Hal;


namespace ActionService
{

    /// <summary>
    /// Stateless wrapper: every call reads and writes CommObjects.Instance, so results depend on
    /// which reader and layer objects were set up there and on earlier calls such as card
    /// activation or CID switching.
    /// </summary>
    public class AccessIsoLayersDao : IIsoLayersDao
    {

        #region IIsoLayersDao Members


        //Check if the reader type is set
        public bool CanExecuteCommands()
        {
            // Returns false when neither the reader nor the PC/SC reader is selected. Returns true
            // only when at least one of them holds a value other than "Not Used" and the SAM
            // reader is exactly "Not Used". For example, reader "X", PC/SC empty and SAM "Not
            // Used" gives true. The same reader with any other SAM value gives false. Both readers
            // set to "Not Used" also gives false.
            if (String.IsNullOrEmpty(CommObjects.Instance.m_SelectedReader) && String.IsNullOrEmpty(CommObjects.Instance.m_SelectedPCSCReader))
            {
                return false;
            }
            else if ((!String.IsNullOrEmpty(CommObjects.Instance.m_SelectedReader) && CommObjects.Instance.m_SelectedReader != "Not Used")
                    || (!String.IsNullOrEmpty(CommObjects.Instance.m_SelectedPCSCReader) && CommObjects.Instance.m_SelectedPCSCReader != "Not Used"))
            {
                if (CommObjects.Instance.m_SelectedSamReader == "Not Used")
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// This function performs REQA and provides ATQA during Type A request.
        /// </summary>
        /// <param name="sendData">No input parameters required</param>
        /// <returns>IsoLayersData</returns>
        public IsoLayersData RequestA(IsoLayersData sendData)
        {

            // This first object is returned only when something throws before CheckSuccess hands
            // back its own object. On success it is replaced wholesale.
            IsoLayersData receiveData = new IsoLayersData();

            receiveData.Status = -1;//DesFireConstants.STATUS_FAILED;

            try
            {
                byte[] pAtqA;
                // CheckSuccess returns a new reply only for the success codes and throws
                // otherwise, so the ATQA entry below is added only after a successful request.
                receiveData = CheckSuccess(CommObjects.Instance.m_iso3.RequestA(out pAtqA));
                // Each ArgumentMap entry is a two-item list: the value first, then its Type.
                // Callers read index 0 for the value, the same way this class reads its inputs.
                receiveData.ArgumentMap.Add("ATQA", new List<object> { pAtqA, typeof(Byte[]) });
            }
            catch (DesException e)
            {
                // Both catch blocks produce the same reply. They differ only in which exception
                // types reach them.
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }

            return receiveData;
        }

        /// <summary>
        /// This function performed anticollision on PICCs based on 
        /// Cascade level, UID bytes, and NVB
        /// </summary>
        /// <param name="wCascadeLevel, UID and NVB"></param>
        /// <returns>IsoLayersData</returns>
        public IsoLayersData Anticollsion(IsoLayersData sendData)
        {

            IsoLayersData receiveData = new IsoLayersData();

            receiveData.Status = -1;//DesFireConstants.STATUS_FAILED;

            try
            {
                byte[] uid;
                byte nvb;
                // The casts need the map to hold exactly a boxed byte or a byte array. A boxed
                // int, or a missing key, throws InvalidCastException or KeyNotFoundException, and
                // the general catch reports that as Status -1.
                receiveData = CheckSuccess(CommObjects.Instance.m_iso3.Anticollision((byte)sendData.ArgumentMap["CascadeLevel"][0],
                                                                                (byte[])sendData.ArgumentMap["UID"][0],
                                                                                (byte)sendData.ArgumentMap["NVB"][0],
                                                                                out uid, out nvb));
                // The UID bytes and NVB returned by the anticollision step go back to the caller
                // under the same keys it used for input, so they can be fed into the next cascade
                // level or into Select.
                receiveData.ArgumentMap.Add("UID", new List<object> { uid, typeof(Byte[]) });
                receiveData.ArgumentMap.Add("NVB", new List<object> { nvb, typeof(Byte) });
            }
            catch (DesException e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        /// <summary>
        /// Selection of PICCs
        /// </summary>
        /// <param name="Cascade level and UID"></param>
        /// <returns>IsoLayersData</returns>
        public IsoLayersData Select(IsoLayersData sendData)
        {

            IsoLayersData receiveData = new IsoLayersData();

            receiveData.Status = -1;//DesFireConstants.STATUS_FAILED;

            try
            {
                byte bSak;
                // Takes the cascade level and the UID found by anticollision and returns the SAK.
                // Casts and keys follow the same rules as in Anticollsion.
                receiveData = CheckSuccess(CommObjects.Instance.m_iso3.Select((byte)sendData.ArgumentMap["CascadeLevel"][0],
                                                                                (byte[])sendData.ArgumentMap["UID"][0], out bSak));
                receiveData.ArgumentMap.Add("SAK", new List<object> { bSak, typeof(Byte) });
            }
            catch (DesException e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }


        /// <summary>
        /// Function to activate the idle task
        /// </summary>
        /// <param name="idle"></param>
        /// <returns>IsoLayersData</returns>
        public IsoLayersData ActivateIdle(IsoLayersData sendData)
        {
            IsoLayersData receiveData = new IsoLayersData();

            receiveData.Status = -1;//DesFireConstants.STATUS_FAILED;

            // Only the presence of the key matters, not its value. Leaving the key out switches
            // logging back on for this and later calls.
            if (sendData.ArgumentMap.ContainsKey("DisableLoging"))
            {
                CommObjects.Instance.m_disableLoging = true;
            }
            else
            {
                CommObjects.Instance.m_disableLoging = false;
            }

            // Set before the try, so the marker stays ACTIVATEIDLE even when activation fails.
            CommObjects.Instance.ISOLayers_current_transaction = ISOLAYER_CURRENT_TRANSACTION.ACTIVATEIDLE;
            try
            {
                // The result of applying ISO A protocol settings is replaced by the next
                // CheckSuccess. This call only serves to stop the sequence by throwing if the
                // settings cannot be applied.
                receiveData = CheckSuccess(CommObjects.Instance.m_hal.ApplyProtocolSettings(CardType.ISOA));
                byte[] uid = null;
                byte sak, more;
                string ATQA = "";
                // Passes null instead of a UID, unlike ActivateCardL3, which forwards the caller's
                // UID to the same layer 3 call.
                receiveData = CheckSuccess(CommObjects.Instance.m_iso3.ActivateCard(null, out uid, out sak, out more));
                // The ATQA here is read as a string from SingletonLog after activation, whereas
                // RequestA and WakeupA return it as bytes.
                ATQA = SingletonLog.Instance.ATQA;
                receiveData.ArgumentMap.Add("UID", new List<object> { uid, typeof(Byte[]) });
                receiveData.ArgumentMap.Add("SAK", new List<object> { sak, typeof(Byte) });
                receiveData.ArgumentMap.Add("More", new List<object> { more, typeof(Byte) });
                receiveData.ArgumentMap.Add("ATQA", new List<object> { ATQA, typeof(String) });
                // The test reads the message text that CheckSuccess copied from the status, not
                // the numeric Status. It runs only when the MAC crypto object exists.
                if (CommObjects.Instance.m_cryptPPMac != null && receiveData.ErrorMessage.Contains("SUCCESS"))
                {
                    CommObjects.Instance.m_cryptPPMac.SetConfig(4, 0);
                    CommObjects.Instance.m_cryptPPEnc.SetConfig(4, 0);
                }
                // Runs on every successful activation whenever the MFP-EV1 object exists,
                // independent of the crypto check above.
                if (CommObjects.Instance.m_mfpEv1 != null)
                {
                    CommObjects.Instance.m_mfpEv1.SetConfig(0x00A3, 4);     //Command "Free Memory" of MFP-EV1 not allowed when authenticated.
                }
            }
            catch (DesException e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        /// <summary>
        /// Function to Halt the present PICC
        /// </summary>
        /// <param name="halt"></param>
        /// <returns>IsoLayersData</returns>
        public IsoLayersData HaltA(IsoLayersData sendData)
        {
            IsoLayersData receiveData = new IsoLayersData();

            receiveData.Status = -1;//DesFireConstants.STATUS_FAILED;

            // Same logging switch as in ActivateIdle: key present turns logging off, key absent
            // turns it on.
            if (sendData.ArgumentMap.ContainsKey("DisableLoging"))
            {
                CommObjects.Instance.m_disableLoging = true;
            }
            else
            {
                CommObjects.Instance.m_disableLoging = false;
            }

            try
            {
                // If CheckSuccess throws here, receiveData is still the object created above. The
                // DesException catch therefore returns it with Status still -1 even though it
                // doesn't set Status itself.
                receiveData = CheckSuccess(CommObjects.Instance.m_iso3.HaltA());
            }
            catch (DesException e)
            {
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;

        }


        /// <summary>
        /// Function to Resume a PICC after they have been Halted
        /// </summary>
        /// <param name="idleResume"></param>
        /// <returns>IsoLayersData</returns>
        public IsoLayersData WakeupA(IsoLayersData sendData)
        {
            IsoLayersData receiveData = new IsoLayersData();

            receiveData.Status = -1;//DesFireConstants.STATUS_FAILED;

            try
            {
                byte[] pAtqA = null;
                // On success the ATQA bytes returned by the wake-up request are added to the reply
                // in the same form as RequestA.
                receiveData = CheckSuccess(CommObjects.Instance.m_iso3.WakeUpA(out pAtqA));
                receiveData.ArgumentMap.Add("ATQA", new List<object> { pAtqA, typeof(Byte[]) });
            }
            catch (DesException e)
            {
                receiveData.Status = -1;

                // Only a DesException whose message equals this exact text is reported as mute
                // mode. Any other message is passed through unchanged.
                if (e.Message == "HAL,SUCCESS_INCOMPLETE_BYTE")
                {
                    receiveData.ErrorMessage = "PICC IN MUTE MODE";
                }
                else
                {
                    receiveData.ErrorMessage = e.Message;

                }

                receiveData.ProcessingTime = "";
                return receiveData;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        /// <summary>
        /// Function to exchange APDU data or raw bytes from reader to
        /// PICC and from PICC to reader based on the configuration 
        /// passed
        /// </summary>
        /// <param name="Config and Tx data"></param>
        /// <returns>IsoLayersData</returns>
        public IsoLayersData ExchangeL3(IsoLayersData sendData)
        {

            IsoLayersData receiveData = new IsoLayersData();

            receiveData.Status = -1;//DesFireConstants.STATUS_FAILED;

            try
            {
                // Stays null unless Exchange fills it.
                byte[] sRxBuffer = null;
                // The current HAL values are saved first so they can be written back after the
                // exchange, whatever its result. Later layer 3 and 4 commands depend on the usual CRC and
                // parity settings.
                int currentROption = CommObjects.Instance.m_hal[Config.RxCrcEnable];
                int currentTOption = CommObjects.Instance.m_hal[Config.TxCrcEnable];
                int currentParityConfig = CommObjects.Instance.m_hal[Config.ReceiveAllBytesWithParity];
                int currentNo_Of_Bits = CommObjects.Instance.m_hal[Config.AnticollisionFrameNumberOfValidBitsTX];

                // RXCRC, TXCRC and Parity must be boxed bools. Each one forces its HAL setting to
                // 1 or 0 for this exchange only.
                if ((bool)sendData.ArgumentMap["RXCRC"][0])
                {
                    CommObjects.Instance.m_hal[Config.RxCrcEnable] = 1;
                }
                else
                {
                    CommObjects.Instance.m_hal[Config.RxCrcEnable] = 0;
                }

                if ((bool)sendData.ArgumentMap["TXCRC"][0])
                {
                    CommObjects.Instance.m_hal[Config.TxCrcEnable] = 1;
                }
                else
                {
                    CommObjects.Instance.m_hal[Config.TxCrcEnable] = 0;
                }

                // A value of 0 leaves the HAL's valid-bits setting as it was saved above. A value
                // such as 7 writes 7 into that setting for this exchange.
                if ((byte)sendData.ArgumentMap["NoOfBits"][0] > 0)
                {
                    CommObjects.Instance.m_hal[Config.AnticollisionFrameNumberOfValidBitsTX] = (byte)sendData.ArgumentMap["NoOfBits"][0];
                }


                if ((bool)sendData.ArgumentMap["Parity"][0])
                {
                    CommObjects.Instance.m_hal[Config.ReceiveAllBytesWithParity] = 1;
                }
                else
                {
                    CommObjects.Instance.m_hal[Config.ReceiveAllBytesWithParity] = 0;
                }

                try
                {
                    // Sends TxData through layer 3 with option 0, using the CRC, parity and bit
                    // settings written just above.
                    receiveData = CheckSuccess(CommObjects.Instance.m_iso3.Exchange(0,
                                                                                        (byte[])sendData.ArgumentMap["TxData"][0],
                                                                                        out sRxBuffer));
                    // RxData is added only when the exchange status is a success code. On a throw,
                    // the reply comes from the catch blocks instead.
                    receiveData.ArgumentMap.Add("RxData", new List<object> { sRxBuffer, typeof(Byte[]) });
                }
                finally
                {
                    // The restore runs whether CheckSuccess returns or throws. A throw then goes
                    // on to the catch blocks.
                    CommObjects.Instance.m_hal[Config.RxCrcEnable] = currentROption;
                    CommObjects.Instance.m_hal[Config.TxCrcEnable] = currentTOption;
                    CommObjects.Instance.m_hal[Config.ReceiveAllBytesWithParity] = currentParityConfig;
                    CommObjects.Instance.m_hal[Config.AnticollisionFrameNumberOfValidBitsTX] = currentNo_Of_Bits;
                }
            }
            catch (DesException e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        /// <summary>
        /// Function to Perform RATS and extract ATS from the response
        /// </summary>
        /// <param name="RATS, FSDI and CID"></param>
        /// <returns>IsoLayersData</returns>
        public IsoLayersData RATS(IsoLayersData sendData)
        {

            IsoLayersData receiveData = new IsoLayersData();

            receiveData.Status = -1;//DesFireConstants.STATUS_FAILED;

            try
            {


                byte[] pAts = null;
                string ProcessingTime;


                // Switches CommObjects to the CID given in the request before RATS is sent, using
                // the same Cid value that RATS carries.
                CommObjects.Instance.SwitchCID((byte)sendData.ArgumentMap["Cid"][0]);

                // Sends RATS with the caller's FSDI and CID and collects the ATS bytes.
                receiveData = CheckSuccess(CommObjects.Instance.m_iso4a.Rats((byte)sendData.ArgumentMap["Fsdi"][0],
                                                                                (byte)sendData.ArgumentMap["Cid"][0], out pAts));



                // Saved because the next two CheckSuccess calls each replace receiveData. It is
                // written back below so the reply shows the RATS timing.
                ProcessingTime = receiveData.ProcessingTime;
                byte CidEnabled = 0, Cid = 0, NadSupported = 0, Fwi = 0, Fsdi = 0, Fsci = 0;
                // Reads the protocol parameters the layer 4A object holds after RATS. Every out
                // value starts at 0 in case the call fails.
                receiveData = CheckSuccess(CommObjects.Instance.m_iso4a.GetProtocolParams(
                                                                                out CidEnabled,
                                                                                out Cid,
                                                                                out NadSupported,
                                                                                out Fwi,
                                                                                out Fsdi,
                                                                                out Fsci));
                // Copies the parameters into the layer 4 object so later ExchangeL4 calls use
                // them. NAD support and NAD are passed as 0 whatever the card reported.
                receiveData = CheckSuccess(CommObjects.Instance.m_iso4.SetProtocol(
                                                                                CidEnabled,
                                                                                Cid,
                                                                                0,
                                                                                0,
                                                                                Fwi,
                                                                                Fsdi,
                                                                                Fsci));



                // Both the raw ATS and the parameters read back are returned, so a caller can
                // compare the two.
                receiveData.ArgumentMap.Add("Ats", new List<object> { pAts, typeof(Byte[]) });
                receiveData.ArgumentMap.Add("CidEnabled", new List<object> { CidEnabled, typeof(Byte) });
                receiveData.ArgumentMap.Add("Cid", new List<object> { Cid, typeof(Byte) });
                receiveData.ArgumentMap.Add("NadSupported", new List<object> { NadSupported, typeof(Byte) });
                receiveData.ArgumentMap.Add("Fwi", new List<object> { Fwi, typeof(Byte) });
                receiveData.ArgumentMap.Add("Fsdi", new List<object> { Fsdi, typeof(Byte) });
                receiveData.ArgumentMap.Add("Fsci", new List<object> { Fsci, typeof(Byte) });
                receiveData.ProcessingTime = ProcessingTime;
            }
            catch (DesException e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        /// <summary>
        /// Function to perform PPS between reader and PICC
        /// </summary>
        /// <param name="DRI and DSI"></param>
        /// <returns>IsoLayersData</returns>
        public IsoLayersData PPS(IsoLayersData sendData)
        {

            IsoLayersData receiveData = new IsoLayersData();
            receiveData.Status = -1;//DesFireConstants.STATUS_FAILED;

            try
            {
            // Sends PPS with the caller's DRI and DSI. Only the status is returned and no argument
            // entries are added.
            receiveData = CheckSuccess(CommObjects.Instance.m_iso4a.Pps((byte)sendData.ArgumentMap["Dri"][0],
                                                                            (byte)sendData.ArgumentMap["Dsi"][0]));
            }
            catch (DesException e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        /// <summary>
        /// Function to activate card based on UID, Wakeup conversion and
        /// togglebyte
        /// </summary>
        /// <param name="UID, Toggle Byte "></param>
        /// <returns>IsoLayersData</returns>
        public IsoLayersData ActivateCardL3(IsoLayersData sendData)
        {

            IsoLayersData receiveData = new IsoLayersData();

            receiveData.Status = -1;//DesFireConstants.STATUS_FAILED;

            try
            {
                byte[] uid = null;
                byte sak, more;
                // Unlike ActivateIdle, the caller's UID is forwarded, and the count flag is
                // returned under "MoreCards" rather than "More". The HAL protocol settings are not
                // applied first.
                receiveData = CheckSuccess(CommObjects.Instance.m_iso3.ActivateCard((byte[])sendData.ArgumentMap["UID"][0],out uid, out sak, out more));
                receiveData.ArgumentMap.Add("UID", new List<object> { uid, typeof(Byte[]) });
                receiveData.ArgumentMap.Add("SAK", new List<object> { sak, typeof(Byte) });
                receiveData.ArgumentMap.Add("MoreCards", new List<object> { more, typeof(Byte) });
            }
            catch (DesException e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        /// <summary>
        /// Function to activate card based on FSDI, CID, DRI and DSI
        /// </summary>
        /// <param name="FSDI,CID, DRI and DSI"></param>
        /// <returns>IsoLayersData</returns>
        public IsoLayersData ActivateCard(IsoLayersData sendData)
        {
            IsoLayersData receiveData = new IsoLayersData();

            receiveData.Status = -1;//DesFireConstants.STATUS_FAILED;

            // Called before the try, so an exception here, such as a missing Cid key or a wrong
            // type, reaches the caller directly instead of becoming a Status -1 reply.
            CommObjects.Instance.SwitchCID((byte)sendData.ArgumentMap["Cid"][0]);
            try
            {
                string ProcessingTime;
                byte[] pAts = null;
                // Sends ISO 14443-4A activation in one call with the caller's FSDI, CID, DRI and
                // DSI, and collects the ATS.
                receiveData = CheckSuccess(CommObjects.Instance.m_iso4a.ActivateCard(
                                                          (byte)sendData.ArgumentMap["Fsdi"][0],
                                                          (byte)sendData.ArgumentMap["Cid"][0],
                                                          (byte)sendData.ArgumentMap["Dri"][0],
                                                          (byte)sendData.ArgumentMap["Dsi"][0],
                                                          out pAts));
                if (CommObjects.Instance.m_mfpEv1 != null)
                {
                    CommObjects.Instance.m_mfpEv1.SetConfig(0x00A3, 5);     //Command "Free Memory" of MFP-EV1  allowed when authenticated.
                }
                // Saved and written back at the end for the same reason as in RATS: the replies
                // from the later calls would otherwise replace the activation timing.
                ProcessingTime = receiveData.ProcessingTime;
                byte CidEnabled = 0, Cid = 0, NadSupported = 0, Fwi = 0, Fsdi = 0, Fsci = 0;
                receiveData = CheckSuccess(CommObjects.Instance.m_iso4a.GetProtocolParams(
                                                                                out CidEnabled,
                                                                                out Cid,
                                                                                out NadSupported,
                                                                                out Fwi,
                                                                                out Fsdi,
                                                                                out Fsci));

                // When m_samX_Pegoda2 is set, the parameters are not copied into the layer 4
                // object, but they are still read and returned below.
                if (!CommObjects.Instance.m_samX_Pegoda2)
                {
                    receiveData = CheckSuccess(CommObjects.Instance.m_iso4.SetProtocol(
                                                                                    CidEnabled,
                                                                                    Cid,
                                                                                    0,
                                                                                    0,
                                                                                    Fwi,
                                                                                    Fsdi,
                                                                                    Fsci));
                }
                receiveData.ArgumentMap.Add("Ats", new List<object> { pAts, typeof(Byte[]) });
                receiveData.ArgumentMap.Add("CidEnabled", new List<object> { CidEnabled, typeof(Byte) });
                receiveData.ArgumentMap.Add("Cid", new List<object> { Cid, typeof(Byte) });
                receiveData.ArgumentMap.Add("NadSupported", new List<object> { NadSupported, typeof(Byte) });
                receiveData.ArgumentMap.Add("Fwi", new List<object> { Fwi, typeof(Byte) });
                receiveData.ArgumentMap.Add("Fsdi", new List<object> { Fsdi, typeof(Byte) });
                receiveData.ArgumentMap.Add("Fsci", new List<object> { Fsci, typeof(Byte) });
                receiveData.ProcessingTime = ProcessingTime;
            }
            catch (DesException e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        /// <summary>
        /// Function to exit from Protocol mode and use deselect
        /// </summary>
        /// <param name="cidEnabled, cidvalue"></param>
        /// <returns>IsoLayersData</returns>
        public IsoLayersData Deselect(IsoLayersData sendData)
        {

            IsoLayersData receiveData = new IsoLayersData();

            receiveData.Status = -1;//DesFireConstants.STATUS_FAILED;
            // Picks the layer 4 object for the requested CID out of m_iso4s and stores it as the
            // shared m_iso4, so later layer 4 calls use this CID too. This happens outside the
            // try, so a missing key, a bad cast or an index outside m_iso4s reaches the caller as
            // an exception.
            CommObjects.Instance.m_iso4 = CommObjects.Instance.m_iso4s[(byte)sendData.ArgumentMap["Cid"][0]];

            try
            {
                // Deselects through the layer 4 object chosen just above. Only the status is
                // returned.
                receiveData = CheckSuccess(CommObjects.Instance.m_iso4.Deselect());
            }
            catch (DesException e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        /// <summary>
        /// Function to exchange APDU data or raw bytes from reader to
        /// PICC and from PICC to reader based on the configuration 
        /// passed
        /// </summary>
        /// <param name="Config and Tx data"></param>
        /// <returns>IsoLayersData</returns>
        public IsoLayersData ExchangeL4(IsoLayersData sendData)
        {

            IsoLayersData receiveData = new IsoLayersData();

            receiveData.Status = -1;//DesFireConstants.STATUS_FAILED;

            try
            {
                // Stays null unless Exchange fills it.
                byte[] sRxBuffer = null;
                // Saved so the HAL settings changed below can be written back after the
                // exchange, whatever its result.
                int currentROption = CommObjects.Instance.m_hal[Config.RxCrcEnable];
                int currentTOption = CommObjects.Instance.m_hal[Config.TxCrcEnable];
                int currentNo_Of_Bits = CommObjects.Instance.m_hal[Config.AnticollisionFrameNumberOfValidBitsTX];

                // Same CRC and bit-count handling as ExchangeL3. The parity setting is neither
                // read nor changed here, so no Parity key is needed.
                if ((bool)sendData.ArgumentMap["RXCRC"][0])
                {
                    CommObjects.Instance.m_hal[Config.RxCrcEnable] = 1;
                }
                else
                {
                    CommObjects.Instance.m_hal[Config.RxCrcEnable] = 0;
                }

                if ((bool)sendData.ArgumentMap["TXCRC"][0])
                {
                    CommObjects.Instance.m_hal[Config.TxCrcEnable] = 1;
                }
                else
                {
                    CommObjects.Instance.m_hal[Config.TxCrcEnable] = 0;
                }

                if ((byte)sendData.ArgumentMap["NoOfBits"][0] > 0)
                {
                    CommObjects.Instance.m_hal[Config.AnticollisionFrameNumberOfValidBitsTX] = (byte)sendData.ArgumentMap["NoOfBits"][0];
                }

                try
                {
                    // Uses whichever layer 4 object CommObjects currently holds as m_iso4.
                    // Deselect reassigns it, so its CID and protocol settings come from earlier
                    // calls.
                    receiveData = CheckSuccess(CommObjects.Instance.m_iso4.Exchange(0, (byte[])sendData.ArgumentMap["TxData"][0], out sRxBuffer));
                    receiveData.ArgumentMap.Add("RxData", new List<object> { sRxBuffer, typeof(Byte[]) });
                }
                finally
                {
                    // Restored whether CheckSuccess returned or threw.
                    CommObjects.Instance.m_hal[Config.RxCrcEnable] = currentROption;
                    CommObjects.Instance.m_hal[Config.TxCrcEnable] = currentTOption;
                    CommObjects.Instance.m_hal[Config.AnticollisionFrameNumberOfValidBitsTX] = currentNo_Of_Bits;
                }
            }
            catch (DesException e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        /// <summary>
        /// Function to Perform GetProtocolParams 
        /// </summary>
        /// <param>Get Protocol params can be fetched</param>
        /// <returns>IsoLayersData</returns>
        public IsoLayersData GetProtocolParams(IsoLayersData sendData)
        {

            IsoLayersData receiveData = new IsoLayersData();

            receiveData.Status = -1;//DesFireConstants.STATUS_FAILED;

            try
            {
                byte Cidenabled, Cid, Nadsupported, Fwi, Fsdi, Fsci;
                // Only reads the values. Nothing is changed on either layer object.
                receiveData = CheckSuccess(CommObjects.Instance.m_iso4a.GetProtocolParams(
                                                                            out Cidenabled,
                                                                            out Cid,
                                                                            out Nadsupported,
                                                                            out Fwi,
                                                                            out Fsdi,
                                                                            out Fsci));
                receiveData.ArgumentMap.Add("CidEnabled", new List<object> { Cidenabled, typeof(Byte) });
                receiveData.ArgumentMap.Add("Cid", new List<object> { Cid, typeof(Byte) });
                receiveData.ArgumentMap.Add("NadSupported", new List<object> { Nadsupported, typeof(Byte) });
                receiveData.ArgumentMap.Add("Fwi", new List<object> { Fwi, typeof(Byte) });
                receiveData.ArgumentMap.Add("Fsdi", new List<object> { Fsdi, typeof(Byte) });
                receiveData.ArgumentMap.Add("Fsci", new List<object> { Fsci, typeof(Byte) });
            }
            catch (DesException e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        /// <summary>
        /// Function to set the ISO 14443-4 protocol parameters
        /// </summary>
        /// <param name="CidEnabled, Cid, NadSupported, Nad, Fwi, Fsdi and Fsci"></param>
        /// <returns>IsoLayersData</returns>
        public IsoLayersData SetProtocol(IsoLayersData sendData)
        {

            IsoLayersData receiveData = new IsoLayersData();

            receiveData.Status = -1;//DesFireConstants.STATUS_FAILED;

            try
            {
                byte nad;
                // When NadSupported is 0, NAD is sent as 0 and the "Nad" key is never read, so it
                // may be left out. For example, NadSupported 1 with Nad 0x05 sends 0x05, while
                // NadSupported 0 sends 0.
                if ((byte)sendData.ArgumentMap["NadSupported"][0] == 0)
                {
                    nad = 0;
                }
                else
                {
                    nad = (byte)sendData.ArgumentMap["Nad"][0];
                }

                // Writes all seven values to the current layer 4 object. Unlike the RATS and
                // ActivateCard paths, the caller's own NAD settings are used here.
                receiveData = CheckSuccess(CommObjects.Instance.m_iso4.SetProtocol(
                                                                                    (byte)sendData.ArgumentMap["CidEnabled"][0],
                                                                                    (byte)sendData.ArgumentMap["Cid"][0],
                                                                                    (byte)sendData.ArgumentMap["NadSupported"][0],
                                                                                    nad,
                                                                                    (byte)sendData.ArgumentMap["Fwi"][0],
                                                                                    (byte)sendData.ArgumentMap["Fsdi"][0],
                                                                                    (byte)sendData.ArgumentMap["Fsci"][0]));
            }
            catch (DesException e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        /// <summary>
        /// Sends raw ISO 15693 bytes. For the listed reader types it first sets a timeout chosen by
        /// the command's first byte, then returns the received bytes under "pRxBuffer".
        /// </summary>
        public IsoLayersData ISO15693_Exchange(IsoLayersData sendData)
        {
            IsoLayersData receiveData = new IsoLayersData();
            receiveData.Status = -1;//DesFireConstants.STATUS_FAILED;
            // The two timeout values written to configuration id 2 of the ISO 15693 object: one
            // for the two first-byte values checked below, and one for every other command.
            const ushort defaultOutWardTime = 20000;
            const ushort iso15693WriteOutWardTime = 324;

            try
            {
                // Option must be a boxed int and ExchangeBytes a byte array. A wrong type or a
                // missing key ends in the general catch.
                int option = (int)sendData.ArgumentMap["Option"][0];
                byte[] sendBytes = (byte[])sendData.ArgumentMap["ExchangeBytes"][0];

                // For reader types outside this list, the timeout is left at whatever was last
                // set.
                if ((CommObjects.Instance.cl_reader == CL_READER.PN512) ||
                    (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_N_NonX) ||
                    (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_S_Mode) ||
                    (CommObjects.Instance.cl_reader == CL_READER.Pegoda2_X_Mode) ||
                    (CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701) ||
                    (CommObjects.Instance.cl_reader == CL_READER.Pegoda_RD701_NonX))
                {
                    // Reads the first byte, so an empty ExchangeBytes array throws
                    // IndexOutOfRangeException here. That happens only for the listed readers and
                    // ends in the general catch.
                    if ((sendBytes[0] == 0xA1) || (sendBytes[0] == 0xB1))
                    {
                        // For these two first-byte values, the HAL wait timeout is set to 0xF as
                        // well as the shorter timeout. Nothing resets it afterwards.
                        CommObjects.Instance.m_hal.SetConfig(Config.PcmWaitTimeout, 0xF);
                        CommObjects.Instance.m_icode.SetConfig(2, iso15693WriteOutWardTime);
                    }
                    else
                    {
                        CommObjects.Instance.m_icode.SetConfig(2, defaultOutWardTime);
                    }
                }

                byte[] receiveBytes;
                // CheckSuccess throws DesException, not ISO15693Exception, so a failing status is
                // caught by the general catch. The reply is the same either way.
                receiveData = CheckSuccess(CommObjects.Instance.m_icode.Exchange(option, sendBytes, out receiveBytes));
                receiveData.ArgumentMap.Add("pRxBuffer", new List<object> { receiveBytes, typeof(Byte[]) });
            }
            catch (ISO15693Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        /// <summary>
        /// Forwards one configuration id and value, both boxed ints, to the ISO 15693 object and
        /// returns only the status.
        /// </summary>
        public IsoLayersData SetConfig(IsoLayersData sendData)
        {
            IsoLayersData receiveData = new IsoLayersData();
            receiveData.Status = -1;//DesFireConstants.STATUS_FAILED;
            try
            {
                int configID = (int)sendData.ArgumentMap["ConfigId"][0];
                int configVal = (int)sendData.ArgumentMap["ConfigVal"][0];
                // A failing status throws from CheckSuccess and becomes a Status -1 reply with the
                // status message.
                receiveData = CheckSuccess(CommObjects.Instance.m_icode.SetConfig(configID, configVal));
            }
            catch (ISO15693Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            catch (Exception e)
            {
                receiveData.Status = -1;
                receiveData.ErrorMessage = e.Message;
                receiveData.ProcessingTime = "";
                return receiveData;
            }
            return receiveData;
        }

        //Check Exceptions
        private IsoLayersData CheckSuccess(BraviNor.Status_t status)
        {
            // Turns a layer status into a reply or an exception. A DesException is built on every
            // call so its message can fill ErrorMessage, even on success.
            IsoLayersData receiveData = new IsoLayersData();

            receiveData.Status = -1;//DesFireConstants.STATUS_FAILED;

            DesException de = new DesException(status);

            receiveData.ErrorMessage = de.Message;

            // Three codes count as success. SUCCESS maps to Status 0, while SUCCESS_CHAINING and
            // SUCCESS_INCOMPLETE_BYTE keep their own numeric codes. Callers can therefore tell a
            // plain success from a chained or partial-byte one by Status.
            if (status.Equals(BraviNor.Error_Gen.SUCCESS))
            {
                receiveData.Status = 0;//DesFireConstants.STATUS_OK;
            }
            else if (status.Equals(BraviNor.Error_Gen.SUCCESS_CHAINING))
            {
                receiveData.Status = (int)BraviNor.Error_Gen.SUCCESS_CHAINING;
            }
            else if (status.Equals(BraviNor.Error_Gen.SUCCESS_INCOMPLETE_BYTE))
            {
                receiveData.Status = (int)BraviNor.Error_Gen.SUCCESS_INCOMPLETE_BYTE;
            }
            else
            {
                // Any other status throws the prepared exception. Public methods catch it and
                // report Status -1 with the same message.
                throw de;
            }
            return receiveData;
        }

        //Check Exceptions
        private IsoLayersData CheckSuccess(BraviNor.Status_t status, int checkagainst)
        {
            IsoLayersData receiveData = new IsoLayersData();

            receiveData.Status = -1;//DesFireConstants.STATUS_FAILED;

            DesException de = new DesException(status);

            receiveData.ErrorMessage = de.Message;

            // Compares the status, boxed as object, with the boxed integer using Equals. Only a
            // match sets Status to that integer; anything else throws as in the first overload.
            if (((object)status).Equals(checkagainst))
            {
                receiveData.Status = (int)checkagainst;
            }
            else
            {
                throw de;
            }
            return receiveData;
        }

        #endregion
    }
}
