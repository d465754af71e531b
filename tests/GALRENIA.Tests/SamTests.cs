using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ActionService;
using GALRENIA.Modules.ModuleSam;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Resources;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using Xunit;
using static BraviNor.Hal.SamAV2;
using KeyType = BraviNor.KeyStore.KeyType;

namespace GALRENIA.Tests
{
    /// <summary>
    /// What the SAM tests share: the SAM reader opened by the profile manager's model as its
    /// dialog does, the SAM Provider with its command table, and the SAM commands called with the
    /// arguments the SAM models and toolbar pass to the SAM Provider. The SAM's key entries stay
    /// written for the whole run: each test class writes its own (SamHostTests 0x40 to 0x4C,
    /// SamPkiTests 0x50, SamXTests 0x60 and up, SamCardTests 0x70 and up).
    /// </summary>
    public abstract class SamTest : SimulateReaderTest
    {
        protected const string SamReader = "Simulate SAM 0";

        internal readonly ProfileDialog m_dialog = new ProfileDialog(new EventAggregator());
        protected readonly ISamDao m_service = new ActionService.ActionService();
        protected readonly ToolBar m_toolBar = new ToolBar();
        // The SAM Provider's command table (InitProvider): command name -> the ActionService call.
        protected readonly Dictionary<string, System.Func<SamData, SamData>> m_commands;

        protected SamTest()
        {
            m_commands = Simulate.Commands<SamData>(NewProvider(), "m_samCommands");
        }

        /// <summary>
        /// Stands in for the SAM toolbar's model (a WPF control): the channel its combo shows.
        /// </summary>
        protected class ToolBar : ISamToolBarModel
        {
            public bool? AV1ModeChecked { get; set; }
            public bool? AV2ModeChecked { get; set; }
            public List<byte> LogicalChannel { get; set; }
            public byte SelectedLogicalChannel { get; set; }
            public byte SetLogicalChannelFromLibrary { get { return SelectedLogicalChannel; } set { SelectedLogicalChannel = value; } }
            public ObservableCollection<string> TimeoutListTB { get; set; }
            public string SelectedTimeoutTB { get; set; }
            public MaskType TimeoutMaskTB { get; set; }
            public ObservableCollection<SamToolBarModel.SamCommandsModel> SelectedSamCommands { get { return null; } set { } }
            public ICommand ChangeRadioButtonSelectionCommand { get { return null; } }
            public ICommand ActivateIdleCommand { get { return null; } }
            public ICommand RCInitCommand { get { return null; } }
            public ICommand RCRFControlCommand { get { return null; } }
        }

        #region Helpers

        /// <summary>
        /// The SAM Provider, whose toolbar model the container gives.
        /// </summary>
        protected IProvider NewProvider()
        {
            IUnityContainer container = new UnityContainer();
            container.RegisterInstance<ISamToolBarModel>(m_toolBar);
            return new Provider(new EventAggregator(), container);
        }

        /// <summary>
        /// Refresh, choose the SAM reader and OK, as in the dialog.
        /// </summary>
        protected void OpenProfile()
        {
            m_dialog.Open(null, SamReader);
            Assert.Contains(SamReader, m_dialog.Model.ReaderList);
            Assert.Equal(string.Empty, m_dialog.Model.ErrorMessage);
        }

        /// <summary>
        /// The SAM's profile closed if it is open, then the Simulate reader if a test opened it.
        /// </summary>
        public override void Dispose()
        {
            if (m_dialog.SamProfile.ReaderOpen)
                m_dialog.Close();
            base.Dispose();
        }

        /// <summary>
        /// The toolbar's logical channel combo (SamToolBarModel.ChangeLogicalChannel).
        /// </summary>
        protected SamData SetLogicalChannel(byte channel)
        {
            return m_service.Cmd_DESFireSelectLogicalChannel(new SamData { LogicalChannel = channel });
        }

        /// <summary>
        /// AuthenticateHostModel with the SAM's key entry 0, version 0, and a host key of the key
        /// store's entry 0 in AES 128, plain communication.
        /// </summary>
        protected SamData AuthenticateHost(byte[] hostKey)
        {
            SamData data = Simulate.Args<SamData>("AuthMode", new AuthenticateHost_AuthMode(), "HostMode", AuthenticateHost_HostMode.PLAIN,
                "RdKeyRefNum", (byte)0, "RdKeyRefVer", (byte)0, "SamKeyRefNum", (byte)0, "SamKeyRefVer", (byte)0, "DivInp", null,
                "KeyStore_KeyType", KeyType.AES128, "KeyStore_KeyNo", (byte)0, "KeyStore_KeyVersion", (byte)0, "KeyStore_KeyPos", (byte)0,
                "KeyStore_Key", hostKey);
            return m_service.Cmd_SAM_AuthenticateHost(data);
        }

