using System.Threading;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using Xunit;

namespace GALRENIA.Tests
{
    /// <summary>
    /// The proxy that queues each call of an interface to a pool thread.
    /// </summary>
    public class ThreadProxyFactoryTests
    {
        public interface IReceiver
        {
            void Receive(string first, int second, int third, int fourth);
        }

        private class Receiver : IReceiver
        {
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public string Received;

            public void Receive(string first, int second, int third, int fourth)
            {
                Received = first + second + third + fourth;
                Done.Set();
            }
        }

        /// <summary>
        /// The proxy type loads, and a call with more than three arguments reaches the target
        /// with each argument in its place.
        /// </summary>
        [Fact]
        public void AProxiedCallReachesTheTargetWithItsArguments()
        {
            Receiver target = new Receiver();

            ThreadProxyFactory.createProxy<IReceiver>(target).Receive("a", 1, 2, 3);

            Assert.True(target.Done.Wait(5000));
            Assert.Equal("a123", target.Received);
        }
    }
}
