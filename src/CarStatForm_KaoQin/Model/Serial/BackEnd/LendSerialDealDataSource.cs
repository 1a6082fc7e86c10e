/*
 * Feeds paged rows of lent serial-number transactions. The constructor resets the filters, and
 * DoQuery hands them to LendSerialDealDataSourceHelper with the supplied DbHelper.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using CarpaServer.Pager;
using Carpa.XiWa;
using Carpa.XiWa.BackEnd;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer;
using CarpaServer.Utils;



/// <summary>
/// 借用串码交易数据源
/// </summary>
namespace  CarpaServer.Serial
{
    [Serializable]
    public class LendSerialDealDataSource : XWDbPagerDataSource
    {
        public LendSerialDealDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Each filter below overwrites the caller's value, starting from the "00000" jtypeid
            // and empty text filters.
            queryParams["jtypeid"] = "00000";      
            queryParams["serial"] = "";          
            queryParams["usercode"] = "";    
            queryParams["fullname"] = "";        
            queryParams["state"] = "";            
            queryParams["user"] = "";             
            queryParams["note"] = "";
            queryParams["showalluser"] = "";
            // The integer 0 written here replaces the empty string above, so the query receives
            // showalluser as 0, alongside mh at 0.
            queryParams["showalluser"] = 0; //无过滤条件0
            queryParams["mh"] = 0;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            LendSerialDealDataSourceHelper helper = new LendSerialDealDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }
    }
}