        /// <summary>
        /// DumpSessionKeyModel: the plain session key of the channel commands go to.
        /// </summary>
        protected SamData DumpSessionKey()
        {
            return m_service.Cmd_SAM_DumpSessionKey(Simulate.Args<SamData>("Crypto", new DumpSessionKey_Crypto()));
        }

        protected static SamData Args(params object[] nameValue)
        {
            return Simulate.Args<SamData>(nameValue);
        }

        /// <summary>
        /// A command of the SAM Provider's table with the map its model builds.
        /// </summary>
        protected SamData Run(string command, params object[] nameValue)
        {
            return m_commands[command](Args(nameValue));
        }

        protected static byte[] Key(byte value)
        {
            return Enumerable.Repeat(value, 16).ToArray();
        }

        /// <summary>
        /// The key entry ChangeKeyEntryModel builds: AES-128, keys A, B and C with versions 1, 2
        /// and 3, the DF AID 11 22 33 with DF key 5, the given change entry key, KUC number and
        /// key class.
        /// </summary>
        protected static KeyEntry Entry(byte[] key, KeyEntry.KeyClass keyClass, byte keyNoCek, byte keyVCek, byte refNoKuc,
            bool allowDumpSecret = false)
        {
            KeyEntry entry = new KeyEntry();
            entry.DF_AID = new byte[] { 0x11, 0x22, 0x33 };
            entry.DF_KeyNo = 5;
            entry.ExtSET = new KeyEntry.KeyExtSet { keyClass = keyClass, allowDumpSecret = allowDumpSecret };
            entry.KeyA = key;
            entry.KeyB = Key(0xBB);
            entry.KeyC = Key(0xCC);
            entry.KeyNoCEK = keyNoCek;
            entry.KeyVCEK = keyVCek;
            entry.RefNoKUC = refNoKuc;
            entry.SET = new KeyEntry.KeySet { keyType = KeyEntry.KeyType.AES_128 };
            entry.VersionA = 1;
            entry.VersionB = 2;
            entry.VersionC = 3;
            return entry;
        }

        /// <summary>
        /// The same for MIFARE keys, the type a Classic's keys come from: key A then key B in
        /// version 1's 16 bytes (versions 2 and 3 hold Entry's 0xBB and 0xCC bytes as their keys).
        /// </summary>
        protected static KeyEntry MifareEntry(byte[] keyA, byte[] keyB)
        {
            KeyEntry entry = Entry(keyA.Concat(keyB).Concat(new byte[4]).ToArray(), KeyEntry.KeyClass.Host, 0, 0, 0xFF);
            entry.SET = new KeyEntry.KeySet { keyType = KeyEntry.KeyType.MIFARE };
            return entry;
        }

        /// <summary>
        /// Every part of the entry, versions sent separately.
        /// </summary>
        protected static ChangeKeyEntry_ProMas AllOfTheEntry()
        {
            return new ChangeKeyEntry_ProMas
            {
                keyVersionsSentSeparately = true, updateDFAid_DFKeyNo = true, updateKeyNoCEK_KeyVCEK = true, updateKeyVa = true,
                updateKeyVb = true, updateKeyVc = true, updateRefNoKUC = true, updateSET_ExtSET = true
            };
        }

        /// <summary>
        /// ChangeKeyEntryModel's Change Key Entry, not plain: with a host session of the entry's
        /// change key (entry 0 for a new entry).
        /// </summary>
        protected SamData ChangeKeyEntry(byte keyNo, KeyEntry entry)
        {
            return Run("SAM_ChangeKeyEntry", "Option", new ChangeKeyEntry_Option { sentPlain = false }, "KeyNo", keyNo,
                "ProMas", AllOfTheEntry(), "KeyEntry", entry, "SamUid", null);
        }

        #endregion
    }

    /// <summary>
    /// The SAM module's jobs on the native stand-in's SAM. The reader is one shared singleton, so
    /// these tests run in the reader collection.
    /// </summary>
    [Collection("Reader")]
    public class SamTests : SamTest
    {
        [Fact]
        public void TheSamReaderOpensThroughTheProfileAndGetVersionGivesTheSimulatedSamsVersion()
        {
            // The SAM models' commands are enabled while the Provider says an AV1/AV2 SAM is open.
            IProvider provider = NewProvider();
            Assert.False(provider.CanExecuteSamAV1AV2Command());
            OpenProfile();
            Assert.Equal("SAM", ProfileModel.ReaderType);
            Assert.True(m_dialog.SamProfile.ReaderOpen);
            Assert.True(provider.CanExecuteSamAV1AV2Command());

            SamData version = m_service.Cmd_SAM_GetVersion(new SamData());

            Assert.Equal(0, version.Status);
            byte[] info = (byte[])version.ArgumentMap["VersionInfo"][0];
            Assert.Equal(31, info.Length);
            Assert.Equal(new byte[] { 0x53, 0x5A, 0x4D, 0x10, 0x22, 0x3B, 0x80 }, info[14..21]);
            Assert.Equal(0xA2, info[30]);

            m_dialog.Close();
            Assert.False(provider.CanExecuteSamAV1AV2Command());
            Assert.Equal(-1, m_service.Cmd_SAM_GetVersion(new SamData()).Status);
        }

