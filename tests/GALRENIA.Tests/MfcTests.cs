using System;
using System.Collections.Generic;
using System.Linq;
using ActionService;
using GALRENIA.Modules.KeyStore;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The MIFARE Classic jobs on the Simulate reader, through ActionService as the Classic page's
    /// models call it through the Mfp provider ("MFC Authenticate", "MFC Read", "MFC Write",
    /// "MFC Value Write", "MFC Increment", "MFC Transfer", ...), after ISOlayers' "ActivateIdle".
    /// </summary>
    [Collection("Reader")]
    public class MfcTests : IDisposable
    {
        private static readonly byte[] s_transportKey = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };

        private readonly IMfpDao m_mfp = new ActionService.ActionService();
        private readonly string m_reader;
        private byte[] m_uid;

        public MfcTests()
            : this("Classic1K")
        {
        }

        private MfcTests(string card)
        {
            m_reader = "Simulate IP:localhost, Port:0, User:" + card;
            // The profile manager lists the readers before it opens one.
            CommObjects.Instance.NoSam.GetReaderList(new RwdData());
            Assert.Equal(0, CommObjects.Instance.NoSam.OpenReader(Reader()).Status);
            ActivateIdle();
        }

        public void Dispose()
        {
            CommObjects.Instance.NoSam.CloseReader(Reader());
        }

        private RwdData Reader()
        {
            var data = new RwdData();
            data.ArgumentMap.Add("SelectedReader", new List<object>() { m_reader, typeof(string) });
            return data;
        }

        private static MfpData Args(params object[] nameValueType)
        {
            var data = new MfpData();
            for (var i = 0; i < nameValueType.Length; i += 3)
                data.ArgumentMap.Add((string)nameValueType[i], new List<object>() { nameValueType[i + 1], nameValueType[i + 2] });
            return data;
        }

        /// <summary>
        /// RF reset then activate idle, as the originality check does before it starts.
        /// </summary>
        private byte ActivateIdle()
        {
            IRwdDao rwd = new ActionService.ActionService();
            Assert.Equal(0, rwd.RFReset(new RwdData()).Status);
            IIsoLayersDao iso = new ActionService.ActionService();
            var card = iso.ActivateIdle(new IsoLayersData());
            Assert.Equal(0, card.Status);
            m_uid = (byte[])card.ArgumentMap["UID"][0];
            return (byte)card.ArgumentMap["SAK"][0];
        }

        /// <summary>
        /// A MIFARE entry of the key store, as the page's key selector hands it on.
        /// </summary>
        private static IKeyStoreSWModel StoreKey(byte keyNr, byte[] key)
        {
            var keyStore = new KeyStoreSwModelContainer();
            keyStore.Add(new KeyStoreSWModel(keyNr, "Sector key", "MIFARE") { KeyVersionA = Convert.ToHexString(key) });
            return KeyStoreHelpers.GetSelectedKey(null, null, keyStore);
        }

        private MfpData Authenticate(byte block, byte keyAorB, byte[] key)
        {
            var selected = StoreKey(3, key);
            return m_mfp.MifareAuthenticate(Args("UseSWKeyStore", true, typeof(bool), "BlockNo", block, typeof(byte),
                "KeyTypeAorB", keyAorB, typeof(byte), "KeyNumber", (ushort)selected.KeyNr, typeof(ushort),
                "KeyVersion", (ushort)selected.SelectedKeyVersion, typeof(ushort), "UID", m_uid, typeof(byte[]),
                "KeyType", selected.KeyType, typeof(string), "SWKey", selected.SelectedKey, typeof(byte[])));
        }

        private MfpData Read(byte block)
        {
            return m_mfp.MifareRead(Args("BlockNo", block, typeof(byte)));
        }

        private MfpData Write(byte block, byte[] data)
        {
            return m_mfp.MifareWrite(Args("BlockNo", block, typeof(byte), "Data", data, typeof(byte[])));
        }

        private static byte[] Block(string hex)
        {
            return Convert.FromHexString(hex.Replace(" ", ""));
        }

        [Fact]
        public void BlockWrittenAfterAuthenticationWithTheKeyStoreKeyIsReadBack()
        {
            var data = Enumerable.Range(0x30, 16).Select(b => (byte)b).ToArray();

            Assert.Equal(0, Authenticate(8, 0x0A, s_transportKey).Status);
            Assert.Equal(0, Write(9, data).Status);

            var read = Read(9);
            Assert.Equal(0, read.Status);
            Assert.Equal(data, (byte[])read.ArgumentMap["Data"][0]);
        }

        [Fact]
        public void WrongKeyIsRefusedAndTheCardAnswersNoMore()
        {
            Assert.NotEqual(0, Authenticate(8, 0x0A, new byte[] { 0xA0, 0xA1, 0xA2, 0xA3, 0xA4, 0xA5 }).Status);
            Assert.NotEqual(0, Read(8).Status);
        }

        [Fact]
        public void IncrementThenTransferGivesTheValueBack()
        {
            Assert.Equal(0, Authenticate(12, 0x0A, s_transportKey).Status);
            Assert.Equal(0, m_mfp.MifareValueWrite(Args("BlockNo", (byte)13, typeof(byte), "Data", BitConverter.GetBytes(100), typeof(byte[]), "DestAddress", (byte)13, typeof(byte))).Status);

            Assert.Equal(0, m_mfp.MifareIncrement(Args("BlockNo", (byte)13, typeof(byte), "Data", BitConverter.GetBytes(25), typeof(byte[]))).Status);
            Assert.Equal(BitConverter.GetBytes(100), ((byte[])Read(13).ArgumentMap["Data"][0]).Take(4));
            Assert.Equal(0, m_mfp.MifareTransfer(Args("BlockNo", (byte)13, typeof(byte))).Status);

            Assert.Equal(Block("7D000000 82FFFFFF 7D000000 0DF20DF2"), (byte[])Read(13).ArgumentMap["Data"][0]);
        }

        [Fact]
        public void RestoreThenTransferCopiesAValueToAnotherBlockButDataIsNoValue()
        {
            Assert.Equal(0, Authenticate(16, 0x0A, s_transportKey).Status);
            Assert.Equal(0, m_mfp.MifareValueWrite(Args("BlockNo", (byte)17, typeof(byte), "Data", BitConverter.GetBytes(-7), typeof(byte[]), "DestAddress", (byte)17, typeof(byte))).Status);
            Assert.Equal(0, Write(18, new byte[16]).Status);

            Assert.NotEqual(0, m_mfp.MifareDecrement(Args("BlockNo", (byte)18, typeof(byte), "Data", BitConverter.GetBytes(1), typeof(byte[]))).Status);
            Assert.Equal(0, m_mfp.MifareRestore(Args("BlockNo", (byte)17, typeof(byte))).Status);
            Assert.Equal(0, m_mfp.MifareTransfer(Args("BlockNo", (byte)18, typeof(byte))).Status);

            Assert.Equal((byte[])Read(17).ArgumentMap["Data"][0], (byte[])Read(18).ArgumentMap["Data"][0]);
        }

        [Fact]
        public void AuthenticationHoldsForItsSectorOnly()
        {
            Assert.Equal(0, Authenticate(4, 0x0A, s_transportKey).Status);

            Assert.Equal(0, Read(7).Status);
            Assert.NotEqual(0, Read(8).Status);
        }

        [Fact]
        public void KeyBThatTheTrailerLetsBeReadGrantsNothing()
        {
            // Transport access bits: key B may be read with key A, so it is no key.
            Assert.Equal(0, Authenticate(20, 0x0B, s_transportKey).Status);

            Assert.NotEqual(0, Read(20).Status);
        }

        [Fact]
        public void OriginalitySignatureIsReadWithKeyBOfTheSignatureSector()
        {
            // As the Classic originality check does: key B of zeros on block 0x47 for SAK 08, then
            // the two blocks below it.
            Assert.Equal(0x08, ActivateIdle());
            Assert.Equal(0, Authenticate(0x47, 0x0B, new byte[6]).Status);

            var signature = Read(0x45);
            Assert.Equal(0, signature.Status);
            Assert.Equal(0, Read(0x46).Status);
            Assert.NotEqual(new byte[16], (byte[])signature.ArgumentMap["Data"][0]);
            Assert.NotEqual(0, Write(0x45, new byte[16]).Status);
        }

        /// <summary>
        /// Sector trailers of the 4K's large sectors (sixteen blocks), written as the page writes
        /// any block.
        /// </summary>
        [Collection("Reader")]
        public class Classic4K : IDisposable
        {
            private readonly MfcTests m_card = new MfcTests("Classic4K");

            public void Dispose()
            {
                m_card.Dispose();
            }

            [Fact]
            public void KeysWrittenToTheTrailerAreTheOnesAuthenticationChecks()
            {
                var keyA = new byte[] { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66 };

                Assert.Equal(0, m_card.Authenticate(144, 0x0A, s_transportKey).Status);
                Assert.Equal(0, m_card.Write(159, Block("112233445566 FF0780 69 FFFFFFFFFFFF")).Status);
                m_card.ActivateIdle();

                Assert.NotEqual(0, m_card.Authenticate(150, 0x0A, s_transportKey).Status);
                m_card.ActivateIdle();
                Assert.Equal(0, m_card.Authenticate(150, 0x0A, keyA).Status);
                Assert.Equal(Block("000000000000 FF0780 69 FFFFFFFFFFFF"), (byte[])m_card.Read(159).ArgumentMap["Data"][0]);
            }

            [Fact]
            public void AccessBitsSayWhatEachKeyMayDo()
            {
                var keyB = new byte[] { 0xB0, 0xB1, 0xB2, 0xB3, 0xB4, 0xB5 };

                // Data blocks: read A or B, write B only (100); trailer: keys written with B (011).
                Assert.Equal(0, m_card.Authenticate(160, 0x0A, s_transportKey).Status);
                Assert.Equal(0, m_card.Write(175, Block("FFFFFFFFFFFF 787788 69 B0B1B2B3B4B5")).Status);
                m_card.ActivateIdle();

                Assert.Equal(0, m_card.Authenticate(161, 0x0A, s_transportKey).Status);
                Assert.Equal(0, m_card.Read(161).Status);
                Assert.NotEqual(0, m_card.Write(161, new byte[16]).Status);
                m_card.ActivateIdle();
                Assert.Equal(0, m_card.Authenticate(161, 0x0B, keyB).Status);
                Assert.Equal(0, m_card.Write(161, new byte[16]).Status);
            }
        }
    }
}
