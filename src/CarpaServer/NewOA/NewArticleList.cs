/*
 * Builds a paged data source listing top-level OA articles created a set number of days from
 * today, with their catalog name and creator name. It keeps only the articles the logged-in user
 * may read or batch-delete, or that the user wrote. The constructor stores the page parameters,
 * and DoQuery later reads "day" from them.
 */
using System;
using Carpa.Web.Script;
using System.Web;
using Carpa.XiWa.Script;
using System.Data;

using System.Web.UI;
using System.Web.UI.WebControls;

using CarpaServer.Common;
namespace CarpaServer.NewOA
{
    [Serializable]
    public class NewArticleListPagerDataSource : XWDbPagerDataSource
    {
        public NewArticleListPagerDataSource(IHashObject pageParams)
            :
            base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            int day;
            // If "day" is missing or is not an integer, TryParse leaves day at 0, so only today's
            // articles are listed.
            int.TryParse(Convert.ToString(queryParams["day"]), out day);
            // DATEDIFF counts days from now to CreateDate, so a day value of -1 selects articles
            // created yesterday.
            string strWhere=string.Format(@"SELECT A.*,B.[Name] AS [CatalogName],ISNULL(C.[fullname],'职员名空') AS [EmployeeName] FROM OA_PublicDB AS A 
  		            LEFT JOIN OA_Catalog AS B ON A.[CatalogID] = B.[TypeID] 
  		            LEFT JOIN employee AS C ON A.[ETypeID_CreatorTypeID] = C.[typeId] 
  		            WHERE DATEDIFF(Day,GetDate(),A.[CreateDate]) = {0}"
                            + "AND A.[ParentID] = 0 ORDER BY A.[ID] DESC", day);

            DataTable dnew = dbHelper.ExecuteSQL(strWhere);
            foreach (DataRow dr in dnew.Rows)
            {
                // Each row's image value becomes a path under images/OA/ before any filtering.
                dr["emotionimg"] = "images/OA/" +
                    OAUtils.ProcessImgExtension(dr["EmotionImg"].ToString());
            }
            // Clone copies only the schema, so each kept row is added from its ItemArray values.
            DataTable dsNew = dnew.Clone();

            string strRightValue = "";
            object[] drow=null;
            foreach (DataRow dr in dnew.Rows)
            {
                // Rights are looked up separately for each row's catalog.
                strRightValue = AppUtils.LoginUserInfo.OA_GetRightString(dr["CatalogID"].ToString(), UserInfo.UserID);

                if (AppUtils.LoginUserInfo.OA_IsRight(OperatorLimit.BBS_RIGHT_READ, strRightValue)
                    || AppUtils.LoginUserInfo.OA_IsRight(OperatorLimit.BBS_RIGHT_BATCHDEL, strRightValue)
                    || dr["ETypeID_CreatorTypeID"].ToString() == UserInfo.UserID)
                {
                    drow=dr.ItemArray;
                    dsNew.Rows.Add(drow);
                }

            }
            return dsNew;
           
        }
    }
}
