/*
 * Runs tag commands through the shared CommObjects singleton and turns each library status into an
 * EPCUIDData reply. Each public command reads its inputs from the request's ArgumentMap and calls
 * the m_iso3_EPCUID object. It then passes the returned Status_t to CheckSuccess, which maps
 * success to Status 0 and collision or no-tag-found to Status 1, and throws for anything else. The
 * commands catch that exception and any other one and return Status -1 with the exception message.
 * Outputs go back as two-element lists holding the value and its Type.
 */
using System;
using System.Collections.Generic;
using BraviNor;
using BraviNor.Hal;
using palEpcUid = BraviNor.palEpcUid;

namespace ActionService
{
    public class AccessEPCUIDDao : IEPCUIDDao
    {
        /// <summary>
        /// Returns true only when a reader name is set and is not the literal "Not Used"; null,
        /// empty and "Not Used" all give false.
        /// </summary>
        public bool CanExecuteCommands()
        {
            if (String.IsNullOrEmpty(CommObjects.Instance.m_SelectedReader))
            {
                return false;
            }
            else
            {
                if (CommObjects.Instance.m_SelectedReader != "Not Used")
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
        /// Requests a tag activation and returns the UID and More values it reports. Status 1 from
        /// CheckSuccess returns normally, so a collision or an empty field still adds UID and More
        /// to the reply.
        /// </summary>
        public EPCUIDData ActivateCard(EPCUIDData sendData)
        {
            EPCUIDData receivedData = new EPCUIDData();
            receivedData.Status = -1;

            #region Enable/Disable PAL Logging
            // Only the presence of the DisableLoging key matters, not its value. The flag lives on
            // the shared singleton and stays as set until the next command here writes it again.
            if (sendData.ArgumentMap.ContainsKey("DisableLoging"))
            {
                CommObjects.Instance.m_disableLoging = true;
            }
            else
            {
                CommObjects.Instance.m_disableLoging = false;
            }
            #endregion
            try
            {
                byte UN = 0;
                byte[] UID;
                byte More;

                // Each value is the first element of its list and is unboxed by an exact cast, so
                // all five keys must be present with the right boxed type. A missing key, or an
                // int stored under HASH, lands in the generic catch and returns Status -1.
                palEpcUid.LabelType tag_type = (palEpcUid.LabelType)sendData.ArgumentMap["TAG_TYPE"][0];
                palEpcUid.NumSlots nos = (palEpcUid.NumSlots)sendData.ArgumentMap["NOS"][0];
                byte[] mask = (byte[])sendData.ArgumentMap["MASK"][0];
                byte m_len = (byte)sendData.ArgumentMap["M_LENGTH"][0];
                byte HASH = (byte)sendData.ArgumentMap["HASH"][0];

                receivedData = CheckSuccess(CommObjects.Instance.m_iso3_EPCUID.ActivateCard(tag_type, nos, mask, UN, HASH, out UID, out More));
                receivedData.ArgumentMap.Add("UID", new List<object>() { UID, typeof(byte[]) });
                receivedData.ArgumentMap.Add("More", new List<object>() { More, typeof(byte) });
            }
            catch (EPCUIDException exception)
            {
                // When CheckSuccess throws, the assignment above never happened, so this is still
                // the fresh reply and carries no UID or More entries.
                receivedData.Status = -1;
                receivedData.ErrorMessage = exception.Message;
                receivedData.ProcessingTime = "";
                return receivedData;
            }
            catch (Exception exception)
            {
                receivedData.Status = -1;
                receivedData.ErrorMessage = exception.Message;
                receivedData.ProcessingTime = "";
                return receivedData;
            }

            return receivedData;
        }

        /// <summary>
        /// Starts a round with the same inputs, logging switch and status mapping as ActivateCard,
        /// but returns only the UID and no More flag.
        /// </summary>
        public EPCUIDData BeginRound(EPCUIDData sendData)
        {
            EPCUIDData receivedData = new EPCUIDData();
            receivedData.Status = -1;

            #region Enable/Disable PAL Logging
            if (sendData.ArgumentMap.ContainsKey("DisableLoging"))
            {
                CommObjects.Instance.m_disableLoging = true;
            }
            else
            {
                CommObjects.Instance.m_disableLoging = false;
            }
            #endregion
            try
            {
                byte UN = 0;
                byte[] UID;

                palEpcUid.LabelType tag_type = (palEpcUid.LabelType)sendData.ArgumentMap["TAG_TYPE"][0];
                palEpcUid.NumSlots nos = (palEpcUid.NumSlots)sendData.ArgumentMap["NOS"][0];
                byte[] mask = (byte[])sendData.ArgumentMap["MASK"][0];
                byte m_len = (byte)sendData.ArgumentMap["M_LENGTH"][0];
                byte HASH = (byte)sendData.ArgumentMap["HASH"][0];

                receivedData = CheckSuccess(CommObjects.Instance.m_iso3_EPCUID.BeginRound(tag_type, nos, mask, UN, HASH, out UID));
                receivedData.ArgumentMap.Add("UID", new List<object>() { UID, typeof(byte[]) });
            }
            catch (EPCUIDException exception)
            {
                receivedData.Status = -1;
                receivedData.ErrorMessage = exception.Message;
                receivedData.ProcessingTime = "";
                return receivedData;
            }
            catch (Exception exception)
            {
                receivedData.Status = -1;
                receivedData.ErrorMessage = exception.Message;
                receivedData.ProcessingTime = "";
                return receivedData;
            }

            return receivedData;
        }

        /// <summary>
        /// Closes the current slot, always with the SLOT_IRQ option, and returns the received bytes
        /// under RxBuf. Apart from the DisableLoging key it reads nothing from the request.
        /// </summary>
        public EPCUIDData CloseSlot(EPCUIDData sendData)
        {
            EPCUIDData receivedData = new EPCUIDData();
            receivedData.Status = -1;

            #region Enable/Disable PAL Logging
            if (sendData.ArgumentMap.ContainsKey("DisableLoging"))
            {
                CommObjects.Instance.m_disableLoging = true;
            }
            else
            {
                CommObjects.Instance.m_disableLoging = false;
            }
            #endregion
            try
            {
                byte[] RxBuf;

                receivedData = CheckSuccess(CommObjects.Instance.m_iso3_EPCUID.CloseSlot(palEpcUid.CloseSlotOption.SLOT_IRQ, out RxBuf));
                receivedData.ArgumentMap.Add("RxBuf", new List<object>() { RxBuf, typeof(byte[]) });
            }
            catch (EPCUIDException exception)
            {
                receivedData.Status = -1;
                receivedData.ErrorMessage = exception.Message;
                receivedData.ProcessingTime = "";
                return receivedData;
            }
            catch (Exception exception)
            {
                receivedData.Status = -1;
                receivedData.ErrorMessage = exception.Message;
                receivedData.ProcessingTime = "";
                return receivedData;
            }

            return receivedData;
        }

        /// <summary>
        /// Builds a fresh reply from a library status. ErrorMessage is filled from the status
        /// before the check, so even a Status 0 reply carries that text. Success leaves
        /// ProcessingTime unset. Collision and no-tag-found return normally with Status 1, and
        /// every other code throws the EPCUIDException for the calling command to turn into Status
        /// -1.
        /// </summary>
        private EPCUIDData CheckSuccess(Status_t status)
        {
            int processTime;
            EPCUIDData sendData = new EPCUIDData();
            sendData.Status = -1;

            EPCUIDException e = new EPCUIDException(status);
            sendData.ErrorMessage = e.Message;

            if (status.Equals(Error_Gen.SUCCESS))
            {
                sendData.Status = 0;
            }
            else if (status.Equals(Error_CompCode.ERR_PROTOCOL, Error_Param.PARAM_ISO18000_ERR_COLLISION))
            {
                sendData.Status = 1;
            }
            else if (status.Equals(Error_CompCode.ERR_PROTOCOL, Error_Param.PARAM_ISO18000_ERR_NO_TAGFOUND))
            {
                sendData.Status = 1;
            }
            else
            {
                CommObjects.Instance.m_hal.GetConfig(Config.ConfigSample, out processTime);
                sendData.ProcessingTime = "";
                throw e;
            }

            return sendData;
        }
    }
}
