using System.Collections.Generic;
using ActionService;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The reader stack the profile manager opens for a contactless reader without SAM
    /// (CommObjects.NoSam), on the native stand-in's Simulate reader, and the DAO error path every
    /// card job rests on. The reader is one shared singleton, so these tests run in one collection.
    /// </summary>
    [Collection("Reader")]
    public class ReaderStackTests
    {
        private const string SimulateReader = "Simulate IP:localhost, Port:0, User:DESFire";

        private static RwdData SelectReader(string name)
        {
            RwdData data = new RwdData();
            data.ArgumentMap.Add("SelectedReader", new List<object> { name, typeof(string) });
            return data;
        }

        [Fact]
        public void ReaderListThenSimulateReaderOpensAndCloses()
        {
            RwdData list = CommObjects.Instance.NoSam.GetReaderList(new RwdData());

            Assert.Equal(0, list.Status);
            Assert.Equal("Not Used", list.ReaderList[0]);

            RwdData opened = CommObjects.Instance.NoSam.OpenReader(SelectReader(SimulateReader));

            Assert.Equal(0, opened.Status);
            Assert.Equal(CL_READER.Simulator, CommObjects.Instance.cl_reader);

            RwdData closed = CommObjects.Instance.NoSam.CloseReader(SelectReader(SimulateReader));

            Assert.Equal(0, closed.Status);
            Assert.Equal(CL_READER.No_reader, CommObjects.Instance.cl_reader);
        }

        [Fact]
        public void ClosingAReaderOfNoKnownKindFails()
        {
            RwdData closed = CommObjects.Instance.NoSam.CloseReader(SelectReader("Not Used"));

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
