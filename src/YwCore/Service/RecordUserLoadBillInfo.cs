/*
 * Keeps one LoadBillForOperator row per user, bill page url and load type, holding a start date
 * and a load state. getUserConfigInfo reads the current user's row and falls back to defaults.
 * SaveUserConfigDataInfo inserts, updates or deletes that row.
 */
using System.Linq;
using Carpa.Web.Script;

namespace CarpaServer.Service
{
    /// <summary>
    /// 记录用户加载单据的方式以及加载时间【记录每个用户每个单据每次的设置】
    /// </summary>
    public static class RecordUserLoadBillInfo
    {
        /// <summary>
        /// 获取用户加载某个单据的配置信息
        /// </summary>
        /// <param name="loadbilltype">加载单据类型(保存时 / 审核时)</param>
        /// <param name="url">单据页面对应的url地址【同时也作为加载某个单据的唯一类型】</param>
        /// <returns></returns>
        public static IHashObject getUserConfigInfo(string loadbilltype, string url)
        {
            // With no row, the defaults are an empty begindate, loadbillstate "2" and ischecked
            // false. A matching row replaces the first two and sets ischecked to true, so callers
            // can tell a saved setting from the defaults.
            IHashObject hash = new HashObject();
            hash["begindate"] = "";
            hash["loadbillstate"] = "2";
            hash["ischecked"] = false;
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@etypeid", UserInfo.UserID);
                dbHelper.AddParameter("@url", url);
                dbHelper.AddParameter("@loadbilltype", loadbilltype);
                // The lookup uses the same user, url and load type key that SaveUserConfigDataInfo
                // updates and deletes on.
                var dRow = dbHelper.ExecuteFirstRowSQL(@"select top 1 * from LoadBillForOperator where url = @url and etypeid = @etypeid and LoadBillType = @loadbilltype");
                if (dRow != null)
                {
                    hash["begindate"] = dRow["begindate"];
                    hash["loadbillstate"] = dRow["loadbillstate"];
                    hash["ischecked"] = true;
                }
            }
            return hash;
        }

        /// <summary>
        /// 保存用户单据配置信息
        /// </summary>
        /// <param name="url"></param>
        /// <param name="loadbilltype"></param>
        /// <param name="begindate"></param>
        /// <param name="loadbillstate"></param>
        /// <param name="nflag">1添加编辑,0删除</param>
        public static void SaveUserConfigDataInfo(string url, string loadbilltype, string begindate, string loadbillstate, string nflag)
        {
            // Each call opens its own connection and runs one statement for the current user.
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@url", url);
                dbHelper.AddParameter("@etypeid", UserInfo.UserID);
                dbHelper.AddParameter("@begindate", begindate);
                dbHelper.AddParameter("@loadbilltype", loadbilltype);
                dbHelper.AddParameter("@loadbillstate", loadbillstate);

                string sqlstr = string.Empty;
                // nflag "1" updates the existing row for this user, url and load type, or inserts
                // one if none exists; any other value, such as "0", deletes that row.
                if (nflag == "1")
                {
                    sqlstr = @"
                    if exists(select top 1 1 from LoadBillForOperator where etypeid = @etypeid and Url = @Url and loadbilltype = @loadbilltype)
                        update  LoadBillForOperator
                        set     BeginDate = @begindate,                                
                                loadbillstate = @loadbillstate
                        where   etypeid = @etypeid
                                AND Url = @Url 
                                AND loadbilltype = @loadbilltype                               
                    else
                        insert into LoadBillForOperator
                        (
                            etypeid,Url,BeginDate,loadbilltype,loadbillstate
                        )values(
                            @etypeid,@Url,@begindate,@loadbilltype,@loadbillstate
                        )";
                }
                else
                {
                    sqlstr = @"delete from LoadBillForOperator
                                where   etypeid = @etypeid
                                AND Url = @Url 
                                AND loadbilltype = @loadbilltype   
                    ";
                }
                int re = dbHelper.ExecuteNonQuerySQL(sqlstr);
            }
        }
    }
}
