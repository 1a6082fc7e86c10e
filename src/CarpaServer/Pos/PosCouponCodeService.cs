/*
 * Turns coupon codes into bills for the POS front end, over web methods that need no login and
 * take the target database by name. Lookup methods read a code's coupon type, validity, value and
 * the stock and product types it applies to. DoGenerateCouponBill turns a JSON bill into a coupon
 * voucher: it resolves ids, fills in the account, currency and department, makes a unique bill
 * code, and passes the bill to PassVchCoupon. ConvertToTypeid collects the bill's coupon codes
 * into the couponcodestr field, and after a successful pass DoGenerateCouponBill uses that field
 * to update the state of every code, then clears it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer;
 
using CarpaServer.WMS;
using CarpaServer.Coupon;
using Newtonsoft.Json;
using CarpaServer.Utils;
using CarpaServer.AC;

namespace CarpaServer.Pos
{
    /// <summary>
    /// 在线优惠券核销服务
    /// </summary>
    [Carpa.Web.Script.NoNeedLogin]
    public class PosCouponCodeService : PageService
    {

        /// <summary>
        /// Returns only the first row of GetCodeInfoes; when the code matches no row, LINQ First
        /// throws InvalidOperationException rather than returning null.
        /// </summary>
        [WebMethod]
        public IHashObject GetCodeInfo(string code, string database, int isOutBackBill = 0)
        {
            // GetCodeInfoes has already checked both arguments and opened and closed its own
            // connection, so this call needs no connection of its own.
            return GetCodeInfoes(code, database, isOutBackBill).First<IHashObject>();
        }

        [WebMethod]
        public IHashObjectList GetCodeInfoes(string code, string database,int isOutBackBill=0)
        {//获取优惠券信息

            // Both checks run before any connection string is built, so a blank code or database
            // name never reaches the database.
            if (string.IsNullOrEmpty(code))
            {
                throw new ArgumentNullException("code");
            }

            if (string.IsNullOrEmpty(database))
            {
                throw new ArgumentNullException("database");
            }

            // The connection belongs to this call and is disposed once the rows are read, so the
            // returned list no longer depends on it.
            using (DbHelper dbContext = new DbHelper(PosLoginService.GetConnectionString(database)))
            {

                return GetCouponCodeInfo(code, dbContext,isOutBackBill);

            }
        }

        /// <summary>
        /// Public so other callers can reuse an open DbHelper; isOutBackBill of 0 adds the product
        /// list and server time to each row, any other value adds only the stock type list.
        /// </summary>
        public IHashObjectList GetCouponCodeInfo(string code, DbHelper context,int isOutBackBill=0)
        {
            context.AddParameter("@Code", code);
            // Inner joins to coupon_TypeInfo and Stock mean a code whose coupon type or stock row
            // is missing returns no rows at all. For coupon type 3 the value is the sum of Total
            // over the coupon's product rows. InvalidType 1 reports a far-future expiry, and a
            // null start date comes back as the 1970 date as text.
            IHashObjectList result = context.Select(
                        @"
                            SELECT  A.couponid ,
                                    B.fullname,
                                    A.state ,
                                    A.couponcode ,
                                    A.ktypeid ,
                                    A.CargoId,
                                    A.OutPrice as CostPrice,
                                    B.coupontype ,
                                    CASE B.coupontype 
                                        WHEN 3 THEN (SELECT sum(Total) FROM Coupon_ApplyPtype cap WHERE cap.CouponId=A.couponid) 
                                        ELSE B.couponvalue 
                                    END AS couponvalue,
                                    B.invalidtype ,
                                    CASE B.InvalidType WHEN 1 THEN '9999-12-31 23:59:59' ELSE A.InvalidDate END AS InvalidDate,
                                    CAST(ISNULL(B.invalidstartdate, '1970-01-01 00:00:00') AS VARCHAR) AS invalidstartdate ,
                                    B.invalidstartdatetype,
                                    B.invalidtermtype ,
                                    B.invalidterm ,
                                    B.IsPromotion,
                                    B.IsVipPoint,
                                    B.discount ,
                                    B.MinMoney,
                                    B.MoneyType,
                                    C.kid ,
                                    ISNULL(B.cid, 1) AS CID 
                            FROM    dbo.Coupon_CodeInfo A
                            INNER JOIN dbo.coupon_TypeInfo B ON A.CouponId = B.CouponId
                            INNER JOIN dbo.Stock C ON A.KtypeID = C.typeId
	                        WHERE A.CouponCode=@code
                            ");

            // Guards the loop below, so a null from Select goes back to the caller unchanged.
            if (result == null) return result;
            foreach (IHashObject row in result)
            {
                // Runs a separate query for each row on the same context, so a code that matches
                // several rows costs one or two extra queries per row.
                row["suitestypes"] = GetSuiteSTypes(row.GetValue<int>("couponid"), context);
                if (isOutBackBill == 0)
                {
                    row["suiteptypes"] = GetSuitePTypes(row.GetValue<int>("couponid"), context);
                    // Server time goes with the row so the client can compare InvalidDate against
                    // the server's clock instead of its own.
                    row["datenow"] = DateTime.Now;
                }


            }

            return result;

        }

        /// <summary>
        /// 根据优惠券ID获取可兑换商品信息
        /// </summary>
        /// <param name="ctypeid"></param>
        /// <param name="database"></param>
        /// <returns></returns>
        [WebMethod]
        public IHashObjectList GetExchangePTypeData(int ctypeid, string database)
        {
            // Zero and negative ids are rejected before any database work.
            if (ctypeid <= 0)
            {
                throw new ArgumentNullException("code");
            }

            if (string.IsNullOrEmpty(database))
            {
                throw new ArgumentNullException("database");
            }

            using (DbHelper dbContext = new DbHelper(PosLoginService.GetConnectionString(database)))
            {
                return GenPTypeDataSource(ctypeid, dbContext);
            }
        }

        /// <summary>
        /// Takes the caller's open DbHelper and only reads from it; the caller disposes it.
        /// </summary>
        public IHashObjectList GenPTypeDataSource(int CouponID,DbHelper dbContext)
        {
            dbContext.AddParameter("@CouponID", CouponID);
            // Lists the coupon's product rows with product details; itemname comes from
            // xw_SelfData when customitemfrom is 0, otherwise from CustomReferenceValue with every
            // 'я' replaced by '/'. ToLower applies to the whole statement, so parameter names and
            // string literals are lowercased as well.
            IHashObjectList dtPType = dbContext.Select
                (@"
                    SELECT 
                    A.CouponID,
                    p.iscombinationproduct AS isCombined,
                    A.IsExchangePtype,
                    p.customitemfrom,
                    CAST(p.customitemid AS INT) as itemid,
                    p.customitemid,
                    p.customitemname,
                    a.price,
                    a.total,
                    a.PtypeID,
                    a.ptypeid as typeid,
                    a.Qty,
                    p.pid,
                    p.Standard,
                    p.Type,
                    p.usercode,
                    p.fullname,
                    CASE WHEN p.customitemfrom = 0   THEN  (SELECT FullName FROM xw_SelfData WHERE _Id= p.customitemid)
                    ELSE (SELECT REPLACE(FullName,'я','/') FROM CustomReferenceValue WHERE id= p.customitemid ) END AS itemname
                FROM dbo.coupon_ApplyPtype A 
                INNER JOIN dbo.ptype P ON A.PtypeID=P.typeId
                WHERE A.CouponId=@CouponID
            ".ToLower());
            return dtPType;
        }

        /// <summary>
        /// Takes the database name without checking it and returns the nid of the ac_items row
        /// whose usercode is the fixed value below; SelectFirstRow is used directly, so the lookup
        /// assumes that row exists.
        /// </summary>
        [WebMethod]
        public int GetCouponAtypeID(string database)
        {
            using (DbHelper dbContext = new DbHelper(PosLoginService.GetConnectionString(database)))
            {
                dbContext.AddParameter("@usercode", "2191");
                return dbContext.SelectFirstRow("select nid from ac_items where usercode=@UserCode").GetValue<int>("nid");
            }
        }
        /// <summary>
        /// Stock types the coupon applies to, joined to stype so each row also carries Sid.
        /// </summary>
        private IHashObjectList GetSuiteSTypes(int couponid,DbHelper dbContext)
        {
            dbContext.AddParameter("@couponid",couponid);
            return dbContext.Select("SELECT A.CouponID,A.stypeid,B.Sid FROM coupon_ApplyStype A INNER JOIN stype B On A.stypeId=B.TypeID WHERE A.CouponID=@couponid");
        }

        /// <summary>
        /// Returns every coupon_ApplyPtype column plus the product's PID, for the client to match
        /// sold items against the coupon.
        /// </summary>
        private IHashObjectList GetSuitePTypes(int couponid, DbHelper dbContext)
        {
            dbContext.AddParameter("@couponid", couponid);
            return dbContext.Select("SELECT A.*,P.PID FROM coupon_ApplyPtype A INNER JOIN PType P ON A.PTypeID=P.TypeID WHERE A.CouponID=@couponid");
        }


        /// <summary>
        /// 获取生新单据单号
        /// </summary>
        /// <param name="bill"></param>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        public IHashObject GetNewBillcode(IHashObject bill, DbHelper dbHelper)
        {
            //获取单据类型
            int nBillType = Convert.ToInt16(bill["billtype"]);
            // These names feed the bill code procedure; they stay empty when the manual numbering
            // branch is taken.
            string efullname = string.Empty;
            string kfullname = string.Empty;
            string dfullname = string.Empty;
            string makername = string.Empty;
            string sqlStype = bill.GetValue<string>("stypeid", "");
            string billdate = bill.GetValue<string>("billdate");
            string patientid = bill.GetValue<string>("billnumberid");
            // When the bill type numbers automatically, the code comes from Gp_GetBillCode and is
            // retried until unique; otherwise BillUtils.GetBillCode builds it from today's month
            // and day.
            if (CarpaServer.Vch.BillUtils.IfAutoBillCode(dbHelper, nBillType))
            {//pos生成单据                
                // Clears any code the client sent, so only a generated code ends up on the bill.
                bill["billcode"] = "";
                efullname = bill.GetValue<string>("efullname", "");
                kfullname = bill.GetValue<string>("kfullname", "");
                dfullname = bill.GetValue<string>("dfullname", "");
                // Maker name is taken from efullname too, so the procedure gets the employee name
                // for both the employee and the maker.
                makername = bill.GetValue<string>("efullname", "");

                // Overrides are applied in order: kfullnameout replaces kfullname, and for type
                // 161 kfullnamein replaces both.
                if (bill.ContainsKey("kfullnameout"))
                    kfullname = bill.GetValue<string>("kfullnameout", "");
                if (nBillType == 161)
                    kfullname = bill.GetValue<string>("kfullnamein", "");


                // GetValue can still return null when the key holds a null value, so these lines
                // make sure only empty strings are passed as procedure parameters.
                if (string.IsNullOrEmpty(efullname))
                    efullname = "";
                if (string.IsNullOrEmpty(kfullname))
                    kfullname = "";
                if (string.IsNullOrEmpty(dfullname))
                    dfullname = "";


                bill["billcode"] =
                     GetBillCodeX(
                             dbHelper,
                            nBillType,
                             efullname,
                             kfullname,
                             dfullname,
                             AppUtils.CheckBillInfo(nBillType, 2, 1),
                             billdate,
                             sqlStype,
                             makername,
                             patientid
                        );


                //再次判断单号是否存在
                bool isExit = true;
                // Caps the retries at 100; if every candidate is still taken, the last one is used
                // anyway.
                int totalCount = 0;
                while (isExit && totalCount < 100)
                {

                    dbHelper.AddParameter("@billcode", bill["billcode"].ToString());
                    // The leading wildcard matches any stored code ending with the candidate, so
                    // candidate "XS001" also matches a stored "POSXS001" written by an earlier
                    // pass.
                    string sqlExit = @"select COUNT(*) as num from Coupon_BillIndex where billcode like '%' + @billcode";
                    if (Convert.ToInt32(dbHelper.ExecuteSingleRowSQL(sqlExit)["num"]) > 0)
                    {
                        isExit = true;
                        //重新生成一下billcode
                        bill["billcode"] = CarpaServer.AppServerUtils.GetNewBillCode(bill as HashObject).GetValue<string>("billcode");
                        totalCount++;
                    }
                    else
                    {
                        isExit = false;
                    }
                }

                //如果是POS端的单据，修改单号
                bill["billcode"] = "POS" + bill["billcode"].ToString();

                return bill;
            }
            else//pos同步生成
            {
                // Month and day come from the server clock, not from billdate, though billdate is
                // still passed as its own argument.
                bill["billcode"] = CarpaServer.Vch.BillUtils.GetBillCode(
                    dbHelper,
                    nBillType,
                    Convert.ToString(DateTime.Now.Month),
                    Convert.ToString(DateTime.Now.Day),
                    AppUtils.CheckBillInfo(nBillType, 2, 1), billdate, sqlStype, patientid);

                // An empty generated code falls back to the client's posbillcode without the
                // prefix; any other code gets "POS" in front.
                if (string.IsNullOrEmpty(bill["billcode"].ToString())) bill["billcode"] = bill["posbillcode"];
                else bill["billcode"] = "POS" + bill["billcode"].ToString();
                return bill;
            }

        }


        public string GetBillCodeX(
                                      DbHelper dbHelper,
                                      int billType,
                                      string efullname,
                                      string kfullname,
                                      string dfullname,
                                      string szBillFlag,
                                      string billdate,
                                      string stypeid,
                                      string makername, string billNumberId
                                  )
        {
            string billCode = string.Empty;

            // The output parameter is declared with an empty start value; the result is read back
            // from OutputParameters after the procedure runs.
            dbHelper.AddOutputParameter("@BCode", billCode);
            dbHelper.AddParameter("@BType", billType);
            dbHelper.AddParameter("@MONTH", efullname);
            dbHelper.AddParameter("@DAY", kfullname);
            dbHelper.AddParameter("@BillDate", billdate);
            dbHelper.AddParameter("@BillFlag", szBillFlag);
            dbHelper.AddParameter("@STypeid", stypeid);
            dbHelper.AddParameter("@DFullName", dfullname);
            dbHelper.AddParameter("@CEFullName", makername);
            dbHelper.AddParameter("@BillNumberId", billNumberId);
            dbHelper.ExecuteNonQueryProcedure("Gp_GetBillCode");

            // The "as string" cast gives null when the procedure leaves @BCode as a database null.
            billCode = dbHelper.OutputParameters["@BCode"] as string;

            return billCode;
        }

        /// <summary>
        /// True when sysdata has an IsUseAcSystem row with value 1; any count above zero counts.
        /// </summary>
        private bool IsUseAcSystem(DbHelper dbhelper)
        {
            StringBuilder strSQL = new StringBuilder();
            strSQL.Append(" select count(1) as num from sysdata where subname='IsUseAcSystem' and subvalue=1 ");
            object result = dbhelper.ExecuteScalerSQL(strSQL.ToString());
            return Convert.ToInt32(result) > 0;
        }

        /// <summary>
        /// Returns a dictionary with "type" and "message"; it is empty when the pass step returns
        /// nothing, and null when the database name maps to an empty connection string.
        /// </summary>
        [WebMethod]
        public Dictionary<string, string> DoGenerateCouponBill
            (
            string database,
            string eid,
            string paramjson
            )
        {
            string strCon = PosLoginService.GetConnectionString(database);

            if (strCon == "") return null;
            Dictionary<string, string> rtResult = new Dictionary<string, string>();

            using (DbHelper dbHelper = new DbHelper(strCon))
            {
                try
                {
                    // The client sends nested collections as JSON strings inside the JSON, so each
                    // one is deserialized again below.
                    IHashObject bill = JsonConvert.DeserializeObject<HashObject>(paramjson);

                    if (bill.ContainsKey("multatype"))
                    {
                        string strjson = bill["multatype"].ToString();
                        IList<Dictionary<string, object>> Multatypelist = JsonConvert.DeserializeObject<IList<Dictionary<string, object>>>(strjson);
                        bill["multatype"] = Multatypelist;
                    }


                    // Details, and each detail's ptypeinfo, are rebuilt as HashObjectList because
                    // ConvertToTypeid reads details through an "as HashObjectList" cast and writes
                    // cargo ids into each entry.
                    if (bill.ContainsKey("details"))
                    {
                        string strDetails = bill["details"].ToString();
                        IList<Dictionary<string, object>> detailslist = JsonConvert.DeserializeObject<IList<Dictionary<string, object>>>(strDetails);
                        IHashObjectList newDetailsList = new HashObjectList();
                        foreach (Dictionary<string, object> d in detailslist)
                        {
                            IHashObject newDetail = new HashObject();

                            foreach (KeyValuePair<string, object> val in d)
                            {
                                newDetail.Add(val.Key, val.Value);
                            }

                            if (newDetail.ContainsKey("ptypeinfo"))
                            {
                                string strPtypeinfo = newDetail["ptypeinfo"].ToString();
                                IList<Dictionary<string, object>> ptypeinfolist = JsonConvert.DeserializeObject<IList<Dictionary<string, object>>>(strPtypeinfo);
                                IHashObjectList ptypeinfoneo = new HashObjectList();
                                foreach (Dictionary<string, object> p in ptypeinfolist)
                                {
                                    IHashObject newp = new HashObject();
                                    foreach (KeyValuePair<string, object> pval in p)
                                    {
                                        newp.Add(pval.Key, pval.Value);
                                    }
                                    // Clones are stored so that each list entry is a HashObject of
                                    // its own, apart from the loop variable.
                                    ptypeinfoneo.Add(newp.Clone());
                                }
                                newDetail["ptypeinfo"] = ptypeinfoneo;
                            }
                            newDetailsList.Add(newDetail.Clone());
                        }

                        bill["details"] = newDetailsList;
                    }

                    int billtype = Convert.ToInt32(bill["billtype"].ToString());
                    // Called before SimulateLogin, so the operator id passed to Web_GetAtype is
                    // whatever UserInfo.UserID already holds at this point; an empty result leaves
                    // atypeid1 as an empty string.
                    IHashObject atypeBill = GetDefaultAtype(dbHelper, bill.GetValue<string>("stypeid"), billtype);
                    atypeBill.CopyTo(bill);


                    #region 币种转换
                    IHashObjectList exchanges = VoucherBillUtils.GetAccountCurrency(dbHelper);

                    // Only rows whose Sysrow reads "1" are used; if several match, the last one
                    // wins, and if none match the bill keeps any currency fields it came with.
                    foreach (HashObject exchange in exchanges)
                    {
                        if (exchange.GetValue<string>("Sysrow", "0") != "1") continue;
                        bill["cid"] = exchange["cid"];
                        bill["cfullname"] = exchange["fullname"];
                        bill["rate"] = exchange["rate"];
                        bill["sysrow"] = exchange["Sysrow"];
                        bill["basistype"] = exchange["basistype"];
                    }
                    #endregion


                    // Must come before the login, department and bill code steps, since they read
                    // etypeid, efullname and kfullname that this call fills in. It also loads
                    // couponcodestr for the state update further down.
                    bill = ConvertToTypeid(bill, dbHelper);

                    //模拟用户登录
                    try
                    {
                        SimulateLogin(bill.GetValue<string>("etypeid"), strCon);
                    }
                    catch (Exception e)
                    {
                        Carpa.Logging.Log.Error("优惠券生单错误，请确认后重试！", e);
                        rtResult["type"] = "error";
                        rtResult["message"] = "优惠券生单错误，模拟登录失败！";
                        return rtResult;
                    }

                    //判断是否存在权限
                    if (!CheckPassLimit(dbHelper, eid, billtype))
                    {
                        // A missing permission does not stop the bill; it only sets flag to 0 for
                        // the pass step.
                        bill["flag"] = 0;
                    }

                    //判断是否使用帐户往来科目
                    if (string.IsNullOrEmpty(bill.GetValue<string>("atypeid1", "")) && IsUseAcSystem(dbHelper))
                    {
                        if (!IsAloneusebsys(dbHelper))
                        {
                            rtResult["type"] = "error";
                            rtResult["message"] = "请配置往来科目！";
                            return rtResult;
                        }
                    }

                    string afullname = string.Empty;
                    string dfullname = string.Empty;
                    string accetypeid = string.Empty;
                    try
                    {
                        afullname = GetAFullName(dbHelper, bill.GetValue<int>("nid", 0));
                        // GetDFullName returns "name|id", or "|" when the employee has no
                        // department; splitting "|" gives two empty strings, so both indexes stay
                        // valid.
                        dfullname = GetDFullName(dbHelper, bill.GetValue<string>("etypeid", string.Empty)).Split('|')[0];
                        accetypeid = GetDFullName(dbHelper, bill.GetValue<string>("etypeid", string.Empty)).Split('|')[1];

                        Carpa.Logging.Log.Error("优惠券生单===============begin================>" + dfullname);
                        // An existing dfullname in the bill wins, and then dtypeid is not set from
                        // the lookup either. The two log calls only trace this step.
                        if (!(bill as System.Collections.Generic.IDictionary<string,object>).ContainsKey("dfullname"))
                        {
                            bill.Add("dfullname", dfullname);
                            bill.Add("dtypeid", accetypeid);
                        }
                        Carpa.Logging.Log.Error("优惠券生单=================End==============>");
                    }
                    catch (Exception ex)
                    {
                        Carpa.Logging.Log.Error("优惠券生单错误，请确认后重试！", ex);
                        rtResult["type"] = "error";
                        rtResult["message"] = "优惠券生单错误！获取账户/部门出错！" + ex.Message;
                        return rtResult;
                    }
                    // The final code is written into bill, which is returned and reassigned here.
                    bill = GetNewBillcode(bill, dbHelper);
                    // Set again so the pass objects see this request's connection even when
                    // SimulateLogin returned early without setting it.
                    UserInfo.ConnectionString = strCon;
                    // Bill type 424 selects PassVchCoupon_OutBill and every other type selects
                    // PassVchCoupon_BackBill; the same test below picks the code state to write.
                    PassVchCoupon pass = billtype == 424 ? ObjFty.New<PassVchCoupon, PassVchCoupon_OutBill>(new object[0]) : ObjFty.New<PassVchCoupon, PassVchCoupon_BackBill>(new object[0]);
                    IHashObject result = pass.Pass(bill);
                    if (result != null && result.Count > 0)
                    {
                        rtResult["type"] = result.GetValue<string>("type");
                        rtResult["message"] = result.GetValue<string>("message");
                        if (rtResult["type"].ToString().Equals("ok"))
                        {

                            // couponcodestr holds the comma-joined codes from ConvertToTypeid;
                            // f_split turns them into rows to join against, so every listed code
                            // is updated in one statement.
                            dbHelper.AddParameter("@CouponCodes", couponcodestr);
                            string sqlUpdateCouponCode = "";
                            if (billtype == 424)
                            {
                                sqlUpdateCouponCode = "UPDATE dbo.Coupon_CodeInfo SET [State]=2 FROM Coupon_CodeInfo cci INNER JOIN (SELECT a.a AS couponcode FROM dbo.f_split(@CouponCodes,',') A) B ON cci.CouponCode = B.couponcode";
                            }
                            else
                            {
                                sqlUpdateCouponCode = "UPDATE dbo.Coupon_CodeInfo SET [State]=1 FROM Coupon_CodeInfo cci INNER JOIN (SELECT a.a AS couponcode FROM dbo.f_split(@CouponCodes,',') A) B ON cci.CouponCode = B.couponcode";
                            }
                            // The affected row count is not checked; the reply stays "ok" even if
                            // no code row matched.
                            int check = dbHelper.ExecuteNonQuerySQL(sqlUpdateCouponCode);

                        }
                    }
                    // Clears the shared field so the next bill on this instance starts with no
                    // codes; the error path below does the same.
                    couponcodestr = string.Empty;
                    return rtResult;
                }
                catch (System.Exception e)
                {
                    Carpa.Logging.Log.Error("优惠券生单错误，请确认后重试！", e);
                    rtResult["type"] = "error";
                    rtResult["message"] = "优惠券生单错误，请确认后重试！" + e.Message;
                    couponcodestr = string.Empty;
                    return rtResult;
                }
            }
        }

        /// <summary>
        /// Swaps the client's eid, bid and kid for the internal typeId values and names, and stamps
        /// the stock's default cargo id onto every detail. Each lookup reads its first row
        /// directly, so an unknown id ends in an exception that the outer catch turns into an error
        /// reply.
        /// </summary>
        public IHashObject ConvertToTypeid(IHashObject bill, DbHelper dbHelper)
        {
            dbHelper.AddParameter("@eid", bill.GetValue<string>("eid", ""));
            DataRow dr = dbHelper.ExecuteFirstRowSQL("SELECT typeId AS etypeid,FullName FROM dbo.employee WHERE Eid=@eid");
            bill["etypeid"] = dr["etypeid"].ToString();
            bill["efullname"] = dr["FullName"].ToString();
            dbHelper.AddParameter("bid", bill.GetValue<string>("bid", ""));
            bill["btypeid"] = dbHelper.ExecuteFirstRowSQL("SELECT Bid,typeId AS btypeid FROM dbo.btype WHERE Bid=@bid")["btypeid"].ToString();
            // The dealing unit is set to the same btype as the bill's unit.
            bill["dealbtypeid"] = bill["btypeid"];
            dbHelper.AddParameter("kid", bill.GetValue<string>("kid", ""));
            // Only the stock's default cargo type (IsDefault=1) is joined, so a stock with none
            // has no row here.
            DataRow ktable = dbHelper.ExecuteFirstRowSQL("SELECT Kid,typeId AS ktypeid,s.FullName,c.CargoID from dbo.Stock s INNER JOIN CargoType c ON s.typeId=c.KtypeID WHERE c.IsDefault=1 AND Kid=@kid");
            bill["ktypeid"] = ktable["ktypeid"].ToString();
            bill["kfullname"] = ktable["FullName"].ToString();
            string cargoid = ktable["CargoID"].ToString();
            HashObjectList details = bill["details"] as HashObjectList;
            foreach (HashObject d in details)
            {
                d["cargoid"] = cargoid;
                // Builds the code list for the later state update; codes "A1" and "B2" give
                // "A1,B2," and the trim below gives "A1,B2". It appends to whatever the field
                // already holds.
                couponcodestr += d["couponcode"] + ",";
            }
            couponcodestr = couponcodestr.TrimEnd(',');
            return bill;
        }
        /// <summary>
        /// Runs Web_GetAtype for the stock type, bill type and current operator and returns only
        /// atypeid1 and atypeid1name, which the caller copies into the bill.
        /// </summary>
        private IHashObject GetDefaultAtype(DbHelper db, string stypeid, int billtype)
        {
            int rt = 0;
            db.AddParameter("stypeid", stypeid);
            db.AddParameter("billtypeid", (int)billtype);
            db.AddParameter("OperatorId", UserInfo.UserID);
            // A null table from the procedure becomes an empty one, so the no-row branch covers
            // both cases.
            DataTable dt = db.ExecuteProcedureAndReturnValue("Web_GetAtype", out rt) ?? new DataTable();
            IHashObject d = new HashObject();
            if (dt.Rows.Count == 0)
            {
                d["atypeid1"] = "";
                d["atypeid1name"] = "";
            }
            else
            {
                d["atypeid1"] = dt.Rows[0]["atypeid1"];
                d["atypeid1name"] = dt.Rows[0]["atypeid1name"];
            }
            return d;
        }
        /// <summary>
        /// 检查是否拥有优惠券单据权限
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <param name="eid"></param>
        /// <param name="billtype"></param>
        /// <returns></returns>
        private static bool CheckPassLimit(DbHelper dbHelper, string eid, int billtype)
        {
            // Counts login users linked to the eid's employee whose lim string holds 1 at one
            // fixed position; bill type 424 checks position 5097 and any other type checks 5098.
            dbHelper.AddParameter("@eid", eid);
            string sql = "";
            if (billtype == 424)
                sql = " select count(1) num from loginuser where etypeid in (select typeid from employee where eid=@eid ) and substring(lim,5097,1)=1  ";
            else sql = " select count(1) num from loginuser where etypeid in (select typeid from employee where eid=@eid ) and substring(lim,5098,1)=1  ";
            object result = dbHelper.ExecuteScalerSQL(sql);
            return Convert.ToInt32(result) > 0;

        }

        /// <summary>
        /// 模拟登陆
        /// </summary>
        /// <param name="logintypeid"></param>
        public void SimulateLogin(string logintypeid, string ConnectionString)
        {
            //如果已经登陆就不用再模拟登陆

            if (!string.IsNullOrEmpty(UserInfo.UserID)) return;

            // From here on the employee typeid stands in as the user id, and later steps read
            // UserInfo for the operator.
            UserInfo.UserID = logintypeid;
            UserInfo.ConnectionString = ConnectionString;
            User user = new User();
            user.name = UserInfo.UserID;
            user.password = string.Empty;
            using (DbHelper dbHelper = new DbHelper(ConnectionString))
            {
                string database = string.Empty;
                // database is always empty at this point, so the name is always taken from the
                // open connection.
                if (string.IsNullOrEmpty(database))
                {
                    database = dbHelper.Connection.Database;
                }
                user.database = database;
                AppUtils.DefaultDatabase = user.database;
                UserInfo.Database = database;
                LoginHelper Lh = new LoginHelper();
            }
        }


        /// <summary>
        /// 是否只启用两套账
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        private bool IsAloneusebsys(DbHelper dbHelper)
        {
            // True when sysdata has an aloneusebsys row whose value is '1'.
            StringBuilder strSQL = new StringBuilder();
            strSQL.Append("  SELECT COUNT(1) aloneusebsys  FROM dbo.sysdata WHERE SubName='aloneusebsys' AND SubValue='1' ");
            return Convert.ToInt32(dbHelper.ExecuteScalerSQL(strSQL.ToString())) > 0;
        }

        /// <summary>
        /// 获取科目名称
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <param name="nid"></param>
        /// <returns></returns>
        private string GetAFullName(DbHelper dbHelper, int nid)
        {
            // TOP 1 with a parameter; nid 0, the caller's default, normally matches nothing and
            // gives an empty string.
            string strSql = "SELECT TOP 1 FullName FROM dbo.Ac_Items WHERE nId=@nid";
            dbHelper.AddParameter("@nid", nid);
            IHashObject dataRow = dbHelper.SelectFirstRow(strSql);
            if (dataRow != null)
                return dataRow.GetValue<string>("FullName", string.Empty);
            else
                return string.Empty;
        }


        /// <summary>
        /// 获取部门名称
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <param name="etypeid"></param>
        /// <returns></returns>
        private string GetDFullName(DbHelper dbHelper, string etypeid)
        {
            // Joins employee to department by DtypeID, so an employee without a department row
            // returns "|" below.
            string strSql = @"SELECT d.FullName AS dfullname,d.typeid AS dtypeid,e.typeid as etypeid,e.fullname as efullname 
                        FROM dbo.Department d 
                        INNER JOIN dbo.employee e ON d.typeid=e.DtypeID 
                        WHERE e.typeId=@etypeid ";
            dbHelper.AddParameter("@etypeid", etypeid);
            IHashObject dataRow = dbHelper.SelectFirstRow(strSql);
            if (dataRow != null)
            {
                string strRt = dataRow.GetValue<string>("dfullname", string.Empty) + "|" + dataRow.GetValue<string>("dtypeid", string.Empty);
                return strRt;

            }
            else
                return "|";
        }

        /// <summary>
        /// Instance state shared by ConvertToTypeid, which fills it, and DoGenerateCouponBill,
        /// which reads and clears it, so both calls must run on the same instance and in that
        /// order.
        /// </summary>
        private string couponcodestr = string.Empty;//记录优惠券CODE，用于后台修改



    }
}
