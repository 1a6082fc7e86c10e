/*
 * Runs the coupon usage report for one database through a single web method on a PageService class
 * marked NoNeedLogin. The caller's JSON filter string is deserialized into a HashObject, and each
 * filter is passed as a named parameter to the stored procedure Web_QueryPosCouponReport. The
 * procedure's DataTable is returned. An empty connection string or any exception returns null, so
 * callers cannot tell the two cases apart.
 */
using Carpa.Web.Script;
using System.Data;
using Carpa.Web.Ajax;

namespace CarpaServer.Pos
{
    [NoNeedLogin]
    public class CouponReportQueryService : PageService
    {
        //查询优惠券使用明细
        /// <summary>
        /// 查询优惠券使用明细
        /// </summary>
        [WebMethod]
        public DataTable GetCouponInfo(string database, string eid, string queryparamjson)
        {
            string connstr = PosLoginService.GetConnectionString(database);
            // An empty connection string ends the call before a DbHelper is created, so the
            // finally block below has nothing to dispose.
            if (connstr == "")
            {
                return null;
            }

            DbHelper db = new DbHelper(connstr);
            try
            {
                //构建查询参数
                HashObject queryparam = JavaScriptSerializer.CreateInstance().Deserialize<HashObject>(queryparamjson);
                string startdate = queryparam.GetValue<string>("startdate", "");
                string enddate = queryparam.GetValue<string>("enddate", "");
                string coupontype = queryparam.GetValue<string>("coupontype", "");
                string couponusercode = queryparam.GetValue<string>("couponusercode", "");
                // Missing keys default to empty strings and posid 0, and these reach the procedure
                // unchanged.
                int posid = queryparam.GetValue<int>("posid", 0);
                db.AddParameter("@startdate", startdate);
                db.AddParameter("@enddate", enddate);
                db.AddParameter("@coupontype", coupontype);
                db.AddParameter("@couponusercode", couponusercode);
                // The operator filter comes from the eid argument, not from the JSON.
                db.AddParameter("@operator", eid);
                db.AddParameter("@posid", posid);

                //构建查询
                return db.ExecuteProcedure("Web_QueryPosCouponReport");
            }
            catch (System.Exception)
            {
                return null;
            }
            finally
            {
                // Disposal runs on both the success path and the exception path.
                if (db != null)
                    db.Dispose();
            }

        }
    }
}
