/*
 * Lists the item types under one parent type for a selector, taking the parent id from the page
 * parameters and ordering rows by user code.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class ItemTypeSelectorSource : XWDbPagerDataSource
    {
        public ItemTypeSelectorSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            // Leaves out rows whose Attribute is not 0 and the row whose typeid is '00000'.
            var querySQL = "SELECT * FROM dbo.ItemType WHERE STypeid = @STypeid AND Attribute = 0 AND typeid <> '00000' ORDER BY usercode";

            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                // Convert.ToString turns a null stypeid value into an empty string.
                db.AddParameter("@STypeid", Convert.ToString(queryParams["stypeid"]));
                return db.ExecuteSQL(querySQL);
            }
        }
    }
}
