/*
 * Checks report data sources that reshape the rows their procedures return: rounding by the digit
 * settings, masking cost values, splitting base quantities into units, adding department
 * subtotals, choosing the partner filter, summing the top level of a balance sheet and escaping
 * LIKE patterns. The stubs answer by command text. Several tests reach into the recorded commands
 * to check the parameters the source built.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using SqlServerStandIn;
using Xunit;

namespace CarpaServer.Tests
{
    /// <summary>The rules that the report data sources rest on: rounding by the digit settings, cost limits, unit translation, LIKE params</summary>
    [Collection("host")]
    public class ReportRulesTests
    {
        private readonly HostClient host;

        public ReportRulesTests(HostFixture fixture)
        {
            host = fixture.Host;
        }

        [Fact]
        public void SaleAnalysisRoundsByTheDigitSettingsAndMasksCostRowsWithoutTheCostLimit()
        {
            string[] limits = new string[0];
            // The stub reads limits at each call, so reassigning it later changes the operator
            // rights it answers.
            RecordingFactory.Reset(c =>
                c.Text == "Web_PtypeSaleAnalysis" ? Tables.Of(new[] { "line_no", "item", "nyear", "nmonth" },
                    new object[] { "1", "数量", "10.456", "3.14159" }, new object[] { "3", "成本", "99.96", "1.005" })
                : c.Text.Contains("FROM SysData") ? Tables.Of(new[] { "SubName", "SubValue" }, new object[] { "QtyDigit", "2" }, new object[] { "TotalDigit", "1" })
                : c.Text == "Gp_GetOperatorLimit" ? Tables.Of(new[] { "limit" }, limits.Select(l => new object[] { l }).ToArray())
                : null);
            host.Login("00002");
            JToken rows = host.Call("CarpaServer.PtypeSaleAnalysis.PtypeSaleAnalysisDataSource/pager", new { ptypeid = "00001" })["rows"];
            // The quantity row rounds to the two QtyDigit places: 10.456 to 10.46 and 3.14159 to
            // 3.14.
            Assert.Equal(new[] { "10.46", "3.14" }, new[] { (string)rows[0]["nyeardata"], (string)rows[0]["nmontdata"] });
            // Without the cost limit, the cost row shows **** in both its value columns while its
            // item name stays.
            Assert.Equal(new[] { "****", "****", "成本" }, new[] { (string)rows[1]["nyeardata"], (string)rows[1]["nyear"], (string)rows[1]["item"] });

            limits = new[] { "LIMIT_CHECKCOSTPRICE" };
            // Signs in again with the stub now granting the cost limit.
            host.Login("00002");
            rows = host.Call("CarpaServer.PtypeSaleAnalysis.PtypeSaleAnalysisDataSource/pager", new { ptypeid = "00001" })["rows"];
            // With the limit, the cost row rounds to the one TotalDigit place: 99.96 to 100.0 and
            // 1.005 to 1.0.
            Assert.Equal(new[] { "100.0", "1.0" }, new[] { (string)rows[1]["nyeardata"], (string)rows[1]["nmontdata"] });
        }

        [Fact]
        public void CombinationStatTranslatesBaseQtyIntoUnitsAndSharesAndMarksStoppedTypes()
        {
            RecordingFactory.Reset(c => c.Text == "Web_CombinationStatTypeQuery" ? Tables.Of(
                new[] { "typeid_fullname", "deleted", "baseqty", "jlunit", "basefullname", "ufullname", "sum_qty", "sum_total", "sum_maoli" },
                new object[] { "套装A", "0", 25m, 12m, "个", "箱", 25m, 100m, 30m },
                new object[] { "套装B", "1", 5m, 12m, "个", "箱", 5m, 0m, 0m }) : null);
            host.Login("00002");

            JToken rows = host.Call("QueryPTypeCombinStatLinePagerSource/pager", new { })["rows"];

            // With 12 base units to the unit, 25 splits into 2 of the larger unit and 1 base unit,
            // while 5 stays in base units only.
            Assert.Equal(new[] { "2箱1个", "5个" }, new[] { (string)rows[0]["fuzhuqty"], (string)rows[1]["fuzhuqty"] });
            // Average profit is sum_maoli over sum_qty: 30 / 25 = 1.2, and 0 / 5 = 0.
            Assert.Equal(new[] { 1.2m, 0m }, new[] { (decimal)rows[0]["pjlirun"], (decimal)rows[1]["pjlirun"] });
            Assert.Equal(100m, (decimal)rows[0]["total_qz"]);
            // A deleted value of "1" marks the name as stopped.
            Assert.Equal(new[] { "套装A", "套装B(已停用)" }, new[] { (string)rows[0]["typeid_fullname"], (string)rows[1]["typeid_fullname"] });
        }

        [Fact]
        public void CommissionReportAddsADepartmentSubtotalRowAndTotalsOnlyTheDetailRows()
        {
            RecordingFactory.Reset(c => c.Text == "Web_QueryCommissionReport" ? Tables.Of(new[] { "dtypeid", "department", "etypeid", "etypefullname", "resultstotal", "commissiontotal", "stypeid" },
                new object[] { "1", "销售部", "01", "张三", 100m, 10m, "" }, new object[] { "1", "销售部", "02", "李四", 50m, 5m, "" },
                new object[] { "2", "采购部", "03", "王五", 20m, 2m, "" }) : null);
            host.Login("00002");

            JToken page = host.Call("CarpaServer.AdvancedCommission.CommissionReportDataSource/pager", new { startdate = "2026-12-01", enddate = "2026-12-31" });

            // A subtotal row follows each department's last detail row, including the last
            // department's.
            Assert.Equal(new[] { "张三", "李四", "小计：", "王五", "小计：" }, page["rows"].Select(r => (string)r["etypefullname"]).ToArray());
            // The first subtotal adds up the sales department: 100 + 50 = 150.
            Assert.Equal(150m, (decimal)page["rows"][2]["resultstotal"]);
            // The summary counts detail rows only, 100 + 50 + 20 = 170 and 10 + 5 + 2 = 17, so
            // subtotals are not counted twice.
            Assert.Equal(new[] { 170m, 17m }, new[] { (decimal)page["summary"]["resultstotal"], (decimal)page["summary"]["commissiontotal"] });
        }

        [Fact]
        public void CommissionListTakesCustomersOrSuppliersUnlessTheyAreKeptTogether()
        {
            host.Login("00002");
            // Sets the btypeall user setting, runs the list with a type and a given partner id,
            // and returns the @dealbtypeid the query got.
            System.Func<string, string, string, object> dealBtype = (btypeAll, type, given) =>
            {
                RecordingFactory.Reset(c => c.Text.Contains("FROM Userconfig") ? Tables.Of(new[] { "ConfigName", "Value" }, new object[] { "btypeall", btypeAll }) : null);
                host.Call("CarpaServer.Commission.BCommissionListDataSource/pager", new { dealbtypeid = given, type });
                return RecordingFactory.Recorded.Single(c => c.Text == "Web_BCommissionListQuery")["@dealbtypeid"];
            };
            // With btypeall 0, WB gives 00001 and CG gives 00002; with 1, an empty id gives 00000
            // and a given id passes through.
            Assert.Equal(new object[] { "00001", "00002", "00000", "00012" },
                new[] { dealBtype("0", "WB", ""), dealBtype("0", "CG", ""), dealBtype("1", "CG", ""), dealBtype("1", "CG", "00012") });
        }

        [Fact]
        public void BalanceSheetRunsItsQueryAndSumsTheTopLevelOfBothSides()
        {
            RecordingFactory.Reset(c => c.Text == "Web_BalanceSheetQuery" ? Tables.Of(new[] { "typeid", "total", "typeid1", "total1" },
                new object[] { "00001", 100m, "00002", 70m }, new object[] { "000010000100001", 40m, "00003", 30m },
                new object[] { "00004", 5m, "000020000100001", 9m }) : null);
            host.Login("00002");

            JToken summary = host.Call("CarpaServer.Account.BassertPagerSource/pager", new { startdate = "2026-01-01" })["summary"];

            RecordedCommand query = RecordingFactory.Recorded.Single();
            Assert.Equal("Web_BalanceSheetQuery", query.Text);
            Assert.Equal(new object[] { "bassert", "2026-01-01", "00002" }, new[] { query["@szFlag"], query["@startdate"], query["@OperatorID"] });
            // Only the five-character type ids count: 100 + 5 = 105 on the left and 70 + 30 = 100
            // on the right, leaving out the 40 and 9 of the longer ids.
            Assert.Equal(new[] { 105m, 100m }, new[] { (decimal)summary["total"], (decimal)summary["total1"] });

            // the account list beside it keeps its base-info list
            RecordingFactory.Reset();
            host.Call("CarpaServer.Base.AtypeListPagerSource/pager", new { });
            RecordedCommand list = RecordingFactory.Recorded.Single();
            Assert.Equal(new object[] { "QP_SelE", "Atype" }, new[] { list.Text, list["@DbName"] });
        }

        [Fact]
        public void StockAlarmEscapesLikePatternsAndLimitsToTheOperatorsProducts()
        {
            RecordingFactory.Reset();
            host.Login("00002&PublicManPty=00012");
            host.Call("CarpaServer.Stock.StockAlermSetDataSource/pager", new { usercode = "A_1%", fullname = "[x]" });
            RecordedCommand query = RecordingFactory.Recorded.Single();
            // The characters _ and % become [_] and [%], [ becomes [[], and each pattern is
            // wrapped in %; the product filter starts with the PublicManPty id.
            Assert.Equal(new object[] { "%A[_]1[%]%", "%[[]x]%", "00012%", "00002" },
                new[] { query["@usercode"], query["@fullname"], query["@ptypeid"], query["@operatorid"] });

            RecordingFactory.Reset();
            host.Login("00002&PublicManPty=00000");
            host.Call("CarpaServer.Stock.StockAlermSetDataSource/pager", new { usercode = "", fullname = "" });
            // PublicManPty 00000 gives a product filter of % alone, which matches every product
            // id.
            Assert.Equal("%", RecordingFactory.Recorded.Single()["@ptypeid"]);
        }
    }
}
