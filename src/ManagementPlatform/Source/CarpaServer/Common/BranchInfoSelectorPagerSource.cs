/*
 * Branch-info search selector that gets both the rows and the total row count from one stored
 * procedure call. DoQuery runs the procedure and keeps its output parameters in a field. DoSum
 * reads the count from that field, so DoQuery must have run first on the same instance.
 */
using System;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;

namespace CarpaServer.Common
{
    [Serializable]
    public class BranchInfoSelectorPagerSource : XWSpPagerDataSource
    {
        /// <summary>
        /// Not serialized, so it is null after the source is restored until DoQuery runs again.
        /// </summary>
        [NonSerialized]
        private IHashObject data;

        public BranchInfoSelectorPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams["filter"] = pageParams.GetValue<string>("FilterStr", string.Empty);
        }

        protected override IHashObject DoSum(DbHelper dbHelper, out int itemCount)
        {
            itemCount = (int)this.data["intRowCount"];

            return new HashObject();
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper, int first, int count)
        {
            // Seeds the intRowCount output parameter with 0 before the call.
            this.queryParams["intRowCount"] = 0;

            return AppUtilsFunction.ExecuteProcedureAndOutputParameter("Web_SearchBranchInfo", queryParams, out data);
        }
    }
}
