using ActionService;
using GALRENIA.Modules.Menu;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.ProfileManager.Core;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The profile manager's model opening and closing readers through the ActionService stacks on
    /// the native stand-in, as the dialog's OK button and the Close Profile command do. The reader
    /// is one shared singleton, so these tests run in the reader collection.
    /// </summary>
    [Collection("Reader")]
    public class ProfileManagerTests
    {
        private const string SimulateReader = "Simulate IP:localhost, Port:0, User:Ultralight";

        private sealed class ReaderProfile : INewProfileModel
        {
            public bool ReaderOpen { get; set; }
            public bool DownloadMifareKeys { get; set; }
        }

        private sealed class SamProfile : INewProfileSamModel
        {
            public bool ReaderOpen { get; set; }
        }

        private readonly ReaderProfile m_readerProfile = new ReaderProfile();
        private readonly SamProfile m_samProfile = new SamProfile();
        private readonly IEventAggregator m_eventAggregator = new EventAggregator();
        private readonly ProfileModel m_model;
        private int m_opened;
        private int m_closed;

        public ProfileManagerTests()
        {
            IUnityContainer container = new UnityContainer();
            container.RegisterInstance<INewProfileModel>(m_readerProfile);
            container.RegisterInstance<INewProfileSamModel>(m_samProfile);
            m_eventAggregator.GetEvent<OpenProfileEvent>().Subscribe(o => m_opened++, ThreadOption.PublisherThread, true);
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(o => m_closed++, ThreadOption.PublisherThread, true);
            m_model = new ProfileModel(container, m_eventAggregator);
        }

        /// <summary>
        /// Refresh, choose and OK, as in the dialog.
        /// </summary>
        private void Open(string contactlessReader)
        {
            m_model.ContactlessRefreshReaderListCommand.Execute(null);
            Assert.Equal("Not Used", m_model.ContactlessReaderList[0]);
            m_model.ContactlessSelectedItem = contactlessReader;
            Assert.True(m_model.OpenInterfaceCommand.CanExecute(null));
            m_model.OpenInterfaceCommand.Execute(null);
        }

        [Fact]
        public void OpeningTheSimulateReaderOpensTheProfile()
        {
            Open(SimulateReader);
            try
            {
                Assert.Equal(string.Empty, m_model.ContactlessErrorMessage);
                Assert.Equal(CL_READER.Simulator, CommObjects.Instance.cl_reader);
                Assert.False(m_model.ContactlessReaderOpen);
                Assert.True(m_readerProfile.ReaderOpen);
                Assert.False(m_samProfile.ReaderOpen);
                Assert.Equal("Contactless", ProfileModel.ReaderType);
                Assert.Equal(1, m_opened);
                Assert.False(m_model.OpenInterfaceCommand.CanExecute(null));
            }
            finally
            {
                m_model.CloseInterfaceCommand.Execute(null);
            }
        }

        [Fact]
        public void ClosingTheProfileClosesTheReader()
        {
            Open(SimulateReader);

            Assert.True(m_model.CloseInterfaceCommand.CanExecute(null));
            m_model.CloseInterfaceCommand.Execute(null);

            Assert.Equal(string.Empty, m_model.ContactlessErrorMessage);
            Assert.Equal(CL_READER.No_reader, CommObjects.Instance.cl_reader);
            Assert.True(m_model.ContactlessReaderOpen);
            Assert.False(m_readerProfile.ReaderOpen);
            Assert.Equal(string.Empty, ProfileModel.ReaderType);
            Assert.Equal(1, m_closed);
            Assert.False(m_model.CloseInterfaceCommand.CanExecute(null));
        }

        [Fact]
        public void AReaderThatCannotBeOpenedLeavesItsErrorAndTheProfileClosed()
        {
            Open("Simulate IP:localhost, Port:0, User:NoSuchCard");

            Assert.False(string.IsNullOrEmpty(m_model.ContactlessErrorMessage));
            Assert.True(m_model.ContactlessReaderOpen);
            Assert.False(m_readerProfile.ReaderOpen);
            Assert.Equal(0, m_opened);
            Assert.False(m_model.CloseInterfaceCommand.CanExecute(null));
        }

        [Fact]
        public void ASamReaderThatCannotBeOpenedLeavesItsErrorInTheSamMessage()
        {
            m_model.RefreshReaderListCommand.Execute(null);
            Assert.Equal("Not Used", m_model.ReaderList[0]);
            m_model.SelectedItem = "No Such SAM Reader 0";
            Assert.True(m_model.OpenInterfaceCommand.CanExecute(null));
            m_model.OpenInterfaceCommand.Execute(null);

            Assert.False(string.IsNullOrEmpty(m_model.ErrorMessage));
            Assert.Equal(string.Empty, m_model.ContactlessErrorMessage);
            Assert.True(m_model.ReaderOpen);
            Assert.Equal(0, ProfileModel.SamReaderFlag);
            Assert.Equal(0, m_opened);
        }
    }
}
