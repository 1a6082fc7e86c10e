/*
 * Abstract page service for coupon bills. On page load, Initialize loads an existing bill when a
 * positive bill id is passed. Otherwise it builds a new bill with NewBill and then calls the
 * IniNewBill hook. It then publishes the bill and the UI flags derived from it (grid read-only
 * mode, button visibility, print permission, bill state) into Context. Derived classes supply the
 * bill type and the save logic, and may override LoadBill and IniNewBill. The other web methods
 * are thin calls for the client page: bill code regeneration, lookups and a few direct queries,
 * each opening and disposing its own DbHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Carpa.Web.Script;
using System.Data;
using Carpa.Web.Ajax;
using CarpaServer.Utils;
using CarpaServer.Service;
using CarpaServer.Common;

namespace CarpaServer.Coupon
{
    [NeedLoginAttribute]
    public abstract class CouponBillService : PageService
    {
        /// <summary>
        /// Exposed to the client page; each derived bill type implements its own save.
        /// </summary>
        [WebMethod]
        public abstract IHashObject SaveBill(IHashObject bill);
        /// <summary>
        /// NewBill stamps this value as the billtype of every new bill, unless a non-empty param
        /// later overwrites it.
        /// </summary>
        public abstract int GetBillType();

        public override void Initialize()
        {
            base.Initialize();

            IHashObject bill;
            // Either spelling of the id key opens an existing bill; the lowercase key wins
            // whenever it is present, even if only the uppercase one is positive.
            if (PageParams.GetValue<int>("billnumberid", 0) > 0 || PageParams.GetValue<int>("BillnumberId", 0) > 0)
            {
                bill = LoadBill(PageParams.ContainsKey("billnumberid") ? PageParams.GetValue<int>("billnumberid", 0) : PageParams.GetValue<int>("BillnumberId", 0));
            }
            else
            {
                // An empty param skips NewBill's copy-from-param block, so the bill keeps the
                // current user's defaults; IniNewBill takes it by ref so a derived class can
                // replace the object.
                bill = NewBill(new HashObject());
                IniNewBill(ref bill);
            }
            Context["isini"] = PageParams.GetValue<int>("isini", 0);
            //对期初单做特殊处理
            if (PageParams.GetValue<int>("isini", 0) == 1)
            {
                // An opening bill keeps all its other values but takes the opening-bill date.
                InitializeIniBill(bill);
            }

            Context["bill"] = bill;
            // A bill with no draft key counts as a draft (default 1).
            Context["ifDraft"] = bill.GetValue<int>("draft", 1);
            Context["moneytype"] = GetAccountCurrency();
            //默认值
            Context["MaxRowCount"] = 500;
            Context["isShowAtype1"] = SysData.isuseacsystem;
            int iGridReadOnly = GetGridReadOnly(bill);
            Context["GridReadOnly"] = iGridReadOnly;
            // The query button is shown only for a read-only grid on a bill that is not a draft.
            Context["btnQueryAtypeVisible"] = iGridReadOnly == 1 && !(bill.GetValue<int>("draft", 1) == 1);
            Context["btnCloseVisible"] = iGridReadOnly == 1;
            Context["UserConfig"] = SetUserConfigValue(iGridReadOnly);

            Context["billincludefile"] = CarpaServer.Vch.BillUtils.BillIsIncludeFile(PageParams.GetValue<string>("billnumberid"), Convert.ToInt32(bill["billtype"]));
            Context["billcompletetotal"] = CarpaServer.Vch.BillUtils.Billincompletetotal(PageParams.GetValue<string>("billnumberid"), bill["billtype"].ToString());

            // The Context writes that follow read the finished bill, so they must stay after the
            // bill is loaded or created.
            Context["billstate"] = GetBillState(bill);
            // Same condition NewBill uses to default the employee and department to the current
            // user.
            Context["IfChangeEmployee"] = UserConfig.BillEditEmployee && UserInfo.UserID != "00001";   //判断当前用户是否显示经手人供界面处理用
            Context["NoBillCode"] = UserConfig.NoBillCode;      //传递可否手工输入单号

            // Overwrites nothing set above except PrintLimit, which it sets itself.
            ProcessDraftbillPrint(bill);

        }

        /// <summary>
        /// Fills defaults in order: base currency, the current user's store and employee, then
        /// param values, then the atypeid1 lookup and a fresh bill code. The result is the object
        /// returned by GetNewBillCode, not necessarily the local one.
        /// </summary>
        protected IHashObject NewBill(IHashObject param) 
        {
            HashObject bill = new HashObject();
            // -1 marks an unsaved bill; GetBillState and ProcessDraftbillPrint compare against
            // "-1", and GetGridReadOnly treats any id below 1 as unsaved.
            bill["billnumberid"] = -1;
            bill["billdate"] = DateTime.Now;
            bill["draft"] = 1;
            bill["maker"] = UserInfo.UserName;
            // param is read here before the null check further down, so callers pass an empty
            // HashObject rather than null.
            bill["flag"] = param.GetValue<int>("flag");
            bill["billtype"] = GetBillType();//由继承类重新定义

            IHashObject curInfo;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                curInfo = AC.VoucherBillUtils.GetSysBaseAccountCurrency(dbHelper);
                // Falls back to cid 1 and rate 1 when the base currency record lacks them.
                bill["cid"] = curInfo.GetValue<int>("cid", 1);//默认人民币
                bill["rate"] = curInfo.GetValue<decimal>("rate", 1).ToExchangeRateDisplay();
            }

            if (!AppUtils.IsA8Version())
            {
                (bill as IDictionary<string, object>)["stypeid"] = UserInfo.StypeID;
                (bill as IDictionary<string, object>)["sfullname"] = UserInfo.SFullName;
            }

            // Applies to any user other than ID "00001"; the store is overwritten again only when
            // GetManSty returns true.
            if (UserConfig.BillEditEmployee && UserInfo.UserID != "00001")
            {
                (bill as IDictionary<string, object>)["etypeid"] = UserInfo.UserID;
                (bill as IDictionary<string, object>)["efullname"] = UserInfo.UserName;

                (bill as IDictionary<string, object>)["dtypeid"] = UserInfo.DepartmentID;
                (bill as IDictionary<string, object>)["dfullname"] = UserInfo.DepartmentName;
                if (CarpaServer.Vch.BillUtils.GetManSty())
                {
                    (bill as IDictionary<string, object>)["stypeid"] = UserInfo.StypeID;
                    (bill as IDictionary<string, object>)["sfullname"] = UserInfo.SFullName;
                }
                
            }

            // Every field below is overwritten with the param value, or an empty string when the
            // key is missing. For example, param {btypeid:"X"} also sets etypeid to "", replacing
            // the current user set above.
            if (param != null && param.Count > 0)
            {
                (bill as IDictionary<string, object>)["billtype"] = param.GetValue<int>("billtype");
                (bill as IDictionary<string, object>)["stypeid"] = param.GetValue<string>("stypeid", string.Empty);
                (bill as IDictionary<string, object>)["sfullname"] = param.GetValue<string>("sfullname", string.Empty);
                (bill as IDictionary<string, object>)["dealbtypeid"] = param.GetValue<string>("dealbtypeid", string.Empty);
                (bill as IDictionary<string, object>)["dealbname"] = param.GetValue<string>("dealbname", string.Empty);
                

                (bill as IDictionary<string, object>)["btypeid"] = param.GetValue<string>("btypeid", string.Empty);
                (bill as IDictionary<string, object>)["bfullname"] = param.GetValue<string>("bfullname", string.Empty);

                (bill as IDictionary<string, object>)["etypeid"] = param.GetValue<string>("etypeid", string.Empty);
                (bill as IDictionary<string, object>)["efullname"] = param.GetValue<string>("efullname", string.Empty);

                (bill as IDictionary<string, object>)["dtypeid"] = param.GetValue<string>("dtypeid", string.Empty);
                (bill as IDictionary<string, object>)["dfullname"] = param.GetValue<string>("dfullname", string.Empty);

                (bill as IDictionary<string, object>)["ktypeid"] = param.GetValue<string>("ktypeid", string.Empty);
                (bill as IDictionary<string, object>)["kfullname"] = param.GetValue<string>("kfullname", string.Empty);

                (bill as IDictionary<string, object>)["inktypeid"] = param.GetValue<string>("inktypeid", string.Empty);
                (bill as IDictionary<string, object>)["inkfullname"] = param.GetValue<string>("inkfullname", string.Empty);

                (bill as IDictionary<string, object>)["outktypeid"] = param.GetValue<string>("outktypeid", string.Empty);
                (bill as IDictionary<string, object>)["outkfullname"] = param.GetValue<string>("outkfullname", string.Empty);

                bill["atypeid1"] = param.GetValue<string>("atypeid1", string.Empty);
                bill["atypeid1name"] = param.GetValue<string>("atypeid1name", string.Empty);
                bill["fromtype"] = param.GetValue<string>("fromtype", string.Empty);

            }

            // Runs after all header fields are final, so it sees the values copied from param.
            CarpaServer.Vch.BillUtils.GetAtypeId1(bill);

            // The bill code depends on the header just built, so this must be the last step.
            IHashObject bill2 = AppServerUtils.GetNewBillCode(bill);//生成单号


            return bill2;
        }


        /// <summary>
        /// 获取账外币种
        /// </summary>
        protected IHashObjectList GetAccountCurrency()
        {
            // Returns the off-account currencies with each rate reformatted for display; a missing
            // rate becomes 0, and a null list is returned as is.
            IHashObjectList config;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                config = AC.VoucherBillUtils.GetAccountCurrency(dbHelper);
                if (config != null)
                {
                    foreach (IHashObject item in config)
                    {
                        //汇率
                        item["rate"] = item.GetValue<decimal>("rate", 0).ToExchangeRateDisplay();
                    }
                }
            }
            return config;
        }

        protected void InitializeIniBill(IHashObject bill)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                //单据日期为期初单日期
                bill["billdate"] = AppServerUtils.GetIniBillDate(dbHelper);

            }
        }

        /// <summary>
        /// Starts from the shared grid config and adds the per-page values; printorder is set to 1
        /// only when ModifyAuditBill is exactly "1".
        /// </summary>
        private IHashObject SetUserConfigValue(int gridReadOnly)
        {
            HashObject config = CarpaServer.Vch.BillControlUtils.GetGridConfig();

            config["redword"] = string.Empty;
            config["gridreadonly"] = gridReadOnly;

            if(PageParams.GetValue<string>("ModifyAuditBill")=="1")
               config["printorder"] = 1;

            return config;
        }

        /// <summary>
        /// A red-word bill also meets every IsPassVch condition, so the red-word test must come
        /// first. An unsaved bill, or a saved bill that is unchecked or still a draft, yields
        /// SateNull.
        /// </summary>
        public static BillState GetBillState(IHashObject bill)
        {
            string billnumberid = bill.GetValue<string>("billnumberid", string.Empty);
            if (string.IsNullOrEmpty(billnumberid) || billnumberid.Equals("-1"))
            {
                return BillState.SateNull;
            }
            else if (IsRedWord(bill))
            {
                return BillState.RedBill;
            }
            else if (IsPassVch(bill))
            {
                return BillState.PassVch;
            }
            else return BillState.SateNull;

        }

        public static bool IsRedWord(IHashObject bill)
        {
            // A red-word bill is checked ("t"), not a draft, and has redword equal to 2.
            return (bill.GetValue<string>("ifcheck") == "t" && bill.GetValue<int>("draft") == 0 && bill.GetValue<int>("redword") == 2);
        }

        public static bool IsPassVch(IHashObject bill)
        {
            return (bill.GetValue<string>("ifcheck") == "t" && bill.GetValue<int>("draft") == 0);
        }

        /// <summary>
        /// Starts with the permission for new bills. When either the page parameter or the bill
        /// carries a saved id, it switches to the draft or the order print permission. For example,
        /// a loaded draft uses BillPrintDraft.
        /// </summary>
        public void ProcessDraftbillPrint(IHashObject bill)
        {
            int billtype = Convert.ToInt32(bill["billtype"]);
            Context["PrintLimit"] = UserConfig.BillPrintNew(billtype);

            if (PageParams.GetValue<string>("billnumberid", "-1") != "-1" || bill.GetValue<string>("billnumberid", "-1") != "-1")
            {
                bool isDraft = Convert.ToInt32(bill["draft"]) == 1;
                Context["PrintLimit"] = (isDraft && UserConfig.BillPrintDraft(billtype)) || (!isDraft && UserConfig.BillPrintOrder(billtype));
            }
        }

        /// <summary>
        /// Returns 1 for a read-only grid and 0 for an editable one. Unsaved bills and
        /// isallchange=1 are always editable. Otherwise the grid is read-only outside modify mode,
        /// unless DraftReadOnly is "0" and the bill is a draft. Example: a saved draft without
        /// ismodify is editable with DraftReadOnly=0 and read-only with DraftReadOnly missing.
        /// </summary>
        public int GetGridReadOnly(IHashObject bill) 
        {
            if (bill.GetValue<int>("billnumberid", 0) < 1)
            {
                return 0;
            }
            else if (PageParams.GetValue<int>("isallchange", 0) == 1)//允许编辑明细分录
            {
                return 0;
            }
            else if ((!PageParams.ContainsKey("ismodify") || PageParams.GetValue<int>("ismodify") == 0) && (string.IsNullOrEmpty(PageParams.GetValue<string>("DraftReadOnly")) || PageParams.GetValue<string>("DraftReadOnly") != "0" || bill.GetValue<int>("draft", 1) != 1))
            {
                return 1;
            }
            else 
                return 0;
        }

        [WebMethod]
        public string GetBillCode(HashObject bill)
        {
            // Regenerates the code for the given header and returns only its billcode value.
            return AppServerUtils.GetNewBillCode(bill).GetValue<string>("billcode");
        }

        [WebMethod]
        public IHashObject ChangeEtypeKtypeGetNewBillCode(HashObject bill, string changeName)
        {
            return AppServerUtils.ChangeEtypeKtypeGetNewBillCode(bill, changeName);
        }

        //日期改变的时候流水号重置
        [WebMethod]
        public IHashObject ChangeBillDateGetNewBillCode(HashObject bill)
        {
            // Resets the serial part of the bill code for the new bill date.
            return AppServerUtils.ChangeBillDateGetNewBillCode(bill);
        }

        /// <summary>
        /// 获取项目大类值
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [WebMethod]
        [NeedSyncProxy]
        public IHashObject GetAtypeId1(IHashObject obj)
        {
            return AppServerUtils.GetAtypeId1(obj);
        }


        [NeedSyncProxy]
        [WebMethod]
        public object[] SearchExpOrCom(string filterStr, string ntype)
        {
            return AppServerUtils.SearchExpOrCom(filterStr, ntype);
        }

        /// <summary>
        /// 得到合计金额
        /// </summary>
        /// <param name="couponid"></param>
        /// <returns></returns>
        [WebMethod]
        [NeedSyncProxy]
        public IHashObject GetCouponTotal(int couponid)
        {
            // Sums Total over the coupon's applied product rows into a price column; with no rows,
            // SQL SUM yields NULL.
            string sql = @"SELECT SUM(Total) AS price FROM dbo.Coupon_ApplyPtype WHERE CouponId=@couponid";
            using (DbHelper dal = AppUtils.CreateDbHelper())
            {
                dal.AddParameter("@couponid", couponid);
                return dal.SelectFirstRow(sql);
            }
        }

        /// <summary>
        ///  判断是否账外科目类型
        /// </summary>
        /// <param name="typeid"></param>
        /// <returns></returns>
        [WebMethod]
        [NeedSyncProxy]
        public bool TypeidIsOutAccount(string typeid)
        {
            return ServiceUtils.GetIniSflag(typeid);
        }

        /// <summary>
        /// 根据单据类型和单据号获取会计主表单据号
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [WebMethod]
        [NeedSyncProxy]
        public IHashObject GetVourchBillId(IHashObject obj)
        {
            return AppServerUtils.GetVourchBillId(obj);
        }


        [WebMethod]
        [NeedSyncProxy]
        public IHashObjectList GetMultAtype(int billnumberid) 
        {
            // Ids below 1 return an empty list without touching the database.
            if (billnumberid < 1) return new HashObjectList();

            DbHelper dbHelper = AppUtils.CreateDbHelper();

            try
            {
                // Joins each account row of the bill to its item name and to the coupon bill index
                // of the same type; vipcardcode is looked up only for rows whose atypeid is 34.
                string sql = string.Format(@"select b.*,b.atypeid as nid,a.fullname as afullname,a.UserCode,
                    case when b.atypeid=34 then (select vipcardcode from nvipcardsign where vipcardid=b.vipcardid) else null end as vipcardcode 
                    from BillMulAccount b,Ac_Items a,Coupon_BillIndex bi 
                    where a.nid=b.atypeid and bi.BillType=b.BillType and bi.billnumberid=b.billnumberid and b.billnumberid=@billnumberid");

                dbHelper.AddParameter("@billnumberid", billnumberid);

                IHashObjectList datas = dbHelper.Select(sql);

                if (datas.Count > 0)
                    return datas;
            }
            finally
            {
                // Disposed in finally so the connection is released on both the return and the
                // exception path.
                if (dbHelper != null)
                    dbHelper.Dispose();
            }

            // Reached when the query returns no rows, so callers always get a list, never null.
            return new HashObjectList();
        }

        /// <summary>
        /// The default ignores the id and returns a new bill; derived classes override it to load
        /// saved data.
        /// </summary>
        public virtual IHashObject LoadBill(int billnumberid)
        {
            return NewBill(new HashObject());
        }

        /// <summary>
        /// No-op hook called only for new bills; ref lets an override replace the bill object.
        /// </summary>
        public virtual void IniNewBill(ref IHashObject bill)
        {

        }
    }
}
