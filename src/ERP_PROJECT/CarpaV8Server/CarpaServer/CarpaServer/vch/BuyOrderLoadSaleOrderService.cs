/*
 * The page service prepares a screen that lists sale orders and their detail lines so they can be
 * loaded into a purchase order. Initialize reads the page parameters and stores filter values,
 * labels and lookup lists in Context. It also creates two paged data sources: a header source that
 * calls Web_BuyOrderIndexFromSaleOrder, and a detail source that calls
 * Web_BuyOrderLoadSaleOrderBill but returns an empty table while its bill id is "0". Search maps a
 * base-info kind to a numeric search code, and SetMoneyType puts a blank entry in front of the
 * account currencies. Both data sources keep their filters in serializable queryParams objects,
 * which DoQuery reads each time it runs.
 */
using System;
using System.Collections.Generic;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;
using Aladdin.HASP;
using System.Windows.Forms;
using CarpaServer.AC;
using CarpaServer.Utils;

/// <summary>
/// 销售订单转采购订单数据源
/// </summary>
namespace CarpaServer.Vch
{
    /// <summary>
    /// Page service whose Initialize fills Context for the client page; Search is the only method
    /// exposed as a WebMethod.
    /// </summary>
    public class BuyOrderLoadSaleOrderService : PageService
    {
        /// <summary>
        /// 供应链单据从订货划单复制数据增加源头单据
        /// </summary>
        public override void Initialize()
        {
            // Base setup runs before any of the parameter reads and Context writes below.
            base.Initialize();

            string strBillType = this.PageParams.GetValue<string>("billType");
            // Start and end both come from the same AppUtils.GetCruDate call, so the first header
            // query uses a range whose start and end are equal.
            string startDate = AppUtils.GetCruDate();
            string endDate = AppUtils.GetCruDate();
            string strsbType;
            string dealbtypeid = this.PageParams.GetValue<string>("dealbtypeid");
            string dealbname = this.PageParams.GetValue<string>("dealbname");
            string ktypeid = this.PageParams.GetValue<string>("ktypeid");
            string kfullname = this.PageParams.GetValue<string>("kfullname");

            // The literal text "undefined" from the client is treated as no name, so it never
            // reaches pds.dealbname or sbfullname.
            if (dealbname == "undefined") dealbname = "";

            Context["dealbtypeid"] = dealbtypeid;
            Context["oldbilltype"] = this.PageParams.GetValue<string>("oldbilltype",string.Empty);

            // Bundles the incoming party id and name with the warehouse id and name into one hash
            // that the page reads as pds.
            IHashObject pds = new HashObject();
            pds["dealbtypeid"] = dealbtypeid;
            pds["dealbname"] = dealbname;
            pds["ktypeid"] = ktypeid;
            pds["kfullname"] = kfullname;

            this.Context["pds"] = pds;

            bool BtypeAll = UserConfig.BtypeAll;
            strsbType = "xs";

            this.Context["kname"] = "订货";
            // UserConfig.BtypeAll chooses between the two type keys, "rtbtype" when true and
            // "rtjtype" otherwise.
            this.Context["btype"] = BtypeAll ? "rtbtype" : "rtjtype";
            this.Context["reachDateName"] = "交货时间";
            this.Context["qtyname"] = "已发货数量"; 
            this.Context["startDate"] = startDate;
            this.Context["endDate"] = endDate;
            this.Context["userDeRowCount"] = UserInfo.UserDeRowCount;
            //价格权限在加载时就判断，减少web调用客户端函数的次数
            this.Context["btypeall"] = AppUtils.GetBtypeAll(strsbType);
            // An empty or missing stypeid parameter falls back to the user's own department. The
            // resulting id drives the audit check, the header query, and the stypeid and sfullname
            // entries.
            string strStypeID = string.IsNullOrEmpty(this.PageParams.GetValue<string>("stypeid")) ? UserInfo.StypeID : this.PageParams.GetValue<string>("stypeid");
            // The value is a row count rather than a strict flag, and it is passed unchanged as
            // the header source's ifaudit filter.
            int ifauditing = IsExistsAuditingFlow(strBillType, strStypeID); //是否审核

            //初始化加载默认过滤掉 期初录入的单据
            int isini = 0;
            // isini stays 0 unless the parameter is present. A present but non-numeric value makes
            // Convert.ToInt32 throw.
            if (this.PageParams.ContainsKey("isini"))
            {
                isini = Convert.ToInt32(this.PageParams.GetValue<string>("isini", "0"));
            }

            // billproperty defaults to "-1" when the key is absent. A key that is present but
            // empty is passed through as is.
            string billproperty = this.PageParams.ContainsKey("billproperty") ? this.PageParams.GetValue<string>("billproperty") : "-1";

            // A missing cid gives null, which replaces the "0" default in the query parameters.
            string cid = this.PageParams.GetValue<string>("cid",null);
            // The header source gets empty area and checker ids and loadcomplete 1, together with
            // the date range, audit count, party, department and warehouse.
            this.Context["FillLoadSaleOrderBillDs"] = new BuyOrderLoadSaleOrderBillDataSource(startDate, endDate, strBillType,
                ifauditing, dealbtypeid, strStypeID, isini, billproperty, cid, ktypeid, "", "",1);


            // nbillId "0" makes the detail source's first query return an empty table; billtype
            // comes from oldbilltype and falls back to "-999".
            IHashObject ptypeParams = new HashObject();
            ptypeParams["nbillId"] = "0";
            ptypeParams["loadcomplete"] = "1";
            ptypeParams["billtype"] = this.PageParams.GetValue<string>("oldbilltype", "-999");
            this.Context["FillLoadSaleOrderBillPTypeDs"] = new FillLoadSaleOrderBillPTypeDs(ptypeParams);

            this.Context["billtype"] = strBillType;
            this.Context["sbfullname"] = dealbname;
            this.Context["StypeVisible"] = SysData.IfSType; //部门是否可见
            this.Context["IsFreeItem"] = SysData.IsFreeItem; //是否启用自由项

            this.Context["stypeid"] = strStypeID; //经办人部门ID
            this.Context["sfullname"] = AppUtils.GetBaseFullName("stype", strStypeID); //经办人部门

            this.Context["moneytype"] = SetMoneyType();
        }

