/*
 * Prepares the bill auditing input page: Initialize loads the audit bill type names and stores the
 * processed list in Context under billTypes.
 */
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

using CarpaServer;
using AjaxPro;
using System.Web;

namespace CarpaServer.Auditing
{
    public class BillAuditingInputService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            IHashObjectList list = CarpaServer.Stat.StatUtils.GetAuditBillTypeNames();

            Context["billTypes"] = CarpaServer.Stat.StatUtils.dealAuditingBillType(list);
        }
    }
}	
