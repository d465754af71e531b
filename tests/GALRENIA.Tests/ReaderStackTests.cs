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
