/*
 * Loads sales-plan data for a printable list from Web_SalePlanAllList, which returns customer
 * columns in pairs and reports a column count through an output parameter. The constructor fills
 * in fixed procedure parameters. DoQuery runs the procedure, stores its output parameters in data,
 * and clears lower-level type IDs on each row. AddSummaryItems reads the column count from data,
 * and ExpandColumn turns each column pair into one customer caption with two data fields.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;
using CarpaServer;

/*******销售计划表套打*************/
namespace CarpaServer.SalePlan
{
    [Serializable]
    public class SalePlanAllListDataSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        /// <summary>
        /// Filled by DoQuery through an out parameter; holds the procedure's output values,
        /// including ColCount.
        /// </summary>
        [NeedSerialized]
        private IHashObject data = new HashObject();
        /// <summary>
        /// Columns before index 5 are not customer columns; from here on, customer columns come in
        /// pairs.
        /// </summary>
        private const int cCustomerColumnStartIndex = 5;//客户列开始索引

        public SalePlanAllListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            FieldNameIgnoreCase = false;
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;//操作员ID
            queryParams["planid"] = queryParams.GetValue<string>("plan");//2010.11.05修改
            queryParams["ifused"] = queryParams.GetValue<string>("ifused");//2010.11.05修改
            queryParams["bpageno"] = 1;//存储过程Sp_Dt_PageIndex_OutPut中的向多余的参数，移到此处便于区分，1仅表示非空
            queryParams["GoPageNo"] = 1;//打印首页
            queryParams["colcount"] = 0;//输出参数
            queryParams["ifstype"] = SysData.IfSType ? "1" : "0";//得到属性中的是否启用尺码颜色 2011.3.15
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable ret;
            string queryName = "Web_SalePlanAllList";

            if (IsReporting)
            {
                // For printing, both limits are set very high so that all rows come back in one
                // call.
                queryParams["PageRows"] = 9999999;
                queryParams["bCount"] = 9999999;
                queryParams["bpageno"] = 1;

                // Any failure of the procedure while printing is replaced by a message about
                // exceeding 256 printable columns, and the original exception is lost.
                try
                {
                    ret = dbHelper.ExecuteProcedureAndOutputParameter(queryName, out this.data, queryParams);
                }
                catch (Exception)
                {
                    throw new Exception("超过可打印的最大列数256！");
                }
            }
            else
            {
                queryParams["PageRows"] = 9999999;//只能设置行数
                // On screen, rows stay unlimited but bCount is limited to 10.
                queryParams["bCount"] = 10;
                ret = dbHelper.ExecuteProcedureAndOutputParameter(queryName, out this.data, queryParams);
            }


            //处理尺码列、扩展列为空不合计问题 2011.5.12
            foreach (DataRow dr in ret.Rows)
            {
                //用扩展合计明细
                if (dr["etypeid"].ToString() != "")
                {
                    // A row with an extension ID keeps only that ID, so it is totalled at one
                    // level; for example, a row with both etypeid and dtypeid set ends with only
                    // etypeid.
                    dr["dtypeid"] = "";
                    dr["stypeid"] = "";
                }
                //用尺码合计明细
                else if (dr["dtypeid"].ToString() != "")
                {
                    // When there is no extension ID but a size ID is present, only stypeid is
                    // cleared.
                    dr["stypeid"] = "";
                }
            }

            return ret;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable dt = QueryData;
            // ColCount comes from data, so it depends on DoQuery having run first.
            items.Add("_customercount", data.GetValue<int>("ColCount"));//输出总列数
        }

        /// <summary>
        /// 动态添加行 由两个字段（计划aqty和额定 aorderqty）构成一个组合字段。
        /// 具体字段名称在这里设置
        /// </summary>
        /// <param name="info"></param>
        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable dt = QueryData;

            info.Name = "Customer";
            int columnCount = TableColumnCount;

            // The loop visits the first column of each pair; with 11 columns, i takes the values
            // 5, 7 and 9.
            for (int i = cCustomerColumnStartIndex; i < columnCount; i += 2)
            {
                if (i == 7)
                {
                    
                }
                else
                {
                    string caption = dt.Columns[i].ColumnName;
                    // Dropping the last two characters leaves the prefix that both columns of a
                    // pair share.
                    caption = caption.Substring(0, caption.Length - 2);

                    // A caption already present is skipped, so each customer appears once.
                    if (info.Captions.Contains(caption)) continue;

                    info.Captions.Add(caption);
                    // Each caption gets two data fields, its rated value first and its planned
                    // value second.
                    info.DataFields.Add(caption + "额定");
                    info.DataFields.Add(caption + "计划");
                }
            }
        }
    }
}
