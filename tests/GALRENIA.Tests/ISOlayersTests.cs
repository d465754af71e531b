using System;
using System.Collections.Generic;
using System.IO;
using ActionService;
using GALRENIA.Log;
using GALRENIA.Modules.ModuleISOlayers;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The protocol layer jobs on the Simulate reader: each call goes to the ActionService method
    /// that the ISOlayers Provider maps the model's command name to, with the arguments the model
    /// builds. The reader is one shared singleton, so these tests run in the reader collection.
    /// </summary>
    [Collection("Reader")]
    public class ISOlayersTests : SimulateReaderTest
    {
        // The simulated DESFire card: UID 53 72 05 E8 4B 36 90, ATQA 44 03, SAK 20.
        private static readonly byte[] DesfireUid = { 0x53, 0x72, 0x05, 0xE8, 0x4B, 0x36, 0x90 };
        private static readonly byte[] DesfireAts = { 0x06, 0x75, 0x77, 0x81, 0x02, 0x80 };

        private readonly IIsoLayersDao m_service = new ActionService.ActionService();

        private static IsoLayersData Data(params object[] nameValue)
        {
            return Simulate.Args<IsoLayersData>(nameValue);
        }

        // ISO14443A Layer 3 "Anticollision": cascade level, no UID bits known (NVB 0).
        private IsoLayersData Anticollision(byte cascadeLevel)
        {
            return m_service.Anticollsion(Data("CascadeLevel", cascadeLevel, "UID", null, "NVB", (byte)0x00));
        }

        private IsoLayersData Select(byte cascadeLevel, byte[] uid)
        {
            return m_service.Select(Data("CascadeLevel", cascadeLevel, "UID", uid));
        }

        // ISO14443A Layer 4 "GetATS": FSD 256 (FSDI 8) on CID 0.
        private IsoLayersData Rats()
        {
            return m_service.RATS(Data("Fsdi", (byte)8, "Cid", (byte)0));
        }

        private IsoLayersData ExchangeL4(byte[] txData)
        {
            return m_service.ExchangeL4(Data("Cid", (byte)0, "RXCRC", true, "TXCRC", true,
                "NoOfBits", (byte)0, "TxData", txData));
        }

        [Fact]
        public void AnticollisionAndSelectGiveTheUidPartAndSakOfEachCascadeLevel()
        {
            Open("DESFire");

            Assert.Equal(new byte[] { 0x44, 0x03 }, Simulate.Out(m_service.RequestA(null), "ATQA"));

            byte[] cl1 = (byte[])Simulate.Out(Anticollision(0x93), "UID");
            Assert.Equal(new byte[] { 0x88, 0x53, 0x72, 0x05 }, cl1);
            Assert.Equal((byte)0x04, Simulate.Out(Select(0x93, cl1), "SAK"));

            byte[] cl2 = (byte[])Simulate.Out(Anticollision(0x95), "UID");
            Assert.Equal(new byte[] { 0xE8, 0x4B, 0x36, 0x90 }, cl2);
            Assert.Equal((byte)0x20, Simulate.Out(Select(0x95, cl2), "SAK"));
        }

        /// <summary>
        /// The Provider's Activate Idle keeps the card's UID for the pages that read SelectedUid,
        /// and one with no card in the field (an empty User) clears it. (The Provider's history
        /// entry needs the main window, so the test takes its command table.)
        /// </summary>
        [Fact]
        public void ProvidersActivateIdleKeepsTheSelectedUid()
        {
            Provider provider = new Provider(new EventAggregator(), new UnityContainer());
            Func<IsoLayersData, IsoLayersData> activateIdle = Simulate.Commands<IsoLayersData>(provider, "m_isoLayersCommands")["ActivateIdle"];

            Open("DESFire");
            activateIdle(new IsoLayersData());
            Assert.Equal(DesfireUid, provider.SelectedUid);
            Dispose();

            Open("");
            activateIdle(new IsoLayersData());
            Assert.Null(provider.SelectedUid);
        }

        [Fact]
        public void ActivateIdleGivesTheAtqaAndTheLogFileTheLibraryLinesOfTheCommand()
        {
            Open("DESFire");
            Simulate.RFReset();
            // The log file observer and the Debug severity, as the program's start wires them.
            string fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".log");
            var logger = SingletonLogger.Instance;
            var severity = logger.Severity;
            var observer = new ObserverLogToFile(fileName);
            logger.Attach(observer);
            logger.Severity = LogSeverity.Debug;
            try
            {
                Assert.Equal("4403", Simulate.Out(m_service.ActivateIdle(new IsoLayersData()), "ATQA"));
            }
            finally
            {
                logger.Detach(observer);
                logger.Severity = severity;
                observer.Dispose();
            }

            string[] lines = File.ReadAllLines(fileName);
            File.Delete(fileName);
            Assert.Contains("phpalI14443p3a_ActivateCard--------ENTRY--------", lines);
            Assert.Contains("phpalI14443p3a_ActivateCard--------LEAVE-------- [STATUS = SUCCESS]", lines);
        }

        [Fact]
        public void AHaltedCardAnswersWakeUpANotRequestA()
        {
            Open("DESFire");
            Assert.Equal(DesfireUid, Simulate.Out(m_service.ActivateIdle(new IsoLayersData()), "UID"));

            Assert.Equal(0, m_service.HaltA(new IsoLayersData()).Status);

            Assert.NotEqual(0, m_service.RequestA(null).Status);
            Assert.Equal(new byte[] { 0x44, 0x03 }, Simulate.Out(m_service.WakeupA(new IsoLayersData()), "ATQA"));
        }

        [Fact]
        public void ActivateCardL3BringsTheHaltedCardUp()
        {
            Open("Classic1K");
            m_service.ActivateIdle(new IsoLayersData());

            // The L3 view's Activate Card names the halted card by its UID.
            m_service.HaltA(new IsoLayersData());
            IsoLayersData activated = m_service.ActivateCardL3(Data("UID", new byte[] { 0x3A, 0x5C, 0x7E, 0x91 }));
            Assert.Equal((byte)0x08, Simulate.Out(activated, "SAK"));
        }

        [Fact]
        public void ExchangeL3SendsARawFrame()
        {
            Open("DESFire");
            m_service.ActivateIdle(new IsoLayersData());

            // RATS (E0, FSDI 8 / CID 0) as a raw ISO14443-3 frame.
            IsoLayersData received = m_service.ExchangeL3(Data("RXCRC", true, "TXCRC", true, "Parity", true,
                "NoOfBits", (byte)0, "TxData", new byte[] { 0xE0, 0x80 }));

            Assert.Equal(DesfireAts, Simulate.Out(received, "RxData"));
        }

        [Fact]
        public void RatsReturnsTheAtsAndTheProtocolParametersFollowItThenPpsIsAnswered()
        {
            Open("DESFire");
            m_service.ActivateIdle(new IsoLayersData());

            IsoLayersData received = Rats();

            Assert.Equal(DesfireAts, Simulate.Out(received, "Ats"));
            // T0 75: FSCI 5; TB 81: FWI 8; TC 02: CID supported, NAD not.
            Assert.Equal((byte)5, Simulate.Out(received, "Fsci"));
            Assert.Equal((byte)8, Simulate.Out(received, "Fwi"));
            Assert.Equal((byte)1, Simulate.Out(received, "CidEnabled"));
            Assert.Equal((byte)0, Simulate.Out(received, "NadSupported"));
            Assert.Equal((byte)8, Simulate.Out(received, "Fsdi"));
            Assert.Equal(0, m_service.PPS(Data("Dri", (byte)1, "Dsi", (byte)1)).Status);
        }

        [Fact]
        public void RatsPlusPpsActivatesLayer4()
        {
            Open("DESFire");
            m_service.ActivateIdle(new IsoLayersData());

            IsoLayersData received = m_service.ActivateCard(Data("Fsdi", (byte)8, "Cid", (byte)0,
                "Dri", (byte)1, "Dsi", (byte)1));

            Assert.Equal(DesfireAts, Simulate.Out(received, "Ats"));
            Assert.Equal((byte)8, Simulate.Out(received, "Fwi"));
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
            Assert.Equal(new byte[] { 0x6D, 0x00 }, Simulate.Out(ExchangeL4(apdu), "RxData"));
        }

        /// <summary>
        /// A Layer 4 exchange with the CRC switched off that fails (no RATS yet) puts the HAL's
        /// CRC settings back for the next command.
        /// </summary>
        [Fact]
        public void AFailedLayer4ExchangePutsTheCrcSettingsBack()
        {
            Open("DESFire");
            m_service.ActivateIdle(new IsoLayersData());
            BraviNor.Hal.Generic hal = Simulate.Hal();

            Assert.NotEqual(0, m_service.ExchangeL4(Data("Cid", (byte)0, "RXCRC", false, "TXCRC", false,
                "NoOfBits", (byte)0, "TxData", new byte[] { 0x00, 0x00, 0x00, 0x00 })).Status);

            Assert.Equal(1, hal[BraviNor.Hal.Config.RxCrcEnable]);
            Assert.Equal(1, hal[BraviNor.Hal.Config.TxCrcEnable]);
        }

        [Fact]
        public void DeselectLeavesLayer4ForHalt()
        {
            Open("DESFire");
            m_service.ActivateIdle(new IsoLayersData());
            Rats();

            Assert.Equal(0, m_service.Deselect(Data("Cid", (byte)0)).Status);

            Assert.NotEqual(0, ExchangeL4(new byte[] { 0x00, 0x00, 0x00, 0x00 }).Status);
            Assert.Equal(0, m_service.WakeupA(new IsoLayersData()).Status);
        }

        [Fact]
        public void Iso15693ExchangeOfAnInventoryGetsTheUid()
        {
            Open("ICODE");

            // The ISO15693 view's default request: flags 26 (high data rate, inventory, one slot),
            // command 01, mask length 00.
            IsoLayersData received = m_service.ISO15693_Exchange(Data("Option", 0, "ExchangeBytes", new byte[] { 0x26, 0x01, 0x00 }));

            Assert.Equal(new byte[] { 0x00, 0x00, 0x60, 0x17, 0x9B, 0x2A, 0x4C, 0x01, 0x53, 0xE0 }, Simulate.Out(received, "pRxBuffer"));
        }
    }
}
