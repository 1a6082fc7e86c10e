/*
 * Builds a report of sales orders per customer, shown as a tree or as a linear list, where each
 * customer's order quantity and amount form column groups. The page service chooses the title and
 * layout from `line` and reads the user's rights to see quantities and totals. The data source
 * sets the fixed procedure parameters, calls `Web_BTypeSaleOrderDistList`, and then reads the
 * result's columns from index 6 to build summaries and column groups. Column names differ between
 * reporting and screen output, so `ExpandColumn` parses them in two ways.
 */
using System;
using Carpa.Web.Script;
using CarpaServer.Service;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using System.Data;
using Msnet;
using CarpaServer.Utils;
using LitJson;
using Carpa.Utils;
using CarpaServer.Common;
using CarpaServer.ExportExcel;
using CarpaServer.Vch;
using CarpaServer.Pt;
using CarpaServer.Service;

namespace CarpaServer.Sale
{
    public class BTypeSaleOrderDistributingListService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            this.Context["BTypeSaleOrderDistributingDataSource"] = new BTypeSaleOrderDistributingDataSource(this.PageParams);
            // `line` equal to 1 selects the linear table and hides the `ifshow` elements. Any
            // other value, including a missing one, gives the tree table.
            if (this.PageParams.GetValue<int>("line", 0) == 1)
            {
                this.Context["title"] = "客户销售订单分布线性表";
                this.Context["ifshow"] = false;
            }
            else
            {
                this.Context["title"] = "客户销售订单分布树形表";
                this.Context["ifshow"] = true;
            }

            // The quantity and total columns are shown only if the operator's rights for this
            // report allow each of them.
            OperatorBillAuthority auth = new OperatorBillAuthority(UserInfo.UserID, "btypeSaleOrderDistributing");
            this.Context["qty"] = auth.CanShow("qty");
            this.Context["total"] = auth.CanShow("total");
        }
    }

    [Serializable]
    public class BTypeSaleOrderDistributingDataSource
        : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        /// <summary>
        /// Columns before this index are fixed fields. From here on, each customer takes two
        /// adjacent columns: quantity, then amount.
        /// </summary>
        private const int cCustomerColumnStartIndex = 6;

        public BTypeSaleOrderDistributingDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.FieldNameIgnoreCase = false;

            this.queryParams = pageParams;
            this.queryParams["OperatorId"] = UserInfo.UserID;
            this.queryParams["bpageno"] = 1;
            this.queryParams["GoPageNo"] = 1;
            // Whether terminated orders are included comes from `bkzzdd`, and defaults to 0.
            this.queryParams["showStop"] = pageParams.GetValue<int>("bkzzdd", 0); //客户终止单据
            this.queryParams["unitconvert"] = 3;
            this.queryParams["ifLine"] = this.queryParams.GetValue<int>("line", 0); 
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Reporting asks for every customer column by setting a very large `bCount`. The
            // screen view asks for 10.
            if (IsReporting)
            {
                this.queryParams["PageRows"] = 9999999;
                this.queryParams["bCount"] = 9999999; //为报表时，用到此参数区分。
                this.queryParams["bpageno"] = 1;

                // When reporting, any failure of the procedure is replaced by a message asking the
                // user to filter partners, since printing is limited to 256 columns.
                try
                {
                    return dbHelper.ExecuteProcedure("Web_BTypeSaleOrderDistList", this.queryParams);
                }
                catch (Exception)
                {
                    throw new Exception("超过可打印的最大列数256,请过滤往来单位后再打印！");
                }
               
            }
            else
            {
                this.queryParams["PageRows"] = 9999999;
                this.queryParams["bCount"] = 10; //为报表时，用到此参数区分。
                return dbHelper.ExecuteProcedure("Web_BTypeSaleOrderDistList", this.queryParams);
            }

        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable tabel = this.QueryData;
            // Each customer column from index 6 onward is summed.
            for (int i = cCustomerColumnStartIndex; i < this.TableColumnCount; i++)
            {
                items.Add(tabel.Columns[i].ColumnName);
            }
            //客户计数
            items.Add("_customercount",  GetBaseCount(UserInfo.UserID, "B", this.queryParams["dealbtypeid"].ToString()));

        }


        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable table;
            int index;
            string name;
            // Report columns are named "<name>订单数量"/"<name>订单金额", so the caption is the name with
            // its last four characters cut off.
            if (IsReporting)
            {
                table = this.QueryData;
                info.Name = "Customer";
                for (index = cCustomerColumnStartIndex; index < this.TableColumnCount; index += 2)
                         {
                             name = table.Columns[index].ColumnName;
                             name = name.Substring(0, name.Length - 4);
                             if (info.Captions.Contains(name))
                                 continue;

                             info.Captions.Add(name);
                             info.DataFields.Add(name + "订单数量");
                             info.DataFields.Add(name +  "订单金额");
                         }
            }
            else
            {
                table = this.QueryData;
                info.Name = "Customer";
                string name2 = "";
                for (index = cCustomerColumnStartIndex; index < this.TableColumnCount; index += 2)
                {
                    name = table.Columns[index].ColumnName;
                    // Screen columns carry an id prefix, as in "00012_North订单数量", which gives the
                    // id "00012" and the caption "North". Each column name must contain an
                    // underscore, or `Substring` throws. The three data fields are the quantity, a
                    // "Btypeid_00012" id field and the amount. `ReportFields` follows them
                    // position by position, with an empty entry for the id field.
                    name2 = name.Substring(0, name.IndexOf('_'));
                    name = name.Substring(name.IndexOf('_') + 1);
                    name = name.Substring(0, name.Length - 4);
                    if (info.Captions.Contains(name))
                        continue;
                    info.Captions.Add(name);
                    info.DataFields.Add(name2 + "_" + name + "订单数量");
                    info.DataFields.Add("Btypeid_" + name2);
                    info.DataFields.Add(name2 + "_" + name + "订单金额");
                    info.ReportFields.Add(name + "订单数量");
                    info.ReportFields.Add("");
                    info.ReportFields.Add(name + "订单金额");
                }
            }

        }

        /// <summary>
        /// Runs `GP_GetBaseCount` on its own new `DbHelper`, disposed at the end of the block, and
        /// returns the procedure's return value.
        /// </summary>
        public int GetBaseCount(string chvOperatorId, string strFlag, string dbTypeId)
        {
            int result = 0;  
            using (DbHelper helper = AppUtils.CreateDbHelper())
            {
                result = helper.ExecuteReturnValueProcedure("GP_GetBaseCount", chvOperatorId, strFlag, dbTypeId);
            }
            return result;
        }
    }

}
