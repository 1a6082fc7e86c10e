/*
 * Calls chart, pager and service jobs through the host and checks the commands they record and the
 * JSON or status they answer. The chart and query-page tests answer every command with one table.
 * The sign-in test uses a fresh client that never logs in, and the save test makes one procedure
 * throw so the transaction outcome can be seen.
 */
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using SqlServerStandIn;
using Xunit;

namespace CarpaServer.Tests
{
    /// <summary>The other kinds of jobs the host reaches: charts, query page services, sign-in rules and failures in a transaction</summary>
    [Collection("host")]
    public class HostRoutesTests
    {
        private readonly HostClient host;

        public HostRoutesTests(HostFixture fixture)
        {
            host = fixture.Host;
        }

        [Fact]
        public void ChartSplitsDebitAndCreditIntoTwoSeries()
        {
            // Every command gets this same table, so the assertion picks out the chart query as
            // the last one recorded.
            RecordingFactory.Reset(c => Tables.Of(new[] { "FullName", "QueryTime", "value" },
                new object[] { "借方金额", "2026-01", 10m }, new object[] { "贷方金额", "2026-01", 4m }, new object[] { "借方金额", "2026-02", 7.5m }));
            host.Login("00002");

            JToken items = host.Call("CarpaServer.AC.ViewChartDataSource/chart", new { period = "1" })["items"];

            // Series follow the first appearance of each FullName: the two debit rows give 10 and
            // 7.5, and the credit row forms its own series.
            Assert.Equal(new[] { "借方金额", "贷方金额" }, items.Select(i => (string)i["Name"]).ToArray());
            Assert.Equal(new[] { 10.0, 7.5 }, items[0]["Coordinates"].Select(p => (double)p["Value"]).ToArray());
            Assert.Equal("WEB_AcComparePeriodView", RecordingFactory.Recorded.Last().Text);
        }

        [Fact]
        public void QueryPageServiceRunsItsProcedureWithThePageParamsAndSumsItsFields()
        {
            RecordingFactory.Reset(c => Tables.Of(new[] { "vipcardid", "increase", "decrease" }, new object[] { "1", 5m, 1m }, new object[] { "2", 2m, 0m }));
            host.Login("00002");

            JToken page = host.Call("CarpaServer.Nvip.VipCzMoneyStatisticService/pager", new { pageParams = new { startdate = "2026-01-01", vipcardid = "9" } });

            RecordedCommand query = RecordingFactory.Recorded.Single();
            Assert.Equal("Web_QueryVipCzMoneyStatistic", query.Text);
            // @OperatorId comes from the signed-in session, and the other two parameters come from
            // pageParams by name.
            Assert.Equal(new object[] { "00002", "2026-01-01", "9" }, new[] { query["@OperatorId"], query["@startdate"], query["@vipcardid"] });
            // The summary sums each numeric column over all rows: increase 5 + 2 = 7, decrease 1 +
            // 0 = 1.
            Assert.Equal(new[] { 7m, 1m }, new[] { (decimal)page["summary"]["increase"], (decimal)page["summary"]["decrease"] });
        }

        [Fact]
        public void ServiceThatNeedsSignInRefusesASessionWithoutIt()
        {
            // A client that has not called Login carries no session, so each of these services
            // answers 401.
            using (HostClient stranger = new HostClient())
            {
                JToken answer;
                Assert.Equal(HttpStatusCode.Unauthorized, stranger.Post("CarpaServer.Common.POSMultiSelectorService/Initialize", new { pageParams = new { } }, out answer));
                Assert.Equal(HttpStatusCode.Unauthorized, stranger.Post("CarpaServer.WMS.WMSLoginService/LoginUrl", new { pageParams = new { } }, out answer));
                Assert.Equal(HttpStatusCode.Unauthorized, stranger.Post("CarpaServer.Expressage.ExpressCompanyEditService/GetInfoById", new { pageParams = new { }, args = new[] { "1" } }, out answer));
            }
        }

        [Fact]
        public void SaveRollsBackAndAnswersItsOwnMessageWhenTheProcedureFails()
        {
            RecordingFactory.Reset(c =>
            {
                // Throwing here stands for a database failure inside the save's transaction.
                if (c.Text == "GP_SavePayConfigInfo") throw new System.InvalidOperationException("deadlock");
                return c.Text.Contains("STUFF") ? Tables.Of(new[] { "v" }, new object[] { "" }, new object[] { "" }) : null;
            });
            host.Login("00001");

            JToken answer;
            HttpStatusCode status = host.Post("CarpaServer.Service.AllInPayService/Save", new { pageParams = new { operatetype = "1" }, args = new object[] { new { id = 7 } } }, out answer);

            Assert.Equal(HttpStatusCode.InternalServerError, status);
            // The client sees the service's own message, not the exception text, and the
            // transaction log holds one rollback and no commit.
            Assert.Equal("录入天通PAY支付信息失败，请重试！", (string)answer["error"]);
            Assert.Equal(new[] { "rollback" }, RecordingFactory.Transactions.ToArray());
        }
    }
}
