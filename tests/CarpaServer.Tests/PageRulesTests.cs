/*
 * Checks page jobs whose rules go past plain querying: grouping sale order rows, bill column
 * rights, the screen lock password check, the signed sign-in route, bill import validation and the
 * number-format store. Each test stubs the command texts it needs through the recording factory,
 * signs in and calls the job. It then reads the recorded commands to see what ran and with which
 * parameters.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using SqlServerStandIn;
using Xunit;

namespace CarpaServer.Tests
{
    /// <summary>The rules that the remaining pages rest on: grouping, bill column rights, the screen lock, the signed sign-in, imports</summary>
    [Collection("host")]
    public class PageRulesTests
    {
        private readonly HostClient host;

        public PageRulesTests(HostFixture fixture)
        {
            host = fixture.Host;
        }

        [Fact]
        public void SaleOrderProcessGroupsRowsByProductAddingUpTheSumsAndListingTheBills()
        {
            // Three of the four rows share product P1 across bills XS-1 and XS-2, so grouping must
            // both add the sums and merge the bill codes.
            RecordingFactory.Reset(c => c.Text == "Web_SaleOrderProcess" ? Tables.Of(new[] { "ptypeid", "ptypeid_fullname", "qty", "total", "taxtotal", "billcode" },
                new object[] { "P1", "可乐", 2m, 10m, 11m, "XS-1" }, new object[] { "P2", "雪碧", 1m, 4m, 4m, "XS-1" },
                new object[] { "P1", "可乐", 3m, 15m, 16m, "XS-2" }, new object[] { "P1", "可乐", 1m, 5m, 5m, "XS-2" }) : null);
            host.Login("00002");

            JToken page = host.Call("CarpaServer.Sale.SaleOrderProcessDataSource/pager", new { });

            Assert.Equal(2, (int)page["rowCount"]);
            JToken first = page["rows"][0];
            // P1 adds up to qty 2 + 3 + 1 = 6, total 10 + 15 + 5 = 30 and taxtotal 11 + 16 + 5 =
            // 32, and XS-2 is listed once although it appears twice.
            Assert.Equal(new object[] { "P1", 6m, 30m, 32m, "XS-1,XS-2" },
                new object[] { (string)first["ptypeid"], (decimal)first["qty"], (decimal)first["total"], (decimal)first["taxtotal"], (string)first["billcode"] });
            // The page total covers both groups: 30 + 4 = 34.
            Assert.Equal(34m, (decimal)page["summary"]["total"]);
        }

        [Fact]
        public void VipSmsTemplateListRunsItsProcedureForTheSignedInOperator()
        {
            RecordingFactory.Reset(c => c.Text == "Web_QueryVipSMSTemplateList" ? Tables.Of(new[] { "smsid", "content" }, new object[] { 1, "生日快乐" }) : null);
            host.Login("00002");

            JToken rows = host.Call("CarpaServer.Service.VIPSMSTemplateData/pager", new { })["rows"];

            Assert.Equal("生日快乐", (string)rows[0]["content"]);
            RecordedCommand query = RecordingFactory.Recorded.Single();
            // The operator id goes in under the parameter name @opertiorid as written.
            Assert.Equal(new object[] { System.Data.CommandType.StoredProcedure, "00002" }, new object[] { query.Type, query["@opertiorid"] });
        }

        [Fact]
        public void BillColumnRightsMarkTheColumnsThatTheOperatorMayNotSeeOrChange()
        {
            // The field list for bill type 11 comes from one query and the operator's column
            // settings from another; qty has no setting row.
            RecordingFactory.Reset(c => c.Text == "Web_GetBillFieldInfo" ? Tables.Of(new[] { "billtype", "field", "name" },
                    new object[] { "11", "qty", "数量" }, new object[] { "11", "price", "单价" }, new object[] { "11", "total", "金额" })
                : c.Text.Contains("from LoginUserCol") ? Tables.Of(new[] { "billtype", "coldatafield", "display" },
                    new object[] { "11", "price", 0 }, new object[] { "11", "total", 2 })
                : null);
            host.Login("00001");

            JToken fields = host.Call("CarpaServer.Service.OperatorBillControlRightNewService/Initialize", new { pageParams = new { etypeID = "00005" } })["billInfo"]["11"];

            // No setting row gives checked and read-only, display 0 gives unchecked and read-only,
            // and display 2 gives unchecked and editable.
            Assert.Equal(new[] { "qty:True:True", "price:False:True", "total:False:False" },
                fields.Select(f => (string)f["field"] + ":" + (bool)f["checked"] + ":" + (bool)f["readonly"]));
        }

        [Fact]
        public void ScreenLockTakesTheRightPasswordAndStopsWhereTheAccountSignedInElsewhere()
        {
            DateTime? elsewhere = null;
            // The operator row holds the MD5 of the right password, and the LoginTime query
            // answers only while elsewhere is set.
            RecordingFactory.Reset(c => c.Text.Contains("INNER JOIN loginuser l ON l.etypeid=e.typeid") ? Tables.Of(new[] { "typeid", "password" }, new object[] { "00005", AppUtils.Md5Encrypt("secret") })
                : c.Text.Contains("SELECT LoginTime FROM LoginUser") && elsewhere != null ? Tables.Of(new[] { "LoginTime" }, new object[] { elsewhere.Value }) : null);
            host.Login("00005&UserName=张三");
            const string service = "CarpaServer.V3SystemLockPageService/UserLogin";

            JToken wrong = host.Call(service, new { args = new[] { "guess" } });
            Assert.Equal(-10, (int)wrong["code"]);
            Assert.StartsWith("对不起，密码错误", (string)wrong["message"]);
            // A wrong password answers -10 and leaves the lock in place.
            Assert.DoesNotContain(RecordingFactory.Recorded, c => c.Text.Contains("DELETE FROM UserLock"));

            Assert.Equal(JTokenType.Null, host.Call(service, new { args = new[] { "secret" } }).Type);
            // Recorded still holds the wrong attempt's commands, so Single also shows that only
            // the right password removed the lock, keyed by the signed-in operator.
            Assert.Equal("00005", RecordingFactory.Recorded.Single(c => c.Text.Contains("DELETE FROM UserLock"))["@etypeid"]);

            elsewhere = DateTime.Now.AddMinutes(1);
            // Once a LoginTime row comes back, the right password is answered with -11 instead of
            // null.
            Assert.Equal(-11, (int)host.Call(service, new { args = new[] { "secret" } })["code"]);
        }

        [Fact]
        public void SignedSignInRefusesATokenThatTheProductsKeysCannotOpen()
        {
            RecordingFactory.Reset();
            host.Login("00001");
            string timestamp = WebUtility.UrlEncode(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

            HttpResponseMessage response = host.Get("CarpaServer.AuthorLogin/content?ver=2.0&timestamp=" + timestamp + "&aeskey=QUJD&sign=00&user=eHl6");

            Assert.NotEqual(HttpStatusCode.Redirect, response.StatusCode);
            Assert.StartsWith("请求出错", response.Content.ReadAsStringAsync().Result);
            // The refusal comes before any database command, and the answer is not a redirect.
            Assert.Empty(RecordingFactory.Recorded);
        }

        [Fact]
        public void ExpenseImportAnswersEachRowAndSavesNothingForABillWithoutACode()
        {
            RecordingFactory.Reset();
            host.Login("00002");

            JToken results = host.Call("CarpaServer.ImportService.Bill.ImportExpense/import", new
            {
                billtype = 158,
                rows = new[] { new { BillCode = "", BillDate = "2026-12-10", AtypeUserCode = "5501", NTotal = "20" } },
            });

            // The single row is numbered 0 and refused with -2 and the empty-code message.
            Assert.Equal(new object[] { 0, -2, "单据编号不能为空！" }, new object[] { (int)results[0]["rowid"], (int)results[0]["returnid"], (string)results[0]["errmsg"] });
            // Nothing is inserted for the refused bill.
            Assert.DoesNotContain(RecordingFactory.Recorded, c => c.Text == "Gp_InsertBillIndex");
        }

        [Fact]
        public void NumberFormatsAreSavedAndReadThroughTheRegisteredStore()
        {
            RecordingFactory.Reset(c => c.Text.Contains("from numberconfig") ? Tables.Of(new[] { "digits", "numberformat" }, new object[] { 3, 0 }) : null);
            host.Login("00001");

            host.Call("numbertype?name=qty", new { Digits = 4, NumberFormat = 0 });
            // Saving sends the delete and the insert with the new digits in one command text.
            Assert.Contains("insert into numberconfig values(@typename,4,0)", RecordingFactory.Recorded.Single(c => c.Text.Contains("delete from numberconfig")).Text);
            // Reading returns the stubbed 3, not the 4 just sent, so the value comes from the
            // store's query.
            Assert.Equal(3, (int)JToken.Parse(host.Get("numbertype?name=qty").Content.ReadAsStringAsync().Result)["Digits"]);
        }
    }
}
