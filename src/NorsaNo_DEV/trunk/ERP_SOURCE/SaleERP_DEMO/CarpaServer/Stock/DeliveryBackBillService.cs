/*
 * Serves one bill type's page, fixed by GetCurrBillType and used both for the operator authority
 * lookup in Initialize and for the STypeMoveBill query in GetGridDetails. Initialize fills Context
 * with column-visibility and permission flags for the page. The web methods answer client calls: a
 * default cost-price setting, print info, cargo-space lookups, cost prices per detail row, and
 * saved detail prices. Each web method opens and disposes its own DbHelper, so calls share no
 * database state; the cost methods change the rows passed in and hand them back. CreateBillHelper
 * supplies the bill helper that the GoodsBillService base uses.
 */
using CarpaServer.Service;
using System.Text;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Common;
using CarpaServer.Vch;
using CarpaServer.Vch.Kit;
using CarpaServer.Vch.NewVch.Utils;
using CarpaServer.Vch.NewVch.Attribute;
using CarpaServer.Cache;
using CarpaServer.Service.Goods;
using System;

namespace CarpaServer.Stock
{
    public class DeliveryBackBillService : GoodsBillService
    {
        public override void Initialize()
        {
            base.Initialize();

            // Admins always get the upload flag; other users get whatever LIMIT_BILL_UPLOADFILES
            // holds.
            Context["BillUpFileVisible"] = UserInfo.IsAdmin ? true : Limit.LIMIT_BILL_UPLOADFILES;

            // Column rights are looked up per user and per this bill type, so every flag below
            // follows GetBillType.
            OperatorBillAuthority obAuthority = new OperatorBillAuthority(UserInfo.UserID, Convert.ToString(GetBillType()));

            Context["qtyVisible"] = obAuthority.CanShow("qty");
            // priceVisible and msalepriceVisible both come from the "msaleprice" right, so they
            // always match.
            Context["priceVisible"] = obAuthority.CanShow("msaleprice");
            Context["totalVisible"] = obAuthority.CanShow("total");
            Context["baseVisible"] = obAuthority.CanShow("base");
            Context["mqtyVisible"] = obAuthority.CanShow("mqty");
            Context["msalepriceVisible"] = obAuthority.CanShow("msaleprice");
            Context["conversionrelationshipVisible"] = obAuthority.CanShow("conversionrelationship");
            Context["unitrateVisible"] = obAuthority.CanShow("unitrate");
            Context["nunitVisible"] = obAuthority.CanShow("nunit");
            Context["nqtyVisible"] = obAuthority.CanShow("nqty");
            Context["virtualstockqtyVisible"] = obAuthority.CanShow("virtualstockqty");
            Context["itemidVisible"] = obAuthority.CanShow("itemid");
            Context["munitVisible"] = obAuthority.CanShow("munit");
            Context["stockmunitcodeVisible"] = obAuthority.CanShow("stockmunitcode");
            Context["stockunitqtyVisible"] = obAuthority.CanShow("stockunitqty");
            Context["unitVisible"] = obAuthority.CanShow("unit");
            Context["customassistantunitVisible"] = obAuthority.CanShow("customassistantunit");
            Context["costpriceVisible"] = obAuthority.CanShow("costprice");
            Context["costtotalVisible"] = obAuthority.CanShow("costtotal");
            Context["sendedqtyVisible"] = obAuthority.CanShow("sendedqty");
            // munitReadOnly is the inverse of what CanReadonly returns for "munit".
            Context["munitReadOnly"] = !obAuthority.CanReadonly("munit");


            Context["importBill"] = false;

            Context["LoadAuditBill"] = Limit.LIMIT_ERP_POS_TRANS_BACK_BILL_LOAD;
            Context["VaildataLoad"] = Limit.LIMIT_ERP_POS_TRANS_BACK_BILL_QUERY;
            Context["VaildataSave"] = Limit.LIMIT_ERP_POS_TRANS_BACK_BILL_PASS;

            Context["UseCostPrice"] = Limit.LIMIT_CHECKCOSTPRICE;
            Context["priceReadOnly"] = true;//退货序时默认只读
            Context["canimport"] = Limit.LIMIT_ERP_POS_TRANS_BILL_IMPORT;
            Context["priceadjust"] = false;

            // The remaining flags are fixed for this page, apart from the three taken from Limit
            // values: the load, query and pass limits feed LoadAuditBill, VaildataLoad and
            // VaildataSave.
            Context["IfUseMulKtype"] = true;
        }

