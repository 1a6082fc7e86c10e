/*
 * Validation helpers for saving vouchers that report a failed check by throwing
 * PassVch_CheckException with a result hash for the page. Errors carry type "error" and a message;
 * confirmation prompts carry a type, a checkindex and a message, all built by the private Confirm.
 * The exception's own message is copied from the hash's message entry, and the caller reads Result
 * to decide what the page shows. The file also holds shared constants and the combination-bill
 * test.
 */
using System;
using Carpa.Web.Script;
using CarpaServer.Common;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 单据校验：校验不通过时抛出 PassVch_CheckException，由调用方把其中的结果交给页面
    /// </summary>
    public static class VchUtils
    {
        /// <summary>
        /// 条件成立时报错：结果的 type 为 error，message 为提示
        /// </summary>
        public static void CheckError(bool condition, string message)
        {
            // Returns quietly when the condition is false; only a true condition stops processing
            // by throwing.
            if (!condition) return;
            HashObject result = new HashObject();
            result["type"] = "error";
            result["message"] = message;
            throw new PassVch_CheckException(result);
        }

        /// <summary>条件成立时以格式化的提示报错</summary>
        public static void CheckError(bool condition, string format, params object[] args)
        {
            // Formatting happens only when the check fails, then it delegates with true so the
            // first overload builds the result and throws.
            if (condition) CheckError(true, string.Format(format, args));
        }

        /// <summary>条件成立时以该提示报错，原来的异常作为内部异常（过账时记入日志）</summary>
        public static void CheckError(bool condition, Exception exception, string message)
        {
            if (!condition) return;
            HashObject result = new HashObject();
            result["type"] = "error";
            result["message"] = message;
            // The original exception travels as the inner exception, while the page sees only the
            // given message.
            throw new PassVch_CheckException(result, exception);
        }

        /// <summary>
        /// 条件成立时请页面确认（type 为 confirm）：checkindex 为已确认到的行，页面确认后带着它再交单据，该行之前的提示不再出现
        /// </summary>
        public static void CheckBillConfirm(bool condition, int index, string format, params object[] args)
        {
            // With no args the text is used as-is, so a plain message containing literal braces
            // never reaches string.Format.
            if (condition) Confirm("confirm", index, args.Length == 0 ? format : string.Format(format, args));
        }

        /// <summary>条件成立时请页面选择内控审核模板（type 为 licenceconfirm）</summary>
        public static void CreateLicenceConfirm(bool condition, int index, string message)
        {
            // A null or empty message falls back to the default prompt.
            if (condition) Confirm("licenceconfirm", index, string.IsNullOrEmpty(message) ? "该单据类型有多个内控审核模板，请选择一个！" : message);
        }

        /// <summary>条件成立时告诉页面没有内控审核模板（type 为 auditingtemplatemessage）</summary>
        public static void CreateAuditingTempLateMessage(bool condition, int index, string message)
        {
            if (condition) Confirm("auditingtemplatemessage", index, string.IsNullOrEmpty(message) ? "该单据类型没有设置内控审核模板，请确认后重试！" : message);
        }

        /// <summary>
        /// Unlike the public checks this always throws, so each caller tests its condition before
        /// calling.
        /// </summary>
        private static void Confirm(string type, int index, string message)
        {
            HashObject result = new HashObject();
            result["type"] = type;
            result["checkindex"] = index;
            result["message"] = message;
            throw new PassVch_CheckException(result);
        }

        /// <summary>组合单据（直联组合采购、销售、退货单）：明细分出入两部分</summary>
        public static bool IsCombin(BillType billType)
        {
            // Exactly these three bill types return true; every other type returns false.
            return billType == BillType.COMBINATION_ORDERBILL_VCHTYPE || billType == BillType.COMBINATION_SALEBILL_VCHTYPE
                || billType == BillType.COMBINATION_SALEBACKBILL_VCHTYPE;
        }
    }

    /// <summary>
    /// 单据校验不通过：Result 是交给页面的结果（type、message 等）
    /// </summary>
    public class PassVch_CheckException : Exception
    {
        /// <summary>
        /// Convert.ToString yields an empty string when the message entry is null, so the base
        /// message is never null.
        /// </summary>
        public PassVch_CheckException(IHashObject result)
            : base(Convert.ToString(result["message"]))
        {
            Result = result;
        }

        public PassVch_CheckException(IHashObject result, Exception innerException)
            : base(Convert.ToString(result["message"]), innerException)
        {
            Result = result;
        }

        /// <summary>
        /// Set only by the constructors; callers read it after catching the exception.
        /// </summary>
        public IHashObject Result { get; private set; }
    }
}

namespace CarpaServer.Vch
{
    /// <summary>
    /// 系统预设的账户
    /// </summary>
    public static class AccountStr
    {
        /// <summary>会员储值</summary>
        public const int MemberStorage = 34;
    }

    /// <summary>
    /// 单据类型
    /// </summary>
    public enum VchType
    {
        /// <summary>优惠券入库单</summary>
        CouponInBill = 423
    }
}
