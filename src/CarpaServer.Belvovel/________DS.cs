/*
 * Pages supplier product-relation rows for the current user's connection, joining each row to its
 * seller merchant binding. The constructor keeps the caller's page parameters and adds the
 * operator ID to them. DoQuery is called by the pager base class with a DbHelper, builds the SQL
 * from the bound-state and supplier filters, and runs it.
 */
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Belvovel
{
    [System.Serializable]
    public class PtypeRelationDs : XWDbPagerDataSource
    {
        public PtypeRelationDs(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // isrelation 0 keeps rows with a non-empty Ptypeid and 1 keeps rows without one; any
            // other value adds no bound-state filter.
            int isrelation = queryParams.GetValue<int>("isrelation");
            string ybtypeid = queryParams.GetValue<string>("ybtypeid");
            string sql = @"SELECT S.ID,S.OnLineID,S.OnLineFullname,B.MerchantName,B.MerchantId,S.Ptypeid FROM Belvovel_SupplierPtypeRelation s 
                        LEFT JOIN Belvovel_btypeBindMerchant B ON B.MerchantId = S.SupplierID AND  B.IsSeller = 1 
                        WHERE 1 = 1";
            //绑定状态：0：已绑定 1：未绑定
            if (isrelation == 0)
                sql += " AND (s.ptypeid <> '' AND s.ptypeid IS NOT NULL) ";
            else if (isrelation == 1)
                sql += " AND (s.ptypeid = '' OR s.ptypeid IS NULL) ";
            if (!string.IsNullOrEmpty(ybtypeid))
            {
                dbHelper.AddParameter("@ybtypeid", ybtypeid);
                // Filtering on the joined B table drops relation rows that have no seller merchant
                // match.
                sql += " and b.MerchantId = @ybtypeid";//供应商
            }
            return dbHelper.ExecuteSQL(sql);
        }
    }
}
