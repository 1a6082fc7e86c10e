/*
 * Serves a paged grid with repair item lines from a stored procedure, adding text columns for item
 * type and charge mode. The constructor sets the query parameters that DoQuery later passes to the
 * procedure.
 */
using System;
using System.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web.MasterPage;
using System.Data;

namespace CarpaServer.QP.Base
{
    [Serializable]
    public class RepairItemsLineDataSource : XWDbPagerDataSource
    {
        public RepairItemsLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // This overwrites any caller-supplied operatorid with the logged-in user, and it also
            // changes the caller's pageParams object, since the same reference is kept.
            this.queryParams["operatorid"] = UserInfo.UserID;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable table = AppUtilsFunction.ExecuteProcedure("QP_QueryRepairItemsLine", queryParams);
            table.Columns.Add("nItemType", typeof(string));
            table.Columns.Add("nChargeMode", typeof(string));
            foreach (DataRow row in table.Rows)
            {
                // Every ItemType other than "0", including an empty or DBNull value, gets the
                // maintenance label.
                row["nItemType"] = row["ItemType"].ToString() == "0" ? "维修项目" : "保养项目";
                // ChargeMode codes outside 0–3 leave nChargeMode as DBNull.
                switch (row["ChargeMode"].ToString())
                {
                    case "0": row["nChargeMode"] = "按工时"; break;
                    case "1": row["nChargeMode"] = "标准价"; break;
                    case "2": row["nChargeMode"] = "最高价"; break;
                    case "3": row["nChargeMode"] = "最低价"; break;
                }
            }
            return table;
        }
    }
}
