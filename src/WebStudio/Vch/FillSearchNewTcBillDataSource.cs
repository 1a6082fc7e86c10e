/*
 * Builds and runs a filtered listing of commission bills from CommissionBillNew for a pager data
 * source. The constructor copies ten search strings into queryParams. DoQuery later reads them,
 * registers a SQL parameter for each filter that is set, and joins the matching conditions with
 * AND. Lookups into CommissionScheme and employee supply the scheme and checker names, and CASE
 * expressions turn the IsAuto and BillState codes into display labels. Rows are always limited to
 * ifcheck='f' and ordered by BillDate.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Vch
{
    /// <summary>
    /// The generic argument types the pager's queryParams as FillSearchNewTcBillDataQueryParams, so
    /// the constructor can set its properties directly.
    /// </summary>
    [Serializable]
    public class FillSearchNewTcBillDataSource : XWDbPagerDataSource<FillSearchNewTcBillDataQueryParams>
    {
        //构造函数
        public FillSearchNewTcBillDataSource(string billcode,string startdate,string enddate, string explain, string comment, string schemeid,  string stypeid,string tcstartdate,string tcenddate, string auditstate)
            : base(UserInfo.ConnectionString)
        {
            

            // Values are stored as given; DoQuery treats null and empty string alike as "no
            // filter", so callers may pass either.
            this.queryParams.billcode = billcode;

            this.queryParams.startdate = startdate;

            this.queryParams.enddate = enddate;

            this.queryParams.explain = explain;

            this.queryParams.comment = comment;

            // Only schemeid is normalized here: null becomes an empty string, which DoQuery skips
            // just as it would skip null.
            this.queryParams.schemeid = schemeid == null ? "" : schemeid;

            this.queryParams.stypeid = stypeid;

            this.queryParams.tcstartdate = tcstartdate;

            this.queryParams.tcenddate = tcenddate;

            this.queryParams.auditstate = auditstate;

            
        }
       

        /// <summary>
        /// Returns the query result. A filter is added only when its parameter is non-null and
        /// non-empty, and each filter value goes through a named parameter rather than into the SQL
        /// text.
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable resultTable = new DataTable();
            
            string sql = string.Empty;
            
                             
                              // Style 120 conversions give yyyy-mm-dd for the 10-character dates
                              // and yyyy-mm-dd hh:mi:ss for the check times. Correlated subqueries
                              // fetch one name per row. IsAuto 1 maps to one label and any other
                              // value to the other; BillState 1, 2 and 3 each get a label and any
                              // other value the fourth.
                              sql=   @"
                               SELECT 
                               cb.BillNumberId,		
                               cb.BillCode,	
                               convert(varchar(10),cb.BillDate,120) as BillDate,
                               convert(varchar(10),cb.CommissionStart,120) as CommissionStart,
                               convert(varchar(10),cb.CommissionEnd,120) as CommissionEnd,		
                               cb.CommissionSchemeID,	
                               cb.Checke,				
                               cb.Checker,
                               convert(varchar(120),cb.CheckeTime,120) as CheckeTime,
                               convert(varchar(120),cb.CheckerTime,120) as CheckerTime,						
                               cb.Explain,				
                               cb.Comment,				
                               cb.IsAuto,				
                               cb.BillState,
                               (select SchemeName from CommissionScheme where BillNumberId=cb.CommissionSchemeID) as schemename,
                               (select fullname from employee where typeid=cb.Checke) as checkename,
                               (select fullname from employee where typeid=cb.Checker) as checkerename,
                               case when cb.IsAuto=1 then '自动' else '手动' end as isautoname,
                               case when cb.BillState=1 then '无需未审核' when cb.BillState=2 then '审核通过' when cb.BillState=3 then '待审核' else '审核未通过' end as billstatename 
                               FROM CommissionBillNew cb

                             ";
           
            // Collects the conditions; each block checks its length to decide whether to prefix
            // "and", so the first condition added carries none.
            string strWhere = string.Empty;

           
            //单据编号
            if ((this.queryParams.billcode != null) && (this.queryParams.billcode != ""))
            {
                // Wildcards on both sides match the code anywhere, so abc matches XabcY.
                dbHelper.AddParameter("@billcode", this.queryParams.billcode);
                if (strWhere.Length > 0)
                    strWhere = strWhere + "  and   BillCode LIKE '%' + @billcode + '%' ";
                else
                    strWhere = strWhere + "     BillCode LIKE '%' + @billcode + '%' " ;
            }
            // Both bill dates given gives an inclusive range. The one-sided blocks further down
            // require the other date to be empty, so @startdate and @enddate are each registered
            // at most once.
            if ((this.queryParams.startdate != null) && (this.queryParams.startdate != "") && (this.queryParams.enddate != null) && (this.queryParams.enddate != ""))
            {
                dbHelper.AddParameter("@startdate", this.queryParams.startdate);
                dbHelper.AddParameter("@enddate", this.queryParams.enddate);
                if (strWhere.Length > 0)
                    strWhere = strWhere + "  and   ( BillDate >= @startdate and BillDate <= @enddate ) ";
                else
                    strWhere = strWhere + "     ( BillDate >= @startdate and BillDate <= @enddate ) ";
            }
               //说明
            if ((this.queryParams.explain != null) && (this.queryParams.explain != ""))
            {
                dbHelper.AddParameter("@explain", this.queryParams.explain);
                if (strWhere.Length > 0)
                    strWhere = strWhere + "  and   Explain LIKE '%' + @explain + '%' ";
                else
                    strWhere = strWhere + "     Explain LIKE '%' + @explain + '%' ";
            }
             
            //备注
            if ((this.queryParams.comment != null) && (this.queryParams.comment != ""))
            {
                dbHelper.AddParameter("@comment", this.queryParams.comment);
                if (strWhere.Length > 0)
                    strWhere = strWhere + "  and   Comment LIKE '%' + @comment + '%' ";
                else
                    strWhere = strWhere + "     Comment LIKE '%' + @comment + '%' ";
            }
             
             
              
               //提成方案
            if ((this.queryParams.schemeid != null) && (this.queryParams.schemeid != ""))
            {
                // Exact match on the scheme id; an empty id, including a null passed to the
                // constructor, adds no condition.
                dbHelper.AddParameter("@schemeid", this.queryParams.schemeid);
                if (strWhere.Length > 0)
                    strWhere = strWhere + "  and    CommissionSchemeID = @schemeid  ";
                else
                    strWhere = strWhere + "      CommissionSchemeID = @schemeid  ";
            }
               //业务员编码
            if ((this.queryParams.stypeid != null) && (this.queryParams.stypeid != ""))
            {
                dbHelper.AddParameter("@stypeid", this.queryParams.stypeid);
                if (strWhere.Length > 0)
                    strWhere = strWhere + "  and    StypeID = @stypeid ";
                else
                    strWhere = strWhere + "    StypeID = @stypeid ";
            }
               //提成日期
            if ((this.queryParams.tcstartdate != null) && (this.queryParams.tcstartdate != "") && (this.queryParams.tcenddate != null) && (this.queryParams.tcenddate != ""))
            {
                // With both commission dates, a bill matches only if its whole commission period
                // lies inside the range: start not before tcstartdate and end not after tcenddate.
                dbHelper.AddParameter("@tcstartdate", this.queryParams.tcstartdate);
                dbHelper.AddParameter("@tcenddate", this.queryParams.tcenddate);
                if (strWhere.Length > 0)
                    strWhere = strWhere + "  and   ( CommissionStart >= @tcstartdate and CommissionEnd <= @tcenddate )  ";
                else
                    strWhere = strWhere + "     ( CommissionStart >= @tcstartdate and CommissionEnd <= @tcenddate )  ";
            }
            //单据开始日期
            if ((this.queryParams.startdate != null) && (this.queryParams.startdate != "")  && ((this.queryParams.enddate == null) || (this.queryParams.enddate == "")))
            {
                // Only a start date gives an open-ended lower bound on BillDate.
                dbHelper.AddParameter("@startdate", this.queryParams.startdate);
                if (strWhere.Length > 0)
                    strWhere = strWhere + "  and   ( BillDate >= @startdate ) ";
                else
                    strWhere = strWhere + "     ( BillDate >= @startdate ) ";
            }
            //单据结束日期
            if ((this.queryParams.enddate != null) && (this.queryParams.enddate != "")  && ((this.queryParams.startdate == null) || (this.queryParams.startdate == "")))
            {
                // Only an end date gives an open-ended upper bound on BillDate.
                dbHelper.AddParameter("@enddate", this.queryParams.enddate);
                if (strWhere.Length > 0)
                    strWhere = strWhere + "  and   ( BillDate <= @enddate ) ";
                else
                    strWhere = strWhere + "     ( BillDate <= @enddate ) ";
            }
           //提成开始日期
            if ((this.queryParams.tcstartdate != null) && (this.queryParams.tcstartdate != "")  && ((this.queryParams.tcenddate == null) || (this.queryParams.tcenddate == "")))
            {
                // With only one commission date the match is exact equality on CommissionStart, or
                // on CommissionEnd in the next block, not a bound as with the bill dates.
                dbHelper.AddParameter("@tcstartdate", this.queryParams.tcstartdate);
                if (strWhere.Length > 0)
                    strWhere = strWhere + "  and   ( CommissionStart = @tcstartdate )  ";
                else
                    strWhere = strWhere + "     ( CommissionStart = @tcstartdate )  ";
            }
             //提成结束日期
            if ((this.queryParams.tcenddate != null) && (this.queryParams.tcenddate != "")  && ((this.queryParams.tcstartdate == null) || (this.queryParams.tcstartdate == "")))
            {
                dbHelper.AddParameter("@tcenddate", this.queryParams.tcenddate);
                if (strWhere.Length > 0)
                    strWhere = strWhere + "  and   ( CommissionEnd = @tcenddate )  ";
                else
                    strWhere = strWhere + "     ( CommissionEnd = @tcenddate )  ";
            }
            //审核状态
            if ((this.queryParams.auditstate != null) && (this.queryParams.auditstate != ""))
            {
                // auditstate is compared to BillState as is; the codes are the ones labelled in
                // the select list (1, 2, 3 or other).
                dbHelper.AddParameter("@auditstate", this.queryParams.auditstate);
                if (strWhere.Length > 0)
                    strWhere = strWhere + "  and   ( BillState = @auditstate )  ";
                else
                    strWhere = strWhere + "     ( BillState = @auditstate )  ";
            }
 
            if (strWhere.Length > 0)
            {
               
                // Parentheses group the filters after the fixed ifcheck='f' condition. With no
                // filter set, only that condition applies and every row with ifcheck='f' is
                // returned.
                sql = sql + " where  1=1 AND ifcheck='f' AND ( " + strWhere + "  )" ;
               
            }
            else
            {
                sql = sql + " where  1=1 AND ifcheck='f' ";
                
            }

            if (sql.Length > 0)
        		{
        			// No tie-break column is given, so rows that share a BillDate come back in an
        			// order SQL Server chooses.
        			sql = sql + "  ORDER BY BillDate ";
        		}
               // Runs the text together with the parameters registered above on this dbHelper.
               resultTable = dbHelper.ExecuteSQL(sql);

            
            return resultTable;
        }

       


    }      
}
