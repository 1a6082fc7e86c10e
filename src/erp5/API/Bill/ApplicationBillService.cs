/*
 * Records an API access application. Save binds six fields from the posted data and runs
 * Gp_InsertAPIApplication with an AppCode output parameter. It returns that output, or an empty
 * string when the result hash has no AppCode.
 */
using System;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.APIBill
{
    public class API_ApplicationBillService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }

        [WebMethod]
        public string Save(IHashObject data)
        {
            IHashObject vhash = new HashObject();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                try
                {
                    dbHelper.AddParameter("@CompanyName", data["companyname"]);
                    dbHelper.AddParameter("@BizLinecenseCode", data["bizlinecensecode"]);
                    dbHelper.AddParameter("@ContactName", data["contactname"]);
                    dbHelper.AddParameter("@ContactNum", data["contactnum"]);
                    dbHelper.AddParameter("@ContactEmail", data["contactemail"]);
                    dbHelper.AddParameter("@ContactAddr", data["contactaddr"]);

                    // The output parameter is declared after the inputs and read back by name from
                    // the hash the procedure call returns.
                    dbHelper.AddOutputParameter("AppCode", string.Empty);
                    vhash = dbHelper.ExecuteOutputParameterProcedure("Gp_InsertAPIApplication");
                }
                catch (Exception ex)
                {
                    // The failure is written to the shop log and then rethrown as a plain
                    // Exception carrying only the message. The original exception type and stack
                    // trace are not passed on.
                    WdShop.WdShopLog.Log(ex.Message);
                    throw new Exception(ex.Message);
                }

            }
            return vhash.GetValue<string>("AppCode","");
        }

    }
}
