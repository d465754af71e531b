using System.Collections.Generic;
using ActionService;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The Simulate reader opened through the reader stack the profile manager uses for a
    /// contactless reader without SAM (CommObjects.NoSam), with a simulated card in its field,
    /// and the card activated through ActionService as the protocol-layer models do. The reader is
    /// one shared singleton, so these tests run in the reader collection.
    /// </summary>
    [Collection("Reader")]
    public class SimulateReaderTests
    {
        #region Helpers

        private static RwdData OpenSimulateReader(string card)
        {
            // The profile manager lists the readers before it opens one; the list also starts the
            // library log that the open registers every layer with.
            CommObjects.Instance.NoSam.GetReaderList(new RwdData());
            RwdData open = new RwdData();
            open.ArgumentMap.Add("SelectedReader", new List<object> { "Simulate IP:127.0.0.1, Port:0, User:" + card, typeof(string) });
            return CommObjects.Instance.NoSam.OpenReader(open);
        }

        #endregion

        [Fact]
        public void ActivateIdleGivesTheUidAndSakOfTheCardInTheFieldAndNoCardWithTheFieldOff()
        {
            Assert.Equal(0, OpenSimulateReader("Classic1K").Status);
            ActionService.ActionService service = new ActionService.ActionService();

            IsoLayersData active = ((IIsoLayersDao)service).ActivateIdle(new IsoLayersData());

            Assert.Equal(0, active.Status);
            Assert.Equal(new byte[] { 0x3A, 0x5C, 0x7E, 0x91 }, (byte[])active.ArgumentMap["UID"][0]);
            Assert.Equal((byte)0x08, (byte)active.ArgumentMap["SAK"][0]);

            Assert.Equal(0, ((IRwdDao)service).RFFieldOff(new RwdData()).Status);
            IsoLayersData none = ((IIsoLayersDao)service).ActivateIdle(new IsoLayersData());

            Assert.Equal(-1, none.Status);
            Assert.False(none.ArgumentMap.ContainsKey("UID"));
        }
    }
}
