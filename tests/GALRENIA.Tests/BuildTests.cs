using Xunit;

namespace GALRENIA.Tests
{
    public class BuildTests
    {
        [Fact]
        public void TestProjectRuns()
        {
            Assert.True(true);
        }
    }
}
