/*
 * Loads a sale plan execution report from the Web_SalePlanExecuteStatusLine procedure and lays out
 * its per-customer columns for a pager. DoQuery runs the procedure, keeps its output parameters in
 * data and clears the broader type IDs on each row. AddSummaryItems reports the ColCount output,
 * and ExpandColumn groups the result columns into customers with four fields each.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.SalePlan
{
    [Serializable]
    public class SalePlanExecuteStatusDataSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        private const int cCustomerColumnStartIndex = 8;
        [NeedSerialized]
        private IHashObject data = new HashObject();


        public SalePlanExecuteStatusDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            FieldNameIgnoreCase = false;
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
            // The plan ID comes from the plan key, text filters default to empty, and flag
            // defaults to "0", which ExpandColumn reads to pick field names.
            queryParams["planid"] = queryParams.GetValue<string>("plan");
            queryParams["startdate"] = queryParams.GetValue<string>("startdate", "");
            queryParams["enddate"] = queryParams.GetValue<string>("enddate", "");
            queryParams["stypeid"] = queryParams.GetValue<string>("stypeid", "");
            queryParams["dtypeid"] = queryParams.GetValue<string>("dtypeid", "");
            queryParams["etypeid"] = queryParams.GetValue<string>("etypeid", "");
            queryParams["GoPageNo"] = 1;
            queryParams["bPageNo"] = 1;
            queryParams["flag"] = queryParams.GetValue<string>("flag", "0");
            queryParams["colcount"] = 0;
            queryParams["ifstype"] = SysData.IfSType ? "1" : "0";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable table;
            string proc= "Web_SalePlanExecuteStatusLine";
            // Reports fetch every row and customer group in one call, while the on-screen path
            // limits bCount to 10.
            if (IsReporting)
            {
                queryParams["PageRows"] = 9999999;
                queryParams["bCount"] = 9999999;
                queryParams["bpageno"] = 1;
                try
                {
                    table = dbHelper.ExecuteProcedureAndOutputParameter(proc, out data, queryParams);
                }
                catch (Exception ex)
                {

                    // Any failure of the reporting call surfaces as a message that the printable
                    // limit of 256 columns was exceeded, without the original exception.
                    throw new Exception("超过可打印的最大列数256！");
                }
            }
            else
            {
                queryParams["PageRows"] = 9999999;
                queryParams["bCount"] = 10;
                table = dbHelper.ExecuteProcedureAndOutputParameter(proc, out data, queryParams);
            }
            // Each row keeps only its most specific non-empty ID, in the order etypeid, dtypeid,
            // stypeid; a row with dtypeid and stypeid set ends with only dtypeid.
            foreach (DataRow row in table.Rows)
            {
                if(row["etypeid"].ToString()!="")
                {
                    row["dtypeid"] = "";
                    row["stypeid"] = "";
                }
                else if(row["dtypeid"].ToString() !="")
                {
                    row["stypeid"] = "";
                }
            }
            return table;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable table = QueryData;
            items.Add("_customercount", data.GetValue<int>("ColCount"));
        }

        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable table = QueryData;
            info.Name = "Customer";
            // Column 12 is skipped by bumping i to 13, so groups start at 8, 13, 17, 21 and
            // onward, and with exactly 13 columns the loop stops there. Each caption is the column
            // name minus its last two characters, and a caption already seen is skipped.
            for (int i = cCustomerColumnStartIndex; i < base.TableColumnCount; i += 4)
            {
                if (i == 12) i++;
                if (i == 13 && base.TableColumnCount == 13) return;
                string caption = table.Columns[i].ColumnName;
                caption = caption.Substring(0, caption.Length - 2);
                if (info.Captions.Contains(caption))
                {
                    continue;
                }
                info.Captions.Add(caption);
                if (queryParams.GetValue<string>("flag") == "0")
                {
                    info.DataFields.Add(caption + "额定");
                    info.DataFields.Add(caption + "额定达成");
                    info.DataFields.Add(caption + "计划");
                    info.DataFields.Add(caption + "计划达成");
                }
                else
                {
                    info.DataFields.Add(caption + "额定");
                    info.DataFields.Add(caption + "额定达成(%)");
                    info.DataFields.Add(caption + "计划");
                    info.DataFields.Add(caption + "计划达成(%)");
                }
            }
        }

    }
}
