/*
 * Passes page input and the current user to the stored procedure
 * Web_QueryPTypeSaleDistributeDetail, which returns one product's sales-distribution detail across
 * customers, and names the columns the pager totals. The constructor fills queryParams, which
 * DoQuery then reads.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
namespace CarpaServer.Stat
{
    /// <summary>
    /// 保留小数填充某商品各级客户销售分布详情
    /// </summary>
    [Serializable]
    public class FillPtypeSaleDisDetailDataSource : XWDbPagerDataSource
    {
        public FillPtypeSaleDisDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.FieldNameIgnoreCase = false;
            // queryParams is the same object as pageParams, so these writes also add keys to the
            // caller's hash.
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["TotalType"] = pageParams["nType"];
            queryParams["BaseTypeId"] = pageParams["strBaseId"];
            queryParams["showZero"] = 0;
            queryParams["btypeid"] = pageParams["btypeid"];

        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            //调用存储过程参数是显示零值为0（不显示）
            return AppUtilsFunction.ExecuteProcedure("Web_QueryPTypeSaleDistributeDetail", queryParams );
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("thqty");
            items.Add("mthqty");
            items.Add("qty");
            items.Add("mqty");
            items.Add("nbrcqty");  //磅差数量统计项
            // nsaletotal is totalled only when foreign currency is off; saletotal is always
            // totalled.
            if (!SysData.IsForeignCurrency)
            {
                items.Add("nsaletotal");
            }
            items.Add("saletotal");
            items.Add("nqty");
        }

    }
}
