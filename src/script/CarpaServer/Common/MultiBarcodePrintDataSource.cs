/*
 * Lists products for batch barcode printing and fills in how many labels each one needs. The
 * constructor adds the current user and a default empty stypeid to the shared parameters. DoQuery
 * runs the barcode procedure and passes its table through GetResultTable, which edits the rows in
 * place.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Common
{
    [Serializable]
    public class MultiBarcodePrintDataSource : XWDbPagerDataSource
    {
        public MultiBarcodePrintDataSource(IHashObject pageParams) :
            base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["stypeid"] = pageParams.GetValue<string>("stypeid", "");
            queryParams["OperatorId"] = UserInfo.UserID;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {

            return GetResultTable(dbHelper.ExecuteProcedure("Qp_Web_QueryMultiBarCode", queryParams),queryParams);

        }
        public DataTable GetResultTable(DataTable dt,IHashObject queryParams)
        {
            IHashObject qty = null;
            if (queryParams.ContainsKey("qty"))
            {
                qty = queryParams["qty"] as HashObject;
            }
            else
                qty = new HashObject();
            foreach(DataRow dr in dt.Rows)
            {
                // A caller-supplied count keyed by typeid wins; otherwise a zero count from the
                // database becomes 1, and any other count stays as it is.
                if (qty.ContainsKey(dr["typeid"].ToString()))
                {
                    dr.BeginEdit();
                    dr["qty"] = qty[dr["typeid"].ToString()];
                    // Marks the edited row as unchanged, so the table reports no pending
                    // modifications afterward.
                    dr.AcceptChanges();
                    dr.EndEdit();
                }
                else if (dr["qty"].ToString() == "0")
                {
                    dr.BeginEdit();
                    dr["qty"] = 1;
                    dr.AcceptChanges();
                    dr.EndEdit();
                }
                else
                    continue;
            }
            return dt;
        }
    }
}
