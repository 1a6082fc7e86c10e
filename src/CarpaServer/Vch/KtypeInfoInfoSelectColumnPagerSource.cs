/*
 * Pages results from Web_SearchKtypeInfo, filtered by the caller's FilterStr. DoQuery keeps the
 * procedure's output parameters in data, and DoSum reads the row count from them, so DoSum depends
 * on DoQuery having run first.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using CarpaServer.Utils;
using CarpaServer.Vch;
using Carpa.XiWa.Script;

namespace CarpaServer.Vch
{
    [Serializable]
    public class KtypeInfoInfoSelectColumnPagerSource : XWSpPagerDataSource
    {
        [NonSerialized]
        private IHashObject data;
        public KtypeInfoInfoSelectColumnPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // A missing FilterStr becomes an empty filter.
            queryParams["filter"] = pageParams.GetValue<string>("FilterStr", string.Empty);
        }

        protected override IHashObject DoSum(DbHelper dbHelper, out int itemCount)
        {
            itemCount = (int)this.data["intRowCount"];
            return new HashObject();
        }

        protected override DataTable DoQuery(DbHelper dbHelper, int first, int count)
        {
            // This is reset to 0 before each call; DoSum reads the count back from data under the
            // same key.
            queryParams["intRowCount"] = 0;
            return AppUtilsFunction.ExecuteProcedureAndOutputParameter("Web_SearchKtypeInfo", queryParams, out data);
        }
    }
}
