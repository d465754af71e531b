using System.Collections.Generic;
using ActionService;
using GALRENIA.Modules.Menu;
using GALRENIA.Modules.ModuleSam;
using GALRENIA.Modules.ProfileManager;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using Xunit;
using static BraviNor.Hal.SamAV2;
using KeyType = BraviNor.KeyStore.KeyType;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The SAM module's jobs on the native stand-in's SAM: the SAM reader opened by the profile
    /// manager's model as its dialog does, then the SAM commands called through ActionService with
    /// the arguments the SAM models and toolbar pass to the SAM Provider. The reader is one shared
    /// singleton, so these tests run in the reader collection.
    /// </summary>
    [Collection("Reader")]
    public class SamTests
    {
        private const string SamReader = "Simulate SAM 0";

        private sealed class ReaderProfile : INewProfileModel
        {
            public bool ReaderOpen { get; set; }
            public bool DownloadMifareKeys { get; set; }
        }

        private sealed class SamProfile : INewProfileSamModel
        {
            public bool ReaderOpen { get; set; }
        }

        private readonly SamProfile m_samProfile = new SamProfile();
        private readonly ProfileModel m_model;
        private readonly ISamDao m_service = new ActionService.ActionService();

        public SamTests()
        {
            IUnityContainer container = new UnityContainer();
            container.RegisterInstance<INewProfileModel>(new ReaderProfile());
            container.RegisterInstance<INewProfileSamModel>(m_samProfile);
            m_model = new ProfileModel(container, new EventAggregator());
        }

        #region Helpers

        /// <summary>
        /// Refresh, choose the SAM reader and OK, as in the dialog.
        /// </summary>
        private void OpenProfile()
        {
            m_model.RefreshReaderListCommand.Execute(null);
            Assert.Contains(SamReader, m_model.ReaderList);
            m_model.SelectedItem = SamReader;
            m_model.OpenInterfaceCommand.Execute(null);
            Assert.Equal(string.Empty, m_model.ErrorMessage);
        }

        /// <summary>
        /// The toolbar's logical channel combo (SamToolBarModel.ChangeLogicalChannel).
        /// </summary>
        private SamData SetLogicalChannel(byte channel)
        {
            return m_service.Cmd_DESFireSelectLogicalChannel(new SamData { LogicalChannel = channel });
        }

        /// <summary>
        /// AuthenticateHostModel with the SAM's key entry 0, version 0, and a host key of the key
        /// store's entry 0 in AES 128, plain communication.
        /// </summary>
        private SamData AuthenticateHost(byte[] hostKey)
        {
            SamData data = new SamData();
            data.ArgumentMap.Add("AuthMode", new List<object> { new AuthenticateHost_AuthMode(), typeof(AuthenticateHost_AuthMode) });
            data.ArgumentMap.Add("HostMode", new List<object> { AuthenticateHost_HostMode.PLAIN, typeof(AuthenticateHost_HostMode) });
            data.ArgumentMap.Add("RdKeyRefNum", new List<object> { (byte)0, typeof(byte) });
            data.ArgumentMap.Add("RdKeyRefVer", new List<object> { (byte)0, typeof(byte) });
            data.ArgumentMap.Add("SamKeyRefNum", new List<object> { (byte)0, typeof(byte) });
            data.ArgumentMap.Add("SamKeyRefVer", new List<object> { (byte)0, typeof(byte) });
            data.ArgumentMap.Add("DivInp", new List<object> { null, typeof(byte[]) });
            data.ArgumentMap.Add("KeyStore_KeyType", new List<object> { KeyType.AES128, typeof(KeyType) });
            data.ArgumentMap.Add("KeyStore_KeyNo", new List<object> { (byte)0, typeof(byte) });
            data.ArgumentMap.Add("KeyStore_KeyVersion", new List<object> { (byte)0, typeof(byte) });
            data.ArgumentMap.Add("KeyStore_KeyPos", new List<object> { (byte)0, typeof(byte) });
            data.ArgumentMap.Add("KeyStore_Key", new List<object> { hostKey, typeof(byte[]) });
            return m_service.Cmd_SAM_AuthenticateHost(data);
        }

        /// <summary>
        /// DumpSessionKeyModel: the plain session key of the channel commands go to.
        /// </summary>
        private SamData DumpSessionKey()
        {
            SamData data = new SamData();
            data.ArgumentMap.Add("Crypto", new List<object> { new DumpSessionKey_Crypto(), typeof(DumpSessionKey_Crypto) });
            return m_service.Cmd_SAM_DumpSessionKey(data);
        }

        #endregion

        [Fact]
        public void TheSamReaderOpensThroughTheProfileAndGetVersionGivesTheSimulatedSamsVersion()
        {
            // The SAM models' commands are enabled while the Provider says an AV1/AV2 SAM is open.
            IProvider provider = new Provider(new EventAggregator(), new UnityContainer());
            Assert.False(provider.CanExecuteSamAV1AV2Command());
            OpenProfile();
            try
            {
                Assert.Equal("SAM", ProfileModel.ReaderType);
                Assert.True(m_samProfile.ReaderOpen);
                Assert.True(provider.CanExecuteSamAV1AV2Command());

                SamData version = m_service.Cmd_SAM_GetVersion(new SamData());

                Assert.Equal(0, version.Status);
                byte[] info = (byte[])version.ArgumentMap["VersionInfo"][0];
                Assert.Equal(31, info.Length);
                Assert.Equal(new byte[] { 0x53, 0x5A, 0x4D, 0x10, 0x22, 0x3B, 0x80 }, info[14..21]);
                Assert.Equal(0xA2, info[30]);
            }
            finally
            {
                m_model.CloseInterfaceCommand.Execute(null);
            }
            Assert.False(provider.CanExecuteSamAV1AV2Command());
            Assert.Equal(-1, m_service.Cmd_SAM_GetVersion(new SamData()).Status);
        }

        [Fact]
        public void ALogicalChannelSwitchTakesEffectOnTheNextCommand()
        {
            OpenProfile();
            try
            {
                Assert.Equal(0, AuthenticateHost(new byte[16]).Status);
                Assert.Equal(0, DumpSessionKey().Status);

                Assert.Equal(0, SetLogicalChannel(1).Status);
                Assert.Equal(-1, DumpSessionKey().Status);

                Assert.Equal(0, SetLogicalChannel(0).Status);
                SamData dumped = DumpSessionKey();
                Assert.Equal(0, dumped.Status);
                Assert.Equal(new byte[16], (byte[])dumped.ArgumentMap["SessionKey"][0]);
            }
            finally
            {
                m_model.CloseInterfaceCommand.Execute(null);
            }
        }

        [Fact]
        public void ResettingTheSamReaderReopensItWithItsSessionsEnded()
        {
            OpenProfile();
            try
            {
                Assert.Equal(0, AuthenticateHost(new byte[16]).Status);

                SamData reset = new SamData();
                reset.ArgumentMap.Add("SelectedReader", new List<object> { SamReader, typeof(string) });
                Assert.Equal(0, m_service.Cmd_DESFireResetReader(reset).Status);

                Assert.Equal(0, m_service.Cmd_SAM_GetVersion(new SamData()).Status);
                Assert.Equal(-1, DumpSessionKey().Status);
            }
            finally
            {
                m_model.CloseInterfaceCommand.Execute(null);
            }
        }

        [Fact]
        public void ActivateIdleThroughTheSamGivesTheCardInTheReadersField()
        {
            // The card lies in the field of the simulated reader whose reader IC the SAM drives in
            // X mode; the reader is opened as the profile manager opens a contactless reader.
            RwdData reader = new RwdData();
            reader.ArgumentMap.Add("SelectedReader", new List<object> { "Simulate IP:localhost, Port:0, User:Classic1K", typeof(string) });
            CommObjects.Instance.NoSam.GetReaderList(new RwdData());
            Assert.Equal(0, CommObjects.Instance.NoSam.OpenReader(reader).Status);
            OpenProfile();
            try
            {
                SamData data = new SamData();
                data.ArgumentMap.Add("Option", new List<object> { new ActivateIdle_Option(), typeof(ActivateIdle_Option) });
                data.ArgumentMap.Add("NumCardsToActivate", new List<object> { (byte)1, typeof(byte) });
                data.ArgumentMap.Add("Time", new List<object> { 0, typeof(int) });
                data.ArgumentMap.Add("AtqaIn", new List<object> { null, typeof(byte[]) });
                data.ArgumentMap.Add("SakIn", new List<object> { null, typeof(byte[]) });

                SamData active = m_service.Cmd_X_ISO14443_3_ActivateIdle(data);

                Assert.Equal(0, active.Status);
                ActivateIdleParams card = ((ActivateIdleParams[])active.ArgumentMap["ActivateIdleParams"][0])[0];
                Assert.Equal(new byte[] { 0x3A, 0x5C, 0x7E, 0x91 }, card.Uid);
                Assert.Equal((byte)0x08, card.Sak);
            }
            finally
            {
                m_model.CloseInterfaceCommand.Execute(null);
                CommObjects.Instance.NoSam.CloseReader(reader);
            }
        }
    }
}
