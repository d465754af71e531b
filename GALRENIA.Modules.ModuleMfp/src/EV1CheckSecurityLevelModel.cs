/*
 * Runs a security-level check on a contactless card and shows the result as five pairs of
 * radio-button flags for the view. The command is built on first read and calls
 * ExecuteSecurityLevelCheck. That method creates fresh ActionService instances, resets the RF
 * field, activates the card and branches on the SAK byte the card returns. Some branches go on to
 * activate the card with protocol arguments, and one branch runs two L4 exchanges with a field
 * reset and re-activation between them. The only shared state is the ten nullable flags: they are
 * cleared before each check, and each path through the check raises at most one Set/Enable pair.
 * Whether the command may run is decided by the provider's CanExecuteMfpCommand.
 */
using System;
using System.Collections.Generic;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using System.Runtime.Serialization;
using System.IO;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleMfp.Core;
using System.Windows;
using System.Windows.Input;


namespace GALRENIA.Modules.ModuleMfp
{
    /// <summary>
    /// ModuleMfpModule registers this model as a container singleton under "Check Card Security
    /// Level ", the same string, trailing space included, that the constructor passes to the base
    /// class. Every resolve of that key therefore shares one instance and its flags.
    /// </summary>
    public class EV1CheckSecurityLevelModel : BaseModel, IEV1CheckSecurityLevelModel
    {
        /// <summary>
        /// Resolved by name in the constructor and used only to decide whether the command is
        /// enabled.
        /// </summary>
        private readonly IProvider m_provider;
        private readonly IUnityContainer m_container;
        /// <summary>
        /// These three service fields are assigned new ActionService objects at the start of every
        /// check, not in the constructor, so they stay null until the first check runs.
        /// </summary>
        private IMfpDao m_mfpService;
        private IIsoLayersDao m_ISOService;

        private IRwdDao m_rwdService;

        /// <summary>
        /// Backing field for the command: it is created once on first access and then reused.
        /// </summary>
        private RelayCommand m_Cmd_SecurityLevelCheck;
        /// <summary>
        /// Each level from 0 to 4 has a Set flag and an Enable flag, and the check raises both
        /// together. The true initial values never reach the view, because the constructor calls
        /// Reset_RadioButtons, which sets them all to false.
        /// </summary>
        private Nullable<Boolean> m_SL0RadioSet = true;
        private Nullable<Boolean> m_SL0RadioEnable = true;
        private Nullable<Boolean> m_SL1RadioSet = true;
        private Nullable<Boolean> m_SL1RadioEnable = true;
        private Nullable<Boolean> m_SL2RadioSet = true;
        private Nullable<Boolean> m_SL2RadioEnable = true;
        private Nullable<Boolean> m_SL3RadioSet = true;
        private Nullable<Boolean> m_SL3RadioEnable = true;
        private Nullable<Boolean> m_SL4RadioSet = true;
        private Nullable<Boolean> m_SL4RadioEnable = true;

        public EV1CheckSecurityLevelModel(IUnityContainer container)
            : base("Check Card Security Level ", container)
        {
            m_container = container;
            // The name must match the "Mfp Provider" registration in ModuleMfpModule. That
            // registration is a container singleton, so every model that resolves this name
            // receives the same Provider.
            m_provider = container.Resolve<IProvider>("Mfp Provider");

            // Every Set and Enable flag starts at false, so the view opens with no level chosen
            // until a check has run.
            Reset_RadioButtons();
        }

        public ICommand Cmd_SecurityLevelCheck
        {
            get
            {
                // The null-coalescing assignment builds the RelayCommand only on the first read.
                // Later reads return the same object, which pairs ExecuteSecurityLevelCheck with
                // the provider-based CanExecuteCommand.
                return m_Cmd_SecurityLevelCheck ??
                       (m_Cmd_SecurityLevelCheck =
                        new RelayCommand(ExecuteSecurityLevelCheck, CanExecuteCommand));
            }
        }

