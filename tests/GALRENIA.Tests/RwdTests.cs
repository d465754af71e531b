using System;
using System.Collections.Generic;
using ActionService;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The reader jobs on the Simulate reader, through ActionService as the reader module's
    /// provider calls it ("Read Register", "Field Off", "Write Key to reader", ...).
    /// </summary>
    [Collection("Reader")]
    public class RwdTests : IDisposable
    {
        private readonly IRwdDao m_rwd = new ActionService.ActionService();

        public RwdTests()
        {
            // The profile manager lists the readers before it opens one.
            CommObjects.Instance.NoSam.GetReaderList(new RwdData());
            Assert.Equal(0, CommObjects.Instance.NoSam.OpenReader(Reader()).Status);
        }

        public void Dispose()
        {
            CommObjects.Instance.NoSam.CloseReader(Reader());
        }

        /// <summary>
        /// The profile manager's request for the simulated reader with a Classic 1K in its field.
        /// </summary>
        private static RwdData Reader()
        {
            var data = new RwdData();
            data.ArgumentMap.Add("SelectedReader", new List<object>() { "Simulate IP:localhost, Port:0, User:Classic1K", typeof(string) });
            return data;
        }

        private static RwdData Args(params object[] nameValueType)
        {
            var data = new RwdData();
            for (var i = 0; i < nameValueType.Length; i += 3)
                data.ArgumentMap.Add((string)nameValueType[i], new List<object>() { nameValueType[i + 1], nameValueType[i + 2] });
            return data;
        }

        [Fact]
        public void RegisterWrittenIsReadBack()
        {
            Assert.Equal(0, m_rwd.WriteRegister(Args("Address", (byte)0x11, typeof(byte), "Value", (byte)0x5A, typeof(byte))).Status);

            var read = m_rwd.ReadRegister(Args("Address", (byte)0x11, typeof(byte)));

            Assert.Equal(0, read.Status);
            Assert.Equal((byte)0x5A, (byte)read.ArgumentMap["Value"][0]);
        }

        [Fact]
        public void RegisterOutsideTheTableIsRefused()
        {
            var read = m_rwd.ReadRegister(Args("Address", (byte)0x40, typeof(byte)));

            Assert.Equal(-1, read.Status);
            Assert.False(read.ArgumentMap.ContainsKey("Value"));
        }

        [Fact]
        public void FieldOffThenNoCardAnswers()
        {
            IIsoLayersDao iso = new ActionService.ActionService();

            Assert.Equal(0, m_rwd.RFFieldOff(new RwdData()).Status);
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
            Assert.Equal(0, card.Status);
            var auth = new MfcData();
            auth.ArgumentMap.Add("BlockNo", new List<object>() { (byte)4, typeof(byte) });
            auth.ArgumentMap.Add("KeyNo", new List<object>() { keyNo, typeof(ushort) });
            auth.ArgumentMap.Add("KeyV", new List<object>() { (ushort)0, typeof(ushort) });
            auth.ArgumentMap.Add("Uid", new List<object>() { card.ArgumentMap["UID"][0], typeof(byte[]) });
            return mfc.AuthenticateA(auth);
        }

        [Fact]
        public void KeyDownloadedToTheReaderIsTheOneClassicAuthenticationUses()
        {
            var transportKey = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
            var otherKey = new byte[] { 0xA0, 0xA1, 0xA2, 0xA3, 0xA4, 0xA5 };

            Assert.Equal(0, m_rwd.WriteKeyToReader(Args("KeyNo", (byte)2, typeof(byte), "KeyA", transportKey, typeof(byte[]), "KeyB", transportKey, typeof(byte[]))).Status);
            Assert.Equal(0, AuthenticateWithKeyNumber(2).Status);

            Assert.Equal(0, m_rwd.WriteKeyToReader(Args("KeyNo", (byte)2, typeof(byte), "KeyA", otherKey, typeof(byte[]), "KeyB", transportKey, typeof(byte[]))).Status);
            m_rwd.RFReset(new RwdData());
            Assert.NotEqual(0, AuthenticateWithKeyNumber(2).Status);
        }

        [Fact]
        public void WriteAllKeysFillsEveryReaderKeyNumber()
        {
            var transportKey = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };

            Assert.Equal(0, m_rwd.WriteKeyToReader(Args("KeyA", transportKey, typeof(byte[]), "KeyB", transportKey, typeof(byte[]), "All", true, typeof(bool))).Status);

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
    }
}
