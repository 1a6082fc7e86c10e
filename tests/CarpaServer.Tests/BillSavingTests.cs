/*
 * Saves two kinds of bill, coupon out bills and delivery bills, through their page services and
 * reads back the recorded commands. These are each check query, the index procedure whose return
 * value becomes the bill id, and the detail procedure fed a DataTable. They also include the
 * posting call and the single commit or rollback. A good save answers type ok with that id; a
 * failed check answers type error with its message and sends no index insert. Two more tests watch
 * side effects: the posting error log after a refused save, and the birthday SMS task, which posts
 * to a local listener and marks the member as sent.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SqlServerStandIn;
using Xunit;

namespace CarpaServer.Tests
{
    /// <summary>Bills saved through their page services on the host: the checks, the procedures that save them, commit or rollback</summary>
    [Collection("host")]
    public class BillSavingTests
    {
        private readonly HostClient host;

        public BillSavingTests(HostFixture fixture)
        {
            host = fixture.Host;
        }

        /// <summary>
        /// A coupon out bill with two coupon rows of quantity 1 and 2 at a price of 50, so totalqty
        /// 3 and totalmoney 150 match the rows.
        /// </summary>
        private static object CouponOutBill()
        {
            return new
            {
                billnumberid = -1, billtype = 424, billcode = "CQ-001", billdate = "2026-12-10", flag = 1, ktypeid = "00001", kfullname = "总仓",
                cid = 1, rate = 1, totalmoney = 150, ntotalmoney = 150, totalqty = 3,
                details = new[]
                {
                    new { couponcode = "Q001", couponid = 5, qty = 1, price = 50, costtotal = 50 },
                    new { couponcode = "Q002", couponid = 6, qty = 2, price = 50, costtotal = 100 },
                },
            };
        }

        [Fact]
        public void CouponOutBillSavesItsIndexAndDetailsThroughTheProceduresAndCommits()
        {
            // The LoginUser query answers a row, and the index procedure returns 1001 as its
            // RETURN_VALUE, which becomes the new bill's id.
            RecordingFactory.Reset(c => c.Text.Contains("FROM LoginUser") ? Tables.Of(new[] { "ok" }, new object[] { 1 })
                : c.Text == "Gp_InsertCouponBillIndex" ? Tables.Of(new[] { "RETURN_VALUE" }, new object[] { 1001 }) : null);
            host.Login("00002");

            JToken result = host.Call("CarpaServer.Coupon.CouponOutBillService/SaveBill", new { args = new[] { CouponOutBill() } });

            Assert.Equal(new object[] { "ok", 1001 }, new object[] { (string)result["type"], (int)result["billnumberid"] });
            RecordedCommand index = RecordingFactory.Recorded.Single(c => c.Text == "Gp_InsertCouponBillIndex");
            Assert.True(index.InTransaction);
            // The values arrive with the types the save gives them: the bill type as the string
            // 424, the totals as decimals, and the maker as the signed-in operator.
            Assert.Equal(new object[] { "CQ-001", "424", "00001", 3m, 150m, "00002" },
                new[] { index["@BillCode"], index["@BillType"], index["@OutKTypeId"], index["@TotalQty"], index["@TotalMoney"], index["@Maker"] });
            DataTable details = (DataTable)RecordingFactory.Recorded.Single(c => c.Text == "Gp_InsertCouponOutBillDT")["@details"];
            // Every detail row carries the new id 1001, its coupon code and its quantity.
            Assert.Equal(new[] { "1001|Q001|1", "1001|Q002|2" }, details.Rows.Cast<DataRow>().Select(r => r["BillNumberID"] + "|" + r["Couponcode"] + "|" + r["Qty"]));
            // Posting runs on that same new id, inside the transaction that is then committed.
            Assert.Equal(1001, RecordingFactory.Recorded.Single(c => c.Text == "Gp_Auditing")["@nBillID"]);
            Assert.Equal(new[] { "commit" }, RecordingFactory.Transactions.ToArray());
        }

        [Fact]
        public void CouponOutBillWithACouponCodeAlreadyEnteredAnswersTheCheckAndRollsBack()
        {
            // The duplicate code check returns -1, which the save treats as a code already
            // entered.
            RecordingFactory.Reset(c => c.Text.Contains("FROM LoginUser") ? Tables.Of(new[] { "ok" }, new object[] { 1 })
                : c.Text == "Web_CheckMultiCouponCode" ? Tables.Of(new[] { "RETURN_VALUE" }, new object[] { -1 }) : null);
            host.Login("00002");

            JToken result = host.Call("CarpaServer.Coupon.CouponOutBillService/SaveBill", new { args = new[] { CouponOutBill() } });

            Assert.Equal(new[] { "error", "券编码已存在，不能重复录入！" }, new[] { (string)result["type"], (string)result["message"] });
            // The check runs before the index insert, so the index procedure is not reached.
            Assert.DoesNotContain(RecordingFactory.Recorded, c => c.Text == "Gp_InsertCouponBillIndex");
            Assert.Equal(new[] { "rollback" }, RecordingFactory.Transactions.ToArray());
        }

        [Fact]
        public void AfterARefusedSaveTheNextGoodSaveOfTheOperatorLogsNoPostingError()
        {
            // Console.Error is swapped for a synchronized writer so that lines written from any
            // thread land in one log. The original writer is kept so it can be restored.
            System.IO.TextWriter error = Console.Error;
            System.IO.StringWriter log = new System.IO.StringWriter();
            Console.SetError(System.IO.TextWriter.Synchronized(log));
            try
            {
                // With every command answered null, the save is refused, and posting logs its
                // error for operator 00002.
                RecordingFactory.Reset(c => null);
                host.Login("00002");
                Assert.Equal("error", (string)host.Call("CarpaServer.Coupon.CouponOutBillService/SaveBill", new { args = new[] { CouponOutBill() } })["type"]);
                // This snapshot of the log up to the refusal lets the check below look only at
                // what is written afterwards.
                string refused = log.ToString();
                RecordingFactory.Reset(c => c.Text.Contains("FROM LoginUser") ? Tables.Of(new[] { "ok" }, new object[] { 1 })
                    : c.Text == "Gp_InsertCouponBillIndex" ? Tables.Of(new[] { "RETURN_VALUE" }, new object[] { 1001 }) : null);

                Assert.Equal("ok", (string)host.Call("CarpaServer.Coupon.CouponOutBillService/SaveBill", new { args = new[] { CouponOutBill() } })["type"]);

                Assert.Contains("操作员 00002 过账出错：PassNormalBill()", refused);
                // Only the text written after the refusal is searched, so a posting error carried
                // over from the refused save would show up here.
                Assert.DoesNotContain("过账出错", log.ToString().Substring(refused.Length));
            }
            finally
            {
                // Restores the console and echoes the captured log so it still appears in the test
                // output.
                Console.SetError(error);
                error.Write(log.ToString());
            }
        }

        /// <summary>
        /// A delivery bill moving stock from K01 to K02, with rows of 2 × 5 = 10 and 6 × 10 = 60,
        /// for 70 in all. The second row's product id is the parameter, so a test can pass an empty
        /// one.
        /// </summary>
        private static object DeliveryBill(string secondProduct)
        {
            return new
            {
                billnumberid = -1, billtype = 327, billcode = "PS-001", billdate = "2026-12-10", flag = 1, ktypeidout = "K01", ktypeidin = "K02",
                cid = 1, rate = 1, totalmoney = 70, ntotalmoney = 70,
                details = new[]
                {
                    new { typeid = "P0001", fullname = "可乐", qty = 2, price = 5, total = 10, costprice = 5 },
                    new { typeid = secondProduct, fullname = "雪碧", qty = 6, price = 10, total = 60, costprice = 8 },
                },
            };
        }

        private static DataTable DeliveryAnswer(RecordedCommand c)
        {
            return c.Text.Contains("FROM LoginUser") ? Tables.Of(new[] { "ok" }, new object[] { 1 })
                : c.Text.Contains("SubName='costing'") ? Tables.Of(new[] { "SubValue" }, new object[] { "1" })
                : c.Text.Contains("FROM PType WHERE") && (string)c["@typeid"] != "" ? Tables.Of(new[] { "TypeID" }, new object[] { c["@typeid"] })
                : c.Text.Contains("FROM GOODSSTOCKS_QTY") ? Tables.Of(new[] { "qty" }, new object[] { 100m })
                : c.Text == "Web_CalculateCostPrice" ? Tables.Of(new[] { "costprice" }, new object[] { 5m })
                : c.Text == "Gp_InsertBillIndex" ? Tables.Of(new[] { "RETURN_VALUE" }, new object[] { 2001 }) : null;
        }

        [Fact]
        public void DeliveryBillChecksEachRowThenSavesItsIndexAndDetailsAndPostsInOneTransaction()
        {
            RecordingFactory.Reset(DeliveryAnswer);
            host.Login("00002");

            JToken result = host.Call("CarpaServer.Stock.DeliveryBillService/SaveBill", new { args = new[] { DeliveryBill("P0002") } })[0];

            Assert.Equal(new object[] { "ok", 2001 }, new object[] { (string)result["type"], (int)result["billnumberid"] });
            // The save checks each row's product in row order.
            Assert.Equal(new[] { "P0001", "P0002" }, RecordingFactory.Recorded.Where(c => c.Text.Contains("FROM PType WHERE")).Select(c => (string)c["@typeid"]));
            RecordedCommand index = RecordingFactory.Recorded.Single(c => c.Text == "Gp_InsertBillIndex");
            Assert.True(index.InTransaction);
            // The bill carries no total quantity, so the 8 is 2 + 6 summed by the save; the money
            // of 70 comes from the bill.
            Assert.Equal(new object[] { "PS-001", 327, "K01", "K02", 8m, 70m }, new[] { index["@BillCode"], index["@BillType"], index["@OutKTypeId"], index["@InKTypeId"], index["@TotalQty"], index["@TotalMoney"] });
            DataTable details = (DataTable)RecordingFactory.Recorded.Single(c => c.Text == "GP_InsertDeliVeryBillDT")["@details"];
            // Each detail row gets the new id, both stores from the bill, its quantity and a
            // ShowOrder numbered from 1.
            Assert.Equal(new[] { "2001|P0001|K01|K02|2|1", "2001|P0002|K01|K02|6|2" },
                details.Rows.Cast<DataRow>().Select(r => string.Join("|", r["BillNumberId"], r["PtypeId"], r["ktypeidout"], r["ktypeidin"], r["Qty"], r["ShowOrder"])));
            Assert.Equal(2001, RecordingFactory.Recorded.Single(c => c.Text == "Gp_Auditing")["@nBillID"]);
            Assert.Equal(new[] { "commit" }, RecordingFactory.Transactions.ToArray());
        }

        [Fact]
        public void DeliveryBillWithARowWithoutAProductAnswersTheCheckAndRollsBack()
        {
            RecordingFactory.Reset(DeliveryAnswer);
            host.Login("00002");

            JToken result = host.Call("CarpaServer.Stock.DeliveryBillService/SaveBill", new { args = new[] { DeliveryBill("") } })[0];

            // Row 2 has an empty product id, so the product query finds nothing, and the message
            // names row 2 and the product name after empty brackets.
            Assert.Equal(new[] { "error", "单据第 [2] 行，[]雪碧不是一个有效的库存商品，请确认后重试！" }, new[] { (string)result["type"], (string)result["message"] });
            Assert.DoesNotContain(RecordingFactory.Recorded, c => c.Text == "Gp_InsertBillIndex");
            Assert.Equal(new[] { "rollback" }, RecordingFactory.Transactions.ToArray());
        }

        [Fact]
        public void BirthdayTaskSendsTheSmsOfTheMemberWhoseBirthdayIsTodayAndMarksItSent()
        {
            // Answers the task's reads: one database, and the SMS app key then the app id as two
            // rows of one column. It also answers one member whose birthday message is due, a send
            // time of midnight with sendday 0, and the member id list 7,.
            RecordingFactory.Reset(c =>
                c.Text.Contains("master.sys.databases") ? Tables.Of(new[] { "name" }, new object[] { "CarpaERP" })
                : c.Text.Contains("hyyunsms_appkey") ? Tables.Of(new[] { "subvalue" }, new object[] { "KEY9" }, new object[] { "U100" })
                : c.Text.Contains("#VipGetDate") ? Tables.Of(new[] { "vipcardid", "btel", "smscontent", "senddate" }, new object[] { "7", "13800000007", "张三，生日快乐", "2026-12-10" })
                : c.Text.Contains("Birth_IsAutoSend = 1") ? Tables.Of(new[] { "sendtime", "sendday" }, new object[] { "00:00:00", 0 })
                : c.Text.Contains("AS vipcardids") ? Tables.Of(new[] { "vipcardids" }, new object[] { "7," })
                : null);
            using (HttpListener gateway = new HttpListener())
            {
                // The task posts its SMS to this listener, which answers with result 0.
                Task<string> received = HostClient.AnswerOnce(gateway, "http://127.0.0.1:18766/sms/", "{\"result\":\"0\"}");

                VIPBirthDayAutoSendInfoTask.Start();

                // The task runs on its own schedule, so the test waits up to 30 seconds for the
                // request.
                Assert.True(received.Wait(TimeSpan.FromSeconds(30)));
                JObject sms = JObject.Parse(received.Result);
                Assert.Equal(new[] { "U100", "KEY9", "13800000007", "张三，生日快乐" },
                    new[] { (string)sms["appId"], (string)sms["appKey"], (string)sms["tel"]["Mobile"], (string)sms["content"] });
                // the pass ends at the account's before-send settings; wait for it so that it sends nothing into the next test
                for (int i = 0; i < 300 && !RecordingFactory.Recorded.Any(c => c.Text.Contains("ConfigName ='smssendtime'")); i++) Thread.Sleep(100);
                // Exactly one mark command must be sent, carrying the member id and the send date
                // from the birthday row.
                RecordedCommand marked = RecordingFactory.Recorded.Single(c => c.Text.Contains("set sendsmsbirthday"));
                Assert.Equal(new object[] { "7", "2026-12-10" }, new[] { marked["@vipcardid"], marked["@senddate"] });
            }
        }
    }
}
