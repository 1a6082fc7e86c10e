/*
 * Builds the board list for the personal desktop setup page. DoQuery fetches board rows through
 * BBS_SetupDesktopDataSourceHelper with the stored page parameters, then GetResultTable reorders
 * them with OAUtils, drops boards the logged-in user cannot read, write or view, and drops rows
 * below a hidden branch. For each leaf board it keeps, it looks up the current user's
 * OA_PersonalDesktop row from orderMeun and turns its 1 values into four boolean columns.
 */
using System;
using System.Data;
using System.Text;
using AjaxPro;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using CarpaServer.Common;

namespace CarpaServer.NewOA
{
    [Serializable]
    public class BBS_SetupDesktopPagerSource : XWDbPagerDataSource
    {
        public BBS_SetupDesktopPagerSource(IHashObject pageParams) : base(AppUtils.ConnectionString)
        {
            // Kept for DoQuery, which hands it unchanged to the helper's query.
            this.queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            BBS_SetupDesktopDataSourceHelper helper = new BBS_SetupDesktopDataSourceHelper(dbHelper);
            return this.GetResultTable(helper.DoQuery(this.queryParams));
        }

        //查询用户排序菜单
        public static DataTable orderMeun()
        {
            DataTable menuItemsTable = null;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                StringBuilder sql = new StringBuilder();
                sql.Append("SELECT A.[CatalogTypeID],A.[Notify],A.[ReplyNotify],A.[DesktopList],A.[RefusePassiveReplyNotify] ");
                sql.Append("FROM OA_PersonalDesktop AS A ");
                // Single quotes in the user id are doubled so the value stays inside the SQL
                // string literal; a null id becomes an empty string.
                sql.Append("WHERE A.[ETypeID_CreatorTypeID] = '" + (Convert.ToString(UserInfo.UserID) ?? "").Replace("'", "''") + "'");
                
                menuItemsTable = dbHelper.ExecuteSQL(sql.ToString());
            }
            return menuItemsTable;
        }

        public DataTable GetResultTable(DataTable olddt)
        {
            //根据人的权限和组织机构设置生成目录
            DataTable dt = new OAUtils().DataTableOrder(olddt, "001", "└ ");
            dt.Columns.Add("bOrder",typeof(bool));
            dt.Columns.Add("bNotify",typeof(bool));
            dt.Columns.Add("bReplyNotify",typeof(bool));
            dt.Columns.Add("bRefusePassiveReplyNotify",typeof(bool));
            //获得用户排序结果
            bool bOrder = false;
            bool bNotify = false;
            bool bReplyNotify = false;
            bool bRefusePassiveReplyNotify = false;
            // Read once per call and then scanned for every leaf row, so the user's settings cost
            // one query whatever the number of boards.
            DataTable menuTable = orderMeun();
            // Has the same columns as dt, including the four new flag columns, but no rows; only
            // rows that pass the checks below are copied in.
            DataTable olddt2 = dt.Clone();
            //遍历数据源
            object[] row = null;
            string RightString = "";
            // Type id of the branch currently being hidden. A permitted row whose parentid equals
            // it is skipped, and if that row has children its own typeid takes over, so hiding
            // moves down one level per row.
            string parentid = "";
            foreach (DataRow dr in dt.Rows)
            {
                RightString = dr["RightString"].ToString();
                //版块权限
                if (AppUtils.LoginUserInfo.OA_IsRight(OperatorLimit.BBS_RIGHT_READ, RightString)
                    || AppUtils.LoginUserInfo.OA_IsRight(OperatorLimit.BBS_RIGHT_WRITE, RightString)
                    || AppUtils.LoginUserInfo.OA_IsRight(OperatorLimit.BBS_RIGHT_VIEWEMULATE, RightString))
                {
                    if (dr["parentid"].ToString() == parentid)
                    {
                        if (Convert.ToInt32(dr["sonnumber"]) > 0)
                        {
                            parentid = dr["typeid"].ToString();
                        }
                        continue;
                    }
                    // The flags are declared outside the loop, so they must be reset for each row;
                    // otherwise a branch row would inherit the previous leaf's settings.
                    bOrder = false;
                    bNotify = false;
                    bReplyNotify = false;
                    bRefusePassiveReplyNotify = false;
                    //只有子栏目的需要对应菜单显示结果
                    if (!(Convert.ToInt16(dr["sonnumber"]) > 0))
                    {
                        // Every matching settings row is checked, so with duplicates a flag is
                        // true if any of them holds 1; a DBNull in these columns makes
                        // Convert.ToInt16 throw.
                        foreach (DataRow menuRow in menuTable.Rows)
                        {
                            if (Convert.ToString(menuRow["CatalogTypeID"]) == Convert.ToString(dr["TypeID"]))
                            {
                                if (Convert.ToInt16(menuRow["DesktopList"]) == 1)
                                    bOrder = true;
                                if (Convert.ToInt16(menuRow["Notify"]) == 1)
                                    bNotify = true;
                                if (Convert.ToInt16(menuRow["ReplyNotify"]) == 1)
                                    bReplyNotify = true;
                                if (Convert.ToInt16(menuRow["RefusePassiveReplyNotify"]) == 1)
                                    bRefusePassiveReplyNotify = true;
                            }
                        }
                    }
                    dr["bOrder"] = bOrder;
                    dr["bNotify"] = bNotify;
                    dr["bReplyNotify"] = bReplyNotify;
                    dr["bRefusePassiveReplyNotify"] = bRefusePassiveReplyNotify;
                    // The columns line up with the clone, so copying ItemArray also carries the
                    // flags set just above.
                    row = dr.ItemArray;
                    olddt2.Rows.Add(row);
                }
                else
                {
                    // Example: board B with parentid P (not 001) and sonnumber 2 fails the rights
                    // check, so parentid becomes B's typeid and B's next readable child C is
                    // skipped; if C has sons, C's typeid takes over. Children of a hidden board
                    // directly under 001 are not hidden this way.
                    if (Convert.ToInt32(dr["sonnumber"]) > 0 && dr["parentid"].ToString() !="001")
                    {
                        parentid = dr["typeid"].ToString();
                    }
                }
            }
            return olddt2;
        }
    }
}
