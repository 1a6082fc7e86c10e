/*
 * Checks the shared helpers that several pages rest on: catalog trees, audited bill types, month
 * counts, data-moving captions and rollbacks, the shop client, report servers, coupon dates and
 * codes, delete-log filters, auditing schemes, payable unit choice and procedure sorting. Each
 * test resets the recording provider with a responder keyed on command text, signs in and calls a
 * page or service route. Several tests wrap the call in a local function that resets, calls and
 * then reads back one answered value or one recorded parameter, so that each variant starts from
 * an empty recording.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using SqlServerStandIn;
using Xunit;

namespace CarpaServer.Tests
{
    /// <summary>The rules of the shared helpers that pages rest on: OA catalog trees, audited bill types, month pages, data-moving captions and failures, the shop client</summary>
    [Collection("host")]
    public class SharedHelperRulesTests
    {
        private readonly HostClient host;

        public SharedHelperRulesTests(HostFixture fixture)
        {
            host = fixture.Host;
        }

        [Fact]
        public void TemplateViewOrdersCatalogsAsATreeIndentedByLevelWithTheirRights()
        {
            // The rows arrive out of tree order, and one row sits under parent 009 rather than
            // 001.
            RecordingFactory.Reset(c => c.Text == "Web_TemplateView" ? Tables.Of(new[] { "typeid", "parentid", "Name", "RightString" },
                new object[] { "001002001", "001002", "子版", "11" }, new object[] { "001001", "001", "公告", "10" },
                new object[] { "001002", "001", "讨论", "01" }, new object[] { "009001", "009", "别处", "11" }) : null);
            host.Login("00002");
            JToken rows = host.Call("CarpaServer.NewOA.TemplateViewPagerSource/pager", new { })["rows"];
            // The order is parent before child, the third-level row is indented by five spaces,
            // and the row under 009 does not appear.
            Assert.Equal(new[] { "公告", "讨论", "     子版" }, rows.Select(r => (string)r["Name"]).ToArray());
            // bread follows the first character of RightString: "10" and "11" read true, "01"
            // reads false.
            Assert.Equal(new[] { true, false, true }, rows.Select(r => (bool)r["bread"]).ToArray());
        }

        [Fact]
        public void AuditingInputKeepsTheBillTypesThatTheAccountUses()
        {
            RecordingFactory.Reset(c => c.Text == "Web_GetAuditBillTypeNames" ? Tables.Of(new[] { "billtype", "billname" },
                    new object[] { "11", "销售单" }, new object[] { "22", "收款单" }, new object[] { "313", "组合开单" })
                : c.Text.Contains("FROM SysData") ? Tables.Of(new[] { "SubName", "SubValue" }, new object[] { "ifstype", "1" }, new object[] { "isuseacsystem", "0" })
                : null);
            host.Login("00002");
            JToken context = host.Call("CarpaServer.Auditing.BillAuditingInputService/Initialize", new { pageParams = new { } });
            // Of the three answered bill types, only 11 is kept under these ifstype and
            // isuseacsystem settings.
            Assert.Equal(new[] { "11" }, context["billTypes"].Select(r => (string)r["billtype"]).ToArray());
        }

        [Fact]
        public void MonthlyReportCountsTheMonthsOfItsFirstPage()
        {
            // Each call resets the provider, runs the monthly report for the given span and
            // returns its _customercount summary.
            System.Func<string, string, decimal> months = (start, end) =>
            {
                RecordingFactory.Reset(c => c.Text == "Web_BuyBTypeMonthReport" ? Tables.Of(new[] { "typeid", "fullname", "usercode", "total" }, new object[] { "1", "甲", "01", 5m }) : null);
                JToken summary = host.Call("CarpaServer.Stat.FillCgMonthFxDataSource/pager", new { flag = "buy", queryType = "b", startDate = start, endDate = end })["summary"];
                return (decimal)summary["_customercount"];
            };
            host.Login("00002");
            // March through July counts 5 months; a fifteen-month span is expected to count 12.
            Assert.Equal(new[] { 5m, 12m }, new[] { months("2026-03-01", "2026-07-31"), months("2025-12-01", "2027-02-01") });
        }

        [Fact]
        public void DataMovingCaptionsAccountsByTheirTopClassAndOtherTablesByName()
        {
            RecordingFactory.Reset(c => c.Text.Contains("FROM ac_items") ? Tables.Of(new[] { "FullName" }, new object[] { "费用" }) : null);
            host.Login("00002");
            // parid 0000300001 is cut to its first five characters, 00003, for the class lookup,
            // and the class name answered from ac_items heads both captions.
            JToken context = host.Call("CarpaServer.Service.DataTransfer_PtypeService/Initialize", new { pageParams = new { dbname = "ac_items", parid = "0000300001", t = "12" } });
            Assert.Equal(new[] { "费用编号", "费用名称" }, new[] { (string)context["numCaption"], (string)context["nameCaption"] });
            Assert.Equal("00003", RecordingFactory.Recorded.Single()["@ParID"]);

            context = host.Call("CarpaServer.Service.DataTransfer_PtypeService/Initialize", new { pageParams = new { dbname = "btype", parid = "00001", t = "1" } });
            // For btype the caption comes from the table name alone, whatever the parid.
            Assert.Equal("往来单位编号", (string)context["numCaption"]);
        }

        [Fact]
        public void DataMovingFailsAndRollsBackWhenALaterItemCannotMoveAfterAnEarlierOneMoved()
        {
            // Counts the move calls, so that only the second one throws.
            int moves = 0;
            RecordingFactory.Reset(c =>
            {
                if (c.Text != "GP_MoveDataSave") return null;
                if (++moves == 2) throw new System.InvalidOperationException("deadlock");
                return Tables.Of(new[] { "RETURN_VALUE" }, new object[] { 1 });
            });
            host.Login("00002");
            JToken answer;
            // Two type ids are sent, so the first one moves and the second one fails.
            Assert.Equal(System.Net.HttpStatusCode.InternalServerError, host.Post("CarpaServer.Service.DataTransfer_PtypeService/Save",
                new { pageParams = new { dbname = "ptype", parid = "00001", t = "1" }, args = new[] { new { dbname = "ptype", parid = "00001", typeIDs = "00002,00003" } } }, out answer));
            // Only a rollback is logged, so the first move is undone along with the failed one.
            Assert.Equal(new[] { "rollback" }, RecordingFactory.Transactions.ToArray());
        }

        [Fact]
        public void ShopSyncReadsTheCustomersAndFailsWithoutAShopAddress()
        {
            RecordingFactory.Reset();
            host.Login("00002");
            // With no shop address set, the sync answers false, but it still reads the customers
            // with the full id list.
            Assert.False((bool)host.Call("CarpaServer.WdShop.BtypeInfoSyncService/DoSyncService", new { args = new[] { "00001,00002" } }));
            Assert.Equal("00001,00002", RecordingFactory.Recorded.Single(c => c.Text.Contains("FROM btype"))["@TypeIDs"]);
        }
        [Fact]
        public void ShopStockComparisonStopsWithoutTheShopsStock()
        {
            RecordingFactory.Reset();
            host.Login("00002");
            JToken answer;
            Assert.Equal(System.Net.HttpStatusCode.InternalServerError, host.Post("CarpaServer.WdShop.StockNumPagerSource/pager", new { }, out answer));
            Assert.Equal("未配置网店接口地址！", (string)answer["error"]);
            // The stock table is truncated first, and nothing else runs before the missing address
            // stops the comparison.
            Assert.Equal(new[] { "TRUNCATE TABLE WDGOODSSTOCKS_QTY" }, RecordingFactory.Recorded.Select(c => c.Text).ToArray());
        }

        [Fact]
        public void TrayListsTheReportServersOfTheChosenAccountOnTheConfiguredServer()
        {
            RecordingFactory.Reset();
            host.Login("00002");
            host.Call("CarpaServer.Tray.ReportServerPagerSource/pager", new { curdb = "账套]1" });
            // The closing bracket in the account name is doubled inside the USE brackets.
            Assert.StartsWith("USE [账套]]1]; SELECT reportId", RecordingFactory.Recorded.Single().Text);
        }

        [Fact]
        public void OpeningCouponsAreDatedAtTheAccountsStartOrElseToday()
        {
            System.Func<object, string> iniDate = start =>
            {
                // A null start makes SysData answer no row, so the coupon date falls back to
                // today.
                RecordingFactory.Reset(c => c.Text.Contains("FROM SysData") && start != null ? Tables.Of(new[] { "SubName", "SubValue" }, new object[] { "sysstartdate", start })
                    : c.Text.Contains("Coupon_TypeInfo") ? Tables.Of(new[] { "CouponType" }, new object[] { 1 }) : null);
                return (string)host.Call("CarpaServer.Coupon.CouponIniAddOrEditService/Initialize", new { pageParams = new { action = "add", couponid = 1 } })["inidate"];
            };
            host.Login("00002");
            Assert.Equal(new[] { "2026-01-01", System.DateTime.Today.ToString("yyyy-MM-dd") }, new[] { iniDate("2026-01-01"), iniDate(null) });
        }

        [Fact]
        public void DeleteLogFiltersFindOnlyEmployeesByCodeOrName()
        {
            RecordingFactory.Reset(c => c.Text == "Web_QueryBaseInfo" ? Tables.Of(new[] { "typeid", "fullname" }, new object[] { "00007", "张三" }) : null);
            host.Login("00002");
            JToken found = host.Call("CarpaServer.Common.DeleteLogFilterService/Search", new { args = new[] { "employee", "张", "" } });
            Assert.Equal("00007", (string)found["typeid"]);
            // The employee kind is sent as type "1" together with the typed text.
            Assert.Equal(new object[] { "1", "张" }, new[] { RecordingFactory.Recorded.Single()["@type"], RecordingFactory.Recorded.Single()["@usercodeOrfullname"] });
            JToken answer;
            // Any kind other than employee is refused with an error.
            Assert.Equal(System.Net.HttpStatusCode.InternalServerError, host.Post("CarpaServer.Common.DeleteLogFilterService/Search", new { args = new[] { "stock", "仓", "" } }, out answer));
            Assert.Equal("无此基本信息类型！", (string)answer["error"]);
        }

        [Fact]
        public void NewCouponTakesTheNextCodeKeepingItsWidth()
        {
            RecordingFactory.Reset();
            host.Login("00002");
            System.Func<string, string> next = code => (string)host.Call("CarpaServer.Coupon.CouponInfoEditService/Initialize",
                new { pageParams = new { ntype = "new", usercode = code } })["pds"]["usercode"];
            // A009 becomes A010 at the same width, B gains a 1, and Q99 grows to Q100.
            Assert.Equal(new[] { "A010", "B1", "Q100" }, new[] { next("A009"), next("B"), next("Q99") });
        }

        [Fact]
        public void AuditingListQueriesByTheDefaultSchemeOrElseFromTheMonthEnd()
        {
            bool withScheme = false;
            RecordingFactory.Reset(c => c.Text == "Gp_LoadSaveAsScheme" && withScheme ? Tables.Of(new[] { "fieldname", "fieldvalue" },
                    new object[] { "StartDate", "2026-01-05" }, new object[] { "BillCode", "XS-1" })
                : c.Text.Contains("FROM SysData") ? Tables.Of(new[] { "SubName", "SubValue" }, new object[] { "monthprocdate", "2026-11-30" })
                : null);
            host.Login("00002");
            host.Call("CarpaServer.Auditing.BillAuditingListGrid1DataSouce/pager", new { });
            RecordedCommand query = RecordingFactory.Recorded.Single(c => c.Text == "Web_QueryMeSubmitAuditingBill");
            // With no saved scheme, the start date is the monthprocdate setting and the bill code
            // is empty.
            Assert.Equal(new object[] { "2026-11-30", "" }, new[] { query["@StartDate"], query["@BillCode"] });

            withScheme = true;
            // Clearing only the recorded commands keeps the responder, so setting withScheme
            // changes what it answers.
            RecordingFactory.Commands.Clear();
            host.Call("CarpaServer.Auditing.BillAuditingListGrid1DataSouce/pager", new { });
            query = RecordingFactory.Recorded.Single(c => c.Text == "Web_QueryMeSubmitAuditingBill");
            // The saved scheme's field values replace both defaults.
            Assert.Equal(new object[] { "2026-01-05", "XS-1" }, new[] { query["@StartDate"], query["@BillCode"] });
        }
        [Fact]
        public void DepartmentPayablesKeepToTheOperatorsUnitsUnlessCustomersAndSuppliersAreOne()
        {
            System.Func<string, object> btypeId = btypeAll =>
            {
                RecordingFactory.Reset(c => c.Text.Contains("FROM Userconfig") ? Tables.Of(new[] { "ConfigName", "Value" }, new object[] { "btypeall", btypeAll }) : null);
                host.Call("CarpaServer.Account.DepYfCxDwListDataSource/pager", new { });
                // Each call resets the provider with the given btypeall setting and returns the
                // btypeid sent to the department list query.
                return RecordingFactory.Recorded.Single(c => c.Text == "Web_QueryDepartmentBTypeList")["@btypeid"];
            };
            host.Login("00002&PublicManBty2=00012");
            // With btypeall 0 the operator's PublicManBty2 unit is sent; with btypeall 1 it is
            // 00000.
            Assert.Equal(new object[] { "00012", "00000" }, new[] { btypeId("0"), btypeId("1") });
        }
        [Fact]
        public void VipSignInsSortInTheirProcedureByTheColumnThePageChose()
        {
            RecordingFactory.Reset();
            host.Login("00002");
            host.Call("CarpaServer.QP.Nvip.QpVipCardSignDataSource/pager?pageIndex=1&pageSize=10",
                new { dataOrders = new[] { new { dataField = "signdate", ascending = false } } });
            RecordedCommand query = RecordingFactory.Recorded.Single(c => c.Text == "Web_QpVipCardSign");
            // The descending sort becomes "signdate desc", and pageIndex 1 with size 10 gives
            // first = 1 × 10 = 10 with count 10.
            Assert.Equal(new object[] { "signdate desc", 10, 10 }, new[] { query["@OrderBy"], query["@first"], query["@count"] });
        }
    }
}
