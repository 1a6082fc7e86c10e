/*
 * Paged data source whose query step builds a Custom_SearchCustomDataSourceHelper around the
 * supplied DbHelper and returns the table that helper's DoQuery produces from the stored page
 * parameters.
 */
using System;
using System.Data;
using Carpa.Json;
using Carpa.Web.Script;
using Carpa.XiWa.Handhold;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
using Carpa.Data.Entity;

namespace CarpaServer.Base
{
    [Serializable]
    public class Custom_SearchCustomDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// The pager connects with AppUtils.ConnectionString.
        /// </summary>
        public Custom_SearchCustomDataSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            Custom_SearchCustomDataSourceHelper helper = new Custom_SearchCustomDataSourceHelper(dbHelper);
            return helper.DoQuery(this.queryParams);

        }
    }

}
