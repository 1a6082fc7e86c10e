/*
 * Builds one page of a combination statistics detail report: DoQuery fills in default and fixed
 * query parameters, runs the stored procedure Web_CombinationStatTypeDetailQuery, then blanks
 * columns in each row according to its bill type. AddSummaryItems names the columns that receive
 * summary totals, and two of them depend on the foreign-currency setting.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer
{
    [Serializable]
    public class QueryCombinationStatDetailPagerSource : XWDbPagerDataSource
    {
        /// <summary>
        /// The caller's parameter object is kept as queryParams and later written to directly by
        /// DoQuery, so the caller sees those changes too.
        /// </summary>
        public QueryCombinationStatDetailPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // Sort and check fields are cleared on every query, so values supplied by the caller
            // for them are discarded.
            queryParams["sortfield"] = "";
            queryParams["checkCode"] = "";
            queryParams["checkName"] = "";
            if (!queryParams.ContainsKey("priceMode"))
            {
                queryParams["priceMode"] = "0";
            }
            // The comparison ignores case, so any casing of V3 forces stypeid to 00000.
            if (AppUtils.productName.ToLower() == "V3".ToLower())
            {
                queryParams["stypeid"] = "00000"; //云本部
            }
            queryParams["atypeid"] = queryParams.GetValue<string>("atypeid", "");
            queryParams.CheckSetValue("ptypeid", "");
            queryParams.CheckSetValue("btypeid", "00000");
            queryParams.CheckSetValue("dealbtypeid", "");
            queryParams.CheckSetValue("etypeid", "00001");
            queryParams.CheckSetValue("dtypeid", "00000");
            queryParams.CheckSetValue("parid", "");
            queryParams.CheckSetValue("atypeid", "");
            queryParams.CheckSetValue("waybillcode", "");
            queryParams.CheckSetValue("tel", "");
            queryParams.CheckSetValue("goodsnumber", "");
            queryParams.CheckSetValue("packway", "");
            queryParams.CheckSetValue("bzcomment", "");
            // Paging is always pinned to the first page, with a page size taken from
            // UserInfo.UserDeRowCount.
            queryParams["intPageNo"] = "1";
            queryParams["intPageSize"] = UserInfo.UserDeRowCount;
            queryParams["chvOperatorID"] = UserInfo.UserID;
            queryParams["PageNo"] = 1;
            queryParams["explain"] = queryParams.GetValue<string>("explain", "");
            queryParams["comment"] = queryParams.GetValue<string>("comment", "");
            queryParams["ptypeproperty"] = 0;
            queryParams["chrFlag"] = "2";

            // The procedure result goes through FormatData before it is returned, so the blanked
            // cells reach the pager as nulls.
            return FormatData(
                       AppUtilsFunction.ExecuteProcedure("Web_CombinationStatTypeDetailQuery", queryParams)
                   );

        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            items.Add("taxtotal");
            // ntotal and ntaxtotal are summed only when foreign currency is off.
            if (!SysData.IsForeignCurrency)
            {
                items.Add("ntotal");
                items.Add("ntaxtotal");
            }
            items.Add("costtotal");
            items.Add("taxge");
            items.Add("maoli");
            items.Add("atotal");
            items.Add("ptotal");
            items.Add("sharefee");

            items.Add("munitqty");
            items.Add("nbrcqty");        
        }

        /// <summary>
        /// Rows are changed in place and the same table is returned. For billtype 148, quantity,
        /// price, cost, tax and total cells are nulled and atotal is kept. For 149 the same cells
        /// are nulled and ptotal is kept. For any other type, only atotal and ptotal are nulled.
        /// </summary>
        private System.Data.DataTable FormatData(System.Data.DataTable table)
        {
            string billtype;
            foreach (System.Data.DataRow row in table.Rows)
            {
                // A DBNull billtype converts to an empty string, so that row goes to the else
                // branch.
                billtype = Convert.ToString(row["billtype"]);
                if (billtype == "148" || billtype == "149")
                {
                    row["qty"] = DBNull.Value;
                    row["price"] = DBNull.Value;
                    row["costprice"] = DBNull.Value;
                    row["maolilu"] = DBNull.Value;
                    row["maoli"] = DBNull.Value;
                    row["costtotal"] = DBNull.Value;
                    row["taxge"] = DBNull.Value;
                    row["taxtotal"] = DBNull.Value;
                    row["total"] = DBNull.Value;
                    if (billtype == "148")
                    {
                        row["ptotal"] = DBNull.Value;
                    }
                    else
                    {
                        row["atotal"] = DBNull.Value;
                    }
                }
                else
                {
                    row["atotal"] = DBNull.Value;
                    row["ptotal"] = DBNull.Value;
                }
            }
            return table;
        }

    }
}
