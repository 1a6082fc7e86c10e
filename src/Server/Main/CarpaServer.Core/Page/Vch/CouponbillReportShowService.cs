/*
 * Serves the coupon bill report page. Initialize puts a BillDataSource built from the page
 * parameters into Context, and the web methods audit, delete and inspect bills by BillNumberId.
 * DeleteBill first requires unaudited index rows. It then checks the delete permission for each
 * coupon bill kind found among the ids, logs the deletion, and removes child rows, account rows,
 * index rows and operation logs in one batch. The remaining methods are single queries or
 * procedure calls: whether a bill has a voucher, the two RedWord checks, and whether a bill
 * exists.
 */
using System;
using System.Text;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Vch;

namespace CarpaServer.Vch
{
    public class CouponbillReportShowService : PageService
    {
        /// <summary>
        /// 服务端初始化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            Context["BillDataSource"] = new BillDataSource(PageParams);
        }

        /// <summary>
        /// Delegates to PassVchBatch with CouponQuery set, passing the id string unchanged and
        /// returning BatchPass's result as is.
        /// </summary>
        [WebMethod()]
        public IHashObject AuditingBill(string nBillIds)
        {
            var passVchBatchObj = new PassVchBatch();
            passVchBatchObj.CouponQuery = true;
            return passVchBatchObj.BatchPass(nBillIds);
        }

