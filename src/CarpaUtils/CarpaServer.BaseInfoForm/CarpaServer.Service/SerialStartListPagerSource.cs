/*
 * Serves a paged list by running SerialStartPageDataSourceHelper.List on the page parameters,
 * using the current user's connection string.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Data;
using System.Collections.Generic;

using Carpa.XiWa.Script;
using Carpa.Web.Script;

using CarpaServer.Page;

namespace CarpaServer.Service
{
    [Serializable]
    public class SerialStartListPagerSource : XWDbPagerDataSource
    {
        [NonSerialized]
        private DataTable table = null;

        public SerialStartListPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The result is also kept in the non-serialized table field, so it is not carried when
            // the source is serialized.
            table = SerialStartPageDataSourceHelper.List(queryParams);
            return table;
        }
    }
}