        /// <summary>
        /// Each property below follows the same pattern: the setter stores the value, then calls
        /// Notify with the property's own name as a string. When a property is renamed, that string
        /// must be renamed with it.
        /// </summary>
        public Nullable<Boolean> SL0RadioSet
        {
            get { return m_SL0RadioSet; }
            set
            {
                m_SL0RadioSet = value;
                this.Notify("SL0RadioSet");
            }
        }
        public Nullable<Boolean> SL0RadioEnable
        {
            get { return m_SL0RadioEnable; }
            set
            {
                m_SL0RadioEnable = value;
                this.Notify("SL0RadioEnable");
            }
        }
        public Nullable<Boolean> SL1RadioSet
        {
            get { return m_SL1RadioSet; }
            set
            {
                m_SL1RadioSet = value;
                this.Notify("SL1RadioSet");
            }
        }
       public  Nullable<Boolean> SL1RadioEnable
        {
            get { return m_SL1RadioEnable; }
            set
            {
                m_SL1RadioEnable = value;
                this.Notify("SL1RadioEnable");
            }
        }
        public Nullable<Boolean> SL2RadioSet
        {
            get { return m_SL2RadioSet; }
            set
            {
                m_SL2RadioSet = value;
                this.Notify("SL2RadioSet");
            }
        }
        public Nullable<Boolean> SL2RadioEnable
        {
            get { return m_SL2RadioEnable; }
            set
            {
                m_SL2RadioEnable = value;
                this.Notify("SL2RadioEnable");
            }
        }
        public Nullable<Boolean> SL3RadioSet
        {
            get { return m_SL3RadioSet; }
            set
            {
                m_SL3RadioSet = value;
                this.Notify("SL3RadioSet");
            }
        }
       public Nullable<Boolean> SL3RadioEnable
        {
            get { return m_SL3RadioEnable; }
            set
            {
                m_SL3RadioEnable = value;
                this.Notify("SL3RadioEnable");
            }
        }
        public Nullable<Boolean> SL4RadioSet
        {
            get { return m_SL4RadioSet; }
            set
            {
                m_SL4RadioSet = value;
                this.Notify("SL4RadioSet");
            }
        }
        public Nullable<Boolean> SL4RadioEnable
        {
            get { return m_SL4RadioEnable; }
            set
            {
                m_SL4RadioEnable = value;
                this.Notify("SL4RadioEnable");
            }
        }




        /// <summary>
        /// Has no body: the check runs only through Cmd_SecurityLevelCheck, not through Execute.
        /// </summary>
        public override void Execute()
        {
        }
        

        /// <summary>
        /// Writes nothing to the stream, and Deserialize reads nothing back, so the radio flags are
        /// not saved or restored with the model.
        /// </summary>
        public override void Serialize(Stream stream, IFormatter formatter)
        {
        }

        public override void Deserialize(Stream stream, IFormatter formatter)
        {
        }



        #region Private and Protected Method

        /// <summary>
        /// The argument is ignored. The result comes straight from the shared provider, so the
        /// button's enabled state follows the provider rather than this model.
        /// </summary>
        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteMfpCommand();
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Lowers the Set and Enable flags of all five levels through their property setters, which
        /// means ten Notify calls. The constructor and every check call this.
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
        #endregion

        #region Executers

