/*
 * Looks up the custom data stored for one product type and returns it as a fixed set of twenty
 * keys, "costom1" through "costom20", each holding a string. A stored procedure is run through a
 * DbHelper, and its first row, if any, supplies the values.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.Carrier.BLL;
using Carpa;
using CarpaServer.Utils;
using LitJson;
using CarpaServer.Report;
using CarpaServer.Common;
using System.Data.SqlClient;
using CarpaServer.Serial;
namespace CarpaServer.Serial
{
    public class SerialPrintService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }

        [WebMethod, NeedSyncProxy]
        public IHashObject GetCustomInfoByPtype(string ptypeid)
        {
            using (DbHelper Helper = AppUtils.CreateDbHelper())
            {
                Helper.AddParameter("@Typeid", ptypeid);
                Helper.AddParameter("@BaseType", "ptype");
                // The procedure is called with the given type id and the base type "ptype".
                IHashObjectList lt = Helper.ProcedureSelect("GP_GetBaseInforCustomData");
                IHashObject reval = new HashObject();
                // With no rows, all twenty keys are still added with empty values, so the returned
                // object always has the same key set.
                if (lt.Count == 0)
                {
                    for (int i = 1; i <= 20; i++)
                    {
                        reval.Add("costom" + i.ToString(), "");
                    }
                }
                else
                {
                    // Only the first returned row is read, and any others are ignored.
                    IHashObject obj = lt[0];
                    for (int i = 1; i <= 20; i++)
                    {
                        if (obj.ContainsKey("costom" + i.ToString()))
                        {
                            // A null "fullnameN" is set to "" first, so the ToString call on the
                            // next line has a value to work on.
                            if (obj["fullname" + i.ToString()] == null) obj["fullname" + i.ToString()] = "";
                            reval.Add("costom" + i.ToString(), obj["fullname" + i.ToString()].ToString());
                        }
                        else
                        {
                            reval.Add("costom" + i.ToString(), "");
                        }
                    }
                }
                return reval;
            }
        }
    }
}
