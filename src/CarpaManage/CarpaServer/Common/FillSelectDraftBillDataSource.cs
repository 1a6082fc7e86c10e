/*
 * Lists candidate bills for the bill-import picker as paged results from the user's database. The
 * constructor copies filter values from the page parameters into queryParams. DoQuery then matches
 * strBillType against fixed codes and calls one stored procedure, passing those values by
 * position. queryParams is the only state the two share, so the constructor must have filled it
 * before DoQuery reads it. billcode, eTypeID, dealbTypeID, ifaudit, raTypeID and bTypeID are not
 * assigned here, so the procedures get whatever queryParams already holds for them.
 */
using System;
using Carpa.StockBills.DataSource;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa.Script;

namespace CarpaServer.Common
{
    /// <summary>
    /// 引入单据零时数据源
    /// </summary>
    [Serializable]
    public class FillSelectDraftBillDataSource : XWDbPagerDataSource<FillSelectDraftBillQueryParams>
    {
        /// <summary>
        /// Every read gives its own fallback, so a missing key never stops construction. Text
        /// filters default to empty and the two non-text-default values are isini and
        /// chargeofftype. The base class gets UserInfo.ConnectionString, so the query runs against
        /// the current user's database.
        /// </summary>
        public FillSelectDraftBillDataSource(IHashObject Pageparams)
            : base(UserInfo.ConnectionString)
        {
            // Both dates stay as the raw strings from the page and are not parsed or checked here.
            // An empty value goes to the procedure as is.
            queryParams.startDate = Pageparams.GetValue<string>("startDate", "");
            queryParams.endDate = Pageparams.GetValue<string>("endDate", "");
            queryParams.strBillType = Pageparams.GetValue<string>("strBillType", "");
            // The page key is "strStypeID", not "stypeid", so a caller sending "stypeid" leaves
            // this field empty.
            queryParams.stypeid = Pageparams.GetValue<string>("strStypeID", "");
            // This value can be cleared again in DoQuery, so it only reaches a procedure for bill
            // type "310".
            queryParams.stypeid2 = Pageparams.GetValue<string>("stypeid2", "");
            queryParams.ktypeid = Pageparams.GetValue<string>("ktypeid", "");
            queryParams.dtypeid = Pageparams.GetValue<string>("dtypeid", "");
            queryParams.filterbill = Pageparams.GetValue<string>("filterbill", "");
            queryParams.strCurrencyID = Pageparams.GetValue<string>("strCurrencyID", "");
            // isini is the only value read as an int; it is passed to the lend, buy-request and
            // generic procedures.
            queryParams.isini = Pageparams.GetValue<int>("isini", 0);
            queryParams.fapiaocode = Pageparams.GetValue<string>("fapiaocode", "");
            // chargeofftype defaults to "0" rather than empty, and only the generic procedure
            // receives it.
            queryParams.chargeofftype = Pageparams.GetValue<string>("chargeofftype", "0");
            queryParams.frombilltype = Pageparams.GetValue<string>("frombilltype", "");
            // The page key is "Checke" with a capital C, and only the stock in/out procedure uses
            // this value.
            queryParams.checke = Pageparams.GetValue<string>("Checke", "");
        }

