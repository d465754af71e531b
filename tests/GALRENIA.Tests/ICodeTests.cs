using System;
using System.Collections.Generic;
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
    public class ICodeTests : IDisposable
    {
        // The simulated tag's UID as the inventory grid shows it (MSB first).
        private static readonly byte[] TagUid = { 0xE0, 0x53, 0x01, 0x4C, 0x2A, 0x9B, 0x17, 0x60 };

        private readonly IICodeDao m_service = new ActionService.ActionService();
        private readonly RwdData m_reader = new RwdData();

        /// <summary>
        /// As the profile manager opens the reader, then as the pages prepare it: ISO15693
        /// protocol settings, and the inventory's "Inventory" (flags 26, AFI 00).
        /// </summary>
        public ICodeTests()
        {
            CommObjects.Instance.NoSam.GetReaderList(new RwdData());
            m_reader.ArgumentMap.Add("SelectedReader", new List<object> { "Simulate IP:localhost, Port:0, User:ICODE", typeof(string) });
            RwdData opened = CommObjects.Instance.NoSam.OpenReader(m_reader);
            Assert.True(opened.Status == 0, opened.ErrorMessage);

            CardTypeBData protocol = new CardTypeBData();
            protocol.ArgumentMap.Add("TYPE_ISO15693", new List<object> { true, typeof(bool) });
            ((ITypeBDao)m_service).ApplyPrtocolSettings(protocol);
        }

        public void Dispose()
        {
            CommObjects.Instance.NoSam.CloseReader(m_reader);
        }

        private static ICodeData Data(params object[] nameValueType)
        {
            ICodeData data = new ICodeData();
            for (int i = 0; i < nameValueType.Length; i += 3)
                data.ArgumentMap.Add((string)nameValueType[i], new List<object> { nameValueType[i + 1], nameValueType[i + 2] });
            return data;
        }

        private static object Arg(ICodeData data, string name)
        {
            Assert.True(data.Status == 0, data.ErrorMessage);
            return data.ArgumentMap[name][0];
        }

        private ICodeData Inventory()
        {
            return m_service.ActivateCard(Data("iFlags", (byte)0x26, typeof(byte), "AFIVal", (byte)0x00, typeof(byte)));
        }

        /// <summary>
        /// The inventory's Select of a listed tag: its UID in air order (LSB first) to SetSerialNo,
        /// then Select.
        /// </summary>
        private void SelectTag()
        {
            byte[] uid = (byte[])TagUid.Clone();
            Array.Reverse(uid);
            ICodeData sendData = Data("UID", uid, typeof(byte[]));
            Assert.Equal(0, m_service.SetSerialNo(sendData).Status);
            ICodeData selected = m_service.Select(sendData);
            Assert.True(selected.Status == 0, selected.ErrorMessage);
        }

        private ICodeData WriteBlock(byte block, byte[] data)
        {
            return m_service.WriteBlock(Data("Data", data, typeof(byte[]), "PageNo", block, typeof(byte), "NoofBlocks", (ushort)1, typeof(ushort)));
        }

        private ICodeData ReadBlock(byte block)
        {
            return m_service.ReadBlock(Data("FirstBlock", block, typeof(byte)));
        }

        [Fact]
        public void InventoryFindsTheSimulatedTagUid()
        {
            ICodeData found = Inventory();

            byte[] uid = (byte[])((byte[])Arg(found, "UID")).Clone();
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

            Assert.Equal(written, Arg(ReadBlock(0x05), "Data"));
        }

        [Fact]
        public void LockedBlockRefusesAWriteAndKeepsItsData()
        {
            SelectTag();
            byte[] before = (byte[])Arg(ReadBlock(0x14), "Data");

            // A second run finds the block locked already: the lock is kept on the tag.
            m_service.LockBlock(Data("BlockNo", (byte)0x14, typeof(byte)));
            ICodeData status = m_service.GetMultiBlockSecurityStatus(Data("FirstBlock", (byte)0x14, typeof(byte), "NoofBlocks", (byte)1, typeof(byte)));

            Assert.Equal(new byte[] { 0x01 }, Arg(status, "Data"));
            Assert.Equal(-1, WriteBlock(0x14, new byte[] { 0xDE, 0xAD, 0xBE, 0xEF }).Status);
            Assert.Equal(before, Arg(ReadBlock(0x14), "Data"));
        }

        [Fact]
        public void InventoryReadGivesTheTagsBlocks()
        {
            SelectTag();
            Assert.Equal(0, WriteBlock(0x06, new byte[] { 0xA1, 0xA2, 0xA3, 0xA4 }).Status);

            ICodeData read = m_service.InventoryRead(Data("iFlags", (byte)0x26, typeof(byte), "AFIVal", (byte)0x00, typeof(byte),
                "UID", TagUid, typeof(byte[]), "InvFirstBlock", (byte)0x06, typeof(byte), "InvNoOfBlock", (byte)1, typeof(byte)));

            Assert.Equal(new byte[] { 0xA1, 0xA2, 0xA3, 0xA4 }, Arg(read, "mData"));
        }

        [Fact]
        public void WrittenAfiAndDsfidShowInTheSystemInformation()
        {
            SelectTag();
            Assert.Equal(0, m_service.WriteAFI(Data("AFI", (byte)0x07, typeof(byte))).Status);
            Assert.Equal(0, m_service.WriteDSFID(Data("DSFID", (byte)0x2D, typeof(byte))).Status);

            byte[] info = (byte[])Arg(m_service.GetSystemInformation(new ICodeData()), "Data");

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
            byte[] random = (byte[])Arg(m_service.GetRandomNumber(new ICodeData()), "Data");
            byte[] mask = { random[0], random[1], random[0], random[1] };

            ICodeData wrong = m_service.SetPassword(Data("PwdId", (byte)0x10, typeof(byte), "PwdData", HelperFunctions.Array.XOR(new byte[] { 0x11, 0x22, 0x33, 0x44 }, mask), typeof(byte[])));
            ICodeData right = m_service.SetPassword(Data("PwdId", (byte)0x10, typeof(byte), "PwdData", HelperFunctions.Array.XOR(new byte[4], mask), typeof(byte[])));

            Assert.Equal(-1, wrong.Status);
            Assert.True(right.Status == 0, right.ErrorMessage);
        }

        /// <summary>
        /// Page protection: the write-protected high area refuses a write until the write password
        /// is given in this field.
        /// </summary>
        [Fact]
        public void WriteProtectedPageNeedsTheWritePassword()
        {
            SelectTag();
            SetPassword(0x01);
            SetPassword(0x02);
            Assert.Equal(0, m_service.ProtectPage(Data("PageNo", (byte)0x40, typeof(byte), "PStatus", (byte)0x20, typeof(byte))).Status);
            Assert.Equal(0, WriteBlock(0x41, new byte[] { 1, 2, 3, 4 }).Status);

            // A new field forgets the passwords given.
            CommObjects.Instance.NoSam.CloseReader(m_reader);
            Assert.Equal(0, CommObjects.Instance.NoSam.OpenReader(m_reader).Status);
            SelectTag();

            Assert.Equal(-1, WriteBlock(0x41, new byte[] { 5, 6, 7, 8 }).Status);
            Assert.Equal(0, WriteBlock(0x3F, new byte[] { 5, 6, 7, 8 }).Status);
        }

        private void SetPassword(byte id)
        {
            byte[] random = (byte[])Arg(m_service.GetRandomNumber(new ICodeData()), "Data");
            byte[] mask = { random[0], random[1], random[0], random[1] };
            ICodeData set = m_service.SetPassword(Data("PwdId", id, typeof(byte), "PwdData", HelperFunctions.Array.XOR(new byte[4], mask), typeof(byte[])));
            Assert.True(set.Status == 0, set.ErrorMessage);
        }
    }
}
