/*
 * Keeps a per-user, per-menu report column list in ReportColumnConfig as one comma-separated
 * string of flag=name entries. Initialize calls GetSource first, which creates the row from the
 * page's columns string on first use, and then GetValue, which reads the same row; GetValue never
 * creates the row, so this order matters. SaveConfig overwrites the stored string using update
 * only.
 */
using System;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Utils;

namespace CarpaServer.Stat
{
    /// <summary>
    /// 报表列配置服务。
    /// </summary>
    public class ReportColumnConfigService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["data"] = GetSource(PageParams["columns"].ToString());
            Context["value"] = GetValue();
        }

        public IHashObjectList GetSource(string source)
        {
            // An empty columns string returns an empty list without touching the database or
            // creating a row.
            if (string.IsNullOrEmpty(source))
                return new HashObjectList();

            HashObjectList retValue = new HashObjectList();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                string szSql = string.Empty;
                // An existing row wins over the passed source; the source is inserted only when
                // the user has no row for this menu, and the stored string is returned in both
                // cases.
                szSql = "IF EXISTS(SELECT 1 FROM ReportColumnConfig WHERE ETypeId=@ETypeId AND MenuName=@MenuName)\r\n" +
               "SELECT ColumnInfo FROM ReportColumnConfig WHERE ETypeId=@ETypeId AND MenuName=@MenuName\r\n" +
               "ELSE\r\n" +
               "BEGIN\r\n" +
               "INSERT INTO ReportColumnConfig(ETypeId,MenuName,ColumnInfo) Values(@ETypeId,@MenuName,@ColumnInfo)\r\n" +
               "SELECT ColumnInfo FROM ReportColumnConfig WHERE ETypeId=@ETypeId AND MenuName=@MenuName\r\n" +
               "END";
                dbHelper.AddParameter("@ETypeId", UserInfo.UserID);
                dbHelper.AddParameter("@MenuName", PageParams.GetValue<string>("menuname"));
                dbHelper.AddParameter("@ColumnInfo", source);
                IHashObject result = dbHelper.SelectFirstRow(szSql);
                var columnInfo = result["columninfo"].ToString();

                var columnInfoList = columnInfo.Split(',');
                foreach (var colInfo in columnInfoList)
                {
                    IHashObject data = new HashObject();
                    // Every entry must contain '='; the text after it becomes both value and text,
                    // so "1=Name,0=Qty" lists Name and Qty.
                    var temp = colInfo.Split('=');
                    data["columnvalue"] = temp[1].Replace("\r\n", "").Trim();
                    data["columntext"] = temp[1].Replace("\r\n", "").Trim();
                    retValue.Add(data);
                }
            }
            return retValue;
        }

        public string[] GetValue()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                var retValue = string.Empty;
                dbHelper.AddParameter("@ETypeId", UserInfo.UserID);
                dbHelper.AddParameter("@MenuName", PageParams.GetValue<string>("menuname"));
                // Relies on the row created by GetSource for this user and menu.
                var result = dbHelper.SelectFirstRow("SELECT ColumnInfo FROM ReportColumnConfig WHERE ETypeId=@ETypeId AND MenuName=@MenuName");
                string formatV = result["columninfo"].ToString();
                string[] strList = formatV.Split(',');

                foreach (var item in strList)
                {
                    var arrList = item.Split('=');
                    // Only entries flagged "1" count. For "1=Name,0=Qty,1=Price" the result builds
                    // to ",Name,Price", and the leading comma is removed below, giving
                    // ["Name","Price"]; with none flagged, an empty array is returned.
                    if (arrList[0].ToString() == "1")
                        retValue = retValue + "," + arrList[1].Replace("\r\n", "").Trim();
                }
                string[] commonColumnList = retValue.Length == 0 ? new string[0] : retValue.Substring(1).Split(',');

                return commonColumnList;
            }
        }

        [WebMethod, NeedSyncProxy]
        public bool SaveConfig(IHashObject data)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                try
                {
                    dbHelper.AddParameter("@ETypeId", UserInfo.UserID);
                    dbHelper.AddParameter("@MenuName", data.GetValue<string>("menuname"));
                    dbHelper.AddParameter("@ColumnInfo", data.GetValue<string>("columninfo"));
                    // Only an existing row is changed. If the row is missing, nothing is created
                    // and true is still returned.
                    dbHelper.ExecuteIntSQL(" update ReportColumnConfig set ColumnInfo=@ColumnInfo where ETypeId=@ETypeId AND MenuName=@MenuName");
                    return true;
                }
                catch (Exception)
                {
                    // Any database error is reported as false.
                    return false;
                }
            }
        }
    }
}
