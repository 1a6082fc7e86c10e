/*
 * Pages the results of the Web_VipSale stored procedure for the current user, who is added as
 * OperatorID to the caller's parameters at construction. DoQuery runs the procedure, returns an
 * empty result as it is, and otherwise rebuilds it row by row, replacing each 'я' in serial with a
 * comma and trimming commas from both ends. The qty and costtotal columns are totalled.
 */
using System;
using System.Data;
using System.Linq;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Logic;

namespace CarpaServer.QP.Nvip
{
    [Serializable]
    public class VipSaleSum : XWDbPagerDataSource
    {
        public VipSaleSum(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // queryParams is the same object the caller passed, so pageParams gains this entry
            // too.
            queryParams["OperatorID"] = UserInfo.UserID;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable result = AppUtilsFunction.ExecuteProcedure("Web_VipSale", queryParams);
            if (result.Rows.Count == 0)
            {
                return result;
            }
            return GetResultTable(result);
        }
        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("costtotal");

        }

        #region 私有方法
        /// <summary>
        /// 获取转移后结果数据表
        /// </summary>
        /// <param name="dt">转移前结果</param>
        /// <returns></returns>
        private DataTable GetResultTable(DataTable dt)
        {
            DataTable dtRes = dt.Clone();
            dtRes.Clear();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                if (!String.IsNullOrEmpty(dr["serial"].ToString()) && dr["serial"].ToString().Contains("я"))
                {
                    // Example: "яAяBя" becomes ",A,B,", then the trims leave "A,B".
                    dr["serial"] = dr["serial"].ToString().Replace('я', ',').TrimEnd(',').TrimStart(',');
                }
                // A DataRow already owned by dt cannot be added to another table, so its values
                // are copied into a new row.
                dtRes.Rows.Add(dr.ItemArray);
            }
            return dtRes;
        } 
        #endregion
    }
}
