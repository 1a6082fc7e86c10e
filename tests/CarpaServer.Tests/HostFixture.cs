using System;
using Xunit;

namespace CarpaServer.Tests
{
    /// <summary>One host for the tests that use it; they run one after another, sharing the recording provider</summary>
    public class HostFixture : IDisposable
    {
        public HostClient Host { get; private set; }

        public HostFixture()
        {
            Host = new HostClient();
        }

        public void Dispose()
        {
            Host.Dispose();
        }
    }

    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<HostFixture>
    {
    }
}
