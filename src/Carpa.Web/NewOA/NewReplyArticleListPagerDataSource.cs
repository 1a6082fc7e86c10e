/*
 * Lists replies posted a chosen number of days from today and joins in catalog and employee names.
 * It prefixes emotion image names with images/OA/ and keeps rows where the current user may read
 * or batch-delete in the row's catalog, or created the row.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
using CarpaServer.Common;

namespace CarpaServer.NewOA
{
    [Serializable]
    public class NewReplyArticleListPagerDataSource : XWDbPagerDataSource
    {
        public NewReplyArticleListPagerDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            int day;
            // A missing or non-numeric day leaves day at 0, which selects today's replies. day is
            // an int, so only a number is ever joined into the SQL text.
            int.TryParse(Convert.ToString(queryParams["day"]), out day);
            // DATEDIFF(Day, GetDate(), CreateDate) is negative for past dates, so day = -1 matches
            // rows created yesterday. ParentID <> 0 keeps only rows that have a parent, and ISNULL
            // supplies placeholder names when a join finds no match.
            string strSQL = "SELECT " +
                            "A.*," +
                            "ISNULL(B.[Name],'栏目名空') AS [CatalogName]," +
                            "ISNULL(C.[fullname],'职员名空') AS [EmployeeName] " +
                            "FROM OA_PublicDB AS A " +
                            "LEFT JOIN OA_Catalog AS B ON A.[CatalogID] = B.[TypeID] " +
                            "LEFT JOIN employee AS C ON A.[ETypeID_CreatorTypeID] = C.[typeId] " +
                            "WHERE DATEDIFF(Day,GetDate(),A.[CreateDate]) = " + day +
                            " AND A.[ParentID] <> 0 " +
                            "ORDER BY A.[ID] DESC";
            System.Data.DataTable dataTable = dbHelper.ExecuteSQL(strSQL);
            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                row["emotionimg"] = "images/OA/" + OAUtils.ProcessImgExtension(row["EmotionImg"].ToString());
            }
            /*****权限过滤开始*****/
            System.Data.DataTable filterDataTable = dataTable.Clone();
            string catalogRight = "";
            object[] itemObjs = null;
            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                catalogRight = AppUtils.LoginUserInfo.OA_GetRightString(row["CatalogID"].ToString(), UserInfo.UserID);
                if (AppUtils.LoginUserInfo.OA_IsRight(OperatorLimit.BBS_RIGHT_READ, catalogRight)
                    || AppUtils.LoginUserInfo.OA_IsRight(OperatorLimit.BBS_RIGHT_BATCHDEL, catalogRight)
                    || row["ETypeID_CreatorTypeID"].ToString() == UserInfo.UserID)
                {
                    // Values are copied through ItemArray because the source row already belongs
                    // to dataTable.
                    itemObjs = row.ItemArray;
                    filterDataTable.Rows.Add(itemObjs);
                }
            }
            /*****权限过滤结束*****/

            return filterDataTable;
        }
    }
}
