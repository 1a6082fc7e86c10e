/*
 * Backs the settings page for one payment-account record with pay type PayType.AllInPay, and for
 * the POS machines bound to it. Initialize checks operatetype: "1" means a new record, where
 * nothing is loaded and id stays -1; any other value loads the record and its POS list by the
 * page's id. Both paths then load, as comma-joined strings, the user codes and full names of the
 * other records of pay type 3, so the page can block a duplicate account number. Save runs a
 * permission check, a null check and a branch-scope check, then calls the save procedure in a
 * transaction and clears the system cache. The other web methods clear a record's POS bindings or
 * report which record of a given pay type a POS is already bound to.
 */
using System;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.Ajax;
using CarpaServer.Vch;
using CarpaServer.XiWa;
using System.Web.SessionState;
using System.Web.Security;
using System.Net.Mail;
using CarpaServer.Common;
using Carpa.Web.Script;
using Carpa.Web.Ajax;

#region 摘 要：天通PAY支付的相关信息

namespace CarpaServer.Service
{
    public class AllInPayService : Carpa.Web.Ajax.PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            Context["operatetype"] = PageParams.GetValue<string>("operatetype", string.Empty);
            // isA8 is true only when the product name, upper-cased, is exactly "A8".
            Context["isA8"] = AppUtils.productName.ToUpper() == "A8";

            // -1 means "no record to exclude". GetAllUsercodeFullname uses it to choose between
            // its two queries.
            int id = -1;
            IHashObject allinPayConfig;
            // Only the exact string "1" selects the add path. An empty, missing or any other value
            // falls through to the edit path.
            if (!string.IsNullOrEmpty(PageParams.GetValue<string>("operatetype", string.Empty)) && PageParams.GetValue<string>("operatetype", string.Empty) == "1")   //添加天通PAY支付
            {
                Context["ShowBuildButton"] = true;
                Context["ShowPublickey"] = true;
                Context["ShowPrivatekey"] = true;
                Context["AllInPayConfigInfo"] = null;
                Context["AllInPayPOSDataSource"] = null;
                // A new record starts with alipaysigntype "2" on the page.
                Context["alipaysigntype"] = "2";
            }
            else  //修改天通PAY支付
            {
                allinPayConfig = GetAllInPayConfigInfo();
                // A missing record or an empty public key counts as not yet set up: the build
                // button is shown and both keys are hidden. Once a public key exists, the keys are
                // shown and the build button is hidden.
                if (allinPayConfig == null || allinPayConfig.GetValue<string>("publickey", string.Empty) == string.Empty)
                {
                    Context["ShowBuildButton"] = true;
                    Context["ShowPublickey"] = false;
                    Context["ShowPrivatekey"] = false;
                }
                else
                {
                    Context["ShowBuildButton"] = false;
                    Context["ShowPublickey"] = true;
                    Context["ShowPrivatekey"] = true;
                }

                Context["AllInPayConfigInfo"] = allinPayConfig;
                Context["AllInPayPOSDataSource"] = GetPOSPayConfigInfo();
                // The page id is parsed to an int so that the duplicate lookup below leaves this
                // record out of the list.
                id = Convert.ToInt32(PageParams["id"]);
            }

            // This is the same test that Save uses: user "00001", or either the add or the edit
            // limit, enables the page.
            Context["IsEnabled"] = (UserInfo.UserID == "00001" || Limit.LIMIT_ALLINPAYSET_ADD || Limit.LIMIT_ALLINPAYSET_EDIT);
            
            Context["operatetype"] = PageParams.GetValue<string>("operatetype", string.Empty);

