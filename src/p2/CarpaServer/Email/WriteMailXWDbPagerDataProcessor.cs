/*
 * Declares a pager data processor whose DoAfterJoin override has an empty body. It receives the
 * DbHelper and the DataTable but leaves the table unchanged.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Carpa.Web.Script;
using Carpa.Web;
using Carpa.XiWa.Script;

namespace CarpaServer.Email
{
    [Serializable]
    public class WriteMailXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
            
        }
    }
}
