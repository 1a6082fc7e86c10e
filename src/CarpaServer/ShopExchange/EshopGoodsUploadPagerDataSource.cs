/*
 * Supplies a pager data source listing product types with no child types (sonnum=0), optionally
 * limited to given type-id prefixes. DoQuery picks one of four fixed SQL statements from the
 * ptypeid and isstop parameters.
 */
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System;
using System.Data;

namespace CarpaServer.ShopExchange
{
    [Serializable()]
    public class EshopGoodsUploadPagerDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {

        public EshopGoodsUploadPagerDataSource(IHashObject qeryParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = qeryParams;
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            DataTable result = new DataTable();
            // Without ptypeid, all leaf types except typeid '00000' are listed; isstop defaults to
            // true, which keeps deleted rows, while false adds deleted=0.
            if (string.IsNullOrEmpty(queryParams.GetValue<string>("ptypeid", string.Empty)))
            {
                if (queryParams.GetValue<bool>("isstop", true))
                    result = AppUtilsFunction.ExecuteSQL("SELECT typeId,FullName,UserCode,EntryCode,Standard,Type,Area,Comment,deleted FROM dbo.ptype WHERE sonnum=0 AND typeid<>'00000' ORDER BY typeId");
                else
                    result = AppUtilsFunction.ExecuteSQL("SELECT typeId,FullName,UserCode,EntryCode,Standard,Type,Area,Comment,deleted FROM dbo.ptype WHERE sonnum=0 AND typeid<>'00000' AND deleted=0 ORDER BY typeId");
            }
            else
            {
                // Doubling single quotes lets the value sit inside the quoted SQL literal; the
                // list goes to dbo.f_split with a comma and each part is matched as a typeId
                // prefix, so '001,002' covers ids starting 001 or 002.
                string ptypeid = queryParams.GetValue<string>("ptypeid").Replace("'", "''");
                if (queryParams.GetValue<bool>("isstop", true))
                    result = AppUtilsFunction.ExecuteSQL(string.Format("SELECT typeId,FullName,UserCode,EntryCode,Standard,Type,Area,Comment,deleted FROM dbo.ptype p JOIN dbo.f_split('{0}',',') f ON p.typeId LIKE f.a+'%' WHERE sonnum=0 ORDER BY typeId", ptypeid));
                else
                    result = AppUtilsFunction.ExecuteSQL(string.Format("SELECT typeId,FullName,UserCode,EntryCode,Standard,Type,Area,Comment,deleted FROM dbo.ptype p JOIN dbo.f_split('{0}',',') f ON p.typeId LIKE f.a+'%' WHERE sonnum=0 AND deleted=0 ORDER BY typeId", ptypeid));
            }
            return result;
        }
    }
}
