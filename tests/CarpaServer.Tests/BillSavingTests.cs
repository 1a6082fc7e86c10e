using System.Data;
using System.Linq;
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
            RecordingFactory.Reset(c => c.Text.Contains("FROM LoginUser") ? Tables.Of(new[] { "ok" }, new object[] { 1 })
                : c.Text == "Gp_InsertCouponBillIndex" ? Tables.Of(new[] { "RETURN_VALUE" }, new object[] { 1001 }) : null);
            host.Login("00002");

            JToken result = host.Call("CarpaServer.Coupon.CouponOutBillService/SaveBill", new { args = new[] { CouponOutBill() } });

            Assert.Equal(new object[] { "ok", 1001 }, new object[] { (string)result["type"], (int)result["billnumberid"] });
            RecordedCommand index = RecordingFactory.Recorded.Single(c => c.Text == "Gp_InsertCouponBillIndex");
            Assert.True(index.InTransaction);
            Assert.Equal(new object[] { "CQ-001", "424", "00001", 3m, 150m, "00002" },
                new[] { index["@BillCode"], index["@BillType"], index["@OutKTypeId"], index["@TotalQty"], index["@TotalMoney"], index["@Maker"] });
            DataTable details = (DataTable)RecordingFactory.Recorded.Single(c => c.Text == "Gp_InsertCouponOutBillDT")["@details"];
            Assert.Equal(new[] { "1001|Q001|1", "1001|Q002|2" }, details.Rows.Cast<DataRow>().Select(r => r["BillNumberID"] + "|" + r["Couponcode"] + "|" + r["Qty"]));
            Assert.Equal(1001, RecordingFactory.Recorded.Single(c => c.Text == "Gp_Auditing")["@nBillID"]);
            Assert.Equal(new[] { "commit" }, RecordingFactory.Transactions.ToArray());
        }

        [Fact]
        public void CouponOutBillWithACouponCodeAlreadyEnteredAnswersTheCheckAndRollsBack()
        {
            RecordingFactory.Reset(c => c.Text.Contains("FROM LoginUser") ? Tables.Of(new[] { "ok" }, new object[] { 1 })
                : c.Text == "Web_CheckMultiCouponCode" ? Tables.Of(new[] { "RETURN_VALUE" }, new object[] { -1 }) : null);
            host.Login("00002");

            JToken result = host.Call("CarpaServer.Coupon.CouponOutBillService/SaveBill", new { args = new[] { CouponOutBill() } });

            Assert.Equal(new[] { "error", "券编码已存在，不能重复录入！" }, new[] { (string)result["type"], (string)result["message"] });
            Assert.DoesNotContain(RecordingFactory.Recorded, c => c.Text == "Gp_InsertCouponBillIndex");
            Assert.Equal(new[] { "rollback" }, RecordingFactory.Transactions.ToArray());
        }
    }
}
