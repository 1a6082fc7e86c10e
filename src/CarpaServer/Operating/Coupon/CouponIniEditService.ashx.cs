/*
 * Edits the initial coupon codes of a single coupon. GetCouponCode builds a SELECT from three
 * parts (columns, joins and conditions) and limits rows to stock locations and store types the
 * operator manages. Initialize and ReLoad both return its result. The web methods also delete a
 * code by id, read a code's two state fields, and pass a store type to ServiceUtils.GetIniSflag.
 */
using System.Linq;
using System.Web;
using Carpa.Web;
using System.Web.Script.Serialization;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using System.Text;
using System.Data;
using CarpaServer.Service;

namespace CarpaServer.Coupon
{
    public class CouponIniEditService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            // The page's first render gets the parameters together with the details table.
            this.Context["couponinfo"] = GetCouponCode(this.PageParams);
        }
        
        [NeedSyncProxy()]
        [WebMethod()]
        public IHashObject ReLoad(IHashObject param)
        {
            // Lets the client rerun the same query with new filter values and get back fresh
            // details.
            return GetCouponCode(param);
        }
        private IHashObject GetCouponCode(IHashObject param)
        {
            // Works on a clone, so adding details does not change the incoming param.
            IHashObject result = param.Clone();
            StringBuilder query = new StringBuilder();
            StringBuilder tables = new StringBuilder();
            StringBuilder conditions = new StringBuilder();
            // The columns include statename, which is derived from IniState: 1 is shown as '在库'
            // and 2 as '出库'. The WHERE clause below keeps only these two states.
            query.Append(@"
                        SELECT cci.Id,cci.CouponId,cci.IniKtypeId AS KtypeId,s.FullName AS kfullname,cci.CouponCode,cci.InDate,cci.OutDate,cci.InvalidDate,
                            cci.State,CASE cci.IniState WHEN 1 THEN '在库' WHEN 2 THEN '出库' END statename,
                            s.STypeID,cci.IniState");
            tables.Append(@"
                        FROM dbo.Coupon_CodeInfo cci
                        LEFT JOIN dbo.Stock s ON cci.IniKtypeId=s.typeId ");
            conditions.Append(@"
                        WHERE cci.IsIni=1 AND cci.IniState IN (1,2) AND cci.CouponId=@CouponId ");

            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // All four parameters are bound even when the ktypeid or stypeid filter is empty,
                // because the joins that are always added refer to @OperatorID and @StypeId.
                dbHelper.AddParameter("@CouponId", param.GetValue<int>("couponid"));
                dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                dbHelper.AddParameter("@KtypeId", param.GetValue<string>("ktypeid"));
                dbHelper.AddParameter("@StypeId", param.GetValue<string>("stypeid"));

                // The INNER JOIN drops codes whose initial stock location is not among the
                // operator's detail locations.
                tables.Append(@"
                        INNER JOIN F_GetManDetailKType(@OperatorID) k ON cci.IniKtypeId=k.typeId ");
                // The comma-separated list is matched by prefix. For example, "001,002" keeps
                // locations whose TypeId starts with 001 or 002.
                if (!string.IsNullOrEmpty(param.GetValue<string>("ktypeid",string.Empty)))
                {
                    tables.Append(@"
                        INNER JOIN (SELECT a FROM  dbo.f_split(@KtypeId,',')) kb ON k.TypeId LIKE kb.a+'%' ");
                }
                tables.Append(@"
                        LEFT JOIN F_GetAllManagerBaseTypeId(@StypeId,11,@OperatorID) st ON s.STypeID=st.TypeId ");
                // Keeps rows whose store type is managed by the operator, or whose store is on the
                // type '00000'.
                conditions.Append(@"
                        AND (st.TypeId IS NOT NULL OR s.STypeID='00000') ");
                // With a store-type filter, st.TypeId must match a prefix. Rows that passed only
                // through '00000' have a null st.TypeId, so this join drops them.
                if (!string.IsNullOrEmpty(param.GetValue<string>("stypeid", string.Empty)))
                {
                    tables.Append(@"
                        INNER JOIN (SELECT a FROM  dbo.f_split(@StypeId,',')) sb ON st.TypeId LIKE sb.a+'%' ");
                }

                // The order is columns, then joins, then conditions. The joins are appended after
                // the WHERE text has been started, which is why they are kept in a separate
                // builder.
                result["details"] = dbHelper.Select(query.Append(tables.ToString()).Append(conditions.ToString()).ToString());
            }

            return result;
        }
        [WebMethod()]
        [NeedSyncProxy()]
        public bool Delete(int id)
        {
            string sqlStr = "DELETE FROM dbo.Coupon_CodeInfo WHERE Id=@Id";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@Id", id);
                try
                {
                    // A true result means the statement ran without an exception. An id that
                    // matches no row still returns true.
                    dbHelper.ExecuteNonQuerySQL(sqlStr);
                    return true;
                }
                catch
                {
                    // Any exception is caught and reported only as false.
                    return false;
                }
            }
        }
        [NeedSyncProxy()]
        [WebMethod()]
        public IHashObject GetCodeState(int id)
        {
            string query = "SELECT State,IniState FROM dbo.Coupon_CodeInfo WHERE Id=@Id";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@Id", id);
                // Returns only the first matching row, with State and IniState, for the client to
                // check before it acts on the code.
                return dbHelper.SelectFirstRow(query);
            }
        }
        [WebMethod()]
        [NeedSyncProxy()]
        public bool GetIniSflag(string stypeid)
        {
            return ServiceUtils.GetIniSflag(stypeid);
        }
    }
}
