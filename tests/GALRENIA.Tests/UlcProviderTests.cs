using ActionService;
using GALRENIA.Modules.Menu;
using GALRENIA.Modules.ModuleUlc;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.ProfileManager.Core;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The Ulc Provider's gate for the Ultralight page's commands, with the reader opened by the
    /// profile manager's model as the dialog does.
    /// </summary>
    [Collection("Reader")]
    public class UlcProviderTests
    {
        private sealed class ReaderProfile : INewProfileModel
        {
            public bool ReaderOpen { get; set; }
            public bool DownloadMifareKeys { get; set; }
        }

        private sealed class SamProfile : INewProfileSamModel
        {
            public bool ReaderOpen { get; set; }
        }

        private readonly ProfileModel m_model;

        public UlcProviderTests()
        {
            IUnityContainer container = new UnityContainer();
            container.RegisterInstance<INewProfileModel>(new ReaderProfile());
            container.RegisterInstance<INewProfileSamModel>(new SamProfile());
            m_model = new ProfileModel(container, new EventAggregator());
        }

        [Fact]
        public void UltralightCommandsRunOnTheContactlessReaderButNotOnASamReader()
        {
            IProvider provider = new Provider(new UnityContainer(), new EventAggregator());

            m_model.ContactlessRefreshReaderListCommand.Execute(null);
            m_model.ContactlessSelectedItem = "Simulate IP:localhost, Port:0, User:UltralightEV1";
            m_model.OpenInterfaceCommand.Execute(null);
            try
            {
                Assert.True(provider.CanExecuteUlcCommand());
            }
            finally
            {
                m_model.CloseInterfaceCommand.Execute(null);
            }

            m_model.ContactlessSelectedItem = "Not Used";
            m_model.RefreshReaderListCommand.Execute(null);
            m_model.SelectedItem = "Simulate SAM 0";
            m_model.OpenInterfaceCommand.Execute(null);
            try
            {
                Assert.Equal("SAM", ProfileModel.ReaderType);
                Assert.False(provider.CanExecuteUlcCommand());
            }
            finally
            {
                m_model.CloseInterfaceCommand.Execute(null);
            }
        }
    }
}
