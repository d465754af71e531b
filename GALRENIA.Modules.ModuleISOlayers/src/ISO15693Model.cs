using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using ActionService;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleISOlayers
{
    /// <summary>
    /// Sends one ISO15693 request: the request flags (ISO15693-3) followed by the command code and
    /// its parameters as typed, and shows the card's answer.
    /// </summary>
    public class ISO15693Model : BaseModel, IISO15693Model
    {
        #region Request flags

        private const byte FLAG_SUB_CARRIER = 0x01;
        private const byte FLAG_DATA_RATE = 0x02;
        private const byte FLAG_INVENTORY = 0x04;
        private const byte FLAG_PROTOCOL_EXTENSION = 0x08;
        // Bits 5 and 6 mean Select and Address, or AFI and Nb_slots when the inventory flag is set.
        private const byte FLAG_SELECT_AFI = 0x10;
        private const byte FLAG_ADDRESS_NB_SLOTS = 0x20;
        private const byte FLAG_OPTION = 0x40;
        private const byte FLAG_RFU = 0x80;

        #endregion

        private readonly IProvider m_provider;

        private bool? m_SubCarrierFlag = false;
        private bool? m_DataRateFlag = true;
        private bool? m_InventoryFlag = true;
        private bool? m_ProtocolExtnFlag = false;
        private bool? m_SelectFlag = false;
        private bool? m_AddressFlag = false;
        private bool? m_AFIFlag = false;
        private bool? m_NBSlotsFlag = true;
        private bool? m_OptionFlag = false;
        private bool? m_RFU = false;
        private string m_SendData = "0100";
        private string m_RxData = "";

        /// <summary>
        /// The settings start as an inventory request in one slot at the high data rate.
        /// </summary>
        public ISO15693Model(IUnityContainer container)
            : base("ISO15693", container)
        {
            m_provider = container.Resolve<IProvider>("Provider");
        }

        #region Properties

        /// <summary>
        /// Two sub-carriers when set.
        /// </summary>
        public bool? SubCarrierFlag
        {
            get { return m_SubCarrierFlag; }
            set { m_SubCarrierFlag = value; Notify("SubCarrierFlag"); }
        }

        /// <summary>
        /// High data rate when set.
        /// </summary>
        public bool? DataRateFlag
        {
            get { return m_DataRateFlag; }
            set { m_DataRateFlag = value; Notify("DataRateFlag"); }
        }

        public bool? InventoryFlag
        {
            get { return m_InventoryFlag; }
            set { m_InventoryFlag = value; Notify("InventoryFlag"); }
        }

        public bool? ProtocolExtnFlag
        {
            get { return m_ProtocolExtnFlag; }
            set { m_ProtocolExtnFlag = value; Notify("ProtocolExtnFlag"); }
        }

        /// <summary>
        /// Used when the inventory flag is clear.
        /// </summary>
        public bool? SelectFlag
        {
            get { return m_SelectFlag; }
            set { m_SelectFlag = value; Notify("SelectFlag"); }
        }

        /// <summary>
        /// Used when the inventory flag is clear; the UID then follows the command code in the
        /// send data.
        /// </summary>
        public bool? AddressFlag
        {
            get { return m_AddressFlag; }
            set { m_AddressFlag = value; Notify("AddressFlag"); }
        }

        /// <summary>
        /// Used when the inventory flag is set; the AFI then follows the command code.
        /// </summary>
        public bool? AFIFlag
        {
            get { return m_AFIFlag; }
            set { m_AFIFlag = value; Notify("AFIFlag"); }
        }

        /// <summary>
        /// Used when the inventory flag is set: one slot when set, 16 slots when clear.
        /// </summary>
        public bool? NBSlotsFlag
        {
            get { return m_NBSlotsFlag; }
            set { m_NBSlotsFlag = value; Notify("NBSlotsFlag"); }
        }

        public bool? OptionFlag
        {
            get { return m_OptionFlag; }
            set { m_OptionFlag = value; Notify("OptionFlag"); }
        }

        public bool? RFU
        {
            get { return m_RFU; }
            set { m_RFU = value; Notify("RFU"); }
        }

        /// <summary>
        /// Command code and parameters as hex, without the flags byte.
        /// </summary>
        public string SendData
        {
            get { return m_SendData; }
            set { m_SendData = value; Notify("SendData"); }
        }

        public string RxData
        {
            get { return m_RxData; }
            set { m_RxData = value; Notify("RxData"); }
        }

        /// <summary>
        /// The flags byte the settings above give.
        /// </summary>
        public byte RequestFlags
        {
            get
            {
                byte flags = 0;
                if (SubCarrierFlag == true) flags |= FLAG_SUB_CARRIER;
                if (DataRateFlag == true) flags |= FLAG_DATA_RATE;
                if (ProtocolExtnFlag == true) flags |= FLAG_PROTOCOL_EXTENSION;
                if (InventoryFlag == true)
                {
                    flags |= FLAG_INVENTORY;
                    if (AFIFlag == true) flags |= FLAG_SELECT_AFI;
                    if (NBSlotsFlag == true) flags |= FLAG_ADDRESS_NB_SLOTS;
                }
                else
                {
                    if (SelectFlag == true) flags |= FLAG_SELECT_AFI;
                    if (AddressFlag == true) flags |= FLAG_ADDRESS_NB_SLOTS;
                }
                if (OptionFlag == true) flags |= FLAG_OPTION;
                if (RFU == true) flags |= FLAG_RFU;
                return flags;
            }
        }

        #endregion

        #region Commands

        private RelayCommand m_ExchangeCommand;

        public ICommand ExchangeCommand
        {
            get { return m_ExchangeCommand ?? (m_ExchangeCommand = new RelayCommand(ExecuteExchangeCommand, CanExecuteCommand)); }
        }

        private bool CanExecuteCommand(object arg)
        {
            return m_provider.CanExecuteISOlayersCommand();
        }

        private void ExecuteExchangeCommand(object arg)
        {
            byte[] data = HexStringConverter.StringToByteArray(SendData);
            byte[] frame = new byte[data.Length + 1];
            frame[0] = RequestFlags;
            Array.Copy(data, 0, frame, 1, data.Length);

            IsoLayersData sendData = new IsoLayersData();
            sendData.ArgumentMap.Add("Option", new List<object>() { 0, typeof(int) });
            sendData.ArgumentMap.Add("ExchangeBytes", new List<object>() { frame, typeof(byte[]) });

            IsoLayersData receivedData = m_provider.ExecuteISOlayersCommand("ISO15693_Exchange", sendData);

            if (receivedData != null && receivedData.Status == 0 && receivedData.ArgumentMap["pRxBuffer"][0] != null)
            {
                RxData = HexStringConverter.ByteArrayToString((byte[])receivedData.ArgumentMap["pRxBuffer"][0]);
            }
        }

        #endregion

        public override void Execute()
        {
        }

        /// <summary>
        /// Values are written in a fixed order that Deserialize reads back in the same order.
        /// </summary>
        public override void Serialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            formatter.Serialize(stream, SubCarrierFlag);
            formatter.Serialize(stream, DataRateFlag);
            formatter.Serialize(stream, InventoryFlag);
            formatter.Serialize(stream, ProtocolExtnFlag);
            formatter.Serialize(stream, SelectFlag);
            formatter.Serialize(stream, AddressFlag);
            formatter.Serialize(stream, AFIFlag);
            formatter.Serialize(stream, NBSlotsFlag);
            formatter.Serialize(stream, OptionFlag);
            formatter.Serialize(stream, RFU);
            formatter.Serialize(stream, SendData);
        }

        public override void Deserialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
        {
            SubCarrierFlag = (bool?)formatter.Deserialize(stream);
            DataRateFlag = (bool?)formatter.Deserialize(stream);
            InventoryFlag = (bool?)formatter.Deserialize(stream);
            ProtocolExtnFlag = (bool?)formatter.Deserialize(stream);
            SelectFlag = (bool?)formatter.Deserialize(stream);
            AddressFlag = (bool?)formatter.Deserialize(stream);
            AFIFlag = (bool?)formatter.Deserialize(stream);
            NBSlotsFlag = (bool?)formatter.Deserialize(stream);
            OptionFlag = (bool?)formatter.Deserialize(stream);
            RFU = (bool?)formatter.Deserialize(stream);
            SendData = (string)formatter.Deserialize(stream);
        }
    }
}
