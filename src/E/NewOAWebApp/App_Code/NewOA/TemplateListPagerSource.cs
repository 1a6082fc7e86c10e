/*
 * A pager data source that passes its IHashObject page parameters to a
 * TemplateListPagerSourceDataSourceHelper built on the given DbHelper, then returns that helper's
 * table through GetResultTable.
 */
using LitJson;
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Carpa.Web.Script;


using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace CarpaServer.NewOA
{
     [Serializable]
    public class TemplateListPagerSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        /// <summary>
        /// The connection string is always AppUtils.ConnectionString, and pageParams is kept in
        /// queryParams for DoQuery.
        /// </summary>
        public TemplateListPagerSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            queryParams = pageParams;
        }
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {

            var dao = new TemplateListPagerSourceDataSourceHelper(dbHelper);
            var table = dao.DoQuery(queryParams);
            return this.GetResultTable(table);

        }
        /// <summary>
        /// Hands back dt unchanged, so DoQuery returns the helper's table exactly as queried.
        /// </summary>
        public DataTable GetResultTable(DataTable dt)
        {
            return dt;
        }

    }
}
