/*
 * Drives the base-info config jobs through the shared test host and checks both the JSON they
 * answer and the commands they send. Each test first sets the recording factory to answer chosen
 * command texts with fixed tables, then signs in an operator, then calls the job by its
 * type-qualified route. The stubbed answers must be in place before the call.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using SqlServerStandIn;
using Xunit;

namespace CarpaServer.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection share the host fixture and do not run in parallel, which
    /// the static recorded-command state relies on.
    /// </summary>
    [Collection("host")]
    public class BaseInfoConfigTests
    {
        private readonly HostClient host;

        public BaseInfoConfigTests(HostFixture fixture)
        {
            host = fixture.Host;
        }

        [Fact]
        public void ProductConfigListsPriceColumnsLoadsChangedRowsAndHidesColumnsTheOperatorMayNotSee()
        {
            // Only the first sale price and its query right are granted, so the second price
            // column must be dropped from the fields.
            string[] limits = { "LIMIT_DEFAULT_SALEPRICE1", "LIMIT_PTYPE_PRESALEPRICE1_QUERY" };
            // Each command is answered by its text, and any other command gets null.
            RecordingFactory.Reset(c =>
                c.Text == "Gp_GetOperatorLimit" ? Tables.Of(new[] { "limit" }, limits.Select(l => new object[] { l }).ToArray())
                : c.Text.Contains("PriceNameSet") ? Tables.Of(new[] { "filedname", "setname" }, new object[] { "PreSalePrice1", "批发价" }, new object[] { "PreSalePrice2", "零售价" })
                : c.Text == "Web_CacheBaseInfo" ? Tables.Of(new[] { "typeid", "fullname" }, new object[] { "00001", "可乐" })
                : null);
            host.Login("00002");

            JToken info = host.Call("CarpaServer.XwBaseInfoConfigHelper+PtypeBaseInfoConfig/baseinfo", new { version = 7 });

            string[] fields = info["fields"].Select(f => (string)f["Name"]).ToArray();
            Assert.Contains("presaleprice1", fields);
            Assert.DoesNotContain("presaleprice2", fields);
            Assert.DoesNotContain("name", fields);
            Assert.Contains("fullname", fields);
            Assert.Equal("可乐", (string)info["rows"][0]["fullname"]);
            RecordedCommand load = RecordingFactory.Recorded.Single(c => c.Text == "Web_CacheBaseInfo");
            // The version sent in the call reaches the load procedure as @XiWaMaxNumber, next to
            // the product table name.
            Assert.Equal(new object[] { "ptype_qp", 7 }, new[] { load["@DbName"], load["@XiWaMaxNumber"] });
        }

        [Fact]
        public void InventoryTypeConfigLoadsTheInventoryTypesByTheirKey()
        {
            RecordingFactory.Reset(c => c.Text == "Web_CacheBaseInfo" ? Tables.Of(new[] { "nid", "usercode", "fullname" }, new object[] { 1, "01", "库存商品" }) : null);
            host.Login("00002");

            JToken info = host.Call("CarpaServer.XwBaseInfoConfigHelper+InventoryTypeCacheData/baseinfo", new { version = 0 });

            Assert.Equal("库存商品", (string)info["rows"][0]["fullname"]);
            Assert.Equal("Base_InventoryType", RecordingFactory.Recorded.Single(c => c.Text == "Web_CacheBaseInfo")["@DbName"]);
        }
    }
}