        [WebMethod()]
        public string DeleteBill(string billids)
        {
            // A null id string becomes empty so every query gets a non-null @billids, which
            // f_split then splits on commas.
            string billIdList = billids ?? string.Empty;
            var sb = new StringBuilder();
            sb.Append("SELECT * FROM dbo.Coupon_BillIndex  ");
            // Only index rows with ifcheck = 'f' count here. If none of the ids has one, nothing
            // is checked or deleted and the posted-bill message is returned.
            sb.Append("WHERE BillNumberId IN (SELECT * FROM dbo.f_split(@billids,',')) and ifcheck= 'f' ");
            IHashObjectList dt = new HashObjectList();
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                // Each check query runs on its own helper through SelectByBillIds, so the outer
                // dbHelper is used only for the final delete batch.
                DataTable objDt = SelectByBillIds(sb.ToString(), billIdList);
                if (objDt.Rows.Count > 0)
                {
                    sb = new StringBuilder();
                    sb.Append("select * FROM dbo.Coupon_InBill  ");
                    sb.Append("WHERE BillNumberId IN (SELECT * FROM dbo.f_split(@billids,','))  ");
                    objDt = SelectByBillIds(sb.ToString(), billIdList);
                    // The four permission checks run in a fixed order and stop at the first bill
                    // kind that is present without permission. For example, ids mixing an in-bill
                    // and an out-bill, with only out-bill permission, return the in-bill message
                    // and delete nothing. These kind checks do not filter on ifcheck.
                    if (objDt.Rows.Count > 0 && !Limit.LIMIT_COUPON_INBILL_DELETE)
                    {
                        return "您没有优惠券入库单的删除权限！";
                    }

                    sb = new StringBuilder();
                    sb.Append("select * FROM dbo.Coupon_OutBill  ");
                    sb.Append("WHERE BillNumberId IN (SELECT * FROM dbo.f_split(@billids,','))  ");
                    objDt = SelectByBillIds(sb.ToString(), billIdList);
                    if (objDt.Rows.Count > 0 && !Limit.LIMIT_COUPON_OUTBILL_DELETE)
                    {
                        return "您没有优惠券出库单的删除权限！";
                    }

                    sb = new StringBuilder();
                    sb.Append("select * FROM dbo.coupon_AllotBill  ");
                    sb.Append("WHERE BillNumberId IN (SELECT * FROM dbo.f_split(@billids,','))  ");
                    objDt = SelectByBillIds(sb.ToString(), billIdList);
                    if (objDt.Rows.Count > 0 && !Limit.LIMIT_COUPON_ALLOTBILL_DELETE)
                    {
                        return "您没有优惠券调拨单的删除权限！";
                    }

                    sb = new StringBuilder();
                    sb.Append("select * FROM dbo.coupon_BackBill  ");
                    sb.Append("WHERE BillNumberId IN (SELECT * FROM dbo.f_split(@billids,','))  ");
                    objDt = SelectByBillIds(sb.ToString(), billIdList);
                    if (objDt.Rows.Count > 0 && !Limit.LIMIT_COUPON_BACKBILL_DELETE)
                    {
                        return "您没有优惠券退货单的删除权限！";
                    }


                    // The deletion log is written before any delete runs and receives the raw
                    // billids argument rather than the null-safe copy.
                    VchFunctionUtils.InsertDeleteLog(billids,"Coupon_BillIndex");
                    


                    sb = new StringBuilder();
                    // All statements are sent as one batch. The child tables and BillMulAccount
                    // are cleared first because their WHERE clauses join Coupon_BillIndex, which
                    // is deleted afterwards. Every statement repeats the ifcheck = 'f' filter, so
                    // audited bills among the ids are left in place.
                    sb.Append("DELETE Coupon_InBill FROM dbo.Coupon_InBill C INNER JOIN dbo.Coupon_BillIndex B ON B.BillNumberId = C.BillNumberId  ");
                    sb.Append("WHERE B.BillNumberId IN (SELECT * FROM dbo.f_split(@billids,','))  and ifcheck='f' ");

                    sb.Append("DELETE Coupon_OutBill FROM dbo.Coupon_OutBill C INNER JOIN dbo.Coupon_BillIndex B ON B.BillNumberId = C.BillNumberId ");
                    sb.Append("WHERE B.BillNumberId IN (SELECT * FROM dbo.f_split(@billids,','))  and ifcheck='f'");

                    sb.Append("DELETE Coupon_AllotBill FROM dbo.Coupon_AllotBill C INNER JOIN dbo.Coupon_BillIndex B ON B.BillNumberId = C.BillNumberId ");
                    sb.Append("WHERE B.BillNumberId IN (SELECT * FROM dbo.f_split(@billids,','))  and ifcheck='f'");

                    sb.Append("DELETE Coupon_BackBill FROM dbo.Coupon_BackBill C INNER JOIN dbo.Coupon_BillIndex B ON B.BillNumberId = C.BillNumberId  ");
                    sb.Append("WHERE B.BillNumberId IN (SELECT * FROM dbo.f_split(@billids,','))  and ifcheck='f'");

                    sb.Append("DELETE A FROM dbo.BillMulAccount A INNER JOIN dbo.Coupon_BillIndex B ON B.BillNumberId = A.BillNumberId WHERE A.BillType IN (423,424,425,426)  ");
                    sb.Append("AND B.BillNumberId IN (SELECT * FROM dbo.f_split(@billids,',')) and B.ifcheck='f' ");

                    sb.Append("DELETE FROM dbo.Coupon_BillIndex  ");
                    sb.Append("WHERE BillNumberId IN (SELECT * FROM dbo.f_split(@billids,',')) and ifcheck='f' ");

                    sb.Append("DELETE FROM dbo.BillOperateLog ");
                    sb.Append(" WHERE BillnumberID IN (SELECT * FROM dbo.f_split(@billids,',')) and ifcheck='f' ");

                    dbHelper.AddParameter("@billids", billIdList);
                    dbHelper.ExecuteNonQuerySQL(sb.ToString());
                    return "删除成功！";
                }
                return "该单据已经过账不能被删除！";
            }
        }

        private static DataTable SelectByBillIds(string sql, string billIdList)
        {
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@billids", billIdList);
                return dbHelper.ExecuteSQL(sql);
            }
        }

        [NeedSyncProxy(), WebMethod()]
        public bool HasCreateVoucher(string billnumberid, int billtype)
        {
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                // True when any Ac_CouponBill_VoucherBill row links this bill and type to a
                // VourchBillId other than -1.
                string sql = "SELECT count(1) FROM Ac_CouponBill_VoucherBill WHERE CouponBillId =@BillNumberId AND VourchBillId <> -1 and billtype=@billtype";
                dbHelper.AddParameter("@BillNumberId", billnumberid);
                dbHelper.AddParameter("@billtype", billtype);
                return !(dbHelper.ExecuteIntSQL(sql) == 0);
            }
        }

        [WebMethod(), NeedSyncProxy()]
        public bool JSCanBeRedWord(string billnumberid, string billtype)
        {
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                // True only when no CompleteTotal row references this bill and type.
                string sql = "select count(1) as count FROM dbo.CompleteTotal WHERE GoodsBillID=@billnumberid and billtype=@billtype ";
                dbHelper.AddParameter("@billnumberid", billnumberid);
                dbHelper.AddParameter("@billtype", billtype);
                return dbHelper.ExecuteIntSQL(sql) == 0;
            }
        }
        [NeedSyncProxy(), WebMethod()]
        public int BillCanBeRedWord(string billnumberid, int billtype)
        {
            int bizResult = 0;
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@chvBillNumberID", billnumberid);
                dbHelper.AddParameter("@chrBillType", billtype);
                // Returns GP_CheckBillRedWord's return value unchanged, without interpreting it
                // here.
                bizResult = dbHelper.ExecuteReturnValueProcedure("GP_CheckBillRedWord");
                return bizResult;
            }
        }
        [WebMethod(), NeedSyncProxy()]
        public bool BillIsExist(string billnumberid)
        {
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@billnumberid", billnumberid);
                // True when a Coupon_BillIndex row with this id exists, whatever its ifcheck
                // state.
                DataRow drstate = dbHelper.ExecuteFirstRowSQL("SELECT * FROM dbo.Coupon_BillIndex WHERE BillNumberId = @billnumberid");
                if (drstate == null)
                    return false;
                return true;
            }
        }

    }

}
