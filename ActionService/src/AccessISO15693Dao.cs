/*
 * Runs ISO 15693 operations on the reader held in the shared CommObjects singleton and turns each
 * outcome into an ISO15693Data result. Each public operation first copies whether the request
 * carries a DisableLoging key into the shared m_disableLoging flag. It then calls the reader and
 * hands the returned status to CheckSuccess, which maps it to Status 0 or 1 or throws. The callers
 * catch that exception and return Status -1 with its message.
 */
using System;
using System.Collections.Generic;
using BraviNor;
using palSli15693 = BraviNor.palSli15693;

namespace ActionService
{
    public class AccessISO15693Dao : IISO15693Dao
    {

        /// <summary>
        /// Returns true only when a reader name is set and is not the Not Used marker; a null or
        /// empty name gives false.
        /// </summary>
        public bool CanExecuteCommands()
        {
            if (String.IsNullOrEmpty(CommObjects.Instance.m_SelectedReader))
            {
                return false;
            }

            if (CommObjects.Instance.m_SelectedReader != "Not Used")
            {
                return true;
            }
            return false;
        }

        public ISO15693Data ActivateCard(ISO15693Data sendData)
        {
            ISO15693Data dat = new ISO15693Data();
            dat.Status = -1;

            // The flag is shared state rewritten on every call, so a request without the key turns
            // logging back on rather than keeping an earlier setting.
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

                palSli15693.OptionsActivate options = palSli15693.OptionsActivate.SLI15693_RESET_TAGS;
                byte NumSlots = 54;
                byte AFI = 0x00;
                byte[] UIDIn = new byte[4]; //we will target all tags right now.
                byte UIDBitLength = 0;
                byte[] tagUID = null;
                byte More;

                // UIDBitLength is passed in and receives the output. When CheckSuccess throws, dat
                // keeps its initial Status -1 and the UID and More entries are never added.
                dat = CheckSuccess(CommObjects.Instance.m_iso3_ISO15693.ActivateCard(options, NumSlots, AFI, UIDIn, UIDBitLength, out UIDBitLength, out tagUID, out More));

                // Each ArgumentMap entry is a two-item list with the value first and its Type
                // second, the layout the result formatting expects.
                dat.ArgumentMap.Add("UID", new List<Object>() { tagUID, typeof(byte[]) });
                dat.ArgumentMap.Add("More", new List<Object>() { More, typeof(byte) });

            }
            catch (ISO15693Exception exc)
            {
                dat.Status = -1;
                dat.ErrorMessage = exc.Message;
                dat.ProcessingTime = "";
                return dat;
            }
            catch (Exception exce)
            {
                dat.Status = -1;
                dat.ErrorMessage = exce.Message;
                dat.ProcessingTime = "";
                return dat;
            }

            return dat;
        }

        public ISO15693Data StayQuiet(ISO15693Data sendData)
        {
            ISO15693Data dat = new ISO15693Data();
            dat.Status = -1;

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
                // If CheckSuccess throws, dat is not reassigned, so the object returned from the
                // catch below still has the Status -1 set above.
                dat = CheckSuccess(CommObjects.Instance.m_iso3_ISO15693.StayQuiet());
            }
            catch (ISO15693Exception exc)
            {
                dat.ErrorMessage = exc.Message;
                dat.ProcessingTime = "";
                return dat;
            }
            catch (Exception exce)
            {
                dat.Status = -1;
                dat.ErrorMessage = exce.Message;
                dat.ProcessingTime = "";
                return dat;
            }
            return dat;

        }

        /// <summary>
        /// Builds a new result whose ErrorMessage holds the status text even on success. Any status
        /// other than success or the two protocol-error cases is thrown as the prebuilt exception.
        /// </summary>
        private ISO15693Data CheckSuccess(Status_t status)
        {
            int pTime;
            ISO15693Data dat = new ISO15693Data();
            dat.Status = -1;
            ISO15693Exception ee = new ISO15693Exception(status);
            dat.ErrorMessage = ee.Message;

            if (status.Equals(BraviNor.Error_Gen.SUCCESS))
            {
                dat.Status = 0;
            }
            else if (status.Equals(BraviNor.Error_CompCode.PROCTOCOL_ERROR, BraviNor.Error_Param.RESPONSE_BUFFER_OVERFLOW))
            {
                dat.Status = 1; //error means multiple tags in the field
            }
            else if (status.Equals(BraviNor.Error_CompCode.PROCTOCOL_ERROR, BraviNor.Error_Param.UNEXPECTED_RESPONSE))
            {
                dat.Status = 1; //error means multiple tags in the field
            }
            else
            {
                CommObjects.Instance.m_hal.GetConfig(BraviNor.Hal.Config.RCPROCCONTIME, out pTime);
                dat.ProcessingTime = "";
                throw ee;
            }

            return dat;
        }

    }
}
