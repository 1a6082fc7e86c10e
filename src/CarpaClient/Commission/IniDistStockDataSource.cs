/*
 * Runs a stored procedure for initial commission stock and exposes the result's columns after the
 * first as expandable Customer columns. DoQuery keeps the returned table, and ExpandColumn reads
 * its column names, so expansion only works after a query has run on the same instance.
 */
namespace CarpaServer.Commission
{
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;
    using CarpaServer.Common;
    using System;
    using System.Data;

    [Serializable]
    public class IniDistStockDataSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        private const int cCustomerColumnStartIndex = 1;
        /// <summary>
        /// The table is not kept when the data source is serialized and is filled again by the next
        /// DoQuery.
        /// </summary>
        [NonSerialized]
        private DataTable table;

        public IniDistStockDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["OperatorID"] = UserInfo.UserID;
            this.queryParams.CheckSetValue("usercode", "");
            this.queryParams.CheckSetValue("fullname", "");
            this.queryParams.CheckSetValue("entrycode", "");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            this.table = AppUtilsFunction.ExecuteProcedure("GP_GetIniDistCommissionStock", this.queryParams);
            return this.table;
        }

        public void ExpandColumn(ColumnExpandInfo info)
        {
            info.Name = "Customer";
            // Column 0 is skipped: with TableColumnCount 4, columns 1, 2 and 3 each become both a
            // caption and a data field.
            for (int i = 1; i < base.TableColumnCount; i++)
            {
                string columnName = this.table.Columns[i].ColumnName;
                info.Captions.Add(columnName);
                info.DataFields.Add(columnName);
            }
        }
    }
}
