/*
 * Feeds a pager with the employee record list: the constructor fixes three keys in the caller's
 * parameters, and DoQuery runs BaseUtils.SelE on them and passes the table through
 * EmployeePageHelper.FormatListData.
 */
using System;
using System.Data;

using Carpa.Web.Script;
using Carpa.Web.Script.Data;
using Carpa.XiWa.Script;

namespace CarpaServer.Base
{
    /// <summary>
    /// 人事档案列表页面数据
    /// </summary>
    [System.Serializable]
    public class EmployeeListPagerSource : XWDbPagerDataSource
    {
        public EmployeeListPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
			// Set after binding, so any caller-supplied ifDeleted value is replaced by 0.
			queryParams["ifDeleted"] = 0;
			queryParams["chvOperatorID"] = UserInfo.UserID;
            queryParams["DbName"] = "Employee";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return EmployeePageHelper.FormatListData(BaseUtils.SelE(queryParams));
        }
    }
}