        /// <summary>
        /// 是否存在审核流程或该部门不使用该流程
        /// </summary>
        /// <param name="billtype"></param>
        /// <param name="strStypeID"></param>
        /// <returns></returns>
        public int IsExistsAuditingFlow(string billtype, string strStypeID)
        {
            // Counts the active flows for this bill type and department. Rows whose AuditingReason
            // starts with 1 are excluded. A result of 0 means no such flow.
            int ifauditing = 0;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@billtype", billtype);
                dbHelper.AddParameter("@stypeid", strStypeID);
                ifauditing = dbHelper.ExecuteIntSQL(@"SELECT count(BillType) FROM AuditingFlowSet WHERE stypeid=@stypeid AND  BillType=@billtype AND IfUse = 1 AND LEFT(AuditingReason,1)<>1");
                return ifauditing;
            }
        }

        /// <summary>
        /// 按基本信息类型查询基本信息
        /// </summary>
        /// <param name="dbname"></param>
        /// <returns></returns>
        [WebMethod]
        public IHashObject Search(string dbname, string usercodeOrfullname, string billtype)
        {
            string searchType = "";
            // Maps the kind to a search code: employee 1, btype 3 when billtype is "301" and 2
            // otherwise, stock 4, ptype 14. For example, dbname "btype" with billtype "301" gives
            // "3".
            switch (dbname)
            {
                case "employee": // 职员
                    searchType = "1";
                    break;
                case "btype": // 往来单位
                    if (billtype == "301")
                    {
                        searchType = "3";
                    }
                    else
                    {
                        searchType = "2";
                    }
                    break;
                case "stock": // 仓库
                    searchType = "4";
                    break;
                case "ptype": // 商品
                    searchType = "14";
                    break;
                default:
                    // An unknown kind reaches CheckError with a true condition and the message
                    // that no such base-info type exists.
                    AppUtils.CheckError(true, "无此基本信息类型！", "");
                    break;
            }

            return BillUtils.QueryBaseInfo(searchType, usercodeOrfullname);
        }

