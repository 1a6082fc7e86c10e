/*
 * Reads and saves two settings from NORRATRO_Config: a btype and an employee. Initialize looks up
 * each setting by configname and joins to btype or employee to get typeid and fullname. It puts
 * the results in a pds hash for the page. saveData passes the chosen ids to a stored procedure and
 * returns its result.
 */
using System;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using System.Data;
using Carpa.Web.Common.Attribute;

namespace CarpaServer.Norratro
{
    [NeedLogin]
    public class NORRATRO_ConfigService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            IHashObject pds = new HashObject();

            // Only the btype keys get empty defaults. The etype keys are set only when a row is
            // found, so pds may lack etypeid and etypefullname.
            pds["btypeid"] = "";
            pds["btypefullname"] = "";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                String sql = "select b.typeid,b.fullname from NORRATRO_Config c inner join btype b on b.bid = c.configvalue where c.configname = 'btypeid'";
                // Only the first matching row is used if several config rows share the name.
                DataRow drD = dbHelper.ExecuteFirstRowSQL(sql);
                if (drD != null)
                {
                    pds["btypeid"] = drD["typeid"];
                    pds["btypefullname"] = drD["fullname"];
                }

                sql = "select b.typeid,b.fullname from NORRATRO_Config c inner join employee b on b.eid = c.configvalue where c.configname = 'etypeid'";
                drD = dbHelper.ExecuteFirstRowSQL(sql);
                if (drD != null)
                {
                    pds["etypeid"] = drD["typeid"];
                    pds["etypefullname"] = drD["fullname"];
                }
            }
            Context["pds"] = pds;
        }

        [WebMethod]
        public Int32 saveData(IHashObject data)
        {
            int result = -2;

            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Missing keys are sent to the procedure as empty strings.
                dbHelper.AddParameter("@btypeid", data.GetValue<string>("btypeid", ""));
                dbHelper.AddParameter("@etypeid", data.GetValue<string>("etypeid", ""));
                result = dbHelper.ExecuteNonQueryProcedure("NORRATRO_Gp_SaveNorratroConfig");
            }

            return result;
        }
    }
}
