/*
 * Runs the page that converts a member card's points into stored-value money (bill type 427).
 * Initialize fills Context with display flags and a header record, which is either a new header
 * with a fresh bill code or a saved bill loaded by GetBill. The page then calls the web methods:
 * GetVipDetail checks a card and reports its point and stored balances, GetChangeMoney prices
 * points against the card type's exchange tiers, and SaveData fills fixed fields before handing
 * the header to PassVchVipCentToMoneyBill.
 */
using System;
using System.Linq;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using System.Data;
using CarpaServer.Common;
using CarpaServer.Vch;
using CarpaServer.Utils;

namespace CarpaServer.QP.Nvip
{
    public class VipCentToMoneyService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            // With a card reader the card box is narrower and typing may be locked by
            // VipCardDoNotInput; without one, typing is always allowed.
            if (UserConfig.UseCardReaderEquipment)
            {
                Context["VipCardIsInput"] = UserConfig.VipCardDoNotInput;
                Context["vipcardctrlwidth"] = 148;
            }
            else
            {
                Context["VipCardIsInput"] = false;
                Context["vipcardctrlwidth"] = 200;
            }
            Context["IsUseCardReaderEquipment"] = UserConfig.UseCardReaderEquipment;
            // Branch validation is switched on only for product A8.
            Context["IsValidStype"] = (AppUtils.productName == "A8");
            HashObject gridConfig = BillControlUtils.GetGridConfig();
            Context["IfNeedsDtype"] = BillControlUtils.GetGridConfigBool(gridConfig, "BillNeedDepartment", "1", false);
            Context["NoBillCode"] = true;
            // The header is editable only when no BillnumberId was passed, since the default -1
            // stands for a new bill.
            Context["IsEnabled"] = PageParams.GetValue<int>("BillnumberId", -1) == -1;
            Context["showVaildate"] = Limit.LIMIT_VIP_JFTOSTORED_BILL_PASS;
            // Needs the BillEditEmployee grid option and a user other than 00001; the same flag
            // decides whether a new bill starts with the current user as its employee.
            bool ifChangeEmployee = BillControlUtils.GetGridConfigBool(gridConfig, "BillEditEmployee", "1", false) && UserInfo.UserID != "00001";
            Context["IfChangeEmployee"] = ifChangeEmployee;
            Context["PassOneDay"] = UserConfig.PassOneDay;
            // 初始化编辑界面“关闭”按钮的显示状态
            Context["btnCloseVisible"] = false;
            // 初始化编辑界面“查看相似订单”按钮的显示状态
            Context["btnQueryAtypeVisible"] = false;
            Context["similarmodel"] = PageParams.GetValue<int>("similarmodel", 0) == 0;

