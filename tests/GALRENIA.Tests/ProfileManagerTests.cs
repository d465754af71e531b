/*
 * These tests drive a ProfileDialog through Open and Close and check the model's flags and error
 * messages, the static ProfileModel.ReaderType and SamReaderFlag, and
 * CommObjects.Instance.cl_reader. Two counters, bumped by OpenProfileEvent and CloseProfileEvent
 * subscribers, record how often the profile was opened or closed. xUnit builds a new class
 * instance per test, so each test gets fresh counters and a fresh dialog. The reader singleton
 * stays shared, so each test that opens a profile closes it again in finally.
 */
using ActionService;
using GALRENIA.Modules.ProfileManager;
using GALRENIA.Modules.ProfileManager.Core;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The profile manager's model opening and closing readers through the ActionService stacks on
    /// the native stand-in, as the dialog's OK button and the Close Profile command do.
    /// </summary>
    [Collection("Reader")]
    public class ProfileManagerTests
    {
        private readonly IEventAggregator m_eventAggregator = new EventAggregator();
        private readonly ProfileDialog m_dialog;
        private int m_opened;
        private int m_closed;

        public ProfileManagerTests()
        {
            // PublisherThread runs the handler inside the publish call, so a count is already
            // updated when Open or Close returns. The last argument keeps a strong reference to
            // the lambda, so it cannot be collected between publishes.
            m_eventAggregator.GetEvent<OpenProfileEvent>().Subscribe(o => m_opened++, ThreadOption.PublisherThread, true);
            m_eventAggregator.GetEvent<CloseProfileEvent>().Subscribe(o => m_closed++, ThreadOption.PublisherThread, true);
            m_dialog = new ProfileDialog(m_eventAggregator);
        }

        [Fact]
        public void OpeningTheSimulateReaderOpensTheProfileAndClosingItClosesTheReader()
        {
            ProfileModel model = m_dialog.Model;
            m_dialog.Open(Simulate.Reader("Ultralight"));
            try
            {
                Assert.Equal("Not Used", model.ContactlessReaderList[0]);
                Assert.Equal(string.Empty, model.ContactlessErrorMessage);
                Assert.Equal(CL_READER.Simulator, CommObjects.Instance.cl_reader);
                // This flag reads false while the reader is open and true after Close, the inverse
                // of ReaderProfile.ReaderOpen, so it is not a plain "is open" state.
                Assert.False(model.ContactlessReaderOpen);
                Assert.True(m_dialog.ReaderProfile.ReaderOpen);
                Assert.False(m_dialog.SamProfile.ReaderOpen);
                Assert.Equal("Contactless", ProfileModel.ReaderType);
                // Exactly one OpenProfileEvent is published by a successful Open.
                Assert.Equal(1, m_opened);
                Assert.False(model.OpenInterfaceCommand.CanExecute(null));
                Assert.True(model.CloseInterfaceCommand.CanExecute(null));
            }
            finally
            {
                m_dialog.Close();
            }

            Assert.Equal(string.Empty, model.ContactlessErrorMessage);
            Assert.Equal(CL_READER.No_reader, CommObjects.Instance.cl_reader);
            Assert.True(model.ContactlessReaderOpen);
            Assert.False(m_dialog.ReaderProfile.ReaderOpen);
            // Close resets the static ReaderType to empty, so a later test does not inherit
            // "Contactless".
            Assert.Equal(string.Empty, ProfileModel.ReaderType);
            Assert.Equal(1, m_closed);
            Assert.False(model.CloseInterfaceCommand.CanExecute(null));
        }

        /// <summary>
        /// The simulated reader's PC/SC interface chosen as the contact reader with the Simulate
        /// reader: both open, a contactless and a PC/SC command answer, and Close Profile closes both.
        /// </summary>
        [Fact]
        public void APcscReaderAndTheSimulateReaderOpenAndCloseTogether()
        {
            IRwdDao rwd = new ActionService.ActionService();
            // FF CA 00 00 00 is the PC/SC Get Data command for the card UID; the answer is the UID
            // followed by status 90 00.
            RwdData getUid = Simulate.Args<RwdData>("TxBuffer", new byte[] { 0xFF, 0xCA, 0x00, 0x00, 0x00 });
            ProfileModel model = m_dialog.Model;
            // The second argument names the PC/SC reader, which turns ReaderType into the combined
            // "PC/SC and Contactless" and leaves SamReaderFlag at 0.
            m_dialog.Open(Simulate.Reader("Classic1K"), "Identiv uTrust 4701 F Simulate 0");
            try
            {
                Assert.Equal("PC/SC and Contactless", ProfileModel.ReaderType);
                Assert.False(model.PCSCReaderOpen || model.ContactlessReaderOpen);
                Assert.Equal(0, ProfileModel.SamReaderFlag);
                Assert.Equal(1, m_opened);
                // The card must be activated before the UID command can answer.
                Simulate.ActivateIdle();
                Assert.Equal(new byte[] { 0x3A, 0x5C, 0x7E, 0x91, 0x90, 0x00 }, Simulate.Out(rwd.PCSCExchange(getUid), "RxBuffer"));
                // Reopening only the PC/SC side keeps the exchange working without reopening the
                // profile.
                model.ClosePCSC();
                model.OpenPCSC();
                Assert.Equal(0, rwd.PCSCExchange(getUid).Status);
            }
            finally
            {
                m_dialog.Close();
            }

            Assert.Equal(string.Empty, model.ErrorMessage + model.ContactlessErrorMessage);
            Assert.False(rwd.CanExecuteCommands() || rwd.CanExecutePCSCCommands());
            Assert.True(model.PCSCReaderOpen && model.ContactlessReaderOpen);
            Assert.Equal(1, m_closed);
        }

        /// <summary>
        /// A contactless reader's error goes to the contactless message, a SAM reader's to the SAM
        /// message; the profile stays closed.
        /// </summary>
        [Fact]
        public void AReaderThatCannotBeOpenedLeavesItsErrorAndTheProfileClosed()
        {
            ProfileModel model = m_dialog.Model;
            m_dialog.Open(Simulate.Reader("NoSuchCard"));

            Assert.False(string.IsNullOrEmpty(model.ContactlessErrorMessage));
            Assert.True(model.ContactlessReaderOpen);
            Assert.False(m_dialog.ReaderProfile.ReaderOpen);
            Assert.False(model.CloseInterfaceCommand.CanExecute(null));

            // A null contactless reader with a SAM reader name sends the failure to ErrorMessage
            // and clears the earlier contactless message.
            m_dialog.Open(null, "No Such SAM Reader 0");

            Assert.Equal("Not Used", model.ReaderList[0]);
            Assert.False(string.IsNullOrEmpty(model.ErrorMessage));
            Assert.Equal(string.Empty, model.ContactlessErrorMessage);
            Assert.True(model.ReaderOpen);
            Assert.Equal(0, ProfileModel.SamReaderFlag);
            // Neither failed open published OpenProfileEvent.
            Assert.Equal(0, m_opened);
        }
    }
}
