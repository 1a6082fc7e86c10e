/*
 * Sends an SMS to each VIP row returned by the Gp_GetVipSMSMessageData procedure and records every
 * send.
 */
using System.Text;

using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Vch;
using System.Web;

namespace CarpaServer.Service
{
    public class VipSendMessageService : PageService
    {
        [WebMethod, NeedSyncProxy]
        public void VipSendMessage(DbHelper helper, IHashObject par)
        {
            // Writes the sign into the caller's par, so the procedure receives it and the caller
            // sees the added key.
            par["sign"] = PassVch.GetSMSSign();
            IHashObjectList result = null;

            // Without a helper, one is created and disposed after the procedure returns; a
            // supplied helper is left open.
            if (helper == null)
            {
                using (helper = AppUtils.CreateDbHelper())
                {
                    result = helper.ProcedureSelect("Gp_GetVipSMSMessageData", par);
                }
            }
            else
            {
                result = helper.ProcedureSelect("Gp_GetVipSMSMessageData", par);
            }
            
            if (result != null && result.Count > 0)
            {
                foreach (IHashObject line in result)
                {
                    // SendToSMS runs first, as an argument, with content and name URL-encoded as
                    // UTF-8 (a space becomes +); its result is recorded with the unencoded text.
                    PassVch.InsertToAfterSend(line.GetValue<string>("tel"), line.GetValue<string>("tempcontent"),line.GetValue<string>("name"), 
                        PassVch.SendToSMS(line.GetValue<string>("tel"), HttpUtility.UrlEncode(line.GetValue<string>("tempcontent"), System.Text.Encoding.UTF8),HttpUtility.UrlEncode(line.GetValue<string>("name"), System.Text.Encoding.UTF8))
                        );
                }
            }
        }
    }
}
