/*
 * Returns the un-deleted employees that have a matching LoginUser row, for a paged lookup list
 * whose connection string comes from UserInfo. The pager base class calls DoQuery with its own
 * DbHelper, and the constructor's page parameters are kept in queryParams. The SQL itself does not
 * filter on those parameters.
 */
using System;
using System.Text;
using System.Data;
using GraspXi.StaticValue;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.NewOA
{
    [Serializable]
    public class AllSelectEmployeeDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 人员查询DataSoucer
        /// </summary>
        public AllSelectEmployeeDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            StringBuilder sb = new StringBuilder();
            // The inner join drops employees with no LoginUser row. Email is turned from NULL into
            // an empty string.
            sb.Append(" SELECT A.[typeId] AS [etypeid],A.[FullName],A.[UserCode],ISNULL(A.[Email],'') AS [Email] FROM employee AS A  ");
            sb.Append(" INNER JOIN LoginUser AS B ON A.[typeId] = B.[ETypeID] ");
            // The row whose typeId is '00001' is kept whatever its sonnum. Every other row needs
            // sonnum = 0.
            sb.Append(" WHERE ([typeId] = '00001' OR A.[sonnum] = 0)");
            sb.Append(" AND A.[deleted] = 0 ");
            sb.Append(" ORDER BY A.[UserCode],A.[FullName] ");

            return dbHelper.ExecuteSQL(sb.ToString());
        }
    }
}
