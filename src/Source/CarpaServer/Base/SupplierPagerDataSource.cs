/*
 * Lists employees through the shared base-record search. The constructor points the query at the
 * etype table for the current user and fills in search defaults, and DoQuery runs
 * BaseUtils.SearchBase and then formats the rows with EmployeePageHelper.
 */
using System;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class EmployeeLinePagerDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public EmployeeLinePagerDataSource(IHashObject qeryParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = qeryParams;
            queryParams["MagEType"] = UserInfo.UserID; //ID
            queryParams["mode"] = BaseTypeOfSearch.Etype; //标识需要查询的是etype表 

            // parid, usercode and fullname go through CheckSetValue. FiltVal, barcode, ktypeid,
            // the dates and the three paging fields are overwritten whatever the caller passed.
            queryParams.CheckSetValue("parid", "00001"); //是否类别    CheckSetValue参数类似这样队列(parid,id)
         

            queryParams.CheckSetValue("usercode", ""); //员工编码
            queryParams.CheckSetValue("fullname", ""); //员工名称
            queryParams["FiltVal"] = ""; //过滤值
            queryParams["barcode"] = ""; //条码
            queryParams["ktypeid"] = "00000"; //过滤仓库             
            queryParams["startdate"] = "";
            queryParams["enddate"] = "";
            queryParams["pageno"] = 999999;
            queryParams["pagecount"] = 999999;
            queryParams["pagesize"] = 999999;
        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            DataTable dt = BaseUtils.SearchBase(queryParams);
            return EmployeePageHelper.FormatListData(dt);
        }
    }
}