        [Fact]
        public void ALogicalChannelSwitchTakesEffectOnTheNextCommand()
        {
            OpenProfile();
            Assert.Equal(0, AuthenticateHost(new byte[16]).Status);
            Assert.Equal(0, DumpSessionKey().Status);

            Assert.Equal(0, SetLogicalChannel(1).Status);
            Assert.Equal(-1, DumpSessionKey().Status);

            Assert.Equal(0, SetLogicalChannel(0).Status);
            SamData dumped = DumpSessionKey();
            Assert.Equal(0, dumped.Status);
            Assert.Equal(new byte[16], (byte[])dumped.ArgumentMap["SessionKey"][0]);
        }

        [Fact]
        public void ReopeningTheSamPutsTheToolbarsLogicalChannelBackTo0()
        {
            NewProvider();
            OpenProfile();
            m_toolBar.SelectedLogicalChannel = 2;
            SamData switched = SetLogicalChannel(2);
            m_dialog.Close();

            OpenProfile();
            m_dialog.Close();

            Assert.Equal(0, switched.Status);
            Assert.Equal(0, m_toolBar.SelectedLogicalChannel);
        }

        [Fact]
        public void ResettingTheSamReaderReopensItWithItsSessionsEnded()
        {
            OpenProfile();
            Assert.Equal(0, AuthenticateHost(new byte[16]).Status);

            Assert.Equal(0, m_service.Cmd_DESFireResetReader(Simulate.Args<SamData>("SelectedReader", SamReader)).Status);

            Assert.Equal(0, m_service.Cmd_SAM_GetVersion(new SamData()).Status);
            Assert.Equal(-1, DumpSessionKey().Status);
        }

        /// <summary>
        /// The SAM's reader reset (the end of Lock/Unlock's Activate AV2) with no reader left
        /// open, once the profile is closed: the SAM cannot be reopened, and the reset says so.
        /// </summary>
        [Fact]
        public void AResetThatCannotReopenTheSamReportsTheFailure()
        {
            OpenProfile();
            m_dialog.Close();

            Assert.Equal(-1, new AccessSamDao().ResetReader().Status);
        }

        /// <summary>
        /// The Change Key MIFARE page's raw exchange to a card that is not activated fails, and the
        /// SAM's encryption, decryption and verification are switched back on, as after a
        /// successful one.
        /// </summary>
        [Fact]
        public void AFailedRawExchangeSwitchesTheSamsEncryptionBackOn()
        {
            Open("Classic1K");
            OpenProfile();
            BraviNor.Hal.Generic hal = Simulate.Hal();

            Assert.Equal(-1, Run("SAM_RawExchange", "Data", new byte[] { 0x30, 0x04 }).Status);

            Assert.Equal(1, hal[BraviNor.Hal.Config.SamConfigEncryptionMode]);
            Assert.Equal(1, hal[BraviNor.Hal.Config.SamConfigDecryptionMode]);
            Assert.Equal(1, hal[BraviNor.Hal.Config.SamConfigVerification]);
        }

        [Fact]
        public void ActivateIdleThroughTheSamGivesTheCardInTheReadersField()
        {
            // The card lies in the field of the simulated reader whose reader IC the SAM drives in
            // X mode; the reader is opened as the profile manager opens a contactless reader.
            Open("Classic1K");
            OpenProfile();
            SamData data = Simulate.Args<SamData>("Option", new ActivateIdle_Option(), "NumCardsToActivate", (byte)1, "Time", 0,
                "AtqaIn", null, "SakIn", null);

            SamData active = m_service.Cmd_X_ISO14443_3_ActivateIdle(data);

            Assert.Equal(0, active.Status);
            ActivateIdleParams card = ((ActivateIdleParams[])active.ArgumentMap["ActivateIdleParams"][0])[0];
            Assert.Equal(new byte[] { 0x3A, 0x5C, 0x7E, 0x91 }, card.Uid);
            Assert.Equal((byte)0x08, card.Sak);
        }
    }
}
