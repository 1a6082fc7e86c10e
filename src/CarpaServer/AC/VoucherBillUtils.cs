/*
 * Reads the current account set's currency list through a helper the caller owns. Both queries
 * leave out deleted currencies.
 */
using Carpa.Web.Script;

namespace CarpaServer.AC
{
    /// <summary>
    /// 财务单据的公共方法
    /// </summary>
    public static class VoucherBillUtils
    {
        /// <summary>账套中未删除的币种（cid、usercode、fullname、Sysrow、basistype、rate）</summary>
        public static IHashObjectList GetAccountCurrency(DbHelper dbHelper)
        {
            return dbHelper.Select("SELECT CId AS cid,UserCode AS usercode,FullName AS fullname,Sysrow,BasisType AS basistype,Rate AS rate FROM Ac_Currency WHERE Deleted=0");
        }

        /// <summary>系统的基准币种（Sysrow 为 1 的币种：cid、fullname、rate）；没有时为空的哈希</summary>
        public static IHashObject GetSysBaseAccountCurrency(DbHelper dbHelper)
        {
            // TOP 1 keeps a single row if several are marked Sysrow=1. An empty HashObject
            // replaces a missing row, so callers never get null.
            return dbHelper.SelectFirstRow("SELECT TOP 1 CId AS cid,FullName AS fullname,Rate AS rate FROM Ac_Currency WHERE Deleted=0 AND Sysrow=1") ?? new HashObject();
        }
    }
}
