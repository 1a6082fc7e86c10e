/*
 * Runs Web_QueryCheckGetMoneyDetail for the current operator, sorted by bill date newest first,
 * and shows bill-level values only once per bill. DoQuery adds six string display columns. It
 * fills them only on the first row of each run of consecutive rows that share billnumberid and
 * billtype. Later rows in that run get empty strings. Three of the summary items are these display
 * columns, so each bill's values are shown on one row only.
 */
using System;
using System.Data;
using AjaxPro;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;

namespace CarpaServer.Account
{
    [Serializable]
    public class CheckeSkDetailDataSource : XWDbPagerDataSource
    {
        public CheckeSkDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            // The procedure reads BillTypeId, so the caller's billtypes value is copied under that
            // name.
            queryParams["BillTypeId"] = queryParams["billtypes"];
            queryParams["sortfield"] = "b.billdate";
            queryParams["sorttype"] = "desc";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = AppUtilsFunction.ExecuteProcedure("Web_QueryCheckGetMoneyDetail", queryParams);
            string strrv = "";
            string strpv = "";
            string billrv = "";
            string billpv = "";
            dt.Columns.Add("ntotalqty", typeof(string));
            dt.Columns.Add("mtotalmoney", typeof(string));
            dt.Columns.Add("mpreferencemoney", typeof(string));
            dt.Columns.Add("nbilldate", typeof(string));
            dt.Columns.Add("ncomment", typeof(string));
            dt.Columns.Add("nexplain", typeof(string));
            // Only neighbouring rows are compared, so grouping depends on the procedure's row
            // order. For example, the rows (1,A), (1,A), (2,A) fill rows one and three and blank
            // row two.
            foreach (DataRow dr in dt.Rows)
            {
                strrv = dr["billnumberid"].ToString();
                billrv = dr["billtype"].ToString();
                // strpv and billpv start empty, so the first row is filled unless both its
                // billnumberid and its billtype are empty strings.
                if (strrv != strpv || billrv != billpv)
                {
                    dr["ntotalqty"] = AppUtils.FormatNumberZeroQty(dr["totalqty"].ToString(), 4);
                    dr["mtotalmoney"] = AppUtils.FormatNumberZero(dr["ntotalmoney"].ToString(), 2);
                    dr["mpreferencemoney"] = AppUtils.FormatNumberZero(dr["npreferencemoney"].ToString(), 2);
                    dr["nbilldate"] = StringHelper.DateToStr(dr["billdate"]);
                    dr["ncomment"] = dr["comment"];
                    dr["nexplain"] = dr["explain"];
                }
                else
                {
                    dr["ntotalqty"] = "";
                    dr["mtotalmoney"] = "";
                    dr["mpreferencemoney"] = "";
                    dr["nbilldate"] = "";
                    dr["ncomment"] = "";
                    dr["nexplain"] = "";
                }

                // These values are kept so the next row can be compared with this one.
                strpv = strrv;
                billpv = billrv;

            }
            return dt;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("ntotalqty");
            items.Add("mtotalmoney");
            items.Add("mpreferencemoney");
            items.Add("ntotal");
        }

    }
}
