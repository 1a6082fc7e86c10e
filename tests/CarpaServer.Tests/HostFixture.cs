using System;
using SqlServerStandIn;
using Xunit;

namespace CarpaServer.Tests
{
    /// <summary>One host for the tests that use it; they run one after another, sharing the recording provider</summary>
    public class HostFixture : IDisposable
    {
        /// <summary>
        /// All test classes in the "host" collection share this one client, and with it one session
        /// and one host.
        /// </summary>
        public HostClient Host { get; private set; }

        public HostFixture()
        {
            Host = new HostClient();
            // 换一个新数据库时，产品对旧库设置的缓存也要忘掉
            RecordingFactory.Resetting += () => { SysData.InvalidateAllCache(); UserConfig.InvalidateCache(); };
        }

        public void Dispose()
        {
            Host.Dispose();
        }
    }

    /// <summary>
    /// The name must match [Collection("host")] on the test classes. That makes them share this
    /// fixture and run one after another rather than in parallel.
    /// </summary>
    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<HostFixture>
    {
    }
}
