/*
 * Supplies paged query results for distributed stock: the constructor gives each filter key a
 * default of an empty string when it is missing and sets the operator to the current user, then
 * DoQuery sends that parameter set to a stored procedure.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;

namespace CarpaServer.Stock
{
    [Serializable]
    public class StockDistributingQueryListDataSource : XWDbPagerDataSource
    {
        public StockDistributingQueryListDataSource( IHashObject pageParams ) : base( UserInfo.ConnectionString )
        {
            // Keeps the caller's object, so the defaults below also change pageParams.
            queryParams = pageParams;
            queryParams[ "stypeid" ] = queryParams.GetValue<string>( "stypeid", "" );
            queryParams[ "ktypeid" ] = queryParams.GetValue<string>( "ktypeid", "" );
            queryParams[ "ptypeid" ] = queryParams.GetValue<string>( "ptypeid", "" );
            queryParams[ "cargoid" ] = queryParams.GetValue<string>( "cargoid", "" );
            queryParams[ "serial" ] = queryParams.GetValue<string>( "serial", "" );
            queryParams["goodsnumber"] = queryParams.GetValue<string>("goodsnumber", "");
            // Replaces any operatorid sent by the caller with the logged-in user's id.
            queryParams[ "operatorid" ] = UserInfo.UserID;
        }

        protected override DataTable DoQuery( DbHelper dbHelper )
        {
            return dbHelper.ExecuteProcedure( "Web_Stock_QueryDistributed", queryParams );
        }
    }
}
