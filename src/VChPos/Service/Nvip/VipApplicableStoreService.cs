/*
 * Returns the active POS records of a named database, each joined to its stock record's code and
 * name. The connection string is resolved from the database name, and failures come back as null,
 * not as an exception. Any exception is logged before null is returned.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Ajax;
using System.Data;
using CarpaServer.XiWa;
using System.Runtime.Serialization.Json;
using Carpa.Logging;
using Carpa.Web.Script;
using Carpa.Web.Ajax;

#region 摘    要：查询适用门店
namespace CarpaServer.Pos
{
    public class VipApplicableStore : PageService
    {
        [WebMethod]
        public DataTable GetApplicableStoreList(string database)
        {
            try
            {
                string connectionString = PosLoginService.GetConnectionString(database);
                // An unknown database resolves to an empty connection string, which returns null
                // before any DbHelper is created.
                if (connectionString == "") return null;
                DbHelper dbHelper = new DbHelper(connectionString);
                try
                {


                    // Only PosInfo rows with STATE=1 that also have a matching stock record on
                    // ktypeid are returned. The stock code and name are aliased as KUserCode and
                    // KFullName.
                    string sql = @"select 
	A.PosID,
	A.ktypeid,
	A.UserCode,
	A.FullName,
	B.UserCode KUserCode,
	 B.FullName KFullName 
from PosInfo A 
INNER JOIN stock B ON A.ktypeid=B.typeId AND A.STATE=1";
                    return dbHelper.ExecuteSQL(sql);
                }
                finally
                {
                    // Disposing in finally closes the connection even when ExecuteSQL throws,
                    // before the outer catch logs the error.
                    if (dbHelper != null) ((IDisposable)dbHelper).Dispose();
                }
            }
            catch (Exception ex)
            {
                Log.Error("获取适用门店错误：", ex);
                return null;
            }
        }
    }
}
#endregion
