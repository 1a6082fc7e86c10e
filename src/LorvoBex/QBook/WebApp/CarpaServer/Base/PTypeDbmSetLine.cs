/*
 * Builds the paged source for the PTypeDbmSet line query. The constructor keeps the page's
 * parameters and sets pptypeid from the current user's PublicManPty. It reads btypeid, ptypeid and
 * bfullname with an empty-string default and sets usercode, fullname and querytype to fixed
 * values. DoQuery hands the parameter set to a helper built on the supplied DbHelper.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using LiWoSon.Common;
using LiWoSon.Common.Erp;
using CarpaServer.Base;

namespace CarpaServer.Base
{
    #region
    /// <summary>
    /// PTypeDbmSet线查询数据源
    /// </summary>
    [Serializable]
    public class PTypeDbmSetLineDataSource : XWDbPagerDataSource
    {
        public PTypeDbmSetLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["pptypeid"] = UserInfo.PublicManPty;
            queryParams["btypeid"] = pageParams.GetValue<string>("btypeid", "");
            queryParams["ptypeid"] = pageParams.GetValue<string>("ptypeid", "");
            queryParams["bfullname"] = pageParams.GetValue<string>("bfullname", "");
            // These blanks replace anything the page sent under usercode and fullname.
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";
            queryParams["querytype"] = 1;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            PTypeDbmSetLineDataSourceHelper pTypeDbmSetLineDataSourceHelper = new PTypeDbmSetLineDataSourceHelper(dbHelper);
            return pTypeDbmSetLineDataSourceHelper.DoQuery(queryParams);
        }
    }
    #endregion
}
