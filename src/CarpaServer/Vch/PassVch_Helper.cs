/*
 * Provides the shared steps for saving and posting a bill: converting the page's hash into a typed
 * Bill, header and detail checks, the bill index and auditing steps, and the writes for accounts,
 * brands, coupons and logs. Checks pass a failure condition and its message to
 * VchUtils.CheckError. Submitting for auditing ends the save by throwing PassVch_CheckException
 * with an auditingconfirm result. Each query adds its parameters to the shared dbHelper just
 * before it runs. BillIndexSave sets the id of a new bill, so steps that write by bill id must run
 * after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Carpa.Web.Script;
using CarpaServer.AutoSaveDraftBill;
using CarpaServer.Utils;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 过账的公共步骤：单据的校验（不通过时抛出 PassVch_CheckException）与单据各部分的保存，都在给定的 dbHelper（及其事务）上进行
    /// </summary>
    public class PassVch_Helper
    {
        /// <summary>
        /// Not created or disposed here; every check and write runs its SQL through this
        /// caller-owned helper.
        /// </summary>
        private readonly DbHelper dbHelper;
        /// <summary>
        /// The typed bill being saved. Some steps write back into it: CheckDeliveryBillDetailsKType
        /// fills in warehouses, BillIndexCalc fills in totals and the code, and BillIndexSave sets
        /// the new id.
        /// </summary>
        private readonly Bill bill;
        /// <summary>多品牌结算（单据哈希的 multbrand）</summary>
        private IList multLanvato;

        /// <summary>校验读取的设置</summary>
        public ParamBase paramBase;

        public PassVch_Helper(DbHelper dbHelper, Bill bill)
        {
            this.dbHelper = dbHelper;
            this.bill = bill;
        }

        #region 单据转换

        /// <summary>Hash单据-->强类型单据：表头按字段名，明细各行记下行号</summary>
        public static Bill Convert2Class(IHashObject hashBill)
        {
            Bill bill = new Bill();
            // Both the header fields and the Ext fields are read from the same hash.
            bill.FromHash(hashBill);
            bill.Ext.FromHash(hashBill);
            // The maker defaults to the bill's checke and, if that is empty too, to the logged-in
            // user.
            if (string.IsNullOrEmpty(bill.Ext.checkeID))
                bill.Ext.checkeID = string.IsNullOrEmpty(bill.checke) ? UserInfo.UserID : bill.checke;
            // Goods rows come from details, or from detailsout when details is absent. With
            // neither key present the list is empty, never null.
            bill.Details = DetailsOf(hashBill, "details") ?? DetailsOf(hashBill, "detailsout") ?? new List<Detail>();
            // Unlike Details, these stay null when the hash has no such key.
            bill.Details2 = DetailsOf(hashBill, "detailsin");
            bill.DetailsCombination = DetailsOf(hashBill, "detailscombination");
            bill.PromotConfig = Bill.ListOf<BillPromotConfig>(hashBill, "promotconfig");
            return bill;
        }

        private static IList<Detail> DetailsOf(IHashObject hashBill, string key)
        {
            // A key that is missing or does not hold a list gives null, which lets the caller fall
            // back to the next key.
            IList rows = hashBill.GetValue<object>(key, null) as IList;
            if (rows == null) return null;
            List<Detail> details = new List<Detail>();
            // Entries that are not dictionaries are skipped and do not take a row index.
            foreach (IDictionary<string, object> row in rows.OfType<IDictionary<string, object>>())
            {
                // The row index is the position among the kept rows, starting at 0. Messages show
                // it plus 1, so the third kept row appears as row [3].
                Detail detail = new Detail { __rowIndex = details.Count };
                detail.FromDic(row);
                detail.Ext.FromDic(row);
                details.Add(detail);
            }
            return details;
        }

        /// <summary>收付款账户：哈希的 multatype 为多账户各行；没有时，表头的账户收的是实收金额</summary>
        public void ConvertAtype(IHashObject hashBill, Bill bill)
        {
            IList<AtypeDetail> rows = Bill.ListOf<AtypeDetail>(hashBill, "multatype");
            // With a multatype list, rows whose account nid is 0 or less are dropped. Without the
            // list, a single row is made from the header account, but only when both the account
            // and the received amount are set. Example: nid 5 and totalInMoney 100 give one row of
            // 100.
            if (rows != null)
                bill.MultAtype = rows.Where(r => r.nid > 0).ToList();
            else if (bill.nid > 0 && bill.totalInMoney != 0)
                bill.MultAtype = new List<AtypeDetail> { new AtypeDetail { nid = bill.nid, total = bill.totalInMoney } };
            // Two or more accounts set ifmulaccount to 1. A single account leaves it unchanged.
            if (bill.MultAtype.Count > 1) bill.ifmulaccount = 1;
        }

        /// <summary>多品牌结算：哈希的 multbrand 各行</summary>
        public void ConvertLanvato(IHashObject hashBill, Bill bill)
        {
            // Kept as the raw list; items that are not hashes are skipped when saving. A missing
            // or non-list value leaves it null, and then both brand saves do nothing.
            multLanvato = hashBill.GetValue<object>("multbrand", null) as IList;
        }

        #endregion

        #region 表头校验

        /// <summary>当前操作员须是账套中有效的登录用户</summary>
        public static void CheckValidateAccount()
        {
            // A missing user id fails before any database call is made.
            VchUtils.CheckError(string.IsNullOrEmpty(UserInfo.UserID), "会话已丢失，请重新登录！");
            // Because this method is static, it opens and disposes its own helper instead of using
            // the instance's helper.
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                db.AddParameter("@etypeid", UserInfo.UserID);
                VchUtils.CheckError(db.SelectFirstRow("SELECT TOP 1 1 FROM LoginUser WHERE ETypeID=@etypeid") == null,
                    "[ {0} ] 不是一个有效的操作员，请重新登录！", UserInfo.UserID);
            }
        }

        /// <summary>单据索引：编号必录；经手人、部门是有效的末级职员、部门；启用分支机构时分支机构必录</summary>
        public void CheckBillIndex()
        {
            // An empty code is rejected only when UserConfig.IfBillCode requires bill codes.
            VchUtils.CheckError(string.IsNullOrEmpty(bill.billcode) && UserConfig.IfBillCode, "单据编号不能为空，请确认后重试！");
            // Each lookup runs only when the field is filled. SonNum = 0 excludes parent groups,
            // and Deleted = 0 excludes deleted entries.
            if (!string.IsNullOrEmpty(bill.etypeid))
                VchUtils.CheckError(FirstRow("SELECT TOP 1 TypeID FROM Employee WHERE SonNum = 0 AND Deleted = 0 AND TypeID = @typeid", bill.etypeid) == null,
                    "[ {0} ] 不是一个有效的内部职员！", bill.efullname);
            if (!string.IsNullOrEmpty(bill.dtypeid))
                VchUtils.CheckError(FirstRow("SELECT TOP 1 TypeID FROM Department WHERE SonNum = 0 AND Deleted = 0 AND TypeID = @typeid", bill.dtypeid) == null,
                    "[ {0} ] 不是一个有效的部门！", bill.dtypeid);
            // A branch is required only when SysData has branches enabled.
            VchUtils.CheckError(SysData.IfSType && string.IsNullOrEmpty(bill.stypeid), "录单时必须填写分支机构信息，请确认后重试！");
        }

        /// <summary>往来单位：单据上的往来单位是有效的末级往来单位（未删除）</summary>
        public void CheckIsiniBill()
        {
            // Both the bill's unit and the settlement unit are checked, skipping blank ones and
            // checking an id shared by both only once. The message uses bfullname for the bill
            // unit when it is set, and dealbname otherwise.
            foreach (string btypeid in new[] { bill.btypeid, bill.dealbtypeid }.Where(b => !string.IsNullOrEmpty(b)).Distinct())
                VchUtils.CheckError(FirstRow("SELECT TOP 1 TypeID FROM BType WHERE SonNum = 0 AND Deleted = 0 AND TypeID = @typeid", btypeid) == null,
                    "[ {0} ] 不是一个有效的往来单位，请确认后重试！", btypeid == bill.btypeid && !string.IsNullOrEmpty(bill.bfullname) ? bill.bfullname : bill.dealbname);
        }

        #endregion

        #region 明细校验

        /// <summary>商品：有效的末级库存商品（未停用）</summary>
        public void CheckDetailsPType(Detail detail)
        {
            // An empty goods id fails without a query. The query also rejects the id '00000'.
            VchUtils.CheckError(string.IsNullOrEmpty(detail.typeid)
                || FirstRow("SELECT TOP 1 TypeID FROM PType WHERE TypeID=@typeid AND SonNum=0 AND Deleted=0 AND TypeID <> '00000'", detail.typeid) == null,
                "单据第 [{0}] 行，[{1}]{2}不是一个有效的库存商品，请确认后重试！", detail.__rowIndex + 1, detail.usercode, detail.fullname);
        }

        /// <summary>数量须大于 0</summary>
        public void CheckQty(Detail detail)
        {
            // Zero and negative quantities both fail.
            VchUtils.CheckError(detail.qty <= 0, "单据明细第[{0}]行商品数量不能为0！", detail.__rowIndex + 1);
        }

        /// <summary>配送类单据的出、入仓库：行上没有时取表头的，两者都要有且不能相同</summary>
        public void CheckDeliveryBillDetailsKType(Detail detail)
        {
            // Fills the row's empty warehouses from the header, so later checks and saves see the
            // filled values.
            if (string.IsNullOrEmpty(detail.ktypeid)) detail.ktypeid = bill.ktypeidout;
            if (string.IsNullOrEmpty(detail.ktypeid2)) detail.ktypeid2 = bill.ktypeidin;
            VchUtils.CheckError(string.IsNullOrEmpty(detail.ktypeid) || string.IsNullOrEmpty(detail.ktypeid2), "单据第[{0}]行的出货仓库和入货仓库不能为空！", detail.__rowIndex + 1);
            // This runs after the empty check, so a row with both warehouses blank is reported by
            // that check.
            VchUtils.CheckError(detail.ktypeid == detail.ktypeid2, "单据第[{0}]行的出货仓库和入货仓库不能相同！", detail.__rowIndex + 1);
        }

        /// <summary>
        /// 新增列（批号、自由项、货位）：useCols 依次为启用批号、启用自由项、启用货位；启用货位时，有仓库的一方须选了货位（ktypeids 为出、入仓库）
        /// </summary>
        public void CheckDetailNewCol(Detail detail, bool[] useCols, string[] ktypeids)
        {
            // Only the third flag, cargo locations, is read here.
            if (!useCols[2]) return;
            // The out side passes if either OutCargoId or CargoId is above 0.
            VchUtils.CheckError(!string.IsNullOrEmpty(ktypeids[0]) && detail.OutCargoId <= 0 && detail.CargoId <= 0,
                "单据第[{0}]行商品【{1}】没有选择出货货位！", detail.__rowIndex + 1, detail.fullname);
            // The in side is checked only when a second warehouse is given, so with a one-element
            // array only the out side applies.
            VchUtils.CheckError(ktypeids.Length > 1 && !string.IsNullOrEmpty(ktypeids[1]) && detail.InCargoId <= 0,
                "单据第[{0}]行商品【{1}】没有选择入货货位！", detail.__rowIndex + 1, detail.fullname);
        }

        public void CheckDetailNewCol(Detail detail, bool[] useCols, string outKtypeid, string inKtypeid)
        {
            // Wraps the two warehouses into the array form. An empty in warehouse skips the
            // in-side check.
            CheckDetailNewCol(detail, useCols, new[] { outKtypeid, inKtypeid });
        }

        /// <summary>批号：启用批号时，行上的批号须在出货仓库的库存中</summary>
        public void CheckGoodNumber(Detail detail, bool useGoodsNumber)
        {
            // No check is made when batches are off or the row has no batch number.
            if (!useGoodsNumber || string.IsNullOrEmpty(detail.goodsnumber)) return;
            dbHelper.AddParameter("@ptypeid", detail.typeid);
            // Uses the row's ktypeid, which on delivery rows is the out warehouse once
            // CheckDeliveryBillDetailsKType has filled it in.
            dbHelper.AddParameter("@ktypeid", detail.ktypeid);
            dbHelper.AddParameter("@goodsnumber", detail.goodsnumber);
            VchUtils.CheckError(dbHelper.SelectFirstRow("SELECT TOP 1 1 FROM GOODSSTOCKS_QTY WHERE PtypeId=@ptypeid AND KtypeId=@ktypeid AND GoodsNumber=@goodsnumber") == null,
                "单据第[{0}]行商品【{1}】的批号 [{2}] 在仓库中不存在！", detail.__rowIndex + 1, detail.fullname, detail.goodsnumber);
        }

        /// <summary>来自要货申请的行：该申请单须还在</summary>
        public void CheckBillState(Detail detail)
        {
            // Rows not taken from an application, that is with an id of 0 or less, are skipped.
            if (detail.DeliveryApplyBillId <= 0) return;
            dbHelper.AddParameter("@billnumberid", detail.DeliveryApplyBillId);
            // Only whether the application row exists decides the outcome.
            VchUtils.CheckError(dbHelper.SelectFirstRow("SELECT BillState FROM PosAllotApplyBillIndex WHERE BillNumberId=@billnumberid") == null,
                "单据第[{0}]行的要货申请单不存在或已被删除，请确认后重试！", detail.__rowIndex + 1);
        }

        /// <summary>负库存：出货后该商品在出货仓库的库存为负时，返回提示；否则为空串</summary>
        public string CheckGridZero(Detail detail)
        {
            decimal stock = StockQty(detail);
            // Example: stock 5 and qty 8 leave -3, which gives the message; stock 5 and qty 5
            // leave 0, which gives an empty string.
            return stock - detail.qty < 0
                ? string.Format("库存数量为 {0}，本次出货 {1}，出货后库存为负数！", stock.ToQtyDisplay(), detail.qty.ToQtyDisplay())
                : string.Empty;
        }

        /// <summary>过账时不许出现负库存：出货后库存为负时报错</summary>
        public void CheckGridZeroInputLimit(Detail detail)
        {
            // Applies only when posting (flag 1); a draft may be saved with negative stock.
            if (bill.flag != 1) return;
            string error = CheckGridZero(detail);
            // Any non-empty message from CheckGridZero fails the row.
            VchUtils.CheckError(error != string.Empty, "单据第[{0}]行商品【{1}】{2}", detail.__rowIndex + 1, detail.fullname, error);
        }

        private decimal StockQty(Detail detail)
        {
            dbHelper.AddParameter("@ptypeid", detail.typeid);
            dbHelper.AddParameter("@ktypeid", detail.ktypeid);
            // Sums all batches of the goods in that warehouse.
            object qty = dbHelper.ExecuteScalerSQL("SELECT SUM(Qty) FROM GOODSSTOCKS_QTY WHERE PtypeId=@ptypeid AND KtypeId=@ktypeid");
            // With no rows SUM returns NULL, which is read as 0 stock.
            return qty == null || qty is DBNull ? 0 : Convert.ToDecimal(qty);
        }

        /// <summary>序列号：管理序列号的商品（ifserial 为 1）须录序列号，个数与数量一致</summary>
        public void CheckSeriaDetails(Detail detail)
        {
            // The default rule: serials are required and their count must match the quantity.
            CheckSeriaDetails(detail, true, false);
        }

        /// <param name="matchQty">序列号个数须与数量一致</param>
        /// <param name="allowEmpty">可以不录序列号</param>
        public void CheckSeriaDetails(Detail detail, bool matchQty, bool allowEmpty)
        {
            // Skipped unless the goods has ifserial "1" and serial management is on.
            if (detail.ifserial != "1" || !UserConfig.mngSerial) return;
            // Serials may be separated by commas, full-width commas or newlines, and empty pieces
            // are dropped, so "A,,B\n" counts as 2.
            string[] serials = (detail.serial ?? string.Empty).Split(new[] { ',', '，', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            VchUtils.CheckError(serials.Length == 0 && !allowEmpty, "单据第[{0}]行商品【{1}】没有录入序列号！", detail.__rowIndex + 1, detail.fullname);
            // The count is compared with the absolute quantity, so a row with qty -2 needs 2
            // serials. A fractional quantity such as 1.5 can never match.
            VchUtils.CheckError(matchQty && serials.Length > 0 && serials.Length != Math.Abs(detail.qty),
                "单据第[{0}]行商品【{1}】的序列号个数与数量不一致！", detail.__rowIndex + 1, detail.fullname);
        }

        #endregion

        #region 会员

        /// <summary>会员卡：单据上有会员卡时，须是未删除、未停用、未挂失的卡</summary>
        public void CheckVipCardNo()
        {
            // No card on the bill means no check.
            if (bill.Ext.vipCardID <= 0) return;
            IHashObject card = VipCard();
            // Reads the card's state from Deleted: 1 is deleted, 2 is disabled, 3 is lost, and any
            // other value passes.
            string deleted = card == null ? null : Convert.ToString(card["deleted"]);
            // A missing card fails here, before any state check runs.
            VchUtils.CheckError(card == null, "无效会员卡号或该卡的发卡人不在您的管辖权限范围内!");
            VchUtils.CheckError(deleted == "1", "该会员卡已被删除！");
            VchUtils.CheckError(deleted == "2", "该会员卡已被停用！");
            VchUtils.CheckError(deleted == "3", "该会员卡已被挂失！");
        }

        /// <summary>会员储值收款：须是储值卡；checkBalance 时储值余额须够 money</summary>
        public void CheckVipCz(bool checkBalance, decimal money)
        {
            // Applies only when the bill pays from stored value.
            if (!bill.IsUseVipCz) return;
            IHashObject card = VipCard();
            // A missing card fails here, before the balance check reads it.
            VchUtils.CheckError(card == null || Convert.ToString(card["iscz"]) != "1", "该会员卡非储值会员卡！");
            // The balance is checked only when checkBalance is true. Example: a balance of 80
            // against a money value of 100 fails.
            VchUtils.CheckError(checkBalance && card.GetValue<decimal>("czyemoney", 0) < money, "会员卡储值余额不足，请确认后重试！");
        }

        private IHashObject VipCard()
        {
            // The card id comes from the bill's Ext, not from a parameter.
            dbHelper.AddParameter("@vipcardid", bill.Ext.vipCardID);
            return dbHelper.SelectFirstRow("SELECT Deleted, IsCz, CzyeMoney FROM nVipCardSign WHERE VipCardID=@vipcardid");
        }

        #endregion

        #region 单据索引与审核

        /// <summary>单据索引：汇总数量、金额（哈希中没有时取明细之和）；编号为空时按编号规则生成</summary>
        public void BillIndexCalc()
        {
            // A total of zero, whether missing or really 0, is recomputed from the rows. Example:
            // row quantities 2 and 3 give 5.
            if (bill.Ext.totalQty == 0) bill.Ext.totalQty = bill.Details.Sum(d => d.qty);
            if (bill.Ext.totalMoney == 0) bill.Ext.totalMoney = bill.Details.Sum(d => d.total);
            // A code is generated only when none was entered and codes are required; otherwise an
            // empty code is passed on to the index.
            if (string.IsNullOrEmpty(bill.billcode) && UserConfig.IfBillCode)
            {
                HashObject hash = new HashObject();
                hash["billtype"] = bill.billtype;
                hash["billdate"] = bill.billdate;
                hash["stypeid"] = bill.stypeid;
                hash["billnumberid"] = bill.billnumberid;
                hash["etypeid"] = bill.etypeid;
                hash["dtypeid"] = bill.dtypeid;
                hash["ktypeidin"] = bill.ktypeidin;
                // The billcode is read from the generator's answer, and becomes empty if the
                // answer has none.
                bill.billcode = AppServerUtils.GetNewBillCode(hash).GetValue<string>("billcode", string.Empty);
            }
        }

        /// <summary>保存商品类单据的索引：新单以 Gp_InsertBillIndex 建，草稿以 Gp_UpdateBillIndex 改；回填单据内码，记操作日志</summary>
        public void BillIndexSave()
        {
            dbHelper.AddParameter("@BillDate", bill.billdate);
            dbHelper.AddParameter("@BillCode", bill.billcode);
            dbHelper.AddParameter("@BillType", bill.billtype);
            dbHelper.AddParameter("@STypeId", bill.stypeid);
            dbHelper.AddParameter("@DTypeID", bill.dtypeid);
            dbHelper.AddParameter("@ETypeID", bill.etypeid);
            dbHelper.AddParameter("@BTypeId", bill.btypeid);
            dbHelper.AddParameter("@DealBTypeID", bill.dealbtypeid);
            dbHelper.AddParameter("@OutKTypeId", bill.ktypeidout);
            dbHelper.AddParameter("@InKTypeId", bill.ktypeidin);
            dbHelper.AddParameter("@Cid", bill.cid);
            dbHelper.AddParameter("@Rate", bill.rate);
            dbHelper.AddParameter("@TotalQty", bill.Ext.totalQty);
            dbHelper.AddParameter("@TotalMoney", bill.Ext.totalMoney);
            dbHelper.AddParameter("@NTotalMoney", bill.ntotalmoney);
            dbHelper.AddParameter("@TotalInMoney", bill.totalInMoney);
            dbHelper.AddParameter("@NTotalInMoney", bill.ntotalinmoney);
            dbHelper.AddParameter("@IfMulAccount", bill.ifmulaccount);
            // An account of 0 is sent as an empty string.
            dbHelper.AddParameter("@ATypeId", bill.nid == 0 ? "" : bill.nid.ToString());
            dbHelper.AddParameter("@ATypeId1", bill.AtypeId1);
            dbHelper.AddParameter("@CostSale", bill.costsale);
            dbHelper.AddParameter("@Comment", bill.comment);
            dbHelper.AddParameter("@Explain", bill.explain);
            dbHelper.AddParameter("@Maker", bill.Ext.checkeID);
            dbHelper.AddParameter("@IsIni", bill.isini);
            // Posting (flag 1) saves the bill as a non-draft; any other flag keeps it a draft.
            dbHelper.AddParameter("@Draft", bill.flag == 1 ? 0 : 1);
            dbHelper.AddParameter("@VipCardID", bill.Ext.vipCardID);
            dbHelper.AddParameter("@Checke", UserInfo.UserID);
            string procedureName = "Gp_InsertBillIndex";
            // An existing id switches to the update procedure and adds the id and the editor.
            if (bill.billnumberid > 0)
            {
                dbHelper.AddParameter("@BillNumberID", bill.billnumberid);
                dbHelper.AddParameter("@updateE", UserInfo.UserID);
                procedureName = "Gp_UpdateBillIndex";
            }
            int result = 0;
            try
            {
                result = dbHelper.ExecuteReturnValueProcedure(procedureName);
            }
            catch (Exception e)
            {
                // A database error becomes this user message, with the original exception
                // attached.
                CheckSystemExceptionError(true, e, "系统创建单据索引失败，请确认后重试！");
            }
            // A negative result is an error code. The first matching check below stops the save,
            // and a code not listed falls through to the generic message that shows the number.
            if (result < 0)
            {
                // -1 is the trial limit when the bill is new, but means an already-posted draft
                // when the bill exists.
                VchUtils.CheckError(result == -1 && bill.billnumberid <= 0, "您现在正在使用的是试用版，只被允许做200张演示单据，请向任我行公司或其当地代理商申请升级更换正版！");
                VchUtils.CheckError(result == -1, "本张草稿已经过账，请确认后重试!");
                // For an opening bill, -2 skips this message and reaches the generic one at the
                // end.
                VchUtils.CheckError(result == -2 && bill.isini != 1, "录单日期小于本期开始日期，不能保存！");
                VchUtils.CheckError(result == -6 || result == -7, "这是一张无效或者是被删除了的草稿单据，请确认后重试！");
                VchUtils.CheckError(result == -8, "期初单据录单日期大于本期开始日期，不能保存！");
                VchUtils.CheckError(result == -9, "系统数据库中已经存在与 [ {0} ] 相同编号的单据，不允许保存！", bill.billcode);
                VchUtils.CheckError(result == -102, "您的激活账套总数已超出限制,请与您的系统管理员联系！");
                // Any negative code not handled above ends here and fails with its number.
                VchUtils.CheckError(true, "创建单据索引失败，请确认后重试！ {0}", result);
            }
            // An update is logged under the current user. A new bill takes the returned value as
            // its id and is logged under the maker.
            if (bill.billnumberid > 0)
                InsertOperateLog(UserInfo.UserID, "修改");
            else
            {
                // The insert procedure's return value becomes the bill id that later steps write
                // by.
                bill.billnumberid = result;
                InsertOperateLog(bill.Ext.checkeID, "制单");
            }
        }

        /// <summary>该单据类型在本分支机构设了启用的审核流程</summary>
        public bool IsHaveAuditing()
        {
            dbHelper.AddParameter("@billtype", bill.billtype);
            // Uses the bill's branch, then the user's branch, and finally an empty string.
            dbHelper.AddParameter("@stypeid", string.IsNullOrEmpty(bill.stypeid) ? UserInfo.StypeID ?? string.Empty : bill.stypeid);
            // Only flows with IfUse = 1 count.
            return dbHelper.SelectFirstRow("SELECT TOP 1 1 FROM AuditingFlowSet WHERE BillType=@billtype AND StypeID=@stypeid AND IfUse=1") != null;
        }

        /// <summary>
        /// 需要审核的单据：交审核（GP_AddDataToAuditingBill），以 auditingconfirm 的结果告诉页面单据已保存并交审核（事务照常提交）
        /// </summary>
        public void CheckBillNeedAuditing(bool submit)
        {
            // This reads the bill's IsHaveAuditing flag, not the IsHaveAuditing query method
            // above, and does nothing unless submit is also true.
            if (!bill.IsHaveAuditing || !submit) return;
            dbHelper.AddParameter("@BillNumberId", bill.billnumberid);
            dbHelper.AddParameter("@BillIndexType", 2);
            dbHelper.AddParameter("@OperatorETypeID", UserInfo.UserID);
            int result = dbHelper.ExecuteReturnValueProcedure("GP_AddDataToAuditingBill");
            // -2 means the bill was already submitted; any other non-zero value is a generic
            // failure.
            VchUtils.CheckError(result == -2, "该单据已经提交审核，不能重复提交，请确认后重试！");
            VchUtils.CheckError(result != 0, "该单据提交审核失败！请确认后重试！");
            IHashObject confirm = CreateOkResult();
            confirm["type"] = "auditingconfirm";
            confirm["message"] = string.Format("编号为：{0} 的单据已保存，并已提交审核！", bill.billcode);
            // The exception carries the confirm result, so the steps after this call are not run
            // for a bill sent to auditing.
            throw new PassVch_CheckException(confirm);
        }

        /// <summary>过账（flag 为 1）：Gp_Auditing 记账，返回非 0 时报错</summary>
        public void Auditing()
        {
            // A draft is saved without posting.
            if (bill.flag != 1) return;
            dbHelper.AddParameter("@nBillID", bill.billnumberid);
            dbHelper.AddParameter("@intBillType", bill.billtype);
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            int result = dbHelper.ExecuteReturnValueProcedure("Gp_Auditing");
            // 3 means the books are not opened; any other non-zero value fails with its code.
            VchUtils.CheckError(result == 3, "系统还没有开账，不能过账！");
            VchUtils.CheckError(result != 0, "单据过账失败，请确认后重试！ {0}", result);
        }

        /// <summary>记操作日志（BillOperateLog）</summary>
        public void InsertOperateLog(string etypeid, string operateType)
        {
            HttpContext context = HttpContext.Current;
            dbHelper.AddParameter("@billnumberid", bill.billnumberid);
            dbHelper.AddParameter("@operatetype", operateType);
            dbHelper.AddParameter("@etypeid", etypeid);
            // Outside a web request the IP is stored as an empty string.
            dbHelper.AddParameter("@ip", context == null ? string.Empty : context.Request.UserHostAddress ?? string.Empty);
            dbHelper.AddParameter("@billcode", bill.billcode);
            dbHelper.AddParameter("@billdate", bill.billdate);
            dbHelper.AddParameter("@btypeid", bill.btypeid);
            dbHelper.AddParameter("@ntotalmoney", bill.ntotalmoney);
            dbHelper.AddParameter("@billtype", bill.billtype);
            // OperateTime comes from the database clock and ifcheck is always 't'.
            dbHelper.ExecuteNonQuerySQL("INSERT INTO BillOperateLog(billnumberid,operatetype,etypeid,OperateTime,ip,billcode,billdate,ifcheck,btypeid,ntotalmoney,billtype) values(@billnumberid,@operatetype,@etypeid,GETDATE(),@ip,@billcode,@billdate,'t',@btypeid,@ntotalmoney,@billtype)");
        }

        /// <summary>保存单据编号的种子（GP_SaveBillCode_Seed）</summary>
        public void SaveSeed()
        {
            dbHelper.AddParameter("@intBillNumberID", bill.billnumberid);
            dbHelper.AddParameter("@dBillDate", bill.billdate);
            dbHelper.AddParameter("@intBillType", bill.billtype);
            dbHelper.AddParameter("@strBillCode", bill.billcode);
            dbHelper.ExecuteNonQueryProcedure("GP_SaveBillCode_Seed");
        }

        /// <summary>期初的券单据：记下未结算的数量、金额（Gp_UpdateIniCouponBillJs）</summary>
        public void UpdateIniCouponBillJs(decimal totalQty, decimal completeQty, decimal totalMoney, decimal completeTotal)
        {
            // Applies only to opening bills.
            if (bill.isini != 1) return;
            dbHelper.AddParameter("@BillNumberID", bill.billnumberid);
            dbHelper.AddParameter("@BillType", bill.billtype);
            dbHelper.AddParameter("@TotalQty", totalQty);
            dbHelper.AddParameter("@CompleteQty", completeQty);
            dbHelper.AddParameter("@TotalMoney", totalMoney);
            dbHelper.AddParameter("@CompleteTotal", completeTotal);
            dbHelper.ExecuteNonQueryProcedure("Gp_UpdateIniCouponBillJs");
        }

        /// <summary>退货单过账后回写原单的退货数量（GP_UpdateOMBackBillQty）</summary>
        public void UpdateOMBackBillQty(int billnumberid)
        {
            dbHelper.AddParameter("@BillNumberID", billnumberid);
            dbHelper.AddParameter("@BillType", bill.billtype);
            dbHelper.ExecuteNonQueryProcedure("GP_UpdateOMBackBillQty");
        }

        /// <summary>单据的自定义列</summary>
        public void CustomColumnsSave(IHashObject hashBill)
        {
            // Header custom columns are saved first, then the detail custom columns.
            AutoCustomData.CustomBillColumnsSave(hashBill, dbHelper, bill);
            AutoCustomData.CustomBillDetailColumnsSave(hashBill, bill, dbHelper);
        }

        #endregion

        #region 多账户、多品牌、优惠券

        /// <summary>多账户收付款（BillMulAccount）</summary>
        public void SaveMultAtype()
        {
            dbHelper.AddParameter("@billnumberid", bill.billnumberid);
            dbHelper.AddParameter("@billtype", bill.billtype);
            // Old rows are deleted first, so saving again replaces the accounts. An empty
            // MultAtype leaves no rows.
            dbHelper.ExecuteNonQuerySQL("DELETE FROM BillMulAccount WHERE BillNumberId=@billnumberid AND BillType=@billtype");
            foreach (AtypeDetail atype in bill.MultAtype)
            {
                // All of the row's parameters, including the bill keys, are added again before
                // each insert.
                AddAtypeParameters(atype);
                dbHelper.ExecuteNonQuerySQL("INSERT INTO BillMulAccount(BillNumberId,BillType,ATypeID,Total,Comment,VipCardID,TradeNo,PayType,yhType,CouponCode,VipTotal) VALUES(@billnumberid,@billtype,@atypeid,@total,@comment,@vipcardid,@tradeno,@paytype,@yhtype,@couponcode,@viptotal)");
            }
        }

        /// <summary>草稿的多账户收付款（BillMulAccountAutoDraft，按草稿编号）</summary>
        public void SaveMultAtypeAutoBill()
        {
            // These draft rows are keyed by billguid and type, not by bill id.
            dbHelper.AddParameter("@billguid", bill.billguid);
            dbHelper.AddParameter("@billtype", bill.billtype);
            // Old draft rows are deleted even when MultAtype is empty.
            dbHelper.ExecuteNonQuerySQL("DELETE FROM BillMulAccountAutoDraft WHERE BillGuid=@billguid AND BillType=@billtype");
            foreach (AtypeDetail atype in bill.MultAtype)
            {
                // The guid is added again before each insert, along with the account parameters.
                dbHelper.AddParameter("@billguid", bill.billguid);
                AddAtypeParameters(atype);
                dbHelper.ExecuteNonQuerySQL("INSERT INTO BillMulAccountAutoDraft(BillGuid,BillNumberId,BillType,ATypeID,Total,Comment,VipCardID,TradeNo,PayType,yhType,CouponCode,VipTotal) VALUES(@billguid,@billnumberid,@billtype,@atypeid,@total,@comment,@vipcardid,@tradeno,@paytype,@yhtype,@couponcode,@viptotal)");
            }
        }

        /// <summary>
        /// Binds the bill keys together with one account row's fields for a single insert.
        /// </summary>
        private void AddAtypeParameters(AtypeDetail atype)
        {
            dbHelper.AddParameter("@billnumberid", bill.billnumberid);
            dbHelper.AddParameter("@billtype", bill.billtype);
            dbHelper.AddParameter("@atypeid", atype.nid);
            dbHelper.AddParameter("@total", atype.total);
            dbHelper.AddParameter("@comment", atype.comment);
            dbHelper.AddParameter("@vipcardid", atype.vipcardid);
            dbHelper.AddParameter("@tradeno", atype.tradeno);
            dbHelper.AddParameter("@paytype", atype.paytype);
            dbHelper.AddParameter("@yhtype", atype.yhtype);
            dbHelper.AddParameter("@couponcode", atype.couponcode);
            dbHelper.AddParameter("@viptotal", atype.viptotal);
        }

        /// <summary>多品牌结算（BillMulBrand）</summary>
        public void SaveMultLanvato()
        {
            // When no brand list came in, nothing is deleted, so the brand rows already saved stay
            // as they are.
            if (multLanvato == null) return;
            dbHelper.AddParameter("@billnumberid", bill.billnumberid);
            dbHelper.AddParameter("@billtype", bill.billtype);
            dbHelper.ExecuteNonQuerySQL("DELETE FROM BillMulBrand WHERE BillNumberId=@billnumberid AND BillType=@billtype");
            // Items that are not hashes are skipped.
            foreach (IHashObject brand in multLanvato.OfType<IHashObject>())
            {
                AddLanvatoParameters(brand);
                dbHelper.ExecuteNonQuerySQL("INSERT INTO BillMulBrand(BillNumberId,BillType,STypeID,BTypeID,LanvatoTypeID,Cid,Rate,TaxTotal,NTaxTotal,PreferenceMoney,NPreferenceMoney,TotalInMoney,NTotalInMoney,isIni) VALUES(@billnumberid,@billtype,@stypeid,@btypeid,@lanvatotypeid,@cid,@rate,@taxtotal,@ntaxtotal,@preferencemoney,@npreferencemoney,@totalinmoney,@ntotalinmoney,@isini)");
            }
        }

        /// <summary>草稿的多品牌结算（BillMulBrandAutoDraft，按草稿编号）</summary>
        public void SaveMultLanvatoAutoBill()
        {
            // As with SaveMultLanvato, a missing list leaves the existing draft brand rows
            // untouched.
            if (multLanvato == null) return;
            dbHelper.AddParameter("@billguid", bill.billguid);
            dbHelper.AddParameter("@billtype", bill.billtype);
            dbHelper.ExecuteNonQuerySQL("DELETE FROM BillMulBrandAutoDraft WHERE BillGuid=@billguid AND BillType=@billtype");
            foreach (IHashObject brand in multLanvato.OfType<IHashObject>())
            {
                dbHelper.AddParameter("@billguid", bill.billguid);
                AddLanvatoParameters(brand);
                dbHelper.ExecuteNonQuerySQL("INSERT INTO BillMulBrandAutoDraft(BillGuid,BillNumberId,BillType,STypeID,BTypeID,LanvatoTypeID,Cid,Rate,TaxTotal,NTaxTotal,PreferenceMoney,NPreferenceMoney,TotalInMoney,NTotalInMoney,isIni) VALUES(@billguid,@billnumberid,@billtype,@stypeid,@btypeid,@lanvatotypeid,@cid,@rate,@taxtotal,@ntaxtotal,@preferencemoney,@npreferencemoney,@totalinmoney,@ntotalinmoney,@isini)");
            }
        }

        private void AddLanvatoParameters(IHashObject brand)
        {
            dbHelper.AddParameter("@billnumberid", bill.billnumberid);
            dbHelper.AddParameter("@billtype", bill.billtype);
            dbHelper.AddParameter("@stypeid", bill.stypeid);
            // Falls back to the settlement unit when the bill has no unit.
            dbHelper.AddParameter("@btypeid", string.IsNullOrEmpty(bill.btypeid) ? bill.dealbtypeid : bill.btypeid);
            dbHelper.AddParameter("@lanvatotypeid", brand.GetValue<string>("lanvatotypeid", string.Empty));
            dbHelper.AddParameter("@cid", bill.cid);
            dbHelper.AddParameter("@rate", bill.rate);
            // A missing amount is saved as 0, and a missing lanvatotypeid as an empty string.
            foreach (string name in new[] { "taxtotal", "ntaxtotal", "preferencemoney", "npreferencemoney", "totalinmoney", "ntotalinmoney" })
                dbHelper.AddParameter("@" + name, brand.GetValue<decimal>(name, 0));
            dbHelper.AddParameter("@isini", bill.isini);
        }

        /// <summary>草稿使用的优惠券（Coupon_BillUsedAutoDraft）：单据的 couponinfo 中的各编号</summary>
        public void SaveCouponInfoAutoDraft()
        {
            dbHelper.AddParameter("@billguid", bill.billguid);
            dbHelper.AddParameter("@billtype", bill.billtype);
            // Old coupon rows are deleted even when couponinfo is empty.
            dbHelper.ExecuteNonQuerySQL("DELETE FROM Coupon_BillUsedAutoDraft WHERE BillGuid=@billguid AND BillType=@billtype");
            // Codes are split on commas and empty pieces are dropped. Example: "C1,,C2" saves two
            // rows.
            foreach (string code in (bill.couponinfo ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                dbHelper.AddParameter("@billguid", bill.billguid);
                dbHelper.AddParameter("@billtype", bill.billtype);
                dbHelper.AddParameter("@couponcode", code);
                dbHelper.ExecuteNonQuerySQL("INSERT INTO Coupon_BillUsedAutoDraft(BillGuid,BillType,CouponCode) VALUES(@billguid,@billtype,@couponcode)");
            }
        }

        #endregion

        #region 结果

        /// <summary>条件成立时以该提示中止过账，原来的异常随之记入日志</summary>
        public void CheckSystemExceptionError(bool condition, Exception exception, string message)
        {
            VchUtils.CheckError(condition, exception, message);
        }

        /// <summary>保存成功的结果</summary>
        public IHashObject CreateOkResult()
        {
            // Used for the normal result and, with its type changed, for the auditing confirm.
            IHashObject result = new HashObject();
            result["type"] = "ok";
            result["checke"] = bill.checke;
            result["comment"] = bill.comment;
            result["billnumberid"] = bill.billnumberid;
            result["billcode"] = bill.billcode;
            // The message says posted for flag 1 and saved otherwise, followed by any okResultMsg
            // on a new line.
            result["message"] = string.Format("编号为：{0} 的单据{1}成功！", bill.billcode, bill.flag == 1 ? "过账" : "保存")
                + (string.IsNullOrEmpty(bill.Ext.okResultMsg) ? string.Empty : "\n" + bill.Ext.okResultMsg);
            return result;
        }

        /// <summary>结果包成列表交给页面</summary>
        public HashObjectList CreateResultList(IHashObject result)
        {
            // The page receives the result as a one-item list.
            HashObjectList list = new HashObjectList();
            list.Add(result);
            return list;
        }

        #endregion

        private IHashObject FirstRow(string sql, string typeid)
        {
            // Every lookup binds the id as @typeid, so each SQL string passed here must use that
            // name.
            dbHelper.AddParameter("@typeid", typeid);
            return dbHelper.SelectFirstRow(sql);
        }
    }
}
