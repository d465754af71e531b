using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleNtagi2c;
using NdefLibrary.Ndef;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The NTAG page's jobs on the Simulate reader: each call runs the NTAG Provider's command for
    /// the name the model passes ("Read", "Sector Select", "Password Authentication", ...), with
    /// the arguments the model builds, on a simulated NTAG activated as the toolbar's Activate
    /// Idle does. (The Provider's history entry needs the main window, so the tests take its
    /// command table.) The simulated cards keep what is written for the whole run, so each test
    /// leaves its card as it found it. The reader is one shared singleton, so these tests run in
    /// the reader collection.
    /// </summary>
    [Collection("Reader")]
    public class NtagTests : IDisposable
    {
        private readonly Dictionary<string, Func<Ntagi2cData, Ntagi2cData>> m_commands;
        private RwdData m_reader;

        public NtagTests()
        {
            Provider provider = new Provider(new UnityContainer(), new EventAggregator());
            m_commands = (Dictionary<string, Func<Ntagi2cData, Ntagi2cData>>)typeof(Provider)
                .GetField("m_Ntagi2cCommands", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(provider);
        }

        #region Helpers

        /// <summary>
        /// As the profile manager does: the reader list, then the Simulate reader with the card;
        /// then Activate Idle through the NTAG page's own ISO14443-3 command.
        /// </summary>
        private void Open(string card)
        {
            CommObjects.Instance.NoSam.GetReaderList(new RwdData());
            m_reader = new RwdData();
            m_reader.ArgumentMap.Add("SelectedReader", new List<object> { "Simulate IP:localhost, Port:0, User:" + card, typeof(String) });
            RwdData opened = CommObjects.Instance.NoSam.OpenReader(m_reader);
            Assert.True(opened.Status == 0, opened.ErrorMessage);
            Activate();
        }

        /// <summary>
        /// A card that refused a command is back in IDLE until the next activation.
        /// </summary>
        private Ntagi2cData Activate()
        {
            Ntagi2cData idle = Run("ActivateIdle");
            Assert.True(idle.Status == 0, idle.ErrorMessage);
            return idle;
        }

        public void Dispose()
        {
            if (m_reader != null)
                CommObjects.Instance.NoSam.CloseReader(m_reader);
        }

        private Ntagi2cData Run(string command, params object[] nameValueType)
        {
            Ntagi2cData data = new Ntagi2cData();
            for (int i = 0; i < nameValueType.Length; i += 3)
                data.ArgumentMap.Add((string)nameValueType[i], new List<object> { nameValueType[i + 1], nameValueType[i + 2] });
            return m_commands[command](data);
        }

        private static byte[] Data(Ntagi2cData result)
        {
            Assert.True(result.Status == 0, result.ErrorMessage);
            return (byte[])result.ArgumentMap["Data"][0];
        }

        private Ntagi2cData Write(byte page, params byte[] data)
        {
            return Run("Write", "PageNo", page, typeof(byte), "Data", data, typeof(byte[]));
        }

        private byte[] Read(byte page)
        {
            return Data(Run("Read", "PageNo", page, typeof(byte)));
        }

        private Ntagi2cData PasswordAuthentication(params byte[] password)
        {
            return Run("Password Authentication", "UseHWKeystore", false, typeof(bool), "Passwd", password, typeof(byte[]));
        }

        #endregion

        [Fact]
        public void NdefMessageWrittenIsReadBackAndParsed()
        {
            Open("NTAG216");
            // The NDEF message TLV from page 4 on, after the capability container.
            byte[] message = new NdefMessage { new NdefUriRecord { Uri = "http://www.nfc.com" } }.ToByteArray();
            byte[] tlv = new byte[] { 0x03, (byte)message.Length }.Concat(message).Concat(new byte[] { 0xFE }).ToArray();
            tlv = tlv.Concat(new byte[(4 - tlv.Length % 4) % 4]).ToArray();
            for (int i = 0; i < tlv.Length; i += 4)
                Assert.Equal(0, Write((byte)(4 + i / 4), tlv.Skip(i).Take(4).ToArray()).Status);

            // Read as the NDEF page reads: from page 3, four pages at a time, up to the terminator.
            List<byte> read = new List<byte>();
            for (byte page = 0x03; !read.Contains(0xFE); page += 4)
                read.AddRange(Read(page));
            NdefURIMessage record = new ParseType2Ndef(read.ToArray()).Msg.Single();

            Assert.Equal("U", record.TypeString);
            Assert.Equal("http://www.nfc.com", NdefURIMessage.GetUriProtocolString(record.UriId) + Encoding.ASCII.GetString(record.Payload));
            Assert.Equal(0, Write(0x04, 0x03, 0x00, 0xFE, 0x00).Status);
        }

        [Fact]
        public void SectorSelectThenReadReachesTheSessionRegistersAndSectorZeroAgain()
        {
            Open("NTAGI2C");

            Assert.Equal(0, Run("Sector Select", "Sector", (byte)3, typeof(byte)).Status);
            // Session registers as the configuration loads them: NC_REG, LAST_NDEF_BLOCK,
            // SRAM_MIRROR_BLOCK, WDT_LS, WDT_MS, I2C_CLOCK_STR, NS_REG (RF field present).
            Assert.Equal(new byte[] { 0x01, 0x00, 0xF8, 0x48, 0x08, 0x01, 0x01, 0x00 }, Read(0xF8).Take(8).ToArray());
            // The session registers are read only from RF.
            Assert.NotEqual(0, Write(0xF8, 0x00, 0x00, 0x00, 0x00).Status);
            Activate();

            Assert.Equal(0, Run("Sector Select", "Sector", (byte)0, typeof(byte)).Status);
            Assert.Equal(0x53, Read(0x00)[0]);
        }

        [Fact]
        public void SectorTheTagDoesNotHaveIsRefused()
        {
            Open("NTAGI2C");
            Assert.NotEqual(0, Run("Sector Select", "Sector", (byte)1, typeof(byte)).Status);
        }

        [Fact]
        public void WrongPasswordIsRefusedAndTheRightOneOpensTheProtectedPages()
        {
            Open("NTAG213");
            // PWD, PACK, then AUTH0 = 10h: pages from 10h on need the password for a write.
            Assert.Equal(0, Write(0x2B, 0x11, 0x22, 0x33, 0x44).Status);
            Assert.Equal(0, Write(0x2C, 0xAB, 0xCD, 0x00, 0x00).Status);
            Assert.Equal(0, Write(0x29, 0x04, 0x00, 0x00, 0x10).Status);
            try
            {
                Assert.NotEqual(0, PasswordAuthentication(0x11, 0x22, 0x33, 0x45).Status);
                Activate();
                Assert.NotEqual(0, Write(0x10, 0x01, 0x02, 0x03, 0x04).Status);
                Activate();

                Ntagi2cData auth = PasswordAuthentication(0x11, 0x22, 0x33, 0x44);
                Assert.True(auth.Status == 0, auth.ErrorMessage);
                Assert.Equal(new byte[] { 0xAB, 0xCD }, (byte[])auth.ArgumentMap["PACK"][0]);
                Assert.Equal(0, Write(0x10, 0x01, 0x02, 0x03, 0x04).Status);
            }
            finally
            {
                Assert.Equal(0, Write(0x29, 0x04, 0x00, 0x00, 0xFF).Status);
            }
        }

        [Fact]
        public void NfcCounterCountsTheFirstReadAfterTheFieldCameUp()
        {
            Open("NTAG213TT");
            // ACCESS NFC_CNT_EN.
            Assert.Equal(0, Write(0x2A, 0x10, 0x05, 0x00, 0x00).Status);
            ((IRwdDao)new ActionService.ActionService()).RFReset(new RwdData());
            Activate();
            byte[] before = Data(Run("Read Counter "));

            Read(0x04);
            Read(0x08);
            byte[] after = Data(Run("Read Counter "));

            Assert.Equal(before[0] + 1, after[0]);
        }

        [Fact]
        public void TagTamperStatusShowsTheMessageAndTheClosedLoop()
        {
            Open("NTAG213TT");
            byte[] status = Data(Run("Read TT Status"));
            Assert.Equal(Encoding.ASCII.GetBytes("CCCCC"), status);
        }

        [Fact]
        public void FastWriteFillsTheSramThatReadShows()
        {
            Open("NTAGI2CPlus");
            byte[] sram = Enumerable.Range(0, 64).Select(i => (byte)i).ToArray();

            Assert.Equal(0, Run("Fast Write", "Data", sram, typeof(byte[])).Status);

            Assert.Equal(sram.Skip(16).Take(16).ToArray(), Read(0xF4));
        }

        [Fact]
        public void ProtocolLayerCommandsOfTheNtagViewsReachTheCard()
        {
            Open("NTAG424DNA");
            Ntagi2cData ats = Run("RATS", "Fsdi", (byte)8, typeof(byte), "Cid", (byte)0, typeof(byte));
            Assert.True(ats.Status == 0, ats.ErrorMessage);
            Assert.Equal(new byte[] { 0x06, 0x77, 0x77, 0x71, 0x02, 0x80 }, (byte[])ats.ArgumentMap["Ats"][0]);
        }
    }
}
