/*
 * Marks deleted records for store synchronisation. For each branch in a comma-separated list it
 * records the table and record ID in PosIsUpdateData and can also flag that branch in
 * PosReDataGlobal. Every statement runs on the caller's DbHelper.
 */
using System;
using Carpa.Web.Script;

namespace CarpaServer.Utils
{
    /// <summary>
    /// 门店（POS）同步的标识
    /// </summary>
    public static class XwMaxNumberUtils
    {
        /// <summary>
        /// 删除了某表的一条数据：为各门店（逗号分隔的分支机构）记下该表该数据要同步（PosIsUpdateData）；refreshGlobal 时另让门店重取全局数据（PosReDataGlobal）
        /// </summary>
        public static void DeleteForPosIsUpdateData(DbHelper dbHelper, string tableName, string id, string stypeIds, bool refreshGlobal)
        {
            // Null or empty input does nothing. Empty entries are skipped, so ",A,,B," handles
            // only A and B.
            foreach (string stypeId in (stypeIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                dbHelper.AddParameter("@tbType", tableName);
                dbHelper.AddParameter("@tid", id);
                dbHelper.AddParameter("@stypeid", stypeId);
                // Deleting before inserting leaves one row per table, ID and branch, even when the
                // method is called twice.
                dbHelper.ExecuteNonQuerySQL("DELETE PosIsUpdateData WHERE tbType=@tbType AND TId=@tid AND StypeID=@stypeid;INSERT INTO PosIsUpdateData(tbType,TId,StypeID) VALUES(@tbType,@tid,@stypeid)");
                if (!refreshGlobal) continue;
                // Only @stypeid is supplied for this statement, which is the only parameter it
                // references.
                dbHelper.AddParameter("@stypeid", stypeId);
                dbHelper.ExecuteNonQuerySQL("DELETE PosReDataGlobal WHERE stypeid=@stypeid;INSERT INTO PosReDataGlobal(stypeid) VALUES(@stypeid)");
            }
        }
    }
}
