/*
 * Works out which security level, 0 to 4, a card in the reader field is at, and shows the answer
 * through ten bindable nullable-bool flags, one Set and one Enable flag per level. The command
 * from Cmd_SecurityLevelCheck runs ExecuteSecurityLevelCheck only while the provider resolved in
 * the constructor allows it. That method resets the RF field, clears every flag, activates the
 * card and branches on the SAK byte it returns, sending up to three further exchanges for SAK
 * 0x20. At most one level's pair ends up true, and none if activation fails; RFReset runs again
 * after the switch.
 */
using System.Collections.Generic;
using Microsoft.Practices.Unity;
using System.IO;
using System.Runtime.Serialization;
using ActionService;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Composite.Events;

using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Windows.Input;

namespace GALRENIA.Modules.ModuleMfp
{
    public class CheckSecurityLevelModel : BaseModel, ICheckSecurityLevelModel
    {
        /// <summary>
        /// Resolved once by the registration name Mfp_Provider; its only use here is to decide
        /// whether the check command may run.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        /// <summary>
        /// These service fields stay null until the first check run, which gives each one a new
        /// ActionService instance every time.
        /// </summary>
        private IMfpDao m_mfpService;
        private IIsoLayersDao m_ISOService;
        private IRwdDao m_rwdService;

        /// <summary>
        /// Created on the first read of Cmd_SecurityLevelCheck and reused afterwards, so the view
        /// always binds to the same command object.
        /// </summary>
        private RelayCommand m_Cmd_SecurityLevelCheck;

        /// <summary>
        /// The true initializers never show: the constructor calls Reset_RadioButtons, so every Set
        /// and Enable flag starts out false.
        /// </summary>
        private bool? m_SL0RadioSet = true;
        private bool? m_SL0RadioEnable = true;

        private bool? m_SL1RadioSet = true;
        private bool? m_SL1RadioEnable = true;

        private bool? m_SL2RadioSet = true;
        private bool? m_SL2RadioEnable = true;

        private bool? m_SL3RadioSet = true;
        private bool? m_SL3RadioEnable = true;

        private bool? m_SL4RadioSet = true;
        private bool? m_SL4RadioEnable = true;


        /// <summary>
        /// The base class receives the Check Security Level header text. The container is stored
        /// before the provider is resolved from it, and the flags are cleared last.
        /// </summary>
        public CheckSecurityLevelModel(IUnityContainer container)
            : base(MfpCommandNames.Mfp_Header_CheckSecurityLevel, container)
        {
            m_container = container;
            m_provider = m_container.Resolve<IProvider>(MfpCommandNames.Mfp_Provider);
            Reset_RadioButtons();
        }

        public ICommand Cmd_SecurityLevelCheck
        {
            get
            {
                return m_Cmd_SecurityLevelCheck ??
                    (m_Cmd_SecurityLevelCheck = new RelayCommand(ExecuteSecurityLevelCheck, CanExecuteCommand));
            }
        }

        #region SLRadioButtons

        /// <summary>
        /// Each setter stores the value and calls Notify with the property name without comparing
        /// it to the old value, so assigning an unchanged value still notifies; the other nine
        /// level properties follow the same pattern.
        /// </summary>
        public bool? SL0RadioSet
        {
            get
            {
                return m_SL0RadioSet;
            }
            set
            {
                m_SL0RadioSet = value;
                
                Notify("SL0RadioSet");
            }
        }

        public bool? SL0RadioEnable
        {
            get
            {
                return m_SL0RadioEnable;
            }
            set
            {
                m_SL0RadioEnable = value;

                Notify("SL0RadioEnable");
            }
        }

        public bool? SL1RadioSet
        {
            get
            {
                return m_SL1RadioSet;
            }
            set
            {
                m_SL1RadioSet = value;

                Notify("SL1RadioSet");
            }
        }

        public bool? SL1RadioEnable
        {
            get
            {
                return m_SL1RadioEnable;
            }
            set
            {
                m_SL1RadioEnable = value;

                Notify("SL1RadioEnable");
            }
        }

