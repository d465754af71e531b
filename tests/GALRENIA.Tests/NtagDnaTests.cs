using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleNtagi2c;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The NTAG 413 DNA, 424 DNA and 424 DNA TagTamper pages' jobs on the Simulate reader: each
    /// call runs the NTAG Provider's command for the name the page's model passes, with the
    /// arguments the model builds, on a simulated tag activated to ISO14443-4 by the NTAG page's
    /// own Activate Idle and RATS. (The Provider's history entry needs the main window, so the
    /// tests take its command table, as NtagTests do.) The simulated cards keep what is written
    /// for the whole run, so each test leaves its card as it found it.
    /// </summary>
    [Collection("Reader")]
    public class NtagDnaTests : IDisposable
    {
        private static readonly byte[] NdefAppName = { 0xD2, 0x76, 0x00, 0x00, 0x85, 0x01, 0x01 };
        private static readonly byte[] DefaultKey = new byte[16];
        private readonly Dictionary<string, Func<Ntagi2cData, Ntagi2cData>> m_commands;
        private RwdData m_reader;

        public NtagDnaTests()
        {
            Provider provider = new Provider(new UnityContainer(), new EventAggregator());
            m_commands = (Dictionary<string, Func<Ntagi2cData, Ntagi2cData>>)typeof(Provider)
                .GetField("m_Ntagi2cCommands", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(provider);
        }

        public void Dispose()
        {
            if (m_reader != null)
                CommObjects.Instance.NoSam.CloseReader(m_reader);
        }

        #region Helpers

        /// <summary>
        /// As the profile manager does: the reader list, then the Simulate reader with the card;
        /// then Activate Idle and RATS, and the NDEF application selected by its DF name.
        /// </summary>
        private void Open(string card)
        {
            CommObjects.Instance.NoSam.GetReaderList(new RwdData());
            m_reader = new RwdData();
            m_reader.ArgumentMap.Add("SelectedReader", new List<object> { "Simulate IP:localhost, Port:0, User:" + card, typeof(String) });
            RwdData opened = CommObjects.Instance.NoSam.OpenReader(m_reader);
            Assert.True(opened.Status == 0, opened.ErrorMessage);
            Ok(Run("ActivateIdle"));
            Ok(Run("RATS", "Fsdi", (byte)8, typeof(byte), "Cid", (byte)0, typeof(byte)));
            Ok(Select(card.StartsWith("NTAG413") ? "ISO Select" : "NTAG424DNA ISO Select", 0x04, null, NdefAppName));
        }

        private Ntagi2cData Run(string command, params object[] nameValueType)
        {
            Ntagi2cData data = new Ntagi2cData();
            for (int i = 0; i < nameValueType.Length; i += 3)
                data.ArgumentMap.Add((string)nameValueType[i], new List<object> { nameValueType[i + 1], nameValueType[i + 2] });
            return m_commands[command](data);
        }

        private static Ntagi2cData Ok(Ntagi2cData result)
        {
            Assert.True(result.Status == 0, result.ErrorMessage);
            return result;
        }

        private static byte[] Out(Ntagi2cData result, string name)
        {
            return (byte[])Ok(result).ArgumentMap[name][0];
        }

        /// <summary>
        /// ISO Select as the Select page sends it: no FCI, the FID as typed (the command reverses
        /// it) or the DF name.
        /// </summary>
        private Ntagi2cData Select(string command, byte selector, byte[] fid, byte[] dfName)
        {
            return Run(command, "Option", (byte)0x0C, typeof(byte), "Selector", selector, typeof(byte),
                "FID", fid ?? new byte[] { 0xE1, 0x10 }, typeof(byte[]), "DFName", dfName, typeof(byte[]),
                "DFNameLength", (byte)(dfName == null ? 0 : dfName.Length), typeof(byte), "ExtendedLenAPDU", (byte)0, typeof(byte));
        }

        /// <summary>
        /// The Authentication page with a key of the software key store (key store entry 0).
        /// </summary>
        private Ntagi2cData Authenticate(string command, byte cardKeyNo, byte[] key)
        {
            return Run(command, "FirstAuthentication", (byte)1, typeof(byte), "DivOption", (ushort)0xFFFF, typeof(ushort),
                "UseSWKeyStore", true, typeof(bool), "CardKeyNo", cardKeyNo, typeof(byte), "KeyNo", (byte)0, typeof(byte),
                "KeyVersion", (byte)0, typeof(byte), "SWKey", key, typeof(byte[]), "DivInput", null, typeof(byte[]),
                "PcdCaps", null, typeof(byte[]), "KeyType", "AES 128", typeof(string));
        }

        private byte[] IsoReadBinary(byte sfid, byte offset, byte length)
        {
            return Out(Run("NTAG424DNA ISO Read Binary", "Option", (ushort)0, typeof(ushort), "Offset", offset, typeof(byte),
                "sFID", sfid, typeof(byte), "BytestoRead", length, typeof(byte)), "DataBuffer");
        }

        private Ntagi2cData IsoUpdateBinary(byte sfid, byte offset, byte[] data)
        {
            return Run("NTAG424DNA ISO Update Binary", "Offset", offset, typeof(byte), "sFID", sfid, typeof(byte),
                "UpdateData", data, typeof(byte[]));
        }

        /// <summary>
        /// Change File Settings of the NDEF file (02) as the Get/Change File Settings page sends
        /// it: plain, free read and write, change with key 0; with SDM (file option 40h) the SDM
        /// options, the SDM access rights and the offsets named, each three bytes LSB first.
        /// </summary>
        private Ntagi2cData ChangeNdefFileSettings(byte fileOption, byte sdmOptions, byte[] sdmAccess, params object[] offsets)
        {
            Ntagi2cData data = new Ntagi2cData();
            foreach (object[] argument in new[]
            {
                new object[] { "Option", (byte)0x30 }, new object[] { "FileID", (byte)0x02 }, new object[] { "FileOption", fileOption },
                new object[] { "AccessBytes", new byte[] { 0xE0, 0xEE } }, new object[] { "SDMOptions", sdmOptions },
                new object[] { "SDMAccessBytes", sdmAccess }
            })
                data.ArgumentMap.Add((string)argument[0], new List<object> { argument[1], argument[1].GetType() });
            for (int i = 0; i < offsets.Length; i += 2)
            {
                int value = (int)offsets[i + 1];
                data.ArgumentMap.Add((string)offsets[i], new List<object> { new[] { (byte)value, (byte)(value >> 8), (byte)(value >> 16) }, typeof(byte[]) });
            }
            return m_commands["NTAG424DNA Change File Settings"](data);
        }

        private Ntagi2cData SdmOff()
        {
            Ok(Authenticate("Authenticate EV2 First/Non-First", 0x00, DefaultKey));
            return ChangeNdefFileSettings(0x00, 0x00, new byte[] { 0xFF, 0xFF });
        }

        #endregion

        [Fact]
        public void AuthenticationWithTheRightKeySucceedsAndAWrongKeyIsRefused()
        {
            Open("NTAG424DNA");
            byte[] wrongKey = Enumerable.Repeat((byte)0x5A, 16).ToArray();

            Assert.NotEqual(0, Authenticate("Authenticate EV2 First/Non-First", 0x00, wrongKey).Status);
            Ok(Authenticate("Authenticate EV2 First/Non-First", 0x00, DefaultKey));
            Ok(Authenticate("Authenticate LRP First/Non-First", 0x00, DefaultKey));
        }

        [Fact]
        public void IsoSelectOfTheNdefFileThenUpdateBinaryIsReadBack()
        {
            Open("NTAG424DNA");
            // NDEF file E104, as typed on the Select page.
            Ok(Select("NTAG424DNA ISO Select", 0x00, new byte[] { 0xE1, 0x04 }, null));
            byte[] message = { 0x00, 0x05, 0xD1, 0x01, 0x01, 0x54, 0x41 };
            try
            {
                Ok(IsoUpdateBinary(0x00, 0x00, message));

                Assert.Equal(message, IsoReadBinary(0x00, 0x00, (byte)message.Length));
                // The same file by its short file ID.
                Assert.Equal(message.Skip(2).ToArray(), IsoReadBinary(0x02, 0x02, 5));
            }
            finally
            {
                Ok(IsoUpdateBinary(0x00, 0x00, new byte[message.Length]));
            }
        }

        [Fact]
        public void ReadBinaryOfAFileTheApplicationDoesNotHaveIsRefused()
        {
            Open("NTAG424DNA");
            Assert.NotEqual(0, Select("NTAG424DNA ISO Select", 0x00, new byte[] { 0xE1, 0x07 }, null).Status);
            Assert.NotEqual(0, Run("NTAG424DNA ISO Read Binary", "Option", (ushort)0, typeof(ushort), "Offset", (byte)0, typeof(byte),
                "sFID", (byte)0x09, typeof(byte), "BytestoRead", (byte)4, typeof(byte)).Status);
        }

        [Fact]
        public void DataAccessWritesAndReadsTheProprietaryFileOnlyWithItsKeys()
        {
            Open("NTAG413DNA");
            Func<Ntagi2cData> read = () => Run("Read Data", "CommMode", (byte)0x30, typeof(byte), "FileID", (byte)0x03, typeof(byte),
                "ISOOpt", (byte)0, typeof(byte), "Offset", new byte[3], typeof(byte[]), "Length", new byte[] { 4, 0, 0 }, typeof(byte[]));
            Func<byte[], Ntagi2cData> write = data => Run("Write Data", "CommMode", (byte)0x30, typeof(byte), "FileID", (byte)0x03, typeof(byte),
                "ISOOpt", (byte)0, typeof(byte), "Offset", new byte[3], typeof(byte[]), "Length", new byte[] { 4, 0, 0 }, typeof(byte[]),
                "WriteDataBytes", data, typeof(byte[]));

            // Read with key 2, write with key 3.
            Assert.NotEqual(0, read().Status);
            Ok(Authenticate("Authenticate First/Non-First", 0x03, DefaultKey));
            Ok(write(new byte[] { 0x11, 0x22, 0x33, 0x44 }));
            Ok(Authenticate("Authenticate First/Non-First", 0x02, DefaultKey));
            Assert.Equal(new byte[] { 0x11, 0x22, 0x33, 0x44 }, Out(read(), "RxData"));
            Assert.NotEqual(0, write(new byte[4]).Status);

            Ok(Authenticate("Authenticate First/Non-First", 0x03, DefaultKey));
            Ok(write(new byte[4]));
        }

        [Fact]
        public void FileSettingsWithSdmCountReadsAndMirrorTheMacTheKeyCalculates()
        {
            Open("NTAG424DNA");
            Ok(Authenticate("Authenticate EV2 First/Non-First", 0x00, DefaultKey));
            // Meta data in plain, file read key 1, counter free: UID at 10, counter at 30, MAC
            // input from 10, MAC at 40, in ASCII.
            Ok(ChangeNdefFileSettings(0x40, 0xC1, new byte[] { 0xFE, 0xE1 }, "VCUIDOffset", 10, "SDMReadCtrOffset", 30,
                "SDMMACInputOffset", 10, "SDMMACOffset", 40));
            try
            {
                byte[] settings = Out(Run("NTAG424DNA Get File Settings", "FileID", (byte)0x02, typeof(byte)), "FileSettings");
                Assert.Equal(new byte[] { 0x00, 0x40, 0xE0, 0xEE, 0x00, 0x01, 0x00, 0xC1, 0xFE, 0xE1, 10, 0, 0, 30, 0, 0, 10, 0, 0, 40, 0, 0 }, settings);
                byte[] before = Out(Run("NTAG424DNA Get File Counters", "Option", (byte)0x30, typeof(byte), "FileID", (byte)0x02, typeof(byte)), "FileCounter");

                Ok(Select("NTAG424DNA ISO Select", 0x00, new byte[] { 0xE1, 0x04 }, null));
                string read = Encoding.ASCII.GetString(IsoReadBinary(0x00, 0x00, 56));

                byte[] after = Out(Run("NTAG424DNA Get File Counters", "Option", (byte)0x30, typeof(byte), "FileID", (byte)0x02, typeof(byte)), "FileCounter");
                Assert.Equal(before[0] + 1, after[0]);
                Assert.Equal("534F13B68D0793", read.Substring(10, 14));
                Assert.Equal(after[0].ToString("X6"), read.Substring(30, 6));
                // CMAC Verification: the SDM file read key (1) calculates the mirrored MAC.
                byte[] mac = Out(Run("NTAG424DNA Calculate MACSDM", "UseSWKeyStore", true, typeof(bool), "AuthMode", (ushort)0, typeof(ushort),
                    "SDMOption", (byte)0xC0, typeof(byte), "SDMFileReadKeyNum", (byte)0, typeof(byte), "SDMFileReadKeyVersion", (byte)0, typeof(byte),
                    "UID", new byte[] { 0x53, 0x4F, 0x13, 0xB6, 0x8D, 0x07, 0x93 }, typeof(byte[]), "SDMReadCtr", after, typeof(byte[]),
                    "CMACInputData", Encoding.ASCII.GetBytes(read.Substring(10, 30)), typeof(byte[]), "CMACInputDataLength", (ushort)30, typeof(ushort),
                    "SWKey", DefaultKey, typeof(byte[])), "Data");
                Assert.Equal(BitConverter.ToString(mac).Replace("-", ""), read.Substring(40, 16));
            }
            finally
            {
                Ok(SdmOff());
            }
        }

        [Fact]
        public void SdmOffsetsPastTheEndOfTheFileAreRefused()
        {
            Open("NTAG424DNA");
            Ok(Authenticate("Authenticate EV2 First/Non-First", 0x00, DefaultKey));
            Assert.NotEqual(0, ChangeNdefFileSettings(0x40, 0xC1, new byte[] { 0xFE, 0xE1 }, "VCUIDOffset", 250, "SDMReadCtrOffset", 30,
                "SDMMACInputOffset", 10, "SDMMACOffset", 40).Status);
        }

        [Fact]
        public void ChangeKeyNeedsTheOldKeyAndTheNewOneAuthenticates()
        {
            Open("NTAG424DNA");
            byte[] newKey = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
            Func<byte[], byte[], Ntagi2cData> changeKey1 = (oldKey, key) => Run("NTAG424DNA Change Key", "DivOption", (ushort)0xFFFF, typeof(ushort),
                "UseSWKeyStoreOld", true, typeof(bool), "UseSWKeyStoreNew", true, typeof(bool), "CardKeyNo", (byte)0x01, typeof(byte),
                "KeyNoOld", (byte)1, typeof(byte), "KeyVersionOld", (byte)0, typeof(byte), "KeyNoNew", (byte)2, typeof(byte),
                "KeyVersionNew", (byte)0, typeof(byte), "DivInput", null, typeof(byte[]), "KeyTypeOld", "AES 128", typeof(string),
                "KeyTypeNew", "AES 128", typeof(string), "SWKeyOld", oldKey, typeof(byte[]), "SWKeyNew", key, typeof(byte[]));

            Ok(Authenticate("Authenticate EV2 First/Non-First", 0x00, DefaultKey));
            Assert.NotEqual(0, changeKey1(newKey, newKey).Status);
            Ok(changeKey1(DefaultKey, newKey));
            try
            {
                Assert.NotEqual(0, Authenticate("Authenticate EV2 First/Non-First", 0x01, DefaultKey).Status);
                Ok(Authenticate("Authenticate EV2 First/Non-First", 0x01, newKey));
            }
            finally
            {
                Ok(Authenticate("Authenticate EV2 First/Non-First", 0x00, DefaultKey));
                Ok(changeKey1(newKey, DefaultKey));
            }
        }

        [Fact]
        public void CardUidAndSetConfigurationNeedAnAuthentication()
        {
            Open("NTAG424DNA");
            Func<Ntagi2cData> setConfiguration = () => Run("NTAG424DNA Set Configuration", "Option", (byte)0x00, typeof(byte),
                "Data", new byte[] { 0x00 }, typeof(byte[]));
            Assert.NotEqual(0, Run("NTAG424DNA Get CardUID").Status);
            Assert.NotEqual(0, setConfiguration().Status);

            Ok(Authenticate("Authenticate EV2 First/Non-First", 0x00, DefaultKey));
            Assert.Equal(new byte[] { 0x53, 0x4F, 0x13, 0xB6, 0x8D, 0x07, 0x93 }, Out(Run("NTAG424DNA Get CardUID"), "CardUID"));
            Ok(setConfiguration());
        }

        [Fact]
        public void GetVersionKeyVersionAndSignatureOfTheTag()
        {
            Open("NTAG413DNA");
            byte[] version = Out(Run("NTAG413DNA Get Version"), "VersionInfo");
            Assert.Equal(new byte[] { 0x53, 0x68, 0xA4, 0x2E, 0x59, 0xF0, 0x94 }, version.Skip(14).Take(7).ToArray());
            Assert.Equal(new byte[] { 0x00 }, Out(Run("Get Key Version", "KeyNo", (byte)2, typeof(byte), "KeySetNo", (byte)0, typeof(byte)), "Value"));
            Assert.Equal(56, Out(Run("NTAG413DNA Read Signature"), "Data").Length);
        }

        [Fact]
        public void TagTamperStatusIsTheTagTampersOnly()
        {
            Open("NTAG424DNATT");
            Assert.Equal(Encoding.ASCII.GetBytes("CC"), Out(Run("NTAG424DNA Get TTStatus"), "TTStatus"));
            Dispose();

            Open("NTAG424DNA");
            Assert.NotEqual(0, Run("NTAG424DNA Get TTStatus").Status);
        }

        [Fact]
        public void EncryptedPiccDataMirroredOnReadDecryptsToTheUidAndCounter()
        {
            Open("NTAG424DNA");
            Ok(Authenticate("Authenticate EV2 First/Non-First", 0x00, DefaultKey));
            // Meta data read with key 2: the encrypted PICC data at 20, no MAC.
            Ok(ChangeNdefFileSettings(0x40, 0xC1, new byte[] { 0xFE, 0x2F }, "EncryptedPICCDataOffset", 20));
            try
            {
                Ok(Select("NTAG424DNA ISO Select", 0x00, new byte[] { 0xE1, 0x04 }, null));
                string read = Encoding.ASCII.GetString(IsoReadBinary(0x00, 0x00, 52));
                byte[] counter = Out(Run("NTAG424DNA Get File Counters", "Option", (byte)0x30, typeof(byte), "FileID", (byte)0x02, typeof(byte)), "FileCounter");
                Func<byte[], Ntagi2cData> decrypt = key => Run("NTAG424DNA Decrypt SDM PICC Data", "AuthMode", (ushort)0, typeof(ushort),
                    "UseSWKeyStore", true, typeof(bool), "DecryptionKeyNum", (byte)0, typeof(byte), "DecryptionKeyVersion", (byte)0, typeof(byte),
                    "EncryptedFileOrPICCData", Convert.FromHexString(read.Substring(20, 32)), typeof(byte[]), "SWKey", key, typeof(byte[]));

                byte[] plain = Out(decrypt(DefaultKey), "Data");

                // Tag (UID and counter mirrored, UID length 7), UID, counter LSB first.
                Assert.Equal(new byte[] { 0xC7, 0x53, 0x4F, 0x13, 0xB6, 0x8D, 0x07, 0x93 }.Concat(counter).ToArray(), plain.Take(11).ToArray());
                Assert.NotEqual(plain, Out(decrypt(Enumerable.Repeat((byte)0x01, 16).ToArray()), "Data"));
            }
            finally
            {
                Ok(SdmOff());
            }
        }
    }
}
