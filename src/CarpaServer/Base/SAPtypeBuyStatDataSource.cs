/*
 * Builds a statistics report from StrideAccountUtils.QueryStrideAccount and describes its trailing
 * columns for the grid. Columns before cCustomerColumnStartIndex are fixed. From there on,
 * AddSummaryItems totals every column except unit prices, and ExpandColumn groups the columns in
 * sixes under one caption per group. Both rely on QueryData holding the query result with that
 * layout.
 */
using Carpa.Web.Script;
using CarpaServer.Utils;
using System;
using System.Data;

namespace CarpaServer.SA
{
    [Serializable()]

    public class SAPtypeBuyStatDataSource : Carpa.XiWa.Script.XWDbPagerDataSource, Carpa.Web.Script.IPagerDataColumnExpand
    {
        #region A051148 附属产品进销存统计(在基础资料里选择项目，选择值要是布局为列的情况)
        int cCustomerColumnStartIndex;//附属产品映像列的起始序号
        /// <summary>
        /// 构造函数
        /// </summary>
        public SAPtypeBuyStatDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // 7 for the SA_PtypeBuyStat report and 6 otherwise, matching the fixed columns each
            // report puts first.
            if (queryParams.GetValue<string>("reportname") == "SA_PtypeBuyStat")
            {
                cCustomerColumnStartIndex = 7;
            }
            else
            {
                cCustomerColumnStartIndex = 6;
            }
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            StrideAccountUtils WS = new StrideAccountUtils();
            return WS.QueryStrideAccount(queryParams);
        }
        /// <summary>
        /// 报表标题以下汇总列数据
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable dt = QueryData;
            for (int i = cCustomerColumnStartIndex; i < TableColumnCount; i++)
            {
                //目前还不要求计算单价，以后是不是要按分摊后的方法来计算还不知道
                if (dt.Columns[i].ColumnName.EndsWith("单价")) continue;
                items.Add(dt.Columns[i].ColumnName);
            }
        }


        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable dt = QueryData;
            info.Name = "Customer";
            if (queryParams.GetValue<string>("showmode") != "0")
            {
                // A showmode of "0" adds no group; each group spans six columns, so only its first
                // column is read for the name.
                for (int i = cCustomerColumnStartIndex; i < TableColumnCount; i = i + 6)
                {
                    string strColname = dt.Columns[i].ColumnName;
                    // Drops the two-character suffix from the first column's name, e.g. "A数量"
                    // gives "A", and the six data fields are rebuilt from that name; repeated or
                    // empty names are skipped.
                    strColname = strColname.Substring(0, strColname.Length - 2);
                    if (info.Captions.Contains(strColname) || string.Equals(strColname, string.Empty))
                    {
                        continue;
                    }
                    info.Captions.Add(strColname);
                    info.DataFields.Add(strColname + "数量");
                    info.DataFields.Add(strColname + "金额");
                    info.DataFields.Add(strColname + "税合");
                    info.DataFields.Add(strColname + "税额");
                    info.DataFields.Add(strColname + "价保");
                    info.DataFields.Add(strColname + "获利");
                }
            }
        }
        #endregion
    }
}
