/*
 * Two data sources build the same product search parameters for stored procedures. They force
 * fixed values for mode, category IDs, dates, paging fields and stop filters, and take ifdeleted
 * and vpathVisible from the caller with defaults of "1" and 0. PtypeLineDataSource pages on the
 * database side: each DoQuery passes a 1-based row window to Web_SearchPtypeBasePager and keeps
 * the procedure's output parameters, which DoSum later reads for the total row count.
 * PtypelinePagerDataSource calls Web_SearchPtypeBase once without a window and keeps the returned
 * table. Each class also exposes its latest parameters through a static field that all its
 * instances share.
 */
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System;

namespace CarpaServer.Base
{
    [Serializable]
    public class PtypeLineDataSource : XWSpPagerDataSource
    {
        /// <summary>
        /// Holds the output parameters of the last paged query. DoSum reads PageRows from it, so
        /// DoQuery must run first; otherwise DoSum sees this empty object and reports zero items.
        /// </summary>
        private IHashObject data = new HashObject();

        public PtypeLineDataSource(IHashObject qeryParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = qeryParams;
            queryParams["MagEType"] = UserInfo.UserID;//管理身份
            queryParams["mode"] = BaseTypeOfSearch.Ptype;//多功能查询
            queryParams.CheckSetValue("parid", "00000");//查询标准档案类别的标识
            queryParams.CheckSetValue("usercode", "");//用户代码
            queryParams.CheckSetValue("fullname", "");//拼音助记
            queryParams.CheckSetValue("entrycode", "");
            queryParams.CheckSetValue("parentname", "");//用于查询单位标准档案的上级单位
            queryParams["FiltVal"] = "";//从上级带下来的所选档案完整编码 
            queryParams["entrycode"] = queryParams["entrycode"];//用来过滤指定的档案类别 
            queryParams["ktypeid"] = "00000";//要查询的标准档案类别ID 
            queryParams["startdate"] = "";
            queryParams["enddate"] = "";
            queryParams["pageno"] = 999999;
            queryParams["pagecount"] = 999999;
            queryParams["PageNumber"] = 0;
            queryParams["PageNumberCount"] = 0;
            queryParams["PageRows"] = 0;
            // The page size comes from the current user's row count setting, not from the caller.
            queryParams["pagesize"] = UserInfo.UserDeRowCount;
            queryParams["ifdeleted"] = qeryParams.GetValue<string>("ifdeleted","1");
            queryParams["operateid"] = UserInfo.UserID;
            queryParams["standard"] = "";
            queryParams["type"] = "";
            queryParams["name"] = "";
            queryParams["pycode"] = "";
            queryParams["area"] = "";
            queryParams["vpathVisible"] = qeryParams.GetValue<int>("vpathVisible",0);
            queryParams["stopbuy"] = "stopbuyall";
            queryParams["stopuse"] = "stopuseall";
        }
        /// <summary>
        /// Because this field is static, every instance writes to and reads the same field, and it
        /// holds whatever parameters the most recent DoQuery used.
        /// </summary>
        public static Carpa.Web.Script.IHashObject param = new Carpa.Web.Script.HashObject();
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper, int first, int count)
        {
            param = queryParams;
            // Converts the zero-based first row and the row count into an inclusive 1-based range:
            // first 20 and count 10 give MinId 21 and MaxId 30.
            queryParams["MinId"] = first + 1;
            queryParams["MaxId"] = first + count;
            // The procedure returns the rows of this page and fills data with its output
            // parameters, including the PageRows total that paging relies on.
            var dt = dbHelper.ExecuteProcedureAndOutputParameter("Web_SearchPtypeBasePager", out data, queryParams);
            return dt;
        }
        protected override IHashObject DoSum(DbHelper dbHelper, out int itemCount)
        {
            itemCount = data.GetValue<int>("PageRows", 0);
            // No summary values are produced; DoSum supplies only the item count.
            return new HashObject();
        }


    }
    [Serializable]
    public class PtypelinePagerDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// Keeps the last full result, so other code can read it after the query has run.
        /// </summary>
        public DataTable dt = new DataTable();
        public PtypelinePagerDataSource(IHashObject qeryParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = qeryParams;
            queryParams["MagEType"] = UserInfo.UserID;//管理身份
            queryParams["mode"] = BaseTypeOfSearch.Ptype;//多功能查询
            queryParams.CheckSetValue("parid", "00000");//查询标准档案类别的标识
            queryParams.CheckSetValue("usercode", "");//用户代码
            queryParams.CheckSetValue("fullname", "");//拼音助记
            queryParams.CheckSetValue("entrycode", "");
            queryParams.CheckSetValue("parentname", "");//用于查询单位标准档案的上级单位
            queryParams["FiltVal"] = "";//从上级带下来的所选档案完整编码 
            queryParams["entrycode"] = queryParams["entrycode"];//用来过滤指定的档案类别 
            queryParams["ktypeid"] = "00000";//要查询的标准档案类别ID 
            queryParams["startdate"] = "";
            queryParams["enddate"] = "";
            queryParams["pageno"] = 999999;
            queryParams["pagecount"] = 999999;
            queryParams["PageNumber"] = 0;
            queryParams["PageNumberCount"] = 0;
            queryParams["PageRows"] = 0;
            queryParams["pagesize"] = UserInfo.UserDeRowCount;
            queryParams["ifdeleted"] = qeryParams.GetValue<string>("ifdeleted","1");
            queryParams["operateid"] = UserInfo.UserID;
            queryParams["standard"] = "";
            queryParams["type"] = "";
            queryParams["name"] = "";
            queryParams["pycode"] = "";
            queryParams["area"] = "";
            queryParams["vpathVisible"] = qeryParams.GetValue<int>("vpathVisible",0);
            queryParams["stopbuy"] = "stopbuyall";
            queryParams["stopuse"] = "stopuseall";
        }
        /// <summary>
        /// Like the field in the class above, this is static and shared, so it reflects only the
        /// latest DoQuery of any instance.
        /// </summary>
        public static Carpa.Web.Script.IHashObject param = new Carpa.Web.Script.HashObject();
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            param = queryParams;
            // No row window is passed, so the procedure is asked for all matching rows in one
            // call.
            dt = AppUtilsFunction.ExecuteProcedure("Web_SearchPtypeBase", queryParams);
            return dt;
        }
    }
}
