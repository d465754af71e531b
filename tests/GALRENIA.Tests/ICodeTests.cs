using System;
using ActionService;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The ICODE jobs on the Simulate reader's ICODE tag: each call goes to the ActionService method
    /// that the ICODE Provider maps the model's command name to, with the arguments the model
    /// builds. The inventory's Select addresses the tag (SetSerialNo, then Select) before the
    /// memory and security pages send their commands. The reader is one shared singleton, so these
    /// tests run in the reader collection.
    /// </summary>
    [Collection("Reader")]
    public class ICodeTests : SimulateReaderTest
    {
        // The simulated tag's UID as the inventory grid shows it (MSB first).
        private static readonly byte[] TagUid = { 0xE0, 0x53, 0x01, 0x4C, 0x2A, 0x9B, 0x17, 0x60 };

        private readonly IICodeDao m_service = new ActionService.ActionService();

        /// <summary>
        /// As the profile manager opens the reader, then as the pages prepare it: ISO15693
        /// protocol settings, and the inventory's "Inventory" (flags 26, AFI 00).
        /// </summary>
        public ICodeTests()
        {
            Open("ICODE");
            ((ITypeBDao)m_service).ApplyPrtocolSettings(Simulate.Args<CardTypeBData>("TYPE_ISO15693", true));
        }

        private static ICodeData Data(params object[] nameValue)
        {
            return Simulate.Args<ICodeData>(nameValue);
        }

        private ICodeData Inventory()
        {
            return m_service.ActivateCard(Data("iFlags", (byte)0x26, "AFIVal", (byte)0x00));
        }

        /// <summary>
        /// The inventory's Select of a listed tag: its UID in air order (LSB first) to SetSerialNo,
        /// then Select.
        /// </summary>
        private void SelectTag()
        {
            byte[] uid = (byte[])TagUid.Clone();
            Array.Reverse(uid);
            ICodeData sendData = Data("UID", uid);
            Assert.Equal(0, m_service.SetSerialNo(sendData).Status);
            ICodeData selected = m_service.Select(sendData);
            Assert.True(selected.Status == 0, selected.ErrorMessage);
        }

        private ICodeData WriteBlock(byte block, byte[] data)
        {
            return m_service.WriteBlock(Data("Data", data, "PageNo", block, "NoofBlocks", (ushort)1));
        }

        private ICodeData ReadBlock(byte block)
        {
            return m_service.ReadBlock(Data("FirstBlock", block));
        }

        [Fact]
        public void InventoryFindsTheSimulatedTagUid()
        {
            ICodeData found = Inventory();

            byte[] uid = (byte[])((byte[])Simulate.Out(found, "UID")).Clone();
            Array.Reverse(uid);
            Assert.Equal(TagUid, uid);
            Assert.Equal((byte)0, (byte)found.ArgumentMap["More"][0]);
        }

        [Fact]
        public void BlockWrittenThenReadGivesTheWrittenBytes()
        {
            SelectTag();
            byte[] written = { 0x12, 0x34, 0x56, 0x78 };

            Assert.Equal(0, WriteBlock(0x05, written).Status);

            Assert.Equal(written, Simulate.Out(ReadBlock(0x05), "Data"));
        }

        [Fact]
        public void LockedBlockRefusesAWriteAndKeepsItsData()
        {
            SelectTag();
            byte[] before = (byte[])Simulate.Out(ReadBlock(0x14), "Data");

            // A second run finds the block locked already: the lock is kept on the tag.
            m_service.LockBlock(Data("BlockNo", (byte)0x14));
            ICodeData status = m_service.GetMultiBlockSecurityStatus(Data("FirstBlock", (byte)0x14, "NoofBlocks", (byte)1));

            Assert.Equal(new byte[] { 0x01 }, Simulate.Out(status, "Data"));
            Assert.Equal(-1, WriteBlock(0x14, new byte[] { 0xDE, 0xAD, 0xBE, 0xEF }).Status);
            Assert.Equal(before, Simulate.Out(ReadBlock(0x14), "Data"));
        }

        [Fact]
        public void InventoryReadGivesTheTagsBlocks()
        {
            SelectTag();
            Assert.Equal(0, WriteBlock(0x06, new byte[] { 0xA1, 0xA2, 0xA3, 0xA4 }).Status);

            ICodeData read = m_service.InventoryRead(Data("iFlags", (byte)0x26, "AFIVal", (byte)0x00,
                "UID", TagUid, "InvFirstBlock", (byte)0x06, "InvNoOfBlock", (byte)1));

            Assert.Equal(new byte[] { 0xA1, 0xA2, 0xA3, 0xA4 }, Simulate.Out(read, "mData"));
        }

        [Fact]
        public void WrittenAfiAndDsfidShowInTheSystemInformation()
        {
            SelectTag();
            Assert.Equal(0, m_service.WriteAFI(Data("AFI", (byte)0x07)).Status);
            Assert.Equal(0, m_service.WriteDSFID(Data("DSFID", (byte)0x2D)).Status);

            byte[] info = (byte[])Simulate.Out(m_service.GetSystemInformation(new ICodeData()), "Data");

            // Information flags, UID (LSB first), DSFID, AFI, blocks - 1, block size - 1.
            Assert.Equal(0x60, info[1]);
            Assert.Equal(0x2D, info[9]);
            Assert.Equal(0x07, info[10]);
            Assert.Equal(new byte[] { 79, 3 }, new[] { info[11], info[12] });
        }

        /// <summary>
        /// Set Password sends the password XORed with the tag's random number (twice); the tag
        /// takes its own password and refuses another.
        /// </summary>
        [Fact]
        public void SetPasswordTakesTheTagsPasswordAndRefusesAWrongOne()
        {
            SelectTag();
            byte[] random = (byte[])Simulate.Out(m_service.GetRandomNumber(new ICodeData()), "Data");
            byte[] mask = { random[0], random[1], random[0], random[1] };

            ICodeData wrong = m_service.SetPassword(Data("PwdId", (byte)0x10, "PwdData", HelperFunctions.Array.XOR(new byte[] { 0x11, 0x22, 0x33, 0x44 }, mask)));
            ICodeData right = m_service.SetPassword(Data("PwdId", (byte)0x10, "PwdData", HelperFunctions.Array.XOR(new byte[4], mask)));

            Assert.Equal(-1, wrong.Status);
            Assert.True(right.Status == 0, right.ErrorMessage);
        }

        /// <summary>
        /// Lock Password as the SLIX2 and SLI(X)-S security pages send it: the identifier under
        /// "PwdId", as Set and Write Password send it. A locked password refuses a write.
        /// </summary>
        [Fact]
        public void LockedPasswordRefusesAWriteOfIt()
        {
            SelectTag();
            byte[] random = (byte[])Simulate.Out(m_service.GetRandomNumber(new ICodeData()), "Data");
            Assert.Equal(0, m_service.SetPassword(Data("PwdId", (byte)0x02, "PwdData", new byte[] { random[0], random[1], random[0], random[1] })).Status);

            Assert.Equal(0, m_service.LockPassword(Data("PwdId", (byte)0x02)).Status);
            Assert.Equal(-1, m_service.WritePassword(Data("PwdId", (byte)0x02, "PwdData", new byte[4])).Status);
        }

    }
}
