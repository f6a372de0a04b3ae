using Privifen.CommLib;

namespace Privifen.Tests
{
    static class Mocks
    {
        /// <summary>
        /// An opened mock stream, for feeding a receiver bytes or catching what a sender wrote.
        /// </summary>
        public static MockCommStream Open()
        {
            var mock = new MockCommStream { SourceName = "mock" };
            mock.Open();
            return mock;
        }
    }
}