        /// <summary>
        /// Branches test strBillType by exact string equality in order. A code with padding or a
        /// leading zero, or an empty code, matches none of the specific branches and goes to the
        /// generic procedure. For example, "419" takes the stock in/out branch, while "310" or ""
        /// reach Gp_QueryBillIndexAuditing.
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            //出借归还
            if (queryParams.strBillType == "71" || queryParams.strBillType == "72" || queryParams.strBillType == "87" || queryParams.strBillType == "88")
            {
                // There are 19 positional arguments, so their order must match the procedure's
                // parameter list. dealbTypeID and ifaudit take slots 7 and 8, and isini is last.
                return dbHelper.ExecuteProcedure("Gp_QueryLendIndexLi",
                                                 UserInfo.UserID,
                                                 queryParams.strBillType,
                                                 queryParams.startDate,
                                                 queryParams.endDate,
                                                 queryParams.billcode,
                                                 queryParams.eTypeID,
                                                 queryParams.dealbTypeID,
                                                 queryParams.ifaudit,
                                                 "",
                                                 "",
                                                 "",
                                                 "",
                                                 "",
                                                 0,
                                                 "",
                                                 "",
                                                 queryParams.stypeid,
                                                 queryParams.dtypeid,
                                                 queryParams.isini);
            } //工装
            else if (queryParams.strBillType == "193" || queryParams.strBillType == "194")
            {
                // There are 16 arguments. Where the lend branch passes dealbTypeID and ifaudit,
                // this one passes "" and the literal "-1", so the page's audit filter is not used
                // for these two types.
                return dbHelper.ExecuteProcedure("Gp_QueryToolIndex",
                                                 UserInfo.UserID,
                                                 queryParams.strBillType,
                                                 queryParams.startDate,
                                                 queryParams.endDate,
                                                 queryParams.billcode,
                                                 queryParams.eTypeID,
                                                 "",
                                                 "-1",
                                                 "",
                                                 "",
                                                 "",
                                                 0,
                                                 "",
                                                 "",
                                                 queryParams.stypeid,
                                                 queryParams.dtypeid);
            }//用品申购
            else if (queryParams.strBillType == "204")
            {
                // There are 17 arguments. Like the lend branch it passes ifaudit and a trailing
                // isini, but it sends "" where the lend branch sends dealbTypeID.
                return dbHelper.ExecuteProcedure("Gp_QueryBuyRequestBillIndex",
                                                 UserInfo.UserID,
                                                 queryParams.strBillType,
                                                 queryParams.startDate,
                                                 queryParams.endDate,
                                                 queryParams.billcode,
                                                 queryParams.eTypeID,
                                                 "",
                                                 queryParams.ifaudit,
                                                 "",
                                                 "",
                                                 "",
                                                 0,
                                                 "",
                                                 "",
                                                 queryParams.stypeid,
                                                 queryParams.dtypeid,
                                                 queryParams.isini);
            }//序列号
            else if (queryParams.strBillType == "203")
            {
                // The layout matches the tooling branch, with "-1" in the audit slot, plus
                // dealbTypeID as a 17th argument.
                return dbHelper.ExecuteProcedure("Web_QuerySerialBillIndex",
                                                 UserInfo.UserID,
                                                 queryParams.strBillType,
                                                 queryParams.startDate,
                                                 queryParams.endDate,
                                                 queryParams.billcode,
                                                 queryParams.eTypeID,
                                                 "",
                                                 "-1",
                                                 "",
                                                 "",
                                                 "",
                                                 0,
                                                 "",
                                                 "",
                                                 queryParams.stypeid,
                                                 queryParams.dtypeid,
                                                 queryParams.dealbTypeID);
            }//通用车辆借用
            else if (queryParams.strBillType == "208")
            {
                // There are 16 arguments, the same layout as the tooling branch, with no trailing
                // extra.
                return dbHelper.ExecuteProcedure("Gp_QueryCarUseIndex",
                                                 UserInfo.UserID,
                                                 queryParams.strBillType,
                                                 queryParams.startDate,
                                                 queryParams.endDate,
                                                 queryParams.billcode,
                                                 queryParams.eTypeID,
                                                 "",
                                                 "-1",
                                                 "",
                                                 "",
                                                 "",
                                                 0,
                                                 "",
                                                 "",
                                                 queryParams.stypeid,
                                                 queryParams.dtypeid);
            }//通用车辆费用
            else if (queryParams.strBillType == "209")
            {
                // The layout matches the car-use branch, plus raTypeID as a 17th argument.
                return dbHelper.ExecuteProcedure("Gp_QueryCarFeeIndex",
                                                 UserInfo.UserID,
                                                 queryParams.strBillType,
                                                 queryParams.startDate,
                                                 queryParams.endDate,
                                                 queryParams.billcode,
                                                 queryParams.eTypeID,
                                                 "",
                                                 "-1",
                                                 "",
                                                 "",
                                                 "",
                                                 0,
                                                 "",
                                                 "",
                                                 queryParams.stypeid,
                                                 queryParams.dtypeid,
                                                 queryParams.raTypeID);
            }//出入库 418,419,420
            else if (queryParams.strBillType == "418" || queryParams.strBillType == "419" || queryParams.strBillType == "420")
            {
                // This is a shorter 12-argument list and the only one that passes ktypeid,
                // frombilltype and checke. Note that stypeid comes before ktypeid and dtypeid
                // here, while other branches put stypeid near the end.
                return dbHelper.ExecuteProcedure("Gp_QueryStockIoutIndex",
                                                 UserInfo.UserID,
                                                 queryParams.strBillType,
                                                 queryParams.startDate,
                                                 queryParams.endDate,
                                                 queryParams.billcode,
                                                 queryParams.eTypeID,
                                                 queryParams.stypeid,
                                                 queryParams.ktypeid,
                                                 queryParams.dtypeid,
                                                 queryParams.frombilltype,
                                                 queryParams.checke,
                                                 queryParams.ifaudit);
            }//单据通用引入
            else
            {

                // For every type other than "310", stypeid2 is cleared before the call, so the
                // page's value is used only for that one type.
                if (queryParams.strBillType != "310")//非核销单据
                {
                    // This writes into queryParams itself, not a local copy. Any later DoQuery
                    // call on the same instance sees the cleared value, even though the
                    // constructor read something else.
                    queryParams.stypeid2 = "";
                }
                // There are 27 positional arguments and UserInfo.UserID sits in 15th place, unlike
                // the other branches where it comes first. The sort text orders newest bill dates
                // first and breaks ties by bill code. filterbill, strCurrencyID, bTypeID,
                // fapiaocode and chargeofftype reach only this procedure.
                return dbHelper.ExecuteProcedure("Gp_QueryBillIndexAuditing",
                    queryParams.startDate,
                    queryParams.endDate,
                    queryParams.dealbTypeID,
                    queryParams.eTypeID,
                    "",
                    "",
                    "BillDate DESC, a.BillCode",
                    queryParams.strBillType,
                    queryParams.filterbill,
                    "",
                    1,
                    "00001",
                     queryParams.ifaudit,
                    "2", UserInfo.UserID,
                    queryParams.billcode,
                    "",
                    "",
                    queryParams.dtypeid,
                    queryParams.raTypeID,
                    queryParams.stypeid,
                    queryParams.strCurrencyID,
                    queryParams.isini,
                    queryParams.bTypeID,
                    queryParams.stypeid2,
                    queryParams.fapiaocode,
                    queryParams.chargeofftype);
            }
        }
    }
}