        /// <summary>
        /// 设置币种数据
        /// </summary>
        /// <returns></returns>
        protected IHashObjectList SetMoneyType()
        {
            IHashObjectList mmList = GetAccountCurrency();
            // Builds a row with six keys set to empty strings and inserts it at index 0, so the
            // returned list always begins with a blank choice.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("cid", "");
            dic.Add("usercode", "");
            dic.Add("fullname", "");
            dic.Add("Sysrow", "");
            dic.Add("basistype", "");
            dic.Add("rate", "");
            mmList.Insert(0, new HashObject(dic));
            return mmList;
        }

        /// <summary>
        /// 获取账户中的币种数据
        /// </summary>
        /// <returns></returns>
        protected IHashObjectList GetAccountCurrency()
        {
            IHashObjectList data;
            // The helper is disposed when the using block ends, after the currency list has been
            // read into data.
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                data=VoucherBillUtils.GetAccountCurrency(dbHelper);
            }

            return data;
        }
    }

    /// <summary>
    /// 销售订单转采购/通讯任务单服务参数
    /// </summary>
    [Serializable]
    public class FillLoadSaleOrderQueryParams
    {
        /// <summary>
        /// Set by the constructor from the page's billType and sent to the procedure as its second
        /// argument, after the user id.
        /// </summary>
        public string billType;    // 单据类型
        /// <summary>
        /// No code here changes orderState, reachDate, eTypeId, billcode, pTypeId, explain or
        /// comment, so these defaults are what the procedure receives.
        /// </summary>
        public string orderState = "4";//初始加载
        public string reachDate = ""; // 交货时间
        public string startDate = "";// 开始时间
        public string endDate = "";  // 截至时间
        public string stypeid = "";  //部门
        public string kTypeId = "";  //仓库
        public string dealbtypeid = "";//订货单位
        public string eTypeId = "";  //业务员
        public string billcode = ""; //单据编码
        public string pTypeId = "";  //商品
        public string explain = "";  //摘要说明
        public string comment = "";  //备注信息
        /// <summary>
        /// Receives the audit-flow count from IsExistsAuditingFlow.
        /// </summary>
        public int ifaudit = 0;  // 过滤审核状态
        // 期初,加载销售订单光源没有区分期初单据和非期初单据
        public int isini = 0;  // 过滤期初库存单据
        public string billproperty = ""; //智能开关，下单类型

        /// <summary>
        /// The default "0" is replaced by whatever the constructor receives, including null.
        /// </summary>
        public string cid = "0";
        public string areatypeid = "";
        public string checketypeid = "";

        /// <summary>
        /// Initialize passes 1 here. It is the last argument to the procedure.
        /// </summary>
        public int loadcomplete = 0;

    }

    /// <summary>
    /// 销售订单转采购/通讯任务单数据源（Web_BuyOrderIndexFromSaleOrder）
    /// </summary>
    [Serializable]
    public class BuyOrderLoadSaleOrderBillDataSource : XWDbPagerDataSource<FillLoadSaleOrderQueryParams>
    {
        /// <summary>
        /// 销售订单转采购/通讯 数据源
        /// </summary>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="billType">单据类型</param>
        /// <param name="ifaudit">投过审核状态</param>
        public BuyOrderLoadSaleOrderBillDataSource(string startDate,
                                         string endDate,
                                         string billType,
                                         int ifaudit,
                                         string dealbtypeid,
                                         string stypeid,
                                         int isini,
                                         string billproperty,
                                         string cid,
                                         string ktypeid,
                                         string areatypeid,
                                         string checketypeid,
                                         int loadcomplete)
            : base(UserInfo.ConnectionString)
        {
            // Copies each argument into the matching queryParams field; the constructor's ktypeid
            // goes to kTypeId.
            this.queryParams.startDate = startDate;
            this.queryParams.endDate = endDate;
            this.queryParams.billType = billType;
            this.queryParams.ifaudit = ifaudit;
            this.queryParams.dealbtypeid = dealbtypeid;
            this.queryParams.stypeid = stypeid;
            this.queryParams.isini = isini;
            this.queryParams.billproperty = billproperty;
            this.queryParams.cid = cid;
            this.queryParams.kTypeId = ktypeid;
            this.queryParams.areatypeid = areatypeid;
            this.queryParams.checketypeid = checketypeid;
            this.queryParams.loadcomplete = loadcomplete;
        }

        /// <summary>
        ///  执行存储过程 Web_BuyOrderIndexFromSaleOrder 返回DataTable 作为结果了集
        /// </summary>
        /// <param name="dbHelper">数据库操作</param>
        /// <returns>返回查询结果</returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Arguments are positional, starting with the user id and then the fields in this
            // order, so they must line up with the procedure's parameter list. Reordering either
            // side shifts every value after the change.
            return dbHelper.ExecuteProcedure("Web_BuyOrderIndexFromSaleOrder",
                                        UserInfo.UserID,
                                        queryParams.billType,
                                        queryParams.startDate,
                                        queryParams.endDate,
                                        queryParams.reachDate,
                                        queryParams.stypeid,
                                        queryParams.kTypeId,
                                        queryParams.dealbtypeid,
                                        queryParams.eTypeId,
                                        queryParams.billcode,
                                        queryParams.pTypeId,
                                        queryParams.explain,
                                        queryParams.comment,
                                        queryParams.orderState,
                                        queryParams.ifaudit,
                                        queryParams.isini,
                                        queryParams.billproperty,
                                        queryParams.cid,
                                        queryParams.areatypeid,
                                        queryParams.checketypeid,
                                        queryParams.loadcomplete);
        }
    }

    /// <summary>
    /// 销售订单转采购/通讯任务单服务参数
    /// </summary>
    [Serializable]
    public class FillLoadSaleOrderPtypeQueryParams
    {
        /// <summary>
        /// These defaults describe a detail source with no bill selected; the string "0" is the
        /// empty-result sentinel checked in DoQuery.
        /// </summary>
        public string nBillId = "0";
        public string loadcomplete = "1";
        public int billtype = -999;
    }

    /// <summary>
    /// 明细数据源(Web_BuyOrderLoadSaleOrderBill)
    /// </summary>
    [Serializable]
    public class FillLoadSaleOrderBillPTypeDs : XWDbPagerDataSource<FillLoadSaleOrderPtypeQueryParams>
    {
        public FillLoadSaleOrderBillPTypeDs(IHashObject param):base(UserInfo.ConnectionString)
        {
            // The nbillId and loadcomplete entries must exist and be non-null, because ToString is
            // called on them directly. billtype is read as an int and falls back to -999.
            this.queryParams.nBillId = param["nbillId"].ToString();
            this.queryParams.loadcomplete = param["loadcomplete"].ToString();
            this.queryParams.billtype = param.GetValue<int>("billtype", -999);
        }

        /// <summary>
        /// 执行存储过程 Web_BuyOrderLoadSaleOrderBill  返回业务单据明细记录
        /// </summary>
        /// <returns></returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // When no bill is selected, an empty table is returned without touching the database.
            if (queryParams.nBillId == "0") return new DataTable();
            // Unlike the header source, the parameters here are bound by name and the procedure is
            // then called with no positional values; the user id goes in as @chvOperatorID.
            dbHelper.AddParameter("@intBillNumberID", queryParams.nBillId);
            dbHelper.AddParameter("@loadcomplete", queryParams.loadcomplete);
            dbHelper.AddParameter("@chvOperatorID", UserInfo.UserID);
            dbHelper.AddParameter("@billtype", queryParams.billtype);

            return dbHelper.ExecuteProcedure("Web_BuyOrderLoadSaleOrderBill");
        }
    }
}
