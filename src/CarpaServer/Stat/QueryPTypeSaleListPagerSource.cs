/*
 * Builds a paged sales-distribution report that breaks a query down across one kind of base
 * entity, chosen by the nflag parameter. The constructor fills queryParams and uses nflag to pick
 * both the stored procedure and the filter id to pass to it. DoQuery runs that procedure, asking
 * for every row when reporting and for 10 otherwise. AddSummaryItems and ExpandColumn both read
 * the result through QueryData and TableColumnCount. ExpandColumn groups the entity columns into
 * threes for display, and AddSummaryItems totals all columns from index 3 on and adds a count from
 * GP_GetBaseCount.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Service;

namespace CarpaServer.Stat
{
    /// <summary>
    /// 各销售统计汇总明细视图数据源 
    /// </summary>
    [Serializable]
    public class QueryPTypeSaleListPagerSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        /// <summary>
        /// queryParams is set to the caller's pageParams object itself, so every value written
        /// below is written into the caller's hash as well.
        /// </summary>
        public QueryPTypeSaleListPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            FieldNameIgnoreCase = false;

            queryParams = pageParams;
            // These fixed values always overwrite whatever the caller supplied under the same
            // keys.
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["bpageno"] = 1;
            queryParams["showZero"] = 0;

            queryParams["isPrint"] = null;
            queryParams["unitconvert"] = 3;
            
            queryParams["sort"] = pageParams.GetValue<string>("sort", "");
            queryParams["ck"] = pageParams.GetValue<int>("ck", 1); //默认包含未审核的数量     
            // If nflag is missing or is not one of the five codes, the constructor sets neither
            // strprocname nor strbasetypeid, yet DoQuery and AddSummaryItems both read them.
            switch (queryParams.GetValue<string>("nflag", ""))
            { 
                case "B":
                    //往来单位
                    queryParams["strprocname"] = "Web_BTypeSaleDist";
                    queryParams["strbasetypeid"] = queryParams.GetValue<string>("dealbtypeid", "");
                    break;
                case "D":
                    //部门
                    queryParams["strprocname"] = "Web_DepartmentSaleDist";
                    queryParams["strbasetypeid"] = queryParams.GetValue<string>("dtypeid", "");
                    break;
                case "K":
                    //仓库
                    queryParams["strprocname"] = "Web_StockSaleDist";
                    queryParams["strbasetypeid"] = queryParams.GetValue<string>("ktypeid", "");
                    break;
                case "E":
                    //业务员
                    queryParams["strprocname"] = "Web_EmployeeSaleDist";
                    queryParams["strbasetypeid"] = queryParams.GetValue<string>("etypeid", "");
                    break;
                case "AREA":
                    //地区
                    queryParams["strprocname"] = "Web_AreaSaleDist";
                    queryParams["strbasetypeid"] = queryParams.GetValue<string>("areatypeid", "");
                    break;
            }
        }

        protected override DataTable DoQuery(DbHelper dbHelper) {
            // When reporting, bCount 9999999 with page 1 fetches everything in one call; on screen
            // bCount is 10 and bpageno stays at whatever value is current.
            if (IsReporting){
                queryParams["bCount"] = 9999999;
                queryParams["bpageno"] = 1;
                try{
                    return dbHelper.ExecuteProcedure(queryParams["strprocname"].ToString(), queryParams);
                }catch(Exception) {
                    // Any failure of the procedure in reporting mode is rethrown with only this
                    // print-column-limit message, and the original exception is not attached.
                    throw new Exception("超过可打印的最大列数256！");
                }
            } else {
                queryParams["bCount"] =10;
                return dbHelper.ExecuteProcedure(queryParams["strprocname"].ToString(), queryParams);
            }
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable dt = QueryData;
            // The first three columns are skipped, and every later column, including each entity's
            // quantity, floating quantity and amount, becomes a summary item.
            for (int i = 3; i < TableColumnCount; ++i)
            {
                items.Add(dt.Columns[i].ColumnName);
            }
            items.Add("_customercount", GetBaseCount(UserInfo.UserID, queryParams["nflag"].ToString(), queryParams["strbasetypeid"].ToString()));

        }

        #region IPagerDataColumnExpand 成员

        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable dt = QueryData;
            info.Name = "Customer";
            // Entity columns start at index 6 in groups of three. Each group's first column name
            // minus its last two characters gives the caption, so a column named 华东数量 at index 6
            // yields 华东, and the next group starts at index 9.
            for (int i = cCustomerColumnStartIndex; i < TableColumnCount; i += 3)
            {
                string field = dt.Columns[i].ColumnName;
                field = field.Substring(0, field.Length - 2);
                // A caption that is already present is skipped so that one entity is never listed
                // twice.
                if (info.Captions.Contains(field))
                    continue;

                info.Captions.Add(field);
                info.DataFields.Add(field + "数量");
                // On screen the floating-quantity field is always added, but in a report it
                // appears only when double units are enabled.
                if (UserConfig.DoubleUnit || !IsReporting)
                {
                    info.DataFields.Add(field + "浮动数量");
                }
                info.DataFields.Add(field + "金额");
            }
        }
        #endregion
        /// <summary>
        /// Opens its own DbHelper, separate from the one passed to DoQuery, disposes it through
        /// using, and returns the procedure's return value as the count.
        /// </summary>
        public int GetBaseCount(string chvOperatorId,string strFlag,string dbTypeId) 
        {
            int i = 0;
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                i =dbhelper.ExecuteReturnValueProcedure("GP_GetBaseCount", new object[] { chvOperatorId, strFlag, dbTypeId});
            }
            return i;
        }

        private const int cCustomerColumnStartIndex = 6;
    }
}
