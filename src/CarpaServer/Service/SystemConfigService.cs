/*
 * Builds the data for a system configuration page and answers the page's checks before a setting
 * is changed. Initialize reads the stored settings through SystemFunctionConfigHelper, fills in
 * defaults, derives extra flags and writes them into Context together with many enable and
 * visibility flags. The web methods mostly count or test for existing rows, so the page can decide
 * whether an option may be switched. Others clear or rewrite dependent data when an option
 * changes, and Save writes the settings and then invalidates the cached configuration objects.
 * Each method opens its own DbHelper and disposes it before returning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Grasp.LocalConfig;
using LiWoSon;
using System.Text;
using CarpaServer.Utils;
using CarrierAPI;
using System.Data.Sql;
using Microsoft.Win32;
using FunctionConfigHelper = CarpaServer.Service.SystemFunctionConfigHelper;

namespace CarpaServer.Service
{
    /// <summary>
    /// Page service for the configuration screen; public methods marked WebMethod are the calls the
    /// page makes, and most of them also carry NeedSyncProxy.
    /// </summary>
    [NeedLogin]
    public class SystemConfigService : PageService
    {
        /// <summary>
        /// Order matters here: the costing flags and canModify are put into Context before
        /// ControlIsEnabled runs, because that method reads those same Context entries and narrows
        /// them.
        /// </summary>
        public override void Initialize()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                SystemFunctionConfigHelper config = new SystemFunctionConfigHelper(dbhelper);
                // The enumerator walks the keys of the default settings, so the loop below handles
                // every key that has a default, whether or not it is stored.
                var defaultValue = config.GetSettingDefaultValue();
                var iter = defaultValue.Keys.GetEnumerator();
                // 订单已经上传选项
                Context["isenabledorderskip"] = 1;
                // Both skip flags start at 1 and change only when the loop meets the printorder or
                // printdraft key.
                Context["isenableddraftskip"] = 1;

                //查询账套模式 当15 16 17任意一个存在的时候将其改为1  报表跳过显示选择项使用
                DataTable dtAcFortype = dbhelper.ExecuteSQL(@"SELECT * FROM Ac_Auditing_Template_Detail");
                List<string> listAcFromType = new List<string>();
                if (dtAcFortype.Rows.Count > 0)
                {
                    for (int i = 0; i < dtAcFortype.Rows.Count; i++)
                    {
                        listAcFromType.Add(dtAcFortype.Rows[i]["AcFrom"].ToString());
                    }
                }
                // A single row with AcFrom 15, 16 or 17 is enough to set atypefrom to 1.
                if (listAcFromType.Contains("15") || listAcFromType.Contains("16") || listAcFromType.Contains("17"))
                {
                    Context["atypefrom"] = 1;
                }
                else
                {
                    Context["atypefrom"] = 0;
                }

                while (iter.MoveNext())
                {
                    // A key missing from the stored settings takes its default value, so the
                    // lookups after the loop, such as costing and flowlen, find a value when the
                    // key has a default.
                    if (!config.SysSettingsList.ContainsKey(iter.Current)) config.SysSettingsList[iter.Current] = defaultValue[iter.Current];
                    //为单据编码处理、默认启用
                    if (iter.Current == "ifbillcode")
                    {
                        // Any stored value other than "0" is normalised to "1"; for example "" or
                        // "2" both become "1".
                        config.SysSettingsList[iter.Current] = config.SysSettingsList[iter.Current].ToString() == "0" ? "0" : "1";
                    }

                    // Convert.ToInt32 on the stored text means these two settings must hold
                    // digits.
                    if (iter.Current == "printorder") Context["isenabledorderskip"] = Convert.ToInt32(config.SysSettingsList[iter.Current].ToString());
                    else if (iter.Current == "printdraft") Context["isenableddraftskip"] = Convert.ToInt32(config.SysSettingsList[iter.Current].ToString());
                    if (iter.Current == "usebillmoneydate")
                    {
                        // The stored value is a comma list of codes; wrapping it in commas makes
                        // each Contains test match a whole item only. For "6,34" the text is
                        // ",6,34,", which matches ",6," and ",34,", while "66" gives ",66," and
                        // does not match ",6,". An empty value gives ",,".
                        var usebillmoneydate = "," + config.SysSettingsList.GetValue<string>("usebillmoneydate", "") + ",";

                        // The same test is stored as 1/0 in the settings but as a bool in Context.
                        config.SysSettingsList["isusebillmoneydate"] = (usebillmoneydate != ",," ? 1 : 0);
                        Context["isusebillmoneydate"] = (usebillmoneydate != ",,");

                        // Each derived key below is set to 1 when its code appears in the list and
                        // 0 otherwise, so all eleven keys are rewritten on every load.
                        config.SysSettingsList["buybill"] = (usebillmoneydate.Contains(",34,") ? 1 : 0);

                        config.SysSettingsList["buybackbill"] = (usebillmoneydate.Contains(",6,") ? 1 : 0);

                        config.SysSettingsList["commissionbillstsh"] = (usebillmoneydate.Contains(",144,") ? 1 : 0);

                        config.SysSettingsList["commissionbillstjs"] = (usebillmoneydate.Contains(",145,") ? 1 : 0);

                        config.SysSettingsList["salebill"] = (usebillmoneydate.Contains(",11,") ? 1 : 0);

                        config.SysSettingsList["salebackbill"] = (usebillmoneydate.Contains(",45,") ? 1 : 0);

                        config.SysSettingsList["commissionbillwtfh"] = (usebillmoneydate.Contains(",140,") ? 1 : 0);

                        config.SysSettingsList["commissionbillwtjs"] = (usebillmoneydate.Contains(",141,") ? 1 : 0);

                        config.SysSettingsList["paybill"] = (usebillmoneydate.Contains(",66,") ? 1 : 0);

                        config.SysSettingsList["gatheringbill"] = (usebillmoneydate.Contains(",4,") ? 1 : 0);

                        config.SysSettingsList["accountcredence"] = (usebillmoneydate.Contains(",159,") ? 1 : 0);
                    }
                }

                // The helper receives the same settings dictionary that is published to the page
                // on the next line.
                DigitConfigurationHelper.BildDigitConfiguration(dbhelper, config.SysSettingsList);
                Context["sysSettings"] = config.SysSettingsList;
                // Visible only when the costing setting is "3" or "0" and the edition is not "1".
                Context["invalidGoodsForbidSaleVisible"] = ((config.SysSettingsList["costing"].ToString() == "3" || config.SysSettingsList["costing"].ToString() == "0") && AppUtils.GetEdition() != "1");
                Context["canModify"] = config.CanModify;
                Context["flowlen"] = Convert.ToInt32(config.SysSettingsList["flowlen"]);

                // Costing is read again straight from Sysdata; a missing row or an empty value
                // gives -1, and a non-numeric value makes int.Parse throw.
                var costinfo = dbhelper.ExecuteFirstRowSQL("SELECT SubValue FROM Sysdata WHERE SubName='costing'");
                int costing = (costinfo != null && costinfo[0].ToString() != "") ? int.Parse(costinfo[0].ToString()) : -1;
                // Both flags are true unless costing is 1 or 2, so -1 also counts as enabled;
                // ControlIsEnabled may then turn them off.
                Context["costingEnable"] = (costing != 1 && costing != 2) ? true : false;
                Context["costingEnable1"] = (costing != 1 && costing != 2) ? true : false;
                // With canModify true, the flag is true only when costing is 0; with canModify
                // false it copies that false. Example: canModify true and costing -1 gives false.
                Context["allownegativestockenable"] = bool.Parse(Context["canModify"].ToString()) ? (costing != 0 ? false : true) : Context["canModify"];
                // Reads and rewrites the Context entries set above, so it must stay after them.
                ControlIsEnabled(dbhelper);
                // BtypeAllUsage and the POS binding check both reuse this block's DbHelper.
                Context["btypeallusage"] = config.GetBtypeAllUsage(dbhelper);
                Context["HasPosBingding"] = HasPosBingding(dbhelper);

                Context["sysSettings"] = config.SysSettingsList;
                Context["canModify"] = config.CanModify;
                Context["flowlen"] = Convert.ToInt32(config.SysSettingsList["flowlen"]);
                Context["IfBillCode"] = config.SysSettingsList["ifbillcode"];
                Context["NoBillCode"] = config.SysSettingsList["nobillcode"];
                Context["PassOneDay"] = config.SysSettingsList["passoneday"];
                Context["isSerialVersion"] = AppUtils.CheckCanSerial();
                Context["ShowBillCalculateTax"] = SysData.ShowBillCalculateTax;
                Context["costing"] = costing;
            }
            // A null product name is sent to the page as an empty string.
            Context["isv3atype"] = AppUtils.productName ?? "";
            // The entry-code option is editable only while ifuseentrycodeext is not "1".
            Context["ckenabel"] = !GetifuseentrycodeextCheck();
            string edition = AppUtils.GetEdition();
            // True for editions "2", "5" or "8" unless the product name is "QP"; rule2
            // additionally requires SysData.FxOrNet.
            bool isnotQPext = AppUtils.productName != "QP" && (edition == "2" || edition == "5" || edition == "8");
            Context["rule1"] = isnotQPext;
            Context["rule2"] = SysData.FxOrNet ? isnotQPext : false;

            base.Initialize();

            // These entries are written after base.Initialize has run.
            Context["showV3"] = AppUtils.productName == "V3";
            Context["showA8"] = AppUtils.productName == "A8";
            Context["showV1"] = AppUtils.productName == "V1";
            Context["showV3A8"] = AppUtils.productName == "V3" || AppUtils.productName == "A8";
            Context["showA8IsAc"] = AppUtils.productName == "A8" && SysData.isuseacsystem;
            Context["ifassetsinit"] = ifAssetsInit();
            Context["canmodifyservice"] = UnUseServiceProduct();
            Context["PrintVisible"] = Limit.LIMIT_USERCONFIG_OPERATOR_PRINTRECORD;
            //已经填写实盘入库数据
            Context["isphysicalsstock"] = SysData.IsPhysicalsStock;
            Context["cancheckphysicalsstock"] = NotHasPhysicalsStockData();
            // On the V1 version isInitial is always false; otherwise it comes from the
            // SType_UserConfig check.
            if (AppUtils.IsV1Version())
                Context["isInitial"] = false;
            else
            {
                Context["isInitial"] = GetStypeInitialled();
            }
            //V1试用版本不显示
            Context["showV1"] = AppUtils.productName != "V1";
            Context["showserialscheck"] = !UserConfig.serialRelation;

            // Both price helpers open their own connections after the main block has closed its
            // DbHelper.
            Context["CheckPriceItem"] = CheckPriceItem();
            Context["CheckPriceList"] = SetPriceList();
            // Depends only on the cached SysData costing value being 3.
            Context["showallotvirtualqty"] = SysData.Costing == 3;
            Context["IsInvoice"] = SysData.IsInvoice && (AppUtils.productName == "A8" || AppUtils.productName == "V3");
            Context["Isdelivery"] = UserConfig.usepostrans;
            Context["isSerialVersion"] = AppUtils.CheckCanSerial();
            Context["SerialRelationState"] = getSerialRelationState();
        }

        /// <summary>
        /// True only when a serialrelation row exists and its value is exactly "1"; a missing row
        /// gives false.
        /// </summary>
        private Boolean getSerialRelationState()
        {
            bool serialRelationState = false;
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                DataRow row = dbhelper.ExecuteFirstRowSQL("select * from userconfig where configname = 'serialrelation'");
                if (row != null)
                {
                    serialRelationState = (row["value"].ToString() == "1") ? true : false;
                }
            }
            return serialRelationState;
        }

        [NeedSyncProxy, WebMethod]
        public int isExistsSerial()
        {
            // -1 is the value returned if the procedure does not set its return value through the
            // out parameter.
            int count = -1;
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                DataTable dt = dbhelper.ExecuteProcedureAndReturnValue(@"Web_QueryExistsSerial", out count);
            }
            return count;
        }

        [NeedSyncProxy, WebMethod]
        public int isExistsPtypeSerial()
        {
            int count = 0;
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Counts products flagged IfSerial = 1; no row leaves the count at 0.
                DataRow dr = dbhelper.ExecuteFirstRowSQL(@"SELECT COUNT(*) as nCount FROM dbo.Ptype WHERE IfSerial = 1");
                if (dr != null)
                {
                    count = Convert.ToInt32(dr["nCount"]);
                }
            }
            return count;
        }

        [NeedSyncProxy, WebMethod]
        public int IsEntrycodeMore()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Returns 1 as soon as one test finds a clash, otherwise 0. The tests are: a
                // non-empty entry code repeated in PType_EntryCode_Ext, a repeat in
                // PType_Units_EntryCode_Ext, or the same code in both tables for different Ptypeid
                // values. Each RETURN ends the batch after its SELECT 1, so only one value is
                // produced.
                return dbhelper.ExecuteIntSQL(@"

                IF	EXISTS(SELECT	COUNT(entrycode) AS SunNum, EntryCode 
			        FROM dbo.PType_EntryCode_Ext 
			        WHERE ISNULL(EntryCode,'')<>'' GROUP BY entrycode
			        HAVING(COUNT(entrycode)>1))
                BEGIN
	                SELECT 1
                    RETURN
                END



                IF	EXISTS(SELECT	COUNT(entrycode) AS SunNUM,EntryCode 
			                FROM  PType_Units_EntryCode_Ext 
			                WHERE ISNULL(EntryCode,'')<>'' GROUP BY entrycode
			                HAVING(COUNT(entrycode)>1))
                BEGIN
	                SELECT 1
                    RETURN
                END


                IF EXISTS(SELECT * FROM dbo.PType_EntryCode_ext pe
                            INNER JOIN dbo.PType_Units_EntryCode_Ext pue ON pue.EntryCode=pe.EntryCode AND pue.Ptypeid<>pe.Ptypeid
                )
                BEGIN
                    SELECT 1
                    RETURN
                END
                
                SELECT 0
                ");

            }
        }

        [NeedSyncProxy, WebMethod]
        public int isExistsMoreAcCurrency()
        {
            int countNum = 0;
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Counts currencies other than cid 1.
                DataRow dr = dbhelper.ExecuteFirstRowSQL(@"SELECT COUNT(*) as nCount FROM dbo.Ac_Currency WHERE cid <> 1");
                if (dr != null)
                {
                    countNum = Convert.ToInt32(dr["nCount"]);
                }
            }
            return countNum;
        }

        [NeedSyncProxy, WebMethod]
        public int isExistsMorePTypeUnitsExt()
        {
            int nCount = 0;
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Counts unit rows that are not the default unit; 0 means only default units
                // exist.
                DataRow dr = dbhelper.ExecuteFirstRowSQL(@"SELECT COUNT(*) AS nCount FROM dbo.PType_Units_Ext WHERE IsDefaultUnit <> 1");
                if (dr != null)
                {
                    nCount = Convert.ToInt32(dr["nCount"]);
                }
            }
            return nCount;
        }

        [NeedSyncProxy, WebMethod]
        public int isExistsCargoType()
        {
            int nCount = 0;
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Counts cargo types other than the default ones.
                DataRow dr = dbhelper.ExecuteFirstRowSQL(@"SELECT COUNT(*) AS nCount FROM dbo.CargoType WHERE IsDefault <> 1");
                if (dr != null)
                {
                    nCount = Convert.ToInt32(dr["nCount"]);
                }
            }
            return nCount;
        }

        [NeedSyncProxy, WebMethod]
        public int isExistsMorePTypeSelfData()
        {
            int nCount = 0;
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Counts products that have a non-empty customitemid; no row or zero gives 0.
                DataRow dr = dbhelper.ExecuteFirstRowSQL(@"SELECT COUNT(*) AS nCount FROM dbo.ptype WHERE isnull(customitemid,'') <> ''");
                if (dr != null && Convert.ToInt32(dr["nCount"]) > 0)
                {
                    nCount = Convert.ToInt32(dr["nCount"]);
                }
            }
            return nCount;
        }

        [NeedSyncProxy, WebMethod]
        public int isExistsMoreCombination()
        {
            // Checks four sources in turn and stops at the first one with rows, returning that
            // count rather than a total. Example: no combination products but 3 BillIndex rows of
            // type 305 with iscombinationstyle other than '0' returns 3, and the last two queries
            // are not run.
            int nCount = 0;
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                DataRow dr = dbhelper.ExecuteFirstRowSQL(@"SELECT COUNT(*) AS nCount FROM dbo.ptype WHERE iscombinationproduct = 1");
                if (dr != null && Convert.ToInt32(dr["nCount"]) > 0)
                {
                    nCount = Convert.ToInt32(dr["nCount"]);
                }
                else
                {
                    dr = dbhelper.ExecuteFirstRowSQL(@"SELECT COUNT(*) AS nCount FROM dbo.BillIndex WHERE isnull(iscombinationstyle,'') <> '0' AND billtype IN (305)");
                    if (dr != null && Convert.ToInt32(dr["nCount"]) > 0)
                    {
                        nCount = Convert.ToInt32(dr["nCount"]);
                    }
                    else
                    {
                        dr = dbhelper.ExecuteFirstRowSQL(@"SELECT COUNT(*) AS nCount FROM dbo.BillIndex WHERE billtype IN (12,46)");
                        if (dr != null && Convert.ToInt32(dr["nCount"]) > 0)
                        {
                            nCount = Convert.ToInt32(dr["nCount"]);
                        }
                        else
                        {
                            dr = dbhelper.ExecuteFirstRowSQL(@"SELECT COUNT(*) AS nCount FROM dbo.OrderIndex WHERE billtype IN (313)");
                            if (dr != null && Convert.ToInt32(dr["nCount"]) > 0)
                            {
                                nCount = Convert.ToInt32(dr["nCount"]);
                            }
                        }
                    }
                }
            }
            return nCount;
        }

        [NeedSyncProxy, WebMethod]
        public int CheckPriceItem()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Converts the first column of the first SetPriceName row to an int; the page
                // receives this as CheckPriceItem.
                return Convert.ToInt32(dbhelper.ExecuteSQL("SELECT Value FROM dbo.Userconfig WHERE ConfigName='SetPriceName'").Rows[0][0]);
            }
        }

        /// <summary>
        /// Builds a comma list of "index=name" pairs for each price the user's limits allow, using
        /// the name found at that row position of serachPriceNames. For example, if only price 1
        /// and the retail price are allowed, the result is "0=&lt;row 0 name&gt;,10=&lt;row 10
        /// name&gt;", and no allowed price gives an empty string.
        /// </summary>
        private string SetPriceList()
        {
            DataTable dtPriceName = serachPriceNames();
            List<string> strList = new List<string>();
            if (Limit.LIMIT_DEFAULT_SALEPRICE1)
            {
                // DataTable column lookup is case-insensitive, so "setname" finds the SetName
                // column.
                strList.Add("0=" + dtPriceName.Rows[0]["setname"].ToString());
            }
            if (Limit.LIMIT_DEFAULT_SALEPRICE2)
            {
                strList.Add("1=" + dtPriceName.Rows[1]["setname"].ToString());
            }
            if (Limit.LIMIT_DEFAULT_SALEPRICE3)
            {
                strList.Add("2=" + dtPriceName.Rows[2]["setname"].ToString());
            }
            if (Limit.LIMIT_DEFAULT_SALEPRICE4)
            {
                strList.Add("3=" + dtPriceName.Rows[3]["setname"].ToString());
            }
            if (Limit.LIMIT_DEFAULT_SALEPRICE5)
            {
                strList.Add("4=" + dtPriceName.Rows[4]["setname"].ToString());
            }
            if (Limit.LIMIT_DEFAULT_SALEPRICE6)
            {
                strList.Add("5=" + dtPriceName.Rows[5]["setname"].ToString());
            }
            if (Limit.LIMIT_DEFAULT_SALEPRICE7)
            {
                strList.Add("6=" + dtPriceName.Rows[6]["setname"].ToString());
            }
            if (Limit.LIMIT_DEFAULT_SALEPRICE8)
            {
                strList.Add("7=" + dtPriceName.Rows[7]["setname"].ToString());
            }
            if (Limit.LIMIT_DEFAULT_SALEPRICE9)
            {
                strList.Add("8=" + dtPriceName.Rows[8]["setname"].ToString());
            }
            if (Limit.LIMIT_DEFAULT_SALEPRICE10)
            {
                strList.Add("9=" + dtPriceName.Rows[9]["setname"].ToString());
            }
            if (Limit.LIMIT_DEFAULT_RETAILPRICE)
            {
                strList.Add("10=" + dtPriceName.Rows[10]["setname"].ToString());
            }
            if (Limit.LIMIT_DEFAULT_TOPSALEPRICE)
            {
                strList.Add("11=" + dtPriceName.Rows[11]["setname"].ToString());
            }
            if (Limit.LIMIT_DEFAULT_LOWSALEPRICE)
            {
                strList.Add("12=" + dtPriceName.Rows[12]["setname"].ToString());
            }
            return string.Join(",", strList.ToArray());
        }


        /// <summary>
        /// 查询所有价格名称
        /// </summary>
        /// <returns></returns>
        private DataTable serachPriceNames()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Reads the price name rows whose Id is 7 or more; SetPriceList indexes them by
                // position from 0 to 12.
                string strSql = " SELECT ps.FiledName,ps.DefaultName,ps.SetName " +
                                " FROM  PriceNameSet ps " +
                                " WHERE Id>=7 ";
                return dbhelper.ExecuteSQL(strSql); ;
            }
        }

        [NeedSyncProxy, WebMethod]
        public bool GetStypeInitialled()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // True when no SType_UserConfig row has Value = 1, which includes an empty table.
                return dbhelper.ExecuteIntSQL("SELECT COUNT(*)  FROM SType_UserConfig WHERE Value=1") == 0 ? true : false;
            }
        }
        [WebMethod, NeedSyncProxy]
        public bool UpdateAccountsPeroid(int value)
        {
            try
            {
                using (DbHelper dbhelper = AppUtils.CreateDbHelper())
                {
                    dbhelper.AddParameter("@Value", value);
                    // With value 1, each store's period row copies SFYear and SFPeriod from
                    // SType_UserConfig into both its start and current columns. The assets value
                    // is written to Sysdata for any value.
                    dbhelper.ExecuteNonQuerySQL(@"if(@Value=1)
	BEGIN    
		UPDATE Ac_AccountsPeroid_Stype 
		SET 
			SFYear=S.SFYear,
			FYear=S.SFYear,
			SFPeriod=S.SFPeriod,
			FPeriod=S.SFPeriod
		FROM Ac_AccountsPeroid_Stype P
		INNER JOIN SType_UserConfig S ON S.StypeId=P.Stypeid
	END
UPDATE SysData SET SubValue=@Value WHERE SubName='assets'");
                }
                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Uses the caller's DbHelper, so Initialize runs this on its open connection; the result
        /// is true when at least one POS row is bound.
        /// </summary>
        private bool HasPosBingding(DbHelper dbhelper)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" SELECT COUNT(1) hasbingding FROM dbo.PosInfo WHERE IsBinding=1 ");
            return Convert.ToInt32(dbhelper.ExecuteScalerSQL(sb.ToString())) > 0;
        }

        [WebMethod]
        public bool IsNotExistsAppraisalInfo()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Counts non-red-word rows of the listed bill types in BillIndex and
                // ReceiptBillIndex, plus type 57 bills with AdPriceType 2; true only when the
                // total is 0.
                string sql = @"SELECT COUNT(1) 
                                FROM 
                                (
	                                SELECT 1 AS A FROM dbo.BillIndex WHERE BillType IN(400,401,402,403) AND RedWord = 0
	                                UNION ALL
	                                SELECT 1 FROM dbo.ReceiptBillIndex WHERE BillType IN(404,405) AND RedWord = 0
	                                UNION ALL
	                                SELECT 1 FROM dbo.BillIndex WHERE BillType = 57 AND AdPriceType = 2 AND RedWord = 0
                                ) AS A";
                return Convert.ToInt32(dbhelper.ExecuteScalerSQL(sql)) == 0 ? true : false;
            }
        }
        [WebMethod, NeedSyncProxy]
        public void DeleteAppraisalBill()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                dbhelper.ExecuteReturnValueProcedure("Gp_DeleteAppraisalBill");
            }
        }

        [WebMethod, NeedSyncProxy]
        public int ClearSerialInitInfo()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Clears six serial and initial-stock tables in a single batch and returns the
                // result of ExecuteNonQuerySQL.
                string sql = @"DELETE FROM gp_CruPtypeSerial;
                               DELETE FROM gp_initPtypeSerial;
                               DELETE FROM IniCommissionStock;
                               DELETE FROM IniCommissionStock_Qty
                               DELETE FROM gp_iniFactPtypeSerial;
                               DELETE FROM gp_FactPtypeSerial;
                               ";
                return dbhelper.ExecuteNonQuerySQL(sql);
            }
        }

        [WebMethod, NeedSyncProxy]
        public void ClearSerialRelation()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                dbhelper.ExecuteScalerProcedure("Gp_ClearSerialRelation");
            }
        }

        [WebMethod, NeedSyncProxy]
        public void ClearCostPrice()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Resets the cost price of every initial serial row, because there is no WHERE
                // clause.
                string sql = "UPDATE gp_initPtypeSerial SET CostPrice = 0";
                dbhelper.ExecuteNonQuerySQL(sql);
            }
        }

        [WebMethod, NeedSyncProxy]
        public int StypeIndependentOpenConfig(int ischeck)
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                int nCount = 0;
                IHashObject parameters = new HashObject();
                // The procedure gets the caller's ischeck value and a fixed flag of 2, and its
                // return value becomes the result.
                parameters["ischeck"] = ischeck;
                parameters["flag"] = 2;
                dbhelper.ExecuteProcedureAndReturnValue("GP_StypeIndependentOpenConfig", out nCount, parameters);
                return nCount;
            }
        }

        [WebMethod, NeedSyncProxy]
        public string ChangeIndependentOutPrice()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Searches goods and receipt bills of the listed types for a bill that has exactly
                // one voucher link with IsCost below 2. If one is found, a matching bill code is
                // selected; otherwise a single empty billcode is. The page gets that code, or ""
                // when nothing matched.
                string sql = @"if exists(select top 1 1 from Ac_GoodsBill_VoucherBill v inner join BillIndex b on b.BillNumberId = v.GoodsBillId where v.IsCost < 2 and b.BillType in(305,215,11,45,160,141,405)  group by v.GoodsBillId having COUNT(1) < 2)
	                            or exists(select top 1 1 from Ac_ReceiptBill_VoucherBill v inner join ReceiptBillIndex b on b.BillNumberId = v.GoodsBillId where v.IsCost < 2 and b.BillType in(305,215,11,45,160,141,405)  group by v.GoodsBillId having COUNT(1) < 2)
		                            select top 1 b.billcode from Ac_GoodsBill_VoucherBill v inner join BillIndex b on b.BillNumberId = v.GoodsBillId where v.IsCost < 2 and b.BillType in(305,215,11,45,160,141,405)  group by v.GoodsBillId,b.billcode having COUNT(1) < 2
		                            union 
		                            select top 1 b.billcode from Ac_ReceiptBill_VoucherBill v inner join ReceiptBillIndex b on b.BillNumberId = v.GoodsBillId where v.IsCost < 2 and b.BillType in(305,215,11,45,160,141,405)  group by v.GoodsBillId,b.billcode having COUNT(1) < 2
                            else
	                            select '' as billcode";
                IHashObject row = dbhelper.SelectSingleRow(sql);
                return row.GetValue<string>("billcode", "");
            }
        }

        [WebMethod, NeedSyncProxy]
        public void ClearPtypeUseGoodsNum()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Turns off IfUseGoodsNum for every product.
                string sql = "UPDATE ptype SET IfUseGoodsNum = 0";
                dbhelper.ExecuteNonQuerySQL(sql);
            }
        }

        [WebMethod, NeedSyncProxy]
        public void ClearInitLendSerial()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Removes all initial lend serial rows.
                string sql = "DELETE FROM gp_initLendPtypeSerial";
                dbhelper.ExecuteNonQuerySQL(sql);
            }
        }

        [WebMethod, NeedSyncProxy]
        public void ChangeCostAlgorithm(IHashObject obj)
        {
            string sql = string.Empty;
            // Builds an UPDATE of every initial serial row that blanks the fields the new costing
            // method does not keep. A costing value other than 0 to 3 leaves sql empty, and
            // nothing is executed.
            switch (Convert.ToInt32(obj["costing"]))
            {
                case 0:
                    // For costing 0 the update runs only if at least one of the three options is
                    // on.
                    if (Convert.ToBoolean(obj["ifuseproducedate"]) || Convert.ToBoolean(obj["ifusegoodsnumber"]) || Convert.ToBoolean(obj["ifusevaliddate"]))
                    {
                        // "ptypeid=ptypeid," keeps the SET clause valid when all three options are
                        // on and nothing is appended; TrimEnd then removes the trailing comma.
                        // Example: all three true gives "UPDATE gp_initPtypeSerial SET
                        // ptypeid=ptypeid".
                        sql = @"UPDATE gp_initPtypeSerial SET  ptypeid=ptypeid,";
                        if (!Convert.ToBoolean(obj["ifuseproducedate"])) sql += "ProduceDate = '',";
                        if (!Convert.ToBoolean(obj["ifusegoodsnumber"])) sql += "GoodsNumber = '',";
                        if (!Convert.ToBoolean(obj["ifusevaliddate"])) sql += "ValidDate = '',";
                        sql = sql.TrimEnd(',');
                    }
                    break;
                case 1:
                case 2:
                    // Costing 1 or 2 blanks all three fields and zeroes the cost price.
                    sql = @"UPDATE gp_initPtypeSerial SET ProduceDate = '',ValidDate = '',CostPrice = 0,GoodsNumber = ''";
                    break;
                case 3:
                    // For costing 3 the update runs only if at least one option is off, so at
                    // least one clause is appended and the Substring that drops the final comma
                    // always has one to remove.
                    if (!Convert.ToBoolean(obj["ifuseproducedate"]) || !Convert.ToBoolean(obj["ifusegoodsnumber"]) || !Convert.ToBoolean(obj["ifusevaliddate"]))
                    {
                        sql = "UPDATE gp_initPtypeSerial SET ";
                        if (!Convert.ToBoolean(obj["ifuseproducedate"])) sql += "ProduceDate = '',";
                        if (!Convert.ToBoolean(obj["ifusegoodsnumber"])) sql += "GoodsNumber = '',";
                        if (!Convert.ToBoolean(obj["ifusevaliddate"])) sql += "ValidDate = '',";
                        sql = sql.Substring(0, sql.Length - 1);
                    }
                    break;
            }

            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                if (!string.IsNullOrEmpty(sql)) dbhelper.ExecuteNonQuerySQL(sql);
            }
        }

        [NeedSyncProxy, WebMethod]
        public bool GetAccountStypeIsUse()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // True when at least one store's accounting period is marked IsUse = 1.
                return dbhelper.ExecuteIntSQL("SELECT TOP 1 1 FROM Ac_AccountsPeroid_Stype WHERE IsUse=1") == 1;
            }
        }

        [WebMethod, NeedSyncProxy]
        public int GetAssetsCardsCount()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Returns 1 if any asset card exists, else 0.
                return dbhelper.ExecuteIntSQL(@"IF EXISTS(SELECT TOP 1 1 FROM Ac_AssetsCards)
	SELECT 1
ELSE 
	SELECT 0");
            }
        }

        [WebMethod]
        public int GetCancelCheckLimit(int flag)
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Passes the flag through and returns the procedure's return value.
                dbhelper.AddParameter("flag", flag);
                return dbhelper.ExecuteReturnValueProcedure("Gp_GetCancelCheckLimit");
            }
        }

        private void ControlIsEnabled(DbHelper objDbHelper)
        {
            // inicanmodify is false only when the Sysdata value is exactly "F"; a missing row
            // counts as modifiable.
            var initCheck = objDbHelper.ExecuteFirstRowSQL("SELECT SubValue FROM Sysdata WHERE SubName='inicanmodify'");
            Context["inicanmodify"] = (initCheck != null && initCheck[0].ToString() == "F") ? false : true;
            // Cost changes also require the logged-in user id "00001".
            Context["costingmodiy"] = (Convert.ToBoolean(Context["inicanmodify"]) && UserInfo.UserID == "00001");
            // A flag that is already false stays false, and a true flag takes the inicanmodify
            // value, so the result behaves as an AND of the two.
            Context["costingEnable1"] = bool.Parse(Context["costingEnable1"].ToString()) ? Context["inicanmodify"] : Context["costingEnable1"];
            Context["costingEnable"] = bool.Parse(Context["costingEnable"].ToString()) ? Context["inicanmodify"] : Context["costingEnable"];
            if (bool.Parse(Context["allownegativestockenable"].ToString()))
                Context["allownegativestockenable"] = Context["inicanmodify"];
            // The business-type option follows the same rule, combining canModify with
            // inicanmodify.
            Context["btypeallenable"] = bool.Parse(Context["canModify"].ToString()) ? Context["inicanmodify"] : Context["canModify"];
            Context["isuseacsystem"] = SysData.isuseacsystem;
            Context["templateenable"] = !SysData.isuseacsystem;
            var iniparameters = objDbHelper.ExecuteFirstRowSQL("SELECT SubValue FROM Sysdata WHERE SubName='aloneusebsys'");
            // Parameters are locked when aloneusebsys is "1".
            Context["parameterenable"] = (iniparameters != null && iniparameters[0].ToString() == "1") ? false : true;
            var expensetoar = objDbHelper.ExecuteScalerSQL("SELECT COUNT(*) FROM billindex WHERE billtype = 36");
            // Locked as soon as one bill of type 36 exists.
            Context["expensetoarEnable"] = (expensetoar != null && int.Parse(expensetoar.ToString()) > 0) ? false : true;
        }
        [WebMethod, NeedSyncProxy]
        public bool GetPosOrWeCheck(string database)
        {
            // An empty database name uses the default connection; any other value opens that named
            // database.
            using (DbHelper dbhelper = database == "" ? AppUtils.CreateDbHelper() : AppUtils.CreateDbHelper(database))
            {
                string sql = @"SELECT ConfigName,Value FROM Userconfig WHERE ConfigName='userelectronweigh' OR ConfigName='isposstart'";
                DataTable dt = dbhelper.ExecuteSQL(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // True if either the userelectronweigh or the isposstart row has Value
                        // "1"; missing rows give false.
                        if (dt.Rows[i]["Value"].ToString() == "1")
                            return true;
                    }
                }
            }
            return false;
        }

        [WebMethod, NeedSyncProxy]
        public bool GetIsEnabledPos()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                string sql = @"SELECT SubValue FROM dbo.sysdata WHERE  SubName='costing'";
                DataTable dt = dbhelper.ExecuteSQL(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // True when the costing value is "0", "1" or "2"; no row or any other value
                    // gives false.
                    if (dt.Rows[0]["SubValue"].ToString() == "0" || dt.Rows[0]["SubValue"].ToString() == "1" || dt.Rows[0]["SubValue"].ToString() == "2")
                        return true;
                }
            }
            return false;
        }
        [WebMethod, NeedSyncProxy]
        public bool GetGoodsStocksData()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // True when any initial stock quantity row has a produce date or a valid date.
                return dbhelper.ExecuteIntSQL("SELECT COUNT(*) FROM Ini_GOODSSTOCKS_QTY WHERE ISNULL(ProduceDate,'')<>'' OR ISNULL(ValidDate,'')<>''") > 0;
            }
        }

        [WebMethod, NeedSyncProxy]
        public bool GetGoodsStocksTotal()
        {
            bool result = false;
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Checks IniGoodsStocks for a negative total first, and the quantity table is
                // queried only if none is found.
                int nFlag = dbhelper.ExecuteIntSQL("SELECT TOP 1 1 FROM IniGoodsStocks WHERE Total<0");
                result = (nFlag == 1);
                if (!result)
                {
                    nFlag = dbhelper.ExecuteIntSQL("SELECT TOP 1 1 FROM Ini_GOODSSTOCKS_QTY WHERE Qty<0");
                    result = (nFlag == 1);
                }
            }
            return result;
        }

        [WebMethod, NeedSyncProxy]
        public bool checkGoodsStocksLockQty()
        {
            bool result = false;
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // True when any initial stock row has a non-zero LockNumber, with null treated as
                // 0.
                int nFlag = dbhelper.ExecuteIntSQL("SELECT TOP 1 1 FROM Ini_GOODSSTOCKS_QTY WHERE isnull(LockNumber,0) <> 0");
                result = (nFlag == 1);
            }
            return result;
        }

        [WebMethod]
        public void Save(HashObject data)
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                FunctionConfigHelper config = new FunctionConfigHelper(dbhelper);
                // The settings are saved before UpdateIniFactFlag and PosCheckSet run, and
                // PosCheckSet opens its own connection.
                config.SaveConfigData(data);
                config.UpdateIniFactFlag();
                PosCheckSet();
                // 清空配置缓存，读取最新数据
                AppUtils.ClearSystemSettingCache();
                UserConfig.InvalidateCache();
                SysData.InvalidateCache();
                SysData1.InvalidateCache();
                DigitConfig.InvalidateCache();
            }
        }

        [WebMethod, NeedSyncProxy]
        public void SaveDigitConfiguration(HashObject data)
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                FunctionConfigHelper config = new FunctionConfigHelper(dbhelper);
                // Only the digit cache is invalidated here, unlike Save.
                DigitConfigurationHelper.SaveDigitConfiguration(dbhelper, data, true);
                DigitConfig.InvalidateCache();
            }
        }

        public void PosCheckSet()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Runs PosCheckSave with no parameters; Save calls this after saving settings.
                dbhelper.ExecuteNonQueryProcedure("PosCheckSave");
            }
        }

        [WebMethod, NeedSyncProxy]
        public IHashObject CheckIsChangeDigit()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Returns whatever the digit helper reports for the current database.
                return DigitConfigurationHelper.CheckIsChangeDigit(dbhelper);
            }
        }

        [NeedSyncProxy, WebMethod]
        public bool CheckRegeditKey()
        {
            bool result = false;
            string registData;
            // Only the existence of this subkey under HKEY_LOCAL_MACHINE is tested, and no value
            // is read.
            registData = @"Software\Grasp\cpServer";
            //定义一个根节点注册表
            RegistryKey aimdir = Registry.LocalMachine;

            RegistryKey key2 = aimdir.OpenSubKey(registData);
            result = (key2 != null) ? true : false;
            aimdir.Close();
            // Both the root and the opened subkey are closed before returning; the subkey is null
            // when it was not found.
            if (key2 != null) key2.Close();
            return result;
        }

        [NeedSyncProxy]
        [WebMethod]
        public bool GetMngcargospacOrFreeitemCheck()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // The second SELECT's rows take the first SELECT's column names, so the isfreeitem
                // row is read through "Value" as well; either row with "1" gives true.
                string sql = @" SELECT ConfigName,Value FROM Userconfig WHERE ConfigName='mngcargospace' 
                                UNION ALL
                                SELECT SubName,SubValue FROM sysdata WHERE SubName='isfreeitem'";
                DataTable dt = dbhelper.ExecuteSQL(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (dt.Rows[i]["Value"].ToString() == "1")
                            return true;
                    }
                }
            }
            return false;
        }
        [NeedSyncProxy]
        [WebMethod]
        public bool GetifuseentrycodeextCheck()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                string sql = @"SELECT SubValue FROM sysdata WHERE SubName='ifuseentrycodeext'";
                DataTable dt = dbhelper.ExecuteSQL(sql);

                // No row gives false, and only the value "1" gives true.
                if (dt.Rows.Count == 0)
                    return false;
                else if (dt.Rows[0]["subvalue"].ToString() == "1")
                    return true;

                return false;

            }
        }

        [WebMethod, NeedSyncProxy]
        public bool GetPosEnable()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                string sql = @"select SubValue from sysdata where SubName='costing' ";
                // Starts as true only when costing is "0"; goods numbers, serial management and
                // extra entry codes must also all be off.
                var isPosEnabled = dbhelper.ExecuteScalerSQL(sql).ToString() == "0" ? true : false;
                if (isPosEnabled && !UserConfig.IfUseGoodsNumber && !UserConfig.mngSerial && !GetifuseentrycodeextCheck())
                    return true;
            }
            return false;
        }
        [WebMethod]
        public void UpdatePtype()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Sets UnitsType to 1 on every product except typeid '00000'.
                dbhelper.ExecuteNonQuerySQL("UPDATE ptype SET UnitsType = 1 where typeid!='00000'");
            }
        }
        [WebMethod, NeedSyncProxy]
        public int GetPosIsStart()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                string sql = "select Value  from Userconfig where ConfigName='IsPosStart'";
                // The query runs twice, once for the null test and once for the value; a missing
                // row gives 0.
                return Convert.ToInt16((dbhelper.ExecuteScalerSQL(sql)) == null ? 0 : dbhelper.ExecuteScalerSQL(sql));
            }
        }

        [WebMethod, NeedSyncProxy]
        public void UpdatePosIsStart()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Resets IsPosStart to 0.
                string sql = "update Userconfig Set Value=0 where ConfigName='IsPosStart'";
                dbhelper.ExecuteNonQuerySQL(sql);
            }
        }

        [WebMethod]
        public IHashObjectList AssetsChangeCheck()
        {
            IHashObjectList result = new HashObjectList();
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // The procedure's result sets decide the shape of the reply: one table means only
                // a message, while more tables add details.
                DataTable[] tables = dbhelper.ExecuteProcedureEx("Web_AssetsChangeCheck");
                IHashObject temp = new HashObject();
                if (tables.Length < 2)
                {
                    // With fewer than two tables, the reply is a single object holding the first
                    // cell of the first table.
                    temp["info"] = tables[0].Rows[0][0];
                    result.Add(temp);
                }
                else
                {
                    // Otherwise the first object takes five columns of the first row of table 0,
                    // and a second object holds table 1 as "table" and table 2 as "table1". This
                    // branch reads tables[2], so it needs three tables.
                    DataRow row = tables[0].Rows[0];
                    temp["info"] = row[0];
                    temp["sfullname"] = row[1];
                    temp["itemtotal"] = row[2];
                    temp["atypetotal"] = row[3];
                    temp["depatypetotal"] = row[4];
                    result.Add(temp);
                    IHashObject temp1 = new HashObject();
                    IHashObjectList table1 = new HashObjectList();
                    foreach (DataRow row1 in tables[1].Rows)
                    {
                        IHashObject temp2 = new HashObject();
                        temp2["ausercode"] = row1[0];
                        temp2["atotal"] = row1[1];
                        table1.Add(temp2);
                    }
                    temp1["table"] = table1;
                    IHashObjectList table2 = new HashObjectList();
                    foreach (DataRow row1 in tables[2].Rows)
                    {
                        IHashObject temp2 = new HashObject();
                        temp2["dusercode"] = row1[0];
                        temp2["dtotal"] = row1[1];
                        table2.Add(temp2);
                    }
                    temp1["table1"] = table2;
                    result.Add(temp1);
                }
            }
            return result;
        }

        [WebMethod]
        public object[] StypeSaleralation()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // The reply is [passed, message], and passed starts true.
                object[] o = new object[2];
                bool result = true;
                string msg = string.Empty;
                // Each check looks for a store pair that no SType row links in either direction
                // through TypeId and VerifyID.
                object obj = dbhelper.ExecuteScalerSQL("SELECT TOP 1 1 FROM SType_InnerARTotal A WHERE NOT EXISTS (SELECT 1 FROM dbo.SType B WHERE (A.STypeID=B.TypeId AND A.STypeID2=B.VerifyID) OR (A.STypeID=B.VerifyID AND A.STypeID2=B.TypeId))");
                if (obj != null && obj.ToString().Equals("1"))
                {
                    result = false;
                    msg = "期初内部应收不符合启用条件，请先进行调整！";
                }
                // Applies the same pairing test to draft bills of types 187, 188 and 159, with the
                // partner store taken from the stock or account row.
                object obj1 = dbhelper.ExecuteScalerSQL(@"SELECT TOP 1 1 FROM 
                                                        (
                                                        SELECT DISTINCT b.Stypeid,st.STypeID AS stypeid2 FROM dbo.BillIndex b JOIN STypeMoveBill s ON b.BillNumberId=s.BillNumberId JOIN dbo.Stock st ON s.Ktypeid2=st.typeId  WHERE b.BillType=187 AND draft=1  
                                                        ) A WHERE NOT EXISTS 
                                                        (SELECT 1 FROM dbo.SType B WHERE (A.STypeID=B.TypeId AND A.STypeID2=B.VerifyID) OR (A.STypeID=B.VerifyID AND A.STypeID2=B.TypeId))
                                                       
                                                        UNION 
                                                        
                                                        SELECT TOP 1 1 FROM 
                                                        (
                                                        SELECT DISTINCT b.Stypeid,st.STypeID AS stypeid2 FROM dbo.BillIndex b JOIN STypeMoveBill s ON b.BillNumberId=s.BillNumberId JOIN dbo.Stock st ON s.Ktypeid=st.typeId  WHERE b.BillType=188 AND draft=1  
                                                        ) A WHERE NOT EXISTS 
                                                        (SELECT 1 FROM dbo.SType B WHERE (A.STypeID=B.TypeId AND A.STypeID2=B.VerifyID) OR (A.STypeID=B.VerifyID AND A.STypeID2=B.TypeId))
                                                        
                                                        UNION 
                                                        
                                                        SELECT TOP 1 1 FROM 
                                                        (
                                                        SELECT DISTINCT b.Stypeid,a.ATypeID AS stypeid2 FROM dbo.BillIndex b JOIN accountcredence a ON b.BillNumberId=a.BillNumberID AND a.TypeATypeID=28  WHERE b.BillType=159 AND draft=1  
                                                        ) A WHERE NOT EXISTS 
                                                        (SELECT 1 FROM dbo.SType B WHERE (A.STypeID=B.TypeId AND A.STypeID2=B.VerifyID) OR (A.STypeID=B.VerifyID AND A.STypeID2=B.TypeId))
                                                        ");
                if (obj1 != null && obj1.ToString().Equals("1"))
                {
                    result = false;
                    msg = "存在单据不符合此规则，或者存在有红冲的单据需要删除，请先进行调整！";
                }
                // A failing check overwrites msg, so when several checks fail the message of the
                // last one is returned.
                object obj2 = dbhelper.ExecuteScalerSQL("SELECT TOP 1 1 FROM dbo.Ac_IniAccount_Assist_CheckItems_Detail A WHERE A.Ascids=1 AND NOT EXISTS (SELECT 1 FROM dbo.SType B WHERE (A.STypeId=B.TypeId AND A.FieldValue=B.VerifyID) OR (A.STypeId=B.VerifyID AND A.FieldValue=B.TypeId))");
                if (obj2 != null && obj2.ToString().Equals("1"))
                {
                    result = false;
                    msg = "账务期初有数据不符合此规则，请先进行调整！";
                }
                o[0] = result;
                o[1] = msg;
                return o;
            }
        }


        [WebMethod, NeedSyncProxy]
        public bool ifAssetsInit()
        {
            // True when any store has IfAssetsIni = 1.
            string sql = "IF EXISTS(SELECT TOP 1 1 FROM dbo.SType WHERE IfAssetsIni = 1) SELECT 1 ELSE SELECT 0";
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                return (dbhelper.ExecuteIntSQL(sql) == 1);
            }
        }

        [WebMethod, NeedSyncProxy]
        public bool isStypeInit()
        {
            // True when any store config row has Value = 0, or when the table has no rows at all.
            string sql = @"IF EXISTS(SELECT TOP 1 1 FROM dbo.SType_UserConfig WHERE Value = 0) ";
            sql += " OR NOT EXISTS(SELECT TOP 1 1 FROM dbo.SType_UserConfig) SELECT 1 ELSE SELECT 0";
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                return (dbhelper.ExecuteIntSQL(sql) == 1);
            }
        }

        [WebMethod]
        public bool isStypePeriodIdentical()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" SELECT COUNT(*) ");
            sb.Append(" FROM ");
            sb.Append(" ( ");
            // A store without a period row falls back to the fyear and FPeriod values in sysdata.
            sb.Append(" SELECT DISTINCT ISNULL(T2.FYear,(SELECT SubValue FROM dbo.sysdata WHERE SubName ='fyear') ) AS Fyear,ISNULL(T2.FPeriod, (SELECT SubValue FROM dbo.sysdata WHERE SubName ='FPeriod') ) AS Fperiod ");
            sb.Append(" FROM dbo.SType T1  ");
            sb.Append(" LEFT JOIN dbo.Ac_AccountsPeroid_Stype T2 ON T1.TypeId = T2.Stypeid  ");
            // Only self-verifying leaf stores other than '00000' are compared.
            sb.Append(" WHERE T1.IsSelfVerify = 1 AND T1.TypeId <> '00000' AND T1.sonnum = 0");
            sb.Append(" )T ");
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // True only when exactly one distinct year and period pair exists; no matching
                // stores give 0 and therefore false.
                return (dbhelper.ExecuteIntSQL(sb.ToString()) == 1);
            }
        }

        [WebMethod]
        public bool deleteInitData(int flag)
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                HashObject obj = new HashObject();
                obj["flag"] = flag;
                // Any non-zero result from the procedure counts as success.
                return (dbhelper.ExecuteNonQueryProcedure("GP_Switch_DeleteInitData", obj) != 0);
            }
        }
        [WebMethod, NeedSyncProxy]
        public void UpdateSysDataAssets(int type)
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // The period reset runs only when the accounting system is off, assets are
                // currently 0 and type is 1.
                if (!SysData.isuseacsystem && SysData.Assets == 0 && type == 1)
                {
                    dbhelper.ExecuteNonQuerySQL(@"UPDATE  Ac_AccountsPeroid_Stype 
			                                    SET     SFYear=S.SFYear,
				                                        FYear=S.SFYear,
				                                        SFPeriod=S.SFPeriod,
				                                        FPeriod=S.SFPeriod
			                                    FROM    Ac_AccountsPeroid_Stype P
			                                    INNER JOIN SType_UserConfig S ON S.StypeId=P.Stypeid");
                }
                dbhelper.AddParameter("@type", type);
                dbhelper.ExecuteNonQuerySQL("UPDATE SysData SET SubValue=@Type WHERE SubName='assets'");
                // Setting type 0 also clears IfAssetsIni on every store.
                if (type == 0)
                {
                    dbhelper.ExecuteNonQuerySQL("UPDATE Stype SET IfAssetsIni = 0");
                }
            }
        }

        [WebMethod]
        public bool IsExistsGDZCInit()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Sums Total00 for the current user's store over leaf items whose nTypeId begins
                // with the given prefix; true when the sum is positive.
                string sql = @"SELECT ISNULL(SUM(Total00),0) AS Total00 FROM dbo.AType_Total WHERE STypeId = @StypeID AND ATypeID IN(SELECT nId FROM Ac_Items WHERE nTypeId LIKE '0000100002%' AND SonNum=0)";
                dbhelper.AddParameter("@StypeID", UserInfo.StypeID);
                return Convert.ToInt32(dbhelper.ExecuteScalerSQL(sql)) > 0 ? true : false;
            }
        }

        [WebMethod]
        public bool IsExistsAtypeId()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // True when a row is found and its ATypeId is not empty.
                string sql = @"SELECT TOP 1 ATypeId FROM Ac_Items_Detail WHERE STypeId = @StypeID AND nId IN (SELECT nId FROM Ac_Items WHERE nTypeId LIKE '0000100002%' AND SonNum=0)";
                dbhelper.AddParameter("@StypeID", UserInfo.StypeID);
                return string.IsNullOrEmpty(Convert.ToString(dbhelper.ExecuteScalerSQL(sql))) ? false : true;
            }
        }

        /// <summary>
        /// 判断是否存在启用的服务类商品
        /// 存在将控制部分选项不允许修改
        /// </summary>
        /// <returns></returns>
        private bool UnUseServiceProduct()
        {
            // The query returns 0 when a service product exists and 1 otherwise.
            StringBuilder sql = new StringBuilder();
            sql.Append("IF EXISTS(SELECT TOP 1 1 FROM dbo.ptype WHERE IsService = 1) ");
            sql.Append("SELECT 0 ");
            sql.Append("ELSE SELECT 1");
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                try
                {
                    DataRow row = dbhelper.ExecuteSingleRowSQL(sql.ToString());
                    // The (int) cast works because the SELECT returns an integer literal; any
                    // exception is reported as false, the same as "service products exist".
                    return (int)row[0] == 1;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 取消盘点确认
        /// </summary>
        /// <returns></returns>
        private bool NotHasPhysicalsStockData()
        {
            // Counts posted, non-red-word rows in FactIndex with ifcheck 't'; true when there are
            // none.
            string sql = " select count(1) as count from FactIndex where draft=0 and redword=0 and ifcheck='t'";
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                DataRow row = dbhelper.ExecuteFirstRowSQL(sql);
                return Convert.ToInt32(row[0]) == 0;
            }
        }

        /// <summary>
        /// 删除实盘入库单
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public bool DeletePhysicalsStockData()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // A failure in the procedure is reported as false instead of as an exception.
                try
                {
                    dbhelper.ExecuteNonQueryProcedure("Gp_DeleteFactStockData");
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 作废买赠数据
        /// </summary>
        [WebMethod, NeedSyncProxy]
        public void InvaildAllBuyIndateData()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Selects promotion rules that are not yet in state 3 and have PromoStylePtype 2;
                // none found means nothing to do.
                IList list = dbhelper.Select("SELECT ID FROM  PromoRule Where BillState<>3 and PromoStylePtype = 2") as IList;
                if (list == null || list.Count <= 0)
                    return;
                foreach (IHashObject obj in list)
                {
                    string id = obj.GetValue<string>("id");

                    // The store list is read before the rule is updated, and then passed to both
                    // flag writers below.
                    string stype = this.GetStype(dbhelper, id);

                    // Marks the rule as state 3 and records the current user and the server time
                    // as deleter and deletion date.
                    dbhelper.ExecuteNonQuerySQL(string.Format("UPDATE PromoRule SET BillState=3,DeletedR='{0}',DeletedDate=getDate()  WHERE ID = {1}", UserInfo.UserID, id));
                    //写入标识表信息
                    XwMaxNumberUtils.DeleteForPosIsUpdateData(dbhelper, "PromoRule", id, stype, true);
                    this.UpdatePromoRuleDeleteFlag(dbhelper, id, stype);
                }

            }
        }
        [WebMethod, NeedSyncProxy]
        public void AccountingTypaCancel()
        {
            // Points every product at the inventory type whose fullname matches the given text;
            // the subquery must return at most one row.
            string sql2 = "UPDATE PType SET InventoryTypeid = (select nid from Base_InventoryType where fullname='库存商品')";
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                dbhelper.ExecuteNonQuerySQL(sql2);
            }
        }
        /// <summary>
        /// 得到门店ID字符串
        /// </summary>
        /// <param name="db"></param>
        /// <param name="promoRuleID"></param>
        /// <returns></returns>
        private string GetStype(DbHelper db, string promoRuleID)
        {
            // Appends each linked StypeID followed by a comma, then drops the last character.
            // Example: stores 001 and 002 build "001,002," and return "001,002". With no stores
            // @id stays '', is set to ',', and the SUBSTRING gives ''.
            string sql = string.Format(@"declare @id varchar(max) = ''
                                select @id = @id+s.StypeID+',' from promoRule p inner join PromoRule_Stype s on p.ID = s.PromoRuleID where p.ID = {0}
                                if @id = null or @id = ''
	                                set @id = ','
                                select SUBSTRING(@id,1,LEN(@id) - 1) as id", promoRuleID);
            IHashObject row = db.SelectFirstRow(sql);
            if (row == null)
                return "";
            else
                return row.GetValue<string>("id", "");
        }

        /// <summary>
        /// 修改可以根据门店来删除的数据 的删除标识
        /// </summary>
        /// <param name="db"></param>
        /// <param name="id"></param>
        /// <param name="stypeid"></param>
        private void UpdatePromoRuleDeleteFlag(DbHelper db, String id, String stypeid)
        {
            //删除之前的数据 PosIsUpdateData 中的数据
            db.ExecuteNonQuerySQL(string.Format("DELETE PosIsUpdateData WHERE tbType='{0}' AND TId={1} AND StypeID ='{2}' ",
                              "PosIsUpdateData_S", id, stypeid));

            db.ExecuteNonQuerySQL(string.Format("INSERT INTO PosIsUpdateData (tbType,TId,StypeID) SELECT '{0}','{1}',a FROM dbo.f_split('{2}',',')",
                               "PosIsUpdateData_S", id, stypeid));
            
        }


        [WebMethod, NeedSyncProxy]
        public int GetJudgeUseLanvatoTypeBillData(int type = 0)
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // The type argument defaults to 0 and is passed to the procedure, whose return
                // value is returned.
                dbhelper.AddParameter("type", type);
                return dbhelper.ExecuteReturnValueProcedure("Web_GetJudgeUseLanvatoTypeBillData");
            }
        }

        [NeedSyncProxy, WebMethod]
        public object[] IsExistsDeliveryBill(bool check)
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                object[] result = new object[2];
                bool bResult = true;
                string msg = "";
                // Unchecking is refused while any type 327 delivery bill is posted or initial;
                // otherwise usepostrans is set to 0. Checking sets it to 1 without any test.
                if (!check)
                {
                    string sql = @"SELECT COUNT(1) FROM PosAllotApplyBillIndex WHERE BILLTYPE=327 AND( Draft=0 OR IsIni=1)";
                    if (Convert.ToInt32(dbhelper.ExecuteScalerSQL(sql)) > 0)
                    {
                        bResult = false;
                        msg = "存在过账的门店配送单，不允许取消勾选！";
                    }
                    else
                    {
                        dbhelper.ExecuteNonQuerySQL(" update Userconfig set value=0 where configname='usepostrans'");
                    }
                }
                else
                {
                    dbhelper.ExecuteNonQuerySQL(" update Userconfig set value=1 where configname='usepostrans'");
                }

                // The reply is [allowed, message], and the message is empty when the change was
                // made.
                result[0] = bResult;
                result[1] = msg;
                return result;
            }

        }
        [WebMethod, NeedSyncProxy]
        public bool paymenforbillCheck()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Counts non-red-word type 66 and 4 bills whose BillNumberId is not listed as a
                // MoneyBillID in CompleteTotal.
                string sql = @" SELECT  SUM(count) sum
                                FROM    ( 
                                            SELECT  COUNT(1) AS COUNT
                                            FROM    dbo.BillIndex
                                            WHERE   BillType IN ( 66, 4 )
                                                    AND BillNumberId NOT IN ( 
                                                                                SELECT    MoneyBillID
                                                                                FROM      CompleteTotal 
                                                                            )
                                                    AND RedWord = 0
                                        ) a
     
 ";
                DataTable dt = dbhelper.ExecuteSQL(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string str = dt.Rows[0][0].ToString();
                    // True only when that count is 0; an empty result also gives false.
                    if (str == "0")
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }

        }
        [WebMethod, NeedSyncProxy]
        public bool paymentforptypeCheck()
        {
            using (DbHelper dbhelper = AppUtils.CreateDbHelper())
            {
                // Adds up five counts of unsettled, non-red-word bills: goods bills, receipt
                // bills, coupon bills, money bills not in CompleteTotal and charge-off bills.
                // jsState other than 2 is treated as unsettled.
                string sql = @"
    SELECT  SUM(count) AS sum
     FROM    ( 
    
              SELECT    COUNT(1) AS COUNT
              FROM      dbo.BillIndex
              WHERE     BillNumberId IN ( SELECT  DISTINCT
                                                    GoodsBillID
                                          FROM      dbo.CompleteTotal
                                          WHERE     BillType != 404
                                                    AND BillType != 405) 
                        AND ((jsStyle = 0 ) OR (jsStyle IN( 1,3) AND preferencemoney <>0 ) )
                        AND jsState != 2
                        AND RedWord = 0
                        
         
              UNION ALL
              SELECT    COUNT(1) AS COUNT
              FROM      dbo.ReceiptBillIndex
              WHERE     BillNumberId IN ( SELECT  DISTINCT
                                                    GoodsBillID
                                          FROM      dbo.CompleteTotal
                                          WHERE     BillType IN(404,405)
                                                     )
                         AND jsStyle !=2
                        AND jsState != 2
                        AND RedWord = 0
                        
              UNION ALL
             
              SELECT    COUNT(1) AS COUNT
              FROM      dbo.Coupon_BillIndex
              WHERE     BillNumberId IN ( SELECT  DISTINCT
                                                    GoodsBillID
                                          FROM      dbo.CompleteTotal
                                          WHERE     BillType IN(423,424,425,426)
                                                    )
                      
                        AND jsState != 2
                        AND RedWord = 0
                        
              UNION ALL
              SELECT    COUNT(1) AS COUNT
              FROM      dbo.BillIndex
              WHERE     BillType IN ( 66, 4 )
                        AND BillNumberId NOT IN ( SELECT    MoneyBillID
                                                  FROM      CompleteTotal )
                        AND RedWord = 0
                        
              UNION ALL
              SELECT    COUNT(1) AS COUNT
              FROM      dbo.BillIndex
              WHERE     BillNumberId IN ( SELECT  DISTINCT
                                                    BillNumberId
                                          FROM      dbo.ChargeOffBill )
                        AND jsStyle!=2
                        AND jsState != 2
                        AND RedWord = 0
            ) a";
                DataTable dt = dbhelper.ExecuteSQL(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string str = dt.Rows[0][0].ToString();
                    // True only when the summed count is 0, so a single matching bill of any kind
                    // blocks the change.
                    if (str == "0")
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
        }
    }
}
