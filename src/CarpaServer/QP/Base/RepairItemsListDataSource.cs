/*
 * Lists repair and maintenance items for a paged grid by passing the page parameters to the stored
 * procedure Qp_QueryRepairItemsList. The constructor adds the operator and a default type to those
 * parameters. DoQuery then adds two display columns that turn coded values into Chinese labels.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using Carpa.Web.Script.Interactive;
using System.Data.SqlClient;
using Carpa.Web.Script;

namespace CarpaServer.QP.Base
{
    [Serializable]
    public class RepairItemsListDataSource : XWDbPagerDataSource
    {
        public RepairItemsListDataSource(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;

            // The current user's ID always overwrites any operatorid the page sent. A typeid of
            // "00000" is filled in only when the page supplied none.
            queryParams["operatorid"] = UserInfo.UserID;
            if (!queryParams.ContainsKey("typeid"))
                queryParams.Add("typeid", "00000");
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            DataTable table = AppUtilsFunction.ExecuteProcedure("Qp_QueryRepairItemsList", queryParams);

            // Rows that already exist get DBNull in these new columns until the loop below fills
            // them.
            table.Columns.Add("nItemType", typeof(string));
            table.Columns.Add("nChargeMode", typeof(string));

            foreach (DataRow item in table.Rows)
            {
                // Only "0" gets the first label. Every other value, including an empty one, is
                // labelled as a maintenance item.
                item["nItemType"] = item["ItemType"].ToString() == "0" ? "维修项目" : "保养项目";
                //计价方式
                string chargeMode = item["ChargeMode"].ToString();
                // Codes 0 to 3 map to labels. Any other ChargeMode leaves nChargeMode as DBNull.
                switch (chargeMode)
                {
                    case "0": item["nChargeMode"] = "按工时"; break;
                    case "1": item["nChargeMode"] = "标准价"; break;
                    case "2": item["nChargeMode"] = "最高价"; break;
                    case "3": item["nChargeMode"] = "最低价"; break;
                }
            }

            return table;
        }
    }
}
