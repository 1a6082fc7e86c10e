/*
 * Declares an empty helper class whose only member is a parameterless constructor that does
 * nothing.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Base
{
    public class BaseInfoQueryHelper
    {
        public BaseInfoQueryHelper()
        {

        }
    }
}
