/*
 * Runs a balance query for the current user and reshapes its result for display. The constructor
 * keeps the page parameters, and DoQuery sends them with the user ID to the stored procedure
 * Web_ItemBalanceQuery. ProcessData then copies the result into an empty table with the same
 * columns, dropping rows whose itemnid is -1. FormatName indents the fullname of each kept row by
 * its leveal value.
 */
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System;
using System.Data;
using System.Data.SqlClient;

namespace CarpaServer.Account
{
    /// <summary>
    /// 科目余额表中查詢數據源類
    /// </summary>
    [Serializable]
    public class ItemBalanceDatasource : XWDbPagerDataSource
    {
        /// <summary>
        /// 構造科目余额表中數據源類
        /// </summary>
        /// <param name="pageParams">页面參數</param>
        public ItemBalanceDatasource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            // DoQuery reads its keys from queryParams later, so the page parameters must hold
            // every key it looks up.
            queryParams = pageParams;
        }
        /// <summary>
        /// 執行查詢
        /// </summary>
        /// <param name="dbHelper">數據庫訪問對象</param>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            //訪問數據库的參數
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            dbHelper.AddParameter("@stypeid", queryParams["stypeid"]);
            dbHelper.AddParameter("@itemIds", queryParams["itemids"]);
            dbHelper.AddParameter("@cid", queryParams["cid"]);
            dbHelper.AddParameter("@level", queryParams["level"]);
            // The bool flag is sent as the integer 1 or 0 rather than as a bool.
            dbHelper.AddParameter("@allLevel", (queryParams.GetValue<bool>("alllevel") ? 1 : 0));
            dbHelper.AddParameter("@startDate", queryParams["startdate"]);
            dbHelper.AddParameter("@endDate", queryParams["enddate"]);
            dbHelper.AddParameter("@noshowZero", (queryParams.GetValue<bool>("noshowzero") ? 1 : 0));
            dbHelper.AddParameter("@itemtypeid", queryParams["itemtypeid"]);

            // 執行訪問數據库獲取数据
            DataTable oldDt = dbHelper.ExecuteProcedure("Web_ItemBalanceQuery");
            //进行数据处理以满足查询要求
            return ProcessData(oldDt);
        }
        /// <summary>
        /// 对查询到的数据表进行数据处理以满足查询要求
        /// </summary>
        /// <param name="oldDt">数据库所得的原数据表</param>
        /// <returns>处理后的数据表</returns>
        private DataTable ProcessData(DataTable oldDt)
        {
            //克隆原数据库数据表结构
            DataTable dt = oldDt.Clone();

            //将原数据库数据表中数据行有选择性的加入到新数据表
            foreach (DataRow row in oldDt.Rows)
            {
                //去掉汇总行
                if (Convert.ToInt32(row["itemnid"]) != -1)
                {
                    // The new row must come from dt, because a row that belongs to oldDt cannot be
                    // added to another table.
                    DataRow newRow = dt.NewRow();
                    newRow.ItemArray = (object[])row.ItemArray.Clone();
                    //按级别整理名称格式
                    FormatName(ref newRow);
                    //加入到新数据表
                    dt.Rows.Add(newRow);
                }
            }

            // If every source row has itemnid -1, the result has the full column set but no rows.
            return dt;
        }
        /// <summary>
        /// 按级别在名称前加缩进
        /// </summary>
        /// <param name="row">纯数据的数据行</param>
        private void FormatName(ref DataRow row)
        {
            //取出级别
            int level = Convert.ToInt32(row["leveal"]);
            //构造表示级别的文本信息
            string prefix = "";
            // Two spaces are added per level: leveal 2 turns "Cash" into "    Cash", while 0 or a
            // negative value leaves the name unchanged.
            for (int i = 0; i < level; i++)
                prefix += "  ";//二个空格。
            //构造要求格式
            row["fullname"] = prefix + row["fullname"];
        }
    }
}
