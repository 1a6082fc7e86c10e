/*
 * Serves a monthly gain report page for logged-in users. Initialize sets up paging, chooses the
 * branch name to show, and puts a pager data source into the context as "list". That source runs
 * the Web_GainReportMonth procedure and groups the result's paired columns under a Customer column
 * heading.
 */
using System;
using System.Linq;
using Carpa.Web.Ajax;
using Carpa.Web.Authentication;
using CarpaServer.SysConfig;
using Carpa.Web.Script;
using CarpaServer.Base;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Account
{
    [NeedLogin]
    public class Js_GainReportMonthService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            BaseUtils.InitPageRows(Context);
            // If sfullname is passed but empty, the page shows "所辖分支机构". If it is absent, the
            // user's own SFullName is used.
            Context["sfullname"] = PageParams.ContainsKey("sfullname") ? (String.IsNullOrEmpty(PageParams.GetValue<string>("sfullname")) ? "所辖分支机构" : PageParams.GetValue<string>("sfullname")) : UserInfo.SFullName;
            Context["list"] = new Js_GainReportMonthXWDbPagerDataProcessor(PageParams);
        }
    }
    [System.Serializable]
    public class Js_GainReportMonthXWDbPagerDataProcessor : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        private const int cCustomerColumnStartIndex = 6;
        //构造函数
        public Js_GainReportMonthXWDbPagerDataProcessor(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams.CheckSetValue("OperatorID", UserInfo.UserID);
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
            queryParams.CheckSetValue("hidezero", 0);
            queryParams.CheckSetValue("Leveal", pageParams.GetValue<int>("leveal",1));
        }
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            try
            {
                return AppUtilsFunction.ExecuteProcedure("Web_GainReportMonth", queryParams);
            }
            catch (Exception)
            { 
                // Any failure of the procedure is reported with this out-of-permission message,
                // and the original exception is dropped.
                throw new Exception("所查分支机构不在权限范围内,不能查询！");
            }
        }
        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable table = QueryData;
            info.Name = "Customer";
            // Result columns from index 6 onward come in pairs, so only the first column of each
            // pair is read.
            for (int columnIndex = Js_GainReportMonthXWDbPagerDataProcessor.cCustomerColumnStartIndex; columnIndex < TableColumnCount; columnIndex += 2)
            {
               
                string colName = table.Columns[columnIndex].ColumnName;
                // Drops the last four characters to get the caption. For example, "A期末金额" becomes
                // "A", which maps to the fields "A期末金额" and "A本期发生额". A caption already added is
                // skipped.
                colName = colName.Substring(0, colName.Length - 4);
                if (info.Captions.Contains(colName))
                    continue;
                info.Captions.Add(colName);
                info.DataFields.Add(colName + "期末金额");
                info.DataFields.Add(colName + "本期发生额");
            }
        }
    }
}
