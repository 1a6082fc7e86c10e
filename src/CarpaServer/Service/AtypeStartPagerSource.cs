/*
 * Returns item opening balances for a pager by running a stored procedure with the caller's
 * parameters. The constructor fills a default stypeid. DoQuery adds the current operator id and
 * chooses Web_GetItemsIni, or Web_GetItemsIniV3 when SysData.IfSType is false. It keeps the result
 * in dt and returns it, and the summary row totals the total column.
 */
using System;
using System.Data;
using System.Web;
using CarpaServer.Base;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Service
{
    [Serializable]
    public class AtypeStartPagerSource : XWDbPagerDataSource
    {
        /// <summary>
        /// Excluded from serialization, so after the pager is deserialized dt is null until a query
        /// fills it again.
        /// </summary>
        [NonSerialized]
        DataTable dt = null;
        public AtypeStartPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {

            try
            {
                queryParams["operatorid"] = UserInfo.UserID;
                string proc = "Web_GetItemsIni";
                if (!SysData.IfSType)
                    proc = "Web_GetItemsIniV3";
                dt = AppUtilsFunction.ExecuteProcedure(proc, queryParams);
                return dt;
            }
            catch (Exception)
            {

                // Any failure in the procedure call is replaced by this error message, and the
                // null return below is reached only if CheckError returns.
                BaseUtils.CheckError(true, " 读取项目期初错误！");
            }
            return null;
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("total");
        }

        #region Gp_qrAccountAll_FixedAssets_New 固定资产期初
        private void Gp_qrAccountAll_FixedAssets_New()
        {
            queryParams["cFlag"] = "0";
            queryParams["szPeriod"] = "00";
            queryParams.CheckSetValue("parid", UserInfo.PublicManCty);
            queryParams.CheckSetValue("stypeid", "");
            if (queryParams["parid"].ToString() == "0000")
            {
                queryParams["parid"] = "0000100002";
            }
            dt = AppUtilsFunction.ExecuteProcedure("Gp_qrAccountAll_FixedAssets_New", queryParams);
        }
        #endregion

        #region gp_qrAccountAll 存货库存期初
        private void gp_qrAccountAll()
        {
            queryParams["cFlag"] = "1";
            queryParams["szPeriod"] = "00";
            queryParams.CheckSetValue("stypeid", "");
            dt = AppUtilsFunction.ExecuteProcedure("gp_qrAccountAll", queryParams);
        }
        #endregion

        #region Web_QueryATypeZwIni 科目余额期初
        private void Web_QueryATypeZwIni()
        {
            queryParams["ATypeId"] = queryParams["parid"];
            queryParams.CheckSetValue("stypeid", "");
            dt = AppUtilsFunction.ExecuteProcedure("Web_QueryATypeZwIni", queryParams);
        }
        #endregion
        private void ExpExecuteSql()
        {
            // Total sums Total00 over the parid row and every descendant whose typeid starts with
            // parid (for parid "0001", also "000101"), limited to the STypeIDs that
            // F_GetAllManagerBaseTypeId returns for stypeid and the user.
            dt = AppUtilsFunction.ExecuteSQL(string.Format(@"select a.typeid,a.name as fullname,a.usercode,Total=(select sum(b.Total00) from AType_Total b where b.ATypeID like a.typeid+'%' and b.STypeID in (SELECT typeid FROM F_GetAllManagerBaseTypeId('{0}',11,'{1}')"
    + "\r\n)), a.sonnum from atype a  where deleted=0 and typeID='{2}'", SqlText(queryParams["stypeid"]), SqlText(UserInfo.UserID), SqlText(queryParams["parid"])));
            foreach (DataRow dr in dt.Rows)
            {
                // A node with no matching AType_Total rows gets a null sum, which is stored here
                // as 0.
                if (dr["total"] == DBNull.Value)
                    dr["total"] = 0;
            }
        }

        /// <summary>
        /// Doubles single quotes so the value fits inside a quoted SQL literal, and a null value
        /// becomes an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
