/*
 * Two paged data sources that read loading-order data through stored procedures.
 * FillLoadOrderBillDataSource copies its filter arguments into queryParams and passes them, with
 * the current user's ID, to Web_LoadOrderIndexFromBill to list bills. FillLoadOrderBillPTypeDs
 * reads a bill ID, a load-complete flag and a bill type from a hash object, works out whether
 * service products are shown, and queries Web_LoadOrderBill for that bill's detail rows.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Common
{
    /// <summary>用来查询可装车单据的分页数据源对象</summary>
    [Serializable]
    public class FillLoadOrderBillDataSource : XWDbPagerDataSource<FillLoadOrderQueryParams>
    {
        /// <summary>
        /// Uses the current user's connection string; query fields not set here keep the defaults
        /// of FillLoadOrderQueryParams.
        /// </summary>
        public FillLoadOrderBillDataSource(

            string startDate,
            string endDate,
            string billType,
            int ifaudit,
            string dealbtypeid,
            string stypeid,
            int isini,
            string billproperty,
            string cid,
            string ktypeid,
            string areatypeid,
            string checketypeid,
            int loadcomplete,
            int oldBillType

            )
            : base(UserInfo.ConnectionString)
        {
            queryParams.startDate = startDate;
            queryParams.endDate = endDate;
            queryParams.billType = billType;
            queryParams.ifaudit = ifaudit;
            queryParams.dealbtypeid = dealbtypeid;
            queryParams.stypeid = stypeid;
            queryParams.isini = isini;
            queryParams.billproperty = billproperty;
            queryParams.cid = cid;
            queryParams.kTypeId = ktypeid;
            queryParams.areatypeid = areatypeid;
            queryParams.checketypeid = checketypeid;
            queryParams.loadcomplete = loadcomplete;
            queryParams.oldBillType = oldBillType;
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // Arguments are passed by position, so reordering or adding one has to follow the
            // procedure's parameter order.
            return dbHelper.ExecuteProcedure("Web_LoadOrderIndexFromBill",
                UserInfo.UserID,//操作员
                queryParams.billType,//单据类型
                queryParams.startDate,//开始日期
                queryParams.endDate,//结束时间
                queryParams.reachDate,//截至时间
                queryParams.stypeid,//部门ID
                queryParams.kTypeId,
                queryParams.dealbtypeid,//往来单位
                queryParams.eTypeId,//业务员
                queryParams.billcode,//单据号
                queryParams.pTypeId,//品名
                queryParams.explain,//摘要
                queryParams.comment,//备注
                queryParams.orderState,
                queryParams.ifaudit,//审核状态
                queryParams.isini,
                queryParams.billproperty,
                queryParams.cid,
                queryParams.areatypeid,//地区ID
                queryParams.checketypeid,
                queryParams.loadcomplete,
                queryParams.oldBillType
                );
        }
    }

    /// <summary>
    /// FillLoadOrderPtypeDs代理查询对象
    /// </summary>
    [Serializable]
    public class FillLoadOrderPtypeQueryParams
    {
        //单据号ID
        public string nBillId = "0";
        public string loadcomplete = "1";
        /// <summary>
        /// -999 means no bill type was given and matches the fallback used when reading "billtype".
        /// </summary>
        public int billtype = -999;
        public string showServicePtype = "1";
    }

    /// <summary>选中单据获取详细信息，用于填充页面信息。</summary>
    [Serializable]
    public class FillLoadOrderBillPTypeDs : XWDbPagerDataSource<FillLoadOrderPtypeQueryParams>
    {
        public FillLoadOrderBillPTypeDs(IHashObject param)
            : base(UserInfo.ConnectionString)
        {
            queryParams.nBillId = param["nbillId"].ToString();
            queryParams.loadcomplete = param["loadcomplete"].ToString();
            // Falls back to -999 when the hash object has no "billtype" entry.
            queryParams.billtype = param.GetValue<int>("billtype", -999);

            // An explicit "showServicePtype" entry wins; otherwise the bill type decides, e.g. 402
            // gives "0" and 11 gives "1".
            if (param.ContainsKey("showServicePtype"))
            {
                queryParams.showServicePtype = param["showServicePtype"].ToString();
            }
            else
            {
                if ((queryParams.billtype == 400) || (queryParams.billtype == 401) || (queryParams.billtype == 402) || (queryParams.billtype == 403))
                {
                    queryParams.showServicePtype = "0";
                }
                else
                {
                    queryParams.showServicePtype = "1";
                }
            }
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // "0" is the default bill ID, so when no bill is selected an empty table comes back
            // without calling the database.
            if (queryParams.nBillId == "0") return new System.Data.DataTable();

            dbHelper.AddParameter("@intBillNumberID", queryParams.nBillId);
            dbHelper.AddParameter("@loadcomplete", queryParams.loadcomplete);
            dbHelper.AddParameter("@chvOperatorID", UserInfo.UserID);
            // Maps the bill type to the procedure's type code: 301 stays 301, 12 becomes 313, and
            // any other value, including -999, becomes 300.
            dbHelper.AddParameter("@billtype", queryParams.billtype == 301 ? 301 : (queryParams.billtype == 12 ? 313 : 300));
            dbHelper.AddParameter("@showServicePtype", queryParams.showServicePtype);

            return dbHelper.ExecuteProcedure("Web_LoadOrderBill");
        }
    }    
}
