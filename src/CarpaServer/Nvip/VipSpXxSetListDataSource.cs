/*
 * Builds a paged data source on the UserInfo connection string, with the query itself run by
 * VipSpXxSetListDataSourceHelper.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Nvip
{
    [Serializable]
    public class VipSpXxSetListDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 根据指定参数构造类的一个新实例
        /// </summary>
        /// <param name="pageParams">包含查询参数的散列对象</param>
        public VipSpXxSetListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The caller's parameter object is kept and changed in place: ptypeid gets a default
            // from UserInfo.PublicManPty, while usercode and fullname are always blanked.
            queryParams = pageParams;
            AppUtils.setDefaultValue(queryParams, "ptypeid", UserInfo.PublicManPty);
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";

        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            VipSpXxSetListDataSourceHelper helper = new VipSpXxSetListDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }
    }
}
