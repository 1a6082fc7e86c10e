/*
 * Manages payment configurations of the AllInPay pay type. The page lists them through a paged
 * source that calls Gp_GetAllPayConfigInfo with that pay type and the current user. DeleteAllInPay
 * removes one entry by id through Gp_DelPayConfigInfo.
 */
using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;


namespace CarpaServer.Service
{
    [NeedLogin]
    public class AllInPayListService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["AllInPayDataSource"] = new AllInPayConfigInfoPagerSource();
        }

        /// <summary>
        /// 删除通联支付配置信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [WebMethod, NeedSyncProxy]
        public bool DeleteAllInPay(int id)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                try
                {
                    // The delete runs in its own transaction. Any exception rolls back and is
                    // reported as false instead of being thrown, so the caller never sees the
                    // cause.
                    dbHelper.BeginTransaction();
                    dbHelper.AddParameter("@id", id);
                    dbHelper.AddParameter("@paytype", PayType.AllInPay);
                    // The procedure's return value is not examined; success is judged only by
                    // whether an exception occurred.
                    dbHelper.ExecuteReturnValueProcedure("Gp_DelPayConfigInfo");
                    if (dbHelper.HasBegunTransaction)
                        dbHelper.CommitTransaction();
                    return true;
                }
                catch (Exception)
                {
                    if (dbHelper.HasBegunTransaction)
                        dbHelper.RollbackTransaction();
                    return false;
                }

            }

        }
    }

    /// <summary>
    ///  通联支付数据源
    /// </summary>
    [System.Serializable]
    public class AllInPayConfigInfoPagerSource : XWDbPagerDataSource
    {
        #region 构造、析构及Init函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public AllInPayConfigInfoPagerSource()
            : base(UserInfo.ConnectionString)
        {
            // The pay type is stored in queryParams here and bound from there in DoQuery.
            queryParams["paytype"] = PayType.AllInPay;
        }

        #endregion

        #region 基类函数重写

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Parameters are bound on the pager's helper one by one, not passed as a hash to the
            // procedure.
            dbHelper.AddParameter("@paytype", queryParams["paytype"]);
            dbHelper.AddParameter("@chvOperatorId", UserInfo.UserID);
            return dbHelper.ExecuteProcedure("Gp_GetAllPayConfigInfo");
        }

        #endregion
    }
}
