/*
 * Lists serial-numbered stock bills for a paged report using the Gp_QueryFactStocksSerialBill
 * stored procedure. The six filter IDs are passed through CheckSetValue with an empty string, and
 * the current operator is attached. After joining, the warehouse name is blanked on rows whose
 * ktypeid is 10000.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Serial
{
    [Serializable]
    public class FactSerialGzDataSource : XWDbPagerDataSource
    {
        public FactSerialGzDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;

            queryParams.CheckSetValue("etypeid", "");
            queryParams.CheckSetValue("dtypeid", "");
            queryParams.CheckSetValue("stypeid", "");
            queryParams.CheckSetValue("dealbtypeid", "");
            queryParams.CheckSetValue("ktypeid", "");
            queryParams.CheckSetValue("ptypeid", "");

            queryParams["OperatorID"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Gp_QueryFactStocksSerialBill", queryParams);
        }

        /// <summary>
        /// Compares the string form of ktypeid, so 10000 stored as either a number or text matches.
        /// For example, a row with ktypeid 10000 ends with an empty ktypeid_fullname, while all
        /// other rows keep theirs.
        /// </summary>
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
            foreach (DataRow row in table.Rows)
            {
                if (row["ktypeid"].ToString() == "10000")
                    row["ktypeid_fullname"] = "";
            }
        }
    }
}
