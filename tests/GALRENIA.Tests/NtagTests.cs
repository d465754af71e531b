using System;
using System.Collections.Generic;
using System.Linq;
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
    /// The NTAG page's jobs, and the NTAG 413 DNA, 424 DNA and 424 DNA TagTamper pages' jobs, on
    /// the Simulate reader: each call runs the NTAG Provider's command for the name the model
    /// passes ("Read", "Sector Select", "Password Authentication", ...), with the arguments the
    /// model builds, on a simulated tag activated as the toolbar's Activate Idle does (and, for
    /// the DNA tags, to ISO14443-4 by the page's own RATS). (The Provider's history entry needs
    /// the main window, so the tests take its command table.) The simulated cards keep what is
    /// written for the whole run, so each test leaves its card as it found it.
    /// </summary>
    [Collection("Reader")]
    public class NtagTests : SimulateReaderTest
    {
        private static readonly byte[] NdefAppName = { 0xD2, 0x76, 0x00, 0x00, 0x85, 0x01, 0x01 };
        private static readonly byte[] DefaultKey = new byte[16];
        private readonly Dictionary<string, Func<Ntagi2cData, Ntagi2cData>> m_commands;

        public NtagTests()
        {
            m_commands = Simulate.Commands<Ntagi2cData>(new Provider(new UnityContainer(), new EventAggregator()), "m_Ntagi2cCommands");
        }

        #region Helpers

        /// <summary>
        /// The Simulate reader with the card, then Activate Idle through the NTAG page's own
        /// ISO14443-3 command.
        /// </summary>
        protected override void Open(string card)
        {
            base.Open(card);
            Activate();
        }

        /// <summary>
        /// Then RATS, and the NDEF application selected by its DF name.
        /// </summary>
        private void OpenLayer4(string card)
        {
            Open(card);
            Simulate.Ok(Run("RATS", "Fsdi", (byte)8, "Cid", (byte)0));
            Simulate.Ok(Select(card.StartsWith("NTAG413") ? "ISO Select" : "NTAG424DNA ISO Select", 0x04, null, NdefAppName));
        }

        /// <summary>
        /// A card that refused a command is back in IDLE until the next activation.
        /// </summary>
        private void Activate()
        {
            Simulate.Ok(Run("ActivateIdle"));
        }

        private Ntagi2cData Run(string command, params object[] nameValue)
        {
            return m_commands[command](Simulate.Args<Ntagi2cData>(nameValue));
        }

        private static byte[] Out(Ntagi2cData result, string name)
        {
            return (byte[])Simulate.Out(result, name);
        }

        private static byte[] Data(Ntagi2cData result)
        {
            return Out(result, "Data");
        }

        private Ntagi2cData Write(byte page, params byte[] data)
        {
            return Run("Write", "PageNo", page, "Data", data);
        }

        private byte[] Read(byte page)
        {
            return Data(Run("Read", "PageNo", page));
        }

        private Ntagi2cData PasswordAuthentication(params byte[] password)
        {
            return Run("Password Authentication", "UseHWKeystore", false, "Passwd", password);
        }

        /// <summary>
        /// ISO Select as the Select page sends it: no FCI, the FID as typed (the command reverses
        /// it) or the DF name.
        /// </summary>
        private Ntagi2cData Select(string command, byte selector, byte[] fid, byte[] dfName)
        {
            return Run(command, "Option", (byte)0x0C, "Selector", selector, "FID", fid ?? new byte[] { 0xE1, 0x10 }, "DFName", dfName,
                "DFNameLength", (byte)(dfName == null ? 0 : dfName.Length), "ExtendedLenAPDU", (byte)0);
        }

        /// <summary>
        /// The Authentication page with a key of the software key store (key store entry 0).
        /// </summary>
        private Ntagi2cData Authenticate(string command, byte cardKeyNo, byte[] key)
        {
            return Run(command, "FirstAuthentication", (byte)1, "DivOption", (ushort)0xFFFF, "UseSWKeyStore", true,
                "CardKeyNo", cardKeyNo, "KeyNo", (byte)0, "KeyVersion", (byte)0, "SWKey", key, "DivInput", null,
                "PcdCaps", null, "KeyType", "AES 128");
        }

        private byte[] IsoReadBinary(byte sfid, byte offset, byte length)
        {
            return Out(Run("NTAG424DNA ISO Read Binary", "Option", (ushort)0, "Offset", offset, "sFID", sfid, "BytestoRead", length), "DataBuffer");
        }

        private Ntagi2cData IsoUpdateBinary(byte sfid, byte offset, byte[] data)
        {
            return Run("NTAG424DNA ISO Update Binary", "Offset", offset, "sFID", sfid, "UpdateData", data);
        }

        /// <summary>
        /// Change File Settings of the NDEF file (02) as the Get/Change File Settings page sends
        /// it: plain, free read and write, change with key 0; with SDM (file option 40h) the SDM
        /// options, the SDM access rights and the offsets named, each three bytes LSB first.
        /// </summary>
        private Ntagi2cData ChangeNdefFileSettings(byte fileOption, byte sdmOptions, byte[] sdmAccess, params object[] offsets)
        {
            List<object> arguments = new List<object> { "Option", (byte)0x30, "FileID", (byte)0x02, "FileOption", fileOption,
                "AccessBytes", new byte[] { 0xE0, 0xEE }, "SDMOptions", sdmOptions, "SDMAccessBytes", sdmAccess };
            for (int i = 0; i < offsets.Length; i += 2)
            {
                int value = (int)offsets[i + 1];
                arguments.Add(offsets[i]);
                arguments.Add(new[] { (byte)value, (byte)(value >> 8), (byte)(value >> 16) });
            }
            return Run("NTAG424DNA Change File Settings", arguments.ToArray());
        }

        private Ntagi2cData SdmOff()
        {
            Simulate.Ok(Authenticate("Authenticate EV2 First/Non-First", 0x00, DefaultKey));
            return ChangeNdefFileSettings(0x00, 0x00, new byte[] { 0xFF, 0xFF });
        }

        #endregion

        [Fact]
        public void SectorSelectThenReadReachesTheSessionRegistersAndSectorZeroAgain()
        {
            Open("NTAGI2C");

            Assert.Equal(0, Run("Sector Select", "Sector", (byte)3).Status);
            // Session registers as the configuration loads them: NC_REG, LAST_NDEF_BLOCK,
            // SRAM_MIRROR_BLOCK, WDT_LS, WDT_MS, I2C_CLOCK_STR, NS_REG (RF field present).
            Assert.Equal(new byte[] { 0x01, 0x00, 0xF8, 0x48, 0x08, 0x01, 0x01, 0x00 }, Read(0xF8).Take(8).ToArray());
            // The session registers are read only from RF.
            Assert.NotEqual(0, Write(0xF8, 0x00, 0x00, 0x00, 0x00).Status);
            Activate();

            Assert.Equal(0, Run("Sector Select", "Sector", (byte)0).Status);
            Assert.Equal(0x53, Read(0x00)[0]);
            // A sector the tag does not have is refused.
            Assert.NotEqual(0, Run("Sector Select", "Sector", (byte)1).Status);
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
            Simulate.RFReset();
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
            Assert.Equal(Encoding.ASCII.GetBytes("CCCCC"), Data(Run("Read TT Status")));
            Dispose();

            OpenLayer4("NTAG424DNATT");
            Assert.Equal(Encoding.ASCII.GetBytes("CC"), Out(Run("NTAG424DNA Get TTStatus"), "TTStatus"));
        }

        [Fact]
        public void FastWriteFillsTheSramThatReadShows()
        {
            Open("NTAGI2CPlus");
            byte[] sram = Simulate.Bytes(0, 64);

            Assert.Equal(0, Run("Fast Write", "Data", sram).Status);

            Assert.Equal(sram.Skip(16).Take(16).ToArray(), Read(0xF4));
        }

        [Fact]
        public void AuthenticationWithTheRightKeySucceedsAndAWrongKeyIsRefused()
        {
            OpenLayer4("NTAG424DNA");
            byte[] wrongKey = Enumerable.Repeat((byte)0x5A, 16).ToArray();

            Assert.NotEqual(0, Authenticate("Authenticate EV2 First/Non-First", 0x00, wrongKey).Status);
            Simulate.Ok(Authenticate("Authenticate EV2 First/Non-First", 0x00, DefaultKey));
            Simulate.Ok(Authenticate("Authenticate LRP First/Non-First", 0x00, DefaultKey));
        }

        [Fact]
        public void IsoSelectOfTheNdefFileThenUpdateBinaryIsReadBack()
        {
            OpenLayer4("NTAG424DNA");
            // NDEF file E104, as typed on the Select page.
            Simulate.Ok(Select("NTAG424DNA ISO Select", 0x00, new byte[] { 0xE1, 0x04 }, null));
            byte[] message = { 0x00, 0x05, 0xD1, 0x01, 0x01, 0x54, 0x41 };
            try
            {
                Simulate.Ok(IsoUpdateBinary(0x00, 0x00, message));

                Assert.Equal(message, IsoReadBinary(0x00, 0x00, (byte)message.Length));
                // The same file by its short file ID.
                Assert.Equal(message.Skip(2).ToArray(), IsoReadBinary(0x02, 0x02, 5));
            }
            finally
            {
                Simulate.Ok(IsoUpdateBinary(0x00, 0x00, new byte[message.Length]));
            }
        }

        [Fact]
        public void DataAccessWritesAndReadsTheProprietaryFileOnlyWithItsKeys()
        {
            OpenLayer4("NTAG413DNA");
            Func<Ntagi2cData> read = () => Run("Read Data", "CommMode", (byte)0x30, "FileID", (byte)0x03,
                "ISOOpt", (byte)0, "Offset", new byte[3], "Length", new byte[] { 4, 0, 0 });
            Func<byte[], Ntagi2cData> write = data => Run("Write Data", "CommMode", (byte)0x30, "FileID", (byte)0x03,
                "ISOOpt", (byte)0, "Offset", new byte[3], "Length", new byte[] { 4, 0, 0 },
                "WriteDataBytes", data);

            // Read with key 2, write with key 3.
            Assert.NotEqual(0, read().Status);
            Simulate.Ok(Authenticate("Authenticate First/Non-First", 0x03, DefaultKey));
            Simulate.Ok(write(new byte[] { 0x11, 0x22, 0x33, 0x44 }));
            Simulate.Ok(Authenticate("Authenticate First/Non-First", 0x02, DefaultKey));
            Assert.Equal(new byte[] { 0x11, 0x22, 0x33, 0x44 }, Out(read(), "RxData"));
            Assert.NotEqual(0, write(new byte[4]).Status);

            Simulate.Ok(Authenticate("Authenticate First/Non-First", 0x03, DefaultKey));
            Simulate.Ok(write(new byte[4]));
        }

        [Fact]
        public void FileSettingsWithSdmCountReadsAndMirrorTheMacTheKeyCalculates()
        {
            OpenLayer4("NTAG424DNA");
            Simulate.Ok(Authenticate("Authenticate EV2 First/Non-First", 0x00, DefaultKey));
            // Meta data in plain, file read key 1, counter free: UID at 10, counter at 30, MAC
            // input from 10, MAC at 40, in ASCII.
            Simulate.Ok(ChangeNdefFileSettings(0x40, 0xC1, new byte[] { 0xFE, 0xE1 }, "VCUIDOffset", 10, "SDMReadCtrOffset", 30,
                "SDMMACInputOffset", 10, "SDMMACOffset", 40));
            try
            {
                byte[] settings = Out(Run("NTAG424DNA Get File Settings", "FileID", (byte)0x02), "FileSettings");
                Assert.Equal(new byte[] { 0x00, 0x40, 0xE0, 0xEE, 0x00, 0x01, 0x00, 0xC1, 0xFE, 0xE1, 10, 0, 0, 30, 0, 0, 10, 0, 0, 40, 0, 0 }, settings);
                byte[] before = Out(Run("NTAG424DNA Get File Counters", "Option", (byte)0x30, "FileID", (byte)0x02), "FileCounter");

                Simulate.Ok(Select("NTAG424DNA ISO Select", 0x00, new byte[] { 0xE1, 0x04 }, null));
                string read = Encoding.ASCII.GetString(IsoReadBinary(0x00, 0x00, 56));

                byte[] after = Out(Run("NTAG424DNA Get File Counters", "Option", (byte)0x30, "FileID", (byte)0x02), "FileCounter");
                Assert.Equal(before[0] + 1, after[0]);
                Assert.Equal("534F13B68D0793", read.Substring(10, 14));
                Assert.Equal(after[0].ToString("X6"), read.Substring(30, 6));
                // CMAC Verification: the SDM file read key (1) calculates the mirrored MAC.
                byte[] mac = Out(Run("NTAG424DNA Calculate MACSDM", "UseSWKeyStore", true, "AuthMode", (ushort)0,
                    "SDMOption", (byte)0xC0, "SDMFileReadKeyNum", (byte)0, "SDMFileReadKeyVersion", (byte)0,
                    "UID", new byte[] { 0x53, 0x4F, 0x13, 0xB6, 0x8D, 0x07, 0x93 }, "SDMReadCtr", after,
                    "CMACInputData", Encoding.ASCII.GetBytes(read.Substring(10, 30)), "CMACInputDataLength", (ushort)30,
                    "SWKey", DefaultKey), "Data");
                Assert.Equal(BitConverter.ToString(mac).Replace("-", ""), read.Substring(40, 16));
            }
            finally
            {
                Simulate.Ok(SdmOff());
            }
        }

        [Fact]
        public void ChangeKeyNeedsTheOldKeyAndTheNewOneAuthenticates()
        {
            OpenLayer4("NTAG424DNA");
            byte[] newKey = Simulate.Bytes(1, 16);
            Func<byte[], byte[], Ntagi2cData> changeKey1 = (oldKey, key) => Run("NTAG424DNA Change Key", "DivOption", (ushort)0xFFFF,
                "UseSWKeyStoreOld", true, "UseSWKeyStoreNew", true, "CardKeyNo", (byte)0x01,
                "KeyNoOld", (byte)1, "KeyVersionOld", (byte)0, "KeyNoNew", (byte)2,
                "KeyVersionNew", (byte)0, "DivInput", null, "KeyTypeOld", "AES 128",
                "KeyTypeNew", "AES 128", "SWKeyOld", oldKey, "SWKeyNew", key);

            Simulate.Ok(Authenticate("Authenticate EV2 First/Non-First", 0x00, DefaultKey));
            Assert.NotEqual(0, changeKey1(newKey, newKey).Status);
            Simulate.Ok(changeKey1(DefaultKey, newKey));
            try
            {
                Assert.NotEqual(0, Authenticate("Authenticate EV2 First/Non-First", 0x01, DefaultKey).Status);
                Simulate.Ok(Authenticate("Authenticate EV2 First/Non-First", 0x01, newKey));
            }
            finally
            {
                Simulate.Ok(Authenticate("Authenticate EV2 First/Non-First", 0x00, DefaultKey));
                Simulate.Ok(changeKey1(newKey, DefaultKey));
            }
        }

        /// <summary>
        /// The 413 DNA page's Change Key with the old key from the key store entry (loaded by the
        /// authentication) and the new one from the software key store: each choice under its
        /// own name.
        /// </summary>
        [Fact]
        public void ChangeKeyTakesEachKeyFromTheKeyStoreChosenForIt()
        {
            OpenLayer4("NTAG413DNA");
            byte[] newKey = Simulate.Bytes(1, 16);
            Func<bool, byte[], byte[], Ntagi2cData> changeKey1 = (swOld, oldKey, key) => Run("Change Key", "DivOption", (ushort)0xFFFF,
                "UseSWKeyStoreOld", swOld, "UseSWKeyStoreNew", true, "CardKeyNo", (byte)0x01, "KeyNoOld", (byte)0,
                "KeyVersionOld", (byte)0, "KeyNoNew", (byte)2, "KeyVersionNew", (byte)0, "DivInput", null,
                "KeyTypeOld", "AES 128", "KeyTypeNew", "AES 128", "SWKeyOld", oldKey, "SWKeyNew", key);

            Simulate.Ok(Authenticate("Authenticate First/Non-First", 0x00, DefaultKey));
            Simulate.Ok(changeKey1(false, null, newKey));
            try
            {
                Simulate.Ok(Authenticate("Authenticate First/Non-First", 0x01, newKey));
            }
            finally
            {
                Simulate.Ok(Authenticate("Authenticate First/Non-First", 0x00, DefaultKey));
                Simulate.Ok(changeKey1(true, newKey, DefaultKey));
            }
        }

        [Fact]
        public void CardUidAndSetConfigurationNeedAnAuthentication()
        {
            OpenLayer4("NTAG424DNA");
            Func<Ntagi2cData> setConfiguration = () => Run("NTAG424DNA Set Configuration", "Option", (byte)0x00,
                "Data", new byte[] { 0x00 });
            Assert.NotEqual(0, Run("NTAG424DNA Get CardUID").Status);
            Assert.NotEqual(0, setConfiguration().Status);

            Simulate.Ok(Authenticate("Authenticate EV2 First/Non-First", 0x00, DefaultKey));
            Assert.Equal(new byte[] { 0x53, 0x4F, 0x13, 0xB6, 0x8D, 0x07, 0x93 }, Out(Run("NTAG424DNA Get CardUID"), "CardUID"));
            Simulate.Ok(setConfiguration());
        }

        [Fact]
        public void GetVersionKeyVersionAndSignatureOfTheTag()
        {
            OpenLayer4("NTAG413DNA");
            byte[] version = Out(Run("NTAG413DNA Get Version"), "VersionInfo");
            Assert.Equal(new byte[] { 0x53, 0x68, 0xA4, 0x2E, 0x59, 0xF0, 0x94 }, version.Skip(14).Take(7).ToArray());
            Assert.Equal(new byte[] { 0x00 }, Out(Run("Get Key Version", "KeyNo", (byte)2, "KeySetNo", (byte)0), "Value"));
            Assert.Equal(56, Out(Run("NTAG413DNA Read Signature"), "Data").Length);
        }

        /// <summary>
        /// NTAG 5, an ISO15693 tag: after the inventory, Read Signature under the name the NTAG 5
        /// memory and signature pages send gives the tag's 32-byte signature.
        /// </summary>
        [Fact]
        public void Ntag5ReadSignatureGivesTheTagsSignature()
        {
            base.Open("ICODE");
            IICodeDao icode = new ActionService.ActionService();
            ((ITypeBDao)icode).ApplyPrtocolSettings(Simulate.Args<CardTypeBData>("TYPE_ISO15693", true));
            Simulate.Ok(icode.ActivateCard(Simulate.Args<ICodeData>("iFlags", (byte)0x26, "AFIVal", (byte)0x00)));
            Assert.Equal(32, Data(Run("NTAG5_ReadSignature ")).Length);
        }

        [Fact]
        public void EncryptedPiccDataMirroredOnReadDecryptsToTheUidAndCounter()
        {
            OpenLayer4("NTAG424DNA");
            Simulate.Ok(Authenticate("Authenticate EV2 First/Non-First", 0x00, DefaultKey));
            // Meta data read with key 2: the encrypted PICC data at 20, no MAC.
            Simulate.Ok(ChangeNdefFileSettings(0x40, 0xC1, new byte[] { 0xFE, 0x2F }, "EncryptedPICCDataOffset", 20));
            try
            {
                Simulate.Ok(Select("NTAG424DNA ISO Select", 0x00, new byte[] { 0xE1, 0x04 }, null));
                string read = Encoding.ASCII.GetString(IsoReadBinary(0x00, 0x00, 52));
                byte[] counter = Out(Run("NTAG424DNA Get File Counters", "Option", (byte)0x30, "FileID", (byte)0x02), "FileCounter");
                Func<byte[], Ntagi2cData> decrypt = key => Run("NTAG424DNA Decrypt SDM PICC Data", "AuthMode", (ushort)0,
                    "UseSWKeyStore", true, "DecryptionKeyNum", (byte)0, "DecryptionKeyVersion", (byte)0,
                    "EncryptedFileOrPICCData", Convert.FromHexString(read.Substring(20, 32)), "SWKey", key);

                byte[] plain = Out(decrypt(DefaultKey), "Data");

                // Tag (UID and counter mirrored, UID length 7), UID, counter LSB first.
                Assert.Equal(new byte[] { 0xC7, 0x53, 0x4F, 0x13, 0xB6, 0x8D, 0x07, 0x93 }.Concat(counter).ToArray(), plain.Take(11).ToArray());
                Assert.NotEqual(plain, Out(decrypt(Enumerable.Repeat((byte)0x01, 16).ToArray()), "Data"));
            }
            finally
            {
                Simulate.Ok(SdmOff());
            }
        }

        [Fact]
        public void WriteNdefWritesEachAddressTypedAsTheTlvReadNdefReadsAndKeepsTheCapabilityContainer()
        {
            foreach (string card in new[] { "NTAG213", "NTAGI2C" })
            {
                Open(card);
                byte[] cc = Read(0x03).Take(4).ToArray();
                foreach (string address in new[] { "https://www.example.org/ndef/first", "tel:+4930123" })
                {
                    // As Write NDEF: the typed text as a URI record in the NDEF message TLV, from page 4.
                    byte[] message = new NdefMessage { new NdefUriRecord { Uri = address } }.ToByteArray();
                    byte[] tlv = new byte[] { 0x03, (byte)message.Length }.Concat(message).Concat(new byte[] { 0xFE, 0, 0, 0 }).ToArray();
                    for (int i = 0; i < message.Length + 3; i += 4)
                        Assert.Equal(0, Write((byte)(4 + i / 4), tlv.Skip(i).Take(4).ToArray()).Status);

                    // As Read NDEF: from page 3, four pages at a time, up to the terminator.
                    List<byte> read = new List<byte>();
                    for (byte page = 0x03; !read.Contains(0xFE); page += 4)
                        read.AddRange(Read(page));
                    NdefURIMessage record = new ParseType2Ndef(read.ToArray()).Msg.Single();
                    Assert.Equal(address, NdefURIMessage.GetUriProtocolString(record.UriId) + Encoding.ASCII.GetString(record.Payload));
                    Assert.Equal(cc, read.Take(4).ToArray());
                }
                Assert.Equal(0, Write(0x04, 0x03, 0x00, 0xFE, 0x00).Status);
                Dispose();
            }
        }
    }
}
