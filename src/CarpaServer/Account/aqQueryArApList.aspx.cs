/*
 * A column-distributing paged data source for a receivable/payable list. The constructor fixes its
 * parameters, the fields that are shown, and column paging of one column page at a time.
 * SetQueryParams must run before base processing so that ColumnPagerIndex follows pageno. DoQuery
 * runs the procedure through AppUtilsFunction rather than the supplied dbHelper. AddSummaryItems
 * leaves the n-prefixed fields out of the totals when cid is 0 and SysData.IsForeignCurrency is
 * set.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Carpa;
using Carpa.Web.Script;
using Carpa.XiWa.WebForms;
using Carpa.XiWa.Design;
using Carpa.XiWa.Script;
using AppUtilsFunction = CarpaServer.AppUtilsFunction;
using AppUtils = CarpaServer.AppUtils;
using SysData = CarpaServer.SysData;

namespace CarpaServer.Account
{
    [Serializable]
    public class ArApQueryListDataSource : DistributingDbPagerDataSource
    {
        public ArApQueryListDataSource(Carpa.Web.Script.IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;            

            // flag must be present, or ToString throws. "a" gives ntype 1 and any other value
            // gives 2.
            queryParams["ntype"] = queryParams["flag"].ToString() == "a" ? 1 : 2;
            queryParams["EndDatePoint"] = "";//结束日期时间长整型表示
            queryParams["OperatorID"] = UserInfo.UserID;
            // Starts at 1 to match ColumnPagerIndex below.
            queryParams["pageno"] = 1;

            // cid defaults to "0", and AddSummaryItems reads it again to decide on the
            // foreign-currency fields.
            queryParams["cid"] = pageParams.GetValue<string>("cid", "0"); //对于外币的金额字段只显示本位币，列转行字段中外币数据行不显示
            this.KeyField = "typeid";
            this.DistributingField = "stypeid";
            ShowFields.Add("ArLimit");
            ShowFields.Add("ntotal00");
            ShowFields.Add("total00");
            ShowFields.Add("nbqaddtotal");
            ShowFields.Add("bqaddtotal");
            ShowFields.Add("nbqrectotal");
            ShowFields.Add("bqrectotal");
            ShowFields.Add("nqmtotal");
            ShowFields.Add("qmtotal");
            ShowFields.Add("limitartotal");//信用额度

            DistributingExpandColumnName = "Customer";//扩展列名
            // The base type name is set only when the product is not "V1".
            if (AppUtils.productName != "V1") DistributingBaseTypeName = "stype";
            NeedColumnPager = true;
            // With size 1, each column page shows a single distributed column group.
            ColumnPagerSize = 1;
            ColumnPagerIndex =1;
        }

        public override void SetQueryParams(IHashObject queryParams)
        {
            // Without pageno the index falls back to 1. Otherwise pageno is parsed, and a
            // non-numeric value throws.
            if (!queryParams.ContainsKey("pageno"))//当设置列转行显示每页只显示一页时，PageIndex一直从1开始;
            {
                this.ColumnPagerIndex = 1;
            }else
            {
                this.ColumnPagerIndex = Convert.ToInt32(queryParams["pageno"].ToString());
            }

            base.SetQueryParams(queryParams);
        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // The dbHelper argument is not used; the procedure runs through AppUtilsFunction with
            // queryParams.
            return AppUtilsFunction.ExecuteProcedure("Web_ArApQeuryList",queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // The n-prefixed fields are added to NoSummaryFields before the base builds its items,
            // so it gives them no totals.
            if (queryParams.GetValue<int>("cid", 0) == 0 && SysData.IsForeignCurrency)
            {
                NoSummaryFields.Add("ntotal00");
                NoSummaryFields.Add("nbqaddtotal");
                NoSummaryFields.Add("nbqrectotal");
                NoSummaryFields.Add("nqmtotal");
            }

            base.AddSummaryItems(items);
        }
    }
}
