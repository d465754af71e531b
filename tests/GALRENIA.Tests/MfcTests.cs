using System;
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
    public class MfcTests : SimulateReaderTest
    {
        private static readonly byte[] s_transportKey = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };

        private readonly IMfpDao m_mfp = new ActionService.ActionService();
        private readonly byte[] m_uid;

        public MfcTests()
        {
            Open("Classic1K");
            m_uid = (byte[])Simulate.ActivateIdle().ArgumentMap["UID"][0];
        }

        private static MfpData Args(params object[] nameValue)
        {
            return Simulate.Args<MfpData>(nameValue);
        }

        /// <summary>
        /// Authentication with a MIFARE entry of the key store, as the page's key selector hands
        /// it on.
        /// </summary>
        private MfpData Authenticate(byte block, byte keyAorB, byte[] key)
        {
            var keyStore = new KeyStoreSwModelContainer();
            keyStore.Add(new KeyStoreSWModel(3, "Sector key", "MIFARE") { KeyVersionA = Convert.ToHexString(key) });
            var selected = KeyStoreHelpers.GetSelectedKey(null, null, keyStore);
            return m_mfp.MifareAuthenticate(Args("UseSWKeyStore", true, "BlockNo", block, "KeyTypeAorB", keyAorB,
                "KeyNumber", (ushort)selected.KeyNr, "KeyVersion", (ushort)selected.SelectedKeyVersion, "UID", m_uid,
                "KeyType", selected.KeyType, "SWKey", selected.SelectedKey));
        }

        private byte[] Read(byte block)
        {
            return (byte[])Simulate.Out(m_mfp.MifareRead(Args("BlockNo", block)), "Data");
        }

        private MfpData Write(byte block, byte[] data)
        {
            return m_mfp.MifareWrite(Args("BlockNo", block, "Data", data));
        }

        [Fact]
        public void BlockWrittenAfterAuthenticationWithTheKeyStoreKeyIsReadBack()
        {
            var data = Simulate.Bytes(0x30, 16);

            Assert.Equal(0, Authenticate(8, 0x0A, s_transportKey).Status);
            Assert.Equal(0, Write(9, data).Status);

            Assert.Equal(data, Read(9));
        }

        [Fact]
        public void WrongKeyIsRefusedAndTheCardAnswersNoMore()
        {
            Assert.NotEqual(0, Authenticate(8, 0x0A, new byte[] { 0xA0, 0xA1, 0xA2, 0xA3, 0xA4, 0xA5 }).Status);
            Assert.NotEqual(0, m_mfp.MifareRead(Args("BlockNo", (byte)8)).Status);
        }

        /// <summary>
        /// Increment, then Transfer to the same block; Restore, then Transfer to another block.
        /// </summary>
        [Fact]
        public void IncrementOrRestoreThenTransferGivesTheValueBack()
        {
            Assert.Equal(0, Authenticate(12, 0x0A, s_transportKey).Status);
            Assert.Equal(0, m_mfp.MifareValueWrite(Args("BlockNo", (byte)13, "Data", BitConverter.GetBytes(100), "DestAddress", (byte)13)).Status);

            Assert.Equal(0, m_mfp.MifareIncrement(Args("BlockNo", (byte)13, "Data", BitConverter.GetBytes(25))).Status);
            Assert.Equal(BitConverter.GetBytes(100), Read(13).Take(4));
            Assert.Equal(0, m_mfp.MifareTransfer(Args("BlockNo", (byte)13)).Status);

            Assert.Equal(Convert.FromHexString("7D00000082FFFFFF7D0000000DF20DF2"), Read(13));

            Assert.Equal(0, m_mfp.MifareRestore(Args("BlockNo", (byte)13)).Status);
            Assert.Equal(0, m_mfp.MifareTransfer(Args("BlockNo", (byte)14)).Status);
            Assert.Equal(Read(13), Read(14));
        }
    }
}
