/*
 * Supplies rows of commonly used voucher templates to a paged data source. The constructor stores
 * the caller's filter hash, and DoQuery, the override the base data source runs, builds one SQL
 * SELECT from that hash and executes it. The query joins Ac_Voucher_Commonly to the branches
 * returned by F_GetManSTypeAll for the current user, skipping deleted branches. It also joins
 * Ac_Voucher_Group to get the voucher type name. Filters on bill code, voucher type and comment
 * are added only when their keys are present and non-empty.
 */
namespace CarpaServer.Common
{
    using System;
    using LiWoSon.SDIP.Utils;
    using System.Data;  
    using System.Text;
    using Carpa.Web;
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;
    using Carpa.Utils.Script;
    /// <summary>
    /// 凭证常用拉单数据源（三次开发）
    /// </summary>
    [Serializable]//序列化
    public class QueryVoucherCommonlyPagerSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="pageParams"></param>
        public QueryVoucherCommonlyPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // Kept for DoQuery, which reads only the lowercase keys billcode, vgid and fcomment
            // from it.
            this.queryParams = pageParams;
            
        }
        /// <summary>
        /// 查询实现
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable retnDt = new DataTable();
            StringBuilder  retnSQl= new StringBuilder();
            // WHERE 1=1 lets each optional filter below start with AND, whether or not another
            // filter came first. The current user's ID is passed to F_GetManSTypeAll, so that
            // function's rows decide which branches' vouchers join in.
            retnSQl.Append(string.Format(@"SELECT BillCode,
                               BillName,
                               STypeId,--分支机构ID
                               s.UserCode,--分支机构编码
                               s.FullName,--分支机构名称
                               avc.VgId,--凭证类型ID
                               vg.FullName AS VgName,--凭证类型名称
                               BillNumberId,
                               AttachFileCount,
                               ETypeId,
                               FYear,
                               FPeriod,
                               FCreditTotal,
                               FDebitTotal,
                               FEntryCount,
                               FModifyTime,
                               FComment
                        FROM   Ac_Voucher_Commonly avc
                        INNER JOIN F_GetManSTypeAll('{0}') s ON avc.STypeId = s.TypeId AND s.deleted<>1 
                        INNER JOIN Ac_Voucher_Group vg ON vg.VgId= avc.VgId WHERE 1=1 ", UserInfo.UserID));
            //附加条件
            if (queryParams.ContainsKey("billcode") && !string.IsNullOrEmpty(queryParams.GetValue<string>("billcode")))
            {
                // Single quotes are doubled, so AB'1 becomes AB''1 inside the quoted literal. A
                // missing key or an empty value adds no condition.
                retnSQl.Append(string.Format(@" AND avc.BillCode='{0}'",queryParams.GetValue<string>("billcode").Replace("'", "''")));
            }
             if (queryParams.ContainsKey("vgid") && !string.IsNullOrEmpty(queryParams.GetValue<string>("vgid")))
            {
                // This uses the same quoting rule as the bill code filter, so an empty vgid leaves
                // every voucher type in the result.
                retnSQl.Append(string.Format(@" AND avc.VgId='{0}'",queryParams.GetValue<string>("vgid").Replace("'", "''")));
            }
             if (queryParams.ContainsKey("fcomment") && !string.IsNullOrEmpty(queryParams.GetValue<string>("fcomment")))
            {
                // This is an exact comparison, so only rows whose comment equals the whole value
                // are returned.
                retnSQl.Append(string.Format(@" AND avc.fcomment='{0}'", queryParams.GetValue<string>("fcomment").Replace("'", "''")));
            }
        
            // The finished statement runs through AppUtilsFunction.ExecuteSQL. No ORDER BY is
            // added, so the database decides the row order.
            retnDt =AppUtilsFunction.ExecuteSQL(retnSQl.ToString());      

            return retnDt;
        }
        /// <summary>
        /// 加附加列
        /// </summary>
        /// <param name="info"></param>
        public void ExpandColumn(ColumnExpandInfo info)
        {

        }
    }
}
