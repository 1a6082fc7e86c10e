/*
 * Searches tax information through Web_SearchTaxInfo with a single filter string. DoQuery stores
 * the procedure's output parameters in a field, and DoSum reads the total row count from that
 * field, so DoSum gives a count only after DoQuery has run.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.XiWa.Printer;

namespace CarpaServer.Common
{
    [Serializable]
    public class TaxInfoSelectorPagerSource : XWSpPagerDataSource
    {
        /// <summary>
        /// Holds the output parameters of the last DoQuery. Because it is not serialized, it is
        /// null after deserialization until DoQuery runs again.
        /// </summary>
        [NonSerialized]
        private IHashObject data;

        public TaxInfoSelectorPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // Only FilterStr is taken from the page parameters; a missing value becomes an empty
            // filter.
            queryParams["filter"] = pageParams.GetValue<string>("FilterStr", string.Empty);
            
        }
        protected override DataTable DoQuery(DbHelper dbHelper, int first, int count)
        {
            // Seeds the output slot that the procedure fills with the total row count; first and
            // count are not passed on.
            queryParams["intRowCount"] = 0;
            return AppUtilsFunction.ExecuteProcedureAndOutputParameter("Web_SearchTaxInfo", queryParams, out data);
        }

        protected override IHashObject DoSum(DbHelper dbHelper, out int itemCount)
        {
            // Casts the intRowCount output from DoQuery directly to int.
            itemCount = (int)data["intRowCount"];
            return new HashObject();
        }
        
    
    }
}
