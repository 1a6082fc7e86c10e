/*
 * Serves the delivery bill page. Initialize fills Context with column visibility flags from the
 * operator's bill authority and with feature flags from Limit settings, several of them gated on
 * the grid being editable. Each web method opens its own DbHelper and fills or recalculates cost
 * prices, prices, totals and cargo spaces on the detail rows the client sends, then returns them.
 * CreateBillHelper supplies DeliveryBillHelper. GetBillType returns the delivery bill type, which
 * feeds both the authority lookup and the GetGridDetails query.
 */
namespace CarpaServer.Stock {
	using System;
	using System.Text;
	using CarpaServer.Base;
	using CarpaServer.Common;
	using CarpaServer.Service;
	using CarpaServer.Vch;
	using Carpa.Web.Ajax;
	using Carpa.Web.Script;
	
	public class DeliveryBillService : GoodsBillService {
		public override void Initialize() {
			base.Initialize();
            //配置单据上是否显示上传文件的分页选项卡
            this.Context["BillUpFileVisible"] = UserInfo.IsAdmin ? true : Limit.LIMIT_BILL_UPLOADFILES;
			//操作员单据权限-单元格是否显示
            var bAuthority = new OperatorBillAuthority(UserInfo.UserID, (GetBillType().ToString()));
            this.Context["qtyVisible"] = bAuthority.CanShow("qty");
            // priceVisible is checked against the msaleprice column, so it always equals
            // msalepriceVisible.
            this.Context["priceVisible"] = bAuthority.CanShow("msaleprice");
            this.Context["baseVisible"] = bAuthority.CanShow("base");
            this.Context["mqtyVisible"] = bAuthority.CanShow("mqty");
            this.Context["msalepriceVisible"] = bAuthority.CanShow("msaleprice");
            this.Context["conversionrelationshipVisible"] = bAuthority.CanShow("conversionrelationship");
            this.Context["unitrateVisible"] = bAuthority.CanShow("unitrate");
            this.Context["nunitVisible"] = bAuthority.CanShow("nunit");
            this.Context["nqtyVisible"] = bAuthority.CanShow("nqty");
            // Reads isAccountQtyVisible from Context, which must already hold a bool by this
            // point. The cast throws if the key is missing, so this must run after
            // base.Initialize().
            this.Context["accountqtyVisible"] = bAuthority.CanShow("accountqty") && (bool)this.Context["isAccountQtyVisible"];
            this.Context["virtualstockqtyVisible"] = bAuthority.CanShow("virtualstockqty");
            this.Context["itemidVisible"] = bAuthority.CanShow("itemid");
            this.Context["munitVisible"] = bAuthority.CanShow("munit");
            this.Context["stockmunitcodeVisible"] = bAuthority.CanShow("stockmunitcode");
            this.Context["stockunitqtyVisible"] = bAuthority.CanShow("stockunitqty");
            this.Context["unitVisible"] = bAuthority.CanShow("unit");
            this.Context["customassistantunitVisible"] = bAuthority.CanShow("customassistantunit");
            this.Context["costpriceVisible"] = bAuthority.CanShow("costprice");
            this.Context["costtotalVisible"] = bAuthority.CanShow("costtotal");
            this.Context["sendedqtyVisible"] = bAuthority.CanShow("sendedqty");
            //操作员单据权限-结束！
            this.Context["munitReadOnly"] = !bAuthority.CanReadonly("munit");
            // The grid counts as editable only when GridReadOnly's text is exactly "0".
            // importBill, canimport and priceadjust all require this. GridReadOnly must be in
            // Context, or ToString throws.
            bool IsEdit = this.Context["GridReadOnly"].ToString() == "0";
            //默认价格类型
            this.Context["PriceTypeBind"] = BillUtils.GetPriceTypeList();
            //是否可导入单据
            this.Context["importBill"] = Limit.LIMIT_QP_EXPORTBILLDETAIL && IsEdit;
            //是否可加载审核单
            this.Context["LoadAuditBill"]= Limit.LIMIT_ERP_POS_TRANS_BILL_LOAD;
            //配置验审（是否存档更改）
            this.Context["VaildataSave"] = Limit.LIMIT_ERP_POS_TRANS_BILL_PASS;
            //成本价控制权限
            this.Context["UseCostPrice"] = Limit.LIMIT_CHECKCOSTPRICE;
            //成本计算方式不为3时显示计价
            this.Context["CaclPriceVisible"] = (string)((HashObject)this.Context["UserConfig"])["costing"] != "3" ? true : false;
            //单价是否只读
            this.Context["priceReadOnly"] = bAuthority.CanReadonly("msaleprice");
            //配置：是否可导入明细
            this.Context["canimport"] = Limit.LIMIT_ERP_POS_TRANS_BILL_IMPORT && IsEdit;
            //是否可调价
            this.Context["priceadjust"] = Limit.LIMIT_QP_PRICEADJUST && IsEdit;
        }

