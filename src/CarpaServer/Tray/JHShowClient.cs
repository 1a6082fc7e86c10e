/*
 * Lists the reports held in a chosen database, except two report codes, as a paged data source.
 * Each report comes back as its id, name and server database id under the short column names rid,
 * r and s.
 */
using System;
using System.Data;
using Carpa;
using Carpa.Web;
using Carpa.XiWa;
using Carpa.Web.Script;
namespace CarpaServer.Tray {
  [Serializable]
  public class ReportServerPagerSource:Carpa.XiWa.Script.XWDbPagerDataSource
  {
    public ReportServerPagerSource(Carpa.Web.Script.IHashObject pageParams):base(UserInfo.ConnectionString)
    {
      queryParams = pageParams;
      queryParams["chvOperatorID"] = UserInfo.UserID;
    }
    protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
    {
      string curDB=queryParams.GetValue<string>("curdb");
      // When no curdb value is given, the query returns null and no SQL runs.
      if (string.IsNullOrEmpty(curDB)) return null;
      // Each closing bracket in the name is doubled so the name stays inside the bracketed
      // identifier, and USE switches database in the same batch before the SELECT.
      string strSQL = "USE ["+curDB.Replace("]", "]]") + "]; SELECT reportId as rid,name AS r,serverdbId AS s FROM dbo.Reports  WHERE [code] NOT IN ('K03010','K03011') ;";
      using (Carpa.Web.Script.DbHelper dbH = TrayAppUtils.CreateDbHelper(TrayAppUtils.CurrentConnectionString))
      {
        return dbH.ExecuteSQL(strSQL);
      }
    }

    
  }
}
