/*
 * Backs the store allot-apply bill list page with [WebMethod] calls for checking, auditing,
 * deleting, financial checking and voucher generation of bills. Most calls open their own DbHelper
 * and pass a comma-separated id list as one value, which the SQL splits with f_split; failed
 * checks go back to the page as messages through VchUtils.CheckError or AppUtils.CheckError.
 * Voucher generation starts in BatchCreateVoucher and runs on one DbHelper inside one transaction.
 * It drops red-word bills, groups the rest by approval category (VerifyID), cid and, when
 * voucherdatetype is 1, bill date, then hands each group to ProcessVoucher, which appends its
 * results to a shared list. A failure whose message is exactly "-1" is rewritten by
 * ProcessException, which also writes VourchBillId -1 marker rows that IfVoucher and
 * HasCreateVoucher ignore.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.Web.Common;
using Carpa.Logging;
using Carpa.Data.Common;
using Carpa.Data.WmsTransfer;
using System.Collections;
using CarpaServer.Plug;
using CarpaServer.AC;
using CarpaServer.Vch;
using CarpaServer.DealBill;

namespace CarpaServer.Stock
{
    /// <summary>
    /// List page service: the page script calls the [WebMethod] members by name, and the private
    /// static and instance helpers lower down serve only the voucher path started by
    /// BatchCreateVoucher.
    /// </summary>
    [NeedLogin]
    public class PosAllotApplyBillListService : PageService
    {
        /// <summary>
        /// base.Initialize runs first so PageParams and Context are ready before the three page
        /// context entries below are filled.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // The data source is built from the page parameters, so list filtering follows
            // whatever the page passed in.
            Context["DataSource"] = new PosAllotApplyBillDataSource(PageParams);
            Context["ifstype"] = SysData.IfSType;
            // getBaseCheck runs a stored procedure, so every page initialization costs one extra
            // database round trip.
            Context["bc"] = getBaseCheck();
        }
        #region 单据生成科目凭证并查询出科目信息

        /// <summary>
        /// Builds a new hash object that holds only the "vouchertype" entry of param; every other
        /// key is left behind and param itself is not changed.
        /// </summary>
        private IHashObject VoucherType(IHashObject param) {
            IHashObject data = new HashObject();
            data["vouchertype"] = param["vouchertype"];
            return data;
        }
        #endregion 单据生成科目凭证并查询出科目信息

        #region 判断单据是否有门店生成的订单
        //已经下载过来的订单不查询了，防止关联其他ID
        [WebMethod]
        [NeedSyncProxy]
        public string GetOMPrompt(string billids)
        {
            // Delegates to SaleBillService.GetOMPrompt with the same comma-separated id string and
            // returns its message untouched.
            string msg = new SaleBillService().GetOMPrompt(billids);
            return msg;
        }
        #endregion
        #region 审核单据
        [WebMethod]
        public IHashObject AuditingBill(string nBillIds)
        {
            // DeliveryQuery is set in the object initializer, before BatchPass runs over the
            // comma-separated ids; the batch result goes back to the page as it is.
            PassVchBatch passVchBatch = new PassVchBatch() { DeliveryQuery = true };
            return passVchBatch.BatchPass(nBillIds);
        }
        #endregion 审核单据


        #region 批量删除单据
        [WebMethod]
        public int DelBatchBill(string nBillIds)
        {


            // iRet stays 0 only if the delete procedure reports 0. It is the value returned to the
            // page, so a non-zero result tells the caller the delete was rolled back.
            int iRet = 0;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                try
                {
                    dbHelper.BeginTransaction();

                    // The operation log is written first, while the billindex rows it reads are
                    // still present. InsertOperateLog creates its own DbHelper objects rather than
                    // using dbHelper, so its rows are not written under this transaction.
                    InsertOperateLog(nBillIds);

                    VchFunctionUtils.InsertDeleteLog(nBillIds, "BillIndex");

                    // Only under the iswd setting, the number and type of each bill are read and
                    // passed to WdSyncDeleteInfo before the delete procedure runs.
                    if (UserConfig.iswd)
                    {
                        dbHelper.AddParameter("@nBillIds", nBillIds);
                        IHashObjectList hlist = dbHelper.Select("SELECT BillNumberId,BillType FROM dbo.BillIndex WHERE BillNumberId IN (SELECT a FROM F_Split(@nBillIds,','))");
                        CarpaServer.WdShop.WDAppUtils.WdSyncDeleteInfo(hlist);
                    }

                    // The parameter is added here again, outside the iswd branch, so the procedure
                    // receives it whether or not that branch ran.
                    dbHelper.AddParameter("@nBillIds", nBillIds);
                    // The procedure's return value decides the outcome: 0 commits everything done
                    // on dbHelper, and any other value rolls it back and is returned to the
                    // caller.
                    dbHelper.ExecuteProcedureAndReturnValue("DelPosAllotApplyBill", out iRet);
                    if (iRet == 0)
                    {
                        dbHelper.CommitTransaction();
                    }
                    else
                    {
                        dbHelper.RollbackTransaction();
                    }
                }
                catch (Exception e)
                {
                    // The full exception goes only to the log. The caller sees a fixed message,
                    // and leaving the using block disposes dbHelper.
                    Log.Error(string.Format("删除单据失败：{0}-{1}", e.Message, e));
                    throw new Exception("删除单据失败-异常！DelBatchBill");
                }

            }

            return iRet;
        }
        #endregion 批量删除单据

        #region 门店验收商品检查表头和表体自定义项是否全填写

        [WebMethod]
        [NeedSyncProxy]
        public void CheckCustom_ColumnTable(string billtype)
        {
            string sql = string.Empty;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Only the exact string "329" selects the store acceptance bill. Any other value,
                // null included, checks type 328, the store delivery return bill named in the
                // messages.
                if (billtype == "329")
                    sql =
@"select TOP 1 Label from Custom_Column_BillIndex where IsVisible='1' And IsRequired='1' And Billtype=329 ";
                else
                    sql =
@"select TOP 1 Label from Custom_Column_BillIndex where IsVisible='1' And IsRequired='1' And Billtype=328 ";
                // CheckError fails with the message when a visible, required header custom column
                // exists. The header is tested before the detail, so when both exist the header
                // message is the one shown.
                IHashObject headcloumn = dbHelper.SelectFirstRow(sql);
                VchUtils.CheckError(headcloumn != null, billtype == "329" ? "门店验收单存在表头自定义必填项，请在制单页面手动过账。" : "门店配送退货单存在表头自定义必填项，请在制单页面手动过账。");

                if (billtype == "329")
                    sql =
@"select TOP 1 Label from Custom_Column_BillDetail where IsVisible='1' And IsRequired='1' And Billtype=329 ";
                else
                    sql =
@"select TOP 1 Label from Custom_Column_BillDetail where IsVisible='1' And IsRequired='1' And Billtype=328 ";
                // Reached only when no header column blocked. The same test is repeated on the
                // detail custom columns, and returning normally means no required custom field
                // stands in the way of posting from the list.
                IHashObject detailcloum = dbHelper.SelectFirstRow(sql);
                VchUtils.CheckError(detailcloum != null, billtype == "329" ? "门店验收单存在表体自定义必填项，请在制单页面手动过账。" : "门店配送退货单存在表体自定义必填项，请在制单页面手动过账。");


            }
        }
        #endregion

        #region 检查当前单据序列号是否被使用|已经退货过账，不允许再过账
        //里面已经包含退货单存在验收单 验收普通单据、手工调单、部分已经被过账的情况
        [NeedSyncProxy]
        [WebMethod]
        public void CheckSerialIsUsed(string billnumberid)
        {
            string sql = string.Empty;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Yields 1 when the delivery bill with this id has a non-empty Serial and is
                // linked by DeliveryID to a back bill or a check bill whose PosAllotApplyBillIndex
                // row has RedWord 0 and ifcheck 't'. Otherwise it yields 0.
                sql = @"IF EXISTS (SELECT TOP 1 1 FROM DeliveryBill de 
                        INNER JOIN 
                        (SELECT db.DeliveryID,db.billnumberid FROM DeliveryBackBill db
                         INNER JOIN PosAllotApplyBillIndex b ON b.BillNumberId=db.BillNumberId
                         WHERE b.RedWord=0 and b.ifcheck='t' )db on de.id=db.DeliveryID
                        WHERE  de.Serial<>'' AND de.billnumberid=@billnumberid) 
                        OR
                        EXISTS
                        (
                        SELECT TOP 1 1 FROM DeliveryBill de 
                        INNER JOIN 
                        (SELECT dc.DeliveryID,dc.billnumberid FROM DeliveryCheckBill dc
                         INNER JOIN PosAllotApplyBillIndex b on b.BillNumberId=dc.BillNumberId
                         WHERE b.RedWord=0 and b.ifcheck='t' )db on de.id=db.DeliveryID
                        WHERE  de.Serial<>'' AND de.billnumberid=@billnumberid
                        )
                            select 1 as ret
                        else 
                            select 0 as ret
	                     ";
                dbHelper.AddParameter("@billnumberid", billnumberid);
                IHashObject head = dbHelper.SelectFirstRow(sql);
                // ret is the 1 or 0 from the SQL above, read as bool. True makes CheckError fail
                // with the serial-count message; false lets the call return normally.
                bool headcolumn = head.GetValue<bool>("ret", false);
                VchUtils.CheckError(headcolumn, "序列号的数量与商品数量不一致，请选择手工调单验收/退货过账 或 部分验收/退货过账。");

            }

        }
        #endregion

        #region 插入操作日志记录

        /// <summary>
        /// For each id, writes one BillOperateLog row marked as a delete and one eventlog row,
        /// stamped with the current user and the request's host address. Ids with no billindex row,
        /// or with an approved AuditingBill entry of index type 2, produce no log rows. It reads
        /// HttpContext.Current, so it only works while a web request is being served.
        /// </summary>
        public void InsertOperateLog(string nBillIds)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@nBillIds", nBillIds);
                // 区分删除单据 修改单据 查询单据
                DataTable dt = dbHelper.ExecuteSQL(@"select btypeid, billnumberid,billdate,billcode,billtype,efullname=(select fullname from employee where typeid = billindex.etypeid),
                                                                checkename=(select fullname from employee where typeid = billindex.checke),totalmoney,totalqty from billindex where billnumberid in (select a from dbo.f_split(@nBillIds,',')) AND BillNumberID NOT IN (SELECT BillNumberId FROM AuditingBill WHERE BillIndexType = 2 AND IfAudit = 1)");

                //将单据插入日志表
                string sql;
                // Each bill gets two inserts, and each goes through a fresh DbHelper with its own
                // parameter set, so no parameter from one statement carries into the next.
                foreach (DataRow dr in dt.Rows)
                {
                    sql = "INSERT INTO BillOperateLog(billnumberid,operatetype,etypeid,OperateTime,ip,billcode,billdate,ifcheck,btypeid,ntotalmoney,billtype) values(@billnumberid,@operatetype,@etypeid,GETDATE(),@ip,@billcode,@billdate,'f',@btypeid,@ntotalmoney,@billtype)";
                    using (DbHelper dbHelper2 = AppUtils.CreateDbHelper())
                    {
                        dbHelper2.AddParameter("@billnumberid", dr["billnumberid"].ToString());
                        dbHelper2.AddParameter("@operatetype", "删除");
                        dbHelper2.AddParameter("@etypeid", UserInfo.UserID);
                        dbHelper2.AddParameter("@ip", HttpContext.Current.Request.UserHostAddress);
                        dbHelper2.AddParameter("@billcode", dr["billcode"].ToString());
                        // billdate is cast straight to DateTime and stored as a yyyy-MM-dd string,
                        // so the time of day is dropped.
                        dbHelper2.AddParameter("@billdate", ((DateTime)dr["billdate"]).ToString("yyyy-MM-dd"));
                        dbHelper2.AddParameter("@btypeid", dr["btypeid"].ToString());
                        // totalmoney is formatted to two decimals by FormatNumberZero, then parsed
                        // back to decimal before it is stored as ntotalmoney.
                        dbHelper2.AddParameter("@ntotalmoney", decimal.Parse(AppUtils.FormatNumberZero(dr["totalmoney"].ToString(), 2)));
                        dbHelper2.AddParameter("@billtype", dr["billtype"].ToString());
                        dbHelper2.ExecuteNonQuerySQL(sql);
                    }
                    //操作了当前用户哪些单据
                    sql = "INSERT INTO eventlog(eventdate,etypeid,eventid,ip,deleted,logdata) values(GETDATE(),@etypeid,@eventid,@ip,@deleted,@logdata)";
                    using (DbHelper dbHelper2 = AppUtils.CreateDbHelper())
                    {
                        // The eventlog row carries no bill id, only the user, host address, a
                        // fixed event id, deleted = 1 and the delete text. It records one delete
                        // action per bill without naming the bill.
                        dbHelper2.AddParameter("@etypeid", UserInfo.UserID);
                        dbHelper2.AddParameter("@eventid", "LIMIT_VCH_DRAFT");
                        dbHelper2.AddParameter("@ip", HttpContext.Current.Request.UserHostAddress);
                        dbHelper2.AddParameter("@deleted", 1);
                        dbHelper2.AddParameter("@logdata", "删除");
                        dbHelper2.ExecuteNonQuerySQL(sql);
                    }
                }
            }

        }

        #endregion

        #region 根据billnumberid查询表体是否启用条码
        /// <summary>
        /// 根据billnumberid查询表体是否启用条码
        /// </summary>
        /// <returns>true 启用，false 不启用</returns>
        [WebMethod]
        [NeedSyncProxy]
        public bool IfUseEntryCode(string billnumberid, int billtype)
        {
            // The bill type picks the detail table to search. Types other than the five listed
            // leave it empty, and the method returns false without touching the database. For
            // example, billtype 11 searches salebill.
            string tablename = string.Empty;

            switch (billtype)
            {
                //采购入库单
                case 34:
                    tablename = "buybill";
                    break;
                //采购检验单
                case 400:
                    tablename = "AppraisalBill";
                    break;
                //销售单
                case 11:
                    tablename = "salebill";
                    break;
                //组合销售
                case 12:
                    tablename = "PT_Combin_SaleBillDetail";
                    break;
                //打印配送单
                case 402:
                    tablename = "SendBill";
                    break;
                default:
                    tablename = string.Empty;
                    break;
            }

            if (tablename == string.Empty)
                return false;

            DbHelper dbHelper = AppUtils.CreateDbHelper();
            try
            {
                StringBuilder sql = new StringBuilder();
                // The table name is concatenated because a SQL parameter cannot stand for a table.
                // It can only be one of the five fixed names chosen above, while the bill id stays
                // a parameter.
                sql.Append(" SELECT  TOP 1 1  FROM " + tablename + " s INNER JOIN ptype p ON s.PtypeId=p.typeId AND p.IfUseEntryCode=1 where billnumberid = @BillNumberID ");

                dbHelper.AddParameter("@BillNumberID", billnumberid);

                IHashObject entrycode = dbHelper.SelectFirstRow(sql.ToString());
                // Any joined row means at least one detail line of the bill uses a product whose
                // IfUseEntryCode is 1.
                if (entrycode != null && entrycode.Count > 0)
                    return true;

            }
            finally
            {
                // The helper is disposed in finally, so both the early true return and the
                // fall-through to false release it.
                dbHelper.Dispose();
            }
            return false;
        }
        #endregion


        //1已审核，0未审核，2没有数据
        #region 判断该单据是否有审核流程
        [NeedSyncProxy]
        [WebMethod]
        public int GetIsAuditing(int billnumberid)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                StringBuilder sql = new StringBuilder();
                sql.Append(@"SELECT IfAudit as isaudit FROM AuditingBill where BillNumberID=@BillNumberID and billindextype=2");
                dbHelper.AddParameter("@BillNumberID", billnumberid);

                IHashObject ihash = dbHelper.SelectFirstRow(sql.ToString());
                // With no AuditingBill row of index type 2 the result is 2; otherwise the stored
                // IfAudit value is returned as it is.
                return ihash == null ? 2 : ihash.GetValue<int>("isaudit");
            }

        }
        #endregion

        #region 判断该订单是否网店单据

        [NeedSyncProxy]
        [WebMethod]
        public void CheckWdOrder(string billnumberid, int flag = 0)
        {

            // Bills not recognized by isWdOrder pass silently. For a recognized bill, flag 1 gives
            // the full-modification message, and every other flag, including the default 0, gives
            // the red-word message.
            if (WdShop.WDAppUtils.isWdOrder(billnumberid))
            {
                if (flag == 1)
                    throw new MessageException("网店生成单据不允许全面修改！");

                throw new MessageException("网店生成单据不允许进行红冲！");
            }
        }

        #endregion

        #region 检查审核流程时效期是否合规
        /// <summary>
        /// 1 存在小于审核时效期日期 
        /// 0 不存在小于时效期
        /// </summary>
        /// <param name="billtype"></param>
        /// <param name="billnumberid"></param>
        /// <returns></returns>
        [WebMethod]
        [NeedSyncProxy]
        public int CheckAduditingBillSerial(string billtype, string billnumberid)
        {
            // -1 is only the starting value; ExecuteProcedureAndReturnValue overwrites it with the
            // procedure's return value, which is passed back unchanged. billtype reaches the
            // procedure as a string.
            int intRet = -1;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@BillNumberId", billnumberid);
                dbHelper.AddParameter("@intBillType", billtype);
                dbHelper.ExecuteProcedureAndReturnValue("Gp_ModifyAuditingBillSerialCheck", out intRet);
            }
            return intRet;

        }
        #endregion

        #region 判断当前单据中的商品是否启用序列号
        /// <summary>
        /// 检查当前选中单据是否启用了序列号 true有启用 false 没有启用
        /// </summary>
        /// <param name="nbillids"></param>
        /// <returns></returns>
        [NeedSyncProxy]
        [WebMethod]
        public bool IsContainSerial(string nbillids)
        {
            int flag = 0;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@BILLNUMBERIDS", nbillids);
                dbHelper.ExecuteProcedureAndReturnValue("Web_CheckContainSerial", out flag);
            }
            // The procedure's return value is inverted: 0 maps to true and any other value to
            // false. For example, a return of 0 gives ret 1, so the method returns true.
            int ret = flag == 0 ? 1 : 0;
            return ret != 0;
        }
        #endregion 判断当前单据中的商品是否启用序列号

        #region 判断单据是否已生成凭证
        [WebMethod]
        public bool IfVoucher(string billnumberid)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@billnumberid", billnumberid);
                // Only rows with a real voucher id count. VourchBillId -1 is the marker that
                // ProcessRedBill and ProcessException write for bills needing no voucher, so a
                // marked bill still reads as having no voucher.
                string sql = @"SELECT GoodsBillId FROM Ac_GoodsBill_VoucherBill  WHERE VourchBillId<>-1 and  GoodsBillId = @billnumberid";
                return dbHelper.Select(sql).Count > 0;
            }
        }
        #endregion 判断单据是否已生成凭证



        #region 判断该单据是否能复制
        [WebMethod]
        [NeedSyncProxy]
        public bool CanBeCopy(string billnumberid)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                //外贸订单不能复制
                dbHelper.AddParameter("@billnumberid", billnumberid);
                // Copying is refused only when the sale bill row has a non-zero ombillid. A bill
                // with no salebill row at all counts as copyable.
                string sql = @"select 1 from salebill where billnumberid=@billnumberid and isnull(ombillid,0)<>0";
                return dbHelper.Select(sql).Count <= 0;
            }
        }
        [WebMethod]
        [NeedSyncProxy]
        public bool CanBeBackCopy(string billnumberid)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                //外贸订单不能复制
                dbHelper.AddParameter("@billnumberid", billnumberid);
                // Same rule as CanBeCopy, applied to salebackbill rows.
                string sql = @"select 1 from salebackbill where billnumberid=@billnumberid and isnull(ombillid,0)<>0";
                return dbHelper.Select(sql).Count <= 0;
            }
        }
        #endregion 判断该单据是否能复制


        #region 更新财务审核
        [WebMethod]
        public void UpdateBillCwCheck(IHashObject hashParams)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // @val carries the raw cwcheckBool value, while the branch below reads the same
                // key as an int with default 0.
                dbHelper.AddParameter("@val", hashParams["cwcheckBool"]);
                dbHelper.AddParameter("@billnumberId", hashParams["billnumberid"]);
                dbHelper.AddParameter("@cwchecker", UserInfo.UserID);
                //只能操作非红冲单据，审核后无法反审核
                if (hashParams.GetValue<int>("cwcheckBool", 0) == 1)
                {
                    // Checking sets cwcheck, records the current user as cwchecker, and clears
                    // RChecker and RVaildDate. The update runs only when the bill's RedWord is 0.
                    // A missing bill yields NULL = 0, which is not true, so nothing is updated.
                    dbHelper.ExecuteNonQuerySQL(@"
                IF((SELECT TOP 1 RedWord FROM  billindex WHERE BillNumberId=@billnumberId)=0)
                BEGIN
                    UPDATE billindex SET cwcheck=@val,cwchecker=@cwchecker,RChecker='',RVaildDate=Null WHERE BillNumberId=@billnumberId
                END
                ");
                }
                else
                {
                    // Any value other than 1 counts as un-checking. cwchecker is cleared, and the
                    // current user and current time go into RChecker and RVaildDate, under the
                    // same RedWord 0 guard.
                    dbHelper.ExecuteNonQuerySQL(@"
                IF((SELECT TOP 1 RedWord FROM  billindex WHERE BillNumberId=@billnumberId)=0)
                BEGIN
                    UPDATE billindex SET cwcheck=@val,cwchecker='',RChecker=@cwchecker,RVaildDate=getdate() WHERE BillNumberId=@billnumberId
                END
                ");
                }

            }
        }
        #endregion 更新财务审核

        #region 财务批量审核(批量更新真正的审核方法)
        [WebMethod]
        public bool UpdateBillCwCheckAll(HashObjectList data)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Builds "id1,id2,...," from each item's billnumberid, then drops the trailing
                // comma. An empty list reaches Substring with length -1, which throws
                // ArgumentOutOfRangeException before any SQL runs.
                string strContent = string.Empty;
                foreach (HashObject hs in data)
                {
                    strContent += hs["billnumberid"].ToString() + ",";
                }
                strContent = strContent.Substring(0, strContent.Length - 1);

                dbHelper.AddParameter("@cwchecker", UserInfo.UserID);
                dbHelper.AddParameter("@billnumberids", strContent);
                // Sets cwcheck to 1 and records the current user for every listed id in one
                // statement, with no condition other than the id list.
                string sql = " update billindex set cwcheck=1,cwchecker=@cwchecker where BillNumberId in (select a from dbo.f_split(@billnumberids,',')) ";
                try
                {
                    dbHelper.ExecuteNonQuerySQL(sql);

                }
                catch (Exception e)
                {
                    // The error is logged with the exception, then rethrown as a new Exception
                    // carrying only its message.
                    WebUtils.LogError("财务批量审核失败！", e);
                    throw new Exception(e.Message);
                }
            }
            // Returns true whenever the update ran without throwing, even if no id matched a row.
            return true;
        }
        #endregion

        #region 修改审核(FP委托配送)

        [WebMethod]
        public int IsCanModifyAuditBill(IHashObject data)
        {
            // Checks run in order: existing voucher, blocked bill types, audit-flow permission,
            // then the stored procedure. The first failure stops the call.
            if (IfVoucher(data["billnumberid"].ToString()))
                throw new Exception("该单据已生成凭证，不能进行修改！");

            using (DbHelper dh = AppUtils.CreateDbHelper())
            {
                // Wrapping the type in commas makes Contains match whole codes only. "17" becomes
                // ",17,", which is not in the list, while "170" becomes ",170," and is blocked.
                string billtype = "," + data.GetValue<string>("billtype") + ",";
                string stype = data.GetValue<string>("stype", "");
                if (@",165,166,167,168,169,170,171,172,173,174,175,177,178,198,192,195,205,206,".Contains(billtype))
                    VchUtils.CheckError(true, "此单无法修改！");
                // Users without LIMIT_MODIFYAUDIT_BILL are refused when an active audit flow
                // exists for this bill type and stype. TOP 1 keeps the row count at 0 or 1, so the
                // test is exactly "a flow exists".
                if (!Limit.LIMIT_MODIFYAUDIT_BILL)
                {
                    string sql = "select top 1 1 from AuditingFlowSet where billtype=@billtype and stypeid=@stypeid AND ifuse=1";
                    dh.AddParameter("@billtype", data["billtype"]);
                    dh.AddParameter("@stypeid", stype);
                    IHashObjectList ihlist = dh.Select(sql);
                    VchUtils.CheckError(ihlist.Count == 1, "该单据不能修改，你没有修改有审核流程单据的权限！");
                }
                int nCanModify = 0;
                IHashObject ret = new HashObject();

                // The procedure runs inside a transaction that is rolled back on error or refusal
                // and committed only when the change is allowed.
                dh.BeginTransaction();
                try
                {
                    dh.AddParameter("@nBillID", data["billnumberid"]);
                    dh.AddParameter("@nBillType", data["billtype"]);
                    // Both output parameters get initial values. @nCanModify starts at 1, and the
                    // procedure's value replaces it.
                    dh.AddOutputParameter("@nCanModify", 1);
                    dh.AddOutputParameter("@strMsg", "");
                    ret = dh.ExecuteOutputParameterProcedure("Gp_OldBill_CanModify");
                    // A null @nCanModify is read as 0, which allows the change.
                    nCanModify = Convert.ToInt16(ret["@nCanModify"] ?? 0);
                }
                catch (Exception e)
                {
                    dh.RollbackTransaction();
                    throw new Exception(e.Message);
                }
                // A non-zero answer rolls back and fails with the procedure's @strMsg. Zero is
                // committed and returned, so a normal return is always 0.
                if (nCanModify != 0)
                {
                    dh.RollbackTransaction();
                    string strMsg = ret["@strMsg"] as string;
                    VchUtils.CheckError(true, strMsg);
                }
                dh.CommitTransaction();
                return nCanModify;
            }
        }
        #endregion

        #region 删除单据(FP委托配送)
        [WebMethod]
        public IHashObject DeleteBill(IHashObject data)
        {
            // type = 1 is written into the caller's hash before any check, so it stays set even
            // when the voucher check below refuses the delete.
            data["type"] = 1;
            if (IfVoucher(data["billnumberid"].ToString()))
                throw new Exception("该单据已生成凭证，不能进行删除！");
            // RedWordBill receives the hash with type = 1, and its result goes back to the page
            // unchanged.
            PassVchRedWord redBill = ObjectFactory.Create<PassVchRedWord>(typeof(PassVchRedWord));
            return redBill.RedWordBill(data);
        }
        #endregion 删除单据

        #region 判断该单据是否被红冲

        [WebMethod]
        [NeedSyncProxy]
        public bool CanBeRedWord(string billnumberid)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@billnumberid", billnumberid);
                // Red-word is allowed only when no ombillshipments row with status 1 belongs to
                // the sale bill's ombillid. A bill with no salebill row passes.
                string sql = @"select 1 from ombillshipments where status=1 and goodsbillid in (select ombillid from salebill where billnumberid =@billnumberid)";
                return dbHelper.Select(sql).Count == 0;
            }
        }
        #endregion
        #region 查询打印次数
        [WebMethod]
        public IHashObjectList PrintCount(string billnumberids)
        {
            using (DbHelper dh = AppUtils.CreateDbHelper())
            {
                dh.AddParameter("@billnumberids", billnumberids);
                dh.AddParameter("@operatorid", UserInfo.UserID);
                // Web_GetPrintCount receives the id list and the current user id, and its rows are
                // returned as they come.
                return dh.ProcedureSelect("Web_GetPrintCount");
            }
        }
        #endregion

        #region 自动结案记录过对应模板

        [WebMethod]
        [NeedSyncProxy]
        public IList AutoFinishTemplate(IHashObject data)
        {
            // Delegates to AcUtils.AutoFinishTemplate and returns its list unchanged.
            return AcUtils.AutoFinishTemplate(data);
        }
        #endregion

        #region 单据过账,取审批分类ID (FP委托配送)
        /// <summary>
        /// 取单据审批分类ID
        /// </summary>
        /// <param name="billids">单据编号集合</param>
        /// <param name="billType">单据类型</param>
        /// <returns>单据审批分类ID集合</returns>
        [WebMethod]
        public IHashObjectList GetStypeID(string billids, int billType)
        {

            // The first query collects the distinct VerifyID values of the stypes used by the
            // given bills.
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT DISTINCT b.VerifyID FROM dbo.BillIndex a ");
            sql.Append("INNER JOIN dbo.SType b ON a.Stypeid = b.TypeId ");
            sql.Append("WHERE BillNumberId IN (SELECT * FROM dbo.f_split(@billids,','))");
            HashObjectList list = new HashObjectList();
            //拥有审批模板的单据
            using (DbHelper dh = AppUtils.CreateDbHelper())
            {
                dh.AddParameter("@billids", billids);
                DataTable dt = dh.ExecuteSQL(sql.ToString());
                // One result entry per VerifyID. num counts the Ac_Auditing_Template rows for that
                // VerifyID and billType, and fullname is the SType name of the VerifyID itself.
                // num 0 means the category has no template; fullname is null when the VerifyID has
                // no SType row.
                foreach (DataRow dr in dt.Rows)
                {
                    IHashObject data = new HashObject();
                    // The VerifyID read by the first query is written into the text of the second,
                    // and billType is an int.
                    string sql1 = string.Format("SELECT COUNT(*) AS num, (SELECT FullName FROM dbo.SType WHERE TypeId = '{0}') AS fullname ", dr[0].ToString());
                    sql1 += string.Format("  FROM dbo.Ac_Auditing_Template WHERE STypeId = '{0}' AND BillType = {1} ", dr[0].ToString(), billType);
                    DataRow row = dh.ExecuteSingleRowSQL(sql1);
                    data["VerifyID"] = dr[0];
                    data["num"] = row["num"];
                    data["fullname"] = row["fullname"];
                    list.Add(data);
                }
            }
            return list;
        }
        #endregion 单据过账

        #region 单据是否已生成凭证
        /// <summary>
        /// 单据是否已生成凭证
        /// </summary>
        /// <param name="billnumberid">单据编号</param>
        /// <returns></returns>
        [NeedSyncProxy]
        [WebMethod]
        public bool HasCreateVoucher(int billnumberid)
        {
            using (DbHelper dh = AppUtils.CreateDbHelper())
            {
                string sql = "SELECT count(1) FROM Ac_deliveryBill_VoucherBill WHERE DeliveryBillId =@BillNumberId AND VourchBillId <> -1";
                dh.AddParameter("@BillNumberId", billnumberid);
                // A non-zero count means the delivery bill has a voucher row with a real id; -1
                // marker rows are ignored.
                return dh.ExecuteIntSQL(sql) != 0;
            }
        }
        #endregion

        #region 判断该单据能否红冲 [FP委托配送]
        /// <summary>
        /// 判断该单据能否红冲
        /// </summary>
        [NeedSyncProxy]
        [WebMethod]
        public bool JSCanBeRedWord(string billnumberid, string billtype)
        {
            using (DbHelper dh = AppUtils.CreateDbHelper())
            {
                dh.AddParameter("@billnumberid", billnumberid);
                dh.AddParameter("@billtype", billtype);
                string sql = @"select count(1) as count FROM dbo.CompleteTotal WHERE GoodsBillID=@billnumberid and billtype=@billtype";
                // Red-word is allowed only when CompleteTotal has no row for this bill id and
                // type. The count is compared as the string "0".
                return dh.SelectSingleRow(sql)["count"].ToString() == "0";
            }
        }
        #endregion 判断该单据是否被红冲


        #region 校验单据的业务日期的合法性[FP委托配送]

        /// <summary>
        /// Refuses a bill dated before its stype's business freeze date, comparing date parts only.
        /// With no FrozeBusiness row the freeze date defaults to DateTime.MinValue, so the check
        /// passes, and a bill on the freeze date itself also passes.
        /// </summary>
        private void ValidFrozeDate(IHashObject bill)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@STypeID", bill.GetValue<string>("stypeid"));
                IHashObject data = dbHelper.SelectFirstRow("SELECT FrozeDate FROM FrozeBusiness WHERE STypeID=@STypeID ");
                if (data == null)
                {
                    data = new HashObject();
                }
                IHashObject froze = data;
                // Fails when the freeze date is later than the bill date: a bill dated one day
                // before the freeze date is refused.
                VchUtils.CheckError(froze.GetValue<DateTime>("frozedate", DateTime.MinValue).Date > bill.GetValue<DateTime>("billdate").Date, "单据日期小于业务冻结日期，请确认后重试！");
            }
        }

        /// <summary>
        /// 判断单据是否存在对应凭证！
        /// </summary>
        /// <param name="bill"></param>
        private void ValidVoucher(IHashObject bill)
        {
            // GP_ModifyBill_VoucherCheck's return value is read as a code. -1 means the bill has a
            // voucher; for types 404 and 405, -2 means the related cost adjustment bill has one.
            // Any other value passes.
            int nBillType = bill.GetValue<int>("billtype");
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@BillNumberID", bill.GetValue<int>("billnumberid"));
                dbHelper.AddParameter("@BillType", nBillType);
                int val = dbHelper.ExecuteReturnValueProcedure("GP_ModifyBill_VoucherCheck");
                VchUtils.CheckError(val == -1, "本单据已生成凭证，请删除凭证后重试！");
                if (nBillType == 404 || nBillType == 405)
                {
                    VchUtils.CheckError(val == -2, "本单据对应成本调价单已生成凭证，请删除对应成本调价单凭证后重试！");
                }
            }
        }

        #endregion

        #region 当分支机构期初独立启用，新增单据日期必须大于启用期初日期和启用日期中较大的
        /// <summary>
        /// 当分支机构期初独立启用，新增单据日期必须大于启用期初日期和启用日期中较大的
        /// </summary>
        /// <param name="bill"></param>
        private void CheckBillDateWhenSTypeIndependentOpen(IHashObject bill)
        {
            // Applies only when branch opening is independent. The start date comes from the
            // monthproc row of the bill's stype whose monthno is 本期.
            if (SysData.StypeIndependentOpen)
            {
                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {
                    // Reads the "stype" key, which ValidModifyBill fills from "stypeid" when it is
                    // empty, so this must run after that copy.
                    dbHelper.AddParameter("@STypeID", bill.GetValue<string>("stype"));
                    IHashObject data = dbHelper.SelectFirstRow("SELECT startdate from monthproc where stypeid=@STypeID and monthno='本期'");

                    if (data == null)
                    {
                        data = new HashObject();
                    }
                    IHashObject appnum = data;
                    DateTime startdate = appnum.GetValue<DateTime>("startdate");
                    // Fails only when the bill date is strictly before the start date; a bill on
                    // the start date passes.
                    VchUtils.CheckError((bill.GetValue<DateTime>("billdate") < startdate), "单据日期小于分支机构本期开始时间，不能全面修改！");

                }
            }

        }
        #endregion
        #region 在修改单据之前检查此单据能否修改
        /// <summary>
        /// Runs the checks in a fixed order and returns an empty HashObject when all pass; each
        /// check fails with its own message.
        /// </summary>
        [WebMethod]
        [NeedSyncProxy]
        public IHashObject ValidModifyBill(IHashObject bill)
        {
            //校验单据的业务日期的合法性
            ValidFrozeDate(bill);
            //判断单据是否存在对应凭证！
            ValidVoucher(bill);
            // stype is filled from stypeid here because CheckBillDateWhenSTypeIndependentOpen
            // reads stype, while ValidFrozeDate reads stypeid directly.
            if (string.IsNullOrEmpty(bill.GetValue<string>("stype")))
            {
                bill["stype"] = bill.GetValue<string>("stypeid");
            }
            //当分支机构期初独立启用，新增单据，修改单据日期必须大于启用期初日期和启用日期中较大的一个
            CheckBillDateWhenSTypeIndependentOpen(bill);
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                int nBillType = bill.GetValue<int>("billtype");
                int nBillID = bill.GetValue<int>("billnumberid");
                HashObject result = new HashObject();
                try
                {
                    dbHelper.AddParameter("@BillNumberID", nBillID);
                    dbHelper.AddParameter("@BillType", nBillType);
                    // GP_ModifyBill_Common_GetState acts as the last check. Any error it raises is
                    // reported through CheckError with its message, and its rows are not passed
                    // back to the page.
                    IHashObjectList list = dbHelper.ProcedureSelect("GP_ModifyBill_Common_GetState");
                }
                catch (Exception e)
                {
                    VchUtils.CheckError(true, e.Message);
                }
                return result;
            }
        }
        #endregion

        #region 在置红冲标记之前检查是否能置红
        [WebMethod]
        [NeedSyncProxy]
        public IHashObject doDeletedVoucher(string billIds)
        {
            using (DbHelper dh = AppUtils.CreateDbHelper())
            {
                // The timeout is raised to 2000 before the single procedure call that receives the
                // whole comma-separated id list. An empty HashObject is returned on success.
                dh.CommandTimeout = 2000;
                dh.AddParameter("@BillNumberIds", billIds);
                dh.ExecuteNonQueryProcedure("P_MF_AC_DeletedVoucher");

            }
            return new HashObject();
        }
        #endregion

        #region 操作单据金额的科目凭证

        /// <summary>
        /// 
        /// </summary>
        /// <param name="billids">单据</param>
        /// <param name="billtype">单据类型</param>
        /// <param name="atidObject"></param>
        /// <returns></returns>
        [WebMethod]
        public IHashObjectList BatchCreateVoucher(string billids, int billtype, IHashObject atidObject)
        {
            // list collects one entry per voucher call. currentBillids and type tell
            // ProcessException which bills to name if the work fails with the message "-1".
            HashObjectList list = new HashObjectList();
            string currentBillids = billids;
            int type = 1;

            using (DbHelper dh = AppUtils.CreateDbHelper())
            {
                try
                {
                    // All voucher work shares dh and one transaction, so either every group is
                    // committed or none is.
                    dh.CommandTimeout = 999999;
                    dh.BeginTransaction();
                    // Replaces billids with only the non-red-word ids found in
                    // PosAllotApplyBillIndex. If none remain, the call fails asking for non-red
                    // bills.
                    CheckRedBillExits(dh, ref billids, "PosAllotApplyBillIndex");
                    AppUtils.CheckError(string.IsNullOrEmpty(billids), "请选择非红冲单据！");
                    // createtype 1 generates bill by bill. type 0 then makes ProcessException name
                    // the single failing bill, which OrderedVoucher keeps in currentBillids.
                    if (atidObject.GetValue<int>("createtype") == 1)
                    {
                        //循环生成
                        type = 0;
                        currentBillids = string.Empty;
                        OrderedVoucher(billids, ref billtype, atidObject, ref list, ref currentBillids, dh);
                    }
                    //特殊处理单据
                    else if (AppUtils.CheckExists(Convert.ToString(billtype), "4,66,189,190,36,158,93,5,10,77,84,85,78,57,159,205"))
                    {
                        // Bill types found in this list by CheckExists are grouped only by
                        // approval category and, optionally, date, through SpecialBillUnion.
                        SpecialBillUnion(billids, billtype, atidObject, ref list, dh);
                    }
                    else if (AppUtils.CheckExists(Convert.ToString(billtype), "212,213,214"))
                    {
                        // Types 212, 213 and 214 are also grouped by the asset fields, through
                        // AssetsBillUnion; every other type goes to CommonBillVoucher.
                        AssetsBillUnion(billids, billtype, atidObject, ref list, dh);
                    }
                    else
                        CommonBillVoucher(billids, billtype, atidObject, ref list, dh);//其他单据
                }
                catch (Exception e)
                {

                    // Rolls back only if a transaction is still open, since OrderedVoucher may
                    // already have rolled back before failing.
                    if (dh.HasBegunTransaction)
                        dh.RollbackTransaction();
                    // A message of exactly "-1" is turned into a readable message by
                    // ProcessException. Outside bill-by-bill mode, currentBillids still holds the
                    // ids as passed in, before red-word filtering.
                    if (e.Message.Equals("-1"))
                    {
                        throw new Exception(ProcessException(dh, currentBillids, type));
                    }
                    // Other messages lose any trailing '-', '1' and '3' characters: "msg-13"
                    // becomes "msg", and so would "msg31".
                    throw new Exception(e.Message.TrimEnd('-', '1','3'));
                }
                // Reached only when no exception was thrown, so the commit covers every group
                // processed above.
                dh.CommitTransaction();
            }
            return list;
        }
        /// <summary>
        /// 处理通用单据
        /// </summary>
        /// <param name="billids"></param>
        /// <param name="billtype"></param>
        /// <param name="atidObject"></param>
        /// <param name="dh"></param>
        /// <returns>单据编码列表</returns>
        private void CommonBillVoucherTest(string billids, int billtype, IHashObject atidObject, ref HashObjectList list, DbHelper dh)
        {
            // 生成类型 大于等于0为根据模板合并生成
            int createType = atidObject.GetValue<int>("vouchertype");
            // 判断是否生成凭证
            dh.AddParameter("@BillNumberId", billids);
            // The bill ids, type, current user and the type read from vouchertype go to
            // GP_CombineGoodsbill_Generate_Voucher; @specifyDate is added only when the request
            // carries a date.
            dh.AddParameter("@BillType", billtype);
            dh.AddParameter("@szCheckMan", UserInfo.UserID);
            // 指定存储日期
            if (atidObject.ContainsKey("date")) dh.AddParameter("@specifyDate", atidObject["date"]);
            dh.AddParameter("@type", createType);

            DataTable[] ret;

            // With type 1, the result reaches AcUtils.ProcessVoucherData only when the first
            // table's first row has more than one column. The call uses the first two values of
            // the fourth table's first row, and nFlag is 4 for types 212-214, 7 for 310 and 3
            // otherwise.
            if (createType == 1)
            {
                ret = dh.ExecuteProcedureEx("GP_CombineGoodsbill_Generate_Voucher");

                HashObject data = new HashObject();
                if (ret[0].Rows.Count > 0 && ret[0].Rows[0].ItemArray.Length > 1)
                {
                    int nFlag = 3;
                    switch (billtype)
                    {
                        case 212:
                        case 213:
                        case 214:
                            nFlag = 4;
                            break;
                        case 310:
                            nFlag = 7;
                            break;
                    }
                    AcUtils.ProcessVoucherData(dh, ret, ret[3].Rows[0][0].ToString(),ret[3].Rows[0][1].ToString(), -1, billtype, nFlag, ref data);
                    // An entry is added only when ProcessVoucherData produced at least one detail.
                    if (((HashObjectList)data["details"]).Count != 0)
                        list.Add(data);
                }
            }
            else
            {
                ret = dh.ExecuteProcedureEx("GP_CombineGoodsbill_Generate_Voucher");
                // For any other type, every returned table contributes its first row as billcode,
                // txt and flag.
                foreach (DataTable dt in ret)
                {
                    HashObject data = new HashObject();
                    data["billcode"] = dt.Rows[0][0];
                    data["txt"] = dt.Rows[0][1];
                    data["flag"] = dt.Rows[0][2];
                    list.Add(data);
                }
            }
        }

        /// <summary>
        /// 通用单据处理
        /// </summary>
        /// <param name="billids"></param>
        /// <param name="billtype"></param>
        /// <param name="atidObject"></param>
        /// <param name="list"></param>
        /// <param name="dh"></param>
        private void CommonBillVoucher(string billids, int billtype, IHashObject atidObject, ref HashObjectList list, DbHelper dh)
        {
            StringBuilder sql;
            // The couponbill flag picks the index table for both the grouping query and the
            // per-group lookup: coupon_billindex when true, PosAllotApplyBillIndex otherwise.
            if (!atidObject.GetValue<bool>("couponbill", false))
                sql = PosAllotApplyBillGroupSql(billids, billtype);
            else
                sql = CouponBillGroupSql(billids, billtype);
            DataTable dt = dh.ExecuteSQL(sql.ToString());

            // Each row is one voucher group: VerifyID, cid and, when voucherdatetype is 1,
            // BillDate.
            foreach (DataRow dr1 in dt.Rows)
            {
                //根据审批分类ID，单据类型 取对应的单据ID
                DataTable dt2;
                if (!atidObject.GetValue<bool>("couponbill", false))
                    dt2 = ValidateBillid(billids, billtype, dh, dr1);
                else
                    dt2 = CouponValidateBillid(billids, billtype, dh, dr1);

                string idsNormal = string.Empty;//普通单据
                string idsRed = string.Empty;//红冲单据  
                // Keeps only bills whose id appears in billids, compared as strings, and splits
                // them by redword: 2 goes to the red list, any other value to the normal list. For
                // example, group bills 5 (redword 0) and 7 (redword 2) give ",5" and ",7", which
                // become "5" and "7" for two separate ProcessVoucher calls.
                foreach (DataRow dr in dt2.Rows)
                {
                    string[] strBillIds = billids.Split(',');
                    for (int i = 0; i < strBillIds.Length; i++)
                    {
                        if (dr["BillNumberId"].ToString() == strBillIds[i])
                        {
                            if (Convert.ToInt32(dr["redword"]) != 2)
                            {
                                //普通单据
                                idsNormal = idsNormal + "," + dr["BillNumberId"].ToString();
                            }
                            else
                            {
                                //红冲单据
                                idsRed = idsRed + "," + dr["BillNumberId"].ToString();
                            }
                        }
                    }
                }
                //普通单据
                if (idsNormal != "")
                {
                    //取单据编码的截取
                    idsNormal = idsNormal.Substring(1);
                    // Normal and red bills of a group never share a procedure call; the normal
                    // list is processed before the red one.
                    ProcessVoucher(idsNormal, dh, atidObject, billtype, ref list);
                }
                //红冲单据
                if (idsRed != "")
                {
                    //取单据编码的截取
                    idsRed = idsRed.Substring(1);
                    ProcessVoucher(idsRed, dh, atidObject, billtype, ref list);
                }
            }
        }
        #endregion 处理通用单据

        #region 获取分支机构的单据审核日期判断标志
        /// <summary>
        /// 获取分支机构的单据审核日期判断标志
        /// </summary>
        /// <returns></returns>
        public static int getBaseCheck()
        {
            // -1 is replaced by Gp_Fz_Base's return value. The procedure is called with flag 2 and
            // an empty baseinfo, and Initialize reads the result once per page.
            int nRet = -1;
            using (DbHelper dh = AppUtils.CreateDbHelper())
            {
                dh.AddParameter("@baseinfo", "");
                dh.AddParameter("@flag", 2);
                dh.ExecuteProcedureAndReturnValue("Gp_Fz_Base", out nRet);
            }
            return nRet;
        }
        #endregion

        #region 生成科目凭证指定SQL语句

        /// <summary>
        /// 非一单一清单据相关的SQL语句
        /// </summary>
        /// <param name="billids"></param>
        /// <param name="billtype"></param>
        /// <returns></returns>
        private static StringBuilder CommonBillGroupSql(string billids, int billtype)
        {
            // With voucherdatetype 1, BillDate is a grouping column, so bills of the same category
            // on different dates end up in separate groups. ChargeOffType is a grouping column
            // here as well.
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT DISTINCT *FROM( ");
            if (SysData.voucherdatetype == 1)
                sql.Append(" SELECT b.VerifyID,c.fullname as sfullname,cid,BillDate,chargeofftype FROM dbo.BillIndex a ");
            else
                sql.Append(" SELECT b.VerifyID,c.fullname as sfullname,cid,chargeofftype FROM dbo.BillIndex a ");
            sql.Append(" INNER JOIN dbo.SType b ON a.Stypeid = b.TypeId INNER JOIN stype c ON b.VerifyID = c.TypeId");
            // billtype and billids are written into the SQL text, so billids has to be a plain
            // comma-separated id list.
            sql.AppendFormat(" WHERE BillType = {0} AND billnumberid in(select * from f_split('{1}',','))", billtype, billids);
            if (SysData.voucherdatetype == 1)
                sql.Append(" GROUP BY b.VerifyID,c.fullname,cid,ChargeOffType,BillDate ");
            else
                sql.Append(" GROUP BY b.VerifyID,c.fullname,cid,ChargeOffType ");
            sql.Append(" )T");
            return sql;
        }

        private static StringBuilder CouponBillGroupSql(string billids, int billtype)
        {
            // Same shape as the other grouping queries, built over coupon_billindex and without
            // ChargeOffType.
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT DISTINCT *FROM( ");
            if (SysData.voucherdatetype == 1)
                sql.Append(" SELECT b.VerifyID,c.fullname as sfullname,cid,BillDate FROM dbo.coupon_billindex a ");
            else
                sql.Append(" SELECT b.VerifyID,c.fullname as sfullname,cid FROM dbo.coupon_billindex a ");
            sql.Append(" INNER JOIN dbo.SType b ON a.Stypeid = b.TypeId INNER JOIN stype c ON b.VerifyID = c.TypeId");
            sql.AppendFormat(" WHERE BillType = {0} AND billnumberid in(select * from f_split('{1}',','))", billtype, billids);
            if (SysData.voucherdatetype == 1)
                sql.Append(" GROUP BY b.VerifyID,c.fullname,cid,BillDate ");
            else
                sql.Append(" GROUP BY b.VerifyID,c.fullname,cid ");
            sql.Append(" )T");
            return sql;
        }

        /// <summary>
        /// 一单一清相关的sql语句
        /// </summary>
        /// <param name="billids"></param>
        /// <param name="billtype"></param>
        /// <returns></returns>
        private static StringBuilder PosAllotApplyBillGroupSql(string billids, int billtype)
        {
            // Groups PosAllotApplyBillIndex bills by VerifyID, its SType name and cid, plus
            // BillDate when voucherdatetype is 1. CommonBillVoucher uses it when couponbill is
            // false.
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT DISTINCT *FROM( ");
            if (SysData.voucherdatetype == 1)
                sql.Append(" SELECT b.VerifyID,c.fullname as sfullname,cid,BillDate FROM dbo.PosAllotApplyBillIndex a ");
            else
                sql.Append(" SELECT b.VerifyID,c.fullname as sfullname,cid FROM dbo.PosAllotApplyBillIndex a ");
            // SType is joined twice: b is the bill's own SType, and c is the SType whose id is
            // b.VerifyID and supplies sfullname.
            sql.Append(" INNER JOIN dbo.SType b ON a.Stypeid = b.TypeId INNER JOIN stype c ON b.VerifyID = c.TypeId");
            sql.AppendFormat(" WHERE BillType = {0} AND billnumberid in(select * from f_split('{1}',','))", billtype, billids);
            if (SysData.voucherdatetype == 1)
                sql.Append(" GROUP BY b.VerifyID,c.fullname,cid,BillDate ");
            else
                sql.Append(" GROUP BY b.VerifyID,c.fullname,cid ");
            sql.Append(" )T");
            return sql;
        }

        /// <summary>
        /// 根据审批分类标识查询对应单据的billnumberid
        /// </summary>
        /// <param name="billids">产品单据的ID合集</param>
        /// <param name="billtype">产品类型</param>
        /// <param name="dh"></param>
        /// <param name="dr1">单据审批分类标识</param>
        /// <returns></returns>
        private static DataTable ValidateBillid(string billids, int billtype, DbHelper dh, DataRow dr1)
        {
            // Returns the id and redword of the bills matching one group row. It reads BillDate
            // from dr1 only when voucherdatetype is 1, which matches the group query built under
            // the same setting.
            StringBuilder sql1 = new StringBuilder();
            sql1.Append("SELECT BillNumberId,redword FROM dbo.PosAllotApplyBillIndex a ");
            sql1.Append(" INNER JOIN dbo.SType b ON a.Stypeid = b.TypeId");
            if (SysData.voucherdatetype == 1)
                sql1.AppendFormat(" WHERE a.BillType = {0} AND b.VerifyID = '{1}' AND cid = {2}  AND a.BillDate = '{3}' AND billnumberid in(select * from f_split('{4}',','))  ", billtype, dr1["verifyid"].ToString(), dr1["cid"].ToString(), dr1["BillDate"], billids);
            else
                sql1.AppendFormat(" WHERE a.BillType = {0} AND b.VerifyID = '{1}' AND cid = {2} AND billnumberid in(select * from f_split('{3}',','))  ", billtype, dr1["verifyid"].ToString(), dr1["cid"].ToString(), billids);
            DataTable dt2 = dh.ExecuteSQL(sql1.ToString());
            return dt2;
        }

        private static DataTable CouponValidateBillid(string billids, int billtype, DbHelper dh, DataRow dr1)
        {
            // Same lookup as ValidateBillid, run against coupon_billindex.
            StringBuilder sql1 = new StringBuilder();
            sql1.Append("SELECT BillNumberId,redword FROM dbo.coupon_billindex a ");
            sql1.Append(" INNER JOIN dbo.SType b ON a.Stypeid = b.TypeId");
            if (SysData.voucherdatetype == 1)
                sql1.AppendFormat(" WHERE a.BillType = {0} AND b.VerifyID = '{1}' AND cid = {2}  AND a.BillDate = '{3}' AND billnumberid in(select * from f_split('{4}',',')) ", billtype, dr1["verifyid"].ToString(), dr1["cid"].ToString(), dr1["BillDate"], billids);
            else
                sql1.AppendFormat(" WHERE a.BillType = {0} AND b.VerifyID = '{1}' AND cid = {2} AND billnumberid in(select * from f_split('{3}',',')) ", billtype, dr1["verifyid"].ToString(), dr1["cid"].ToString(), billids);
            DataTable dt2 = dh.ExecuteSQL(sql1.ToString());
            return dt2;
        }

        #endregion

        #region 处理一单一清据科目凭证

        /// <summary>
        /// 一单一清的单据凭证生成
        /// </summary>
        /// <param name="billids"></param>
        /// <param name="billtype"></param>
        /// <param name="dh"></param>
        /// <param name="atidObject"></param>
        /// <param name="list"></param>
        private void OrderedVoucher(string billids, ref int billtype, IHashObject atidObject, ref HashObjectList list, ref string currentBillids, DbHelper dh)
        {
            // 分离ID
            string[] ids = billids.Split(',');
            // Each id is handled on its own with the shared dh. currentBillids is updated first,
            // so a "-1" failure inside is reported for this bill.
            for (int i = 0; i < ids.Length; i++)
            {
                currentBillids = ids[i];
                // 获取单据类型
                billtype = dh.ExecuteIntSQL(string.Format("SELECT BillType FROM dbo.PosAllotApplyBillIndex WHERE BillNumberId = {0}", ids[i]));
                // billtype is re-read for every bill and written back through ref, so the caller
                // ends with the last bill's type. With IndependentOutPrice on, types 139, 140,
                // 142, 402 and 403 are skipped and add no list entry.
                if (UserConfig.IndependentOutPrice && AppUtils.CheckExists(billtype.ToString(), "139,140,142,402,403"))
                {
                }
                else if (AppUtils.CheckExists(billtype.ToString(), "11,45,160,305,139,140,142,141,34,6,161,126,144,146,145,21,187,188,201,202,9,14,16,116,\r\n                    115,128,129,4,189,66,190,148,150,149,151,36,84,85,78,158,77,93,5,10,57,205,181,183,166,167,168,170,172,159,173,174,212,213,214,215,\r\n                    147,310,311,312,400,401,402,403,450,414,12,46,423,424,426,427,428,429,327,328,329"))
                    ProcessVoucher(ids[i], dh, atidObject, billtype, ref list);
                else
                {
                    // Types outside the long list need no voucher. The bill code is read first,
                    // and a failed lookup is reported as a missing bill.
                    DataRow dr = null;

                    try
                    {
                        dr = dh.ExecuteSingleRowSQL(string.Format("SELECT BillCode FROM dbo.PosAllotApplyBillIndex WHERE BillNumberId = {0}", ids[i]));
                    }
                    catch (Exception)
                    {
                        throw new Exception("单据不存在，请确认后重试！");
                    }
                    {
                        //门店验收等比如存在的新业务无需生成凭证的情况下赋值
                        if (atidObject.GetValue<int>("vouchertype") == 0)
                        {
                            // With vouchertype 0, the bill gets a list entry with flag 2 and the
                            // no-voucher text, and the loop goes on to the next id.
                            HashObject data = new HashObject();
                            data["billcode"] = dr[0];
                            data["txt"] = "无需生成凭证";
                            data["flag"] = 2;

                            list.Add(data);
                        }
                        else
                        {
                            // Otherwise the transaction is rolled back here and the call fails
                            // naming the bill code, so the catch in BatchCreateVoucher finds no
                            // open transaction.
                            if (dh.HasBegunTransaction)
                                dh.RollbackTransaction();
                            AppUtils.CheckError(true, string.Format("单据【{0}】无需生成凭证，请取消勾选后重新生成凭证！", dr[0]));
                        }

                    }
                }
            }
        }
        #endregion

        #region 固定资产调拨单凭证按交拨方进行业务管理类型汇总
        /// <summary>
        /// Same flow as CommonBillVoucher, but groups come from AssetsBillGroupSql and bills from
        /// AssetsGroupBillid, so a group also shares atypeid, atypeid1 and AssetBusinessTypeId.
        /// </summary>
        private void AssetsBillUnion(string billids, int billtype, IHashObject atidObject, ref HashObjectList list, DbHelper dh)
        {
            StringBuilder sql = AssetsBillGroupSql(billids, billtype);
            DataTable dt = dh.ExecuteSQL(sql.ToString());

            foreach (DataRow dr1 in dt.Rows)
            {
                //根据审批分类ID，单据类型 取对应的单据ID
                DataTable dt2 = AssetsGroupBillid(billids, billtype, dh, dr1);
                string idsNormal = string.Empty;//普通单据
                string idsRed = string.Empty;//红冲单据  
                // Bills are again limited to the requested ids and split by redword 2, and the red
                // and normal lists go to ProcessVoucher separately.
                foreach (DataRow dr in dt2.Rows)
                {
                    string[] strBillIds = billids.Split(',');
                    for (int i = 0; i < strBillIds.Length; i++)
                    {
                        if (dr["BillNumberId"].ToString() == strBillIds[i])
                        {
                            if (Convert.ToInt32(dr["redword"]) != 2)
                            {
                                //普通单据
                                idsNormal = idsNormal + "," + dr["BillNumberId"].ToString();
                            }
                            else
                            {
                                //红冲单据
                                idsRed = idsRed + "," + dr["BillNumberId"].ToString();
                            }
                        }
                    }
                }
                //普通单据
                if (idsNormal != "")
                {
                    //取单据编码的截取
                    idsNormal = idsNormal.Substring(1);
                    ProcessVoucher(idsNormal, dh, atidObject, billtype, ref list);
                }
                //红冲单据
                if (idsRed != "")
                {
                    //取单据编码的截取
                    idsRed = idsRed.Substring(1);
                    ProcessVoucher(idsRed, dh, atidObject, billtype, ref list);
                }

            }
        }
        #endregion 固定资产调拨单凭证按交拨方进行业务管理类型汇总

        #region 固定资产按审批分类、组织机构、业务管理类型分组汇总

        /// <summary>
        /// 根据审批分类标识查询对应单据的billnumberid
        /// </summary>
        /// <param name="billids">产品单据的ID合集</param>
        /// <param name="billtype">产品类型</param>
        /// <param name="dh"></param>
        /// <param name="dr1">单据审批分类标识</param>
        /// <returns></returns>
        private static DataTable AssetsGroupBillid(string billids, int billtype, DbHelper dh, DataRow dr1)
        {
            // Matches one group row on VerifyID, cid, both atypeid fields, AssetBusinessTypeId
            // and, when voucherdatetype is 1, BillDate.
            StringBuilder sql1 = new StringBuilder();
            sql1.Append("SELECT BillNumberId,redword,ifwx,AssetBusinessTypeId FROM dbo.BillIndex a ");
            sql1.Append(" INNER JOIN dbo.SType b ON a.Stypeid = b.TypeId");
            // ISNULL lets null atypeid values match: a group row's null a.atypeid turns into ""
            // through DBNull.ToString and equals ISNULL(a.atypeid,'').
            if (SysData.voucherdatetype == 1)
                sql1.AppendFormat(" WHERE a.BillType = {0} AND b.VerifyID = '{1}' AND cid = {2} AND ISNULL(a.atypeid,'') = '{3}' AND ISNULL(atypeid1,'') = '{4}' AND a.BillDate = '{5}' AND billnumberid in(select * from f_split('{6}',','))  AND AssetBusinessTypeId = {7}", billtype, dr1["verifyid"].ToString(), dr1["cid"].ToString(), dr1["atypeid"].ToString(), dr1["atypeid1"].ToString(), dr1["BillDate"], billids, dr1["AssetBusinessTypeId"]);
            else
                sql1.AppendFormat(" WHERE a.BillType = {0} AND b.VerifyID = '{1}' AND cid = {2} AND ISNULL(a.atypeid,'') = '{3}' AND ISNULL(atypeid1,'') = '{4}' AND billnumberid in(select * from f_split('{5}',',')) AND AssetBusinessTypeId = {6}", billtype, dr1["verifyid"].ToString(), dr1["cid"].ToString(), dr1["atypeid"].ToString(), dr1["atypeid1"].ToString(), billids, dr1["AssetBusinessTypeId"]);
            DataTable dt2 = dh.ExecuteSQL(sql1.ToString());
            return dt2;
        }

        private static StringBuilder AssetsBillGroupSql(string billids, int billtype)
        {
            // atypeid1 is wrapped in ISNULL in the select list and a.atypeid is not; GROUP BY
            // still puts null values of each into one group.
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT DISTINCT *FROM( ");
            if (SysData.voucherdatetype == 1)
                sql.Append(" SELECT b.VerifyID,c.fullname as sfullname,cid,a.atypeid,ISNULL(atypeid1,'')AS atypeid1,BillDate,AssetBusinessTypeId FROM dbo.BillIndex a ");
            else
                sql.Append(" SELECT b.VerifyID,c.fullname as sfullname,cid,a.atypeid,ISNULL(atypeid1,'') AS atypeid1,AssetBusinessTypeId FROM dbo.BillIndex a ");
            sql.Append(" INNER JOIN dbo.SType b ON a.Stypeid = b.TypeId INNER JOIN stype c ON b.VerifyID = c.TypeId");
            sql.AppendFormat(" WHERE BillType = {0} AND billnumberid in(select * from f_split('{1}',','))", billtype, billids);
            if (SysData.voucherdatetype == 1)
                sql.Append(" GROUP BY b.VerifyID,c.fullname,cid,a.atypeid,atypeid1,BillDate,AssetBusinessTypeId ");
            else
                sql.Append(" GROUP BY b.VerifyID,c.fullname,cid,a.atypeid,atypeid1,AssetBusinessTypeId ");
            sql.Append(" )T");
            return sql;
        }
        #endregion

        #region 类似考核结算单据的处理
        private void SpecialBillUnion(string billids, int billtype, IHashObject atidObject, ref HashObjectList list, DbHelper dh)
        {
            // Groups by VerifyID only, plus BillDate when voucherdatetype is 1. The query reads
            // BillIndex and does not filter on billtype.
            StringBuilder sql = new StringBuilder();
            if (SysData.voucherdatetype == 1)
                sql.Append(" SELECT DISTINCT T2.VerifyID,BillDate");
            else
                sql.Append(" SELECT DISTINCT T2.VerifyID ");
            sql.Append(" FROM dbo.BillIndex T1 ");
            sql.Append(" INNER JOIN dbo.SType T2 ON T1.Stypeid = T2.TypeId ");
            sql.AppendFormat(" WHERE BillNumberId IN (SELECT a FROM dbo.f_split('{0}',',')) ", billids);
            DataTable dt = dh.ExecuteSQL(sql.ToString());
            // For each group, the matching ids are collected and passed together to ProcessVoucher
            // with the caller's billtype; red-word bills are not split out here.
            foreach (DataRow dr in dt.Rows)
            {
                StringBuilder sql1 = new StringBuilder();
                sql1.Append(" SELECT BillNumberId ");
                sql1.Append(" FROM dbo.BillIndex T1 ");
                sql1.AppendFormat(" INNER JOIN dbo.SType T2 ON T1.Stypeid = T2.TypeId AND T2.VerifyID = '{0}' ", dr[0]);
                if (SysData.voucherdatetype == 1)
                    sql1.AppendFormat(" WHERE BillNumberId IN (SELECT a FROM dbo.f_split('{0}',',')) AND T1.BillDate = '{1}'", billids, dr[1]);
                else
                    sql1.AppendFormat(" WHERE BillNumberId IN (SELECT a FROM dbo.f_split('{0}',',')) ", billids);
                DataTable dt2 = dh.ExecuteSQL(sql1.ToString());
                string ids = string.Empty;
                foreach (DataRow row in dt2.Rows)
                {
                    ids = ids + "," + row[0];
                }

                //取单据编码的截取
                ids = ids.Substring(1, ids.Length - 1);
                // The leading comma has already been removed just above; ProcessVoucher also
                // returns at once on an empty string.
                if (ids != "")
                {
                    ProcessVoucher(ids, dh, atidObject, billtype, ref list);
                }
            }
        }
        #endregion
        #region 判断红冲单据是否存在

        /// <summary>
        /// 查询出当前单据中的非红冲单据
        /// </summary>
        /// <param name="ids">需要查询的单据ID</param>
        /// <returns>非红冲单据ID</returns>
        [WebMethod]
        [NeedSyncProxy]
        public string DoRemoveRedBillExits(string ids)
        {
            // Returns the ids with RedWord 0 in BillIndex as a comma list without a trailing
            // comma, or an empty string when none match. The order follows the query's rows, not
            // the input.
            string retids = string.Empty;
            using (DbHelper dh = AppUtils.CreateDbHelper())
            {
                dh.AddParameter("@ids", ids);
                string sql = @"SELECT billnumberid FROM dbo.BillIndex WHERE RedWord = 0 AND BillNumberId IN (SELECT * FROM dbo.f_split(@ids,','))";
                DataTable dt = dh.ExecuteSQL(sql);
                if (dt.Rows.Count != 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        retids += (dr["billnumberid"] + ",");
                    }
                    retids = retids.Substring(0, retids.Length - 1);
                }
            }
            return retids;
        }
        /// <summary>
        /// Overwrites ids with the RedWord 0 ids found in the given table, or with an empty string.
        /// The table name is concatenated, while the ids stay a parameter.
        /// </summary>
        private void CheckRedBillExits(DbHelper dh, ref string ids, string billindex)
        {
            //返回非红冲单据
            dh.AddParameter("@ids", ids);
            string sql = "SELECT billnumberid FROM " + billindex + " WHERE RedWord = 0 AND BillNumberId IN (SELECT * FROM dbo.f_split(@ids,','))";
            DataTable dt = dh.ExecuteSQL(sql);
            ids = "";
            if (dt.Rows.Count != 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    ids += (dr["billnumberid"] + ",");
                }
                //删除最后一个[,]
                ids = ids.Substring(0, ids.Length - 1);
            }

        }
        #endregion

        #region 生成红冲单据的科目凭证
        /// <summary>
        /// 凭证指定红冲标记值 -1需要再次重新取凭证
        /// </summary>
        /// <param name="dh"></param>
        /// <param name="ids"></param>
        private void ProcessRedBill(DbHelper dh, string ids)
        {
            // Writes a VourchBillId -1 marker for every listed bill with a non-zero RedWord; it
            // does not look for an existing marker first.
            StringBuilder sql = new StringBuilder();
            sql.Append("INSERT INTO dbo.Ac_GoodsBill_VoucherBill( GoodsBillId, VourchBillId) ");
            sql.AppendFormat("SELECT BillNumberId,-1 FROM dbo.BillIndex WHERE BillNumberId IN (SELECT a FROM dbo.f_split('{0}',',')) AND RedWord <> 0", ids);
            dh.ExecuteNonQuerySQL(sql.ToString());
        }

        private string removeRedBill(DbHelper dh, string ids)
        {
            // ids go straight into IN (...), so they must be numeric and comma-separated. The
            // result is the RedWord 0 subset, or "".
            string rids = string.Empty;
            //取出非红冲的单据！
            DataTable dt = dh.ExecuteSQL(string.Format("SELECT BillNumberId FROM dbo.BillIndex WHERE RedWord = 0 AND BillNumberId IN ({0})", ids));
            foreach (DataRow dr2 in dt.Rows)
            {
                rids += "," + dr2["billnumberid"];
            }
            // Each id was prefixed with a comma, so Substring(1) drops only the first one.
            return rids.Length != 0 ? rids.Substring(1) : "";
        }
        #endregion 生成红冲单据的科目凭证

        #region 处理正式的科目凭证
        /// <summary>
        /// 处理正式的科目凭证
        /// </summary>
        /// <param name="ids">单据ID</param>
        /// <param name="dh"></param>
        /// <param name="atidObject">审批分类游标</param>
        private void ProcessVoucher(string ids, DbHelper dh, IHashObject atidObject, int billtype, ref HashObjectList list)
        {
            // An empty list does nothing, so callers can pass a group list without checking it
            // first.
            if (ids.Equals("")) return;

            // Only the first id is used to find VerifyID and billtype, so every id passed in must
            // share that approval category; the grouping callers provide that.
            string[] strIds = ids.Split(',');
            //取审批ID
            DataRow dr = dh.ExecuteSingleRowSQL(string.Format(@"SELECT DISTINCT b.VerifyID,b.FullName AS sfullname,a.BillType FROM dbo.PosAllotApplyBillIndex a 
            INNER JOIN dbo.SType b ON a.Stypeid = b.TypeId WHERE BillNumberId IN (SELECT * FROM dbo.f_split('{0}',',') ) ", strIds[0]));
            // The VerifyID is also the key into atidObject that gives the template id.
            string atid = dr["verifyid"].ToString();
            int currBillType = Convert.ToInt32(dr["billtype"].ToString());
            // The template id defaults to 0, or to -1 when SysData.template is 1 and atidObject
            // has no entry for the category.
            int templateId = atidObject.GetValue<int>(atid, 0);

            if (SysData.template == 1)
            {
                templateId = atidObject.GetValue<int>(atid, -1);
            }
            //生成类型 大于等于0为根据模板合并生成
            int createType = atidObject.GetValue<int>("vouchertype");

            dh.AddParameter("@BillNumberId", ids);
            dh.AddParameter("@szCheckMan", UserInfo.UserID);
            dh.AddParameter("@atid", templateId);
            // 指定存储日期
            if (atidObject.ContainsKey("date")) dh.AddParameter("@specifyDate", atidObject["date"]);
            dh.AddParameter("@type", createType);
            //报损益标记
            dh.AddParameter("@checkdeficit", atidObject.GetValue<string>("checkdeficit", "0"));//比较报损益标记
            // @IfCommission is always 4 here, and @checkdeficit defaults to "0" when the request
            // does not set it.
            dh.AddParameter("@IfCommission", 4);
            DataTable[] ret;

            // createType 1 expects several result tables from GP_Call_Voucher_Generate; any other
            // value expects one table with six columns in its first row.
            if (createType == 1)
            {
                ret = dh.ExecuteProcedureEx("GP_Call_Voucher_Generate");

                HashObject data = new HashObject();
                if (ret[0].Rows.Count > 0 && ret[0].Rows[0].ItemArray.Length == 2)
                {
                    // A two-column first row with "-12" is kept only while list is still empty, so
                    // a batch reports at most one such row, and only if nothing was added before
                    // it. Other two-column rows are dropped.
                    if (ret[0].Rows[0][1].ToString() == "-12" && list.Count < 1)//缺少科目
                    {
                        data["szpid"] = ret[0].Rows[0][0];
                        data["retflag"] = ret[0].Rows[0][1];
                        list.Add(data);

                    }
                }
                else if (ret[0].Rows.Count > 0 && ret[0].Rows[0].ItemArray.Length > 1)
                {
                    // nFlag follows the bill type read from the index row, not the billtype
                    // argument: 212-214 give 4, 310 gives 7, and everything else gives 3. For
                    // example, a type 213 bill gets 4.
                    int nFlag = 3;
                    switch (currBillType)
                    {
                        case 212:
                        case 213:
                        case 214:
                            nFlag = 4;
                            break;
                        case 310:
                            nFlag = 7;
                            break;
                    }
                    // ProcessVoucherData fills data, which is added only if it ended up with at
                    // least one detail.
                    AcUtils.ProcessVoucherData(dh, ret, atid, ids, -1, billtype, nFlag, ref data);
                    if (((HashObjectList)data["details"]).Count != 0)
                        list.Add(data);
                }

            }
            else
            {
                // The first row's six columns are copied by position into one list entry.
                DataTable dtReceipt = dh.ExecuteProcedure("GP_Call_Voucher_Generate");
                HashObject data = new HashObject();
                data["billcode"] = dtReceipt.Rows[0][0];
                data["txt"] = dtReceipt.Rows[0][1];
                data["flag"] = dtReceipt.Rows[0][2];
                data["voucherid"] = dtReceipt.Rows[0][3];
                data["deficitvoucher"] = dtReceipt.Rows[0][4];
                data["returnvalue"] = dtReceipt.Rows[0][5];
                list.Add(data);
            }
        }
        #endregion 处理正式的科目凭证

        #region 处理错误信息
        /// <summary>
        /// 处理错误信息
        /// </summary>
        /// <param name="dh"></param>
        /// <param name="billids">单据编号</param>
        /// <returns></returns>
        private string ProcessException(DbHelper dh, string billids, int type = 0)
        {
            // type 0 (bill-by-bill mode) looks at only one bill and names its code; any other type
            // covers all ids and leaves the code out.
            StringBuilder sql = new StringBuilder();
            if (type == 0)
                sql.Append("SELECT TOP 1 billnumberid,BillCode ");
            else
                sql.Append("SELECT billnumberid,BillCode ");
            sql.Append("FROM dbo.BillIndex  ");
            sql.Append("WHERE BillNumberId IN (SELECT * FROM dbo.f_split(@billids,','))   ");
            dh.AddParameter("@billids", billids);
            DataTable dt = dh.ExecuteSQL(sql.ToString());
            StringBuilder msg = new StringBuilder("单据");
            int count = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // The code goes into the message only for the first row and only when type is 0,
                // so the message then starts with the bill code in 【】.
                if (count == 0 && type == 0) msg.AppendFormat("【{0}】", dr["billcode"].ToString());

                //单据不用生成科目凭证
                string sql1 = string.Format(" IF NOT  EXISTS(SELECT TOP 1 1 FROM dbo.Ac_GoodsBill_VoucherBill WHERE GoodsBillId = {0} AND VourchBillId = -1 )", dr["billnumberid"].ToString());
                sql1 += string.Format("INSERT INTO dbo.Ac_GoodsBill_VoucherBill( GoodsBillId, VourchBillId) VALUES  ({0},-1)", dr["billnumberid"].ToString());
                // Each bill gets a -1 marker unless it already has one. This runs after
                // BatchCreateVoucher has rolled back, so that rollback does not undo the markers.
                dh.ExecuteNonQuerySQL(sql1);
                count++;
            }
            // The fixed text says the template amounts were all zero and lists what to check
            // before generating again.
            msg.Append("等单据中存在金额对应模板中全为0，无需生成凭证的单据！");
            msg.Append("\n如单据金额字段非全0，可检查模板后重新生成！");
            msg.Append("\n模板中存在项目的请同时检查项目管理是否配置项目对应科目。");
            return msg.ToString();
        }
        #endregion 处理错误信息

        #region 根据关联ID取资金调拨信息  用于冲单时根据关联ID取单据信息，提示出相应的错误信息
        /// <summary>
        /// 根据关联ID取资金调拨信息(关联ID来源于PchBillRelationRecord或SalBillRelationRecord)
        /// </summary>
        /// <param name="BillNumberId">关联ID</param>
        /// <param name="BillCode">单据编码</param>
        /// <returns>资金调拨单据信息</returns>
        [WebMethod]
        public IHashObject GetCapitalTransferBill(string BillNumberId, string BillCode)
        {
            IHashObject data = new HashObject();
            using (DbHelper dh = AppUtils.CreateDbHelper())
            {
                // 取资金调拨信息
                string sql = "SELECT TOP 1 * FROM BillIndex WHERE BillNumberId=@BillNumberId AND BillCode=@BillCode";
                // The header row has to match both the id and the code.
                dh.AddParameter("@BillNumberId", BillNumberId);
                dh.AddParameter("@BillCode", BillCode);
                data = dh.SelectFirstRow(sql);
                // 取资金调拨明细
                sql = "SELECT * FROM CapitalTransfer_Bill WHERE BillNumberId=@BillNumberId";
                // The id is added again for the details query on CapitalTransfer_Bill.
                dh.AddParameter("@BillNumberId", BillNumberId);
                // The details list is stored in the header hash under "details", so the caller
                // gets one object.
                data["details"] = dh.Select(sql);
            }
            return data;
        }

        #endregion


        #region 资金调拨单确认业务

        /// <summary>
        /// 资金调拨单确认业务
        /// </summary>
        /// <param name="billnumerId"></param>
        /// <returns></returns>
        [NeedSyncProxy]
        [WebMethod]
        public IHashObject ConfirmCapitalTransfer(string billnumerId)
        {
            // IfConfirm is set before BatchPass runs; a null batch result is replaced by an empty
            // HashObject.
            PassVchBatch passVchBatch = new PassVchBatch() { IfConfirm = true };
            var ret = passVchBatch.BatchPass(billnumerId);
            if (ret != null)
            {
                return ret;
            }

            return new HashObject();
        }
        #endregion

        #region 资金调拨单生成凭证判断业务

        /// <summary>
        /// 资金调拨单生成凭证判断业务
        /// </summary>
        /// <param name="billids"></param>
        /// <returns></returns>
        [NeedSyncProxy]
        [WebMethod]
        public bool CheckCapitalBill(string billids)
        {
            //如果为资金调拨单据则允许生成凭证
            string sql = "IF EXISTS(SELECT TOP 1 1 FROM dbo.BillIndex T1 ";
            // True when at least one listed bill is type 310 and has no Ac_GoodsBill_VoucherBill
            // row with InOutType -1; bills of other types never make it true.
            sql += "WHERE BillNumberId NOT IN(SELECT GoodsBillId FROM dbo.Ac_GoodsBill_VoucherBill  WHERE InOutType = -1 )  AND BillType = 310";
            sql += "AND BillNumberId IN (SELECT a FROM dbo.f_split(@billids,','))) ";
            sql += " SELECT 1 AS result ";
            sql += " ELSE SELECT 0 AS result ";
            using (DbHelper dh = AppUtils.CreateDbHelper())
            {
                try
                {
                    dh.AddParameter("@billids", billids);
                    IHashObject ret = dh.SelectSingleRow(sql);
                    return ret.GetValue<int>("result") == 1;
                }
                catch (Exception ex)
                {
                    // Rethrown as a new Exception carrying only the message.
                    throw new Exception(ex.Message);
                }
            }

        }
        #endregion

        #region 判断需要生成凭证的单据是否仅包含成本单据
        /// <summary>
        /// 判断需要生成凭证的单据是否仅包含成本单据
        /// </summary>
        /// <param name="billids">需要操作的billnumberid集合</param>
        /// <returns>true 包含仅包括  false 不全为成本单据</returns>
        [NeedSyncProxy]
        [WebMethod]
        public bool CheckOnlyHasCostBill(string billids)
        {

            string sql = "IF EXISTS(SELECT TOP 1 1 FROM dbo.BillIndex T1 ";
            // Yields 1 as soon as any one listed bill has type 139, 140, 142, 402 or 403, whatever
            // types the other bills have.
            sql += " WHERE  BillType IN(139,140,142,402,403) ";
            sql += "AND BillNumberId IN (SELECT a FROM dbo.f_split(@billids,','))) ";
            sql += " SELECT 1 AS result ";
            sql += " ELSE SELECT 0 AS result ";
            using (DbHelper dh = AppUtils.CreateDbHelper())
            {
                try
                {
                    dh.AddParameter("@billids", billids);
                    IHashObject ret = dh.SelectSingleRow(sql);
                    return ret.GetValue<int>("result") == 1;
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }

        }
        #endregion

        #region 判断要修改的单据是否已被其他单据调用，已被其他单据调用不允许修改！
        /// <summary>
        /// 判断要修改的单据是否已被其他单据调用，已被其他单据调用不允许修改！
        /// </summary>
        /// <param name="billtype">单据类型</param>
        /// <param name="billnumberid">单据标识</param>
        /// <returns>True存在  False不存在</returns>
        [NeedSyncProxy]
        [WebMethod]
        public bool CheckBillIsBeCalled(int billtype, string billnumberid)
        {
            using (DbHelper dh = AppUtils.CreateDbHelper())
            {
                dh.AddParameter("@chvBillNumberID", billnumberid);
                dh.AddParameter("@chrBillType", billtype);
                DataTable dt = dh.ExecuteProcedure("Web_CheckBillIsBeCalled");
                // Any row returned by Web_CheckBillIsBeCalled counts as the bill being referenced
                // by another bill.
                if (dt.Rows.Count > 0)
                    return true;
                return false;
            }
        }

        [WebMethod]
        [NeedSyncProxy]
        public bool CheckBillIsCouponUsed(int billtype, string billnumberid)
        {
            // billtype is an int formatted into the text, while the bill id is a parameter.
            string sql = string.Format("SELECT TOP 1 1 FROM Coupon_BillUsed WHERE billtype ={0} and billnumberid =@billnumberid", billtype);
            using (DbHelper dh = AppUtils.CreateDbHelper())
            {
                try
                {
                    dh.AddParameter("@billnumberid", billnumberid);
                    object ret = dh.ExecuteScalerSQL(sql);
                    // With no Coupon_BillUsed row the scalar is null and the result is false; any
                    // row gives true.
                    if (ret == null)
                        return false;
                    return true;
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
        }
        #endregion


    }
}
