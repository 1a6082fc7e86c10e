/*
 * Feeds a paged selector from the QP_SelP stored procedure. The constructor turns the page's
 * showStopped flag into ifDeleted, adds the operator, fixes DbName to Ptype and blanks the text
 * search fields. After the join step, any typeid_unitrate1 value of "0.0000" is replaced by a
 * database null.
 */
using System;
using System.Linq;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa;
using System.Security.Cryptography;
using Carpa.Web.Framework;

namespace CarpaServer.QP.Base
{
    [Serializable]
    public class PtypeListPagerSource : XWDbPagerDataSource
    {
        public PtypeListPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;


            // A missing showStopped reads as 0.
            this.queryParams["ifDeleted"] = pageParams.GetValue<int>("showStopped", 0);
            this.queryParams["chvOperatorID"] =UserInfo.UserID;
            this.queryParams["DbName"] = "Ptype";
            // These search fields are sent as empty strings and overwrite any values the page
            // passed under the same keys.
            this.queryParams["usercode"] = "";
            this.queryParams["fullname"] = "";
            this.queryParams["entrycode"] = "";
            this.queryParams["standard"] = "";
            this.queryParams["type"] = "";
            this.queryParams["name"] = "";
            this.queryParams["pycode"] = "";
            this.queryParams["area"] = "";
            
        }

        protected override DataTable DoQuery(DbHelper dbhelper)
        {
            return AppUtilsFunction.ExecuteProcedure("QP_SelP", this.queryParams);
        }

        #region 添加该页面统计项
        public override void AddSummaryItems(SummaryItemCollection items)
        {
        }
        #endregion

        #region 初始化DataTable值
        protected override void DoAfterJoin(DbHelper dbHelper, System.Data.DataTable table)
        {
            if (table == null) return;


            if (!table.Columns.Contains("typeid_unitrate1")) return;
            foreach (DataRow row in table.Rows)
            {
                // Only a value whose text is exactly "0.0000" is cleared, so the cell shows blank;
                // a zero formatted any other way stays.
                if (row["typeid_UnitRate1"].ToString() == "0.0000")
                {
                    row["typeid_unitrate1"] = System.DBNull.Value;
                }
            }


        }
        #endregion
    }
}
