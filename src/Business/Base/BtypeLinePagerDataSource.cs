/*
 * Runs a line search over base records and serves the result as a pager data source. The
 * constructor writes fixed values into the caller's hash, which is the same object as queryParams.
 * DoQuery then searches through BaseUtils.SearchBase, formats the rows with BtypePageHelper and
 * drops deleted rows.
 */
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.DBUtility;
using Carpa.Data;
using System;
namespace CarpaServer.Base
{
    /// <summary>
    /// 往来单位搜索
    /// </summary>
    [Serializable]
    public class BtypeLinePagerDataSource : XWDbPagerDataSource
    {
        public BtypeLinePagerDataSource(IHashObject qeryParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = qeryParams;
            this.queryParams["MagEType"] = UserInfo.UserID;
            this.queryParams["mode"] = BaseTypeOfSearch.Btype2;
            // A parid starting with 00001 (e.g. 0000100002) selects Btype1; any other prefix keeps
            // Btype2.
            if (AppUtils.Left(qeryParams["parid"].ToString(), 5) == "00001")
            {
                this.queryParams["mode"] = BaseTypeOfSearch.Btype1;
            }
            else {
                this.queryParams["mode"] = BaseTypeOfSearch.Btype2;
            }
            this.queryParams["FiltVal"] = "";
            this.queryParams["barcode"] = "";
            this.queryParams["ktypeid"] = "00000";
            qeryParams.CheckSetValue("startdate","");
            qeryParams.CheckSetValue("enddate","");
            // All three paging values are forced to 999999 whatever the caller passed.
            this.queryParams["pageno"] = 999999;
            this.queryParams["pagecount"] = 999999;
            this.queryParams["pagesize"] = 999999;
            qeryParams.CheckSetValue("usercode","");
            qeryParams.CheckSetValue("fullname","");
            // Forced to 0, so DoQuery filters out deleted rows unless the value is changed before
            // the query.
            this.queryParams["ifDeleted"] = 0;
        }
        /// <summary>
        /// Static, so it is shared by every instance; each DoQuery call overwrites it.
        /// </summary>
        public static IHashObject btypeparam = new HashObject();
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            btypeparam = queryParams;
            DataTable dataTable = BtypePageHelper.FormatData(BaseUtils.SearchBase(queryParams));
            // Clone copies only the schema, so aimTable starts empty.
            DataTable aimTable = dataTable.Clone();
            if (queryParams.GetValue<int>("ifDeleted") == 0)
            {
                DataRow[] rows = dataTable.Select("deleted <> 1");
                foreach (DataRow dr in rows)
                {
                    DataRow newdr = aimTable.NewRow();
                    // Values are copied into a new row because a row owned by dataTable cannot be
                    // added to aimTable.
                    newdr.ItemArray = (object[])dr.ItemArray.Clone();
                    aimTable.Rows.Add(newdr);
                }
            }
            else {
                aimTable = dataTable;
            }
            return aimTable;
        }
    }
}