        public bool? SL2RadioSet
        {
            get
            {
                return m_SL2RadioSet;
            }
            set
            {
                m_SL2RadioSet = value;

                Notify("SL2RadioSet");
            }
        }

        public bool? SL2RadioEnable
        {
            get
            {
                return m_SL2RadioEnable;
            }
            set
            {
                m_SL2RadioEnable = value;

                Notify("SL2RadioEnable");
            }
        }

        public bool? SL3RadioSet
        {
            get
            {
                return m_SL3RadioSet;
            }
            set
            {
                m_SL3RadioSet = value;

                Notify("SL3RadioSet");
            }
        }

        public bool? SL3RadioEnable
        {
            get
            {
                return m_SL3RadioEnable;
            }
            set
            {
                m_SL3RadioEnable = value;

                Notify("SL3RadioEnable");
            }
        }

        public bool? SL4RadioSet
        {
            get
            {
                return m_SL4RadioSet;
            }
            set
            {
                m_SL4RadioSet = value;

                Notify("SL4RadioSet");
            }
        }

        public bool? SL4RadioEnable
        {
            get
            {
                return m_SL4RadioEnable;
            }
            set
            {
                m_SL4RadioEnable = value;

                Notify("SL4RadioEnable");
            }
        }
        #endregion

        /// <summary>
        /// Left empty; the level check runs only through Cmd_SecurityLevelCheck.
        /// </summary>
        public override void Execute()
        {
        }

        /// <summary>
        /// Nothing is written or read here or in Deserialize, so the detected level is not kept
        /// across serialization.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }

        /// <summary>
        /// The command argument is ignored; whether the command can run depends entirely on the
        /// provider.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteMfpCommand();
        }

        /// <summary>
        /// Clears both flags for all five levels. It runs from the constructor and again at the
        /// start of every check, so a failed activation leaves no level from an earlier run
        /// showing.
        /// </summary>
        public void Reset_RadioButtons()
        {
            SL0RadioSet = false;
            SL0RadioEnable = false;

            SL1RadioSet = false;
            SL1RadioEnable = false;

            SL2RadioSet = false;
            SL2RadioEnable = false;

            SL3RadioSet = false;
            SL3RadioEnable = false;

            SL4RadioSet = false;
            SL4RadioEnable = false;
        }

