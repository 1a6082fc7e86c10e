/*
 * Runs the shared validate-and-save flow for goods bills inside one database transaction. Pass
 * turns the hash into a Bill, builds a PassVch_Helper and a ParamBase on a new DbHelper, then
 * calls the check, save and posting steps in a fixed order; subclasses change the flow by
 * overriding the virtual steps. A PassVch_CheckException is turned into a result list that is
 * returned, while any other exception rolls back and is rethrown. The SMS methods at the end only
 * forward to PassVchCoupon.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Carpa.Web.Common;
using Carpa.Web.Script;
using CarpaServer.Coupon;
using CarpaServer.Vch.NewVch.Utils;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 商品类单据验证及保存的父类：Pass 把单据哈希转成 Bill，依次校验、保存、过账，再提交或回滚事务；自定义业务请重载各步骤
    /// </summary>
    public abstract class PassVch
    {
        /// <summary>
        /// 通用数据库访问对象
        /// </summary>
        protected DbHelper dbHelper;
        /// <summary>
        /// paramBase, bill, temphashBill and utils are set only inside Pass, so the steps below,
        /// and the public CheckComment, depend on Pass having set them first.
        /// </summary>
        protected ParamBase paramBase = null;
        protected Bill bill = null;
        protected IHashObject temphashBill = null;
        protected PassVch_Helper utils = null;

        /// <summary>
        /// 瞬时值：刚保存的单据，保存后据此发短信
        /// </summary>
        [ThreadStatic]
        public static Bill passbill = null;

        /// <summary>
        /// 通用的保存单据的方法
        /// </summary>
        /// <param name="hashBill">单据数据，hash类型数据</param>
        /// <returns>结果列表，其中 type 为 ok 表示保存成功，message 为提示</returns>
        public HashObjectList Pass(IHashObject hashBill)
        {
            // Keeps the raw hash so overriding steps can read fields that Convert2Class does not
            // map.
            temphashBill = hashBill;
            // The stopwatch is looked up by the current user's ID; the lap started here is stopped
            // in the finally block.
            StopWatchLog watch = StopWatchLog.GetStopWatch(UserInfo.UserID);
            watch.StartLap("PassNormalBill()");
            using (dbHelper = AppUtils.CreateDbHelper())
            {
                bill = Convert2Class(hashBill);
                // passbill is thread-static, so the copy that Save later uses for the SMS is the
                // one set by this thread's Pass call; both objects come from the same hash through
                // the overridable Convert2Class.
                passbill = Convert2Class(hashBill);
                // The helper shares this dbHelper and bill, so its queries run on the same
                // connection and inside the transaction begun below.
                utils = new PassVch_Helper(dbHelper, bill);
                utils.ConvertAtype(hashBill, bill);
                // The multi-brand conversion runs only when the hash has a multbrand key, whatever
                // its value.
                if (hashBill.ContainsKey("multbrand"))
                    utils.ConvertLanvato(hashBill, bill);
                paramBase = new ParamBase(dbHelper);
                // paramBase must be given to the helper before any helper step runs.
                utils.paramBase = paramBase;
                // This is computed before BeginTransaction, so its query runs outside the
                // transaction.
                bill.IsHaveAuditing = utils.IsHaveAuditing();
                // Every step from CheckValidateAccount to Auditing runs in this one transaction.
                dbHelper.BeginTransaction();
                try
                {
                    CheckValidateAccount();
                    CheckBillIndex();
                    utils.CheckIsiniBill();
                    CheckDetails();
                    utils.BillIndexCalc();
                    CheckBillEnd();
                    // The licence check runs only when flag is 1 and SysData.postingparameter is
                    // 0; for example, flag 0 skips it.
                    if (bill.flag == 1 && SysData.postingparameter == 0)
                        CheckLicence();
                    Save();
                    Auditing();
                    // Commit only if a transaction is still open at this point.
                    if (dbHelper.HasBegunTransaction)
                        dbHelper.CommitTransaction();
                    return utils.CreateResultList(utils.CreateOkResult());
                }
                catch (Exception ex)
                {
                    watch.HasException = true;
                    // Only PassVch_CheckException carries a result for the page; every other
                    // exception type takes the rethrow path.
                    PassVch_CheckException checkException = ex as PassVch_CheckException;
                    if (checkException == null)
                    {
                        if (dbHelper.HasBegunTransaction)
                            dbHelper.RollbackTransaction();
                        // A bare throw keeps the original stack trace.
                        throw;
                    }
                    IHashObject result = checkException.Result;
                    if (dbHelper.HasBegunTransaction)
                    {
                        //提交审核的确认：单据已保存
                        if ((string)result["type"] == "auditingconfirm")
                            dbHelper.CommitTransaction();
                        else
                            dbHelper.RollbackTransaction();
                    }
                    // Only check exceptions that wrap an inner exception are logged; plain check
                    // failures just return their result.
                    if (ex.InnerException != null)
                        WebUtils.LogError("Pass Error", ex);
                    // The original hash is put into the result so the page receives the submitted
                    // bill back with the message.
                    result["bill"] = hashBill;
                    return utils.CreateResultList(result);
                }
                finally
                {
                    // Runs on every path: normal return, returned check result and rethrow.
                    watch.StopLap("PassNormalBill()");
                }
            }
        }

        /// <summary>
        /// Hash单据-->强类型单据
        /// </summary>
        protected virtual Bill Convert2Class(IHashObject hashBill)
        {
            return PassVch_Helper.Convert2Class(hashBill);
        }

        /// <summary>
        /// 检查当前操作员
        /// </summary>
        protected virtual void CheckValidateAccount()
        {
            PassVch_Helper.CheckValidateAccount();
        }

        /// <summary>
        /// 检查单据索引
        /// </summary>
        protected virtual void CheckBillIndex()
        {
            utils.CheckBillIndex();
        }

        /// <summary>
        /// 检查单据明细：表格中要有数据
        /// </summary>
        protected virtual void CheckDetails()
        {
            // Fails when Details is empty; otherwise sets IsUseVipCz when any line in MultAtype
            // uses the member-storage account.
            VchUtils.CheckError(bill.Details.Count == 0, "单据表格中没有数据需要保存！");
            foreach (AtypeDetail atype in bill.MultAtype)
                if (atype.nid == AccountStr.MemberStorage)
                    bill.IsUseVipCz = true;
        }

        /// <summary>
        /// 单据最后的检查：摘要，以及人民币单据的原币与本币须一致
        /// </summary>
        protected virtual void CheckBillEnd()
        {
            CheckComment();
            // Fails when rate is 1 and the two totals differ, e.g. rate 1 with totalmoney 100 and
            // ntotalmoney 99.5; with any other rate, differing totals pass.
            VchUtils.CheckError(bill.rate == 1 && bill.totalmoney != bill.ntotalmoney, "单据币种为人民币,但原币合计与本币合计不等,不能保存.");
        }

        /// <summary>
        /// 摘要为空且设了自动生成时，生成摘要
        /// </summary>
        public void CheckComment()
        {
            // The base AutoCreateComment returns an empty string, so without an override the
            // comment stays empty even when AutoCreateResume is set.
            if (string.IsNullOrEmpty(bill.comment) && paramBase.AutoCreateResume)
                bill.comment = AutoCreateComment();
        }

        /// <summary>
        /// 自动生成摘要内容，子类可重载
        /// </summary>
        protected virtual string AutoCreateComment()
        {
            return string.Empty;
        }

        /// <summary>
        /// 启用内控时，过账的单据要有内控审核模板：只有一个时取它，有多个而未选时请页面选择，没有时提示
        /// </summary>
        protected virtual void CheckLicence()
        {
            // Without the internal-control system nothing is checked and atid keeps its value.
            if (!SysData.isuseacsystem) return;
            // The two parameters must be added before the Select that uses them; a null stypeid is
            // sent as an empty string.
            dbHelper.AddParameter("@billtype", bill.billtype.ToString());
            dbHelper.AddParameter("@stypeid", bill.stypeid ?? string.Empty);
            IHashObjectList templates = dbHelper.Select("SELECT AtId FROM Ac_Auditing_Template WHERE BillType=@billtype AND STypeId IN (SELECT VerifyID FROM dbo.SType WHERE TypeId=@stypeid)");
            // Exactly one template is taken automatically; for example, 2 templates with atid 0
            // asks the page to choose, and 0 templates with templatemessage 0 raises the
            // missing-template message.
            if (templates.Count == 1)
                bill.atid = templates[0].GetValue<int>("atid");
            VchUtils.CreateLicenceConfirm(templates.Count > 1 && bill.atid == 0, 0, "");
            VchUtils.CreateAuditingTempLateMessage(templates.Count == 0 && bill.templatemessage == 0, 0, "");
        }

        /// <summary>
        /// 保存单据：索引、多账户、多品牌、明细，按设置保存编号种子，发短信，需要时交审核
        /// </summary>
        protected virtual void Save()
        {
            // The bill index is saved first, then accounts, brands and details.
            utils.BillIndexSave();
            utils.SaveMultAtype();
            utils.SaveMultLanvato();
            BillDetailSaveDT();
            // The code seed is saved here only when UserConfig.BillCodeCreateTime is "0".
            if (UserConfig.BillCodeCreateTime == "0")
                utils.SaveSeed();
            // An SMS is sent only for a passbill whose flag is 0.
            if (passbill != null && passbill.flag == 0)
                ToSendSMS(passbill);
            // The auditing check is skipped when isini is 1 or ModifyAuditBill is 1.
            if (bill.isini != 1 && bill.ModifyAuditBill != 1)
                utils.CheckBillNeedAuditing(true);
        }

        /// <summary>
        /// 保存明细数据（逐条）
        /// </summary>
        protected virtual void BillDetailSave()
        {
        }

        /// <summary>
        /// 保存明细数据（以表的方式）
        /// </summary>
        protected virtual void BillDetailSaveDT()
        {
        }

        /// <summary>
        /// 过账
        /// </summary>
        protected virtual void Auditing()
        {
            // The helper does the posting; an override can replace or extend it.
            utils.Auditing();
        }

        #region 短信：由券单据的保存类（PassVchCoupon）发送

        /// <summary>按单据类型的短信模板发送单据短信</summary>
        public static void ToSendSMS(Bill bill)
        {
            PassVchCoupon.ToSendSMS(bill);
        }

        /// <summary>
        /// Same as the Bill overload, but for a bill still in hash form.
        /// </summary>
        public static void ToSendSMS(IHashObject hashbill)
        {
            PassVchCoupon.ToSendSMS(hashbill);
        }

        public static string SendToSMS(string mobile, string content, string nick)
        {
            return PassVchCoupon.SendToSMS(mobile, content, nick);
        }

        public static string PushToWeb(string weburl, string data, Encoding encode)
        {
            return PassVchCoupon.PushToWeb(weburl, data, encode);
        }

        public static void InsertToAfterSend(string mobile, string content, string nick, string msg)
        {
            PassVchCoupon.InsertToAfterSend(mobile, content, nick, msg);
        }

        public static string GetSMSSign()
        {
            return PassVchCoupon.GetSMSSign();
        }

        #endregion
    }
}
