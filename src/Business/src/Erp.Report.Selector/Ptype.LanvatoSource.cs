/*
 * Feeds the brand selector's tree grid with the rows from the Web_PtypeLanvatoSelector stored
 * procedure. The procedure receives the page parameters plus the current user's ID and an empty
 * typeid.
 */
using System;
using System.Data;

using Carpa.Web;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using CarpaServer.Controls;

namespace CarpaServer.ReportSelectorBase
{
	/// <summary>
    /// 《商品品牌选择》(Ptype.LanvatoSelector.xml)的数据来源
	/// </summary>
	[Serializable]
    public class PtypeLanvatoSource : TreeGridDbPagerDataSource
    {
        public PtypeLanvatoSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The page parameter object itself is kept, so the keys written below also land in the
            // caller's parameters.
            queryParams = pageParams;

            queryParams["OperatorID"] = UserInfo.UserID;
            // Any typeid passed in is overwritten with an empty string.
            queryParams["typeid"] = "";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable result = dbHelper.ExecuteProcedure("Web_PtypeLanvatoSelector", queryParams);

            return result;
        }
    }
}