        /// <summary>
        /// The result is given only through the flags. If the first ActivateIdle fails, or any
        /// status check in the SAK 0x20 path fails, no flag is raised and all levels stay cleared.
        /// The final RFReset still runs on those paths.
        /// </summary>
        private void ExecuteSecurityLevelCheck(object arg)
        {
            IsoLayersData ISOLayerresultdata= new IsoLayersData();
            IsoLayersData ISOLayerresultdata2 = new IsoLayersData();
            IsoLayersData ISOLayerresultdata3 = new IsoLayersData();
            IsoLayersData ISOLayerresultdata4 = new IsoLayersData();
            IsoLayersData ISOLayerresultdata5 = new IsoLayersData();
             RwdData RwdResultData = new RwdData();


            // A new ActionService object is created for each of the three service fields on every
            // run, so no service object is carried over between checks.
            m_ISOService = new ActionService.ActionService();
            m_mfpService = new ActionService.ActionService();
            m_rwdService = new ActionService.ActionService();

            // The RF field is reset before the flags are cleared and the card is activated, so
            // each check starts from a fresh field.
            m_rwdService.RFReset(RwdResultData);
            Reset_RadioButtons();
            // Each ArgumentMap entry is a list holding a value followed by its type. Here
            // ActivateIdle receives DisableLoging set to false. The same request map is used again
            // for the second ActivateIdle further down.
            IsoLayersData ISOLayerdata=new IsoLayersData();
            ISOLayerdata.ArgumentMap.Add("DisableLoging", new List<object>
                                                               {
                                                                   false,
                                                                   typeof (bool),

                                                               });

            ISOLayerresultdata = m_ISOService.ActivateIdle(ISOLayerdata);
            if (ISOLayerresultdata.Status == (int)status_codes.DR_OK)
            {
                // The first element of the "SAK" entry is unboxed to byte, so the service must
                // store it as a byte. Its value selects one of the four cases below.
                byte bytesaklvar = (byte)ISOLayerresultdata.ArgumentMap["SAK"][0];
                switch (bytesaklvar)
                {
                    // SAK 0x20: the card is activated with Fsdi 8 and with Cid, Dri and Dsi set to
                    // 0. Two frames are then exchanged, and the first byte of the second response
                    // decides between levels 0, 3 and 4.
                    case (byte)0x20:
                        ISOLayerresultdata2.ArgumentMap.Add("Fsdi", new List<object>
                                                 {
                                                     Convert.ToByte(8),
                typeof (byte)

                                                 });
                        ISOLayerresultdata2.ArgumentMap.Add("Cid", new List<object>
                                                 {
                                                     Convert.ToByte(00),
                typeof (byte)

                                                 });
                        ISOLayerresultdata2.ArgumentMap.Add("Dri", new List<object>
                                                 {
                                                     Convert.ToByte(00),
                typeof (byte)
                                                 });
                        ISOLayerresultdata2.ArgumentMap.Add("Dsi", new List<object>
                                                 {
                                                     Convert.ToByte(00),
                typeof (byte)

                                                 });
                        ISOLayerresultdata3 = m_ISOService.ActivateCard(ISOLayerresultdata2);
                        if (ISOLayerresultdata3.Status == (int)status_codes.DR_OK)
                        {
                            Byte[] sentdata = new byte[17] {0x42, 0x01, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};
                            // The output of GetProtocolParams goes straight into SetProtocol.
                            // Whether the check continues is decided by the ExchangeL4 status
                            // further down, not by these two calls.
                            ISOLayerresultdata3 = m_ISOService.GetProtocolParams(ISOLayerresultdata2);
                            ISOLayerresultdata3 = m_ISOService.SetProtocol(ISOLayerresultdata3);
                            sentdata[0] = 0x42;
                            sentdata[1] = 0x01;
                            // The exchange arguments are added to the same map that still holds
                            // Fsdi, Cid, Dri and Dsi: option 1, the 17-byte frame, CRC on receive
                            // and transmit, and NoOfBits 0. That full map is later passed to the
                            // second ActivateCard as well.
                            ISOLayerresultdata2.ArgumentMap.Add("OPTION", new List<object>
                                                 {
                                                     Convert.ToByte(1),
                typeof (byte)});
                            ISOLayerresultdata2.ArgumentMap.Add("TxData", new List<object>
                                                 {
                                                     sentdata,
                typeof (byte[])});
                            ISOLayerresultdata2.ArgumentMap.Add("RXCRC", new List<object>
                                                 {
                                                     true,
                typeof (bool)});
                            ISOLayerresultdata2.ArgumentMap.Add("TXCRC", new List<object>
                                                 {
                                                     true,
                typeof (bool)});
                            ISOLayerresultdata2.ArgumentMap.Add("NoOfBits", new List<object>
                                                 {
                                                     Convert.ToByte(00),
                typeof (byte)
                                                 });

                            ISOLayerresultdata4 = m_ISOService.ExchangeL4(ISOLayerresultdata2);
                            if (ISOLayerresultdata4.Status == (int)status_codes.DR_OK)
                            {
                                Byte[] receiveddata = null;
                                // The first response is read from RxData. The field is then reset
                                // and the card is taken through ActivateIdle and ActivateCard
                                // again before the second frame is sent.
                                receiveddata = (byte[])ISOLayerresultdata4.ArgumentMap["RxData"][0];
  m_rwdService.RFReset(RwdResultData);

                                ISOLayerresultdata = m_ISOService.ActivateIdle(ISOLayerdata);
                                if (ISOLayerresultdata.Status == (int)status_codes.DR_OK)
                                {
                                    ISOLayerresultdata3 = m_ISOService.ActivateCard(ISOLayerresultdata2);
                                    if (ISOLayerresultdata3.Status == (int)status_codes.DR_OK)
                                    {
                                        // The second frame is 19 bytes long, and only its first
                                        // two bytes are non-zero.
                                        Byte[] sentdata1 = new byte[19] { 0xA8, 0x02, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                                        sentdata1[0] = 0xA8;
                                        sentdata1[1] = 0x02;
                                        // TxData is removed and then added again, so that the
                                        // second ExchangeL4 carries the 19-byte frame while every
                                        // other argument stays the same.
                                        ISOLayerresultdata2.ArgumentMap.Remove("TxData");
                                        ISOLayerresultdata2.ArgumentMap.Add("TxData", new List<object>
                                                 {
                                                     sentdata1,
                typeof (byte[])});

                                        ISOLayerresultdata5 = m_ISOService.ExchangeL4(ISOLayerresultdata2);
                                        if (ISOLayerresultdata5.Status == (int)status_codes.DR_OK)
                                        {
                                            receiveddata = (byte[])ISOLayerresultdata5.ArgumentMap["RxData"][0];
                                            // The first response byte picks the level. For
                                            // example, 0x0B sets level 3, 0x90 sets level 0, and
                                            // any other value, such as 0x91, sets level 4.
                                            if (receiveddata[0] == (byte)0x0B)
                                            {
                                                SL3RadioEnable = true;
                                                SL3RadioSet = true;
                                            }
                                            else if (receiveddata[0] == (byte)0x90)
                                            {

                                                SL0RadioEnable = true;
                                                SL0RadioSet = true;

                                            }
                                            else
                                            {

                                                SL4RadioEnable = true;
                                                SL4RadioSet = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // SAK 0x10 or 0x11 sets level 2 directly, without sending any further command
                    // to the card.
                    case (byte)0x10:
                    case (byte)0x11:
                        SL2RadioEnable = true;
                        SL2RadioSet = true;
                        break;
                    // SAK 0x08 or 0x18 uses the same activation arguments as the 0x20 case. If
                    // ActivateCard succeeds, level 1 is set; if it fails, level 4 is set.
                    case (byte)0x08:
                    case (byte)0x18:
                        ISOLayerresultdata2.ArgumentMap.Add("Fsdi", new List<object>
                                                 {
                                                     Convert.ToByte(8),
                typeof (byte)

                                                 });
                        ISOLayerresultdata2.ArgumentMap.Add("Cid", new List<object>
                                                 {
                                                     Convert.ToByte(00),
                typeof (byte)

                                                 });
                        ISOLayerresultdata2.ArgumentMap.Add("Dri", new List<object>
                                                 {
                                                     Convert.ToByte(00),
                typeof (byte)
                                                 });
                        ISOLayerresultdata2.ArgumentMap.Add("Dsi", new List<object>
                                                 {
                                                     Convert.ToByte(00),
                typeof (byte)

                                                 });

                        ISOLayerresultdata3 = m_ISOService.ActivateCard(ISOLayerresultdata2);
                        if (ISOLayerresultdata3.Status == (int)status_codes.DR_OK)
                        {
                            SL1RadioEnable = true;
                            SL1RadioSet = true;
                        }
                        else
                        {
                            SL4RadioEnable = true;
                            SL4RadioSet = true;
                        }
                        break;
                    // Any other SAK value sets level 4.
                    default:
                        SL4RadioEnable = true;
                        SL4RadioSet = true;
                        break;

                }

            }

            // Runs after every branch, including when the first activation failed, so each check
            // ends with the RF field reset.
            m_rwdService.RFReset(RwdResultData);

        }
        #endregion
    }
}
