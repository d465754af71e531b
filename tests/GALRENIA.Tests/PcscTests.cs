using System.Collections.Generic;
using ActionService;
using GALRENIA.Modules.ProfileManager;
using Microsoft.Practices.Composite.Events;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The PC/SC contactless reader on the native stand-in: the simulated reader's contactless
    /// interface on PC/SC, which reaches the card the Simulate reader's User field put on the
    /// reader. The reader is one shared singleton, so these tests run in the reader collection.
    /// </summary>
    [Collection("Reader")]
    public class PcscTests
    {
        private const string PcscReader = "Identiv uTrust 4701 F Simulate 0";

        private readonly IRwdDao m_rwd = new ActionService.ActionService();

        private static RwdData Reader(string name)
        {
            return Simulate.Args<RwdData>("SelectedReader", name);
        }

        [Fact]
        public void ThePcscReaderIsListedOpenedAsPcscAndClosedByTheProfile()
        {
            // A DESFire is put on the reader through the Simulate reader, and stays there.
            CommObjects.Instance.NoSam.CloseReader(Simulate.Open("DESFire"));
            var dialog = new ProfileDialog(new EventAggregator());
            var model = dialog.Model;

            dialog.Open(PcscReader);

            Assert.Contains(PcscReader, model.ContactlessReaderList);
            Assert.Equal(string.Empty, model.ContactlessErrorMessage);
            Assert.Equal("PC/SC", ProfileModel.ReaderType);
            Assert.Equal(CL_READER.PCSC_Reader, CommObjects.Instance.cl_reader);
            Assert.True(m_rwd.CanExecutePCSCCommands());

            dialog.Close();

            Assert.Equal(string.Empty, model.ContactlessErrorMessage);
            Assert.Equal(CL_READER.No_reader, CommObjects.Instance.cl_reader);
            Assert.False(m_rwd.CanExecutePCSCCommands());
        }

        /// <summary>
        /// The two-reader stack: the Simulate reader with a Classic 1K and the PC/SC reader, which
        /// reaches the same field.
        /// </summary>
        private static KeyValuePair<RwdData, RwdData> OpenBothReaders()
        {
            var readers = new KeyValuePair<RwdData, RwdData>(Reader(PcscReader), Reader(Simulate.Reader("Classic1K")));
            CommObjects.Instance.NoSam.GetReaderList(new RwdData());
            var opened = CommObjects.Instance.ContactAndContactLessReader.OpenReader(readers);
            Assert.Equal(0, opened.Key.Status);
            Assert.Equal(0, opened.Value.Status);
            return readers;
        }

        /// <summary>
        /// "Set Configuration" with the transparent mode (Value 0, as PCSCModel sends it): the
        /// bytes go to the card as its own frames, so a halted card answers a wake-up with its ATQA.
        /// </summary>
        [Fact]
        public void InTheTransparentModeTheCardGetsItsOwnFrames()
        {
            var readers = OpenBothReaders();
            try
            {
                Assert.Equal(0, m_rwd.PCSCSetConfiguration(Simulate.Args<RwdData>("Value", 0)).Status);
                m_rwd.PCSCExchange(Simulate.Args<RwdData>("TxBuffer", new byte[] { 0x50, 0x00 }));

                RwdData answer = m_rwd.PCSCExchange(Simulate.Args<RwdData>("TxBuffer", new byte[] { 0x52 }));

                Assert.Equal(0, answer.Status);
                Assert.Equal(new byte[] { 0x04, 0x00 }, (byte[])answer.ArgumentMap["RxBuffer"][0]);
            }
            finally
            {
                CommObjects.Instance.ContactAndContactLessReader.CloseReader(readers);
            }
        }
    }
}
