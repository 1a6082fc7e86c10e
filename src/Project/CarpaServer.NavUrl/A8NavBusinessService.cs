/*
 * Supplies figures for a navigation panel. Initialize sets each figure key to 0, puts the user's
 * stypeid into PageParams, and reads the business and alarm settings from NavUtils. Query1 runs
 * WEB_ProfitandlossReport_Index and spreads its rows over three totals. Query2 runs
 * Comm_StockChangeRep_Index and reads quantities and amounts from its first row. Both write fixed
 * procedure parameters into the posted object and return only the figures found in the result.
 */
namespace CarpaServer.NavUrl
{
    using Carpa.Web.Ajax;
    using Carpa.Web.Script;
    using CarpaServer.NavUrl.A8StartModel;
    using CarpaServer.SYS.Model;
    using CarpaServer.Utils;
    using System;
    using System.Collections.Generic;
    using System.Data;

    public class A8NavBusinessService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            ((IDictionary<string, object>)base.PageParams)["stypeid"] = UserInfo.StypeID;
            base.Context["shourutotal"] = 0;
            base.Context["zhichutotal"] = 0;
            base.Context["liruitotal"] = 0;
            base.Context["outqty"] = 0;
            base.Context["outtotal"] = 0;
            base.Context["inqty"] = 0;
            base.Context["intotal"] = 0;
            base.Context["bqcqty"] = 0;
            base.Context["bqctotal"] = 0;
            // The returned row must have business and alarm columns.
            DataRow userNavContentSet = NavUtils.getUserNavContentSet();
            base.Context["business"] = userNavContentSet["business"].ToString();
            base.Context["alarm"] = userNavContentSet["alarm"].ToString();
        }

        [WebMethod]
        public IHashObject Query1(HashObject obj)
        {
            IHashObject parameters = new HashObject();
            // parameters now refers to the posted object itself, so the keys below are written
            // into it, and any other keys the client sent also reach the procedure.
            parameters = obj;
            ((IDictionary<string, object>)parameters)["operatorid"] = UserInfo.UserID;
            ((IDictionary<string, object>)parameters)["period"] = "";
            ((IDictionary<string, object>)parameters)["HideZero"] = 0;
            ((IDictionary<string, object>)parameters)["itemLeveal"] = 1;
            ((IDictionary<string, object>)parameters)["startdate"] = obj.GetValue<string>("startdate", string.Format("{0:d}", DateTime.Now.ToString()));
            ((IDictionary<string, object>)parameters)["enddate"] = obj.GetValue<string>("enddate", string.Format("{0:d}", DateTime.Now.ToString()));
            ((IDictionary<string, object>)parameters)["year"] = obj.GetValue<int>("year", DateTime.Now.Year);
            DataTable table = null;
            using (DbHelper helper = AppUtils.CreateDbHelper())
            {
                table = helper.ExecuteProcedure("WEB_ProfitandlossReport_Index", parameters);
            }
            IHashObject obj3 = new HashObject();
            // An empty result returns an empty object with none of the three keys.
            if (table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
                    // usercode "03" goes to shourutotal, "04" to zhichutotal and any other code to
                    // liruitotal. Later rows overwrite earlier ones, so with rows 01, 02, 03
                    // liruitotal comes from 02. bqtotal must hold numeric text; a database null
                    // becomes "" and Convert.ToDecimal throws.
                    if (row["usercode"].ToString() == "03")
                    {
                        ((IDictionary<string, object>)obj3)["shourutotal"] = Convert.ToDecimal(row["bqtotal"].ToString()).ToQty();
                    }
                    else if (row["usercode"].ToString() == "04")
                    {
                        ((IDictionary<string, object>)obj3)["zhichutotal"] = Convert.ToDecimal(row["bqtotal"].ToString()).ToQty();
                    }
                    else
                    {
                        ((IDictionary<string, object>)obj3)["liruitotal"] = Convert.ToDecimal(row["bqtotal"].ToString()).ToQty();
                    }
                }
            }
            return obj3;
        }

        [WebMethod]
        public IHashObject Query2(HashObject obj)
        {
            IHashObject parameters = new HashObject();
            parameters = obj;
            ((IDictionary<string, object>)parameters)["operatorid"] = UserInfo.UserID;
            ((IDictionary<string, object>)parameters)["startdate"] = obj.GetValue<string>("startdate", string.Format("{0:d}", DateTime.Now.ToString()));
            ((IDictionary<string, object>)parameters)["enddate"] = obj.GetValue<string>("enddate", string.Format("{0:d}", DateTime.Now.ToString()));
            ((IDictionary<string, object>)parameters)["szPtypeId"] = "";
            ((IDictionary<string, object>)parameters)["szEtypeId"] = "";
            ((IDictionary<string, object>)parameters)["szKtypeId"] = "";
            ((IDictionary<string, object>)parameters)["strBdSp"] = 2;
            ((IDictionary<string, object>)parameters)["Web"] = 0;
            ((IDictionary<string, object>)parameters)["UserCode"] = "";
            ((IDictionary<string, object>)parameters)["FullName"] = "";
            ((IDictionary<string, object>)parameters)["PTypeid"] = "";
            ((IDictionary<string, object>)parameters)["PageRows"] = 14;
            ((IDictionary<string, object>)parameters)["GoPageFlag"] = 1;
            ((IDictionary<string, object>)parameters)["PageNo"] = 1;
            ((IDictionary<string, object>)parameters)["szPTypeKind"] = "Type";
            ((IDictionary<string, object>)parameters)["szPEntryCode"] = "";
            ((IDictionary<string, object>)parameters)["unitconvert"] = 3;
            ((IDictionary<string, object>)parameters)["ptypeCategoryid"] = "";
            DataTable table = null;
            using (DbHelper helper = AppUtils.CreateDbHelper())
            {
                table = helper.ExecuteProcedure("Comm_StockChangeRep_Index", parameters);
            }
            IHashObject obj3 = new HashObject();
            // Each column must hold numeric text, because a null becomes "" and Convert.ToDecimal
            // throws; with no rows, the returned object is empty.
            if (table.Rows.Count > 0)
            {
                ((IDictionary<string, object>)obj3)["outqty"] = Convert.ToDecimal(table.Rows[0]["outqty"].ToString()).ToQty();
                ((IDictionary<string, object>)obj3)["outtotal"] = Convert.ToDecimal(table.Rows[0]["outtotal"].ToString()).ToTotal();
                ((IDictionary<string, object>)obj3)["inqty"] = Convert.ToDecimal(table.Rows[0]["inqty"].ToString()).ToQty();
                ((IDictionary<string, object>)obj3)["intotal"] = Convert.ToDecimal(table.Rows[0]["intotal"].ToString()).ToTotal();
                ((IDictionary<string, object>)obj3)["bqcqty"] = Convert.ToDecimal(table.Rows[0]["bqcqty"].ToString()).ToQty();
                ((IDictionary<string, object>)obj3)["bqctotal"] = Convert.ToDecimal(table.Rows[0]["bqctotal"].ToString()).ToTotal();
            }
            return obj3;
        }
    }
}
