/*
 * Checks whether another bill of the same type already uses a bill code, and reports the outcome
 * as an error key. The index table is chosen from the bill type's numeric range.
 */
using Carpa.Web.Script;
using CarpaServer.Common;

namespace CarpaServer.Vch.NewVch.Utils
{
    /// <summary>
    /// 单据校验的结果
    /// </summary>
    public static class ErrorMsgUtil
    {
        /// <summary>
        /// NoError is 0, so the enum's default value means the check passed.
        /// </summary>
        public enum ErrorMsgKey
        {
            /// <summary>没有错</summary>
            NoError = 0,
            /// <summary>单据编号重复</summary>
            BillCodeRepeat = 1
        }
    }

    /// <summary>
    /// 单据索引的校验
    /// </summary>
    public static class BillIndexChecks
    {
        /// <summary>该单据类型的索引表中已有同编号的其他单据时为 BillCodeRepeat（门店配送类单据在 PosAllotApplyBillIndex，券单据在 Coupon_BillIndex，其他在 BillIndex）</summary>
        public static ErrorMsgUtil.ErrorMsgKey CheckBillCode(BillType billType, string billCode, int billNumberId, DbHelper dbHelper)
        {
            int type = (int)billType;
            // Types 326 to 329 use PosAllotApplyBillIndex and types 423 to 429 use
            // Coupon_BillIndex. Any other type, for example 11, uses BillIndex.
            string table = type >= 326 && type <= 329 ? "PosAllotApplyBillIndex" : type >= 423 && type <= 429 ? "Coupon_BillIndex" : "BillIndex";
            // A null code is checked as an empty string.
            dbHelper.AddParameter("@billcode", billCode ?? string.Empty);
            dbHelper.AddParameter("@billtype", type);
            dbHelper.AddParameter("@billnumberid", billNumberId);
            // Excluding the bill's own id lets a bill be saved again under its own code. Only a
            // different bill with the same code and type counts as a repeat.
            return dbHelper.SelectFirstRow("SELECT TOP 1 1 FROM " + table + " WHERE BillCode=@billcode AND BillType=@billtype AND BillNumberId<>@billnumberid") == null
                ? ErrorMsgUtil.ErrorMsgKey.NoError : ErrorMsgUtil.ErrorMsgKey.BillCodeRepeat;
        }
    }
}