        /// <summary>
        /// Probes the card step by step and sets one level pair once a probe decides, or none when
        /// activation or a later exchange fails. Every break leaves only the switch, so the closing
        /// RFReset still runs.
        /// </summary>
        private void ExecuteSecurityLevelCheck(object arg)
        {
            // OutData is overwritten by each service call and holds the latest reply. Act_RATS
            // first collects activation parameters and later the exchange settings, growing as the
            // 0x20 branch proceeds.
            IsoLayersData OutData = new IsoLayersData();
            IsoLayersData InData = new IsoLayersData();
            IsoLayersData Act_RATS = new IsoLayersData();
            IsoLayersData Exc_Data = new IsoLayersData();

            ActionService.IsoLayersData fuc_FWT_Data = new IsoLayersData();
            RwdData Rwd_InData = new RwdData();            

            // Fresh service objects for every run, one per interface field.
            m_ISOService = new ActionService.ActionService();
            m_mfpService = new ActionService.ActionService();
            m_rwdService = new ActionService.ActionService();
            // The field is reset once here, before any activation, and again after the switch.
            m_rwdService.RFReset(Rwd_InData);

            Reset_RadioButtons();

            // Each ArgumentMap entry is a two-item list: the value followed by its Type. InData is
            // reused unchanged for the reactivation in the 0x20 branch.
            InData.ArgumentMap.Add("DisableLoging", new List<object> { false, typeof(bool) });
            OutData = m_ISOService.ActivateIdle(InData);
            // Any nonzero status skips the switch and leaves all flags false.
            if (OutData.Status == 0)
            {
                // The first item of the SAK entry must be a boxed byte, because unboxing to byte
                // fails for any other stored type.
                byte uiCmdSAK = (byte)OutData.ArgumentMap["SAK"][0];
                // SAK 0x10 or 0x11 gives level 2 at once. 0x08 or 0x18 gives level 1 or 4,
                // depending on card activation. 0x20 runs exchanges. Any other value, such as
                // 0x00, gives level 4.
                switch (uiCmdSAK)
                {
                    case 0x10:
                    case 0x11:
                        {
                            SL2RadioEnable = true;
                            SL2RadioSet = true;
                            break;
                        }
                    case 0x08:
                    case 0x18:
                        {
                            // Activation parameters are Fsdi 0x08 and zero for Cid, Dri and Dsi;
                            // the 0x20 branch adds the same four entries.
                            Act_RATS.ArgumentMap.Add("Fsdi", new List<object> { (byte)0x08, typeof(byte) });
                            Act_RATS.ArgumentMap.Add("Cid", new List<object> { (byte)0x00, typeof(byte) });
                            Act_RATS.ArgumentMap.Add("Dri", new List<object> { (byte)0x00, typeof(byte) });
                            Act_RATS.ArgumentMap.Add("Dsi", new List<object> { (byte)0x00, typeof(byte) });
                            // A successful activation with these parameters marks level 1. A
                            // nonzero status marks level 4 rather than leaving the result empty.
                            OutData = m_ISOService.ActivateCard(Act_RATS);
                            if (OutData.Status == 0)
                            {
                                SL1RadioEnable = true;
                                SL1RadioSet = true;
                            }
                            else
                            {
                                SL4RadioEnable = true;
                                SL4RadioSet = true;
                            }
                        }
                        break;
                    // Up to three exchanges decide here. A one-byte 0x90 reply to the first gives
                    // level 3. An eight-byte reply starting 0xAF to the second gives level 4.
                    // Otherwise the card is reactivated, and a third reply starting 0x0B gives
                    // level 3 while any other non-empty reply gives level 0.
                    case 0x20:
                        {
                            Act_RATS.ArgumentMap.Add("Fsdi", new List<object> { (byte)0x08, typeof(byte) });
                            Act_RATS.ArgumentMap.Add("Cid", new List<object> { (byte)0x00, typeof(byte) });
                            Act_RATS.ArgumentMap.Add("Dri", new List<object> { (byte)0x00, typeof(byte) });
                            Act_RATS.ArgumentMap.Add("Dsi", new List<object> { (byte)0x00, typeof(byte) });
                            OutData = m_ISOService.ActivateCard(Act_RATS);
                            if (OutData.Status != 0)
                            {
                                // Ends the switch with no level set; the final RFReset still runs.
                                break;
                            }
                            else
                            {
                                // Seventeen bytes are sent with only the first two set; the
                                // remaining fifteen stay zero.
                                byte[] TxData = new byte[17];
                                //Fsid,DID,FWI/SFGI
                                //Command 1  (PPS Request Get protocol parameters - 2KL3 3.3.3 Figure 7)
                                
                                fuc_FWT_Data = m_ISOService.GetProtocolParams(Act_RATS);
                                // The parameters read with Act_RATS are passed to SetProtocol
                                // before the first exchange.
                                fuc_FWT_Data = m_ISOService.SetProtocol(fuc_FWT_Data);
                                TxData[0] = 0x42;
                                TxData[1] = 0x01;
                                // From here Act_RATS also carries exchange settings. CRC on send
                                // and receive and NoOfBits 0 stay in force for all later
                                // exchanges, while OPTION and TxData are replaced for each
                                // exchange.
                                Act_RATS.ArgumentMap.Add("OPTION", new List<object> { (byte)0x01, typeof(byte) });
                                Act_RATS.ArgumentMap.Add("TxData", new List<object> { TxData, typeof(byte[]) });
                                Act_RATS.ArgumentMap.Add("RXCRC", new List<object> { true, typeof(bool) });
                                Act_RATS.ArgumentMap.Add("TXCRC", new List<object> { true, typeof(bool) });
                                Act_RATS.ArgumentMap.Add("NoOfBits", new List<object> { (byte)0x00, typeof(byte) });
                                
                                OutData = m_ISOService.ExchangeL4(Act_RATS);

                                // A failed exchange ends the switch with no level.
                                if (OutData.Status != 0)
                                {
                                    break;
                                }

                                byte[] receivedData = null;
                                receivedData = (byte[])OutData.ArgumentMap["RxData"][0];
                                // Only a reply of exactly one byte equal to 0x90 means level 3. A
                                // longer reply, even one starting with 0x90, goes on to the next
                                // probe.
                                if (receivedData.Length == 1)
                                {
                                    if (receivedData[0] == 0x90)
                                    {
                                        SL3RadioEnable = true;
                                        SL3RadioSet = true;
                                        break;
                                    }
                                }

                                // For the second probe, OPTION and TxData are removed before being
                                // added again so each key keeps a single entry; the payload is the
                                // single byte 0x60.
                                byte[] fuc_Clear_RFIDBuffer = new byte[1];
                                Act_RATS.ArgumentMap.Remove("TxData");
                                Act_RATS.ArgumentMap.Remove("OPTION");

                                fuc_Clear_RFIDBuffer[0] = 0x60;
                                Act_RATS.ArgumentMap.Add("OPTION", new List<object> { (byte)0x00, typeof(byte) });
                                Act_RATS.ArgumentMap.Add("TxData", new List<object> { fuc_Clear_RFIDBuffer, typeof(byte[]) });

                                OutData = m_ISOService.ExchangeL4(Act_RATS);
                                if (OutData.Status != 0)
                                {
                                    break;
                                }

                                receivedData = (byte[])OutData.ArgumentMap["RxData"][0];
                                // Both conditions are needed for level 4: eight bytes long and
                                // starting with 0xAF. Anything else falls through to reactivation.
                                if (receivedData.Length == 8)
                                {
                                    if (receivedData[0] == 0xAF)
                                    {
                                        SL4RadioEnable = true;
                                        SL4RadioSet = true;
                                        break;
                                    }
                                }

                                // The field is reset and the card is activated again with the
                                // original InData and the now extended Act_RATS before the last
                                // probe; failure of either step ends with no level.
                                m_rwdService.RFReset(Rwd_InData);

                                OutData = m_ISOService.ActivateIdle(InData);
                                if (OutData.Status != 0)
                                {
                                    break;
                                }
                                OutData = m_ISOService.ActivateCard(Act_RATS);
                                if (OutData.Status != 0)
                                {
                                    break;
                                }

                                // After both writes to index 1, the buffer holds 0xA8, 0x90 and
                                // seventeen zero bytes. OPTION stays 0 from the previous probe.
                                byte[] fuc_AESKeyCommand = new byte[19];
                                fuc_AESKeyCommand[0] = 0xA8;
                                fuc_AESKeyCommand[1] = 0x02;
                                fuc_AESKeyCommand[1] = (byte)0x90;                                
                                Act_RATS.ArgumentMap.Remove("TxData");
                                Act_RATS.ArgumentMap.Add("TxData", new List<object> { fuc_AESKeyCommand, typeof(byte[]) });

                                OutData = m_ISOService.ExchangeL4(Act_RATS);

                                // A failed exchange or an empty reply leaves the switch with no
                                // level set.
                                if (OutData.Status != 0)
                                {
                                    break;
                                }
                                receivedData = (byte[])OutData.ArgumentMap["RxData"][0];
                                if (receivedData == null || receivedData.Length == 0)
                                {
                                    break;
                                }
                                // A first byte of 0x0B means level 3; any other non-empty reply,
                                // say 0x90, falls to level 0.
                                if (receivedData[0] == 0x0B)
                                {
                                    SL3RadioEnable = true;
                                    SL3RadioSet = true;
                                    break;
                                }
                                SL0RadioEnable = true;
                                SL0RadioSet = true;
                                break;
                            }
                        }
                    // Reached only by SAK values not listed above; level 4 is set without any
                    // further exchange.
                    default:
                        SL4RadioEnable = true;
                        SL4RadioSet = true;
                        break;
                }
            }

            // Second reset, with the same RwdData object, which nothing in this method fills.
            m_rwdService.RFReset(Rwd_InData);
        }
    }
}