            // Three cases follow: RefreshNewBill starts another new bill and may reuse remembered
            // page values, an empty BillnumberId starts a fresh bill, and any other id loads the
            // saved bill.
            IHashObject bill = new HashObject();
            if (PageParams.ContainsKey("RefreshNewBill"))
            {
                // Defaults are layered and later steps win: the current user and their department
                // here, then remembered page values when BillRemEmployee is set, then the
                // operator's row from GetBillConfig, then the forced default branch.
                if (ifChangeEmployee)
                {
                    bill["etypeid"] = UserInfo.UserID;
                    bill["efullname"] = UserInfo.UserName;
                    IHashObject department = this.GetDepartment(UserInfo.UserID);
                    bill["dtypeid"] = department.GetValue<string>("dtypeid");
                    bill["dfullname"] = department.GetValue<string>("dfullname");
                    bill["stypeid"] = department.GetValue<string>("stypeid");
                    bill["sfullname"] = department.GetValue<string>("sfullname");
                }

                if (UserConfig.BillRemBillDate)
                {
                    bill["billdate"] = PageParams.GetValue<string>("billdate");
                }
                else
                {
                    bill["billdate"] = AppUtils.GetCruDate();
                }

                bill["makebill"] = UserInfo.UserName;
                bill["checke"] = UserInfo.UserName;
                bill["billtype"] = 427;
                bill["checker"] = "";
                bill["billnumberid"] = "-1";
                if (UserConfig.BillRemBtype)
                {
                    bill["btypeid"] = PageParams.GetValue<string>("btypeid", string.Empty);
                    bill["bfullname"] = PageParams.GetValue<string>("bfullname", string.Empty);
                }

                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {
                    if (UserConfig.BillRemEmployee)
                    {
                        // Each id and its name are copied from the page together, and only when
                        // the id differs, so a name never ends up paired with another id.
                        if (bill.GetValue<string>("etypeid", string.Empty) != PageParams.GetValue<string>("etypeid", string.Empty))
                        {
                            bill["etypeid"] = PageParams.GetValue<string>("etypeid", string.Empty);
                            bill["efullname"] = PageParams.GetValue<string>("efullname", string.Empty);
                        }
                        if (bill.GetValue<string>("dtypeid", string.Empty) != PageParams.GetValue<string>("dtypeid", string.Empty))
                        {
                            bill["dtypeid"] = PageParams.GetValue<string>("dtypeid");
                            bill["dfullname"] = PageParams.GetValue<string>("dfullname");
                        }
                        if (bill.GetValue<string>("stypeid", string.Empty) != PageParams.GetValue<string>("stypeid", string.Empty))
                        {
                            bill["stypeid"] = PageParams.GetValue<string>("stypeid");
                            bill["sfullname"] = PageParams.GetValue<string>("sfullname");
                        }
                    }

                    this.GetBillConfig(bill);
                    // 判断是否启用分支机构机构过滤,"00001" 为默认分支机构
                    if (!SysData.IfSType)
                    {
                        // With branch filtering off, every new bill is set to branch 00001,
                        // whatever the earlier steps chose.
                        bill["stypeid"] = "00001";
                        bill["sfullname"] = "默认分支机构";
                    }
                    // The bill code is requested only after employee, department and branch are
                    // final, and it is given a clone of the finished header.
                    IHashObject parms = bill.Clone();
                    var helper = new VipAddMoneyTimesHelper(dbHelper);
                    // 得到新的billCode
                    bill["billcode"] = helper.GetNewBillcode(parms).GetValue<string>("billcode", "");
                }
            }
            else if (string.IsNullOrEmpty(PageParams.GetValue<string>("BillnumberId")))
            {
                // A fresh bill always takes today's date and the page's btypeid, while the refresh
                // path honours the BillRemBillDate and BillRemBtype settings.
                bill["billdate"] = AppUtils.GetCruDate();
                bill["makebill"] = UserInfo.UserName;
                bill["checke"] = UserInfo.UserName;
                bill["billtype"] = 427;
                bill["checker"] = "";
                bill["billnumberid"] = "-1";
                bill["btypeid"] = PageParams.GetValue<string>("btypeid", string.Empty);
                bill["bfullname"] = PageParams.GetValue<string>("bfullname", string.Empty);
                if (ifChangeEmployee)
                {
                    bill["etypeid"] = UserInfo.UserID;
                    bill["efullname"] = UserInfo.UserName;
                    IHashObject department = this.GetDepartment(UserInfo.UserID);
                    bill["dtypeid"] = department.GetValue<string>("dtypeid");
                    bill["dfullname"] = department.GetValue<string>("dfullname");
                    bill["stypeid"] = department.GetValue<string>("stypeid");
                    bill["sfullname"] = department.GetValue<string>("sfullname");
                }
                this.GetBillConfig(bill);
                // 判断是否启用分支机构机构过滤,"00001" 为默认分支机构
                if (!SysData.IfSType)
                {
                    bill["stypeid"] = "00001";
                    bill["sfullname"] = "默认分支机构";
                }
                IHashObject parms = bill.Clone();
                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {
                    var helper = new VipAddMoneyTimesHelper(dbHelper);
                    // 得到新的billCode
                    bill["billcode"] = helper.GetNewBillcode(parms).GetValue<string>("billcode", "");
                }
            }
            else
            {
                string billnumberid = PageParams["BillnumberId"].ToString();
                bill = GetBill(billnumberid);
                // GetBill returns an empty object when no row matches, so the default -1 for
                // billnumberid marks a missing bill, and page setup stops with an exception.
                if (bill.GetValue<string>("billnumberid", "-1") == "-1")
                {
                    throw (new Exception("没有找到该单据！"));
                }
                // 编辑界面点击“查看”就显示关闭按钮
                Context["btnCloseVisible"] = true;
                // 编辑界面点击“查看”就显示查看相似订单按钮
                Context["btnQueryAtypeVisible"] = !(bill.GetValue<int>("draft", 1) == 1);
            }
            Context["bill"] = bill;
            // A header without a draft value counts as a draft, which covers new bills whose
            // header has no draft key.
            Context["ifDraft"] = (bill.GetValue<int>("draft", 1) == 1);
            // With no BillnumberId, GetBillState gets a null id.
            Context["billstate"] = BillUtils.GetBillState(PageParams.GetValue<string>("BillnumberId"), Convert.ToInt32(BillType.QP_VIP_VIPCENTTOMONEY_VCHTYPE));
            Context["btnPrintOrder"] = true;// 这个参数用于按钮的显示与隐藏
            // Each print flag needs both the setting and its skip option for this bill type.
            Context["PrintOrder"] = (UserConfig.BillPrintOrder(BillType.QP_VIP_VIPCENTTOMONEY_VCHTYPE) && UserConfig.BillPrintOrderSkip(BillType.QP_VIP_VIPCENTTOMONEY_VCHTYPE));
            Context["PrintDraft"] = (UserConfig.BillPrintDraft(BillType.QP_VIP_VIPCENTTOMONEY_VCHTYPE) && UserConfig.BillPrintDraftSkip(BillType.QP_VIP_VIPCENTTOMONEY_VCHTYPE));
            // When an existing bill is viewed, the next line replaces this with the print-order
            // setting.
            Context["PrintLimit"] = UserConfig.BillPrintNew(BillType.QP_VIP_VIPCENTTOMONEY_VCHTYPE);
            // 编辑界面是查看就
            if (PageParams.GetValue<string>("BillnumberId", "-1") != "-1") Context["PrintLimit"] = UserConfig.BillPrintOrder(BillType.QP_VIP_VIPCENTTOMONEY_VCHTYPE);
        }
        /// <summary>
        /// 取单据表头数据
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public IHashObject GetBill(string billnumberid)
        {
            // An empty id gives an empty object, which Initialize treats as a bill that was not
            // found.
            if (string.IsNullOrEmpty(billnumberid)) return new HashObject();
            string billSql = @"SELECT b.BillNumberId 
		,b.BillCode
		,b.BillDate
        ,b.billtype
        ,b.draft
		,mk.fullname AS checke
		,mk.fullname AS makebill
		,b.VipCardID
		,v.VipCardCode
		,v.bname
		,b.Stypeid
		,s.FullName AS sfullname
		,b.etypeid
		,e.FullName AS efullname
		,b.DTypeId
		,d.FullName AS dfullname
		,b.btypeid
		,bt.FullName AS bfullname
		,vb.BeforeyeCent 
		,vb.AfteryeCent 
		,vb.ChangeCent 
		,dbo.F_RoundTotal(vb.ChangeMoney) AS ChangeMoney
		,dbo.F_RoundTotal(vb.BeforeczMoney) AS BeforeczMoney
		,dbo.F_RoundTotal(vb.AfterczMoney) AS AfterczMoney
		,b.Comment
FROM dbo.BillIndex b 
INNER JOIN dbo.VipCentToMoneyBill vb ON vb.BillNumberId = b.BillNumberId
INNER JOIN dbo.nVipCardSign v ON v.VipCardID = b.VipCardID
LEFT JOIN dbo.SType s ON s.TypeId = b.Stypeid
LEFT JOIN dbo.employee e ON e.typeId = b.etypeid
LEFT JOIN dbo.Department d ON d.typeid = b.DTypeId
LEFT JOIN dbo.btype bt ON bt.typeId = b.btypeid
LEFT JOIN dbo.employee mk ON mk.typeid = b.checke
WHERE b.billnumberid = @billnumberid";
            IHashObject bill;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@billnumberid", billnumberid);
                // No matching row gives an empty object; a bill whose card or points row fails an
                // inner join returns no row at all.
                bill = dbHelper.SelectFirstRow(billSql) ?? new HashObject();
            }
            decimal beforeyecent = bill.GetValue<decimal>("beforeyecent", 0);
            decimal afteryecent = bill.GetValue<decimal>("afteryecent", 0);
            decimal beforczmoney = bill.GetValue<decimal>("beforeczmoney", 0);
            decimal afterczmoney = bill.GetValue<decimal>("afterczmoney", 0);
            decimal changecent = bill.GetValue<decimal>("changecent", 0);
            decimal changemoney = bill.GetValue<decimal>("changemoney", 0);
            // A draft has not yet changed the card, so its before balances are reread from the
            // card and the after balances recomputed. For example, 1000 points before and 300
            // converted leave 700, and 50.00 stored plus 15.00 gained gives 65.00. Saved bills
            // keep their stored figures.
            if (bill.Count > 0 && bill.GetValue<int>("draft", 0) == 1)//单据草稿状态,取会员数据重新计算
            {
                //修改VIP单据，重新带出金额相关数据
                IHashObject vip_bill = GetVipDetail("", bill.GetValue<string>("stypeid"), bill.GetValue<string>("billdate"), bill.GetValue<string>("vipcardid"), false);
                beforeyecent  = vip_bill.GetValue<decimal>("beforeyecent", 0);
                beforczmoney  = vip_bill.GetValue<decimal>("beforeczmoney", 0); 
                afteryecent = beforeyecent - changecent;
                afterczmoney = beforczmoney + changemoney;
            }

            // Points are returned as whole numbers, and Convert.ToInt32 rounds any fraction to the
            // nearest integer, with halves going to even; money goes through ToTotalDiaplay.
            bill["changecent"] = Convert.ToInt32(changecent);
            bill["beforeyecent"] = Convert.ToInt32(beforeyecent);
            bill["afteryecent"] = Convert.ToInt32(afteryecent);
            bill["changemoney"] = DigitConfigExtension.ToTotalDiaplay(changemoney);
            bill["beforeczmoney"] = DigitConfigExtension.ToTotalDiaplay(beforczmoney);
            bill["afterczmoney"] = DigitConfigExtension.ToTotalDiaplay(afterczmoney);
            return bill;
        }

        /// <summary>
        /// Returns 1 when the grid must be read-only and 0 when it is editable. A saved bill is
        /// read-only unless DraftReadOnly is "0" and the bill is a draft. It reads
        /// Context["ifDraft"], so the answer is right only after Initialize has set that key.
        /// </summary>
        private int GridIsReadonly(DbHelper dbHelper)
        {

            //计算表格数据是否可编辑
            if (BillsHelper.UtilsHelper.GetBillnumberId(PageParams) > 0)
            {
                // 如果(“编辑界面参数DraftReadOnly不为空” && “编辑界面参数DraftReadOnly等于0” && “单据是草稿状态”)
                if (!string.IsNullOrEmpty(PageParams.GetValue<string>("DraftReadOnly")) && PageParams.GetValue<string>("DraftReadOnly") == "0" && Convert.ToBoolean(Context["ifDraft"]))
                    return 0;
                else
                    return 1;
            }
            return 0;
        }
        /// <summary>
        /// 取会员发卡的默认信息
        /// </summary>
        /// <param name="bill"></param>
        private void GetBillConfig(IHashObject bill)
        {
            // Looks up the current operator's default employee, department and branch, each with
            // its display name.
            string sql = @"select 
                            a.*,e.fullname as efullname,s.fullname as sfullname,d.fullname as dfullname, aa.TypeId AS atypeid1,aa.FullName AS atypeid1name
                            from 
                            nVipConfiscateConfig a 
                            left join employee e on a.etypeid=e.typeid 
                            left join stype s on a.stypeid=s.typeid 
                            left join department d on a.dtypeid=d.typeid 
                            LEFT JOIN BillAtype ba ON ba.StypeId = S.TypeId AND ba.BillTypeId = '181' 
                            LEFT JOIN Ac_Account aa ON aa.TypeId = ba.AtypeId AND aa.StypeId = S.TypeId  where a.operatorid=@operatorid";
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@operatorid", UserInfo.UserID);
                IHashObjectList configList = dbHelper.Select(sql);
                // Only the first row is used; with none, the bill keeps the employee, department
                // and branch it already had.
                if (configList.Count < 1) return;
                IHashObject config = configList[0];
                bill["etypeid"] = config.GetValue<string>("etypeid");
                bill["efullname"] = config.GetValue<string>("efullname");
                bill["dtypeid"] = config.GetValue<string>("dtypeid");
                bill["dfullname"] = config.GetValue<string>("dfullname");
                bill["stypeid"] = config.GetValue<string>("stypeid");
                bill["sfullname"] = config.GetValue<string>("sfullname");
            }
        }
        private string ifyearbill(string billnumberid)
        {
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@billnumberid", billnumberid);
                IHashObjectList bills = dbHelper.Select("select ifyearbill from billindex where billnumberid=@billnumberid");
                // A bill with no index row is reported as "0".
                if (bills.Count == 0) return "0";
                return bills[0]["ifyearbill"].ToString();
            }
        }
        [WebMethod, NeedSyncProxy]
        public IHashObject GetDepartment(string etypeid)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                var helper = new VipAddMoneyTimesHelper(dbHelper);
                // Initialize reads dtypeid, dfullname, stypeid and sfullname from the returned
                // object.
                return helper.GetDepartment(etypeid);
            }
        }
        /// <summary>
        /// 由会员卡号、业务日期搜索当前会员及对应分支机构的储值余额
        /// </summary>
        /// <param name="vipcardcode"></param>
        /// <param name="billStypeid"></param>
        /// <param name="billDate"></param>
        /// <returns></returns>
        [WebMethod, NeedSyncProxy]
        public IHashObject GetVipDetail(string vipcardcode, string billStypeid, string billDate, string vipcardid = "",bool isCheck=true)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                IHashObject obj = new HashObject();
                // A non-empty vipcardid is used in place of the card code. The column name comes
                // from one of two fixed strings, while the value stays a parameter.
                string combKey = string.IsNullOrEmpty(vipcardid) ? "v.VipCardCode" : "v.vipcardid";
                string comValue = string.IsNullOrEmpty(vipcardid) ? vipcardcode : vipcardid;
                dbHelper.AddParameter("@combvalue", comValue ?? string.Empty);
                dbHelper.AddParameter("@stypeid", billStypeid ?? string.Empty);
                dbHelper.AddParameter("@operatorid", UserInfo.UserID ?? string.Empty);
                // The join with F_BaseGetAllManagerBaseTypeId keeps only cards whose issuing
                // employee falls in the operator's managed range, so such a card is reported like
                // an unknown code. Available points are begincent plus totalcent, and
                // stypeczyemoney is the balance held for the bill's branch, or 0 when there is
                // none.
                obj = dbHelper.SelectFirstRow(string.Format(@"SELECT v.vipcardid ,
       v.vipcardcode ,
       v.bname ,
       v.enddate ,
       v.deleted ,
       v.pword,
       v.begincent + v.totalcent as beforeyecent,
       v.czyemoney ,
       isnull(nvs.czyemoney,0) as stypeczyemoney,
       v.iscz ,
       v.pword ,
       b.typeid as btypeid,
       b.fullname as bfullname ,
       v.etypeid,
       e.fullname as efullname
FROM dbo.nVipCardSign v 
INNER JOIN dbo.F_BaseGetAllManagerBaseTypeId('',3,@operatorid) fe ON fe.TypeId = v.etypeid
LEFT JOIN dbo.nVipCardSignStype nvs ON nvs.VipCardID = v.VipCardID AND nvs.StypeId = @stypeid
LEFT JOIN dbo.btype b ON b.typeid = v.BTypeID 
LEFT JOIN employee e ON e.typeid = v.etypeid
WHERE {0} = @combvalue", combKey));
                // The checks run in order: deleted value 1, 2 or 3 (deleted, stopped, lost), not
                // stored-value, expired, then not valid for the branch. The first failure returns
                // the row carrying msg and without beforeczmoney.
                if (isCheck)
                {
                    if (obj == null && vipcardcode != "")
                    {
                        obj = new HashObject();
                        obj["msg"] = "无效会员卡号或该卡的发卡人不在您的管辖权限范围内!";
                        return obj;
                    }
                    if (obj["deleted"].ToString() == "1")
                    {
                        obj["msg"] = "该会员卡已被删除！";
                        return obj;
                    }
                    if (obj["deleted"].ToString() == "2")
                    {
                        obj["msg"] = "该会员卡已被停用！";
                        return obj;
                    }
                    if (obj["deleted"].ToString() == "3")
                    {
                        obj["msg"] = "该会员卡已被挂失！";
                        return obj;
                    }
                    if (obj["iscz"].ToString() != "1")
                    {
                        obj["msg"] = "该会员卡非储值会员卡！";
                        return obj;
                    }
                    string sql = string.Empty;
                    // Expiry is checked by a second query that finds the card by code only when
                    // its EndDate is on or after the bill date; no row means expired.
                    sql = "SELECT a.*,b.DisCountType FROM nVipCardSign a LEFT JOIN NVipCardSet b ON a.vipCardTypeId = b.vipCardTypeId  WHERE a.VipCardCode =@vipcardno AND a.EndDate>=@billdate";
                    dbHelper.AddParameter("vipcardno", obj["vipcardcode"]);
                    dbHelper.AddParameter("billdate", billDate);
                    IHashObjectList list = dbHelper.Select(sql);
                    if (list.Count == 0)
                    {
                        obj["msg"] = "会员卡已过有效期！";
                        return obj;
                    }
                    if (!BillUtils.CheckVipCardApplyStype(dbHelper, obj.GetValue<string>("vipcardid", "0"), billStypeid, ""))
                    {
                        obj["msg"] = "该会员卡不适用于当前分支机构！";
                        return obj;
                    }
                }
                if (obj == null) obj = new HashObject();
                // When stored value is kept per branch, the branch balance is reported; otherwise
                // the card's overall balance is used.
                if (UserConfig.vipBillStoredByStypeId)
                    obj["beforeczmoney"] = DigitConfigExtension.ToTotalDiaplay(obj.GetValue<decimal>("stypeczyemoney"));
                else
                    obj["beforeczmoney"] = DigitConfigExtension.ToTotalDiaplay(obj.GetValue<decimal>("czyemoney"));
                return obj;
            }

        }
        /// <summary>
        /// 由转入积分，会员卡号查找转入积分可以转换成多少金钱
        /// </summary>
        /// <param name="changeCent"></param>
        /// <param name="vipcardcode"></param>
        /// <returns></returns>
        [WebMethod,NeedSyncProxy]
        public decimal GetChangeMoney(string vipcardcode, int changeCent)
        {
            IHashObject obj;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@vipcardcode", vipcardcode ?? string.Empty);
                // Picks, among tiers for the card's type, the one with the largest jfcent not
                // above changeCent. Since changeCent is an int, formatting it into the SQL only
                // ever inserts a number.
                obj = dbHelper.SelectFirstRow(string.Format(@"SELECT TOP 1 i.jfcent,i.jfmoney FROM nVipCardSet_IntegralExchange i INNER JOIN dbo.nVipCardSign c ON c.VipCardTypeID = i.VipCardTypeID AND c.VipCardCode = @vipcardcode WHERE i.jfcent <= {0}  ORDER BY jfcent desc
", changeCent));
            }
            // With no card or no tier at or below the points, the value is 0.
            if (obj == null || obj.Count < 1) return 0;
            int cent = obj.GetValue<int>("jfcent");
            decimal cen = obj.GetValue<decimal>("jfmoney");
            // changeCent / cent is integer division, so only whole tiers count. For example, 250
            // points on a 100-point tier worth 5.00 gives 2 × 5.00 = 10.00.
            decimal count = Math.Floor((decimal)(changeCent / cent));
            return cen * count;
        }
        /// <summary>
        /// 重新取单据号,专用于“改变使用部门时”
        /// </summary>
        /// <param name="billtype"></param>
        /// <param name="contrlName"></param>
        /// <returns></returns>
        [WebMethod, NeedSyncProxy]
        public bool IfReGetBillCode(int billtype, string contrlName)
        {
            using (DbHelper dbHelperr = AppUtils.CreateDbHelper())
            {
                return BillUtils.IfReGetBillCode(dbHelperr, billtype, contrlName);
            }
        }
        /// <summary>
        /// 匹配快递公司
        /// </summary>
        /// <param name="filterStr">待匹配的地址文本</param>
        /// <returns>{ntypeid:..,fullname:..}</returns>
        [WebMethod, NeedSyncProxy]
        public object[] SearchExpOrCom(string filterStr, string ntype)
        {
            return AppServerUtils.SearchExpOrCom(filterStr, ntype);
        }
        /// <summary>
        /// 由订单查对应的关联单据ID
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [WebMethod, NeedSyncProxy]
        public IHashObject GetVourchBillId(IHashObject obj)
        {
            IHashObject result = new HashObject();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
               dbHelper.AddParameter("@goodsbillid", Convert.ToString(obj["billnumberid"]));
               // With no link row, SelectFirstRow's result is returned unchanged; other methods in
               // this class guard that result against null.
               result=dbHelper.SelectFirstRow("SELECT vourchbillid FROM dbo.Ac_GoodsBill_VoucherBill WHERE GoodsBillId=@goodsbillid");
            }
            return result;
        }
        [WebMethod]
        public IHashObject GetNewBillCode(HashObject bill)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // This is the same helper call Initialize uses, so the page can get a new code for
                // a changed header.
                var helper = new VipAddMoneyTimesHelper(dbHelper);
                return helper.GetNewBillcode(bill);
            }
        }
        /// <summary>
        /// 保存单据
        /// </summary>
        /// <param name="obj"></param>
        [WebMethod]
        public IHashObjectList SaveData(IHashObject obj)
        {
            // A blank billnumberid becomes -1, which marks a new bill for the pass step. Bill type
            // 427, cid 1 and rate 1 are then fixed, and details is set to null.
            if (string.IsNullOrEmpty(obj.GetValue<string>("billnumberid"))) obj["billnumberid"] = -1;
            obj["billtype"] = 427;
            obj["cid"] = 1;
            obj["rate"] = 1;
            obj["details"] = null;
            //赋值存储过程>所需的参数
            obj["vipcardno"] = obj["vipcardcode"];
            obj["dealbtypeid"] = obj["btypeid"];//扣款客户(转储值的客户)
            obj["dealbname"] = obj["bfullname"];
            // The result of Pass is returned to the page unchanged.
            CarpaServer.Vch.PassVchVipCentToMoneyBill pass = new CarpaServer.Vch.PassVchVipCentToMoneyBill();
            return pass.Pass(obj);
        }
    }

}
