/*
 * Posts a bill that exchanges a member card's points for stored-value money. Pass picks the
 * audited-bill route or the normal route. The normal route opens a DbHelper, converts the posted
 * hash into the bill object, and wires up helper objects that share that connection. It then runs
 * the checks, Save and Auditing inside one transaction, and after commit sends SMS and member
 * messages for formal bills. A PassVch_CheckException becomes a result object for the client,
 * while any other exception rolls back and is rethrown. Fields inherited from PassVch (bill,
 * dbHelper, utils, paramBase) carry state from one step to the next.
 */
#region using
using System;
using System.Data;

using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web.Ajax;
using Carpa.Web.Common;
using Carpa.Web.Framework;

using Carpa.FastReport;



using CarpaServer.Service;
using CarpaServer.Vch.NewVch.Utils;
                            


#endregion

namespace CarpaServer.Vch
{
    
    public class PassVchVipCentToMoneyBill : PassVch
    {
        #region 字段

        /// <summary>
        /// Raw hash of the bill as the client posted it. PassNormalBill assigns it before any check
        /// or save step, and AutoCreateComment and BillDetailSave read from it.
        /// </summary>
        private IHashObject billhash;
        #endregion

        #region 过账入口

        /// <summary>
        /// Stores the incoming hash in temphashBill before dispatching. A ModifyAuditBill of 1
        /// takes the audited-bill route; any other value, or a missing key (default 0), takes the
        /// normal route.
        /// </summary>
        public IHashObjectList Pass(IHashObject hashBill)
        {
            int ModifyAuditBill = hashBill.GetValue<int>("ModifyAuditBill", 0);
            temphashBill = hashBill;
            if (ModifyAuditBill == 1)
            {
                //更改已审核单
                return PassAuditBill(hashBill);
            }
            else
            {
                //正常单
                return PassNormalBill(hashBill);
            }

        }
        #endregion
        #region 过账

        private IHashObjectList PassNormalBill(IHashObject hashBill)
        {
            // The stopwatch is fetched per user and marked with HasException when the catch runs.
            StopWatchLog sw = StopWatchLog.GetStopWatch(UserInfo.UserID);
            sw.StartLap("PassNormalBill()");
            // dbHelper is the inherited field, so utils and paramBase, built below, share this
            // connection and its transaction. The helper is disposed when the block is left,
            // including by return or throw.
            using (dbHelper = AppUtils.CreateDbHelper())
            {

                bill = Convert2Class(hashBill);
                // The card id defaults to -1 when the hash has no vipcardid. If no card matches
                // the id, CheckVipCard reports an invalid card.
                bill.Ext.vipCardID = hashBill.GetValue<int>("vipcardid", -1);
                // A second conversion of the same hash fills the static passbill. That object is
                // later handed to ToSendSMS.
                PassVch.passbill = Convert2Class(hashBill);
                billhash = hashBill;
                utils = new PassVch_Helper(dbHelper, bill);
                paramBase = new ParamBase(dbHelper);
                utils.paramBase = paramBase;
                
                // Everything from the checks through Auditing runs in this transaction, so a
                // failed step can roll back the index and detail rows already written.
                dbHelper.BeginTransaction();

                try
                {
                    //检查有效操作员是否存在
                    CheckValidateAccount();

                    //检查单据编号、供应商信息、部门信息
                    CheckBillIndex();

                    // The card is checked before details and before Save, so an unusable card
                    // stops posting before this bill's rows are written.
                    CheckVipCard();
                    //检查单据明细
                    CheckDetails();



                    //如果是正式单，检查销售软件的使用期限(credDates)
                    if (bill.flag == 1 && SysData.postingparameter == 0)
                    {
                        // The licence period is checked only for formal bills (flag 1) and only
                        // when postingparameter is 0.
                        CheckLicence();
                    }

                    #region 弹出单据附言窗口

                    CheckComment();

                    #endregion
                    //保存单据
                    Save();

                    Auditing();

                    // The commit happens before messaging. The catch rolls back only while a
                    // transaction is still open, so a failure while sending SMS or member messages
                    // does not undo the saved bill.
                    if (dbHelper.HasBegunTransaction)
                        dbHelper.CommitTransaction();

                    //发送短信
                    if (bill.flag == 1 && passbill != null)
                        ToSendSMS(passbill);

                    // Member messages go only to formal bills whose ModifyAuditBill is 0, and only
                    // when passbill was set.
                    if (bill.flag == 1 && passbill != null && bill.ModifyAuditBill == 0)
                    {
                        IHashObject sendhash = new HashObject();
                        sendhash["billnumberid"] = bill.billnumberid;
                        sendhash["billtype"] = bill.billtype;
                        new VipSendMessageService().VipSendMessage(dbHelper, sendhash);
                    }
                    //json包装过账结果返回客户端
                    return utils.CreateResultList(utils.CreateOkResult());
                }
                catch (Exception ex)
                {
                    sw.HasException = true;
                    // A check exception carries a prepared result object. That object is returned
                    // to the client instead of the exception being rethrown.
                    if (ex is PassVch_CheckException)
                    {
                        IHashObject errorResult = ((PassVch_CheckException)ex).Result;
                        // 确认  
                        if ((string)errorResult["type"] == "auditingconfirm")
                        {
                            // An auditingconfirm result commits the rows written before the check.
                            // Every other check result rolls back.
                            if (dbHelper.HasBegunTransaction)
                                dbHelper.CommitTransaction();//保存已导入的数据
                        }
                        else
                        {
                            if (dbHelper.HasBegunTransaction)
                                dbHelper.RollbackTransaction();
                        }

                        // Only check exceptions that wrap an inner exception are logged.
                        if (ex.InnerException != null)
                        {
                            WebUtils.LogError("Pass Error", ex);
                        }
                        return utils.CreateResultList(errorResult);
                    }
                    else
                    {
                        // Other exceptions roll back any open transaction, then the bare throw
                        // rethrows them with their original stack trace.
                        if (dbHelper.HasBegunTransaction)
                            dbHelper.RollbackTransaction();
                        throw;
                    }
                }
            }
        }

