/*
 * Pages cash and bank account rows for a grid by calling the Gp_qrAccountAll_CashBank procedure.
 * It first tries the call through the report switch helper when switch F05003 is on, and otherwise
 * calls the procedure directly through the pager's DbHelper. The same argument values go both into
 * DbHelper parameters and into a hash object, so either path gets them.
 */
using System;
using CarpaServer;
using CarpaServer.Help;
using Help = CarpaServer.Help;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;

namespace ZalmeZa.Account
{
    [Serializable]
    public class CaseBankDataSource : XWDbPagerDataSource
    {
        public CaseBankDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {

            // Type is 0 when the page sends paridlist, and TypeID then carries that list.
            // Otherwise Type is 1 and TypeID is nparid, or empty if it is absent.
            int Type = 1;  //级次
            string TypeID = string.Empty;
            if (queryParams.ContainsKey("paridlist"))
            {
                Type = 0;
                TypeID = queryParams.GetValue<string>("paridlist");
            }
            else
            {
                Type = 1;
                TypeID = queryParams.GetValue<string>("nparid", string.Empty);
            }
            // The defaults are written into queryParams itself, so only an unset stypeid becomes
            // empty and only an unset cid becomes -2.
            queryParams.CheckSetValue("stypeid", string.Empty);
            queryParams.CheckSetValue("cid", -2);
            dbHelper.AddParameter("@StypeID", queryParams["stypeid"]);
            dbHelper.AddParameter("@NTypeid", TypeID);
            dbHelper.AddParameter("@Cid", queryParams["cid"]);
            dbHelper.AddParameter("@chvOperatorID", UserInfo.UserID);
            dbHelper.AddParameter("@Type", Type);

            IHashObject hs = new HashObject();
            hs["StypeID"] = queryParams["stypeid"];
            hs["NTypeid"] = TypeID;
            hs["Cid"] = queryParams["cid"];
            hs["chvOperatorID"] = UserInfo.UserID;
            hs["Type"] = Type;
            bool IsCache = false;
            DataTable dt = null;
            // An exception from the switch helper, or a null table from it, falls through to the
            // direct procedure call below.
            try
            {
                if (Help.ReportSwitchHelper.Switch("F05003"))
                    dt = Help.ReportSwitchHelper.Exec("F05003", "Gp_qrAccountAll_CashBank", hs, true);
                else
                    IsCache = true;
            }
            catch { IsCache = true; }
            if (IsCache || dt == null)
            {
                //原来的存储过程
                dt = dbHelper.ExecuteProcedure("Gp_qrAccountAll_CashBank");
            }

            // If both paths give null, an empty DataTable is returned instead.
            return dt == null ? new DataTable() : dt;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("total");
            items.Add("totalfor");
            items.Add("total1");
        }
    }
}
