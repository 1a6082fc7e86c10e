/*
 * Runs the delegation settlement detail report through a stored procedure and tidies the serial
 * column before the grid shows it. The constructor adds the current user id to the page
 * parameters. DoQuery adds the reporting flag and passes every parameter to the procedure, and
 * AddSummaryItems names the columns to total.
 */
using System;
using System.Web;
using Carpa.Web.Script;
using System.Data;
namespace CarpaServer.Commission
{
    [Serializable]
    public class DelegationSettlementMxServiceDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {

        public DelegationSettlementMxServiceDataSource(IHashObject PageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = PageParams;
            this.queryParams["OperatorID"] = UserInfo.UserID;

        }
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            using (DbHelper db = AppUtils.CreateDbHelper()) 
            {
                // IsReporting is stored as 0 or 1, so the procedure receives an integer flag.
                this.queryParams["IsReporting"] = Convert.ToInt32(IsReporting);

                DataTable dt = AppUtilsFunction.ExecuteProcedure("Web_QueryDelegationSettlementMxReport", this.queryParams);
                return dealWithSerial(dt);
            }



        }
        /// <summary>
        /// Each non-empty serial has 'я' turned into ',' and loses its first and last characters,
        /// so "яA1яB2я" becomes "A1,B2". Each such value therefore needs at least two characters.
        /// </summary>
        public DataTable dealWithSerial(DataTable dt)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (!string.IsNullOrEmpty(dt.Rows[i]["serial"].ToString()))
                {
                    string serial = dt.Rows[i]["serial"].ToString().Replace('я', ',');
                    dt.Rows[i]["serial"] = serial.Substring(1, serial.Length - 2);
                }
            }
            return dt;
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("mqty");
            items.Add("thqtys");
            items.Add("syqtys");
            items.Add("jsqtys");
            items.Add("msaletotal");
            items.Add("qty");
            items.Add("nqty");
            items.Add("thqty");
            items.Add("syqty");
            items.Add("jsqty");
            items.Add("nsaletotal");
            items.Add("taxtotal");
            items.Add("discount_total");
            items.Add("ntaxtotal");
            items.Add("ntotal");
            items.Add("taxmoney");

        }

    }

}
