/*
 * Validates and saves a coupon bill in one database transaction, then handles auditing, SMS texts
 * and audit alerts. Pass stores the incoming hash in savebill and temphashBill. PassNormalBill
 * converts it into bill, runs the checks in a fixed order, writes the index and details through
 * Save, runs Auditing and commits. The instance fields (dbHelper, bill, savebill, utils,
 * paramBase) are filled at the start of PassNormalBill, so the protected steps only work inside
 * that call. The static helpers use their own DbHelper, send SMS over HTTP, log messages to
 * tables, and push audit alerts through the IM server or a TCP socket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Carpa.Web.Common;
using Carpa.Web.Script;
using CarpaServer.Common;
using CarpaServer.IMServer;
using CarpaServer.Utils;
using CarpaServer.Vch;
using CarpaServer.Vch.NewVch.Utils;

namespace CarpaServer.Coupon
{
    /// <summary>
    /// 单据验证及保存方法，单据保存业务逻辑的父类
    /// </summary>
    public abstract class PassVchCoupon
    {
        /// <summary>
        /// 通用数据库访问对象
        /// </summary>
        protected DbHelper dbHelper;
        /// <summary>
        /// Settings object built on the per-call dbHelper in PassNormalBill and also handed to
        /// utils. CheckComment reads AutoCreateResume from it, so it stays null until
        /// PassNormalBill has reached that point.
        /// </summary>
        protected ParamBase paramBase = null;
        /// <summary>
        /// Typed copy of the incoming hash, set by Convert2Class at the start of PassNormalBill.
        /// Every check, the index save and CreateOkResult read it. BillIndexSave writes a newly
        /// created billnumberid back into it, so later steps see the saved ID.
        /// </summary>
        protected Bill bill = null;
        /// <summary>
        /// Holds the same object as savebill, since Pass assigns both from one argument.
        /// CustomColumnsSave passes this reference to the helper, so a change made through either
        /// field is visible through the other.
        /// </summary>
        protected IHashObject temphashBill = null;
        /// <summary>
        /// Helper bound to the same dbHelper and bill, created once per PassNormalBill call. Index
        /// checks, code calculation, seed saving, operate logs and auditing all go through it;
        /// paramBase is attached to it before the transaction begins.
        /// </summary>
        protected PassVch_Helper utils = null;
        /// <summary>
        /// 用来存储单据基本信息的类
        /// </summary>
        protected IHashObject savebill = null;
        /// <summary>
        /// 用于审核时修改单据校验数据
        /// </summary>
        protected IHashObject originalBill = null;
        /// <summary>
        /// Backing field reached only through OutDateBill. Nothing in this class assigns it, so it
        /// stays null unless a derived class sets it.
        /// </summary>
        private Bill outDateBill = null;
        protected Bill OutDateBill
        {
            get { return outDateBill; }
            set { outDateBill = value; }
        }
        /// <summary>
        /// Backing field reached only through BillStates. Nothing in this class assigns or reads
        /// it, so it stays null unless a derived class sets it.
        /// </summary>
        private List<int> billStates = null;
        protected List<int> BillStates
        {
            get { return billStates; }
            set { billStates = value; }
        }

        /// <summary>
        /// 通用的保存单据的方法 自定义业务请重载本方法
        /// </summary>
        /// <param name="hashBill">单据数据，hash类型数据</param>
        /// <returns>返回一个HASH字典，Hash["type"]="ok" 表示数据保存OK，Hash["message"]表示成功保存的信息</returns>
        public IHashObject Pass(IHashObject hashBill)
        {
            // Both fields must be set before PassNormalBill runs, because BillIndexSave and
            // CheckCouponCodeInfo read header and detail values from savebill rather than from the
            // converted bill.
            temphashBill = hashBill;
            savebill = hashBill;
            return PassNormalBill(hashBill);
        }

        /// <summary>
        /// 保存普通单据
        /// </summary>
        /// <param name="hashBill"></param>
        /// <returns></returns>
        private IHashObject PassNormalBill(IHashObject hashBill)
        {
            // Timing laps are grouped per user ID. This lap is opened here and is not stopped in
            // the shown code; the later laps in Save are started and stopped around each step.
            StopWatchLog watch = StopWatchLog.GetStopWatch(UserInfo.UserID);
            watch.StartLap("PassNormalBill()");

            // A fresh helper is created for every call and stored in the instance field, and the
            // finally block disposes it. Any instance method that uses dbHelper after Pass has
            // returned would therefore work with a disposed helper.
            dbHelper = AppUtils.CreateDbHelper();
            try
            {
                //1. Hash单据->Bill转换， 优化：为了验证某些业务，在原单据对象上增加特性
                bill = Convert2Class(hashBill);
                // passbill comes from a second, separate Convert2Class call on the same hash. Save
                // later reads its flag to decide on the SMS step, so edits made to bill during
                // validation do not change what passbill holds.
                passbill = Convert2Class(hashBill);
                utils = new PassVch_Helper(dbHelper, bill);
                // Bill ID 211 skips the account-type conversion, because its item attributes are
                // converted elsewhere; every other bill gets utils.ConvertAtype applied to both
                // the hash and the typed bill.
                if (bill.billid != 211) //零售单没有物资属性ATYPEID,零售单的商品属性在底层转化了
                    utils.ConvertAtype(hashBill, bill);

                // The hash is cast to a dictionary so that the mere presence of the multbrand key,
                // whatever its value, triggers the brand conversion on the typed bill.
                if (((IDictionary<String, object>)hashBill).ContainsKey("multbrand"))
                    utils.ConvertLanvato(hashBill, bill);
                // paramBase shares the same dbHelper. It is handed to utils before IsHaveAuditing
                // runs, so that check can read settings through it.
                paramBase = new ParamBase(dbHelper);
                utils.paramBase = paramBase;
                // Whether the bill takes part in auditing is decided before the transaction starts
                // and is stored on the bill for the later steps to read.
                bill.IsHaveAuditing = utils.IsHaveAuditing();
                // From here to the commit, every check and write shares one transaction. If any
                // step fails, the index row, detail rows, seed and audit changes made earlier in
                // this call are all rolled back together.
                dbHelper.BeginTransaction();
                try
                {
                    //2. 数据验证层：验证最后引用日是否晚于单据保存日, 优化："采购司机电子称计量单录入"也可以追溯单据，单据的phasedate没有定义，因此需要重载检查方法
                    CheckValidateAccount(); //验证开账时间
                    //3. 数据验证层：检查单据索引或单据编号的合法性，优化：单据索引合法性可统一类
                    CheckBillIndex();
                    //5. 数据验证层：计量控制取位, 优化：取位方式通像往来单位管理一样抽象成一个工具方法
                    ProcessRound();
                    //6. 数据验证层：往来单位是否是有效往来单位 (往来单位被反删除、往来单位是否有引用关系)
                    utils.CheckIsiniBill();
                    //8. 数据验证层：单据明细表合法性(明细行数可空，明细必须要有商品名称、数量单价合法性等校验)
                    CheckDetails();
                    //2007-7-27修改保存单据应收账款控制
                    CheckOutOfPayMoney();
                    //10. 数据验证层：单据索引的单据编号优化生成
                    utils.BillIndexCalc();
                    //9. 数据验证层：单据备注为空
                    CheckBillEnd();
                    // Bill types 423, 424 and 426 form the set for which the licence check can
                    // apply; include becomes true on the first match.
                    int[] wantedTypes = new int[] { 423, 424, 426 };
                    bool include = false;
                    foreach (int wantedType in wantedTypes)
                    {
                        if (bill.billtype == wantedType)
                        {
                            include = true;
                            break;
                        }
                    }
                    // The licence check runs only when all three conditions hold: the bill type is
                    // in the set, flag is 1, and SysData.postingparameter is 0. For example, type
                    // 425 with flag 1 skips it, and so does type 423 with flag 0.
                    if (bill.flag == 1 && include != false && SysData.postingparameter == 0) //当模板为SCM模板或是偏差模式的时候则不进行CheckLicence的判断
                    {
                        CheckLicence(); //验证内控是否有该单据的录用和过账权限
                    }

                    // The coupon-code check is the last validation before any write. A rejected or
                    // duplicate code stops the call before Save touches the index tables.
                    CheckCouponCodeInfo();

                    // Save writes the index, account lines, brand lines, details and seed.
                    // Auditing runs afterwards because it needs the billnumberid that the index
                    // save produces.
                    Save();

                    Auditing();

                    // Commits only while a transaction is still open, since a step inside Save or
                    // Auditing may already have ended it.
                    if (dbHelper.HasBegunTransaction) //#1200
                        dbHelper.CommitTransaction();

                    // Built after the commit, so the returned billnumberid and checker come from
                    // the saved bill.
                    return CreateOkResult();
                }
                catch (Exception  ex)
                {
                    // Marks the timing log as failed whatever the exception type, before deciding
                    // between returning a result and rethrowing.
                    watch.HasException = true;
                    if (ex is PassVch_CheckException)
                    {
                        // Validation failures carry a ready-made result hash whose type field
                        // tells the caller which kind of prompt to show.
                        IHashObject result = ((PassVch_CheckException)ex).Result;
                        // An auditingconfirm result keeps the work done so far by committing, and
                        // the caller then asks the user about auditing. Every other check type
                        // rolls back, so nothing from this call persists.
                        if ((string)result["type"] == "auditingconfirm")
                        {
                            if (dbHelper.HasBegunTransaction)
                                dbHelper.CommitTransaction();
                        }
                        else
                        {
                            if (dbHelper.HasBegunTransaction)
                                dbHelper.RollbackTransaction();
                        }
                        // Only check exceptions that wrap an inner exception are written to the
                        // error log; plain validation messages are returned without logging.
                        if (ex.InnerException != null)
                        {
                            WebUtils.LogError("Pass Error", ex);
                        }
                        // The original hash goes back with the result, so the caller gets the
                        // submitted bill along with the message.
                        result["bill"] = hashBill;
                        return result;
                    }
                    else
                    {
                        // Any other exception rolls back the open transaction and is rethrown
                        // unchanged to the caller.
                        if (dbHelper.HasBegunTransaction)
                            dbHelper.RollbackTransaction();
                        throw;
                    }
                }
            }
            finally
            {
                ((IDisposable)dbHelper).Dispose();
            }
        }

        /// <summary>
        /// 冲正分录到已销库存
        /// </summary>
        public void DealMulAccount()
        {
            //if账主单和分录单不一致，则冲正①分录物资属性②分录金额

            if (bill.Ext.totalMoney != bill.totalInMoney
                && bill.ntotalmoney == bill.ntotalinmoney
                && bill.MultAtype != null && bill.MultAtype.Count > 0
                && bill.BillType != BillType.TRANSPORTBILL_VCHTYPE)
            {
                //冲正分录：①找出金额最大的分录，将差额加到该分录上②重设分录的总数和总额

                //1 找出分录添加的单位
                int maxIndex = 0;
                decimal maxTotal = 0;
                for (int i = 0; i < bill.MultAtype.Count; i++)
                {
                    // The strict comparison keeps the first line on ties. If no line total is
                    // above zero, maxIndex stays at 0 and the first line takes the difference.
                    if (bill.MultAtype[i].total > maxTotal)
                    {
                        maxTotal = bill.MultAtype[i].total;
                        maxIndex = i;
                    }
                }

                //2.将冲负额添加到该分录上
                bill.MultAtype[maxIndex].total += bill.Ext.totalMoney - bill.totalInMoney;

                //2.统一账主单与分录单的同种属性的金额
                bill.totalInMoney = bill.Ext.totalMoney;
            }
        }
        /// <summary>
        /// 保存单据
        /// </summary>
        protected virtual void Save()
        {
            // Save runs inside the transaction opened by PassNormalBill and uses the instance
            // fields set there. It must not be called on its own before bill, savebill, utils and
            // dbHelper are filled.
            StopWatchLog watch = StopWatchLog.GetStopWatch(UserInfo.UserID);

            watch.StartLap("Save().DelIniBillEffect()");

            watch.StartLap("Save().DelIniBillEffect()");

            //保存或更新单据索引:主要改变 checke checketime ifcheck draft TotalQty  TotalMoney  NTotalMoney  IfMulAccount ATypeId  BTypeId
            // CompleteTotal  NCompleteTotal DealBTypeID .... 因为在审核后，单据内容还会变					


            watch.StartLap("Save().BillIndexSave()");
            //1
            BillIndexSave();
            watch.StopLap("Save().BillIndexSave()");

            watch.StartLap("Save().SaveMultAtype()");
            // Account-type lines are written after the index, using the same helper and
            // transaction.
            utils.SaveMultAtype();//2
            watch.StopLap("Save().SaveMultAtype()");

            watch.StartLap("Save().SaveMultLanvato()");
            // Brand lines are written next, still inside the same transaction, so a failure here
            // also undoes the index row.
            utils.SaveMultLanvato();//3
            watch.StopLap("Save().SaveMultLanvato()");

            watch.StartLap("Save().BillDetailSaveDT()");
            //保存前总是先删除原始数据
            BillDetailSaveDT(); //#1153 此处不用加 if条件 如果有多级价格体系，则BillDetailSaveDT方法的子类进行了重载,使用子类的方法
            watch.StopLap("Save().BillDetailSaveDT()");

            //保存bill种子 Bill#5295 按照设置来 设置自动保存则保存单据
            watch.StartLap("Save().SaveSeed()");
            // The bill-code seed is stored only when UserConfig.BillCodeCreateTime is "0"; any
            // other setting leaves the seed untouched here.
            if (UserConfig.BillCodeCreateTime == "0")
            {
                utils.SaveSeed();
            }
            // After this lap, the SMS step reads the thread-static passbill and runs only for flag
            // 0, calling PassVch.ToSendSMS rather than the overloads in this class.
            watch.StopLap("Save().SaveSeed()");

            //保存完单据以后检查是否需要推送短信
            if (passbill != null && passbill.flag == 0)
                //报价单、随行单（非托）、采购订单、销售订单、库存变价单、零售单、会员收款单、会员储值退还单、调拨出库单、调拨入库单、
                //定金收款单、定金退还单、分支结算单、卡券发行单、卡券赠送单
                PassVch.ToSendSMS(passbill);

            watch.StartLap("Save().CheckBillNeedAuditing()");
            // NeedAuditing returns false for opening bills and several special cases, in which
            // case the helper's audit prompt check is not called at all.
            if (NeedAuditing())//设置时已经过滤了期初的审核
            {
                utils.CheckBillNeedAuditing(true);//由于需要在保存单据索引的效应计算以后才能给出提示，所以不适合放在验证内部
            }
            watch.StopLap("Save().CheckBillNeedAuditing()");
        }

        /// <summary>
        /// 保存单据索引，默认使用没有索引的过程保存，如果有子类需要出鬼的，则使用带索引的过程
        /// </summary>
        public void BillIndexSave()
        {
            // Builds the parameter list for the index procedure from savebill and bill, runs the
            // insert or update procedure, maps negative return codes to messages, and writes an
            // operate log entry.
            StopWatchLog watch = StopWatchLog.GetStopWatch(UserInfo.UserID);

            // Holds the procedure's return value: the new bill ID on a successful insert, and a
            // negative status code on failure.
            int i = 0;

            //计算inktypeid,ouktypeid
            string outKtypeId = string.Empty;
            string inKtypeId = string.Empty;

            if (bill.billtype == 425)
            {
                outKtypeId = savebill.GetValue("outktypeid", "");
                inKtypeId = savebill.GetValue("inktypeid", "");
            }
            else if (bill.billtype == 426 || bill.billtype == 423)
            {
                inKtypeId = savebill.GetValue("ktypeid", "");
            }
            else if (bill.billtype == 424)
            {
                outKtypeId = savebill.GetValue("ktypeid", "");
            }

            watch.StartLap("Save().BillIndexSave().BeforeProcedure()");

            //保存前的参数
            //新建单据与草稿单据公用部分：
            dbHelper.AddParameter("@BillDate", savebill.GetValue("billdate", "")); //单据日期
            dbHelper.AddParameter("@BillCode", savebill.GetValue("billcode", "")); //单据编号
            dbHelper.AddParameter("@BillType", savebill.GetValue("billtype", "")); //单据类型
            dbHelper.AddParameter("@FromType", savebill.GetValue("fromtype", "")); //
            dbHelper.AddParameter("@STypeId", savebill.GetValue("stypeid", "")); //分支机构号
            dbHelper.AddParameter("@DTypeID", savebill.GetValue("dtypeid", "")); //部门号
            dbHelper.AddParameter("@ETypeID", savebill.GetValue("etypeid", "")); //业务员
            dbHelper.AddParameter("@OutKTypeId", outKtypeId); //出库仓库ID
            dbHelper.AddParameter("@InKTypeId", inKtypeId); //入库仓库ID
            dbHelper.AddParameter("@Cid", savebill.GetValue("cid", "1")); //币种ID
            dbHelper.AddParameter("@Rate", savebill.GetValue("rate", "0")); //
            dbHelper.AddParameter("@TotalQty", savebill.GetValue("totalqty", (decimal)0)); //单据总数
            dbHelper.AddParameter("@TotalMoney", savebill.GetValue("totalmoney", (decimal)0)); //单据合计金额
            dbHelper.AddParameter("@NTotalMoney", savebill.GetValue("ntotalmoney", (decimal)0)); //单据本币金额
            dbHelper.AddParameter("@IfMulAccount", savebill.GetValue("ifmulaccount", "0")); //是否使用多账类型
            // The account type is sent as text: a bill.nid of 0 becomes an empty string, and 5
            // becomes "5".
            dbHelper.AddParameter("@ATypeId", bill.nid == 0 ? "" : bill.nid.ToString()); //账类型ID
            dbHelper.AddParameter("@BTypeId", bill.btypeid); //往来单位
            dbHelper.AddParameter("@DealBTypeID", bill.dealbtypeid); //往来单位2
            dbHelper.AddParameter("@Comment", savebill.GetValue("comment", ""));  //摘要
            // The maker comes from bill.Ext.checkeID, while the @Checke parameter a few lines down
            // is always the current user.
            dbHelper.AddParameter("@Maker", bill.Ext.checkeID); //制单人
            dbHelper.AddParameter("@IsIni", savebill.GetValue("isini", "0")); //是否期初
            dbHelper.AddParameter("@ATypeId1", bill.AtypeId1);//物资属性
            dbHelper.AddParameter("@CompleteTotal", savebill.GetValue("completetotal", (decimal)0)); //
            dbHelper.AddParameter("@NCompleteTotal", savebill.GetValue("ncompletetotal", (decimal)0)); //
            dbHelper.AddParameter("@TotalInMoney", savebill.GetValue("totalinmoney", (decimal)0)); //实收总额
            dbHelper.AddParameter("@NTotalInMoney", savebill.GetValue("ntotalinmoney", (decimal)0)); //实收本币总额
            dbHelper.AddParameter("@PosID", savebill.GetValue("posid", (int)0)); //POS机ID
            dbHelper.AddParameter("@PosBillCode", savebill.GetValue("posbillcode", ""));//POS机单据编号
            dbHelper.AddParameter("@Checke", UserInfo.UserID);//审核操作人员ID
            dbHelper.AddParameter("@PreferenceMoney", savebill.GetValue("preferencemoney", (decimal)0));//优惠金额
            dbHelper.AddParameter("@NPreferenceMoney", savebill.GetValue("npreferencemoney", (decimal)0));//优惠本币金额

            watch.StopLap("Save().BillIndexSave().BeforeProcedure()");

            //草稿单据生成新单据时的参数

            String procedureName = "Gp_InsertCouponBillIndex";

            // A positive billnumberid marks an existing bill. It switches to the update procedure
            // and adds the draft, audit, red-word and charge-off fields, which the insert path
            // does not send.
            if (bill.billnumberid > 0)
            {
                dbHelper.AddParameter("@BillNumberID", bill.billnumberid); //单据内码ID
                dbHelper.AddParameter("@Checker", savebill.GetValue("checker", "")); //审核人
                dbHelper.AddParameter("@CheckeTime", savebill.GetValue("checketime", "")); //审核日期
                dbHelper.AddParameter("@IfAudit", savebill.GetValue("ifaudit", "0")); //是否已审
                dbHelper.AddParameter("@IfCheck", savebill.GetValue("ifcheck", "f")); //是否已复核
                dbHelper.AddParameter("@Draft", savebill.GetValue("draft", "0")); //是否为草稿
                dbHelper.AddParameter("@RedWord", savebill.GetValue("redword", "0"));
                dbHelper.AddParameter("@RedReason", savebill.GetValue("redreason", ""));
                dbHelper.AddParameter("@ATID", savebill.GetValue("atid", ""));
                dbHelper.AddParameter("@TallyId", savebill.GetValue("tallyid", ""));
                dbHelper.AddParameter("@ChargeOffTotal", savebill.GetValue("chargeofftotal", (decimal)0)); //单据冲销金额
                dbHelper.AddParameter("@NChargeOffTotal", savebill.GetValue("nchargeofftotal", (decimal)0)); //单据本币冲销金额
                dbHelper.AddParameter("@updateE", UserInfo.UserID); //修改操作人员ID
                procedureName = "Gp_UpdateCouponBillIndex";
            }
            // Any exception from the procedure is turned into the generic index-creation message
            // through CheckError with a true condition, so the caller never sees the raw database
            // error.
            try
            {
                watch.StartLap("Save().BillIndexSave()[" + procedureName + "]");
                i = dbHelper.ExecuteReturnValueProcedure(procedureName);
                watch.StopLap("Save().BillIndexSave()[" + procedureName + "]");
            }
            catch (Exception)
            {
                VchUtils.CheckError(true, "系统创建单据索引失败，请确认后重试！");
            }


            // A billnumberid of -1 marks a new bill. Each negative code has its own message, and
            // the final CheckError(true, ...) catches any code left over, with the number shown.
            // For example, -2 on an opening bill (isini 1) skips the date message and reaches the
            // generic one showing -2.
            if (bill.billnumberid == -1)
            {
                if (i < 0)
                {
                    VchUtils.CheckError(i == -1, "您现在正在使用的是试用版，只被允许做200张演示单据，请向任我行公司或其当地代理商申请升级更换正版！");
                    VchUtils.CheckError(i == -2 && bill.isini != 1, "录单日期小于本期开始日期，不能保存！");
                    VchUtils.CheckError(i == -4 && bill.isini != 1, "录单日期必须与当前日期一致，请确认后重试！");
                    VchUtils.CheckError(i == -8, "期初单据录单日期大于本期开始日期，不能保存！");
                    VchUtils.CheckError(i == -102, "您的激活账套总数已超出限制,请与您的系统管理员联系！");
                    VchUtils.CheckError(true, "创建单据索引失败，请确认后重试！ {0}", i);
                }

                watch.StartLap("Save().BillIndexSave().InsertOperateLog()");
                // The positive return value becomes the bill's ID before the log entry is written,
                // so the log and every later step refer to the new row.
                bill.billnumberid = i;//把新生成的ID回填到占位符上
                utils.InsertOperateLog(bill.Ext.checkeID, "制单");
                watch.StopLap("Save().BillIndexSave().InsertOperateLog()");
            }
            else
            {
                // The update path uses a different code set: -3 is the date mismatch here, where
                // -4 is for inserts. -6 and -7 both mean an invalid draft.
                if (i < 0)
                {
                    VchUtils.CheckError(i == -1 && bill.isini != 1, "本张草稿已经过账，请确认后重试!");
                    VchUtils.CheckError(i == -2 && bill.isini != 1, "录单日期小于本期开始日期，不能保存！");
                    VchUtils.CheckError(i == -3 && bill.isini != 1, "录单日期必须与当前日期一致，请确认后重试！");
                    VchUtils.CheckError(i == -6 || i == -7, "这是一张无效或者是被删除了的草稿单据，请确认后重试！");
                    VchUtils.CheckError(i == -10, "该单据已进厂！");
                    VchUtils.CheckError(i == -8, "期初单据录单日期大于本期开始日期，不能保存！");
                    VchUtils.CheckError(i == -102, "您的激活账套总数已超出限制,请与您的系统管理员联系！");
                    // The catch-all excludes one case: -1 on an opening bill, meaning an
                    // already-posted opening draft, falls through to the log with no error. Any
                    // other unhandled negative code ends with the generic update message and the
                    // number.
                    VchUtils.CheckError(!(i == -1 && bill.isini == 1), "更新单据索引失败，请确认后重试！ {0}", i);
                }

                watch.StartLap("Save().BillIndexSave().InsertOperateLog()");
                // Updates are logged under the current user, while new bills are logged under
                // bill.Ext.checkeID.
                utils.InsertOperateLog(UserInfo.UserID, "修改");
                watch.StopLap("Save().BillIndexSave().InsertOperateLog()");
            }
        }

        /// <summary>
        /// 进行数据库操作之前进行发送短信的设置判断
        /// </summary>
        /// <param name="bill">硬类型</param>
        public static void ToSendSMS(Bill bill)
        {
            // An SMS is considered only for these twelve bill types, and only when an API key is
            // configured. The template row for the type must also be marked selected and have a
            // non-empty template code before SendSMS is called.
            List<int> billtypes = new List<int>() { 300, 11, 45, 301, 34, 6, 4, 66, 402, 400, 404, 405 };
            if (billtypes.Contains(bill.billtype) && UserConfig.ApiKey != "" && UserConfig.ApiKey != null)
            {
                IHashObject billtemplate = GetSMSTemplateByBill(bill.billtype);
                if (billtemplate.GetValue<bool>("selected") && billtemplate.GetValue<string>("smstemplatecode") != "" && billtemplate.GetValue<string>("smstemplatecode") != null)
                {
                    SendSMS(billtemplate, bill.billtype, bill);
                }
            }
        }

        /// <summary>
        /// 进行数据库操作之前进行发送短信的设置判断
        /// </summary>
        /// <param name="hashbill">hash类型</param>
        public static void ToSendSMS(IHashObject hashbill)
        {
            // Converts with the static helper rather than the virtual Convert2Class, so a derived
            // class's conversion does not apply to these static overloads.
            Bill bill = Convert2ClassByHash(hashbill);
            List<int> billtypes = new List<int>() { 300, 11, 45, 301, 34, 6, 4, 66, 402, 400, 404, 405 };
            if (billtypes.Contains(bill.billtype) && UserConfig.ApiKey != "" && UserConfig.ApiKey != null)
            {
                IHashObject billtemplate = GetSMSTemplateByBill(bill.billtype);
                if (billtemplate.GetValue<bool>("selected") && billtemplate.GetValue<string>("smstemplatecode") != "" && billtemplate.GetValue<string>("smstemplatecode") != null)
                {
                    SendSMS(billtemplate, bill.billtype, bill);
                }
            }
        }

        /// <summary>
        /// 过账专用，进行数据库操作之前进行发送短信的设置判断
        /// </summary>
        /// <param name="hashbill"></param>
        /// <param name="flag"></param>
        public static void ToSendSMS(IHashObject hashbill, int flag)
        {
            // This overload converts the hash the same way, then overrides flag with the given
            // value. SendSMS decides between skipping, queueing or sending from bill.flag, so the
            // value passed here chooses the path.
            Bill bill = Convert2ClassByHash(hashbill);
            bill.flag = flag;
            List<int> billtypes = new List<int>() { 300, 11, 45, 301, 34, 6, 4, 66, 402, 400, 404, 405 };
            if (billtypes.Contains(bill.billtype) && UserConfig.ApiKey != "" && UserConfig.ApiKey != null)
            {
                IHashObject billtemplate = GetSMSTemplateByBill(bill.billtype);
                if (billtemplate.GetValue<bool>("selected") && billtemplate.GetValue<string>("smstemplatecode") != "" && billtemplate.GetValue<string>("smstemplatecode") != null)
                {
                    SendSMS(billtemplate, bill.billtype, bill);
                }
            }
        }

        /// <summary>
        /// 根据单据的类型获取其短信的模板
        /// </summary>
        /// <param name="billtype"></param>
        /// <returns></returns>
        public static IHashObject GetSMSTemplateByBill(int billtype)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Reads the template on its own DbHelper, separate from the instance helper used
                // for the save. The integer bill type is put straight into the SQL text.
                IHashObject template = dbHelper.SelectFirstRow(@"select * from SMSBillType where smsbilltype=" + billtype);

                return template;
            }
        }

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="billtemplate">短信模板</param>
        /// <param name="billtype">单据类型</param>
        /// <param name="bill">硬类型</param>
        private static void SendSMS(IHashObject billtemplate, int billtype, Bill bill)
        {
            // ifbeforesend switches from sending now to writing a pending row; content stays empty
            // when the template has no body text.
            bool ifbeforesend = false;
            string content = string.Empty;
            string mobile = string.Empty;
            string ctitle = string.Empty;
            //以下处理是否发送此单据短信
            string flag = billtemplate.GetValue<string>("flag");
            // The template flag decides by bill flag. With flag 0, template "1" skips unless the
            // type is 300 or 301, and template "2" queues. With flag 1, template "0" skips, and
            // template "2" skips unless the type is 300 or 301. Example: type 11, template "2",
            // flag 0 is queued; with flag 1 no SMS is made.
            if (bill.flag == 0)
            {
                if (flag == "1" && billtype != 301 && billtype != 300) //采购订单是保存并进入(为单据直接过账)
                    return; //0为过账 已对商品进行了过账
                else if (flag == "2")
                    ifbeforesend = true;
            }
            else if (bill.flag == 1)
            {
                if (flag == "0")
                    return; //只保存是在上一逻辑中抛掉了
                else if (flag == "2" && billtype != 300 && billtype != 301) //采购订单是保存并进入
                    return;
            }

            //获取发送短信的对象
            string linkmobile = string.Empty;
            // Types 66 and 4 text the btypeid partner; every other type texts dealbtypeid. The
            // number comes from that partner's linkmobile1 column, and an empty or null number
            // ends the method with no SMS.
            if (billtype == 66 || billtype == 4)
            {
                linkmobile = GetBtypeInfo(bill.btypeid).GetValue<string>("linkmobile1");//付款单 付方 收款单 收方
            }
            else
            {
                linkmobile = GetBtypeInfo(bill.dealbtypeid).GetValue<string>("linkmobile1");//其余单据付方 收方     				
            }

            if (linkmobile == null || linkmobile == "")
                return;

            // Types 300, 11, 45 and 402 share the sales template. The carrier name comes from
            // bill.tel, and explain and comment have their 【 and 】 brackets removed; GetSMSSign
            // wraps the signature in the same brackets.
            if (billtype == 300 || billtype == 11 || billtype == 45 || billtype == 402)//订单（销售，采购，销售退货）单据、报价单
            {
                //自定义模板变量注释
                ctitle = "@单据编号、@往来单位、@出库仓库、@说明、@摘要、@运单号、@承运单位、@商品名称、@销售数量、@销售单位、@基本计量单位、@价税合计、@签名";

                //自定义模板变量实体值获取
                string billcode = bill.billcode;
                string wldw = bill.dealbname;
                string ckcangku = bill.kfullname;
                string expressnumber = bill.waybillcode;
                string expresscompany = bill.tel;
                string explain = bill.explain.Replace("【", "").Replace("】", "");
                string comment = bill.comment.Replace("【", "").Replace("】", "");
                //订单详情拆分
                IList<Detail> details = bill.Details;
                string spmc = string.Empty;
                string xsshl = string.Empty;
                string xsdw = string.Empty;
                string jbjldw = string.Empty;
                string jsje = string.Empty;
                decimal xsshl2 = 0;
                decimal jsje2 = 0;
                // Name, unit and base-unit name come from the first detail row only, while
                // quantity and tax-inclusive total are summed over all rows. For example, rows
                // with MQty 2 and 3.5 give "5.5", and a sum of 10.456 formats as "10.46". With no
                // rows the name stays empty and the totals are "0".
                for (int i = 0; i < details.Count; i++)
                {
                    var d = details[i];
                    if (i == 0)//商品只取第一个
                    {
                        spmc = d.fullname;
                        xsdw = d.munit;
                        jbjldw = GetUnitName(d.UnitId).GetValue<string>("fullname");
                    }
                    jsje2 += d.NTaxTotal;
                    xsshl2 += d.MQty;
                }
                xsshl = xsshl2.ToString("0.##");
                jsje = jsje2.ToString("0.##");

                // Placeholders are only replaced when the template has body text. Each replace
                // runs once over the whole text, and the signature replacement makes one HTTP call
                // to GetSMSSign.
                if (billtemplate.GetValue<string>("smstemplatecontent") != "" && billtemplate.GetValue<string>("smstemplatecontent") != null)
                {
                    //自定义模板变量替换
                    content = billtemplate.GetValue<string>("smstemplatecontent").Replace("@单据编号", billcode);
                    content = content.Replace("@往来单位", wldw);
                    content = content.Replace("@出库仓库", ckcangku);
                    content = content.Replace("@说明", explain);
                    content = content.Replace("@摘要", comment);
                    content = content.Replace("@运单号", expressnumber);
                    content = content.Replace("@承运单位", expresscompany);
                    content = content.Replace("@商品名称", spmc);
                    content = content.Replace("@销售数量", xsshl);
                    content = content.Replace("@销售单位", xsdw);
                    content = content.Replace("@基本计量单位", jbjldw);
                    content = content.Replace("@价税合计", jsje);
                    content = content.Replace("@签名", GetSMSSign());
                }
                // Queued messages go to the pending table unencoded. Immediate ones send
                // URL-encoded content and nick, then log the unencoded text together with the
                // service's reply message.
                if (ifbeforesend)
                {
                    InsertToBeforeSend(linkmobile, content, wldw);
                }
                else
                {
                    InsertToAfterSend(linkmobile, content, wldw, SendToSMS(linkmobile, HttpUtility.UrlEncode(content, Encoding.UTF8), HttpUtility.UrlEncode(wldw, Encoding.UTF8)));
                }
            }
            else if (billtype == 301 || billtype == 34 || billtype == 6 || billtype == 400)//订单（采购，销售，采购退货）单据
            {
                //自定义模板变量
                ctitle = "@单据编号、@往来单位、@入库仓库、@说明、@摘要、@商品名称、@采购数量、@采购单位、@基本计量单位、@价税合计、@签名";

                //自定义模板变量实体值获取
                string billcode = bill.billcode;
                string wldw = bill.dealbname;
                string ckcangku = bill.kfullname;
                string explain = bill.explain.Replace("【", "").Replace("】", "");
                string comment = bill.comment.Replace("【", "").Replace("】", "");
                //订单详情拆分
                IList<Detail> details = bill.Details;
                string spmc = string.Empty;
                string cgshl = string.Empty;
                string cgdw = string.Empty;
                string jbjldw = string.Empty;
                string jsje = string.Empty;
                decimal cgshl2 = 0;
                decimal jsje2 = 0;
                // Same rule as the sales group: only the first row supplies name, unit and
                // base-unit name, while quantity and total are summed over every row.
                for (int i = 0; i < details.Count; i++)
                {
                    var d = details[i];
                    if (i == 0)//商品只获取一个
                    {
                        spmc = d.fullname;
                        cgdw = d.munit;
                        jbjldw = GetUnitName(d.UnitId).GetValue<string>("fullname");
                    }
                    cgshl2 += d.MQty;
                    jsje2 += d.NTaxTotal;
                }
                cgshl = cgshl2.ToString("0.##");
                jsje = jsje2.ToString("0.##");

                if (billtemplate.GetValue<string>("smstemplatecontent") != "" && billtemplate.GetValue<string>("smstemplatecontent") != null)
                {
                    //自定义模板变量替换
                    content = billtemplate.GetValue<string>("smstemplatecontent").Replace("@单据编号", billcode);
                    content = content.Replace("@往来单位", wldw);
                    content = content.Replace("@入库仓库", ckcangku);
                    content = content.Replace("@说明", explain);
                    content = content.Replace("@摘要", comment);
                    content = content.Replace("@商品名称", spmc);
                    content = content.Replace("@采购数量", cgshl);
                    content = content.Replace("@采购单位", cgdw);
                    content = content.Replace("@基本计量单位", jbjldw);
                    content = content.Replace("@价税合计", jsje);
                    content = content.Replace("@签名", GetSMSSign());
                }
                if (ifbeforesend)
                {
                    InsertToBeforeSend(linkmobile, content, wldw);
                }
                else
                {
                    InsertToAfterSend(linkmobile, content, wldw, SendToSMS(linkmobile, HttpUtility.UrlEncode(content, Encoding.UTF8), HttpUtility.UrlEncode(wldw, Encoding.UTF8)));
                }
            }
            else if (billtype == 405 || billtype == 404)//订单（预收，预付）单据
            {
                //自定义模板变量注释
                ctitle = "@单据编号、@往来单位、@说明、@摘要、@价税合计、@签名";

                //自定义模板变量实体值获取
                string billcode = bill.billcode;
                string wldw = bill.dealbname;
                string explain = bill.explain.Replace("【", "").Replace("】", "");
                string comment = bill.comment.Replace("【", "").Replace("】", "");
                //订单详情拆分
                string jsje = string.Empty;
                IList<Detail> details = bill.Details;
                decimal jsje2 = 0;
                for (int i = 0; i < details.Count; i++)
                {
                    var d = details[i];
                    jsje2 += d.NTaxTotal;
                }
                jsje = jsje2.ToString("0.##");

                if (billtemplate.GetValue<string>("smstemplatecontent") != "" && billtemplate.GetValue<string>("smstemplatecontent") != null)
                {
                    //自定义模板变量替换
                    content = billtemplate.GetValue<string>("smstemplatecontent").Replace("@单据编号", billcode);
                    content = content.Replace("@往来单位", wldw);
                    content = content.Replace("@说明", explain);
                    content = content.Replace("@摘要", comment);
                    content = content.Replace("@价税合计", jsje);
                    content = content.Replace("@签名", GetSMSSign());
                }
                if (ifbeforesend)
                {
                    InsertToBeforeSend(linkmobile, content, wldw);
                }
                else
                {
                    InsertToAfterSend(linkmobile, content, wldw, SendToSMS(linkmobile, HttpUtility.UrlEncode(content, Encoding.UTF8), HttpUtility.UrlEncode(wldw, Encoding.UTF8)));
                }
            }
            else if (billtype == 4 || billtype == 66)//付款单-->应付模板
            {
                //自定义模板变量注释
                ctitle = "@单据编号、@结算单位、@说明、@摘要、@本币金额、@";
                if (billtype == 4)
                    ctitle = ctitle + "应收账款、@签名";
                else
                    ctitle = ctitle + "应付账款、@签名";

                //自定义模板变量实体值获取
                string billcode = bill.billcode;
                string jsdw = bill.bfullname;
                string explain = bill.explain.Replace("【", "").Replace("】", "");
                string comment = bill.comment.Replace("【", "").Replace("】", "");
                string bbje = string.Empty;
                string zwje = bill.smsaraptotal;
                //订单详情拆分
                IList<Detail> details = bill.Details;
                decimal bnje = 0;
                for (int i = 0; i < details.Count; i++)
                {
                    var d = details[i];
                    bnje += d.total;
                }
                bbje = bnje.ToString("0.##");

                if (billtemplate.GetValue<string>("smstemplatecontent") != "" && billtemplate.GetValue<string>("smstemplatecontent") != null)
                {
                    //自定义模板变量替换
                    content = billtemplate.GetValue<string>("smstemplatecontent").Replace("@单据编号", billcode);
                    content = content.Replace("@结算单位", jsdw);
                    content = content.Replace("@说明", explain);
                    content = content.Replace("@摘要", comment);
                    content = content.Replace("@本币金额", bbje);
                    // Only the placeholder that matches the type is replaced: @应收账款 for type 4 and
                    // @应付账款 for type 66.
                    content = content.Replace(billtype == 4 ? "@应收账款" : "@应付账款", zwje);
                    content = content.Replace("@签名", GetSMSSign());
                }
                if (ifbeforesend)
                {
                    InsertToBeforeSend(linkmobile, content, jsdw);
                }
                else
                {
                    InsertToAfterSend(linkmobile, content, jsdw, SendToSMS(linkmobile, HttpUtility.UrlEncode(content, Encoding.UTF8), HttpUtility.UrlEncode(jsdw, Encoding.UTF8)));
                }
            }
        }

        //push处理
        public static string SendToSMS(string mobile, string content, string nick)
        {
            // Builds a form body from the API key, content, mobile and nick. Content and nick are
            // expected to be URL-encoded by the caller already, while the key and mobile are
            // inserted as they are.
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("apikey={0}", UserConfig.ApiKey);
                sb.AppendFormat("&content={0}", content);
                sb.AppendFormat("&mobile={0}", mobile);
                sb.AppendFormat("&nick={0}", nick);
                // Posts to the SmsApiUrl setting plus /v1/sms/sendtz and returns the msg field of
                // the JSON reply. Any failure along the way, whether network, parsing or a missing
                // field, returns the fixed 发送失败 text instead.
                string result = PushToWeb(AppUtils.GetWebConfigKeyValue("SmsApiUrl") + "/v1/sms/sendtz", sb.ToString(), Encoding.UTF8);

                JObject res = (JObject)JsonConvert.DeserializeObject(result);
                return res["msg"].ToString();
            }
            catch
            {
                return "发送失败";
            }
        }
        public static string PushToWeb(string weburl, string data, Encoding encode)
        {
            // Sends data as an application/x-www-form-urlencoded POST, with the length set from
            // the encoded byte count. It reads the whole reply with the same encoding; failures
            // are thrown, and both shown callers catch them.
            byte[] bytes = encode.GetBytes(data);
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(weburl));
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/x-www-form-urlencoded";
            httpWebRequest.ContentLength = (long)bytes.Length;
            Stream requestStream = httpWebRequest.GetRequestStream();
            requestStream.Write(bytes, 0, bytes.Length);
            requestStream.Close();
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream(), encode);
            return streamReader.ReadToEnd();
        }

        /// <summary>
        /// Logs a sent message together with the service reply. Null arguments are stored as empty
        /// strings, so the insert never gets a null value.
        /// </summary>
        public static void InsertToAfterSend(string mobile, string content, string nick, string msg)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@mobile", mobile ?? string.Empty);
                dbHelper.AddParameter("@content", content ?? string.Empty);
                dbHelper.AddParameter("@nick", nick ?? string.Empty);
                dbHelper.AddParameter("@msg", msg ?? string.Empty);
                dbHelper.ExecuteNonQuerySQL(@"insert into AfterSendSMS(mobile,content,nick,msg) values(@mobile,@content,@nick,@msg)");
            }
        }

        /// <summary>
        /// Same as InsertToAfterSend, except that isgroup is set to '1' so group sends can be told
        /// apart in AfterSendSMS.
        /// </summary>
        public static void InsertToAfterSendForGroup(string mobile, string content, string nick, string msg)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@mobile", mobile ?? string.Empty);
                dbHelper.AddParameter("@content", content ?? string.Empty);
                dbHelper.AddParameter("@nick", nick ?? string.Empty);
                dbHelper.AddParameter("@msg", msg ?? string.Empty);
                dbHelper.ExecuteNonQuerySQL(@"insert into AfterSendSMS(mobile,content,nick,msg,isgroup) values(@mobile,@content,@nick,@msg,'1')");
            }
        }

        /// <summary>
        /// Queues a birthday message with the current API key and msg set to 未发送; the birthday
        /// value is stored as given, or empty when null.
        /// </summary>
        public static void InsertToBeforeSendForBirthday(string sendmobile, string sendcontent, string wldw, string birthday)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@mobile", sendmobile ?? string.Empty);
                dbHelper.AddParameter("@content", sendcontent ?? string.Empty);
                dbHelper.AddParameter("@nick", wldw ?? string.Empty);
                dbHelper.AddParameter("@apikey", UserConfig.ApiKey ?? string.Empty);
                dbHelper.AddParameter("@birthday", birthday ?? string.Empty);
                dbHelper.ExecuteNonQuerySQL(@"insert into BeforeSendSMSForBirthday(mobile,content,nick,apikey,msg,birthday) values(@mobile,@content,@nick,@apikey,'未发送',@birthday)");
            }
        }

        /// <summary>
        /// Queues a message in BeforeSendSMS with the current API key and msg 未发送 instead of
        /// sending it. SendSMS uses this when the template flag asks for sending before posting.
        /// </summary>
        public static void InsertToBeforeSend(string mobile, string content, string nick)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@mobile", mobile ?? string.Empty);
                dbHelper.AddParameter("@content", content ?? string.Empty);
                dbHelper.AddParameter("@nick", nick ?? string.Empty);
                dbHelper.AddParameter("@apikey", UserConfig.ApiKey ?? string.Empty);
                dbHelper.ExecuteNonQuerySQL(@"insert into BeforeSendSMS(mobile,content,nick,apikey,msg) values(@mobile,@content,@nick,@apikey,'未发送')");
            }
        }

        /// <summary>
        /// 短信签名获取
        /// </summary>
        /// <returns></returns>
        public static string GetSMSSign()
        {
            // Posts the API key to /v1/sms/getsign and keeps only the sign of the first element in
            // result, with quotes removed. For example, a sign of ABC gives 【ABC】, and an empty
            // result array gives 【】. Any failure returns 获取失败, which then appears in the message
            // text.
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("apikey={0}", UserConfig.ApiKey);
                string result = PushToWeb(AppUtils.GetWebConfigKeyValue("SmsApiUrl") + "/v1/sms/getsign", sb.ToString(), Encoding.UTF8);

                JObject res = (JObject)JsonConvert.DeserializeObject(result);
                string sign = string.Empty;
                foreach (var item in res["result"])
                {
                    sign = item["sign"].ToString().Replace("\"", "");
                    break;
                }
                return "【" + sign + "】";
            }
            catch
            {
                return "获取失败";
            }
        }
        /// <summary>
        /// 获取往来单位信息
        /// </summary>
        /// <param name="typeid"></param>
        /// <returns></returns>
        public static IHashObject GetBtypeInfo(string typeid)
        {
            // Looks up a partner row by typeid with a parameter; a null typeid is sent as an empty
            // string.
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@typeid", typeid ?? string.Empty);
                return dbHelper.SelectFirstRow(@"select * from btype where typeid=@typeid");
            }
        }
        /// <summary>
        /// 获取计量单位信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static IHashObject GetUnitName(int id)
        {
            // Reads the unit row whose unitsid matches; the integer is put straight into the SQL
            // text.
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                return dbHelper.SelectFirstRow(@"select * from ptype_units where unitsid=" + id);
            }
        }

        /// <summary>
        /// 检查应收款比(收款比)是否小于1.，如果大于1则提示
        /// </summary>
        private void CheckOutOfPayMoney()
        {
            // Opening bills and a paymentsreceived setting of 0 skip this check entirely.
            if (bill.isini == 1 || UserConfig.paymentsreceived == 0)
                return; //保存期初单据的时候不需要校验收款大于总金额

            // Only coupon types 423, 424 and 426 are checked. Other types pass through without any
            // payment comparison.
            List<int> billTypes = new List<int>() { 423, 424, 426 };
            if (billTypes.Contains(bill.billtype))
            {
                // For a total of zero or more, the received amount must not be negative, and total
                // minus received minus discount must stay zero or above. Example: 100 - 90 - 15 =
                // -5, which is rejected.
                if (bill.ntotalmoney >= 0) //根据总金额进行控制
                {
                    VchUtils.CheckError(bill.ntotalinmoney < 0, "系统控制单据上的收付款不能大于本单金额，本单金额为正，收付款金额不能小于0,请确认后重试!");
                    VchUtils.CheckError((bill.ntotalmoney - bill.ntotalinmoney - bill.npreferencemoney) < 0, "系统控制单据上的收付款不能大于本单金额，请确认后重试!");
                }
                else
                {
                    // For a negative total the signs flip. Example: total -100 with received -120
                    // and discount -5 gives -100 + 120 + 5 = 25, which is above zero and rejected;
                    // with received -90 the result is -5 and passes.
                    VchUtils.CheckError(bill.ntotalinmoney > 0, "系统控制单据上的收付款不能大于本单金额，本单金额为负，收付款金额不能大于0,请确认后重试!");
                    VchUtils.CheckError((bill.ntotalmoney - bill.ntotalinmoney - bill.npreferencemoney) > 0, "系统控制单据上的收付款不能大于本单金额，请确认后重试!");
                }
            }
        }

        /// <summary>
        /// 按照设置对单价、折扣价、含税单价、实际税率、换算率、折扣、进项税、应交税等取位
        /// </summary>
        private void ProcessRound()
        {
            // Rounds every quantity, price, rate, tax, discount and amount field of each main
            // detail row to the configured precision. This happens before the later checks and
            // before the detail rows are saved.
            if (bill.Details != null)
            foreach (var d in bill.Details)
            {
                d.qty = DigitConfigExtension.ToQty(d.qty);
                d.MQty = DigitConfigExtension.ToQty(d.MQty);
                d.NQty = DigitConfigExtension.ToQty(d.NQty);

                //根据零售金额取位
                d.NSalePrice = DigitConfigExtension.ToPrice(d.NSalePrice);
                d.MSalePrice = DigitConfigExtension.ToPrice(d.MSalePrice);
                d.CurMSalePrice = DigitConfigExtension.ToPrice(d.CurMSalePrice);

                d.price = DigitConfigExtension.ToPrice(d.price);
                d.MSalePrice = DigitConfigExtension.ToPrice(d.MSalePrice);

                //单位折扣价
                d.CurMDiscountPrice = DigitConfigExtension.ToPrice(d.CurMDiscountPrice);
                d.NDiscountPrice = DigitConfigExtension.ToPrice(d.NDiscountPrice);
                d.discountprice = DigitConfigExtension.ToPrice(d.discountprice);
                d.MDiscountPrice = DigitConfigExtension.ToPrice(d.MDiscountPrice);

                //单位含税单价
                d.CurMTaxPrice = DigitConfigExtension.ToPrice(d.CurMTaxPrice);
                d.NTaxPrice = DigitConfigExtension.ToPrice(d.NTaxPrice);
                d.taxprice = DigitConfigExtension.ToPrice(d.taxprice);
                d.MTaxPrice = DigitConfigExtension.ToPrice(d.MTaxPrice);

                d.UnitRate = DigitConfigExtension.ToTranslateRatee(d.UnitRate);
                d.tax = DigitConfigExtension.ToTax(d.tax);
                d.discount = DigitConfigExtension.ToDiscount(d.discount);

                d.NSaleTotal = DigitConfigExtension.ToTotal(d.NSaleTotal);
                d.total = DigitConfigExtension.ToTotal(d.total);
                d.NTotal = DigitConfigExtension.ToTotal(d.NTotal);

                //折后金额Wi算法固定为： 折后金额 = 数量*折扣单价
                d.discounttotal = DigitConfigExtension.ToTotal(d.discounttotal);

                d.NTaxMoney = DigitConfigExtension.ToTotal(d.NTaxMoney);
                d.TaxMoney = DigitConfigExtension.ToTotal(d.TaxMoney);
                d.NTaxTotal = DigitConfigExtension.ToTotal(d.NTaxTotal);
                d.taxtotal = DigitConfigExtension.ToTotal(d.taxtotal);
                //保存的时候再取位
                d.invoicemoney = DigitConfigExtension.ToTotal(d.invoicemoney);
                d.InvoiceMoneyEX = DigitConfigExtension.ToTotal(d.InvoiceMoneyEX);
                d.ninvoicemoney = DigitConfigExtension.ToTotal(d.ninvoicemoney);
                d.NInvoiceMoneyEX = DigitConfigExtension.ToTotal(d.NInvoiceMoneyEX);
                d.completeqty = DigitConfigExtension.ToQty(d.completeqty);
                d.CompleteTotal = DigitConfigExtension.ToTotal(d.CompleteTotal);
                d.NCompleteTotal = DigitConfigExtension.ToTotal(d.NCompleteTotal);
                d.invoiceqty = DigitConfigExtension.ToQty(d.invoiceqty);
                d.InvoiceNQty = DigitConfigExtension.ToTotal(d.InvoiceNQty);

                d.NBeforeTotal = DigitConfigExtension.ToTotal(d.NBeforeTotal);
                d.NBeforePrice = DigitConfigExtension.ToPrice(d.NBeforePrice);
                d.costtotal = DigitConfigExtension.ToTotal(d.costtotal);
                d.costprice = DigitConfigExtension.ToPrice(d.costprice);
                d.InvoiceCostPrice = DigitConfigExtension.ToPrice(d.InvoiceCostPrice);
                d.InvoiceCostTotal = DigitConfigExtension.ToTotal(d.InvoiceCostTotal);

                d.chargeoffvalue = DigitConfigExtension.ToTotal(d.chargeoffvalue);
                d.nchargeoffvalue = DigitConfigExtension.ToTotal(d.nchargeoffvalue);

                // These two fields are held as text. Non-empty values are parsed as decimals,
                // rounded and written back as text, and Convert.ToDecimal throws on text that is
                // not a number.
                if (!string.IsNullOrEmpty(d.beforetotal))
                    d.beforetotal = DigitConfigExtension.ToTotal(Convert.ToDecimal(d.beforetotal)).ToString();
                if (!string.IsNullOrEmpty(d.beforeprice))
                    d.beforeprice = DigitConfigExtension.ToPrice(Convert.ToDecimal(d.beforeprice)).ToString();

                //零售单的收付额比较特殊，此处进行了无效值判断
                if (d.completeqty != 0 && (d.CompleteTotal == 0 || d.NCompleteTotal == 0))
                {
                    d.CompleteTotal = DigitConfigExtension.ToTotal(d.completeqty * d.taxprice);
                    d.NCompleteTotal = DigitConfigExtension.ToTotal(d.completeqty * d.NTaxPrice);
                }
            }
            // Without multi-unit rows the method ends here; the rounding below repeats the
            // main-row rules for Details2.
            if (bill.Details2 == null)
                return;
            foreach (var d in bill.Details2) //多单位文本验证
            {
                d.qty = DigitConfigExtension.ToQty(d.qty);
                d.MQty = DigitConfigExtension.ToQty(d.MQty);
                d.NQty = DigitConfigExtension.ToQty(d.NQty);

                //根据零售金额取位
                d.NSalePrice = DigitConfigExtension.ToPrice(d.NSalePrice);
                d.CurMSalePrice = DigitConfigExtension.ToPrice(d.CurMSalePrice);

                d.price = DigitConfigExtension.ToPrice(d.price);
                d.MSalePrice = DigitConfigExtension.ToPrice(d.MSalePrice);

                //单位折扣价
                d.CurMDiscountPrice = DigitConfigExtension.ToPrice(d.CurMDiscountPrice);
                d.NDiscountPrice = DigitConfigExtension.ToPrice(d.NDiscountPrice);
                d.discountprice = DigitConfigExtension.ToPrice(d.discountprice);
                d.MDiscountPrice = DigitConfigExtension.ToPrice(d.MDiscountPrice);

                //单位含税单价
                d.CurMTaxPrice = DigitConfigExtension.ToPrice(d.CurMTaxPrice);
                d.NTaxPrice = DigitConfigExtension.ToPrice(d.NTaxPrice);
                d.taxprice = DigitConfigExtension.ToPrice(d.taxprice);
                d.MTaxPrice = DigitConfigExtension.ToPrice(d.MTaxPrice);

                d.UnitRate = DigitConfigExtension.ToTranslateRatee(d.UnitRate);
                d.tax = DigitConfigExtension.ToTax(d.tax);
                d.discount = DigitConfigExtension.ToDiscount(d.discount);

                d.NSaleTotal = DigitConfigExtension.ToTotal(d.NSaleTotal);
                d.total = DigitConfigExtension.ToTotal(d.total);
                d.NTotal = DigitConfigExtension.ToTotal(d.NTotal);

                //折后金额Wi算法固定为： 折后金额 = 数量*折扣单价
                d.discounttotal = DigitConfigExtension.ToTotal(d.discounttotal);

                d.NTaxMoney = DigitConfigExtension.ToTotal(d.NTaxMoney);
                d.TaxMoney = DigitConfigExtension.ToTotal(d.TaxMoney);
                d.NTaxTotal = DigitConfigExtension.ToTotal(d.NTaxTotal);
                d.taxtotal = DigitConfigExtension.ToTotal(d.taxtotal);
                //保存的时候再取位
                d.invoicemoney = DigitConfigExtension.ToTotal(d.invoicemoney);
                d.InvoiceMoneyEX = DigitConfigExtension.ToTotal(d.InvoiceMoneyEX);
                d.ninvoicemoney = DigitConfigExtension.ToTotal(d.ninvoicemoney);
                d.NInvoiceMoneyEX = DigitConfigExtension.ToTotal(d.NInvoiceMoneyEX);
                d.completeqty = DigitConfigExtension.ToQty(d.completeqty);
                d.CompleteTotal = DigitConfigExtension.ToTotal(d.CompleteTotal);
                d.NCompleteTotal = DigitConfigExtension.ToTotal(d.NCompleteTotal);
                d.invoiceqty = DigitConfigExtension.ToQty(d.invoiceqty);
                d.InvoiceNQty = DigitConfigExtension.ToTotal(d.InvoiceNQty);

                d.NBeforeTotal = DigitConfigExtension.ToTotal(d.NBeforeTotal);
                d.NBeforePrice = DigitConfigExtension.ToPrice(d.NBeforePrice);
                d.costtotal = DigitConfigExtension.ToTotal(d.costtotal);
                d.costprice = DigitConfigExtension.ToPrice(d.costprice);
                d.InvoiceCostPrice = DigitConfigExtension.ToPrice(d.InvoiceCostPrice);
                d.InvoiceCostTotal = DigitConfigExtension.ToTotal(d.InvoiceCostTotal);

                d.chargeoffvalue = DigitConfigExtension.ToTotal(d.chargeoffvalue);
                d.nchargeoffvalue = DigitConfigExtension.ToTotal(d.nchargeoffvalue);

                if (!string.IsNullOrEmpty(d.beforetotal))
                    d.beforetotal = DigitConfigExtension.ToTotal(Convert.ToDecimal(d.beforetotal)).ToString();
                if (!string.IsNullOrEmpty(d.beforeprice))
                    d.beforeprice = DigitConfigExtension.ToPrice(Convert.ToDecimal(d.beforeprice)).ToString();

                //零售单的收付额比较特殊，此处进行了无效值判断
                if (d.completeqty != 0 && (d.CompleteTotal == 0 || d.NCompleteTotal == 0))
                {
                    d.CompleteTotal = DigitConfigExtension.ToTotal(d.completeqty * d.taxprice);
                    d.NCompleteTotal = DigitConfigExtension.ToTotal(d.completeqty * d.NTaxPrice);
                }
            }
        }

        /// <summary>
        /// 提交或撤销单据审核，并发送审核提醒
        /// </summary>
        /// <param name="ifConfirm">是否提交审核</param>
        /// <param name="billIndexType">单据索引类型</param>
        /// <param name="billNumberId">单据内码ID</param>
        public static void IfBillAuditing(bool ifConfirm, int billIndexType, int billNumberId)
        {
            // Uses its own DbHelper, so the audit changes here are not part of any save
            // transaction. ifConfirm chooses between submitting the bill for audit and resetting
            // its audit marker.
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                if (ifConfirm)
                {
                    // IDs 0 and -1 are skipped with no submission and no error, since neither
                    // refers to a stored bill.
                    if (billNumberId != 0 && billNumberId != -1)
                    {
                        int result = 0;
                        try
                        {
                            dbHelper.AddParameter("@BillNumberId", billNumberId);
                            dbHelper.AddParameter("@BillIndexType", billIndexType);
                            dbHelper.AddParameter("@OperatorETypeID", UserInfo.UserID);
                            // The procedure returns 0 on success and -2 when the bill is already
                            // submitted; the checks after the try turn these codes into messages.
                            result = dbHelper.ExecuteReturnValueProcedure("GP_AddDataToAuditingBill");
                            // Alerts are sent only when the IMSwitch setting parses as true and
                            // both the user setting and the online-info limit allow it. A setting
                            // that cannot be parsed as a boolean lands in the outer catch.
                            if (Convert.ToBoolean(AppUtils.GetWebConfigKeyValue("IMSwitch")) && UserConfig.isAuditingMessage && Limit.LIMIT_ONLINE_INFO)
                            {
                                IHashObject billInfo = GetBillInfo(billIndexType, billNumberId);
                                // The IM alert passes billNumberId both as the audit ID and as the
                                // bill ID, and builds its text from the bill's code and name.
                                SendBillAuditing(billNumberId, billIndexType.ToString(), string.Format("你有一张单据编号为{0}的{1}需要审核，请确认！", billInfo["billcode"], billInfo["billname"]), Convert.ToInt32(billInfo["billtype"]), billNumberId);
                                dbHelper.AddParameter("@BillNumberID", billNumberId);
                                dbHelper.AddParameter("@BillIndexType", billIndexType);
                                IHashObject auditingInfo = dbHelper.SelectFirstRow("SELECT afs.AuditingType, A.StepReasons,A.ETypeID,B.UserCode,B.FullName FROM AuditingBill A INNER JOIN Employee B ON A.ETypeID=B.TypeID LEFT JOIN AuditingFlowSet afs ON afs.AuditingID=A.AuditingID WHERE A.BillNumberID=" + billNumberId);
                                try
                                {
                                    // The static lock lets only one thread at a time build and
                                    // send a DDing alert in this process. Any exception inside
                                    // this block is caught and dropped, so a DDing failure does
                                    // not fail the submission.
                                    lock (_ddMsglock)
                                    {
                                        IList etypes = GetBillAuditingEtype(-1, billNumberId, billIndexType.ToString()) as IList;
                                        string typeids = string.Empty;
                                        string usercodes = string.Empty;
                                        string fullnames = string.Empty;
                                        string auditingsteps = string.Empty;
                                        string reasons = string.Empty;
                                        // Each auditor adds a value followed by a comma to each
                                        // list, for example "A,B,", and the lists keep their
                                        // trailing comma. One query per auditor fetches that
                                        // auditor's step and reason text.
                                        foreach (IHashObject etype in etypes)
                                        {
                                            typeids = typeids + etype.GetValue<string>("typeid") + ",";
                                            usercodes = usercodes + etype.GetValue<string>("usercode") + ",";
                                            fullnames = fullnames + etype.GetValue<string>("fullname") + ",";
                                            auditingsteps = auditingsteps + etype.GetValue<string>("auditingstep") + ",";
                                            dbHelper.AddParameter("@etypeid", etype.GetValue<string>("typeid") ?? string.Empty);
                                            IHashObject stepInfo = dbHelper.SelectFirstRow("SELECT afd.AuditingStep, afs.AuditingType, A.StepReasons,A.ETypeID,B.UserCode,B.FullName FROM AuditingBill A INNER JOIN Employee B ON A.ETypeID=B.TypeID LEFT JOIN AuditingFlowSet afs ON afs.AuditingID=A.AuditingID LEFT JOIN AuditingFlowDetail afd ON afd.AuditingID=A.AuditingID WHERE A.BillNumberID=" + billNumberId + " AND afd.ETypeID=@etypeid AND afd.billtype=" + billInfo.GetValue<int>("billtype"));
                                            // The reason list is split on a fixed separator, and
                                            // the element at auditingstep - 1 is taken because
                                            // steps count from 1. The first two characters are
                                            // then dropped and the text is cut at the first space.
                                            // Example: "XYabc def" becomes "abc", and "XYabc" also
                                            // becomes "abc".
                                            string reason = Regex.Split(stepInfo.GetValue<string>("stepreasons"), "жи", RegexOptions.IgnoreCase)[stepInfo.GetValue<int>("auditingstep") - 1];
                                            if (reason.IndexOf(' ') == -1)
                                                reason = reason.Substring(2);
                                            else
                                                reason = reason.Substring(2, reason.IndexOf(' ') - 2);
                                            reasons = reasons + reason + ",";
                                        }
                                        int billtype = Convert.ToInt32(billInfo["billtype"]);
                                        // The DDing alert goes out only for bill types 300, 11 and
                                        // 36; other types get only the IM message.
                                        if (billtype == 300 || billtype == 11 || billtype == 36)
                                            SendMsgToDDingByDouble(typeids, usercodes, fullnames, auditingsteps, billInfo, reasons, billNumberId, billIndexType, auditingInfo.GetValue<string>("auditingtype"), string.Format("您好，您有一张({0})提交的单据({1})需要审核", UserInfo.UserName, billInfo["billname"].ToString() + "：" + billInfo["billcode"].ToString()));
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The lost-session message is mapped to the alert-failure text; every
                            // other exception is reported as a failed submission, with the
                            // exception passed along.
                            if (ex.Message == "会话已丢失，请重新登录！")
                                VchUtils.CheckError(true, ex, "该单据发送提示信息失败！");
                            VchUtils.CheckError(true, ex, "该单据提交审核失败！");
                        }
                        // Runs after the try, so a return code of -2 gives the
                        // duplicate-submission message and any other non-zero code gives the
                        // generic failure.
                        VchUtils.CheckError(result == -2, "该单据已经提交审核，不能重复提交，请确认后重试！");
                        VchUtils.CheckError(result != 0, "该单据提交审核失败！请确认后重试！");
                    }
                }
                else
                {
                    // Revoking sets a different marker for each index type. Types 0 and 3 set
                    // IfAudit to 0, type 4 sets BillState to 1, and types 1 and 5 set IfAudit to
                    // 1. Any other type changes BillIndex only when the bill's type is 184 or 185.
                    if (billIndexType == 0)
                    {
                        dbHelper.AddParameter("@billnumberid", billNumberId);
                        dbHelper.ExecuteNonQuerySQL("UPDATE OrderIndex SET IfAudit=0 WHERE BillNumberId=@billnumberid");
                    }
                    else if (billIndexType == 3)
                    {
                        dbHelper.AddParameter("@billnumberid", billNumberId);
                        dbHelper.ExecuteNonQuerySQL("UPDATE RequestIndex SET IfAudit=0 WHERE BillNumberId=@billnumberid");
                    }
                    else if (billIndexType == 4)
                    {
                        dbHelper.AddParameter("@billnumberid", billNumberId);
                        dbHelper.ExecuteNonQuerySQL("UPDATE CommissionBillNew SET BillState=1 WHERE BillNumberId=@billnumberid");
                    }
                    else if (billIndexType == 1)
                    {
                        dbHelper.AddParameter("@billnumberid", billNumberId);
                        dbHelper.ExecuteNonQuerySQL("UPDATE LendIndex SET IfAudit=1 WHERE BillNumberId=@billnumberid");
                    }
                    else if (billIndexType == 5)
                    {
                        dbHelper.AddParameter("@billnumberid", billNumberId);
                        dbHelper.ExecuteNonQuerySQL("UPDATE ReceiptBillIndex SET IfAudit=1 WHERE BillNumberID=@billnumberid");
                    }
                    else
                    {
                        dbHelper.AddParameter("@billnumberid", billNumberId);
                        dbHelper.ExecuteNonQuerySQL("IF EXISTS(SELECT 1 FROM BillIndex WHERE BillNumberId=@billnumberid AND BillType IN (184,185)) UPDATE billindex SET IfAudit=0 WHERE BillNumberId=@billnumberid");
                    }
                }
            }
        }

        /// <summary>
        /// 获取钉钉配置信息
        /// </summary>
        /// <returns></returns>
        private static IHashObject GetDDingInfo()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Reads the first DDing settings row from the SysDataDB database; the send methods
                // return early when there is none.
                return dbHelper.SelectFirstRow("select corpid,corpsecrect,serverip,serverport,appid ,guid from SysDataDB..ddinginfo");
            }
        }

        /// <summary>
        /// 发送钉钉审核消息（双向）
        /// </summary>
        public static void SendMsgToDDingByDouble(string typeids, string erpids, string erpnames, string auditingsteps, IHashObject billInfo, string res, int billNumberId, int billIndexType, string auditingtype, string message)
        {
            // Opens a TCP connection to the configured IPv4 address and port and sends one framed
            // JSON command. It then starts a task that waits for the server's reply and closes the
            // socket.
            IHashObject ddingInfo = GetDDingInfo();
            if (ddingInfo == null)
                return;
            string corpid = ddingInfo.GetValue<string>("corpid");
            string serverip = ddingInfo.GetValue<string>("serverip");
            int serverport = ddingInfo.GetValue<int>("serverport");
            string guid = ddingInfo.GetValue<string>("guid");
            string appid = ddingInfo.GetValue<string>("appid");
            string corpsecret = ddingInfo.GetValue<string>("corpsecrect");

            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.Connect(new IPEndPoint(IPAddress.Parse(serverip), serverport));

            // The total is parsed as a double and formatted with at most two decimals, so 1234.5
            // becomes "1234.5" and 10 becomes "10".
            string totalmoney = double.Parse(billInfo.GetValue<string>("totalmoney")).ToString("0.##");
            // The receive task is created here but started only after the packet has been sent.
            Task receiveTask = new Task(() => RecMsg(socket));

            JObject json = new JObject();
            json.Add("command", "SEND_DD_MSG_TODOUBLE");
            json.Add("typeids", typeids);
            json.Add("erp_userid", erpids);
            json.Add("erp_username", erpnames);
            json.Add("auditingsteps", auditingsteps);
            json.Add("billnumberid", billNumberId);
            json.Add("billindextype", billIndexType);
            json.Add("reson", res);
            json.Add("auditingtype", auditingtype);
            json.Add("billtype", billInfo.GetValue<int>("billtype"));
            json.Add("stypeid", billInfo.GetValue<string>("stypeid"));
            json.Add("dtypeid", billInfo.GetValue<string>("dtypeid"));
            json.Add("etypeid", billInfo.GetValue<string>("etypeid"));
            json.Add("dealbtypeid", billInfo.GetValue<string>("dealbtypeid"));
            json.Add("billtypename", billInfo.GetValue<string>("billname"));
            json.Add("billdate", billInfo.GetValue<DateTime>("billdate").ToString("yyyy-MM-dd"));
            json.Add("billcode", billInfo.GetValue<string>("billcode"));
            json.Add("sfullname", billInfo.GetValue<string>("sfullname"));
            json.Add("bfullname", billInfo.GetValue<string>("bfullname"));
            json.Add("dfullname", billInfo.GetValue<string>("dfullname"));
            json.Add("efullname", billInfo.GetValue<string>("efullname"));
            json.Add("totalmoney", totalmoney);
            json.Add("corpid", corpid);
            json.Add("corp_secret", corpsecret);
            json.Add("apptype", "FX");
            json.Add("appid", appid);
            json.Add("guid", guid);
            json.Add("dbname", UserInfo.Database);
            json.Add("msg_body", message);

            // The command name is put as a prefix before the JSON text, and line breaks are
            // removed so the whole payload is one line.
            string data = "$SEND_DD_MSG_TODOUBLE$" + json.ToString().Replace("\r\n", string.Empty);
            byte[] body = Encoding.UTF8.GetBytes(data.Trim());
            // The frame is a fixed four-byte prefix, then the body length as BitConverter bytes in
            // the machine's byte order, then the UTF-8 body. The three segments are written with a
            // single Send call.
            List<ArraySegment<byte>> packet = new List<ArraySegment<byte>>(3);
            packet.Add(new ArraySegment<byte>(new byte[] { 1, 2, 1, 255 }));
            packet.Add(new ArraySegment<byte>(BitConverter.GetBytes(body.Length)));
            packet.Add(new ArraySegment<byte>(body));
            socket.Send(packet);
            receiveTask.Start();
        }

        /// <summary>
        /// 发送钉钉消息
        /// </summary>
        public static void SendMsgToDDing(IHashObject auditUserInfo, string message)
        {
            // A simpler form of the double-message sender: it sends only the reviewer's code and
            // name, the corp and app IDs, and the text, using the same frame layout.
            IHashObject ddingInfo = GetDDingInfo();
            if (ddingInfo == null)
                return;
            string corpid = ddingInfo.GetValue<string>("corpid");
            string serverip = ddingInfo.GetValue<string>("serverip");
            int serverport = ddingInfo.GetValue<int>("serverport");
            string appid = ddingInfo.GetValue<string>("appid");

            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.Connect(new IPEndPoint(IPAddress.Parse(serverip), serverport));
            Task receiveTask = new Task(() => RecMsg(socket));

            JObject json = new JObject();
            json.Add("command", "SEND_DD_MSG");
            json.Add("erp_userid", auditUserInfo.GetValue<string>("usercode"));
            json.Add("erp_username", auditUserInfo.GetValue<string>("fullname"));
            json.Add("corpid", corpid);
            json.Add("apptype", "FX");
            json.Add("appid", appid);
            json.Add("msg_body", message);

            string data = "$SEND_DD_MSG$" + json.ToString().Replace("\r\n", string.Empty);
            byte[] body = Encoding.UTF8.GetBytes(data.Trim());
            List<ArraySegment<byte>> packet = new List<ArraySegment<byte>>(3);
            packet.Add(new ArraySegment<byte>(new byte[] { 1, 2, 1, 255 }));
            packet.Add(new ArraySegment<byte>(BitConverter.GetBytes(body.Length)));
            packet.Add(new ArraySegment<byte>(body));
            socket.Send(packet);
            receiveTask.Start();
        }

        /// <summary>
        /// Waits for a single Receive of up to 1 MiB. Whatever arrives, a reply or a closed
        /// connection, the socket is closed and the method returns, so the loop body runs only
        /// once.
        /// </summary>
        private static void RecMsg(Socket socket)
        {
            while (true)
            {
                byte[] buffer = new byte[1048576];
                int length = socket.Receive(buffer);
                if (length > 0)
                {
                    string msg = Encoding.UTF8.GetString(buffer);
                    if (msg.Equals("0"))
                    {
                        socket.Close();
                        return;
                    }
                    socket.Close();
                    return;
                }
                else
                {
                    socket.Close();
                    return;
                }
            }
        }

        /// <summary>
        /// 发送单据审核提醒消息
        /// </summary>
        public static void SendBillAuditing(int BillAuditingId, string BillIndexType, string message, int billtype, int billnumberid = 0)
        {
            // Receivers come from GetBillAuditingEtype with step -1. The billcode field is "00000"
            // only for bill type 57 whose BillIndex warehouse is "00000"; otherwise it is empty.
            IList receiver = GetBillAuditingEtype(-1, BillAuditingId, BillIndexType) as IList;
            HashObject head = new HashObject();
            head["title"] = "你有新的待审核单据";
            head["content"] = message;
            head["typeid"] = "10";
            if (billtype == 57 && IsBillAllKtype(billtype, BillAuditingId))
                head["billcode"] = "00000";
            else
                head["billcode"] = "";
            head["billtype"] = billtype;
            head["senderid"] = UserInfo.UserID;
            head["sendername"] = UserInfo.UserName;
            head["messagetype"] = 4;
            head["senderip"] = string.Empty;
            head["receiverip"] = string.Empty;
            head["constring"] = AppUtils.ConnectionString;
            head["billnumberid"] = billnumberid;
            new IMNoSocketServer().SendMultMessage(receiver, head);
        }

        /// <summary>
        /// 获取单据审核人
        /// </summary>
        public static IHashObjectList GetBillAuditingEtype(int AuditingStep, int BillAuditingId, string BillIndexType)
        {
            // Runs Web_QueryAuditingEtype with the audit ID, index type and step, passed as a
            // parameter hash; the shown callers always pass step -1.
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                IHashObject param = new HashObject();
                param["BillAuditingId"] = BillAuditingId;
                param["BillIndexType"] = BillIndexType;
                param["AuditingStep"] = AuditingStep;
                IHashObjectList etypes = dbHelper.ProcedureSelect("Web_QueryAuditingEtype", param);
                return etypes;
            }
        }

        /// <summary>
        /// Hash单据-->强类型 单据
        /// </summary>
        protected static Bill Convert2ClassByHash(IHashObject hashBill)
        {
            // Static version of the conversion, used by the static SMS overloads; it cannot be
            // overridden by derived classes.
            return PassVch_Helper.Convert2Class(hashBill);
        }

        /// <summary>
        /// 单据是否为全部仓库
        /// </summary>
        public static bool IsBillAllKtype(int inBilltype, int BillAuditingId)
        {
            // Looks up the warehouse of the BillIndex row with this type and ID; only the exact
            // value "00000" counts as all warehouses.
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@inBilltype", inBilltype);
                dbHelper.AddParameter("@BillAuditingId", BillAuditingId);
                IHashObject row = dbHelper.SelectFirstRow("SELECT ktypeid FROM dbo.BillIndex WHERE BillType=@inBilltype AND BillNumberId = @BillAuditingId");
                if (row["ktypeid"].ToString() == "00000")
                    return true;
                return false;
            }
        }

        /// <summary>
        /// 获取单据名称
        /// </summary>
        public static string GetBillName(int Billtype)
        {
            // Returns the BillName text for a bill type from the BillName table.
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@Billtype", Billtype);
                IHashObject row = dbHelper.SelectFirstRow("SELECT BillName FROM dbo.BillName WHERE Billtype=@Billtype");
                return row["billname"].ToString();
            }
        }

        /// <summary>
        /// 获取单据信息
        /// </summary>
        public static IHashObject GetBillInfo(int billIndexType, int billNumberId)
        {
            // Picks the index table from the index type. 0 gives orderindex, 3 requestindex, 1
            // LendIndex, 5 ReceiptBillIndex and 7 FactIndex, and any other value billindex. Type 4
            // returns at once with billtype fixed to 311.
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                string tableName = billIndexType == 0 ? "orderindex" : "billindex";
                if (billIndexType == 3)
                {
                    tableName = "requestindex";
                }
                else if (billIndexType == 1)
                {
                    tableName = "LendIndex";
                }
                else if (billIndexType == 4)
                {
                    tableName = "CommissionBillNew";
                    dbHelper.AddParameter("@billNumberId", billNumberId);
                    return dbHelper.SelectFirstRow("SELECT billcode,BillName,311 as billtype FROM " + tableName + " A INNER JOIN BillName b ON b.Billtype=311 WHERE A.BillNumberId=@billNumberId");
                }
                else if (billIndexType == 5)
                {
                    tableName = "ReceiptBillIndex";
                }
                else if (billIndexType == 7)
                {
                    tableName = "FactIndex";
                }
                dbHelper.AddParameter("@billNumberId", billNumberId);
                // The tables other than orderindex and billindex return only code, name, type and
                // date. The totals and name columns that SendMsgToDDingByDouble reads are only in
                // the query for those two tables.
                if (tableName != "orderindex" && tableName != "billindex")
                    return dbHelper.SelectFirstRow("SELECT billcode,BillName,a.billtype,a.BillDate,a.BillCode FROM " + tableName + " A INNER JOIN BillName b ON a.Billtype = b.Billtype WHERE A.BillNumberId=@billNumberId");
                return dbHelper.SelectFirstRow("SELECT a.totalmoney,billcode,BillName,a.billtype,a.BillDate,a.BillCode,a.DealBTypeID,a.ktypeid,a.dtypeid,a.stypeid,a.etypeid,(select fullname from department where typeid=a.dtypeid) as dfullname,(select fullname from stype where typeid=a.stypeid) as sfullname,(select fullname from employee where typeid=a.etypeid) as efullname,(select fullname from stock where typeid=a.ktypeid) as kfullname,(select fullname from btype where typeid=a.DealBTypeID) as bfullname  FROM " + tableName + " A INNER JOIN BillName b ON a.Billtype = b.Billtype WHERE A.BillNumberId=@billNumberId");
            }
        }

        /// <summary>
        /// Hash单据-->强类型 单据（用于单据取数用）
        /// </summary>
        /// <param name="hashBill">hash类型的单据</param>
        /// <returns>强类型bill</returns>
        protected virtual Bill Convert2Class(IHashObject hashBill)
        {
            // PassNormalBill calls this twice, once for bill and once for passbill, so an override
            // affects both.
            return PassVch_Helper.Convert2Class(hashBill);
        }

        protected virtual void BillDetailSave()
        {
        }

        /// <summary>
        /// 保存明细数据
        /// </summary>
        protected virtual void BillDetailSaveDT()
        {
        }

        /// <summary>
        /// -->处理草稿单据中的数量（草稿单据的草稿数量应该经过计算而记录到数量里！）
        /// </summary>
        protected virtual void BillDealDraftQTY()
        {
            // Runs GP_Deal_DraftQTY on the instance dbHelper with the "+" effect flag, so it joins
            // the open transaction when called during a save.
            dbHelper.AddParameter("@BillNumberID", bill.billnumberid);
            dbHelper.AddParameter("@BillType", bill.billtype);
            dbHelper.AddParameter("@EffectFlag", "+");
            dbHelper.ExecuteNonQueryProcedure("GP_Deal_DraftQTY");
        }
        /// <summary>
        /// 检查单据明细部分输入是否合法
        /// </summary>
        protected virtual void CheckDetails()
        {
            // Empty detail lists are rejected for every type except the seven service and
            // insurance types listed, which may be saved without rows.
            if (bill.BillType != BillType.QP_INVOICE_SALE_VCHTYPE
                && bill.BillType != BillType.QP_WX_QUICKREPAIR_VCHTYPE
                && bill.BillType != BillType.QP_WX_EVALUATION_VCHTYPE
                && bill.BillType != BillType.QP_INSURANCEBILL_VCHTYPE
                && bill.BillType != BillType.QP_SUCCOR_VCHTYPE
                && bill.BillType != BillType.QP_RECEPTIONREG_VCHTYPE
                && bill.BillType != BillType.QP_ThreePacketsBill_VCHTYPE)
            {
                VchUtils.CheckError(bill.Details.Count == 0, "单据表格中没有数据需要保存！");
            }

            // Finding any account line with the member-storage ID sets IsUseVipCz on the bill, and
            // the search stops at the first match.
            IList<AtypeDetail> multAtype = bill.MultAtype;
            foreach (AtypeDetail vt in multAtype)
            {
                if (vt.nid == AccountStr.MemberStorage)
                {
                    bill.IsUseVipCz = true;
                    break;
                }
            }
            // The discount, unit and combination checks run in this order, so a discount violation
            // is reported before a missing unit or a combination product.
            CheckBuyOrSaleMinDiscount();

            CheckMUnit();

            CheckPtype();
        }

        /// <summary>
        /// 验证商品是否是组合商品（不支持的业务直接提示！）
        /// </summary>
        protected void CheckPtype()
        {
            // Combination products are rejected on these ten purchase and sales types only; other
            // types skip the per-row lookups entirely.
            BillType[] billtypes =
                                      {
                                      //采购：
                                      BillType.BUYREQUESTBILL_VCHTYPE,
                                      BillType.PRICEQUERY_VCHTYPE, 
                                      BillType.BUYORDER_VCHTYPE, 
                                      BillType.BUY_VCHTYPE,
                                      BillType.BUYBACK_VCHTYPE,  
                                      BillType.BUYGOODS_EXCHANGE_VCHTYPE,  
                                      BillType.SALEORDER_VCHTYPE,
                                      BillType.SALE_VCHTYPE, 
                                      BillType.SALEBACK_VCHTYPE, 
                                      BillType.SALEGOODS_EXCHANGE_VCHTYPE 
                                      };

            // One database lookup runs per main and multi-unit row, and rows are checked in order,
            // so the first combination product found gives the error with its name.
            if (billtypes.Contains(bill.BillType))
            {
                if (bill.Details != null)
                {
                    foreach (var d in bill.Details)
                    {
                        VchUtils.CheckError(CheckPtypeIsCombination(d.typeid),
                            string.Format("商品{0}为组合商品，请确认后重试！", d.fullname));
                    }
                }
                if (bill.Details2 != null) //多单位商品判断
                {
                    foreach (var d in bill.Details2)
                    {
                        VchUtils.CheckError(CheckPtypeIsCombination(d.typeid),
                            string.Format("商品{0}为组合商品，请确认后重试！", d.fullname));
                    }
                }
            }

        }

        /// <summary>
        /// 验证商品是否是组合商品
        /// </summary>
        /// <param name="ptypeid">要验证的商品信息主键</param>
        protected bool CheckPtypeIsCombination(string ptypeid)
        {
            // Runs on its own DbHelper. A row exists only for a matching, non-deleted product
            // flagged as a combination product.
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                string sql = "SELECT 1 FROM dbo.PType WHERE typeID = @ptypeid AND iscombinationproduct=1 AND deleted=0";
                dbHelper.AddParameter("@ptypeid", ptypeid);
                DataRow row = dbHelper.ExecuteFirstRowSQL(sql);
                return row != null;
            }
        }
        /// <summary>
        /// 验证商品单位是否存在
        /// </summary>
        protected void CheckMUnit()
        {
            // Unit IDs of zero or below are not checked. A row with both a display unit and a base
            // unit gets two separate lookups, and the main, multi-unit and combination lists are
            // checked in that order.
            if (bill.Details != null)
            {
                foreach (var d in bill.Details)
                {
                    if (d.munitid > 0)
                    {
                        VchUtils.CheckError(!CheckMUnitIsHave(d.typeid, d.munitid),
                            string.Format("商品{0}的单位不存在,请确认后重试!", d.fullname));
                    }

                    if (d.UnitId > 0)
                    {
                        VchUtils.CheckError(!CheckMUnitIsHave(d.typeid, d.UnitId),
                            string.Format("商品{0}的单位不存在,请确认后重试!", d.fullname));
                    }
                }
            }

            if (bill.Details2 != null)
            {
                foreach (var d in bill.Details2)
                {
                    if (d.munitid > 0)
                    {
                        VchUtils.CheckError(!CheckMUnitIsHave(d.typeid, d.munitid),
                            string.Format("商品{0}的单位不存在,请确认后重试!", d.fullname));
                    }

                    if (d.UnitId > 0)
                    {
                        VchUtils.CheckError(!CheckMUnitIsHave(d.typeid, d.UnitId),
                            string.Format("商品{0}的单位不存在,请确认后重试!", d.fullname));
                    }
                }
            }

            if (bill.DetailsCombination != null)
            {
                foreach (var d in bill.DetailsCombination)
                {
                    if (d.munitid > 0)
                    {
                        VchUtils.CheckError(!CheckMUnitIsHave(d.typeid, d.munitid),
                            string.Format("商品{0}的单位不存在,请确认后重试!", d.fullname));
                    }

                    if (d.UnitId > 0)
                    {
                        VchUtils.CheckError(!CheckMUnitIsHave(d.typeid, d.UnitId),
                            string.Format("商品{0}的单位不存在,请确认后重试!", d.fullname));
                    }
                }
            }
        }


        /// <summary>
        /// 验证商品单位是否存在
        /// </summary>
        protected bool CheckMUnitIsHave(string ptypeid, int munitid)
        {
            // A unit counts as present only when the product and unit ID match and IsUse is 1.
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                string sql = "SELECT 1 FROM dbo.PType_Units_Ext WHERE PtypeID = @ptypeid AND UnitsId = @munitid AND IsUse =  1";
                dbHelper.AddParameter("@ptypeid", ptypeid);
                dbHelper.AddParameter("@munitid", munitid);
                DataRow row = dbHelper.ExecuteFirstRowSQL(sql);
                return row != null;
            }
        }
        /// <summary>
        /// 买入买出判断预设折扣是否小于最小折扣
        /// </summary>
        protected void CheckBuyOrSaleMinDiscount()
        {
            //报价单 采购调价单 采购请购单 库存变价单 零售单 分支结算暂时没提供商品操作权限，目前没有做控制
            //普通采购:采购订单 采购单 采购退货单 商品置换单       采购权限
            //委托采购:采购订单 委托发货单 委托收款单 委托退货单  采购权限 
            //鉴定单                                       无预设折扣，不需要控制
            //普通销售:销售订单 销售出库单  销售退货单  商品置换单 销售权限
            //委托销售:销售订单 委托发货单 委托收款单 委托退货单  销售权限 
            //送货单：无预设折扣，不需要控制

            BillType[] billtypes1 = {BillType.BUYREQUESTBILL_VCHTYPE,
                                   BillType.PRICEQUERY_VCHTYPE, 
                                   BillType.BUYORDER_VCHTYPE, 
                                   BillType.BUY_VCHTYPE,
                                   BillType.BUYBACK_VCHTYPE,
                                   BillType.BUYGOODS_EXCHANGE_VCHTYPE,
                                   BillType.COMMISSION_BUY_SEND_VCHTYPE, 
                                   BillType.COMMISSION_BUY_GATHERING_VCHTYPE, 
                                   BillType.COMMISSION_BUY_BACK_VCHTYPE,
                                   BillType.APPRAISAL_VCHTYPE, 
                                   BillType.APPRAISAL_BACK_VCHTYPE
                                   };

            BillType[] billtypes2 = {BillType.PRICERESPONSE_VCHTYPE, 
                                   BillType.RETAILSALE_VCHTYPE, 
                                   BillType.RetailBackBill,
                                   BillType.SALE_VCHTYPE, 
                                   BillType.SALEBACK_VCHTYPE, 
                                   BillType.SALEGOODS_EXCHANGE_VCHTYPE,
                                   BillType.COMMISSION_SALE_SEND_VCHTYPE, 
                                   BillType.COMMISSION_SALE_GATHERING_VCHTYPE, 
                                   BillType.COMMISSION_SALE_BACK_VCHTYPE,
                                   BillType.SEND_VCHTYPE, 
                                   BillType.SEND_BACK_VCHTYPE,
                                   BillType.COMBINATION_ORDERBILL_VCHTYPE,
                                   BillType.COMBINATION_SALEBACKBILL_VCHTYPE,
                                   BillType.COMBINATION_SALEBILL_VCHTYPE,
                                   BillType.SALEORDER_VCHTYPE,
                                   BillType.PromoRuleBill,
                                   BillType.PriceBaseData_VCHTYPE
                                   };
            // Purchase types map to 1, sales types to 2, and everything else to 0, which skips the
            // check. If a type were in both arrays, the purchase side would win because it is
            // tested first.
            int settedTypes = billtypes1.Contains(bill.BillType) ? 1 : billtypes2.Contains(bill.BillType) ? 2 : 0;

            if (settedTypes == 0)
            {
            }
            else
            {
                decimal minDiscount = GetMinDiscountByEmployee(UserInfo.UserID, settedTypes);

                // A minimum of 0, which is also what is returned when the employee is not found,
                // turns the check off for this user.
                if (minDiscount == 0) //etc:0陷阱2008年10月5日
                {
                    return;
                }

                var errorlist = new List<IHashObject>();

                // Rows priced from member, promotion, price-tracking or advanced price sources are
                // exempt. Others are flagged when their discount is below the minimum and
                // PromoType is 0. Example: minimum 0.8 and a manual row at 0.75 is listed with its
                // row index plus one.
                for (int i = 0; i < bill.Details.Count; i++)
                {
                    var d = bill.Details[i];
                    //共计12种价格来源的商品价格不做控制
                    //会员价格四类 
                    //基础价格体系五类                        
                    //高级价格体系三类                        
                    if (d.PriceSource == "会员折扣" || d.PriceSource == "会员价格" ||
                        d.PriceSource == "促销活动" || d.PriceSource == "简易促销" || d.PriceSource == "价格跟踪" ||
                        d.PriceSource.Contains("高级价格") || d.PriceSource.Contains("最近价跟踪"))
                    {}
                    else if (d.discount < minDiscount && d.PromoType==0)
                    {
                        var spk = new HashObject { };
                        spk["rowindex"] = d.__rowIndex + 1;
                        spk["ptypecode"] = d.usercode;
                        spk["ptypefullname"] = d.fullname;
                        spk["mindiscount"] = DigitConfigExtension.ToDiscountDisplay(minDiscount);
                        spk["discount"] = DigitConfigExtension.ToDiscountDisplay(d.discount);
                        errorlist.Add(spk);
                    }
                }
                if (bill.Details2 != null)
                {
                    for (int i = 0; i < bill.Details2.Count; i++)
                    {
                        var d = bill.Details2[i];
                        //共计12种价格来源的商品价格不做控制
                        //会员价格四类 
                        //基础价格体系五类                        
                        //高级价格体系三类                        
                        if (d.PriceSource == "会员折扣" || d.PriceSource == "会员价格" ||
                            d.PriceSource == "促销活动" || d.PriceSource == "简易促销" || d.PriceSource == "价格跟踪" ||
                            d.PriceSource.Contains("高级价格") || d.PriceSource.Contains("最近价跟踪"))
                        {
                        }
                        else if (d.discount < minDiscount && d.PromoType==0)
                        {
                            var spk = new HashObject { };
                            spk["rowindex"] = d.__rowIndex + 1;
                            spk["ptypecode"] = d.usercode;
                            spk["ptypefullname"] = d.fullname;
                            spk["mindiscount"] = DigitConfigExtension.ToDiscountDisplay(minDiscount);
                            spk["discount"] = DigitConfigExtension.ToDiscountDisplay(d.discount);
                            errorlist.Add(spk);
                        }
                    }
                }
                if (bill.DetailsCombination != null)
                {
                    for (int i = 0; i < bill.DetailsCombination.Count; i++)
                    {
                        var d = bill.DetailsCombination[i];
                        //共计12种价格来源的商品价格不做控制
                        //会员价格四类 
                        //基础价格体系五类                        
                        //高级价格体系三类                        
                        if (d.PriceSource == "会员折扣" || d.PriceSource == "会员价格" ||
                            d.PriceSource == "促销活动" || d.PriceSource == "简易促销" || d.PriceSource == "价格跟踪" ||
                            d.PriceSource.Contains("高级价格") || d.PriceSource.Contains("最近价跟踪"))
                        {
                        }
                        else if (d.discount < minDiscount && d.PromoType==0)
                        {
                            var spk = new HashObject { };
                            spk["rowindex"] = d.__rowIndex + 1;
                            spk["ptypecode"] = d.usercode;
                            spk["ptypefullname"] = d.fullname;
                            spk["mindiscount"] = DigitConfigExtension.ToDiscountDisplay(minDiscount);
                            spk["discount"] = DigitConfigExtension.ToDiscountDisplay(d.discount);
                            errorlist.Add(spk);
                        }
                    }
                }
                // Promotion settings have no product; their rows are numbered by position starting
                // at 1, with empty code and name.
                if (bill.PromotConfig != null)
                {
                    for (int i = 0; i < bill.PromotConfig.Count; i++)
                    {
                        var d = bill.PromotConfig[i];
                        if (d.discount < minDiscount)
                        {
                            var spk = new HashObject { };
                            spk["rowindex"] = i + 1;
                            spk["ptypecode"] = "";
                            spk["ptypefullname"] = "";
                            spk["mindiscount"] = DigitConfigExtension.ToDiscountDisplay(minDiscount);
                            spk["discount"] = DigitConfigExtension.ToDiscountDisplay(d.discount);
                            errorlist.Add(spk);
                        }
                    }
                }
                // Violations from all four lists are gathered first and thrown together as one
                // check exception. PassNormalBill then rolls back and returns this result with its
                // list of rows.
                if (errorlist.Count > 0)
                {
                    var errResult = new HashObject { };
                    errResult["type"] = "checkbuyorsalemindiscount";
                    errResult["mindiscountdetail"] = errorlist;
                    errResult["message"] = "该商品折扣小于折扣下限";
                    throw new PassVch_CheckException(errResult);
                }
            }
        }

        /// <summary>
        /// 返回指定ID的员工售价或采购折扣最小值
        /// </summary>
        /// <param name="etypeid">业务员的ID</param>
        /// <param name="type">销售出库还是采购入库。销售：2，采购：1</param>
        /// <returns>最小值的数值</returns>
        public static decimal GetMinDiscountByEmployee(string etypeid, int type)
        {
            // Type 2 reads SaleMinvalue and any other value reads BuyerMinvalue. The column text
            // is parsed as a decimal, and a missing employee returns 0.
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                string col = type == 2 ? "SaleMinvalue" : "BuyerMinvalue";
                string strSql = "SELECT " + col + " FROM dbo.employee WHERE typeId = @typeid";
                dbHelper.AddParameter("@typeid", etypeid);
                DataRow dr = dbHelper.ExecuteFirstRowSQL(strSql);
                if (dr != null)
                {
                    return decimal.Parse(dr[0].ToString());
                }
            }
            return 0;
        }

        /// <summary>
        /// 验证内控是否有该单据的录用和过账权限
        /// </summary>
        protected virtual void CheckLicence()
        {
            // Does nothing unless the internal-control system is on. With template mode 0 it only
            // fills bill.atid from the default template. In other modes it picks a template when
            // exactly one matches and otherwise calls one of two prompts.
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                if (SysData.isuseacsystem)
                {
                    IHashObjectList templates;
                    if (SysData.template == 0)
                    {
                        // Types 212, 213 and 214 take their template ID from the asset business
                        // table instead of the auditing template table; in both cases only the
                        // first matching row is used.
                        if (!AppUtils.ListContains("212,213,214", bill.billtype.ToString()))
                        {
                            dbHelper.AddParameter("@stypeid", bill.stypeid + "");
                            templates = dbHelper.Select("SELECT AtId FROM Ac_Auditing_Template WHERE IsDefault=1 and BillType='" + bill.billtype + "' AND STypeId in( SELECT VerifyID FROM dbo.SType WHERE TypeId=@stypeid)");
                            if (templates.Count > 0)
                            {
                                bill.atid = templates[0].GetValue<int>("atid");
                            }
                        }
                        else
                        {
                            dbHelper.AddParameter("@stypeid", bill.stypeid + "");
                            templates = dbHelper.Select("SELECT AtId FROM Ac_AssetBusinessType WHERE Deleted=1 and  AuditType='" + bill.billtype + "'  AND STypeId in( SELECT VerifyID FROM dbo.SType WHERE TypeId=@stypeid)");
                            if (templates.Count > 0)
                            {
                                bill.atid = templates[0].GetValue<int>("atid");
                            }
                        }
                    }
                    else
                    {
                        dbHelper.AddParameter("@stypeid", bill.stypeid + "");
                        templates = dbHelper.Select("SELECT count(*) as count FROM Ac_Auditing_Template WHERE BillType='" + bill.billtype + "'AND STypeId in( SELECT VerifyID FROM dbo.SType WHERE TypeId=@stypeid)");
                        // More than one template asks the user to choose when bill.atid is still
                        // 0. Exactly one is used directly, and none raises the template message
                        // when bill.templatemessage is 0.
                        if (templates[0].GetValue<int>("count") > 1)
                        {
                            VchUtils.CreateLicenceConfirm(bill.atid == 0, 0, "");
                        }
                        else if (templates[0].GetValue<int>("count") == 1)
                        {
                            dbHelper.AddParameter("@stypeid", bill.stypeid + "");
                            IHashObjectList atids = dbHelper.Select("SELECT AtId FROM Ac_Auditing_Template WHERE BillType='" + bill.billtype + "' AND STypeId in( SELECT VerifyID FROM dbo.SType WHERE TypeId=@stypeid)");
                            bill.atid = atids[0].GetValue<int>("atid");
                        }
                        else
                        {
                            VchUtils.CreateAuditingTempLateMessage(bill.templatemessage == 0, 0, "");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 自动生成摘要内容，子类可重载
        /// </summary>
        /// <returns></returns>
        protected virtual string AutoCreateComment()
        {
            // The base version returns an empty string, so an automatic comment stays empty unless
            // a derived class overrides it.
            return string.Empty;
        }

        /// <summary>
        /// 检查单据索引
        /// </summary>
        protected virtual void CheckBillIndex()
        {
            // Virtual wrapper so derived bills can change the index check while PassNormalBill
            // keeps calling the same step.
            utils.CheckBillIndex();
        }

        /// <summary>
        /// 检查是否需要录入备注
        /// </summary>
        protected virtual void CheckBillEnd()
        {
            // The comment step runs first. The rate-1 check is then skipped for the seven listed
            // types.
            CheckComment();
            List<int> billTypes = new List<int>() { 201, 202, 204, 17, 21, 450, 414 };
            if (!billTypes.Contains(bill.billtype))//排除调价单、请购单和询价单 盘点单，生产排产单
                CheckRate1();
        }
        /// <summary>
        /// 自动生成摘要
        /// </summary>
        public void CheckComment()
        {
            // Only a comment that is exactly empty, not null, is filled, and only when
            // AutoCreateResume is on. A positive currency ID first loads the currency name into
            // bill.fullname, so AutoCreateComment can use it.
            if (bill.comment == String.Empty && paramBase.AutoCreateResume)
            {
                string sql = " SELECT FullName FROM Ac_Currency WHERE Cid=@cid ";
                if (bill.cid > 0)
                {
                    using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                    {
                        dbHelper.AddParameter("@cid", bill.cid);
                        bill.fullname = dbHelper.ExecuteScalerSQL(sql).ToString();
                    }
                }
                bill.comment = AutoCreateComment();
            }
        }

        /// <summary>
        /// 这是一个特殊的过程方法，当汇率=1的时候单据的总金额与本币总金额应该一致
        /// </summary>
        private void CheckRate1()
        {
            // At a rate of exactly 1 the original and base totals must match exactly. Example: 100
            // against 100.01 is rejected, while other rates skip both checks.
            if (bill.rate == 1)
            {
                VchUtils.CheckError(bill.totalmoney != bill.ntotalmoney, "单据币种为人民币,但原币合计与本币合计不等,不能保存.");
                VchUtils.CheckError(bill.totalInMoney != bill.ntotalinmoney, "单据币种为人民币,但实收原币合计与本币合计不等,不能保存.");
            }
        }

        /// <summary>
        /// 当更改源单据时修改源单据的状态
        /// </summary>
        protected void ChangeStock()
        {
            // For each detail with a source bill, sets two state columns to 1 on the source row
            // through the instance dbHelper, so the change is part of the save transaction.
            try
            {
                for (int i = 0; i < bill.Details.Count; i++)
                {
                    Detail detail = bill.Details[i];
                    if (detail.frombillnumberid > 0)
                    {
                        string fromTableName = "billindex";
                        string inFactState = string.Empty;
                        string inFactRefState = string.Empty;
                        // Source types 87, 71, 88 and 72 live in LendIndex; every other source
                        // type lives in billindex.
                        if (detail.frombilltype == 87 || detail.frombilltype == 71
                            || detail.frombilltype == 88 || detail.frombilltype == 72)
                        {
                            fromTableName = "LendIndex";
                        }
                        // Stock-in queries update the In state columns; every other bill type
                        // updates the Out columns.
                        if (bill.BillType == BillType.LIMIT_STORAGE_STOCKINBILL_QUERY)
                        {
                            inFactState = "InFactState";
                            inFactRefState = "InFactRefState";
                        }
                        else
                        {
                            inFactState = "OutFactState";
                            inFactRefState = "OutFactRefState";
                        }
                        string updateSql = string.Format("UPDATE {0} SET {1} = 1, {2} = 1 WHERE BillNumberId = @frombillnumberid AND billtype = @frombilltype"
                            , fromTableName, inFactState, inFactRefState);
                        dbHelper.AddParameter("@frombillnumberid", detail.frombillnumberid);
                        dbHelper.AddParameter("@frombilltype", detail.frombilltype);
                        dbHelper.ExecuteIntSQL(updateSql);
                    }
                }
            }
            catch
            {
                // Any failure while updating a source bill is reported as one generic message, so
                // the cause is not passed on to the caller.
                VchUtils.CheckError(true, "修改源单据错误,请稍后重试!");
            }
        }
        /// <summary>
        /// 新版自定义列保存
        /// </summary>
        protected virtual void CustomColumnsSave()
        {
            //拣货单,装单单,漏单转换单不使用自定义列
            if (bill.BillType != BillType.ONSHELVESBILL_VCHTYPE &&
                bill.BillType != BillType.PICKBILL_VCHTYPE &&
                bill.BillType != BillType.TRANSPORTBILL_VCHTYPE &&
                bill.BillType != BillType.LIMIT_INI_ENTITYSTOCKOUT &&
                bill.BillType != BillType.LIMIT_INI_ENTITYPUTINSTORAGE &&
                bill.BillType != BillType.OTHER_INCOME_VCHTYPE &&
                bill.BillType != BillType.EXPENSE_HAPPEN_VCHTYPE &&
                bill.BillType != BillType.EXPENSE_ALLOCATE_VCHTYPE &&
                bill.BillType != BillType.FIXED_BUY_VCHTYPE &&
                bill.BillType != BillType.FIXED_SALE_VCHTYPE &&
                bill.BillType != BillType.FIXED_DEPRECIATION_VCHTYPE
                )
                utils.CustomColumnsSave(temphashBill);
        }

        /// <summary>
        /// 是否需要发送审核
        /// </summary>
        /// <returns></returns>
        private bool NeedAuditing()
        {
            // Opening bills, bills with newposbill set to 1, and reception registrations in state
            // 1 or 2 never send an audit prompt.
            bool auditing = false;
            if (bill.isini == 1 || bill.newposbill == 1 ||
                (bill.BillType == BillType.QP_RECEPTIONREG_VCHTYPE && AppUtils.ListContains("1,2", bill.billstate.ToString())))
            { }
            else { //isini参数默认为0, apply与pos的参数posbilltype==0,过账时该参数为-1，其他时候define.    isini 0 仅保存 1过账
                // A non-zero posbilltype asks for auditing only when the bill is posted (flag 1).
                // A posbilltype of 0 asks for it unless ModifyAuditBill is 1. Example: posbilltype
                // -1 with flag 0 gives false.
                if (!(bill.posbilltype == 0))
                {
                    if (bill.flag == 1)
                    {
                        auditing = true;
                    }
                }
                else
                {
                    //Abyss#5092 只要单据需要过账并且不是期初，就需要发送审核消息
                    // Bill#7938 零售单不管什么时候都需要发送
                    if (!(bill.ModifyAuditBill == 1))
                    {
                        auditing = true;
                    }
                }
            }
            return auditing;
        }
        /// <summary>
        /// 审核——2013/5/23 最终审核放在primacy中，否则切换用户后，保存审核人不是没交审核人
        /// </summary>
        protected virtual void Auditing()
        {
            //此处需要修改重载, 不需要进行账簿数据处理
            if (bill.BillType == BillType.QP_RECEPTIONREG_VCHTYPE && bill.flag == 2)
            {
                // Reception registrations being posted (flag 2) use their own procedure. Code 3
                // means the books are not opened, and -1 means the vehicle has already entered;
                // all other bills go through utils.Auditing.
                dbHelper.AddParameter("@nBillID", bill.billnumberid);
                int result = dbHelper.ExecuteReturnValueProcedure("Gp_ReceptionBill_Deal");
                VchUtils.CheckError(result == 3, "系统还没有开账，不能过账！");
                VchUtils.CheckError(result == -1, "该单据已进厂！");
                //调用详细检查过程，检查单据
            }
            else
            {
                utils.Auditing();
            }
        }
        
        /// <summary>
        /// 所有需要控制分支机构的券管理开启和优惠券分支机构控制开启的大类单据保存的校验的校验
        /// Abyss#8257 新增优惠券出、调、退
        /// </summary>
        protected void CheckCouponCodeInfo() {
            // Sends every detail's coupon code, together with the bill's warehouses, to one
            // procedure that checks them all at once; negative codes become the messages below.
            int iRet = 0;
            string[] columnNames = new string[] { "DetailID", "Couponcode", "CouponId" };
            //构造出券信息表
            DataTable codt = new DataTable();
            // The table has three text columns. Missing detail values become "0" for the IDs and
            // an empty string for the code, so every detail gives exactly one row.
            foreach (string s in columnNames) { codt.Columns.Add(s); }
            IList details = ((IDictionary<String, Object>)savebill)["details"] as IList;
            foreach (IHashObject detailsInfo in details)
            {
                int i = 0;
                DataRow dr = codt.NewRow();
                dr[columnNames[i++]] = detailsInfo.GetValue<string>("detailid", "0");
                dr[columnNames[i++]] = detailsInfo.GetValue<string>("couponcode", "");
                dr[columnNames[i++]] = detailsInfo.GetValue<string>("couponid", "0");
                codt.Rows.Add(dr);
            }
            //做出库单、调拨单上的券编码单据支持性检验
            try {
                string outKtypeId = string.Empty;
                string inKtypeId = string.Empty;

                // Same warehouse mapping as BillIndexSave: type 425 takes separate out and in
                // keys, 423 and 426 take ktypeid as in, and 424 takes it as out.
                if (bill.billtype == 425)
                {
                    outKtypeId = savebill.GetValue("outktypeid", "");
                    inKtypeId = savebill.GetValue("inktypeid", "");
                }
                else if (bill.billtype == 426 || bill.billtype == 423)
                {
                    inKtypeId = savebill.GetValue("ktypeid", "");
                }
                else if (bill.billtype == 424)
                {
                    outKtypeId = savebill.GetValue("ktypeid", "");
                }
                dbHelper.AddParameter("@codetails", codt);
                dbHelper.AddParameter("@billtype", bill.billtype);
                dbHelper.AddParameter("@billnumberid", bill.billnumberid);
                dbHelper.AddParameter("@isini", bill.isini);
                dbHelper.AddParameter("@ktypeid_in", inKtypeId);
                dbHelper.AddParameter("@ktypeid_out", outKtypeId);
                iRet = dbHelper.ExecuteReturnValueProcedure("Web_CheckMultiCouponCode");
                // Codes -1 to -7 each have a message, and for -5 the text says 出库 for type 424 and
                // 调拨 for all other types. Zero or any unlisted code passes without error.
                switch (iRet) {
                    case -1: 
                        VchUtils.CheckError(true, "券编码已存在，不能重复录入！");
                        break;
                    case -2:
                        VchUtils.CheckError(true, "录入了非【在库】状态的券编码，不能保存该优惠券出库单！");
                        break;
                    case -3:
                        VchUtils.CheckError(true, "录入了非【在库】状态的券编码，不能保存该优惠券调拨单！");
                        break;
                    case -4:
                        VchUtils.CheckError(true, "录入了非【出库】状态的券编码，不能保存该优惠券退货单！");
                        break; 
                    case -5:
                        VchUtils.CheckError(true, string.Format("该仓库下找不到对应的券编码，不能保存该优惠券{0}单！",bill.billtype==424?"出库":"调拨"));
                        break; 
                    case -6:
                        VchUtils.CheckError(true, "存在已经被作废或者删除的券名称，请确认后重新录入！");
                        break;
                    case -7:
                        VchUtils.CheckError(true, "券名称与券编码不匹配，请确认后重新录入！");
                        break;
                }
            } catch (Exception e) {
                // Every exception raised in the try, including those from the code mapping above,
                // is passed with its message to utils.CheckSystemExceptionError.
                utils.CheckSystemExceptionError(true, e, e.Message);
            }
        }
        /// <summary>
        /// 检查账户有效性
        /// </summary>
        protected virtual void CheckValidateAccount()
        {
            // Virtual wrapper around the static opening-account check, run first in
            // PassNormalBill.
            PassVch_Helper.CheckValidateAccount();
        }
        /// <summary>
        /// 与POS相关的单据，在过账时将状态插入到POS对应表中【该方法在实体过账时使用，最节过账时使用之前相应的方法】
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="oldStypeIDs"></param>
        /// <param name="newStypeIDs"></param>
        protected void UpdatePosIsUpdateData(string tableName, IHashObjectList oldStypeIDs, string newStypeIDs)
        {
            // Marks POS data for refresh, and only for posted bills (flag 1) or flag 3. Every row
            // is replaced by a delete followed by an insert, so each key keeps a single row, and
            // each statement gets its parameters added just before it.
            string[] newStypeIDArray;
            string newStypeID;
            if (bill.flag == 1)
            {
                // Each comma-separated ID gets a general refresh row (TId 0) for the table and a
                // global refresh row; an empty string yields one empty ID.
                newStypeIDArray = newStypeIDs.Split(',');
                foreach (string item in newStypeIDArray)
                {
                    newStypeID = item;
                    dbHelper.AddParameter("@tbType", tableName);
                    dbHelper.AddParameter("@stypeid", newStypeID);
                    dbHelper.ExecuteNonQuerySQL("DELETE PosIsUpdateData WHERE tbType=@tbType AND TId=0 AND StypeID=@stypeid");
                    dbHelper.AddParameter("@tbType", tableName);
                    dbHelper.AddParameter("@stypeid", newStypeID);
                    dbHelper.ExecuteNonQuerySQL("INSERT INTO PosIsUpdateData (tbType,TId,StypeID) VALUES (@tbType,0,@stypeid) ");
                    //POS前台是汉字缓存，然后实时定时请求服务器，做ID-->汉字转换【Pos前台实时刷新】
                    dbHelper.AddParameter("@stypeid", newStypeID);
                    dbHelper.ExecuteNonQuerySQL(@"DELETE PosReDataGlobal WHERE stypeid=@stypeid");
                    dbHelper.AddParameter("@stypeid", newStypeID);
                    dbHelper.ExecuteNonQuerySQL(@"INSERT INTO PosReDataGlobal(stypeid) VALUES (@stypeid)");
                }

                //改变分支机构的时候
                var newStypeIDsList = new List<string>(newStypeIDArray);
                // Branches that were dropped from the list get rows keyed by this bill's ID under
                // both the table name and PosIsUpdateData_S. Example: new "A,B" and old [A, C]
                // give TId-0 rows for A and B and bill-keyed rows for C.
                foreach (var oldStypeID in oldStypeIDs)
                {
                    string oldId = oldStypeID.GetValue<string>("stypeid", string.Empty);
                    if (!newStypeIDsList.Contains(oldId))
                    {
                        dbHelper.AddParameter("@stypeid", oldId);
                        dbHelper.ExecuteNonQuerySQL(@"DELETE PosReDataGlobal WHERE stypeid=@stypeid");
                        dbHelper.AddParameter("@stypeid", oldId);
                        dbHelper.ExecuteNonQuerySQL(@"INSERT INTO PosReDataGlobal(stypeid) VALUES (@stypeid)");
                        dbHelper.AddParameter("@tbType", tableName);
                        dbHelper.AddParameter("@tid", bill.billnumberid);
                        dbHelper.AddParameter("@stypeid", oldId);
                        dbHelper.ExecuteNonQuerySQL("DELETE PosIsUpdateData WHERE tbType=@tbType AND TId=@tid AND StypeID=@stypeid");
                        dbHelper.AddParameter("@tbType", tableName);
                        dbHelper.AddParameter("@tid", bill.billnumberid);
                        dbHelper.AddParameter("@stypeid", oldId);
                        dbHelper.ExecuteNonQuerySQL("INSERT INTO PosIsUpdateData (tbType,TId,StypeID) VALUES (@tbType,@tid,@stypeid) ");

                        dbHelper.AddParameter("@tbType", "PosIsUpdateData_S");
                        dbHelper.AddParameter("@tid", bill.billnumberid);
                        dbHelper.AddParameter("@stypeid", oldId);
                        dbHelper.ExecuteNonQuerySQL("DELETE PosIsUpdateData WHERE tbType=@tbType AND TId=@tid AND StypeID=@stypeid");
                        dbHelper.AddParameter("@tbType", "PosIsUpdateData_S");
                        dbHelper.AddParameter("@tid", bill.billnumberid);
                        dbHelper.AddParameter("@stypeid", oldId);
                        dbHelper.ExecuteNonQuerySQL("INSERT INTO PosIsUpdateData (tbType,TId,StypeID) VALUES (@tbType,@tid,@stypeid) ");
                    }
                }
            }
            else if (bill.flag == 3)
            {
                // For flag 3 every listed branch gets a global refresh row plus bill-keyed rows
                // under both the table name and PosIsUpdateData_S.
                newStypeIDArray = newStypeIDs.Split(',');
                foreach (string item in newStypeIDArray)
                {
                    newStypeID = item;
                    dbHelper.AddParameter("@stypeid", newStypeID);
                    dbHelper.ExecuteNonQuerySQL(@"DELETE PosReDataGlobal WHERE stypeid=@stypeid");
                    dbHelper.AddParameter("@stypeid", newStypeID);
                    dbHelper.ExecuteNonQuerySQL(@"INSERT INTO PosReDataGlobal(stypeid) VALUES (@stypeid)");
                    dbHelper.AddParameter("@tbType", tableName);
                    dbHelper.AddParameter("@tid", bill.billnumberid);
                    dbHelper.AddParameter("@stypeid", newStypeID);
                    dbHelper.ExecuteNonQuerySQL("DELETE PosIsUpdateData WHERE tbType=@tbType AND TId=@tid AND StypeID=@stypeid");
                    dbHelper.AddParameter("@tbType", tableName);
                    dbHelper.AddParameter("@tid", bill.billnumberid);
                    dbHelper.AddParameter("@stypeid", newStypeID);
                    dbHelper.ExecuteNonQuerySQL("INSERT INTO PosIsUpdateData (tbType,TId,StypeID) VALUES (@tbType,@tid,@stypeid) ");
                    dbHelper.AddParameter("@tbType", "PosIsUpdateData_S");
                    dbHelper.AddParameter("@tid", bill.billnumberid);
                    dbHelper.AddParameter("@stypeid", newStypeID);
                    dbHelper.ExecuteNonQuerySQL("DELETE PosIsUpdateData WHERE tbType=@tbType AND TId=@tid AND StypeID=@stypeid");
                    dbHelper.AddParameter("@tbType", "PosIsUpdateData_S");
                    dbHelper.AddParameter("@tid", bill.billnumberid);
                    dbHelper.AddParameter("@stypeid", newStypeID);
                    dbHelper.ExecuteNonQuerySQL("INSERT INTO PosIsUpdateData (tbType,TId,StypeID) VALUES (@tbType,@tid,@stypeid) ");
                }
            }
        }


        /// <summary>
        /// 高级价格体系编号检查
        /// </summary>
        /// <param name="billcode"></param>
        /// <param name="priceSystemTableName"></param>
        protected void CheckAdvancedPriceBillCode(string billcode, string priceSystemTableName)
        {
            // PromoRule is checked on BillCode and other tables on UserCode. A saved bill leaves
            // out its own row, so with ID 12 the query adds ID<>12; any other match stops the save
            // with the duplicate-number message.
            string checkSql = string.Empty;
            string columnName = "UserCode";
            if (priceSystemTableName == "PromoRule")
            {
                columnName = "BillCode";
            }
            if (bill.billnumberid <= 0)
                checkSql = string.Format(" SELECT 1 FROM {0} WHERE {1}=@billcode", priceSystemTableName, columnName);
            else
                checkSql = string.Format(" SELECT 1 FROM {0} WHERE {1}=@billcode AND ID<>{2} ", priceSystemTableName, columnName, bill.billnumberid);
            dbHelper.AddParameter("@billcode", billcode ?? string.Empty);
            IHashObjectList result = dbHelper.Select(checkSql);
            if (result.Count != 0)
                utils.CheckSystemExceptionError(true, new Exception("单据编号重复"),
                    string.Format("系统数据库中已经存在与 [ {0} ] 相同编号的单据，不允许保存！", billcode));
        }

        /// <summary>
        /// 需要编辑来源单的单据类型
        /// </summary>
        /// <returns></returns>
        protected string NeedEditbillTypes
        {
            get
            {
                // Comma list of bill types checked by SetOriginalBill with AppUtils.CheckExists.
                return "300,34,45,188";
            }
        }

        protected void SetOriginalBill()
        {
            // Only edited bills of the listed types that have a creator and a source bill go on.
            // The data is gathered only when the matching edit-message limit is on.
            bool SetMsg = false;
            if (AppUtils.CheckExists(bill.billtype.ToString(), NeedEditbillTypes) && !string.IsNullOrEmpty(bill.createid) && bill.frombillnumberid != 0)
            {

                string sql = "";
                string breadsheetType = "OrderIndex";
                string bill2 = "OrderBill";
                string otherField = "";
                string whereField = null;

                string frombill = GetStypeBillName(301);
                string thisbill = GetStypeBillName(bill.billtype);
                SetMsg = Limit.LIMIT_SALEBILLEDIT_SETMSG;
                // Type 300 keeps the order tables and the sales limit. 34, 45 and 188 switch to
                // billindex with poster columns and their own detail table; 188 also filters its
                // details by billtype 188.
                if (bill.billtype != 300)
                {
                    otherField = ",o.poster,(select e.fullname from employee e where e.typeId=o.poster) as postername";
                    breadsheetType = "billindex";
                    switch (bill.billtype)
                    {
                        case 34:
                            SetMsg = Limit.LIMIT_BUYBILLEDIT_SETMSG;
                            bill2 = "buybill";
                            frombill = GetStypeBillName(11);
                            break;
                        case 45:
                            bill2 = "salebackbill";
                            SetMsg = Limit.LIMIT_SALEBILLEDIT_SETMSG;
                            frombill = GetStypeBillName(6);
                            break;
                        case 188:
                            SetMsg = Limit.LIMIT_ARAPBILLEDIT_SETMSG;
                            bill2 = "stypemovebill";
                            whereField = " and billtype=188";
                            frombill = GetStypeBillName(187);
                            break;
                        default:
                            break;
                    }

                }

                //添加编辑原先单据堆这类单据
                if (!SetMsg)
                    return;
                //获取原单据信息
                sql = string.Format("select o.billcode,o.stypeid,o.checke,(select e.fullname from employee e where e.typeId=o.checke) as checkename {0} from {1} o where o.billNumberId={2}", otherField, breadsheetType, bill.frombillnumberid);
                // Reads the source bill's code, branch and checker by frombillnumberid, then adds
                // this bill's stored totals and detail count read by its own ID.
                IHashObject originalBill = dbHelper.SelectFirstRow(sql);
                // Stored in the field so that SendModifyBill can compare the saved totals and row
                // count with the edited bill.
                this.originalBill = originalBill;//用于后续比较数据是否一致
                //获取原单据金额及数量
                sql = string.Format("select o.totalmoney,o.totalqty from {0} o where o.billNumberId={1}", breadsheetType, bill.billnumberid);
                IHashObject oldNew = dbHelper.SelectFirstRow(sql);
                ((IDictionary<String, Object>)originalBill)["totalmoney"] = ((IDictionary<String, Object>)oldNew)["totalmoney"];
                ((IDictionary<String, Object>)originalBill)["totalqty"] = ((IDictionary<String, Object>)oldNew)["totalqty"];
                //获取详细单数量
                sql = string.Format("select COUNT(1) as detailcount from {0} where billNumberId={1}", bill2, bill.billnumberid);
                if (whereField != null)
                    sql += whereField;
                IHashObject detailCount = dbHelper.SelectFirstRow(sql);
                ((IDictionary<String, Object>)originalBill)["detailcount"] = ((IDictionary<String, Object>)detailCount)["detailcount"];
                ((IDictionary<String, Object>)originalBill)["frombillname"] = frombill;
                ((IDictionary<String, Object>)originalBill)["billname"] = thisbill;

            }
        }

        public String GetStypeBillName(int billtype)
        {
            // Maps eight bill types to their display names; any other type returns null.
            string billName = null;
            switch (billtype)
            {
                case 34:
                    billName = "采购入库单";
                    break;
                case 11:
                    billName = "销售出库单";
                    break;

                case 45:
                    billName = "销售退货单";
                    break;
                case 188:
                    billName = "分支机构调拨入库单";
                    break;
                case 301:
                    billName = "采购订单";
                    break;
                case 300:
                    billName = "销售订单";
                    break;
                case 6:
                    billName = "采购退货单";
                    break;
                case 187:
                    billName = "分支机构调拨出库单";
                    break;
            }
            return billName;
        }

        private void SendModifyBill()
        {
            // Sends nothing unless SetOriginalBill stored data and the quantity, amount or detail
            // count has changed.
            if (originalBill != null)
            {
                if
                (
                    Convert.ToDecimal(originalBill["totalqty"]) != bill.Ext.totalQty || Convert.ToDecimal(originalBill["totalmoney"]) != bill.Ext.totalMoney
                    || (int)originalBill["detailcount"] != bill.Details.Count
                )
                {
                    //SendMessage
                    IList receiver = new List<IHashObject>();
                    IHashObject etype = new HashObject();
                    etype["typeid"] = originalBill["checke"];
                    etype["fullname"] = originalBill["checkename"];
                    receiver.Add(etype);
                    // The poster gets a second message only when a poster exists and differs from
                    // the checker, so one person is never messaged twice.
                    if (originalBill.GetValue<string>("poster", null) != null && originalBill["checke"].ToString() != originalBill["poster"].ToString())
                    {
                        IHashObject poster = new HashObject();
                        poster["typeid"] = originalBill["poster"];
                        poster["fullname"] = originalBill["postername"];
                        receiver.Add(poster);
                    }
                    string sql = @"select (select b.fullname from btype b where b.typeid = BTypeID1) as kh,(select b.fullname from btype b where b.typeid =BTypeID2) as ghs from stype where typeid=@stypeid";
                    dbHelper.AddParameter("@stypeid", originalBill["stypeid"]);
                    IHashObject stype = dbHelper.SelectFirstRow(sql);
                    string khName = stype.GetValue<string>("kh", "");
                    string ghsName = stype.GetValue<string>("ghs", "");
                    string mffq = null;
                    string dffq = null;
                    // Types 45 and 300 name the supplier as our side and the customer as the other
                    // side; type 34 swaps them, and type 188 leaves both empty.
                    switch (bill.billtype)
                    {
                        case 45:
                        case 300:
                            mffq = ghsName;
                            dffq = khName;
                            break;
                        case 34:
                            mffq = khName;
                            dffq = ghsName;
                            break;
                    }
                    IHashObject head = new HashObject();
                    head["title"] = "单据被修改";
                    StringBuilder body = new StringBuilder();
                    body.Append(string.Format("我方{0}的{1}", mffq, originalBill["frombillname"]));
                    body.Append(string.Format("【单号：{0}，总数量：{1}，总金额：{2}】", originalBill["billcode"], originalBill["totalqty"], originalBill["totalmoney"]));
                    body.Append(string.Format("生成{0}的{1}", dffq, originalBill["billname"]));
                    body.Append(string.Format("【单号：{0}，总数量：{1}，总金额：{2}】", bill.billcode, bill.Ext.totalQty, bill.Ext.totalMoney));
                    // The text ends with the current time and the current user's name; the message
                    // is sent as type 1, keyed by this bill's ID.
                    body.Append(string.Format("信息【在{0}】已被{1}修改，请及时确认！", DateTime.Now, UserInfo.UserName));
                    head["content"] = body.ToString();
                    head["typeid"] = bill.billnumberid;
                    head["billcode"] = bill.billcode;
                    head["billtype"] = bill.billtype;
                    head["senderid"] = UserInfo.UserID;
                    head["sendername"] = UserInfo.UserName;
                    head["messagetype"] = 1;
                    head["senderip"] = string.Empty;
                    head["receiverip"] = string.Empty;
                    head["constring"] = AppUtils.ConnectionString;
                    new IMNoSocketServer().SendMultMessage(receiver, head);
                }

            }
        }
        /// <summary>
        /// 支持yapi 300单据保存后 修改单据状态
        /// </summary>
        protected void UpdateBelvovelBillStatus(string orderid)
        {
            // Marks the external order as status 3 on the instance dbHelper, so it commits or
            // rolls back with the save.
            dbHelper.AddParameter("@orderid", orderid);
            dbHelper.ExecuteNonQuerySQL("update belvovel_orderbillindex set status=3 where orderid=@orderid");
        }
        /// <summary>
        /// 返回保存成功的结果
        /// </summary>
        /// <returns></returns>
        public Carpa.Web.Script.IHashObject CreateOkResult()
        {
            string message;

            // Posted bills (flag 1) get the posting message; every other flag gets the saved
            // message. Example: code X-001 with flag 0 gives the saved text, then a newline, then
            // Ext.okResultMsg.
            if (bill.flag == 1)//保存并过账message
            {
                message = "编号为：" + bill.billcode + " 的单据过账成功！";
            }
            else //保存
            {
                message = "编号为：" + bill.billcode + " 的单据保存成功！";
            }

            IHashObject result = new HashObject();
            result["type"] = "ok";
            result["checke"] = bill.checke;
            result["comment"] = bill.comment;
            result["billnumberid"] = bill.billnumberid;
            result["relategivebill"] = bill.Ext.relateGive;
            result["message"] = message + "\n" + bill.Ext.okResultMsg;

            return result;
        }

        /// <summary>
        /// 瞬时值 临时传递多账主单 要修改账主单和分录
        /// </summary>
        [ThreadStatic]
        public static Bill passbill = null;

        /// <summary>
        /// Shared by every instance and thread in the process; IfBillAuditing holds it while
        /// building and sending the DDing alert.
        /// </summary>
        private static readonly object _ddMsglock = new object();
    }
}
