/*
 * Lists bill types for a picker, narrowed by a name filter. The bill type comes from billflag when
 * that is present and non-zero, and otherwise from billType. Types 419 and 421 select one set of
 * type codes and every other value selects another. Each set grows with system options and is then
 * queried from BillName with a fixed exclusion list.
 */
using System;
using System.Web;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Common
{
    [Serializable]
    public class BillTypeDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        IHashObject data = new HashObject();

        /// <summary>
        /// Keeps all page parameters in data but copies only the filter into queryParams. The
        /// filter defaults to an empty string, so the LIKE pattern becomes '%%' and matches every
        /// non-null name.
        /// </summary>
        public BillTypeDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString) 
        {
            this.data = pageParams;
            this.queryParams["filter"] = pageParams.GetValue<string>("filter", "");
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            string sql = string.Empty;

            int billtype = 0;
            // billflag wins when it is present and non-zero: billflag 0 with billType 419 gives
            // 419, while billflag 421 gives 421 whatever billType is.
            if (!data.ContainsKey("billflag") || data.GetValue<int>("billflag", 0) == 0)
            {
                billtype = data.GetValue<int>("billType", 0);
            }
            else 
            {
                billtype = data.GetValue<int>("billflag", 0);
            }

            string strbilltype;

            if (billtype == 421 || billtype == 419)
            {
                strbilltype = String.Empty;
                strbilltype = "305,11 ,160,140,6,161,146,17,21,202,9,87,72,16,168,172,183";
                if (SysData.IfSType)
                {
                    strbilltype += ",187";
                }
                if (SysData.CombinAtionProduct) 
                {
                    strbilltype += ",12";
                }
                if (data.GetValue<int>("billflag") != 421)
                {
                    strbilltype += ",421";
                }
                if (!AppUtils.IsV1Version())
                {
                    if (SysData.IsInvoice)
                    {
                        strbilltype += ",401,402";
                    }
                    strbilltype += ",139,173";
                }
                // The 419 exclusion list omits 166, 168 and 172, so those types stay in its
                // result, while the 421 list below excludes them.
                if (billtype == 419)
                {
                    strbilltype += ",166,172";
                    // The CASE puts a fixed prefix before the name of type 421. The filter is
                    // bound as a parameter, while the type lists are fixed numbers built in this
                    // method.
                    sql = string.Format("SELECT Billtype,CASE WHEN Billtype IN(421) THEN '期初'+BillName ELSE BillName END AS BillName FROM dbo.BillName WHERE Billtype in ({0}) AND billName LIKE '%'+@filter+'%' AND billType NOT IN ({1})", strbilltype, "165,167,169,170,171,175,421");
                }
                else
                {
                    sql = string.Format("SELECT Billtype,CASE WHEN Billtype IN(421) THEN '期初'+BillName ELSE BillName END AS BillName FROM dbo.BillName WHERE Billtype in ({0}) AND billName LIKE '%'+@filter+'%' AND billType NOT IN ({1})", strbilltype, "165,166,167,169,170,171,175,421,172,168");
                }
                dbHelper.AddParameter("@filter", this.queryParams["filter"]);
                return dbHelper.ExecuteSQL(sql);
            }
            else
            {
                // Every bill type other than 419 and 421 uses this second set, with 422 taking the
                // role that 421 plays above.
                strbilltype = "14,16,17,21,34,45,71,88,142,144,160,161,201,215,165";
                if (SysData.IfSType)
                {
                    strbilltype += ",188";
                }
                if (SysData.CombinAtionProduct)
                {
                    strbilltype += ",46";
                } 
                if (data.GetValue<int>("billflag") != 422)
                {
                    strbilltype += ",422";
                }
                if (!AppUtils.IsV1Version())
                {
                    if (SysData.IsInvoice)
                    {
                        strbilltype += ",400,403";
                    }
                    strbilltype += ",174,126";
                }
                sql = string.Format("SELECT Billtype,CASE WHEN Billtype IN(422) THEN '期初'+BillName ELSE BillName END AS BillName FROM dbo.BillName WHERE Billtype in ({0}) AND billName LIKE '%'+@filter+'%' AND billType NOT IN ({1})", strbilltype, "165,166,167,169,170,171,175,422,172,168");
                dbHelper.AddParameter("@filter", this.queryParams["filter"]);
                return dbHelper.ExecuteSQL(sql);
            }
            
        }
    }
}
