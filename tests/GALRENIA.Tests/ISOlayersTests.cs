using System;
using System.Collections.Generic;
using ActionService;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The protocol layer jobs on the Simulate reader: each call goes to the ActionService method
    /// that the ISOlayers Provider maps the model's command name to, with the arguments the model
    /// builds. The reader is one shared singleton, so these tests run in the reader collection.
    /// </summary>
    [Collection("Reader")]
    public class ISOlayersTests : IDisposable
    {
        // The simulated DESFire card: UID 53 72 05 E8 4B 36 90, ATQA 44 03, SAK 20.
        private static readonly byte[] DesfireUid = { 0x53, 0x72, 0x05, 0xE8, 0x4B, 0x36, 0x90 };
        private static readonly byte[] DesfireAts = { 0x06, 0x75, 0x77, 0x81, 0x02, 0x80 };

        private readonly IIsoLayersDao m_service = new ActionService.ActionService();
        private RwdData m_reader;

        /// <summary>
        /// As the profile manager does: the reader list, then the Simulate reader with the card.
        /// </summary>
        private void Open(string card)
        {
            CommObjects.Instance.NoSam.GetReaderList(new RwdData());
            m_reader = new RwdData();
            m_reader.ArgumentMap.Add("SelectedReader", new List<object> { "Simulate IP:localhost, Port:0, User:" + card, typeof(String) });
            RwdData opened = CommObjects.Instance.NoSam.OpenReader(m_reader);
            Assert.True(opened.Status == 0, opened.ErrorMessage);
        }

        public void Dispose()
        {
            if (m_reader != null)
                CommObjects.Instance.NoSam.CloseReader(m_reader);
        }

        private static IsoLayersData Data(params object[] nameValueType)
        {
            IsoLayersData data = new IsoLayersData();
            for (int i = 0; i < nameValueType.Length; i += 3)
                data.ArgumentMap.Add((string)nameValueType[i], new List<object> { nameValueType[i + 1], nameValueType[i + 2] });
            return data;
        }

        private static object Arg(IsoLayersData data, string name)
        {
            Assert.True(data.Status == 0, data.ErrorMessage);
            return data.ArgumentMap[name][0];
        }

        // ISO14443A Layer 3 "Anticollision": cascade level, no UID bits known (NVB 0).
        private IsoLayersData Anticollision(byte cascadeLevel)
        {
            return m_service.Anticollsion(Data("CascadeLevel", cascadeLevel, typeof(byte), "UID", null, typeof(byte[]), "NVB", (byte)0x00, typeof(byte)));
        }

        private IsoLayersData Select(byte cascadeLevel, byte[] uid)
        {
            return m_service.Select(Data("CascadeLevel", cascadeLevel, typeof(byte), "UID", uid, typeof(byte[])));
        }

        // ISO14443A Layer 4 "GetATS": FSD 256 (FSDI 8) on CID 0.
        private IsoLayersData Rats()
        {
            return m_service.RATS(Data("Fsdi", (byte)8, typeof(byte), "Cid", (byte)0, typeof(byte)));
        }

        private IsoLayersData ExchangeL4(byte[] txData)
        {
            return m_service.ExchangeL4(Data("Cid", (byte)0, typeof(byte), "RXCRC", true, typeof(bool), "TXCRC", true, typeof(bool),
                "NoOfBits", (byte)0, typeof(byte), "TxData", txData, typeof(byte[])));
        }

        [Fact]
        public void AnticollisionAndSelectGiveTheUidPartAndSakOfEachCascadeLevel()
        {
            Open("DESFire");

            Assert.Equal(new byte[] { 0x44, 0x03 }, Arg(m_service.RequestA(null), "ATQA"));

            byte[] cl1 = (byte[])Arg(Anticollision(0x93), "UID");
            Assert.Equal(new byte[] { 0x88, 0x53, 0x72, 0x05 }, cl1);
            Assert.Equal((byte)0x04, Arg(Select(0x93, cl1), "SAK"));

            byte[] cl2 = (byte[])Arg(Anticollision(0x95), "UID");
            Assert.Equal(new byte[] { 0xE8, 0x4B, 0x36, 0x90 }, cl2);
            Assert.Equal((byte)0x20, Arg(Select(0x95, cl2), "SAK"));
        }

        [Fact]
        public void AHaltedCardAnswersWakeUpANotRequestA()
        {
            Open("DESFire");
            Assert.Equal(DesfireUid, Arg(m_service.ActivateIdle(new IsoLayersData()), "UID"));

            Assert.Equal(0, m_service.HaltA(new IsoLayersData()).Status);

            Assert.NotEqual(0, m_service.RequestA(null).Status);
            Assert.Equal(new byte[] { 0x44, 0x03 }, Arg(m_service.WakeupA(new IsoLayersData()), "ATQA"));
        }

        [Fact]
        public void ActivateIdleAndActivateCardL3BringTheCardUp()
        {
            Open("Classic1K");

            IsoLayersData idle = m_service.ActivateIdle(new IsoLayersData());
            Assert.Equal(new byte[] { 0x3A, 0x5C, 0x7E, 0x91 }, Arg(idle, "UID"));
            Assert.Equal((byte)0x08, Arg(idle, "SAK"));

            // The L3 view's Activate Card names the halted card by its UID.
            m_service.HaltA(new IsoLayersData());
            IsoLayersData activated = m_service.ActivateCardL3(Data("UID", new byte[] { 0x3A, 0x5C, 0x7E, 0x91 }, typeof(byte[])));
            Assert.Equal((byte)0x08, Arg(activated, "SAK"));
        }

        [Fact]
        public void ExchangeL3SendsARawFrame()
        {
            Open("DESFire");
            m_service.ActivateIdle(new IsoLayersData());

            // RATS (E0, FSDI 8 / CID 0) as a raw ISO14443-3 frame.
            IsoLayersData received = m_service.ExchangeL3(Data("RXCRC", true, typeof(bool), "TXCRC", true, typeof(bool), "Parity", true, typeof(bool),
                "NoOfBits", (byte)0, typeof(byte), "TxData", new byte[] { 0xE0, 0x80 }, typeof(byte[])));

            Assert.Equal(DesfireAts, Arg(received, "RxData"));
        }

        [Fact]
        public void RatsReturnsTheAtsAndTheProtocolParametersFollowIt()
        {
            Open("DESFire");
            m_service.ActivateIdle(new IsoLayersData());

            IsoLayersData received = Rats();

            Assert.Equal(DesfireAts, Arg(received, "Ats"));
            // T0 75: FSCI 5; TB 81: FWI 8; TC 02: CID supported, NAD not.
            Assert.Equal((byte)5, Arg(received, "Fsci"));
            Assert.Equal((byte)8, Arg(received, "Fwi"));
            Assert.Equal((byte)1, Arg(received, "CidEnabled"));
            Assert.Equal((byte)0, Arg(received, "NadSupported"));
            Assert.Equal((byte)8, Arg(received, "Fsdi"));
        }

        [Fact]
        public void PpsIsAnsweredOnlyAfterTheAts()
        {
            Open("DESFire");
            m_service.ActivateIdle(new IsoLayersData());
            IsoLayersData pps = Data("Dri", (byte)1, typeof(byte), "Dsi", (byte)1, typeof(byte));

            Assert.NotEqual(0, m_service.PPS(pps).Status);

            Rats();
            Assert.Equal(0, m_service.PPS(pps).Status);
        }

        [Fact]
        public void RatsPlusPpsActivatesLayer4()
        {
            Open("DESFire");
            m_service.ActivateIdle(new IsoLayersData());

            IsoLayersData received = m_service.ActivateCard(Data("Fsdi", (byte)8, typeof(byte), "Cid", (byte)0, typeof(byte),
                "Dri", (byte)1, typeof(byte), "Dsi", (byte)1, typeof(byte)));

            Assert.Equal(DesfireAts, Arg(received, "Ats"));
            Assert.Equal((byte)8, Arg(received, "Fwi"));
        }

        [Fact]
        public void AnApduExchangeGetsTheCardsAnswerOnlyInLayer4()
        {
            Open("DESFire");
            m_service.ActivateIdle(new IsoLayersData());
            byte[] apdu = { 0x00, 0x00, 0x00, 0x00 };

            Assert.NotEqual(0, ExchangeL4(apdu).Status);

            Rats();
            // An instruction no card knows: "instruction not supported".
            Assert.Equal(new byte[] { 0x6D, 0x00 }, Arg(ExchangeL4(apdu), "RxData"));
        }

        [Fact]
        public void DeselectLeavesLayer4ForHalt()
        {
            Open("DESFire");
            m_service.ActivateIdle(new IsoLayersData());
            Rats();

            Assert.Equal(0, m_service.Deselect(Data("Cid", (byte)0, typeof(byte))).Status);

            Assert.NotEqual(0, ExchangeL4(new byte[] { 0x00, 0x00, 0x00, 0x00 }).Status);
            Assert.Equal(0, m_service.WakeupA(new IsoLayersData()).Status);
        }

        [Fact]
        public void Iso15693ExchangeOfAnInventoryGetsTheUid()
        {
            Open("ICODE");

            // The ISO15693 view's default request: flags 26 (high data rate, inventory, one slot),
            // command 01, mask length 00.
            IsoLayersData received = m_service.ISO15693_Exchange(Data("Option", 0, typeof(int), "ExchangeBytes", new byte[] { 0x26, 0x01, 0x00 }, typeof(byte[])));

            Assert.Equal(new byte[] { 0x00, 0x00, 0x60, 0x17, 0x9B, 0x2A, 0x4C, 0x01, 0x53, 0xE0 }, Arg(received, "pRxBuffer"));
        }
    }
}
