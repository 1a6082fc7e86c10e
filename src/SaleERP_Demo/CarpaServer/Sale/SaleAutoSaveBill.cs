/*
 * Passes the given hash straight to the base saveBill.
 */
using Carpa.Web.Script;
using CarpaServer.AutoSaveDraftBill;

namespace CarpaServer.Vch
{
    public class SaleAutoSaveBill : AutoSaveSaleBillDraft
    {
        public void AutoSaveSaleBillDraft(IHashObject data)
        { 
        
            saveBill(data);
        
        }
    }
}
