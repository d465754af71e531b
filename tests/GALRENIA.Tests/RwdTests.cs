using System.Linq;
using ActionService;
using GALRENIA.Modules.ModuleRwd;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The reader jobs on the Simulate reader (the EEPROM ones on the RD70x reader), through
    /// ActionService as the reader module's provider calls it ("Read Register", "Field Off", ...).
    /// </summary>
    [Collection("Reader")]
    public class RwdTests : SimulateReaderTest
    {
        private readonly IRwdDao m_rwd = new ActionService.ActionService();

        public RwdTests()
        {
            Open("Classic1K");
        }

        private static RwdData Args(params object[] nameValue)
        {
            return Simulate.Args<RwdData>(nameValue);
        }

        [Fact]
        public void RegisterWrittenIsReadBack()
        {
            Assert.Equal(0, m_rwd.WriteRegister(Args("Address", (byte)0x11, "Value", (byte)0x5A)).Status);

            var read = m_rwd.ReadRegister(Args("Address", (byte)0x11));

            Assert.Equal(0, read.Status);
            Assert.Equal((byte)0x5A, (byte)read.ArgumentMap["Value"][0]);
        }

        [Fact]
        public void RegisterOutsideTheTableIsRefused()
        {
            var read = m_rwd.ReadRegister(Args("Address", (byte)0x40));

            Assert.Equal(-1, read.Status);
            Assert.False(read.ArgumentMap.ContainsKey("Value"));
        }

        /// <summary>
        /// The RD70x reader chosen from the reader list, and the RD701 page's rows sent through the
        /// reader Provider: the EEPROM keeps what Store Register put there when the register
        /// itself is written over, and Load Register brings it back.
        /// </summary>
        [Fact]
        public void RegisterStoredInTheRd70xEepromIsLoadedBack()
        {
            var commands = Simulate.Commands<RwdData>(new Provider(new EventAggregator(), new UnityContainer()), "m_rwdCommands");
            var list = CommObjects.Instance.NoSam.GetReaderList(new RwdData()).ReaderList;
            RwdData reader = Args("SelectedReader", list.FirstOrDefault(r => r.StartsWith("RD70x: ")));
            Simulate.Ok(CommObjects.Instance.NoSam.OpenReader(reader));
            try
            {
                Simulate.Ok(commands["Store Register"](Args("Address", (byte)0x11, "Value", (byte)0x5B)));
                Simulate.Ok(commands["Write Register"](Args("Address", (byte)0x11, "Value", (byte)0x00)));

                Assert.Equal((byte)0x5B, (byte)Simulate.Out(commands["Load Register"](Args("Address", (byte)0x11)), "Value"));
                Assert.Equal((byte)0x00, (byte)Simulate.Out(commands["Read Register"](Args("Address", (byte)0x11)), "Value"));
            }
            finally
            {
                CommObjects.Instance.NoSam.CloseReader(reader);
            }
        }

        /// <summary>
        /// The card activated as the protocol-layer models do gives its UID and SAK; with the
        /// field off no card answers until the field is on again.
        /// </summary>
        [Fact]
        public void FieldOffThenNoCardAnswers()
        {
            IIsoLayersDao iso = new ActionService.ActionService();
            IsoLayersData active = iso.ActivateIdle(new IsoLayersData());

            Assert.Equal(new byte[] { 0x3A, 0x5C, 0x7E, 0x91 }, (byte[])Simulate.Out(active, "UID"));
            Assert.Equal((byte)0x08, (byte)active.ArgumentMap["SAK"][0]);

            Assert.Equal(0, m_rwd.RFFieldOff(new RwdData()).Status);
            IsoLayersData none = iso.ActivateIdle(new IsoLayersData());

            Assert.Equal(-1, none.Status);
            Assert.False(none.ArgumentMap.ContainsKey("UID"));
            Assert.NotEqual(0, iso.RequestA(new IsoLayersData()).Status);

            Assert.Equal(0, m_rwd.RFFieldOn(new RwdData()).Status);
            Assert.Equal(0, iso.RequestA(new IsoLayersData()).Status);
        }

        /// <summary>
        /// Classic authentication with key A of a key number, as the Classic page asks for it,
        /// on the card activated anew.
        /// </summary>
        private static MfcData AuthenticateWithKeyNumber(ushort keyNo)
        {
            IMfcDao mfc = new ActionService.ActionService();
            var card = mfc.ActivateIdle(new MfcData());
            MfcData auth = Simulate.Args<MfcData>("BlockNo", (byte)4, "KeyNo", keyNo, "KeyV", (ushort)0, "Uid", Simulate.Out(card, "UID"));
            return mfc.AuthenticateA(auth);
        }

        [Fact]
        public void KeyDownloadedToTheReaderIsTheOneClassicAuthenticationUses()
        {
            var transportKey = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
            var otherKey = new byte[] { 0xA0, 0xA1, 0xA2, 0xA3, 0xA4, 0xA5 };

            Assert.Equal(0, m_rwd.WriteKeyToReader(Args("KeyNo", (byte)2, "KeyA", transportKey, "KeyB", transportKey)).Status);
            Assert.Equal(0, AuthenticateWithKeyNumber(2).Status);

            Assert.Equal(0, m_rwd.WriteKeyToReader(Args("KeyNo", (byte)2, "KeyA", otherKey, "KeyB", transportKey)).Status);
            m_rwd.RFReset(new RwdData());
            Assert.NotEqual(0, AuthenticateWithKeyNumber(2).Status);
        }

        [Fact]
        public void WriteAllKeysFillsEveryReaderKeyNumber()
        {
            var transportKey = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };

            Assert.Equal(0, m_rwd.WriteKeyToReader(Args("KeyA", transportKey, "KeyB", transportKey, "All", true)).Status);

            Assert.Equal(0, AuthenticateWithKeyNumber(15).Status);
        }

        [Fact]
        public void TimingModeGivesEachCommandItsProcessingTime()
        {
            Assert.Equal(0, AccessRwdDao.SetFDT().Status);

            var reset = m_rwd.RFReset(new RwdData());

            Assert.Equal(0, reset.Status);
            Assert.EndsWith("us", reset.ProcessingTime);
        }

        /// <summary>The menu's OT timing mode puts the reader in its OT mode (2), not FDT (1).</summary>
        [Fact]
        public void OtTimingModeSetsTheReadersOtMode()
        {
            BraviNor.Hal.Generic hal = Simulate.Hal();

            Assert.Equal(0, AccessRwdDao.SetOT().Status);

            Assert.Equal(2, hal[BraviNor.Hal.Config.TIMING_MODE]);
        }
    }
}
