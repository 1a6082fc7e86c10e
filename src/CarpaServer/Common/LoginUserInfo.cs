/*
 * Decides whether an operator holds a forum-catalog right by reading one character of a right
 * string, which is fetched per catalog and user from a stored procedure.
 */
namespace CarpaServer
{
    /// <summary>
    /// 登录的操作员：办公（论坛版块）权限的判断与权限串
    /// </summary>
    public class LoginUserInfo
    {
        /// <summary>权限串中 right 位为 1 时有该权限</summary>
        public bool OA_IsRight(int right, string rightString)
        {
            // The index is zero-based: with "0110", right 1 and 2 give true, right 0 gives false,
            // and right 4 or a null string gives false.
            return rightString != null && rightString.Length > right && rightString[right] == '1';
        }

        /// <summary>对版块（其权限串）是否有该权限</summary>
        public bool OA_IsRightCatalog(int right, string rightString)
        {
            return OA_IsRight(right, rightString);
        }

        /// <summary>操作员在该版块上的权限串，由 Gp_OA_GetRightString 给出</summary>
        public string OA_GetRightString(string catalogId, string userId)
        {
            using (Carpa.Web.Script.DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@CatalogID", catalogId);
                dbHelper.AddParameter("@ETypeID", userId);
                return System.Convert.ToString(dbHelper.ExecuteScalerProcedure("Gp_OA_GetRightString"));
            }
        }
    }
}
