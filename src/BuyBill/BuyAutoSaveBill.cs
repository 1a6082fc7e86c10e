/*
 * Exposes the inherited draft-save routine of AutoSaveBuyBillDraft as a public entry point for
 * purchase bills.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web.Ajax;
using CarpaServer.Utils;
using CarpaServer.Vch;
using CarpaServer.Vch.WXPlatForm;
using CarpaServer.Vch.WXPlatForm.Common;
using CarpaServer.Vch.NewVch.Utils;
using CarpaServer.AutoSaveDraftBill;

namespace CarpaServer.Vch
{
    /// <summary>
    /// BuyAutoSaveBill 进货保存单据
    /// </summary>
    public class BuyAutoSaveBill : AutoSaveDraftBill.AutoSaveBuyBillDraft
    {
        /// <summary>
        /// Hands the raw bill hash straight to saveBill, which converts it, writes index and detail
        /// rows, and commits in one transaction.
        /// </summary>
        public void AutoSaveBuyBillDraft(IHashObject data)
        {
            saveBill(data);
        }

    
    }
}
