/*
 * Reads the current user's navigation-page settings, keyed by UserInfo.UserID.
 * getUserNavContentSet returns the user's saved row, or a row of defaults when none is saved.
 * getNavQueryInfo asks a stored procedure for the report name and procedure name of a flag.
 * getListValue reads one column of the saved row, and getList joins the report choices for a flag
 * into one string. Each method opens and disposes its own DbHelper, so the methods share no state
 * and can be called in any order.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Carpa.Log;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.NavUrl
{
    public static class NavUtils
    {
        public static DataRow getUserNavContentSet()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@etypeid", UserInfo.UserID);

                // When the user has no saved row, the SQL builds a default row. It shows the
                // often-used menu and three report panels, each limited to 10 items, drawn as Bar,
                // Doughnut and TransyBar.
                return dbHelper.ExecuteFirstRowSQL(
                    @"
                IF NOT EXISTS(SELECT * FROM dbo.UserNavContentSet WHERE etypeid = @etypeid)
                BEGIN
                    SELECT  1 AS oftenmenu, 
                            0 AS business, 
                            0 AS alarm, 
                            1 AS viewrep1, 
                            0 AS rep1value,
                            10 as rep1top,
                            'Bar' as rep1mode, 
                            1 AS viewrep2, 
                            0 AS rep2value,
                            10 as rep2top,
                            'Doughnut' as rep2mode, 
                            1 AS viewrep3, 
                            0 AS rep3value,
                            10 as rep3top,
                            'TransyBar' as rep3mode
                END
                ELSE
                BEGIN
                    SELECT * FROM dbo.UserNavContentSet WHERE etypeid = @etypeid
                END"
                    );
            }
        }

        public static IHashObject getNavQueryInfo(int flag)
        {
            // Both keys start empty, so callers still get repname and procname when the procedure
            // returns no rows.
            IHashObject retObj = new HashObject();
            retObj["repname"] = "";
            retObj["procname"] = "";

            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@OperatorId", UserInfo.UserID);
                dbHelper.AddParameter("@flag", flag);

                System.Data.DataTable dt = dbHelper.ExecuteProcedure(
                    "Web_QueryNavUserConfig");

                // Each row overwrites the previous one, so with several rows the last one wins.
                foreach (DataRow row in dt.Rows)
                {
                    retObj["repname"] = row["repname"].ToString();
                    retObj["procname"] = row["procname"].ToString();
                }
            }

            return retObj;
        }


        public static string getListValue(string flag, string colname)
        {
            // "0" is returned when the column name is rejected or the user has no saved row.
            string val = "0";
            // The column name goes straight into the SQL text, so only plain identifiers pass. For
            // example, "rep1value" is accepted, while "rep1value]--" or a null name returns "0".
            if (colname == null || !Regex.IsMatch(colname, "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                return val;
            }
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@etypeid", UserInfo.UserID);

                DataRow dr = dbHelper.ExecuteFirstRowSQL(
                    string.Format("select top 1 [{0}] from UserNavContentSet where etypeid = @etypeid", colname));
                if (dr != null)
                {
                    // A NULL in the column becomes an empty string through DBNull's ToString.
                    val = dr[colname].ToString();
                }
            }

            return val;
        }

        public static string getList(string flag)
        {
            string rowstr = "";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@flag", flag);

                DataTable dt = dbHelper.ExecuteSQL(
                    "select * from UserNavContentSet_Report where flag = @flag order by nid asc");
                foreach (DataRow dr in dt.Rows)
                {
                    // Builds value=name pairs joined by commas in nid order. For example, rows (1,
                    // Sales) and (2, Stock) give "1=Sales,2=Stock". With no rows the result stays
                    // an empty string.
                    rowstr = string.IsNullOrEmpty(rowstr) ? dr["repvalue"].ToString() + "=" + dr["repname"].ToString() : rowstr + "," + dr["repvalue"].ToString() + "=" + dr["repname"].ToString();
                }
            }

            return rowstr;
        }
    }
}