        /// <summary>
        /// The SQL batch returns the operator's saved setting when a row exists. Otherwise it
        /// returns the literal 1 or 0 from LIMIT_SALECOST_MOVE. For example, with no saved row and
        /// the permission granted, the ELSE branch runs SELECT 1 and the method returns 1.
        /// </summary>
        [WebMethod]//获取库存移动单表头默认成本价设置
        public int GetStypeMoveBillDefaultCostPriceStatus()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                StringBuilder strSql = new StringBuilder();
                strSql.Append(" IF EXISTS(SELECT TOP 1 1 FROM dbo.Userconfig WHERE ConfigName = 'StypeMoveBillDefaultCostPriceStatus' AND EtypeId = @etypeid) ");
                strSql.Append(" SELECT Value FROM dbo.Userconfig WHERE  ConfigName = 'StypeMoveBillDefaultCostPriceStatus' AND EtypeId = @etypeid");
                strSql.AppendFormat(" ELSE");
                strSql.AppendFormat(" SELECT {0} ", Limit.LIMIT_SALECOST_MOVE ? 1 : 0);
                dbHelper.AddParameter("@etypeid", UserInfo.UserID);
                return dbHelper.ExecuteIntSQL(strSql.ToString());
            }
        }
        [WebMethod]//组装商品联营判断
        [NeedSyncProxy]
        public IHashObject IsCombined(string ptypeid)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Reads only the combination flag of the product matching ptypeid.
                string sql = "SELECT TOP 1 iscombinationproduct FROM PTYPE WHERE TYPEID = @ptypeid ";
                dbHelper.AddParameter("@ptypeid", ptypeid);
                return dbHelper.SelectFirstRow(sql);
            }
        }
        [NeedSyncProxy]
        [WebMethod]
        public IHashObject GetStockPrintInfo(IHashObject stockInfo)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // The same stockInfo object it received is returned after it is passed to
                // BillUtils.GetStockPrintInfo.
                BillUtils.GetStockPrintInfo(dbHelper, stockInfo);
                return stockInfo;
            }
        }

        [WebMethod]
        public void getLoadedData()
        {
            BaseCheck.bCheck();
        }

        /// <summary>
        /// 按仓库查询调入货位，并写入所有明细行
        /// </summary>
        [WebMethod]
        public IHashObjectList StockInChangeQueryCargoSpace(HashObjectList detail, string ktypeid)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                IHashObject Stype = new HashObject();
                // With no warehouse, cargoid 0 and an empty name are written, which clears the
                // incoming cargo on every row.
                if (string.IsNullOrEmpty(ktypeid))
                {
                    Stype["cargoid"] = 0;
                    Stype["fullname"] = "";
                }
                else
                {
                    Stype = BillUtils.QueryCagoInfo(dbHelper, ktypeid);
                }

                // Null rows are skipped. If the lookup result lacks cargoid or fullname, 0 and an
                // empty string are written.
                foreach (IHashObject item in detail)
                {
                    if (item != null)
                    {
                        item["incargoid"] = Stype.GetValue<int>("cargoid", 0);
                        item["cargofullnamein"] = Stype.GetValue<string>("fullname", "");
                    }
                }
            }
            // The input list itself is modified and returned.
            return detail;
        }
        [NeedSyncProxy]
        [WebMethod]
        public IHashObject GetRowInCargoSpace(string ktypeid)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Returns the incoming cargo space lookup for one warehouse without touching any
                // rows.
                return BillUtils.QueryCagoInfo(dbHelper, ktypeid);
            }
        }

        [NeedSyncProxy]
        [WebMethod]
        public IHashObjectList GetCostPrice(string ktypeid, HashObjectList details)
        {
            using DbHelper dbHelper = AppUtils.CreateDbHelper();
            decimal curQty = 0;
            string intCosting = SysData.Costing.ToString();
            // Only rows with a non-empty qty are processed, and the others are returned unchanged.
            // For an auxiliary-unit row, the quantity sent to the procedure is qty × unitrate,
            // rounded to 4 places.
            for (var index = 0; index < details.Count; index++)
            {
                var item = details[index];
                if (item.ContainsKey("qty") && !string.IsNullOrEmpty(item.GetValue<string>("qty")))
                {
                    curQty = Convert.ToDecimal(item["qty"]);
                    if (Convert.ToString(item["isunittwo"]) == "1")
                    {//如果是辅单位
                        curQty = AppUtils.Round((Convert.ToDecimal(item["qty"]) * Convert.ToDecimal(item["unitrate"])), 4);
                    }
                    dbHelper.AddParameter("chvPtypeId", item["typeid"]);
                    dbHelper.AddParameter("chvKtypeId", ktypeid);
                    dbHelper.AddParameter("decQty", curQty);
                    dbHelper.AddParameter("intCosting", intCosting);
                    // Web_CalculateCostPrice is called with the product, the page warehouse, the
                    // quantity and the system costing method.
                    IHashObjectList table = dbHelper.ProcedureSelect("Web_CalculateCostPrice");
                    if (table.Count != 0)
                    {
                        // Example: qty 2, isunittwo 1 and unitrate 12 send 24 to the procedure. A
                        // returned cost price of 1.5 becomes 18 per auxiliary unit, and costtotal
                        // is 18 × 2 = 36, rounded to 2 places.
                        details[index]["costprice"] = AppUtils.Round(Convert.ToDecimal(table[0]["costprice"]), 4);
                        if (Convert.ToString(item["isunittwo"]) == "1")
                        {//如果是辅单位
                            details[index]["costprice"] = AppUtils.Round(Convert.ToDecimal(table[0]["costprice"]) * Convert.ToDecimal(item["unitrate"]), 4);
                        }
                        
                        details[index]["costtotal"] = AppUtils.Round(Convert.ToDecimal(details[index]["costprice"]) * Convert.ToDecimal(details[index]["qty"]), 2);
                    }
                    else
                    {
                        // When the procedure returns no row, both cost fields are cleared to null.
                        details[index]["costprice"] = null;
                        details[index]["costtotal"] = null;
                    }
                }
            }
            return details;
        }

        [WebMethod]
        [NeedSyncProxy]
        public IHashObjectList GetCost(HashObjectList details)
        {
            using DbHelper dbHelper = AppUtils.CreateDbHelper();
            decimal curQty = 0;
            string intCosting = SysData.Costing.ToString();
            // Same loop as GetCostPrice, but each row uses its own ktypeid and qty is sent without
            // auxiliary unit conversion.
            for (var index = 0; index < details.Count; index++)
            {
                var item = details[index];
                if (item.ContainsKey("qty") && !string.IsNullOrEmpty(item.GetValue<string>("qty")))
                {
                    curQty = Convert.ToDecimal(item["qty"]);
                    dbHelper.AddParameter("chvPtypeId", item["typeid"]);
                    dbHelper.AddParameter("chvKtypeId", item["ktypeid"]);
                    dbHelper.AddParameter("decQty", curQty);
                    dbHelper.AddParameter("intCosting", intCosting);
                    IHashObjectList table = dbHelper.ProcedureSelect("Web_CalculateCostPrice");
                    if (table.Count != 0)
                    {
                        // Price and msaleprice use the configured price digits, and total uses the
                        // total digits. Example: cost 2.5, munitrate 6 and qty 4 give price 2.5,
                        // msaleprice 15 and total 10. munitrate defaults to 1 when missing.
                        decimal _unitPrice = AppUtils.Round(table[0].GetValue<decimal>("costprice", 0), DigitConfig.GetRountDigit(DigitType.Price));
                        details[index]["price"] = _unitPrice;
                        details[index]["msaleprice"] = AppUtils.Round(_unitPrice * item.GetValue<decimal>("munitrate", 1), DigitConfig.GetRountDigit(DigitType.Price));
                        details[index]["total"] = AppUtils.Round(Convert.ToDecimal(details[index]["price"]) * Convert.ToDecimal(details[index]["qty"]), DigitConfig.GetRountDigit(DigitType.Total));
                    }
                    else
                    {
                        // With no procedure result, price, msaleprice and total are all cleared.
                        details[index]["price"] = null;
                        details[index]["msaleprice"] = null;
                        details[index]["total"] = null;
                    }
                }
            }
            return details;
        }

        /// <summary>
        /// 功能按钮-部分出货 获取单据明细行的价格与金额
        /// </summary>
        [WebMethod]
        public IHashObjectList GetGridDetails(string billnumberid)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // mprice is aliased as msaleprice. Ordering by ID gives the rows a fixed order for
                // the given bill type and bill number.
                string strSql = "SELECT mprice AS msaleprice,price,total FROM STypeMoveBill WHERE billType=@billtype AND Billnumberid=@billnumberid order by ID asc";
                dbHelper.AddParameter("@billtype", this.GetBillType());
                dbHelper.AddParameter("@billnumberid", billnumberid);
                return dbHelper.Select(strSql);
            }
        }

        /// <summary>
        /// 更新某行的成本价和成本金额
        /// </summary>
        [WebMethod]
        [NeedSyncProxy]
        public IHashObject GetRowCostPrice(string ktypeid, IHashObject itemsData)
        {
            // Single-row form of GetCostPrice, with the same auxiliary unit and rounding rules.
            // itemsData is modified in place and returned, and it is left unchanged when qty is
            // empty.
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                decimal curQty = 0;
                string intCosting = SysData.Costing.ToString();
                if (itemsData.ContainsKey("qty") && !string.IsNullOrEmpty(itemsData.GetValue<string>("qty")))
                {
                    curQty = Convert.ToDecimal(itemsData["qty"]);
                    if (Convert.ToString(itemsData["isunittwo"]) == "1")
                    {//如果是辅单位
                        curQty = AppUtils.Round((Convert.ToDecimal(itemsData["qty"]) * Convert.ToDecimal(itemsData["unitrate"])), 4);
                    }
                    dbHelper.AddParameter("chvPtypeId", itemsData["typeid"]);
                    dbHelper.AddParameter("chvKtypeId", ktypeid);
                    dbHelper.AddParameter("decQty", curQty);
                    dbHelper.AddParameter("intCosting", intCosting);
                    IHashObjectList table = dbHelper.ProcedureSelect("Web_CalculateCostPrice");
                    if (table.Count != 0)
                    {
                        itemsData["costprice"] = AppUtils.Round(Convert.ToDecimal(table[0]["costprice"]), 4);
                        if (Convert.ToString(itemsData["isunittwo"]) == "1")
                        {//如果是辅单位
                            itemsData["costprice"] = AppUtils.Round(Convert.ToDecimal(table[0]["costprice"]) * Convert.ToDecimal(itemsData["unitrate"]), 4);
                        }
                        itemsData["costtotal"] = AppUtils.Round(Convert.ToDecimal(itemsData["costprice"]) * Convert.ToDecimal(itemsData["qty"]), 2);
                    }
                    else
                    {
                        itemsData["costprice"] = null;
                        itemsData["costtotal"] = null;
                    }
                }
                return itemsData;
            }
        }


        /// <summary>
        /// 生成帐务记录对象
        /// </summary>
        protected override IGoodsBillHelper CreateBillHelper(DbHelper dbHelper)
        {
            // Creates the DeliveryBillHelper through ObjFty on the supplied DbHelper.
            return ObjFty.New<IGoodsBillHelper, DeliveryBillHelper>(dbHelper);
        }

        /// <summary>
        /// 获取当前单据的单据类型
        /// </summary>
        protected CarpaServer.Common.BillType GetCurrBillType()
        {
            return CarpaServer.Common.BillType.DElIVERYBILL_VCHTYPE;
        }

        /// <summary>
        /// 获取当前单据的单据类型（ID）
        /// </summary>
        protected override int GetBillType()
        {
            // The delivery bill type as an int. It is also converted to a string for
            // OperatorBillAuthority in Initialize and used as the billtype filter in
            // GetGridDetails.
            return (int)this.GetCurrBillType();
        }
    }
}
