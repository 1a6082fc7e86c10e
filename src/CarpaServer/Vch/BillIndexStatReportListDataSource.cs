/*
 * A paged report data source: the constructor renames request parameters into the keys the query
 * expects, DoQuery hands them to a helper that returns the table plus a flag, and AddSummaryItems
 * picks which columns get totals from "showItem" and that flag. The flag lives in showhj, which
 * DoQuery writes and AddSummaryItems reads, so the summary follows the query's result only after
 * DoQuery has run.
 */
using System;
using System.Data;
using System.Web.UI;

using Carpa.Web;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Vch
{
    /// <summary>
    /// BillIndexStatReportListDataSource数据源
    /// </summary>
    [Serializable]
    public class BillIndexStatReportListDataSource : XWDbPagerDataSource
    {

        /// <summary>
        /// Starts at 1, so before any query the amount columns are added without "****"; DoQuery
        /// overwrites it via the helper's out parameter, and 0 switches the amount columns to be
        /// added with "****".
        /// </summary>
        private int showhj = 1;

        /// <summary>
        /// 构造
        /// </summary>
        public BillIndexStatReportListDataSource( IHashObject pageParams )
            : base( UserInfo.ConnectionString )
        {
            // The caller's object is kept by reference, so every key set below is also written
            // into pageParams itself.
            queryParams = pageParams;
            
            // Each following line copies a value from an incoming key to the name the query uses,
            // e.g. "billtype" to "VchType"; the original keys stay in place.
            queryParams["chvOperatorID"] = UserInfo.UserID;
            queryParams["VchType"] = queryParams["billtype"];
            queryParams["BeginDate"] = queryParams["startdate"];
            queryParams["Parid"] = queryParams["typeid"];
            queryParams["chvBtypeName"] = queryParams["btypeid"];
            queryParams["chvEtypeName"] = queryParams["etypeid"];
            queryParams["chvKtypeName"] = queryParams["ktypeid"];
            // Set to "t" on every request, whatever the caller sent.
            queryParams["IFCheck"] = "t";
            queryParams["chvKtypeName2"] = queryParams["ktypeid1"];
            queryParams["ifAssets"] = queryParams["ifAssets"];
        }

        /// <summary>
        /// 执行数据检索
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected override DataTable DoQuery( DbHelper dbHelper )
        {
            // A fresh helper is built on the supplied dbHelper for each query.
            BillIndexStatReportListDataSourceHelper helper = new BillIndexStatReportListDataSourceHelper( dbHelper );
           
            // Besides returning the table, this call sets showhj, which later decides how
            // AddSummaryItems adds amount columns.
            return helper.DoQuery( queryParams,out showhj );
        }

        /// <summary>
        /// 增加所有用于求和的列.
        /// </summary>
        /// <param name="items">汇总列项容器</param>
        public override void AddSummaryItems( SummaryItemCollection items )
        {
            // A missing "showItem" converts to 0, and 9 or any value not listed matches no case,
            // so no summary columns are added; a non-numeric string throws. Example: showItem 2
            // with showhj 0 adds mqty and qty plainly and ntaxtotal with "****".
            switch ( Convert.ToInt32( queryParams["showItem"] ) )
            {
                case 1:
                    items.Add( "mqty" );
                    items.Add( "qty" );
                    if ( showhj == 0 )
                    {
                        items.Add( "ntotal","****" );
                        items.Add( "ntaxtotal","****" );
                    }else
                    {
                        items.Add( "ntotal" );
                        items.Add( "ntaxtotal" );
                    }
                    break;
                case 2:
                    items.Add( "mqty" );
                    items.Add( "qty" );
                    if ( showhj == 0 )
                        items.Add( "ntaxtotal","****" );
                    else
                        items.Add( "ntaxtotal" );
                    break;
                case 3:
                    items.Add( "mqty" );
                    items.Add( "qty" );
                    if ( showhj == 0 )
                        items.Add( "ntotal" ,"****");
                    else
                        items.Add( "ntotal" );
                    break;
                // Cases 4 and 8 sum rqty and cqty in place of mqty and qty.
                case 4:
                    items.Add( "rqty" );
                    items.Add( "cqty" );
                    if ( showhj == 0 )
                    {
                        items.Add( "nrtotal","****" );
                        items.Add( "nctotal","****" );
                    }else
                    {
                        items.Add( "nrtotal" );
                        items.Add( "nctotal" );
                    }
                    break;
                case 5:
                    if ( showhj == 0 )
                        items.Add( "total" ,"****");
                    else
                        items.Add( "total" );
                    break;
                case 6:
                    if ( showhj == 0 )
                        items.Add( "total" ,"****");
                    else
                        items.Add( "total" );
                    break;
                // Cases 7 and 8 add only quantity columns, so they ignore showhj.
                case 7:
                    items.Add( "mqty" );
                    items.Add( "qty" );
                    break;
                case 8:
                    items.Add( "rqty" );
                    items.Add( "cqty" );
                    break;
                // Case 10 adds the two amount columns with no quantity columns.
                case 10:
                {
                    if ( showhj == 0 )
                    {
                        items.Add( "ntotal","****" );
                        items.Add( "ntaxtotal","****" );
                    }else
                    {
                        items.Add( "ntotal" );
                        items.Add( "ntaxtotal" );
                    }
                    break;
                }
            }
            
        }
    }
}
