using ActionService;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The reader stack the profile manager opens for a contactless reader without SAM
    /// (CommObjects.NoSam), on the native stand-in's Simulate reader, and the DAO error path every
    /// card job rests on.
    /// </summary>
    [Collection("Reader")]
    public class ReaderStackTests
    {
        [Fact]
        public void ReaderListThenSimulateReaderOpensAndCloses()
        {
            RwdData list = CommObjects.Instance.NoSam.GetReaderList(new RwdData());

            Assert.Equal(0, list.Status);
            Assert.Equal("Not Used", list.ReaderList[0]);

            RwdData reader = Simulate.Open("DESFire");

            Assert.Equal(CL_READER.Simulator, CommObjects.Instance.cl_reader);

            RwdData closed = CommObjects.Instance.NoSam.CloseReader(reader);

            Assert.Equal(0, closed.Status);
            Assert.Equal(CL_READER.No_reader, CommObjects.Instance.cl_reader);
        }

        [Fact]
        public void ClosingAReaderOfNoKnownKindFails()
        {
            RwdData closed = CommObjects.Instance.NoSam.CloseReader(Simulate.Args<RwdData>("SelectedReader", "Not Used"));

            Assert.Equal(-1, closed.Status);
            Assert.Equal("Invalid selected Reader..", closed.ErrorMessage);
        }

        [Fact]
        public void DaoCallMissingAnArgumentReturnsStatusMinusOneWithTheMessage()
        {
            IICodeDao service = new ActionService.ActionService();

            ICodeData result = service.ALGetConfig(new ICodeData());

            Assert.Equal(-1, result.Status);
            Assert.Contains("'ConfigId'", result.ErrorMessage);
        }
    }
}
