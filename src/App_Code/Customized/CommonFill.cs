/*
 * Three paged data sources that fill import and selector grids from stored procedures, all opened
 * on UserInfo.ConnectionString. Each constructor only captures the page's parameters into
 * queryParams, and the work happens later in DoQuery, which runs a procedure with those values and
 * the current user ID. The two import sources share one rule: a frombilltype of "421" or "422"
 * switches to the procedure with the _Qc suffix. The detail source also adds a computed
 * unit-conversion text column to each returned row.
 */
using System;
using System.Web;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
namespace CarpaServer.Common
{
    [Serializable]
    public class FillImportOrderBillDataSource : XWDbPagerDataSource<FillSearchQueryParams>
    {
        /// <summary>
        /// The date range is always today to today, ifcomplete is fixed at 1 and frombillcode and
        /// pTypeId are fixed empty. Only the remaining fields come from the page, with flag
        /// defaulting to "e" and billstate to 3.
        /// </summary>
        public FillImportOrderBillDataSource(Carpa.Web.Script.IHashObject PageParams)
            : base(UserInfo.ConnectionString)
        {
            //日期范围
            queryParams.startDate = AppUtils.GetCruDate();
            queryParams.endDate = AppUtils.GetCruDate();
            //单据类型
            queryParams.frombilltype = PageParams.GetValue<string>("frombilltype", "");
            queryParams.frombillcode = "";
            queryParams.stypeid = PageParams.GetValue<string>("stypeid", "");
            queryParams.kTypeId = PageParams.GetValue<string>("ktypeid", "");
            queryParams.eTypeId = PageParams.GetValue<string>("etypeid", "");
            queryParams.explain = PageParams.GetValue<string>("explain", "");
            queryParams.comment = PageParams.GetValue<string>("comment", "");

            //是否已经导入完毕
            queryParams.ifcomplete = 1;
            queryParams.checke = PageParams.GetValue<string>("checke", "");
            queryParams.pTypeId = "";
            queryParams.flag = PageParams.GetValue<string>("flag", "e");
            queryParams.billstate = PageParams.GetValue<int>("billstate", 3);
            queryParams.btypeid = PageParams.GetValue<string>("btypeid", string.Empty);
        }
        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            DataTable dt = new DataTable();

            string spName = (queryParams.frombilltype == "421" || queryParams.frombilltype == "422") ? "Web_LoadPtypeFromBillIndex_Qc" : "Web_LoadPtypeFromBill";
            // The values are passed as an ordered array, with the current user ID first, not as
            // named parameters. Reordering this list changes which value lands in each position.
            dt = dbHelper.ExecuteProcedure(spName, new object[]{
                UserInfo.UserID,
                queryParams.startDate,
                queryParams.endDate,
                queryParams.frombilltype,
                queryParams.frombillcode,
                queryParams.stypeid,
                queryParams.kTypeId,
                queryParams.eTypeId,
                queryParams.explain,
                queryParams.comment,
                queryParams.ifcomplete,
                queryParams.checke,
                queryParams.pTypeId,
                queryParams.flag,
                queryParams.billstate,
                queryParams.btypeid
            });
            return dt;
        }
    }


    [Serializable]
    public class FillImportOrderBillPTypeDs : XWDbPagerDataSource<FillPtypeQueryParams>
    {
        /// <summary>
        /// nbillId and loadcomplete are read with the indexer and ToString, so the page must supply
        /// both. The other keys fall back to defaults such as -999 for billtype.
        /// </summary>
        public FillImportOrderBillPTypeDs(Carpa.Web.Script.IHashObject param)
            : base(UserInfo.ConnectionString)
        {
            queryParams.nBillId = param["nbillId"].ToString();//单据编号
            queryParams.loadcomplete = param["loadcomplete"].ToString();
            queryParams.billtype = param.GetValue<int>("billtype", -999);
            queryParams.ptypeid = param.GetValue<string>("ptypeid", "");
            queryParams.flag = param.GetValue<string>("flag", "e");
            queryParams.frombilltype = param.GetValue<string>("frombilltype", "");
            queryParams.ktypeid = param.GetValue<string>("ktypeid", "");
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A bill ID of "0" returns an empty table without calling the database.
            if (queryParams.nBillId == "0")
                return new DataTable();

            dbHelper.AddParameter("@intBillNumberID", queryParams.nBillId);
            dbHelper.AddParameter("@loadcomplete", queryParams.loadcomplete);
            dbHelper.AddParameter("@chvOperatorID", UserInfo.UserID);

            dbHelper.AddParameter("@billtype", queryParams.billtype);
            dbHelper.AddParameter("@ptypeid", queryParams.ptypeid);
            dbHelper.AddParameter("@flag", queryParams.flag);
            // The parameters are added before the procedure is chosen. Both procedures therefore
            // receive the same set.
            dbHelper.AddParameter("@cKtypeID", queryParams.ktypeid);

            string spName = (queryParams.frombilltype == "421" || queryParams.frombilltype == "422") ? "Web_ImportOrderBillDetail_Qc" : "Web_ImportOrderBill";
            DataTable dt = dbHelper.ExecuteProcedure(spName);
            // The column is added after the query, so it is always present in the result. Each row
            // then gets its own text, for example munit A, munitrate 12.5000 and unit B give "1 A
            // = 12.5 B". The format keeps up to eight decimals and drops trailing zeros.
            dt.Columns.Add("conversionrelationship");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                dr["conversionrelationship"] = string.Format("1 {0} = {1} {2}", dr["munit"], Convert.ToDecimal(dr["munitrate"]).ToString("0.########"), dr["unit"]);
            }
            return dt;
        }

    }


    //领用申请的资产业务类型
    [Serializable]
    public class D_AssetBusinessTypeSelector : XWDbPagerDataSource
    {
        public D_AssetBusinessTypeSelector(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The page's parameter object is used directly, so the operatorid written in DoQuery
            // lands in that same object.
            this.queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            queryParams["operatorid"] = UserInfo.UserID;
            return AppUtilsFunction.ExecuteProcedure("Web_QueryDAssetBusinessType", queryParams);
        }
    }
}
