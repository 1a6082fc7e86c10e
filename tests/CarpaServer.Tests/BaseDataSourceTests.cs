/*
 * Runs two pager data sources through the host and checks the procedure each calls, the parameters
 * it builds and how it shapes the rows. The employee list pages the 25 rows it is answered. The
 * stock opening list sums its qty column. When that query throws, the stock opening list answers a
 * 500 with its own message rather than the exception's.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using SqlServerStandIn;
using Xunit;

namespace CarpaServer.Tests
{
    [Collection("host")]
    public class BaseDataSourceTests
    {
        private readonly HostClient host;

        public BaseDataSourceTests(HostFixture fixture)
        {
            host = fixture.Host;
        }

        [Fact]
        public void EmployeeListRunsTheListProcedureForTheSignedInOperatorAndPagesItsRows()
        {
            // Every command gets the same 25 rows, e0 to e24, so the paging seen below is done by
            // the source itself.
            RecordingFactory.Reset(c => Tables.Of(new[] { "fullname" }, Enumerable.Range(0, 25).Select(i => new object[] { "e" + i }).ToArray()));
            host.Login("00002");

            JToken page = host.Call("CarpaServer.Base.EmployeeListPagerSource/pager?pageIndex=1&pageSize=10", new { filter = "张" });

            RecordedCommand command = Assert.Single(RecordingFactory.Recorded);
            Assert.Equal("QP_SelE", command.Text);
            Assert.Equal(CommandType.StoredProcedure, command.Type);
            Assert.Equal("00002", command["@chvOperatorID"]);
            Assert.Equal("Employee", command["@DbName"]);
            // Convert.ToInt64 lets the check pass whatever integer type the parameter holds.
            Assert.Equal(0L, Convert.ToInt64(command["@ifDeleted"]));
            Assert.Equal("张", command["@filter"]);
            Assert.Equal(25, (int)page["rowCount"]);
            // pageIndex is zero-based: page 1 of size 10 skips e0 to e9 and holds e10 to e19,
            // while rowCount still counts all 25.
            Assert.Equal(new[] { "e10", "e19" }, new[] { (string)page["rows"].First["fullname"], (string)page["rows"].Last["fullname"] });
        }

        [Fact]
        public void StockStartSumsQtyAndAnswersItsOwnMessageWhenTheQueryFails()
        {
            host.Login("00002");
            RecordingFactory.Reset(c => Tables.Of(new[] { "qty" }, new object[] { 2.5m }, new object[] { 4m }));
            JToken page = host.Call("CarpaServer.Repair.WxStockStartListPagerSource/pager", new { ktypeid = "00003" });
            // The summary is the decimal sum 2.5 + 4 = 6.5.
            Assert.Equal(6.5m, (decimal)page["summary"]["qty"]);
            Assert.Equal("GP_WxStockInitBaseQuery", RecordingFactory.Recorded.Single().Text);
            Assert.Equal("0", RecordingFactory.Recorded.Single()["@ifLine"]);

            // The answer function now throws for every command, so the same pager takes its
            // failure path.
            RecordingFactory.Reset(c => { throw new InvalidOperationException("lost"); });
            JToken answer;
            Assert.Equal(HttpStatusCode.InternalServerError, host.Post("CarpaServer.Repair.WxStockStartListPagerSource/pager", new { }, out answer));
            Assert.Equal("维修期初读取失败", (string)answer["error"]);
        }
    }
}
