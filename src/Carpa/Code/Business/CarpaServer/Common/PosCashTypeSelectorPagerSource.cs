/*
 * Stored-procedure pager for POS cash types. DoQuery runs Web_SearchPosCashType and keeps its
 * output parameters. DoSum then reads the row count from those parameters.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Common
{
    [Serializable]
    public class PosCashTypeSelectorPagerSource : XWSpPagerDataSource
    {
        /// <summary>
        /// Output parameters from the latest DoQuery. They are not serialized, so they do not
        /// survive serialization.
        /// </summary>
        [NonSerialized]
        private IHashObject data;
        public PosCashTypeSelectorPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams["filter"] = pageParams.GetValue<string>("FilterStr", string.Empty);
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        /// <summary>
        /// Depends on a prior DoQuery having filled data. No totals are returned, only the row
        /// count.
        /// </summary>
        protected override IHashObject DoSum(DbHelper dbHelper, out int itemCount)
        {
            itemCount = (int)data["intRowCount"];
            return new HashObject();
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper, int first, int count)
        {
            // Seeds the intRowCount output value with 0. The first and count arguments are not
            // passed on to the procedure.
            queryParams["intRowCount"] = 0;
            return AppUtilsFunction.ExecuteProcedureAndOutputParameter("Web_SearchPosCashType", this.queryParams, out this.data);
        }
    }
}
