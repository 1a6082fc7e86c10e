/*
 * Returns the translate-rate rows for one PtypeID and unit id, read with a parameterized query
 * built from the page parameters.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class TransRatesPagerDataProcessor : XWDbPagerDataSource
    {
        public TransRatesPagerDataProcessor(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A missing PtypeID binds a single space, and a missing unitsid binds "0". The page
            // key is unitsid, while the column is UnitId.
            dbHelper.AddParameter("@PtypeID", queryParams.GetValue<string>("PtypeID", " "));
            dbHelper.AddParameter("@UnitId", queryParams.GetValue<string>("unitsid", "0"));
            return dbHelper.ExecuteSQL("select * from PType_TranslateRates where PtypeID=@PtypeID and UnitId=@UnitId");
        }
    }
}
