/*
 * Returns the order lines for one shop bill number, together with product fields joined from
 * ptype, as a paged grid source marked DelayQuery. The constructor only keeps the page parameters,
 * and DoQuery reads "wdbillnumber" from them as a bound SQL parameter.
 */
using System;
using System.Data;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Carpa;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.Web.UI.Windows;
using Carpa.Web.UI;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using Carpa.XiWa.Web;
using Carpa.XiWa.Web.XWebInfo;

namespace CarpaServer.WdShop
{
    [Serializable]
    [DelayQuery]
    public class GetOrderDetailDataSource : XWDbPagerDataSource
    {

        public GetOrderDetailDataSource(IHashObject pageParams)
            :
                base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;


        }
        HashObject resulttemp = new HashObject();
        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // Binding the value as a parameter keeps the bill number out of the SQL text.
            dbHelper.AddParameter("@wdbillnumber", queryParams.GetValue<string>("wdbillnumber"));
            dbHelper.AddParameter("@billtype", queryParams.GetValue<string>("billtype"));
            
            // The LEFT JOIN keeps order lines with no matching ptype, and their p columns come
            // back null. If two ptype rows share a usercode, the line appears twice.
            return dbHelper.ExecuteSQL(@" SELECT id ,title ,propsname ,skuid ,dbo.WdOrder.usercode , dbo.WdOrder.fullname ,itemname ,itemid ,price ,total ,p.customitemid ,p.customitemfrom , p.customitemname , p.customitemrefid,qty AS itemqty  FROM  dbo.WdOrder LEFT JOIN ptype p ON p.UserCode = WdOrder.usercode WHERE   wdbillnumber = @wdbillnumber");
        }



    }


}
