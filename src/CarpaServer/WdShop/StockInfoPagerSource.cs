/*
 * Lists the leaf stock records (sonnum=0, typeid not '00000') that the current user may manage,
 * for a paged data source, with a column showing their sync flag. The constructor keeps the page
 * parameters, and DoQuery reads displayAll from them to return either all such stock or only
 * synced stock.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Parser;
using Carpa.Web;
using Carpa.XiWa.Script;
namespace CarpaServer.WdShop
{

    [Serializable]
    public class StockInfoPagerSource : XWDbPagerDataSource
    {
        public StockInfoPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }




        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dtable = new DataTable();
            // Both queries pass @OperatorID to F_GetAllManagerBaseTypeId, which limits rows to the
            // current user's stock.
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            //获取全类别
            if (queryParams.GetValue("displayAll", true))
            {
                // A missing displayAll defaults to true and lands here; isSync is '√' for flag 1
                // and empty for 0.
                dtable = dbHelper.ExecuteSQL(@"select fullname,usercode,stock.typeid,case WdSyncFlag when 1 then '√' when 0 then '' end as isSync from stock 
                                           INNER JOIN F_GetAllManagerBaseTypeId('',4,@OperatorID) ON F_GetAllManagerBaseTypeId.TypeId = stock.typeId
                                           where sonnum=0 and stock.typeid<>'00000'");
            }
            else if (!queryParams.GetValue("displayAll", true))//获取在微店出售的类别
            {
                dtable = dbHelper.ExecuteSQL(@" select fullname,usercode,stock.typeid,case WdSyncFlag when 1 then '√' when 0 then '' end as isSync from stock 
                                           INNER JOIN F_GetAllManagerBaseTypeId('',4,@OperatorID) ON F_GetAllManagerBaseTypeId.TypeId = stock.typeId where sonnum=0 and WdSyncFlag=1 and stock.typeid<>'00000'");
            }
            return dtable;
        }
    }
}
