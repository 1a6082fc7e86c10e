/*
 * Serves goods bill pages. On page load it either loads an existing bill or creates a new one,
 * then puts the bill, its type, its draft state, a grid read-only flag and the grid settings into
 * the page context. The web methods for new, load and save each open their own database helper and
 * pass it to the bill helper that a subclass builds. GoodsBillHelper is the base for those
 * helpers: it keeps the database helper it was given and runs the grid's goods lookups as stored
 * procedures, with the current operator added to the parameters.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 商品类单据的页面服务：打开时新建或载入单据，新建、载入、保存交给该单据的助手（CreateBillHelper）
    /// </summary>
    [NeedLogin]
    public abstract class GoodsBillService : PageService
    {
        /// <summary>该单据的助手</summary>
        protected abstract IGoodsBillHelper CreateBillHelper(DbHelper dbHelper);

        /// <summary>该单据的单据类型</summary>
        protected abstract int GetBillType();

        /// <summary>
        /// 页面参数有 billnumberid 时载入该单据，否则新建；已有的单据除了允许改的草稿（DraftReadOnly 为 0）表格只读；
        /// 另给出单据的设置（UserConfig）与是否显示账面数量
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // A missing or zero billnumberid means a new bill, and a negative value also goes to
            // NewBill.
            int billNumberId = PageParams.GetValue<int>("billnumberid", 0);
            IHashObject bill = billNumberId > 0 ? LoadBill(billNumberId) : NewBill();
            // A null result from LoadBill counts as a draft, and so does a bill that has no draft
            // field.
            bool draft = bill == null || bill.GetValue<int>("draft", 1) == 1;
            HashObject config = BillControlUtils.GetGridConfig();
            Context["bill"] = bill;
            Context["billtype"] = GetBillType();
            Context["ifDraft"] = draft;
            // The grid is read-only only for an existing bill, unless that bill is a draft and the
            // page passed DraftReadOnly "0". A new bill always gets "0". Example: billnumberid 12,
            // draft 1 and no DraftReadOnly gives "1"; the same bill with DraftReadOnly "0" gives
            // "0".
            Context["GridReadOnly"] = billNumberId > 0 && !(draft && PageParams.GetValue<string>("DraftReadOnly", string.Empty) == "0") ? "1" : "0";
            Context["UserConfig"] = config;
            // If the setting is absent, the account quantity is shown; any stored value other than
            // "1" hides it.
            Context["isAccountQtyVisible"] = BillControlUtils.GetGridConfigBool(config, "isaccountqtyvisible", "1", true);
        }

        /// <summary>新建单据</summary>
        [WebMethod]
        public IHashObject NewBill()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Each web method builds a fresh DbHelper and disposes it when the bill helper's
                // call returns. The helper created here therefore holds that DbHelper only for
                // this one call.
                return CreateBillHelper(dbHelper).NewBill();
            }
        }

        /// <summary>载入单据</summary>
        [WebMethod]
        public IHashObject LoadBill(int billNumberId)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                return CreateBillHelper(dbHelper).LoadBill(billNumberId);
            }
        }

        /// <summary>保存（及过账）单据，答过账的结果列表</summary>
        [WebMethod]
        public IHashObjectList SaveBill(IHashObject bill)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // The save runs on its own DbHelper. Whether it uses a transaction is decided
                // inside the bill helper's SaveBill.
                return CreateBillHelper(dbHelper).SaveBill(bill);
            }
        }
    }

    /// <summary>
    /// 商品类单据的助手：各单据实现新建、载入、保存；表格中商品的查询各以 Web_ 加其名的存储过程，参数取自所给的信息
    /// </summary>
    public abstract class GoodsBillHelper : IGoodsBillHelper
    {
        /// <summary>
        /// Set once by the constructor and used by every query below and by subclasses. The caller
        /// that created it decides its lifetime.
        /// </summary>
        protected DbHelper dbHelper;

        protected GoodsBillHelper(DbHelper dbHelper)
        {
            this.dbHelper = dbHelper;
        }

        public abstract IHashObject NewBill();

        public abstract IHashObject LoadBill(int billNumberId);

        public abstract IHashObjectList SaveBill(IHashObject bill);

        /// <summary>表格中一行商品的信息（单价、库存等）</summary>
        public virtual IHashObject GridQueryInfo(HashObject info)
        {
            // Returns null when the procedure returns no rows; otherwise it returns the first row.
            return FirstOf(Query("Web_GridQueryInfo", info));
        }

        /// <summary>按条码（录入码）查商品</summary>
        public virtual IHashObject QueryPtypeEntryCode(HashObject info)
        {
            return FirstOf(Query("Web_QueryPtypeEntryCode", info));
        }

        /// <summary>按条码（录入码）查商品及其扩展信息</summary>
        public virtual IHashObjectList QueryPtypeEntryCodeAndPtypeExt(HashObject info)
        {
            return Query("Web_QueryPtypeEntryCodeAndPtypeExt", info);
        }

        /// <summary>按所给的全部条件查商品</summary>
        public virtual IHashObjectList QueryPtypeBaseInfoByAllData(HashObject info)
        {
            return Query("Web_QueryPtypeBaseInfoByAllData", info);
        }

        /// <summary>
        /// Runs the named procedure with the caller's info as its parameters. OperatorID is always
        /// set to the logged-in user, overriding any OperatorID already in info.
        /// </summary>
        private IHashObjectList Query(string procedureName, HashObject info)
        {
            HashObject parameters = new HashObject(info);
            parameters["OperatorID"] = UserInfo.UserID;
            return dbHelper.ProcedureSelect(procedureName, parameters);
        }

        private static IHashObject FirstOf(IHashObjectList rows)
        {
            // An empty result gives null instead of an error, so callers of the single-row lookups
            // must handle null.
            return rows.Count == 0 ? null : rows[0];
        }
    }
}
