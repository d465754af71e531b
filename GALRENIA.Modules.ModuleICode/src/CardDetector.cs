/*
 * Finds ISO15693 cards and reads inventory data through the reader service. Detection first sets
 * the reader protocol and resets the RF field through a model resolved from the container. It then
 * loops: it activates a card, turns its UID into a hex string, and sends the card a StayQuiet so
 * the next activation can answer with a different card. DetectedCardInvRead picks one of four
 * inventory-read calls from flags in the request and stores the first returned byte in m_mData.
 * Start_sc and Stop_sc switch the security-challenge mode on and off around the callers' loops.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using Microsoft.Practices.Unity;
using GALRENIA.Resources;
using GALRENIA.Modules.ModuleRwd;
using System.Threading;


namespace GALRENIA.Modules.ModuleICode
{
    public class CardDetector
    {
        /// <summary>
        /// Backing list for HeaderColumnList. The setter replaces the whole list, so callers
        /// holding the old reference will not see later changes.
        /// </summary>
        private List<int> iHeaderCount = new List<int>();
        private readonly IMfpDao m_mfpService;
        private readonly ITypeBDao m_typebService;
        private readonly IICodeDao m_iCodeService;
        private readonly IUnityContainer m_container;
        /// <summary>
        /// Last byte returned by a successful inventory read. It is never reset, so a failed read
        /// returns the previous value, or 0 before any read has succeeded.
        /// </summary>
        public byte m_mData;

        public CardDetector(IUnityContainer container)
        {
            m_container = container;
            // Each service interface gets its own new ActionService instance, not one shared
            // object.
            m_mfpService = new ActionService.ActionService();
            m_typebService = new ActionService.ActionService();
            m_iCodeService = new ActionService.ActionService();
        }

        public List<int> HeaderColumnList
        {
            get { return iHeaderCount; }
            set { iHeaderCount = value; }
        }

        /// <summary>
        /// Builds a new list on every get: 80 entries, each the hex text of the single byte 0. Each
        /// detected card starts with this blank memory view.
        /// </summary>
        public List<string> UserMemory
        {
            get
            {
                byte[] emptymem = new byte[] { 0 };
                List<string> mem = new List<string>();
                for (int i = 0; i < 80; i++)
                {
                    mem.Add(HexStringConverter.ByteArrayToString2(emptymem, MaskType.Hex));
                }
                return mem;
            }
        }

        #region TypeB

        /// <summary>
        /// Returns one entry for each card that answered activation and then accepted StayQuiet.
        /// Entries are numbered from 1 in activation order.
        /// </summary>
        public List<ICodeInventoryData> DetectCardTypeISO15693(ICodeData sendData)
        {

            // The returned status is not checked here. Callers apply the same protocol first and
            // test its status themselves.
            ApplyProtocol(CardType.TYPE_ISO15693);

            // Advances once per successful activation, even when no card entry is added, so the
            // numbers in the list can have gaps.
            int index = 1;
            List<ICodeInventoryData> detectedCardList = new List<ICodeInventoryData>();
            string sUID = "";
            string temp = "";
            bool bLoop = true;

            // Resets the RF field before the first activation so the loop starts from a fresh
            // state.
            var cmdResetObj = m_container.Resolve<IMICOREModel>();
            cmdResetObj.Cmd_RfResetCommand.Execute(null);

            while (bLoop)
            {
                //call the servicelayer
                ICodeData dataObj = m_iCodeService.ActivateCard(sendData);


                // A non-zero activation status ends the loop, and the cards collected so far are
                // returned.
                if (dataObj.Status != 0)
                {
                    break;
                }
                else
                {
                    if (dataObj.ArgumentMap["UID"][0] != null)
                    {
                        // Clones before reversing so the byte array inside the response map is not
                        // changed. The reversed copy lists the last received byte first, e.g.
                        // {0x01, 0x02} becomes {0x02, 0x01} before hex conversion.
                        byte[] uID = (byte[])(dataObj.ArgumentMap["UID"][0] as byte[]).Clone();
                        Array.Reverse(uID);
                        if (uID.Length > 0)
                        {
                            sUID = uID.ByteArrayToString2(MaskType.Hex);
                        }

                        temp = StaticViewModel.GetCardFamilyLabel(sUID);

                        // When the More flag is anything but 1, this pass is the last. The current
                        // card is still quieted and added before the loop exits.
                        if (Convert.ToInt16(dataObj.ArgumentMap["More"][0]) != 1)
                            bLoop = false;

                        // A card is added only if StayQuiet succeeds, which is why every added
                        // entry is marked Quiet.
                        dataObj = m_iCodeService.StayQuiet(sendData);
                        if (dataObj.Status == 0)
                        {
                            detectedCardList.Add(new ICodeInventoryData(index, temp, sUID, ICodeInventoryModel.State.Quiet, false, UserMemory));
                        }
                    }

                    index++;
                }
            }

            // Waits 100 ms after the loop, before handing back the list.
            Thread.Sleep(100);

            return detectedCardList;
        }


        /// <summary>
        /// Reads the four request fields with Convert, so the map must hold all four keys. Values
        /// outside the byte range make Convert.ToByte throw.
        /// </summary>
        public byte DetectedCardInvRead(ICodeData sendData)
        {
            ICodeData dataObj = null;

            byte firstblock = Convert.ToByte(sendData.ArgumentMap["InvFirstBlock"][0]);
            byte noofblocks = Convert.ToByte(sendData.ArgumentMap["InvNoOfBlock"][0]);
            bool fastInvread = Convert.ToBoolean(sendData.ArgumentMap["FastInvRead"][0]);
            bool invpageread = Convert.ToBoolean(sendData.ArgumentMap["InvPageRead"][0]);

            // Both flags set selects the fast page read. Otherwise fast read takes priority over
            // page read, and with neither flag set a plain inventory read is used.
            if ((fastInvread == true) && (invpageread != false))
            {
                dataObj = m_iCodeService.FastInventoryPageRead(sendData);
            }
            else if (fastInvread)
            {
                dataObj = m_iCodeService.FastInventoryRead(sendData);
            }
            else if (invpageread)
            {
                dataObj = m_iCodeService.InventoryPageRead(sendData);
            }
            else
                dataObj = m_iCodeService.InventoryRead(sendData);

            if (dataObj.Status == 0)
            {
                // Only the first byte of mData is kept. An empty array makes First() throw.
                byte[] readData = (byte[])(dataObj.ArgumentMap["mData"][0] as byte[]).Clone();
                m_mData = readData.ToList().First();
            }
            return m_mData;
        }


        /// <summary>
        /// Sends one protocol key, chosen by type, to the reader service. Any type other than the
        /// three named ones sends "NONE". Callers decide whether to continue from the returned
        /// Status.
        /// </summary>
        public CardTypeBData ApplyProtocol(CardType type)
        {
            CardTypeBData result = new CardTypeBData();
            CardTypeBData data = new CardTypeBData();

            // Each map entry is a list of a value and its type, here true and typeof(bool).
            if (type == CardType.TYPE_A)
                data.ArgumentMap.Add("TYPE_A", new List<object> { true, typeof(bool) });
            else
                if (type == CardType.TYPE_ISO15693)
                    data.ArgumentMap.Add("TYPE_ISO15693", new List<object> { true, typeof(bool) });
                else
                    if (type == CardType.TYPE_EPCUID)
                        data.ArgumentMap.Add("TYPE_EPCUID", new List<object> { true, typeof(bool) });
                    else
                        data.ArgumentMap.Add("NONE", new List<object> { true, typeof(bool) });

            result = m_typebService.ApplyPrtocolSettings(data);

            return result;
        }

        #endregion TypeB

        #region SecurityChallenge

        public void Start_sc()
        {
            m_mfpService.StartL3_SC();
        }

        public void Stop_sc()
        {
            m_mfpService.StopL3_SC();
        }

        #endregion SecurityChallenge
    }
}
