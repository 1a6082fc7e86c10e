/*
 * Supplies paged, totaled grid data for a sales-order combination query. The constructor keeps the
 * caller's filter values and binds to the current user's connection string, DoQuery passes those
 * filters with the user's ID to a stored procedure, and AddSummaryItems names the columns to sum.
 */
using System;
using System.Data;

using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web;
using CarpaServer.Utils;

namespace CarpaServer.Vch.Combination {
    [Serializable]
    public class MyCSOBDbPagerDataProcessor : XWDbPagerDataSource {

        /// <summary>
        /// DoQuery reads ten keys from queryParams, from startdate through isstop.
        /// </summary>
        public MyCSOBDbPagerDataProcessor ( IHashObject queryParams )
            : base ( UserInfo.ConnectionString ) {
            this.queryParams = queryParams;
        }

        /// <summary>
        /// Arguments are positional, so their order must match the procedure's parameter list. The
        /// using block only disposes a separately created helper, and the query itself runs on the
        /// passed dbHelper.
        /// </summary>
        protected override DataTable DoQuery ( DbHelper dbHelper ) {
            using ( AppUtils.CreateDbHelper () ) {
                return dbHelper.ExecuteProcedure (
                    "Web_QuerySaleOrderCombin",
                    UserInfo.UserID,
                    queryParams[ "startdate" ],
                    queryParams[ "enddate" ],
                    queryParams[ "stypeid" ],
                    "1",
                    queryParams[ "ptypeid" ],
                    queryParams[ "dealbtypeid" ],
                    queryParams[ "etypeid" ],
                    queryParams[ "ktypeid" ],
                    queryParams[ "dtypeid" ],
                    queryParams[ "isstop" ],
                    "313" );
            }
        }

        /// <summary>
        /// Registers fifteen columns, made of a quantity, total and tax total for the unprefixed
        /// set and for each of four prefixed groups.
        /// </summary>
        public override void AddSummaryItems ( SummaryItemCollection items ) {
            items.Add ( "qty" );
            items.Add ( "total" );
            items.Add ( "taxtotal" );
            items.Add ( "fhqty" );
            items.Add ( "fhtotal" );
            items.Add ( "fhtaxtotal" );
            items.Add ( "wfhqty" );
            items.Add ( "wfhtotal" );
            items.Add ( "wfhtaxtotal" );
            items.Add ( "bdhqty" );
            items.Add ( "bdhtotal" );
            items.Add ( "bdhtaxtotal" );
            items.Add ( "yzzqty" );
            items.Add ( "yzztotal" );
            items.Add ( "yzztaxtotal" );
        }

    }
}
