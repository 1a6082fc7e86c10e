/*
 * Supplies a pager data source whose query builds one template row from the page parameters
 * instead of reading the database. The base class gets the user's connection string, and the
 * parameters stored by the constructor are read later in DoQuery.
 */
using System;
using System.Data;

using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Service
{
    [Serializable()]
    public class SearchSmsTemplatePagerSource : XWDbPagerDataSource
    {
        public SearchSmsTemplatePagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = new DataTable();
            // The four columns all hold strings, and their names match the keys read from
            // queryParams.
            dt.Columns.Add("smstemplatecode", typeof(string));
            dt.Columns.Add("smstemplatename", typeof(string));
            dt.Columns.Add("smstemplatecontent", typeof(string));
            dt.Columns.Add("smsbeizhu", typeof(string));

            // A row with the passed values is built only when smstemplatecode is non-empty; a null
            // or empty code gives a row of empty strings, so the table always holds exactly one
            // row.
            if (queryParams.GetValue<string>("smstemplatecode") != "" && queryParams.GetValue<string>("smstemplatecode") != null)
            {
                DataRow tempsalerow = dt.NewRow();

                tempsalerow["smstemplatecode"] = queryParams.GetValue<string>("smstemplatecode");
                tempsalerow["smstemplatename"] = queryParams.GetValue<string>("smstemplatename");
                tempsalerow["smstemplatecontent"] = queryParams.GetValue<string>("smstemplatecontent");
                tempsalerow["smsbeizhu"] = queryParams.GetValue<string>("smsbeizhu");

                dt.Rows.Add(tempsalerow);
            }
            else
            {
                DataRow tempsalerow = dt.NewRow();

                tempsalerow["smstemplatecode"] = "";
                tempsalerow["smstemplatename"] = "";
                tempsalerow["smstemplatecontent"] = "";
                tempsalerow["smsbeizhu"] = "";

                dt.Rows.Add(tempsalerow);
            }
            return dt;
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
        }
    }
}
