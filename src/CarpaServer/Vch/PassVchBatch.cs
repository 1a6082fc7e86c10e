/*
 * Holds the bill actions that other pages call: batch posting of saved drafts, red-reversing or
 * deleting one bill, a warning about sale bills made from store orders, and a paged bill-list data
 * source. Batch posting reads each bill from the index table chosen by the query flags and skips
 * bills that are missing or already posted. It posts each remaining bill in its own transaction,
 * so one failure does not undo the others. Results come back as hashes with a type, a message and,
 * for batches, the number of bills passed.
 */
using System;
using System.Collections.Generic;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 批量过账已保存的单据草稿：各单据在自己的事务中以 Gp_Auditing 过账，过不了的记下原因，其余照常过账
    /// </summary>
    public class PassVchBatch
    {
        /// <summary>单据是门店配送类单据（索引在 PosAllotApplyBillIndex）</summary>
        public bool DeliveryQuery { get; set; }

        /// <summary>单据是券单据（索引在 Coupon_BillIndex）</summary>
        public bool CouponQuery { get; set; }

        /// <summary>是确认（如资金调拨单的确认），已过账的单据也可确认</summary>
        public bool IfConfirm { get; set; }

        /// <summary>过账逗号分隔的各单据：全部成功时 type 为 ok，否则为 error，message 为各单据的原因；passcount 为过账成功的张数</summary>
        public IHashObject BatchPass(string billIds)
        {
            // If both DeliveryQuery and CouponQuery are set, DeliveryQuery takes priority.
            string indexTable = DeliveryQuery ? "PosAllotApplyBillIndex" : CouponQuery ? "Coupon_BillIndex" : "BillIndex";
            List<string> errors = new List<string>();
            int passed = 0;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Empty ids are dropped. For example, "5,,7," posts bills 5 and 7, while a null or
                // empty list posts nothing and answers ok with 0 passed.
                foreach (string billId in (billIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Only the id is bound for this lookup; the procedure's parameters are added
                    // later, inside the transaction.
                    dbHelper.AddParameter("@billnumberid", billId);
                    IHashObject bill = dbHelper.SelectFirstRow("SELECT BillNumberId,BillType,BillCode,Draft FROM " + indexTable + " WHERE BillNumberId=@billnumberid");
                    if (bill == null)
                    {
                        errors.Add(string.Format("单据 [{0}] 不存在或已被删除！", billId));
                        continue;
                    }
                    // The id is used in messages when the row has no code.
                    string billCode = bill.GetValue<string>("billcode", billId);
                    // A row without a draft field counts as a draft. A non-draft is rejected
                    // unless this is a confirmation.
                    if (bill.GetValue<int>("draft", 1) != 1 && !IfConfirm)
                    {
                        errors.Add(string.Format("单据 [{0}] 已经过账！", billCode));
                        continue;
                    }
                    // Each bill gets its own transaction, so earlier commits stay in place when a
                    // later bill fails.
                    dbHelper.BeginTransaction();
                    try
                    {
                        dbHelper.AddParameter("@nBillID", bill.GetValue<int>("billnumberid", 0));
                        dbHelper.AddParameter("@intBillType", bill.GetValue<int>("billtype", 0));
                        dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                        if (IfConfirm) dbHelper.AddParameter("@IfConfirm", 1);
                        // The return value decides the outcome: 0 commits the bill and counts it,
                        // and any other value rolls back and is added to the message. Example: a
                        // result of 3 gives "过账失败！3".
                        int result = dbHelper.ExecuteReturnValueProcedure("Gp_Auditing");
                        if (result == 0)
                        {
                            dbHelper.CommitTransaction();
                            passed++;
                        }
                        else
                        {
                            dbHelper.RollbackTransaction();
                            errors.Add(string.Format("单据 [{0}] 过账失败！{1}", billCode, result));
                        }
                    }
                    catch (Exception e)
                    {
                        // Rolls back only while a transaction is still open, so a failure after
                        // the transaction has ended does not attempt a second rollback.
                        if (dbHelper.HasBegunTransaction) dbHelper.RollbackTransaction();
                        errors.Add(string.Format("单据 [{0}] 过账失败：{1}", billCode, e.Message));
                    }
                }
            }
            HashObject answer = new HashObject();
            answer["type"] = errors.Count == 0 ? "ok" : "error";
            // When any bill fails, the message lists only the failures, one per line, but
            // passcount still counts the successes. Example: three ids with one failure give type
            // error and passcount 2.
            answer["message"] = errors.Count == 0 ? string.Format("{0} 张单据过账成功！", passed) : string.Join("\n", errors);
            answer["passcount"] = passed;
            return answer;
        }
    }

    /// <summary>
    /// 单据的红冲或删除（type 为 1）：GP_RedWordBill 在事务中进行
    /// </summary>
    public class PassVchRedWord
    {
        /// <summary>data 中为 billnumberid、billtype、type；答 type（ok 或 error）与 message</summary>
        public IHashObject RedWordBill(IHashObject data)
        {
            // Any type other than 1 is treated as a red-reversal.
            string action = data.GetValue<int>("type", 0) == 1 ? "删除" : "红冲";
            HashObject answer = new HashObject();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // The transaction is opened before the procedure runs. It is committed when the
                // procedure returns 0 and rolled back for any other value.
                dbHelper.BeginTransaction();
                dbHelper.AddParameter("@nBillID", data["billnumberid"]);
                dbHelper.AddParameter("@nBillType", data["billtype"]);
                dbHelper.AddParameter("@Type", data.GetValue<int>("type", 0));
                dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                int result = dbHelper.ExecuteReturnValueProcedure("GP_RedWordBill");
                if (result == 0) dbHelper.CommitTransaction();
                else dbHelper.RollbackTransaction();
                answer["type"] = result == 0 ? "ok" : "error";
                // On failure, the procedure's return value is appended to the message.
                answer["message"] = result == 0 ? string.Format("单据{0}成功！", action) : string.Format("单据{0}失败，请确认后重试！ {1}", action, result);
            }
            return answer;
        }
    }

    /// <summary>
    /// 销售单页面的服务中，其他页面调用的部分
    /// </summary>
    [NeedLogin]
    public class SaleBillService : PageService
    {
        /// <summary>所选单据中由门店订单（OMBillID）生成的，提示其编号；没有时为空串</summary>
        [WebMethod]
        public string GetOMPrompt(string billids)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // The whole comma-separated list is passed as a single parameter and split inside
                // SQL by f_split, so the ids are never joined into the SQL text.
                dbHelper.AddParameter("@billids", billids ?? string.Empty);
                List<string> codes = new List<string>();
                // Only sale bills with an OMBillID above 0 are listed, and DISTINCT keeps each
                // code once.
                foreach (IHashObject row in dbHelper.Select("SELECT DISTINCT b.BillCode FROM BillIndex b INNER JOIN SaleBill s ON s.BillNumberId=b.BillNumberId WHERE ISNULL(s.OMBillID,0)>0 AND b.BillNumberId IN (SELECT a FROM dbo.f_split(@billids,','))"))
                    codes.Add(row.GetValue<string>("billcode", string.Empty));
                // The codes are joined with a full-width comma.
                return codes.Count == 0 ? string.Empty : string.Format("单据 [{0}] 由门店订单生成，请确认！", string.Join("，", codes));
            }
        }
    }

    /// <summary>
    /// 单据列表：Web_QueryBillList 按页面的查询参数与操作员查出
    /// </summary>
    [Serializable]
    public class BillDataSource : XWDbPagerDataSource
    {
        public BillDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The page parameters are kept as the query parameters. DoQuery adds the operator id
            // to this same hash on every query.
            this.queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            // Set on every query, overriding any operatorid that came from the page, so the
            // procedure always receives the logged-in user.
            queryParams["operatorid"] = UserInfo.UserID;
            return dbHelper.ExecuteProcedure("Web_QueryBillList", queryParams);
        }
    }
}