        private IHashObjectList PassAuditBill(IHashObject hashBill)
        {
            return null;
        }

        #endregion
        #region 检查
        /// <summary>
        /// Loads the card with its card type's DisCountType. It keeps the message of the first
        /// failing condition, in this order: no row, deleted 1, deleted 2, deleted 3, iscz not 1,
        /// end date earlier than the bill date. For example, a card with deleted 0, iscz 1 and an
        /// expired end date fails only the last test.
        /// </summary>
        private void CheckVipCard()
        {
            string hql = string.Empty;
            hql = "SELECT a.*,b.DisCountType FROM nVipCardSign a LEFT JOIN NVipCardSet b ON a.vipCardTypeId = b.vipCardTypeId  " +
                    "WHERE a.VipCardid =@vipcardid ";
            dbHelper.AddParameter("vipcardid", bill.Ext.vipCardID);
            IHashObject row = dbHelper.SelectFirstRow(hql);

            string err = "";
            if (row == null)
            {
                err = "无效会员卡号或该卡的发卡人不在您的管辖权限范围内!";
            }
            else if (row["deleted"].ToString() == "1")
            {
                err = "该会员卡已被删除！";
            }
            else if (row["deleted"].ToString() == "2")
            {
                err = "该会员卡已被停用！";
            }
            else if (row["deleted"].ToString() == "3")
            {
                err = "该会员卡已被挂失！";
            }
            else if (row["iscz"].ToString() != "1")
            {
                err = "该会员卡非储值会员卡！";
            }
            else if (DateTime.Compare(Convert.ToDateTime(row.GetValue<string>("enddate")), bill.billdate) == -1)
                err = "会员卡已过有效期！";

            // The error is raised once, after the whole chain, and only if a message was set.
            VchUtils.CheckError(!string.IsNullOrEmpty(err), err);
        }
        #endregion
        #region 子类实现三个虚方法。
        /// <summary>
        /// 检查单据明细
        /// </summary>
        protected override void CheckDetails()
        {

        }

        /// <summary>
        /// 自动备注
        /// </summary>
        /// <returns></returns>
        protected override string AutoCreateComment()
        {
            // A missing changecent or changemoney shows as 0 and a missing bname as empty. The
            // card number and both names come from the converted bill, not from billhash.
            return string.Format("{0} 为【{1}】的会员卡使用积分{2}兑换{3}{4}：{5}",
                billhash.GetValue<string>("bname", ""),
                bill.vipcardno,
                billhash.GetValue<string>("changecent", "0"),
                billhash.GetValue<string>("changemoney", "0"),
                bill.fullname,
                bill.efullname
                );
        }

        /// <summary>
        /// 保存
        /// </summary>
        protected override void Save()
        {
            // The index is saved first, then the details. The code seed is stored only when
            // BillCodeCreateTime is "0" and newposbill is 0.
            utils.BillIndexSave();
            BillDetailSave();

            if (UserConfig.BillCodeCreateTime == "0" && bill.newposbill == 0)
            {
                utils.SaveSeed();
            }
        }
        #endregion
        /// <summary>
        /// Deletes any existing detail row for this bill number before inserting, so saving the
        /// same bill again leaves a single row. The values go straight from billhash into the
        /// parameters without conversion.
        /// </summary>
        protected override void BillDetailSave()
        {
            string sql = @"DELETE FROM dbo.VipCentToMoneyBill WHERE BillNumberId = @BillNumberId 

INSERT dbo.VipCentToMoneyBill
      ( 
		BillNumberId ,
		VipCardId ,
		BeforeYeCent ,
		AfterYeCent ,
		ChangeCent ,
		ChangeMoney ,
		BeforeCzMoney ,
		AfterCzMoney 
      )
VALUES( 
		@BillNumberId ,
		@VipCardId ,
		@BeforeyeCent ,
		@AfteryeCent ,
		@ChangeCent ,
		@ChangeMoney ,
		@BeforeczMoney ,
		@AfterczMoney 
      )";

            dbHelper.AddParameter("@BillNumberId", bill.billnumberid);
            dbHelper.AddParameter("@VipCardId", billhash["vipcardid"]);
            dbHelper.AddParameter("@BeforeyeCent", billhash["beforeyecent"]);
            dbHelper.AddParameter("@AfteryeCent", billhash["afteryecent"]);
            dbHelper.AddParameter("@ChangeCent", billhash["changecent"]);
            dbHelper.AddParameter("@ChangeMoney", billhash["changemoney"]);
            dbHelper.AddParameter("@BeforeczMoney", billhash["beforeczmoney"]);
            dbHelper.AddParameter("@AfterczMoney", billhash["afterczmoney"]);
            try
            {
                dbHelper.ExecuteNonQuerySQL(sql);
            }
            catch (Exception ex)
            {
                // Database failures are passed to utils.CheckSystemExceptionError together with a
                // message for the user.
                utils.CheckSystemExceptionError(true, ex, "创建单据明细失败，请确认后重试！");
            }
        }
 
    }
}