        /// <summary>
        /// Returns the current user's saved Userconfig value for
        /// StypeMoveBillDefaultCostPriceStatus if one exists; otherwise 1 when LIMIT_SALECOST_MOVE
        /// is set and 0 when it is not.
        /// </summary>
        [WebMethod]
        public int GetStypeMoveBillDefaultCostPriceStatus()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                StringBuilder stb = new StringBuilder();
                stb.Append(@" IF EXISTS(SELECT TOP 1 1 FROM dbo.Userconfig WHERE ConfigName = 'StypeMoveBillDefaultCostPriceStatus' AND EtypeId = @etypeid) ");
                stb.Append(@" SELECT Value FROM dbo.Userconfig WHERE  ConfigName = 'StypeMoveBillDefaultCostPriceStatus' AND EtypeId = @etypeid");
                stb.AppendFormat(@" ELSE");
                // Only the fallback 1 or 0 is formatted into the SQL text; the user id goes in as
                // the @etypeid parameter.
                stb.AppendFormat(@" SELECT {0} ",(Limit.LIMIT_SALECOST_MOVE ? 1 : 0));

                dbHelper.AddParameter("@etypeid", UserInfo.UserID);
                int result = dbHelper.ExecuteIntSQL(stb.ToString());

                return result;
            }

        }

        /// <summary>
        /// 取得打印信息
        /// </summary>
        /// <param name="stockInfo"></param>
        /// <returns></returns>
        [WebMethod, NeedSyncProxy]
        public IHashObject GetStockPrintInfo(IHashObject stockInfo)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                BillUtils.GetStockPrintInfo(dbHelper, stockInfo);

                return stockInfo;
            }
        }

        [WebMethod]
        public void getLoadedData()
        {
            // The client gets nothing back; the call's only effect is this check.
            Base.BaseCheck.bCheck();
        }

        /// <summary>
        /// Fills the in-cargo fields of every detail row from one lookup for the given ktypeid and
        /// returns the same list.
        /// </summary>
        [WebMethod]
        public IHashObjectList StockInChangeQueryCargoSpace(HashObjectList detail, string ktypeid)
        {

            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                IHashObject hoCargoSpace = new HashObject();
                // With no ktypeid, no query runs and each row gets cargo id 0 and an empty full
                // name.
                if (string.IsNullOrEmpty(ktypeid))
                {
                    hoCargoSpace["cargoid"] = 0;
                    hoCargoSpace["fullname"] = "";
                }
                else
                {
                    hoCargoSpace = BillUtils.QueryCagoInfo(dbHelper, ktypeid);//仓位
                }
             

                foreach(IHashObject row in detail)
                {
                    // Null rows are skipped and stay null in the returned list.
                    if (row != null)
                    {
                        // GetValue falls back to 0 and "" when the lookup result lacks these keys.
                        row["incargoid"] = hoCargoSpace.GetValue<int>("cargoid",0);//仓位
                        row["cargofullnamein"] = hoCargoSpace.GetValue<string>("fullname", "");//仓位
                    }
                }
            }
            return detail;
        }

        [WebMethod, NeedSyncProxy]
        public IHashObject GetRowInCargoSpace(string ktypeid)
        {

            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {

                return BillUtils.QueryCagoInfo(dbHelper, ktypeid);//仓位
            }
        }


        /// <summary>
        ///  获取单据明细成本价
        /// </summary>
        [WebMethod, NeedSyncProxy]
        public IHashObjectList GetCostPrice(string ktypeid, HashObjectList details)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                decimal qty = 0;
                //计算成本模式
                string intCosting = SysData.Costing.ToString();

                for (int i = 0, n = details.Count; i < n; i++)
                {
                    IHashObject itemsData = details[i];
                    if (itemsData.ContainsKey("qty") && !string.IsNullOrEmpty(itemsData.GetValue<string>("qty")))
                    {
                        qty = Convert.ToDecimal(itemsData["qty"]);
                        // For a second-unit row, the procedure gets the qty converted by unitrate:
                        // qty 3 with unitrate 12 sends decQty 36.
                        if (Convert.ToString(itemsData["isunittwo"]) == "1")
                        {
                            qty = AppUtils.Round(Convert.ToDecimal(itemsData["qty"]) * Convert.ToDecimal(itemsData["unitrate"]), 4);
                        }

                        dbHelper.AddParameter("chvPtypeId", itemsData["typeid"]);
                        dbHelper.AddParameter("chvKtypeId", ktypeid);
                        dbHelper.AddParameter("decQty", qty);
                        dbHelper.AddParameter("intCosting", intCosting);

                        // The same dbHelper is used for every row's call.
                        IHashObjectList ret = dbHelper.ProcedureSelect("Web_CalculateCostPrice");

                        if (ret.Count != 0)
                        {
                            details[i]["costprice"] = AppUtils.Round(Convert.ToDecimal(ret[0]["costprice"]), 4);
                            if (Convert.ToString(itemsData["isunittwo"]) == "1")
                            {
                                // The unit cost is scaled back up by unitrate: a returned 2.5 with
                                // unitrate 12 gives costprice 30.
                                details[i]["costprice"] = AppUtils.Round(Convert.ToDecimal(ret[0]["costprice"]) * Convert.ToDecimal(itemsData["unitrate"]), 4);
                            }
                            // costtotal uses the row's own qty, not the converted one: costprice
                            // 30 times qty 3 gives 90.
                            details[i]["costtotal"] = AppUtils.Round(Convert.ToDecimal(details[i]["costprice"]) * Convert.ToDecimal(details[i]["qty"]), 2);
                        }
                        else
                        {
                            // When the procedure returns no rows, both cost fields are cleared to
                            // null rather than kept.
                            details[i]["costprice"] = null;
                            details[i]["costtotal"] = null;
                        }
                    }

                }
            }

            return details;
        }

        /// <summary>
        ///  获取单据明细成本价
        /// </summary>
        [NeedSyncProxy, WebMethod]
        public IHashObjectList GetCost(HashObjectList details)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                decimal qty = 0;
                //计算成本模式
                string intCosting = SysData.Costing.ToString();

                for (int i = 0, n = details.Count; i < n; i++)
                {
                    IHashObject itemsData = details[i];
                    if (itemsData.ContainsKey("qty") && !string.IsNullOrEmpty(itemsData.GetValue<string>("qty")))
                    {
                        qty = Convert.ToDecimal(itemsData["qty"]);
                        if (Convert.ToString(itemsData["isunittwo"]) == "1")
                        {
                            qty = AppUtils.Round(Convert.ToDecimal(itemsData["qty"]) * Convert.ToDecimal(itemsData["unitrate"]), DigitConfig.GetRountDigit(DigitType.Qty));
                        }

                        dbHelper.AddParameter("chvPtypeId", itemsData["typeid"]);
                        dbHelper.AddParameter("chvKtypeId", itemsData["ktypeid"]);
                        dbHelper.AddParameter("decQty", qty);
                        dbHelper.AddParameter("intCosting", intCosting);

                        IHashObjectList ret = dbHelper.ProcedureSelect("Web_CalculateCostPrice");

                        if (ret.Count != 0)
                        {
                            details[i]["costprice"] = AppUtils.Round(Convert.ToDecimal(ret[0]["costprice"]), DigitConfig.GetRountDigit(DigitType.Price));
                            if (Convert.ToString(itemsData["isunittwo"]) == "1")
                            {
                                details[i]["costprice"] = AppUtils.Round(Convert.ToDecimal(ret[0]["costprice"]) * Convert.ToDecimal(itemsData["unitrate"]), DigitConfig.GetRountDigit(DigitType.Price));
                            }
                            details[i]["costtotal"] = AppUtils.Round(Convert.ToDecimal(details[i]["costprice"]) * Convert.ToDecimal(details[i]["qty"]), DigitConfig.GetRountDigit(DigitType.Total));
                        }
                        else
                        {
                            details[i]["costprice"] = null;
                            details[i]["costtotal"] = null;
                        }
                    }

                }
            }

            return details;
        }

        /// <summary>
        /// 获取明细行
        /// </summary>
        [WebMethod]
        public IHashObjectList GetGridDetails(string billnumberid)
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Ordering by ID lines the rows up with the detail order they were saved in;
                // mprice comes back under the name msaleprice.
                string sql = "SELECT mprice AS msaleprice,price,total FROM STypeMoveBill WHERE billType=@billtype AND Billnumberid=@billnumberid order by ID asc";
                dbhelper.AddParameter("@billtype", GetBillType());
                dbhelper.AddParameter("@billnumberid", billnumberid);
                return dbhelper.Select(sql);
            }
        }


        /// <summary>
        ///  获取单据明细成本价
        /// </summary>
        [WebMethod, NeedSyncProxy]
        public IHashObject GetRowCostPrice(string ktypeid, IHashObject itemsData)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                decimal qty = 0;
                //计算成本模式
                string intCosting = SysData.Costing.ToString();
                // Without a usable qty the row comes back as it was sent, and the procedure is not
                // called.
                if (itemsData.ContainsKey("qty") && !string.IsNullOrEmpty(itemsData.GetValue<string>("qty")))
                {
                    qty = Convert.ToDecimal(itemsData["qty"]);

                    if( Convert.ToString(itemsData["isunittwo"]) == "1")
                    {
                        qty = AppUtils.Round(Convert.ToDecimal(itemsData["qty"]) * Convert.ToDecimal(itemsData["unitrate"]) , 4);
                    }

                    dbHelper.AddParameter("chvPtypeId", itemsData["typeid"]);
                    dbHelper.AddParameter("chvKtypeId", ktypeid);
                    dbHelper.AddParameter("decQty", qty);
                    dbHelper.AddParameter("intCosting", intCosting);

                    IHashObjectList ret = dbHelper.ProcedureSelect("Web_CalculateCostPrice");
                    if (ret.Count != 0)
                    {
                        itemsData["costprice"] = AppUtils.Round(Convert.ToDecimal(ret[0]["costprice"]) , 4);
                        if (Convert.ToString(itemsData["isunittwo"]) == "1")
                        {
                            itemsData["costprice"] = AppUtils.Round(Convert.ToDecimal(ret[0]["costprice"]) * Convert.ToDecimal(itemsData["unitrate"]), 4);
                        }
                        itemsData["costtotal"] = AppUtils.Round(Convert.ToDecimal(itemsData["costprice"]) * Convert.ToDecimal(itemsData["qty"]), 2);
                    }
                    else
                    {
                        itemsData["costprice"] = null;
                        itemsData["costtotal"] = null;
                    }
                }
            }
            return itemsData;
        }

        protected override IGoodsBillHelper CreateBillHelper(DbHelper dbHelper)
        {
            // The checkway page parameter defaults to 0 when the page does not send it.
            return ObjFty.New<IGoodsBillHelper, DeliveryBackBillHelper>(dbHelper,
                PageParams.GetValue<int>("checkway", 0));
        }

        protected BillType GetCurrBillType()
        {
            return BillType.DElIVERYBACKBILL_VCHTYPE;
        }
        /// <summary>
        /// The base class and the authority lookup in Initialize get the bill type as the integer
        /// value of GetCurrBillType.
        /// </summary>
        protected override int GetBillType()
        {
            return (int)GetCurrBillType();
        }
    }
}
