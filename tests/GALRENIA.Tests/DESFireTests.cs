using System;
using System.Collections.Generic;
using System.Linq;
using ActionService;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The DESFire jobs on the Simulate reader, through ActionService with the argument maps the
    /// DESFire page's models build (the page's Provider maps each command name to one of these DAO
    /// calls): applications, data, value, backup and record files, the transaction, authentication,
    /// key changes and DESFire Light's transaction MAC. A simulated card keeps what is written for
    /// the whole run, so each test works in an application of its own.
    /// </summary>
    [Collection("Reader")]
    public class DESFireTests : SimulateReaderTest
    {
        private static readonly byte[] FreeAccess = { 0xEE, 0xEE };
        private readonly IDesDao m_des = new ActionService.ActionService();

        #region Helpers

        private static DesData Args(params object[] nameValue)
        {
            return Simulate.Args<DesData>(nameValue);
        }

        /// <summary>
        /// Opens the Simulate reader with the card in its field and activates the card to
        /// ISO14443-4, as the DESFire toolbar's Activate Idle and RATS do.
        /// </summary>
        private void OpenAndActivate(string card)
        {
            Open(card);
            Simulate.ActivateIdle();
            Simulate.ActivateCard();
        }

        /// <summary>EV1 "Create Application": no ISO file ID or DF name, key settings as given.</summary>
        private DesData CreateApp(byte[] aid, byte keySettings1, byte keySettings2)
        {
            return m_des.CreateApp(Args("Option", (byte)0x00, "AppID", aid, "KeySettings1", keySettings1, "KeySettings2", keySettings2,
                "ISOFileID", null, "ISODFName", null, "ISODFNameCount", (byte)0x00));
        }

        /// <summary>A new application with free create/delete and two DES keys, selected.</summary>
        private void CreateAndSelectApp(byte[] aid)
        {
            Assert.Equal(0, CreateApp(aid, 0x0F, 0x02).Status);
            Assert.Equal(0, m_des.SelectApp(Args("AppID", aid)).Status);
        }

        private DesData CreateDataFile(bool backup, byte fileNo, int size, byte[] access = null)
        {
            DesData args = Args("ISOOption", (byte)0x00, "FileID", fileNo, "ISOFileID", null, "CommMode", (byte)0x00,
                "AccessBytes", access ?? FreeAccess, "FileSize", new byte[] { (byte)size, (byte)(size >> 8), 0 });
            return backup ? m_des.CreateBackupDataFile(args) : m_des.CreateStdDataFile(args);
        }

        private DesData WriteData(byte fileNo, int offset, byte[] data)
        {
            return m_des.WriteData(Args("CommMode", (byte)0x00, "FileID", fileNo, "Offset", new byte[] { (byte)offset, 0, 0 },
                "Length", new byte[] { (byte)data.Length, 0, 0 }, "WriteDataBytes", data));
        }

        private DesData ReadData(byte fileNo, int offset, int length)
        {
            return m_des.ReadData(Args("CommMode", (byte)0x00, "FileID", fileNo, "Offset", new byte[] { (byte)offset, 0, 0 },
                "Length", new byte[] { (byte)length, 0, 0 }));
        }

        /// <summary>EV1 native authentication with a key of the software key store.</summary>
        private DesData AuthenticateNative(byte cardKeyNo, byte[] key)
        {
            return m_des.AuthenticateNative(Args("DivOption", (ushort)0x0000, "UseSWKeyStore", true, "CardKeyNo", cardKeyNo,
                "KeyNo", (byte)0x01, "KeyVersion", (byte)0x00, "DivInput", null, "KeyType", "TDEA - DESFire", "SWKey", key));
        }

        #endregion

        [Fact]
        public void CreateApplicationThenGetAppIDsListsIt()
        {
            OpenAndActivate("DESFire");
            byte[] aid = { 0x11, 0x22, 0x33 };

            Assert.Equal(0, CreateApp(aid, 0x0F, 0x02).Status);
            DesData ids = m_des.GetAppIDs(new DesData());

            Assert.Equal(0, ids.Status);
            byte[] list = (byte[])ids.ArgumentMap["AppIDs"][0];
            Assert.Contains(aid, Enumerable.Range(0, list.Length / 3).Select(i => list.Skip(3 * i).Take(3).ToArray()));
            // The same AID again is a duplicate.
            Assert.Equal(-1, CreateApp(aid, 0x0F, 0x02).Status);
        }

        [Fact]
        public void IsoSelectFileByDfNameGivesTheFci()
        {
            OpenAndActivate("DESFire");
            byte[] dfName = { 0xD2, 0x76, 0x00, 0x00, 0x85, 0x01, 0x21 };
            Assert.Equal(0, m_des.CreateApp(Args("Option", (byte)0x03, "AppID", new byte[] { 0x11, 0x22, 0x3B }, "KeySettings1", (byte)0x0F,
                "KeySettings2", (byte)0x22, "ISOFileID", new byte[] { 0x01, 0xDF }, "ISODFName", dfName, "ISODFNameCount", (byte)7)).Status);

            DesData selected = m_des.ISOSelectFile(Args("Option", (byte)0x00, "Selector", (byte)0x04, "FID", null, "DFName", dfName, "DFNameLength", (byte)7));

            Assert.Equal(new byte[] { 0x6F, 9, 0x84, 7 }.Concat(dfName), (byte[])Simulate.Out(selected, "FCI"));
        }

        [Fact]
        public void WriteDataThenReadDataGivesTheBytesBack()
        {
            OpenAndActivate("DESFire");
            CreateAndSelectApp(new byte[] { 0x11, 0x22, 0x34 });
            Assert.Equal(0, CreateDataFile(false, 0x01, 32).Status);
            byte[] data = { 0xCA, 0xFE, 0xBA, 0xBE, 0x01 };

            Assert.Equal(0, WriteData(0x01, 4, data).Status);
            DesData read = ReadData(0x01, 4, data.Length);

            Assert.Equal(0, read.Status);
            Assert.Equal(data, (byte[])read.ArgumentMap["RxData"][0]);
            // Past the end of the file is refused.
            Assert.Equal(-1, WriteData(0x01, 30, data).Status);
        }

        [Fact]
        public void CreditThenCommitThenGetValueGivesTheSum()
        {
            OpenAndActivate("DESFire");
            CreateAndSelectApp(new byte[] { 0x11, 0x22, 0x35 });
            Assert.Equal(0, m_des.CreateValueFile(Args("FileID", (byte)0x02, "CommMode", (byte)0x00, "AccessBytes", FreeAccess,
                "LowerLimit", BitConverter.GetBytes(0), "UpperLimit", BitConverter.GetBytes(1000),
                "InitialValue", BitConverter.GetBytes(100), "LtdCreditEnable", (byte)0x00)).Status);

            DesData credit = m_des.Credit(Args("CommMode", (byte)0x00, "FileID", (byte)0x02, "Value", BitConverter.GetBytes(25)));
            Assert.Equal(0, credit.Status);
            Assert.Equal(0, m_des.Commit(new DesData()).Status);

            DesData value = m_des.GetValue(Args("CommMode", (byte)0x00, "FileID", (byte)0x02));
            Assert.Equal(125, BitConverter.ToInt32((byte[])Simulate.Out(value, "Value"), 0));
        }

        [Fact]
        public void AbortDropsTheBackupFileChangeAndCommitKeepsIt()
        {
            OpenAndActivate("DESFire");
            CreateAndSelectApp(new byte[] { 0x11, 0x22, 0x36 });
            Assert.Equal(0, CreateDataFile(true, 0x03, 16).Status);

            Assert.Equal(0, WriteData(0x03, 0, new byte[] { 0x01, 0x02 }).Status);
            Assert.Equal(0, m_des.Abort(new DesData()).Status);
            Assert.Equal(new byte[] { 0x00, 0x00 }, (byte[])ReadData(0x03, 0, 2).ArgumentMap["RxData"][0]);

            Assert.Equal(0, WriteData(0x03, 0, new byte[] { 0x03, 0x04 }).Status);
            // Before the commit the file still reads as it was.
            Assert.Equal(new byte[] { 0x00, 0x00 }, (byte[])ReadData(0x03, 0, 2).ArgumentMap["RxData"][0]);
            Assert.Equal(0, m_des.Commit(new DesData()).Status);
            Assert.Equal(new byte[] { 0x03, 0x04 }, (byte[])ReadData(0x03, 0, 2).ArgumentMap["RxData"][0]);
        }

        [Fact]
        public void AfterResetAuthenticationAWriteThatNeedsTheKeyIsRefused()
        {
            OpenAndActivate("DESFire");
            CreateAndSelectApp(new byte[] { 0x11, 0x22, 0x3C });
            // Read free, write and read/write with key 0 only.
            Assert.Equal(0, CreateDataFile(false, 0x01, 8, new byte[] { 0x00, 0xE0 }).Status);
            Assert.Equal(0, AuthenticateNative(0x00, new byte[16]).Status);
            Assert.Equal(0, WriteData(0x01, 0, new byte[] { 0x01 }).Status);

            Assert.Equal(0, m_des.EV1ResetAuth(new DesData()).Status);

            Assert.Equal(-1, WriteData(0x01, 0, new byte[] { 0x02 }).Status);
        }

        [Fact]
        public void ChangeKeyThenOnlyTheNewKeyAuthenticates()
        {
            OpenAndActivate("DESFire");
            CreateAndSelectApp(new byte[] { 0x11, 0x22, 0x39 });
            byte[] newKey = Simulate.Bytes(0x30, 16);
            Assert.Equal(0, AuthenticateNative(0x00, new byte[16]).Status);

            // Key 1 is changed with the master key (change key access 0, the KS1 0x0F default).
            DesData change = m_des.ChangeKey(Args("DivOption", (ushort)0x0000, "UseSWKeyStoreOld", true, "UseSWKeyStoreNew", true,
                "CardKeyNo", (byte)0x01, "KeyNoOld", (byte)0x01, "KeyVersionOld", (byte)0x00, "KeyNoNew", (byte)0x02, "KeyVersionNew", (byte)0x01,
                "DivInput", null, "KeyTypeOld", "TDEA - DESFire", "KeyTypeNew", "TDEA - DESFire", "SWKeyOld", new byte[16], "SWKeyNew", newKey));
            Assert.Equal(0, change.Status);

            DesData wrong = AuthenticateNative(0x01, new byte[16]);
            Assert.Equal(-1, wrong.Status);
            Assert.NotEmpty(wrong.ErrorMessage);
            Assert.Equal(0, AuthenticateNative(0x01, newKey).Status);
            DesData version = m_des.GetKeyVer(Args("KeyNo", (byte)0x01));
            Assert.Equal(new byte[] { 0x01 }, (byte[])version.ArgumentMap["Value"][0]);
        }

        [Fact]
        public void RecordsOfTwoTransactionsReadBackOldestFirstAndAFullLinearFileRefusesMore()
        {
            OpenAndActivate("DESFire");
            CreateAndSelectApp(new byte[] { 0x11, 0x22, 0x3A });
            byte[] size = { 2, 0, 0 };
            Assert.Equal(0, m_des.CreateLinearRecordFile(Args("ISOOption", (byte)0x00, "FileID", (byte)0x06, "ISOFileID", null, "CommMode", (byte)0x00,
                "AccessBytes", FreeAccess, "RecordSize", size, "MaxRecords", new byte[] { 2, 0, 0 })).Status);
            foreach (byte[] record in new[] { new byte[] { 0xA1, 0xA2 }, new byte[] { 0xB1, 0xB2 } })
            {
                Assert.Equal(0, m_des.WriteRecord(Args("CommMode", (byte)0x00, "FileID", (byte)0x06, "Offset", new byte[3], "Length", size, "WriteDataBytes", record)).Status);
                Assert.Equal(0, m_des.Commit(new DesData()).Status);
            }

            DesData read = m_des.ReadRecord(Args("CommMode", (byte)0x00, "FileID", (byte)0x06, "Offset", new byte[3], "NoofRecords", new byte[3], "RecordSize", size));
            Assert.Equal(0, read.Status);
            Assert.Equal(new byte[] { 0xA1, 0xA2, 0xB1, 0xB2 }, (byte[])read.ArgumentMap["RxData"][0]);
            Assert.Equal(-1, m_des.WriteRecord(Args("CommMode", (byte)0x00, "FileID", (byte)0x06, "Offset", new byte[3], "Length", size, "WriteDataBytes", new byte[2])).Status);
        }

        [Fact]
        public void LightCommitGivesTheTransactionMacTheReaderCalculatesFromTheCollectedTmi()
        {
            byte[] tmKey = Simulate.Bytes(1, 16);
            OpenAndActivate("DESFireLight");
            // The Light's application, selected by its DF name, and its master key (AES, zero).
            Assert.Equal(0, m_des.LightISOSelectFile(Args("Option", (byte)0x0C, "Selector", (byte)0x04, "FID", new byte[2],
                "DFName", new byte[] { 0xA0, 0x00, 0x00, 0x03, 0x96, 0x56, 0x43, 0x41, 0x03, 0xF0, 0x15, 0x40, 0x00, 0x00, 0x00, 0x0B },
                "DFNameLength", (byte)16, "ExtendedLenAPDU", (byte)0x00)).Status);
            Assert.Equal(0, m_des.EV2First_OR_NonFirstAuthenticateLight(Args("FirstAuthentication", (byte)0x01, "DivOption", (ushort)0x0000,
                "UseSWKeyStore", true, "CardKeyNo", (byte)0x00, "KeyNo", (byte)0x02, "KeyVersion", (byte)0x00, "DivInput", null,
                "PcdCaps", new byte[0], "KeyType", "AES 128", "SWKey", new byte[16])).Status);
            DesData tmacFile = Args("FileID", (byte)0x0F, "CommMode", (byte)0x00, "AccessBytes", new byte[] { 0xF0, 0x1F }, "TMKey", tmKey,
                "TMKeyOpt", (byte)0x02, "TMKeyVer", (byte)0x00, "KeyNo", (byte)0x00, "UseHWKeyStore", false, "KeyVersion", (byte)0x00, "DivInput", null);
            Assert.Equal(0, m_des.LightCreateTranMacFile(tmacFile).Status);

            Assert.Equal(0, m_des.LightActivateTMICol(Args("Option", (byte)0x01, "TMIBuffer", new byte[0])).Status);
            Assert.Equal(0, m_des.LightCredit(Args("CommMode", (byte)0x00, "FileID", (byte)0x03, "Value", BitConverter.GetBytes(7))).Status);
            DesData commit = m_des.LightCommit(Args("Option", (byte)0x01));
            Assert.Equal(0, commit.Status);
            byte[] tmi = (byte[])m_des.LightGetTMI(new DesData()).ArgumentMap["TMI"][0];
            Assert.NotEmpty(tmi);

            DesData tmv = m_des.LightCalculateTMV(Args("UseSWKeyStore", true, "KeyType", "AES 128", "Option", (byte)0x00,
                "TMACKeyNo", (byte)0x03, "TMACKeyVer", (byte)0x00, "TMACRamKeyNo", (byte)0x00, "TMACRamKeyVer", (byte)0x00,
                "DivInput", null, "TMC", (byte[])commit.ArgumentMap["TMC"][0],
                "UID", new byte[] { 0x53, 0x25, 0xC8, 0x71, 0x1E, 0x4A, 0x92 }, "TMI", tmi, "SWKey", tmKey));
            Assert.Equal(0, tmv.Status);
            Assert.Equal((byte[])commit.ArgumentMap["TMV"][0], (byte[])tmv.ArgumentMap["TMV"][0]);
        }

        /// <summary>
        /// The DESFire EV2 Virtual Card and Proximity Check pages through the DESFire Provider's
        /// table: Set Configuration option 0x06 gives the card its VC installation identifier, ISO
        /// Select of that IID answers the FCI and ISO External Auth with the card's VC key passes; the
        /// proximity check passes with that key and is refused with another. The stand-in's EV2 keeps
        /// one PICC-level key, its PICC master key (the factory DES zero key here), which stands for
        /// its VC keys.
        /// </summary>
        [Fact]
        public void VirtualCardOfADESFireEv2IsSelectedByItsIidAndProximityChecked()
        {
            byte[] iid = Simulate.Bytes(0xD0, 16);
            byte[] vcKey = new byte[16];
            OpenAndActivate("DESFireEV2");
            Assert.Equal(0, Run("EV2AuthenticateNative", "DivOption", (ushort)0x0000, "UseSWKeyStore", true, "CardKeyNo", (byte)0x00,
                "KeyNo", (byte)0x20, "KeyVersion", (byte)0x00, "DivInput", null, "KeyType", "TDEA - DESFire", "SWKey", vcKey).Status);
            Assert.Equal(0, Run("EV2SetConfiguration", "Option", (byte)0x06, "Data", new byte[] { 0x00, 16 }.Concat(iid).ToArray()).Status);

            byte[] fci = (byte[])Simulate.Out(Run("ISO Select", "IsSAMMode", false, "SelectionControl", (byte)0x04, "Option", (byte)0x00, "DFName", iid), "FCI");
            Assert.Equal(0, Run("ISO External Auth", "VcFCIKeyNo", (ushort)0x21, "VcFCIKeyVersion", (ushort)0, "plnData", fci,
                "UseSWKeyStoreISO", true, "KeyType", "AES 128", "SWKey", vcKey).Status);

            DesData check = Args("GenerateRndC", (byte)1, "RndC", new byte[8], "NumSteps", (byte)1, "ProxKeyNo", (ushort)0x22, "ProxKeyVersion", (ushort)0,
                "Option", (byte)0, "Pps1", (byte)0, "KeyType", "AES 128", "ProxKey", vcKey, "PCSWKeyStore", true);
            Assert.Equal(16, ((byte[])Simulate.Out(m_commands["EV2VcaProximityCheck"](check), "UseRndRC")).Length);
            check.ArgumentMap["ProxKey"][0] = iid;
            Assert.Equal(-1, m_commands["EV2VcaProximityCheck"](check).Status);
        }

        #region ISO authentication, key sets and delegated applications, through the Provider

        private readonly Dictionary<string, Func<DesData, DesData>> m_commands =
            Simulate.Commands<DesData>(new GALRENIA.Modules.ModuleDESFire.Provider(new UnityContainer(), new EventAggregator()), "m_desCommands");

        /// <summary>
        /// The DESFire Provider's command for the name the model passes, with the model's argument
        /// map. (The Provider's history entry needs the main window, so the tests take its command
        /// table.)
        /// </summary>
        private DesData Run(string command, params object[] nameValue)
        {
            return m_commands[command](Args(nameValue));
        }

        /// <summary>
        /// The ISO Authentication page's Input: the algorithm (2 2K3DES, 9 AES128), an application
        /// key, card key 0, the random length: RPCD (then RPICC1 for External Authenticate), then
        /// key store key 1, version 0.
        /// </summary>
        private static byte[] IsoInput(byte algo, byte[] rpcd, byte[] rpicc1)
        {
            byte[] input = new byte[40];
            new byte[] { algo, 0x01, 0x00, (byte)rpcd.Length }.Concat(rpcd).Concat(rpicc1 ?? new byte[0]).Concat(new byte[] { 0x01, 0x00, 0x00, 0x00 })
                .ToArray().CopyTo(input, 0);
            return input;
        }

        /// <summary>
        /// Get Challenge, External and Internal Authenticate as the EV1 or EV2 ("EV2" commands,
        /// with their extended-length flag) ISO Authentication page sends them, with the key in the
        /// software key store (2K3DES with 8-byte randoms or AES128 with 16-byte ones, as the page
        /// sets them): the status of the first step that fails, or 0.
        /// </summary>
        private int IsoAuthenticate(string ev2, byte algo, byte[] key)
        {
            byte rnd = (byte)((algo == 0x02) ? 8 : 16);
            object[] ext = ev2.Length == 0 ? new object[0] : new object[] { "ExtendedLenAPDU", (byte)0x00 };
            object[] common = new object[] { "UseSWKeyStoreISO", true, "SWKey", key, "Algo", algo, "IsDFKey", (byte)0x00,
                "CardKeyNo", (byte)0x00, "RndLen", rnd, "KeyNo", (byte)0x01, "KeyVersion", (byte)0x00 }.Concat(ext).ToArray();
            byte[] rpicc1 = (byte[])Simulate.Out(Run(ev2 + "ISOGetChallenge", new object[] { "UseSWKeyStoreISO", true, "RPICC1Len", rnd,
                "KeyNo", (byte)0x01, "KeyVersion", (byte)0x00, "SWKey", key, "KeyType", (algo == 0x02) ? "TDEA - DESFire" : "AES 128" }
                .Concat(ext).ToArray()), "RPICC1");
            byte[] rpcd1 = Simulate.Bytes(0xA1, rnd), rpcd2 = Simulate.Bytes(0xB1, rnd);

            DesData external = Run(ev2 + "ISOExternalAuth", common.Concat(new object[] { "Input", IsoInput(algo, rpcd1, rpicc1.Take(rnd).ToArray()),
                "InputLength", (byte)(8 + 2 * rnd), "RPICC1", rpicc1, "RPCD1", new byte[16] }).ToArray());
            if (external.Status != 0)
            {
                return external.Status;
            }
            DesData intern = Run(ev2 + "ISOInternalAuth", common.Concat(new object[] { "Input", IsoInput(algo, rpcd2, null), "InputLength", (byte)(8 + rnd),
                "RPCD2", new byte[16] }).ToArray());
            // The card answers RPICC2 || RPCD2.
            Assert.Equal(rpcd2, ((byte[])Simulate.Out(intern, "DataOut")).Skip(rnd));
            return intern.Status;
        }

        /// <summary>
        /// ISO authentication on EV1 and EV2 (2K3DES, and on EV2 an AES application too): with
        /// another key External Authenticate is refused and a write that needs the application key
        /// with it; with the application key the three steps pass and the write then passes.
        /// </summary>
        [Theory]
        [InlineData("DESFire", "", (byte)0x41, (byte)0x02)]
        [InlineData("DESFireEV2", "EV2", (byte)0x42, (byte)0x02)]
        [InlineData("DESFireEV2", "EV2", (byte)0x45, (byte)0x09)]
        public void IsoAuthenticationWithTheApplicationKeyLetsAKeyProtectedWriteThrough(string card, string ev2, byte aidLast, byte algo)
        {
            byte[] aid = { 0x11, 0x22, aidLast };
            OpenAndActivate(card);
            Assert.Equal(0, CreateApp(aid, 0x0F, (byte)((algo == 0x09) ? 0x82 : 0x02)).Status);
            Assert.Equal(0, m_des.SelectApp(Args("AppID", aid)).Status);
            // Read free, write and read/write with key 0 only.
            Assert.Equal(0, CreateDataFile(false, 0x01, 8, new byte[] { 0x00, 0xE0 }).Status);

            Assert.Equal(-1, IsoAuthenticate(ev2, algo, Enumerable.Repeat((byte)0x11, 16).ToArray()));
            Assert.Equal(-1, WriteData(0x01, 0, new byte[] { 0x01 }).Status);

            Assert.Equal(0, IsoAuthenticate(ev2, algo, new byte[16]));
            Assert.Equal(0, WriteData(0x01, 0, new byte[] { 0x01 }).Status);
        }

        /// <summary>EV2 First Authenticate with an AES key of the software key store on card key 0.</summary>
        private int AuthenticateEv2(byte[] key)
        {
            return Run("AuthEV2First", "FirstAuthentication", (byte)0x01, "DivOption", (ushort)0x0000, "UseSWKeyStore", true, "CardKeyNo", (byte)0x00,
                "KeyNo", (byte)0x02, "KeyVersion", (byte)0x00, "DivInput", null, "PcdCaps", new byte[0], "KeyType", "AES 128", "SWKey", key).Status;
        }

        /// <summary>
        /// The KeySet commands page, in an EV2 application authenticated with its master key: key set
        /// 1 is initialized (AES), its key 0 changed (Change Key EV2 on key set 1), finalized and
        /// rolled; the application's master key is then the new set's and the old one is refused. A
        /// set that was never initialized does not roll.
        /// </summary>
        [Fact]
        public void AfterRollKeySetOnlyTheNewSetsKeyAuthenticates()
        {
            byte[] aid = { 0x11, 0x22, 0x43 }, newKey = Simulate.Bytes(0x50, 16);
            OpenAndActivate("DESFireEV2");
            Assert.Equal(0, Run("EV2CreateApp", "Option", (byte)0x00, "AppID", aid, "KeySettings1", (byte)0x0F, "KeySettings2", (byte)0x82,
                "KeySettings3", (byte)0x00, "KeySetValues", new byte[4], "ISOFileID", null, "ISODFName", null, "ISODFNameCount", (byte)0x00).Status);
            Assert.Equal(0, Run("EV2SelectApp", "Option", (byte)0x00, "AppID1", aid, "AppID2", aid).Status);
            Assert.Equal(0, AuthenticateEv2(new byte[16]));

            Assert.Equal(0, Run("EV2InitKeySet", "KeySetNo", (byte)0x01, "KeySetType", (byte)0x02).Status);
            Assert.Equal(0, Run("EV2ChangeKeyEV2", "DivOption", (ushort)0xFFFF, "UseSWKeyStoreOld", true, "UseSWKeyStoreNew", true,
                "CardKeyNo", (byte)0x00, "KeySetNo", (byte)0x01, "KeyNoOld", (byte)0x03, "KeyVersionOld", (byte)0x00, "KeyNoNew", (byte)0x04,
                "KeyVersionNew", (byte)0x01, "SWKeyOld", new byte[16], "SWKeyNew", newKey, "DivInput", null, "KeyTypeNew", "AES 128",
                "KeyTypeOld", "AES 128").Status);
            Assert.Equal(0, Run("EV2FinalizeKeySet", "KeySetNo", (byte)0x01, "KeySetVer", (byte)0x01).Status);
            Assert.Equal(-1, Run("EV2RollKeySet", "KeySetNo", (byte)0x02).Status);
            Assert.Equal(0, Run("EV2RollKeySet", "KeySetNo", (byte)0x01).Status);

            Assert.Equal(-1, AuthenticateEv2(new byte[16]));
            Assert.Equal(0, AuthenticateEv2(newKey));
        }

        /// <summary>
        /// The Create Delegated Application page: EncK from Generate DAM ENC Key, the DAM MAC from
        /// Generate DAM MAC with the card's DAM MAC key (AES, zero as delivered), then Create
        /// Delegated Application: refused with the MAC changed, taken with the MAC as generated, and
        /// the application is then listed by Get Application IDs.
        /// </summary>
        [Fact]
        public void DelegatedApplicationIsCreatedOnlyWithItsDamMac()
        {
            byte[] aid = { 0x11, 0x22, 0x44 };
            OpenAndActivate("DESFireEV2");
            byte[] encK = (byte[])Simulate.Out(Run("EV2GenerateDAMENCKey", "KeyNoDAMEnc", (ushort)0x05, "KeyVerDAMEnc", (ushort)0x00,
                "KeyTypeEnc", "AES 128", "DAMEncKey", new byte[16], "KeyNoAppDAMDefault", (ushort)0x06, "KeyVerAppDAMDefault", (ushort)0x00,
                "KeyTypeDefault", "AES 128", "DAMDefaultKey", Simulate.Bytes(1, 16),
                "UseDAMEncDefaultSWKeyStore", true), "DAMEncKey");
            // DAM slot 0001, slot version 01, quota 0010.
            object[] app = { "Option", (byte)0x00, "AppID", aid, "DamParams", new byte[] { 0x00, 0x01, 0x01, 0x00, 0x10 },
                "KeySettings1", (byte)0x0F, "KeySettings2", (byte)0x82, "KeySettings3", (byte)0x00, "KeySetValues", new byte[4],
                "ISOFileID", null, "ISODFName", null, "EncKey", encK };
            byte[] mac = (byte[])Simulate.Out(Run("EV2GenerateDAMMAC", app.Concat(new object[] { "DAMMACKeyNo", (ushort)0x07,
                "DAMMACKeyVer", (ushort)0x00, "DAMMACKeyType", "AES 128", "DAMMACKey", new byte[16], "UseDAMSWKeyStore", true }).ToArray()), "DAMMAC");
            byte[] changed = (byte[])mac.Clone();
            changed[0] ^= 0x01;

            Assert.Equal(-1, Run("EV2CreateDegatedApp", app.Concat(new object[] { "ISODFNameCount", (byte)0x00, "DAMMAC", changed }).ToArray()).Status);
            Assert.Equal(0, Run("EV2CreateDegatedApp", app.Concat(new object[] { "ISODFNameCount", (byte)0x00, "DAMMAC", mac }).ToArray()).Status);

            byte[] list = (byte[])Simulate.Out(Run("EV2GetAppIDs", "Option", (byte)0x00), "AppIDs");
            Assert.Contains(aid, Enumerable.Range(0, list.Length / 3).Select(i => list.Skip(3 * i).Take(3).ToArray()));
        }

        /// <summary>
        /// The Light Authentication page's LRP Non-First (0x02) within a transaction: a credit made
        /// before it is kept by the commit that follows.
        /// </summary>
        [Fact]
        public void LightLrpNonFirstAuthenticationKeepsTheOpenTransaction()
        {
            OpenAndActivate("DESFireLight");
            Assert.Equal(0, Run("DESLightISOSelectFile", "Option", (byte)0x0C, "Selector", (byte)0x04, "FID", new byte[2],
                "DFName", new byte[] { 0xA0, 0x00, 0x00, 0x03, 0x96, 0x56, 0x43, 0x41, 0x03, 0xF0, 0x15, 0x40, 0x00, 0x00, 0x00, 0x0B },
                "DFNameLength", (byte)16, "ExtendedLenAPDU", (byte)0x00).Status);
            object[] auth = { "DivOption", (ushort)0xFFFF, "UseSWKeyStore", true, "CardKeyNo", (byte)0x00, "KeyNo", (byte)0x02,
                "KeyVersion", (byte)0x00, "SWKey", new byte[16], "DivInput", null, "PcdCaps", null, "KeyType", "AES 128" };
            Assert.Equal(0, Run("DESLightAuthLRPFirst", auth.Concat(new object[] { "FirstAuthentication", (byte)0x03 }).ToArray()).Status);
            Func<int> value = () => BitConverter.ToInt32((byte[])Simulate.Out(Run("DESLightGetValue", "CommMode", (byte)0x00, "FileID", (byte)0x03), "Value"), 0);
            int before = value();

            Assert.Equal(0, Run("DESLightCredit", "CommMode", (byte)0x00, "FileID", (byte)0x03, "Value", BitConverter.GetBytes(5)).Status);
            Assert.Equal(0, Run("DESLightAuthLRPNonFirst", auth.Concat(new object[] { "FirstAuthentication", (byte)0x02 }).ToArray()).Status);
            Assert.Equal(0, Run("DESLightCommit", "Option", (byte)0x00).Status);

            Assert.Equal(before + 5, value());
        }

        /// <summary>
        /// The Create File page's "Fully Encipherd" (0x30): Get File Settings gives the card's 0x03,
        /// which the Get File Settings page names.
        /// </summary>
        [Fact]
        public void FileCreatedFullyEncipheredHasTheCardsCommunicationSetting()
        {
            OpenAndActivate("DESFire");
            CreateAndSelectApp(new byte[] { 0x11, 0x22, 0x3D });
            Assert.Equal(0, Run("CreateStdDataFile", "ISOOption", (byte)0x00, "FileID", (byte)0x01, "ISOFileID", null, "CommMode", (byte)0x30,
                "AccessBytes", FreeAccess, "FileSize", new byte[] { 0x20, 0, 0 }).Status);

            Assert.Equal(0x03, ((byte[])Simulate.Out(Run("GetFileSettings", "FileID", (byte)0x01), "FileSettings"))[1]);
        }

        /// <summary>
        /// The EV2 Set Configuration page's DAPPID on a fresh start: Generate DAM MAC with the DAM
        /// MAC key the page selects (an entry no other test loads; AES, the card's zero key), then
        /// Set Configuration with the new DAPPID and that MAC after PICC master key authentication:
        /// taken from the card's DAPPID (16 zero bytes as delivered), refused from the stale one.
        /// </summary>
        [Fact]
        public void DappIdIsChangedWithTheSetConfigurationPagesDamMac()
        {
            OpenAndActivate("DESFireEV2");
            Assert.Equal(0, Run("EV2AuthenticateNative", "DivOption", (ushort)0x0000, "UseSWKeyStore", true, "CardKeyNo", (byte)0x00,
                "KeyNo", (byte)0x20, "KeyVersion", (byte)0x00, "DivInput", null, "KeyType", "TDEA - DESFire", "SWKey", new byte[16]).Status);
            Func<byte[], byte[], DesData> setDappId = (oldId, newId) => Run("EV2SetConfiguration", "Option", (byte)0x06, "Data",
                new byte[] { 0x00, 16 }.Concat(newId).Concat((byte[])Simulate.Out(Run("EV2SetConfGenerateDAMMAC", "DAMMACKeyNo", (ushort)0x08,
                "DAMMACKeyVer", (ushort)0x00, "DAMMACKeyType", "AES 128", "DAMMACKey", new byte[16], "UseDAMSWKeyStore", true,
                "ISODFNameOld", oldId, "ISODFNameNew", newId), "DAMMAC")).ToArray());

            Assert.Equal(0, setDappId(new byte[16], Simulate.Bytes(0x60, 16)).Status);
            Assert.Equal(-1, setDappId(new byte[16], Simulate.Bytes(0x70, 16)).Status);
        }

        #endregion
    }
}
