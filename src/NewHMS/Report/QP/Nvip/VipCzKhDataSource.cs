/*
 * Looks up member cards whose code matches a pattern, joining each card to its card type and
 * turning the deleted flag into a state label.
 */
using System;
using System.Data;
using Carpa.Store;
using Carpa.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.Utility;
using Carpa.XiWa;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Nvip
{
    /// <summary>
    /// 会员卡充值查询
    /// </summary>
    [Serializable]
    public class VipCzKhDataSource : XWDbPagerDataSource
    {
        public VipCzKhDataSource(IHashObject pageParams)	:	base(UserInfo.ConnectionString)
		{
			queryParams = pageParams;			
		}

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The code is passed through AppUtils.GetDoubleLikeStr before it is bound to the LIKE
            // parameter; deleted values other than 0, 2 and 3 give an empty state.
            dbHelper.AddParameter("@vipcardcode", AppUtils.GetDoubleLikeStr(queryParams["vipcardcode"]));

            return dbHelper.ExecuteSQL(@"SELECT s.vipcardid ,s.vipcardcode,s.bname,n.typename,s.enddate,
                    CASE s.deleted WHEN 0 THEN '启用' WHEN 2 THEN '停用' WHEN 3 THEN '挂失' ELSE '' END AS cardstate
	                FROM nVipCardSign s,nVipCardSet n
 	                WHERE s.vipcardtypeid = n.vipcardtypeid and s.vipcardcode like @vipcardcode ORDER BY s.vipcardcode");

        }
    }
}
