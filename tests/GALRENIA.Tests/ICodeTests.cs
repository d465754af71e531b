using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ActionService;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using GALRENIA.Modules.ModuleICode;
using GALRENIA.Resources;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The ICODE jobs on the Simulate reader's ICODE tag (the DNA pages' on its ICODEDNA tag, the
    /// SLIX-S pages' on its ICODESLIXS tag): each call goes to the ActionService method that the
    /// ICODE Provider maps the model's command name to, with the arguments the model builds. The
    /// inventory's Select addresses the tag (SetSerialNo, then Select) before the memory and
    /// security pages send their commands. The reader is one shared singleton, so these tests run
    /// in the reader collection.
    /// </summary>
    [Collection("Reader")]
    public class ICodeTests : SimulateReaderTest
    {
        // The simulated tag's UID as the inventory grid shows it (MSB first).
        private static readonly byte[] TagUid = { 0xE0, 0x53, 0x01, 0x4C, 0x2A, 0x9B, 0x17, 0x60 };

        private readonly IICodeDao m_service = new ActionService.ActionService();

        public ICodeTests()
        {
            Open("ICODE");
        }

        /// <summary>
        /// As the profile manager opens the reader, then as the pages prepare it: ISO15693
        /// protocol settings, and the inventory's "Inventory" (flags 26, AFI 00).
        /// </summary>
        protected override void Open(string card)
        {
            base.Open(card);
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
            SelectTag(TagUid);
        }

        private void SelectTag(byte[] tagUid)
        {
            byte[] uid = (byte[])tagUid.Clone();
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

        #region ICODE Authenticate page and extended inventory reads (the ICODE Provider's command table)

        // The tag's AES keys are 0 until written; the tests load the key store entries below as the
        // page's software key store does, and use the tag's keys 01 and 02 and config block 3C.
        private static readonly byte[] TagKey = new byte[16];
        private static readonly byte[] OtherKey = { 0x0F, 0x1E, 0x2D, 0x3C, 0x4B, 0x5A, 0x69, 0x78, 0x87, 0x96, 0xA5, 0xB4, 0xC3, 0xD2, 0xE1, 0xF0 };
        private const byte RightKeyNo = 0x30;
        private const byte WrongKeyNo = 0x31;

        private readonly Dictionary<string, Func<ICodeData, ICodeData>> m_commands =
            Simulate.Commands<ICodeData>(new Provider(new UnityContainer(), new EventAggregator()), "m_ICodeCommands");

        /// <summary>
        /// The ICODE Provider's command for the name the model passes. (The Provider's history
        /// entry needs the main window, so the tests take its command table.)
        /// </summary>
        private ICodeData Run(string command, params object[] nameValue)
        {
            return m_commands[command](Data(nameValue));
        }

        /// <summary>
        /// The page's Authenticate with the software key store (which loads the key into KeyNo):
        /// TAM1, or MAM with purpose 0; the privacy and destroy buttons send MAM with theirs.
        /// </summary>
        private ICodeData Authenticate(string command, byte cardKeyNo, byte keyNo, byte[] key, byte purpose = 0)
        {
            List<object> args = new List<object> { "CardKeyNo", cardKeyNo, "KeyNo", keyNo, "KeyVersion", (byte)0, "DivInput", null,
                "DivInputLen", (byte)0, "KeyStore", 0, "KeyType", "AES 128", "SWKey", key };
            if (command == "Authenticate MAM")
                args.AddRange(new object[] { "PurposeMAM2", purpose });
            return Run(command, args.ToArray());
        }

        private ICodeData ReadConfig(byte blockAddr, int length)
        {
            return Run("Read Config", "BlockAddr", blockAddr, "ConfigValue", new byte[length]);
        }

        /// <summary>
        /// MAM leaves the tag mutually authenticated: its key blocks (KEY_1 at 24) read back until a
        /// refused authentication.
        /// </summary>
        [Fact]
        public void Tam1AndMamPassWithTheTagsKeyAndAreRefusedWithAnother()
        {
            SelectTag();

            Simulate.Ok(Authenticate("Authenticate TAM1", 0x01, RightKeyNo, TagKey));
            Assert.Equal(-1, Authenticate("Authenticate TAM1", 0x01, WrongKeyNo, OtherKey).Status);
            Simulate.Ok(Authenticate("Authenticate MAM", 0x01, RightKeyNo, TagKey));
            Assert.Equal(TagKey, Simulate.Out(ReadConfig(0x24, 16), "ConfigValue"));
            Assert.Equal(-1, Authenticate("Authenticate MAM", 0x01, WrongKeyNo, OtherKey).Status);
            Assert.Equal(-1, ReadConfig(0x24, 16).Status);
        }

        /// <summary>
        /// As the page: authenticate (which loads the key store), Challenge with the tag's key 02,
        /// then Read Buffer with Verify: the answer is the one of the tag's key only.
        /// </summary>
        [Fact]
        public void ReadBufferAfterChallengeGivesTheAnswerOfTheTagsKey()
        {
            SelectTag();
            Simulate.Ok(Authenticate("Authenticate TAM1", 0x02, RightKeyNo, TagKey));
            Assert.Equal(-1, Authenticate("Authenticate TAM1", 0x02, WrongKeyNo, OtherKey).Status);

            Simulate.Ok(Run("SetConfig", "ConfigId", 0, "ConfigVal", 2));
            Simulate.Ok(Run("Challenge", "CardKeyNo", (byte)0x02));
            byte[] answer = (byte[])Simulate.Out(Run("Read Buffer", "Verify", (byte)1, "KeyNo", RightKeyNo, "KeyVersion", (byte)0), "BufferVal");

            Assert.Equal(16, answer.Length);
            Assert.Equal(-1, Run("Read Buffer", "Verify", (byte)1, "KeyNo", WrongKeyNo, "KeyVersion", (byte)0).Status);
        }

        /// <summary>
        /// The signature blocks (from 00) are locked, the key blocks (from 20) want MAM first.
        /// </summary>
        [Fact]
        public void WrittenConfigIsReadBackAndLockedOrKeyBlocksRefuseAWrite()
        {
            SelectTag();
            byte[] value = { 0x5A, 0x01, 0x02, 0x03 };

            Simulate.Ok(Run("Write Config", "BlockAddr", (byte)0x3C, "ConfigValue", value));

            Assert.Equal(value, Simulate.Out(ReadConfig(0x3C, 4), "ConfigValue"));
            Assert.Equal(-1, Run("Write Config", "BlockAddr", (byte)0x00, "ConfigValue", value).Status);
            Assert.Equal(-1, Run("Write Config", "BlockAddr", (byte)0x2C, "ConfigValue", value).Status);
        }

        /// <summary>
        /// The Inventory page's map with only "UID" ticked (extOption 02). The UID and blocks are read
        /// from the pal call it makes, with its arguments.
        /// </summary>
        [Fact]
        public void InventoryReadExtendedGivesTheUidAndTheBlocks()
        {
            SelectTag();
            Assert.Equal(0, WriteBlock(0x2A, new byte[] { 0xB1, 0xB2, 0xB3, 0xB4 }).Status);
            Assert.Equal(0, WriteBlock(0x2B, new byte[] { 0xC1, 0xC2, 0xC3, 0xC4 }).Status);
            byte[] airUid = (byte[])TagUid.Clone();
            Array.Reverse(airUid);

            Simulate.Ok(Run("ICode_InventoryReadExtended", "FastInvRead", false, "InvPageRead", false, "InvFirstBlock", (byte)0x2A,
                "InvNoOfBlock", (byte)2, "AFIVal", (byte)0x00, "iFlags", (byte)0x26, "UID", airUid, "extOption", (byte)0x02));
            BraviNor.palSli15693.Generic pal = (BraviNor.palSli15693.Generic)typeof(CommObjects)
                .GetField("m_icode", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CommObjects.Instance);
            byte[] cdid, uid, data;
            Assert.True(pal.InventoryReadExtended(0x26, 0x00, new byte[4], 0x00, 0x02, new byte[4], 0x2A, 2, out cdid, out uid, out data)
                .Equals(BraviNor.Error_Gen.SUCCESS));

            Assert.Equal(airUid, uid);
            Assert.Equal(new byte[] { 0xB1, 0xB2, 0xB3, 0xB4, 0xC1, 0xC2, 0xC3, 0xC4 }, data);
        }

        #endregion

        #region ICODE SLIX-S tag (the ICODE Provider's command table)

        /// <summary>
        /// The SLIX-S tag, named so by the inventory: Inventory Page Read of pages 1-2 gives each
        /// page's protection status and its four blocks, the 17-byte pages the inventory page
        /// unpacks. With the read and write passwords given, Protect Page 02 with the read
        /// protection (0x01) makes blocks 08-0B want the read password after a field reset; the
        /// pages around it read freely.
        /// </summary>
        [Fact]
        public void SlixSPageReadGivesEachPageAfterItsStatusAndProtectPageProtectsThatPage()
        {
            byte[] slixSUid = { 0xE0, 0x53, 0x02, 0x93, 0x5E, 0x1C, 0x7A, 0x26 };
            Open("ICODESLIXS");
            Assert.Equal("ICODE SLIX-S", StaticViewModel.GetCardFamilyLabel(InventoryUid()));
            SelectTag(slixSUid);
            for (byte block = 0x04; block < 0x0C; block++)
                Simulate.Ok(Run("SLIX_S_WriteBlock", "Data", Simulate.Bytes(block * 4, 4), "PageNo", block, "NoofBlocks", (ushort)1));

            byte[] pages = (byte[])Simulate.Out(Run("ICode_InventoryPageRead", "iFlags", (byte)0x26, "AFIVal", (byte)0x00,
                "InvFirstBlock", (byte)0x01, "InvNoOfBlock", (byte)0x02), "mData");

            Assert.Equal(34, pages.Length);
            Assert.Equal(Simulate.Bytes(0x10, 16), pages.Skip(1).Take(16).ToArray());
            Assert.Equal(Simulate.Bytes(0x20, 16), pages.Skip(18).ToArray());
            foreach (byte pwdId in new byte[] { 0x01, 0x02 })
            {
                byte[] random = (byte[])Simulate.Out(Run("SLIX_S_GetRandomNumber"), "Data");
                Simulate.Ok(Run("SLIX_S_SetPassword", "PwdId", pwdId, "PwdData", new byte[] { random[0], random[1], random[0], random[1] }));
            }
            Simulate.Ok(Run("SLIX_S_ProtectPage", "PageNo", (byte)0x02, "PStatus", (byte)0x01));
            Simulate.RFReset();
            SelectTag(slixSUid);

            Assert.Equal(-1, Run("SLIX_S_ReadBlock", "Option", (byte)0, "FirstBlock", (byte)0x08).Status);
            Assert.Equal(Simulate.Bytes(0x1C, 4), Simulate.Out(Run("SLIX_S_ReadBlock", "Option", (byte)0, "FirstBlock", (byte)0x07), "Data"));
            Simulate.Ok(Run("SLIX_S_ReadBlock", "Option", (byte)0, "FirstBlock", (byte)0x0C));
        }

        #endregion

        #region ICODE DNA pages on the DNA tag (the ICODE Provider's command table)

        // The DNA tag's UID as the inventory grid shows it (MSB first).
        private static readonly byte[] DnaUid = { 0xE0, 0x53, 0x01, 0x18, 0x6E, 0x35, 0xA2, 0x4D };

        /// <summary>
        /// The UID of the inventory's tag as its grid shows it, the text the family label is taken from.
        /// </summary>
        private string InventoryUid()
        {
            byte[] uid = (byte[])((byte[])Simulate.Out(Inventory(), "UID")).Clone();
            Array.Reverse(uid);
            return HexStringConverter.ByteArrayToString2(uid, MaskType.None);
        }

        /// <summary>
        /// The block address the Authenticate page sends for the configuration name chosen.
        /// </summary>
        private static byte ConfigAddr(string name)
        {
            return HexStringConverter.StringToByte(StaticViewModel.Instance.dictConfigDataType[name], MaskType.HexNumericString);
        }

        /// <summary>
        /// Get Random Number, then Set Password of the EAS/AFI password (0 as delivered) XORed with it.
        /// </summary>
        private void GiveEasAfiPassword()
        {
            byte[] random = (byte[])Simulate.Out(Run("DNA_GetRandomNumber"), "Data");
            Simulate.Ok(Run("DNA_SetPassword", "PwdId", (byte)0x10, "PwdData", new byte[] { random[0], random[1], random[0], random[1] }));
        }

        /// <summary>
        /// The inventory names the tag ICODE DNA (which opens the DNA pages). On the Authenticate
        /// page: TAM1 and MAM with the tag's key 00, refused with another; Write and Read Config by
        /// name (a key once mutually authenticated); Read Buffer after Challenge verifies with the key
        /// store entry Authenticate loaded, not another; Enable Privacy hides the tag from the inventory,
        /// Disable Privacy until HF Reset shows it until the field is reset, Disable Privacy for good;
        /// Pick Random ID gives another UID until the field is reset.
        /// </summary>
        [Fact]
        public void DnaAuthenticatePageAuthenticatesConfiguresAndSwitchesPrivacy()
        {
            Open("ICODEDNA");
            Assert.Equal("ICODE DNA", StaticViewModel.GetCardFamilyLabel(InventoryUid()));
            SelectTag(DnaUid);

            Simulate.Ok(Authenticate("Authenticate TAM1", 0x00, RightKeyNo, TagKey));
            Assert.Equal(-1, Authenticate("Authenticate TAM1", 0x00, WrongKeyNo, OtherKey).Status);
            Assert.Equal(-1, Authenticate("Authenticate MAM", 0x00, WrongKeyNo, OtherKey).Status);
            Simulate.Ok(Authenticate("Authenticate MAM", 0x00, RightKeyNo, TagKey));
            byte[] limit = { 0x0A, 0x00, 0x00, 0x00 };
            Simulate.Ok(Run("Write Config", "BlockAddr", ConfigAddr("AUTHENTICATION_LIMIT"), "ConfigValue", limit));
            Simulate.Ok(Run("Write Config", "BlockAddr", ConfigAddr("KEY_3"), "ConfigValue", OtherKey));
            Assert.Equal(limit, Simulate.Out(ReadConfig(ConfigAddr("AUTHENTICATION_LIMIT"), 4), "ConfigValue"));
            Assert.Equal(OtherKey, Simulate.Out(ReadConfig(ConfigAddr("KEY_3"), 16), "ConfigValue"));
            Simulate.Ok(Authenticate("Authenticate TAM1", 0x03, RightKeyNo, OtherKey));
            Simulate.Ok(Run("SetConfig", "ConfigId", 0, "ConfigVal", 2));
            Simulate.Ok(Run("Challenge", "CardKeyNo", (byte)0x03));
            Simulate.Ok(Run("Read Buffer", "Verify", (byte)1, "KeyNo", RightKeyNo, "KeyVersion", (byte)0));
            Simulate.Ok(Run("Challenge", "CardKeyNo", (byte)0x00));
            Assert.Equal(-1, Run("Read Buffer", "Verify", (byte)1, "KeyNo", RightKeyNo, "KeyVersion", (byte)0).Status);

            Assert.Equal(-1, Authenticate("Authenticate MAM", 0x00, RightKeyNo, OtherKey, 9).Status);
            Assert.Equal(0, Inventory().Status);
            Simulate.Ok(Authenticate("Authenticate MAM", 0x00, RightKeyNo, TagKey, 9));
            Assert.Equal(-1, Inventory().Status);
            Simulate.Ok(Authenticate("Authenticate MAM", 0x00, RightKeyNo, TagKey, 8));
            Assert.Equal(0, Inventory().Status);
            Simulate.RFReset();
            Assert.Equal(-1, Inventory().Status);
            Simulate.Ok(Authenticate("Authenticate MAM", 0x00, RightKeyNo, TagKey, 10));
            Simulate.RFReset();
            Assert.Equal(HexStringConverter.ByteArrayToString2(DnaUid, MaskType.None), InventoryUid());

            Simulate.Ok(Run("Pick_RandomID"));
            Assert.NotEqual(HexStringConverter.ByteArrayToString2(DnaUid, MaskType.None), InventoryUid());
            Simulate.RFReset();
            Assert.Equal(HexStringConverter.ByteArrayToString2(DnaUid, MaskType.None), InventoryUid());
        }

        /// <summary>
        /// The EAS/AFI password given (Get Random Number, then Set Password with the map the security
        /// pages build; the DNA page has no Set Password, the Provider's DNA entry takes it). Password
        /// Protect with the EAS box, then with the AFI box (the layer's flags set to 62 first): after a
        /// field reset the EAS and the AFI want the password again. With it, an EAS alarm with the ID
        /// mask answers the EAS ID alone, as the memory page shows it.
        /// </summary>
        [Fact]
        public void PasswordProtectWithTheAfiBoxProtectsTheAfiAndWithTheEasBoxTheEas()
        {
            Open("ICODEDNA");
            SelectTag(DnaUid);
            GiveEasAfiPassword();

            Simulate.Ok(Run("DNA_PasswordProtect"));
            Simulate.Ok(Run("SetConfig", "ConfigId", 0x00, "ConfigVal", 0x62));
            Simulate.Ok(Run("DNA_PasswordProtect"));
            Simulate.RFReset();
            SelectTag(DnaUid);

            Assert.Equal(-1, Run("DNA_WriteAFI", "Option", (byte)0, "AFI", (byte)0x07).Status);
            Assert.Equal(-1, Run("DNA_SetEAS").Status);
            GiveEasAfiPassword();
            Simulate.Ok(Run("DNA_WriteAFI", "Option", (byte)0, "AFI", (byte)0x07));
            Simulate.Ok(Run("DNA_SetEAS"));
            Simulate.Ok(Run("DNA_WriteEASID", "EASID", new byte[] { 0x34, 0x12 }));
            Assert.Equal(new byte[] { 0x34, 0x12 }, Simulate.Out(Run("DNA_EASAlarm", "EASMaskLength", (byte)16,
                "EASMask", new byte[] { 0x34, 0x12 }, "EASOption", true), "Data"));
        }

        #endregion
    }
}