            //已录入的该商户号与商户用户信息：是用来限制不能录入同一商户号
            DataTable dt = GetAllUsercodeFullname(id, 3);
            // Row 0 holds the user codes and row 1 the full names, in UNION ALL order. If no other
            // records exist, STUFF yields NULL, and DBNull.ToString() gives an empty string.
            Context["allusercode"] = dt.Rows[0][0].ToString() ?? string.Empty;
            Context["allfullname"] = dt.Rows[1][0].ToString() ?? string.Empty;
        }

        /// <summary>
        /// 查询天通PAY配置的相关信息
        /// </summary>
        /// <returns></returns>
        private IHashObject GetAllInPayConfigInfo()
        {
            // Only the first row of the procedure result is converted into a hash. The caller
            // checks that hash for null and for an empty publickey.
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@PayType", PayType.AllInPay);
                dbHelper.AddParameter("@ID", PageParams["id"]);
                return BillUtils.ConvertHashFromRow(dbHelper.ExecuteProcedure("Gp_GetPayConfigInfoByID").Rows[0]);
            }
        }

        /// <summary>
        /// 保存天通PAY配置信息
        /// </summary>
        /// <param name="config"></param>
        [WebMethod]
        public void Save(IHashObject config)
        {
            // The permission test comes first, so a user without rights is refused before anything
            // else is looked at.
            AppUtils.CheckError(!(UserInfo.UserID == "00001" || Limit.LIMIT_ALLINPAYSET_ADD || Limit.LIMIT_ALLINPAYSET_EDIT), "您没有天通PAY支付设置的权限，不能执行该操作！");
            AppUtils.CheckError(config == null, "请先录入天通PAY支付信息后重试！");

            // The branch list is checked against the user's managed branches before the connection
            // and transaction are opened.
            CheckStypeLimitForSave(config.GetValue<string>("stypeid"));

            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // The save procedure runs inside this transaction. Commit or rollback happens only
                // when HasBegunTransaction shows it is still open.
                dbHelper.BeginTransaction();

                try
                {
                    dbHelper.AddParameter("@ID", config.GetValue<int>("id"));
                    dbHelper.AddParameter("@PID", config.GetValue<string>("pid", string.Empty));
                    dbHelper.AddParameter("@APPID", config.GetValue<string>("appid", string.Empty));
                    // The entered private key goes into @KeyWord, while @KeyWordPublic is always
                    // passed empty.
                    dbHelper.AddParameter("@KeyWord", config.GetValue<string>("privatekey", string.Empty));
                    dbHelper.AddParameter("@PayType", PayType.AllInPay);
                    dbHelper.AddParameter("@KeyWordPublic", string.Empty);
                    dbHelper.AddParameter("@UserCode", config.GetValue<string>("usercode", string.Empty));
                    dbHelper.AddParameter("@FullName", config.GetValue<string>("fullname", string.Empty));
                    // With branches disabled, the record is always tied to branch "00001",
                    // whatever was entered.
                    dbHelper.AddParameter("@stypeidlist", SysData.IfSType ? config.GetValue<string>("stypeid", string.Empty) : "00001");
                    // @BankCardID is only added when nid is non-empty. The string is then parsed
                    // with Convert.ToInt32, so a non-numeric nid throws and ends up in the catch
                    // below.
                    if (!string.IsNullOrEmpty(config.GetValue<string>("nid", string.Empty)))
                    {
                        dbHelper.AddParameter("@BankCardID", Convert.ToInt32(config.GetValue<string>("nid")));
                    }
                    dbHelper.AddParameter("@Comment", config.GetValue<string>("comment", string.Empty));
                    // Every save passes IsDefault 0 and alipaysigntype "9", whatever the page
                    // held.
                    dbHelper.AddParameter("@IsDefault", 0);
                    dbHelper.AddParameter("@posidlist", config.GetValue<string>("posidlist", string.Empty));
                    dbHelper.AddParameter("@alipaysigntype", "9");

                    dbHelper.ExecuteReturnValueProcedure("GP_SavePayConfigInfo");

                    if (dbHelper.HasBegunTransaction) dbHelper.CommitTransaction();

                    // The cache is cleared only after a successful commit, so later reads pick up
                    // the new settings.
                    SysData.InvalidateAllCache();
                }
                catch
                {
                    // Any failure rolls back and replaces the original exception with one generic
                    // message, so the underlying cause is not shown to the user.
                    if (dbHelper.HasBegunTransaction) dbHelper.RollbackTransaction();
                    AppUtils.CheckError(true, "录入天通PAY支付信息失败，请重试！");
                }
            }
        }

        /// <summary>
        /// 限制保存的时候，验证选择的分支机构是否超出了操作员的权限范围
        /// </summary>
        /// <param name="stypeid">录入的机构字符串</param>
        private void CheckStypeLimitForSave(string stypeid)
        {
            // f_split breaks the comma list into rows, and the query looks for any id that is not
            // among those F_GetAllManagerBaseTypeId returns for this user with 11. For example,
            // with "00001,00002", where the user does not manage 00002, one row comes back and the
            // save is refused. Single quotes are doubled, and a null stypeid is treated as an
            // empty string.
            string sql = string.Format(@"select top 1 1 from dbo.f_split('{0}',',') 
	                            where a not in (select TypeId from F_GetAllManagerBaseTypeId('',11,'{1}'))", (stypeid ?? string.Empty).Replace("'", "''"), UserInfo.UserID);
            IHashObject row = AppUtilsFunction.SelectFirstRow(sql);
            // Only a non-null, non-empty row means an out-of-scope branch was found. No row means
            // every entered branch is allowed.
            AppUtils.CheckError(row != null && row.Count != 0, "适用分支机构超出您的权限范围，不能执行该操作！");
        }


        /// <summary>
        /// 获取pos配置信息
        /// </summary>
        /// <returns></returns>
        private DataTable GetPOSPayConfigInfo()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@PayType", PayType.AllInPay);
                dbHelper.AddParameter("@ID", PageParams["id"]);
                // Returns the whole POS table for the record. For a new record, Initialize never
                // calls this and puts null in the context.
                return dbHelper.ExecuteProcedure("Gp_GetPOSPayConfigInfoByID");
            }
        }

        /// <summary>
        /// 清空POS机设置
        /// </summary>
        /// <param name="paycongfigid"></param>
        [WebMethod]
        public void ClearPosConfigInfo(string paycongfigid)
        {
            // An empty id gives an error message and no database call.
            if (!string.IsNullOrEmpty(paycongfigid))
            {
                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {
                    //清空POSPayConfigInfo中当前PayConfigInfoID所有记录
                    dbHelper.AddParameter("@ID", Convert.ToInt32(paycongfigid));
                    dbHelper.ExecuteReturnValueProcedure("Gp_ClearPosConfigInfoByID");
                }
            }
            else
            {
                AppUtils.CheckError(true, "当前账户信息有误，请稍后重试！");
            }
        }

        /// <summary>
        /// 检查pos机是否在其他支付有配置
        /// </summary>
        /// <param name="posid">POS机ID</param>
        /// <param name="paytype">支付类型</param>
        [WebMethod, NeedSyncProxy]
        public IHashObject CheckPosPayRelation(int posid, int paytype)
        {
            // With no match, an empty HashObject is returned, not null. With a match, the first
            // row's id and fullname are returned.
            IHashObject result = new HashObject();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // posid and paytype are ints, so formatting them into the SQL can only put in
                // numbers. The WHERE test on B.PayType keeps only rows that have a matching
                // PayConfigInfo.
                string sql = string.Format("SELECT B.ID as 'id',B.FullName as 'fullname' " +
                    "FROM POSPayConfigInfo A " +
                    "LEFT JOIN PayConfigInfo B " +
                    "ON A.PayConfigID=B.ID " +
                    "WHERE A.PosID={0} AND B.PayType={1}", posid, paytype);
                DataTable dt = dbHelper.ExecuteSQL(sql);
                if (dt.Rows.Count > 0)
                {
                    result = BillUtils.ConvertHashFromRow(dt.Rows[0]);
                }
            }
            return result;
        }

        /// <summary>
        /// 返回已录入的收款账户，账户信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="paytype">支付类型</param>
        /// <returns></returns>
        private DataTable GetAllUsercodeFullname(int id, int paytype)
        {
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                string sql = string.Empty;
                // When id is not -1, the record being edited is left out, so its own code does not
                // count as a duplicate. STUFF strips the leading comma from the FOR XML PATH
                // result, so rows "A" and "B" give ",A,B" and then "A,B". Both parts sort by ID,
                // so codes and names line up by position.
                if (id != -1)
                {
                    sql = string.Format(@"SELECT STUFF((SELECT ',' + UserCode FROM PayConfigInfo WHERE PayType={0} AND ID<>{1} ORDER BY ID FOR xml path('')),1,1,'') UNION ALL SELECT STUFF((SELECT ',' + FullName FROM PayConfigInfo WHERE PayType={0} AND ID<>{1} ORDER BY ID FOR xml path('')),1,1,'')", paytype, id);
                }
                else
                {
                    sql = string.Format(@"SELECT STUFF((SELECT ',' + UserCode FROM PayConfigInfo WHERE PayType={0} ORDER BY ID FOR xml path('')),1,1,'') UNION ALL SELECT STUFF((SELECT ',' + FullName FROM PayConfigInfo WHERE PayType={0} ORDER BY ID FOR xml path('')),1,1,'')", paytype);
                }
                return db.ExecuteSQL(sql);
            }
        }

    }
}
#endregion
