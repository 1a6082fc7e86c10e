/*
 * Serves the repair-bill query page and two static helpers for its detail view. DoQuery passes the
 * current user and four page values by position to Web_QueryWxBill. getJJ reads one line's
 * product, bill and contact details, using wx_bill_jiejian when flag is "0" and wx_bill_call
 * otherwise. getState maps that line's state number to a label under the same flag rule, so
 * callers should give both methods the same flag.
 */
using System;
using System.Data;
using Carpa.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;




namespace CarpaServer.Repair
{
  
    /// <summary>
    /// 未修理查询 DataSource
    /// </summary>
    [Serializable]
    public class WxBillListPagerSource : XWDbPagerDataSource
    {
        public WxBillListPagerSource(IHashObject pageParams) : 
                base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The timeout is raised to 2000 before the call so that a slow run of the procedure is
            // not cut off early.
            dbHelper.CommandTimeout = 2000;
            // Arguments are positional, so their order must match the procedure's parameter list:
            // user, billnumberid, ptypeid, id, flag.
            DataTable result = dbHelper.ExecuteProcedure("Web_QueryWxBill"
                                                        , UserInfo.UserID
                                                         , queryParams["billnumberid"]
                                                         , queryParams ["ptypeid"]
                                                         , queryParams["id"]
                                                         , queryParams["flag"]
                                                         ) ;
            return result;
        }

        public static IHashObject getJJ(string billnumberid,string ptypeid,string id,string flag)
        {
            IHashObject hb = new HashObject();
            // Opens its own helper, separate from the pager's, and disposes of it before
            // returning.
            using (DbHelper db = AppUtils.CreateDbHelper() ) 
            {
                db.AddParameter("@billnumberid", billnumberid);
                db.AddParameter("@id", id);
                db.AddParameter("@ptypeid", ptypeid);
                // Only the string "0" selects the jiejian query; null or any other value selects
                // the call query. Only the first query returns btypeid and etypeid, so callers
                // must not expect those keys when flag is not "0".
                if (flag == "0")
                {
                    hb = db.SelectFirstRow(@"select p.usercode,p.fullname,b.billdate,b.billcode,bt.fullname as bfullname,bt.typeid as btypeid,b.linkman,isnull(e.typeid,'') as etypeid,b.linktel,isnull(e.fullname,'') as efullname,a.state from Billindex b
                    INNER JOIN wx_bill_jiejian a ON a.billnumberid =b.billnumberid 
                    INNER JOIN btype bt on b.dealbtypeid=bt.typeid
                    INNER JOIN Ptype p on a.ptypeid=p.typeid
                    LEFT JOIN Employee e on a.etypeid=e.typeid
                    WHERE a.billnumberid=@billnumberid and a.id=@id and a.ptypeid=@ptypeid");
                }
                else
                {
                    hb = db.SelectFirstRow(@"select p.usercode,p.fullname,b.billdate,b.billcode,bt.fullname as bfullname,b.linkman,b.linktel,isnull(e.fullname,'') as efullname,a.state from Billindex b
                    INNER JOIN wx_bill_call a ON a.billnumberid =b.billnumberid 
                    INNER JOIN btype bt on b.dealbtypeid=bt.typeid
                    INNER JOIN Ptype p on a.ptypeid=p.typeid
                    LEFT  JOIN Employee e on a.etypeid=e.typeid
                    WHERE a.billnumberid=@billnumberid and a.id=@id and a.ptypeid=@ptypeid");
                }
            }
            return hb;

        }
        public static string getState(int state,string flag)
        {
            string StateName = "";
            // Follows the same flag rule as getJJ: "0" allows states 0 to 5, anything else allows
            // 0 and 1. Example: state 3 with flag "1" falls to the default and gives an empty
            // string.
            if (flag == "0")
            {
                switch (state)
                {
                    case 0 :
                        StateName = "待修理";
                        break ;
                    case 1 :
                        StateName = "已换机";
                        break ;
                    case 2:
                        StateName = "维修完成";
                        break;
                    case 3:
                        StateName = "已送修";
                        break;
                    case 4:
                        StateName = "已送修返回";
                        break;
                    case 5:
                        StateName = "已取件";
                        break;
                    default :
                        StateName = "";
                        break ;
                }
            }
            else
            {
                switch (state)
                {
                    case 0:
                        StateName = "待上门维修";
                        break;
                    case 1:
                        StateName = "已上门维修";
                        break;
                    default:
                        StateName = "";
                        break;
                }
            }
            return StateName;
        }
    }




}
