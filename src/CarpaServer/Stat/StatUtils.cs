/*
 * Helps statistic reports. It fetches the bill types that can be audited, trims them to what the
 * current account set enables using SysData switches, and sizes month-by-month report pages at
 * twelve months each.
 */
using System;
using Carpa.Web.Script;

namespace CarpaServer.Stat
{
    /// <summary>
    /// 统计报表共用的方法：审核单据类型、按月报表的月数
    /// </summary>
    public static class StatUtils
    {
        /// <summary>每页显示的月数（按月报表的 mSize）</summary>
        private const int MonthPageSize = 12;

        /// <summary>可审核的单据类型（billtype、billname），由 Web_GetAuditBillTypeNames 给出</summary>
        public static IHashObjectList GetAuditBillTypeNames()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                return dbHelper.ProcedureSelect("Web_GetAuditBillTypeNames");
            }
        }

        /// <summary>
        /// 去掉本账套未启用的审核单据类型：启用分支机构而未启用财务时去掉 310、410、411、22；
        /// 未启用分支机构的 V1 去掉其没有的单据；组合开单（313）只在启用组合商品时保留
        /// </summary>
        public static IHashObjectList dealAuditingBillType(IHashObjectList list)
        {
            IHashObjectList result = new HashObjectList();
            // When both branches and the accounting system are on, nothing is removed and the
            // caller's own list is returned instead of a copy.
            if (SysData.IfSType && SysData.isuseacsystem) return list;
            foreach (IHashObject p in list)
            {
                string billType = Convert.ToString(p["billtype"]);
                if (SysData.IfSType && AppUtils.ListContains("310,410,411,22", billType)) continue;
                // Both the list and the type are wrapped in commas, so "22" matches only the entry
                // 22 and never 122 or 220.
                if (!SysData.IfSType && AppUtils.productName == "V1" && billType != ""
                    && (",165,166,167,168,169,170,171,172,173,174,175,148,150,149,151,139,126,311,162,163,22,310,410,411,").Contains("," + billType + ",")) continue;
                if (billType == "313" && !SysData.CombinAtionProduct) continue;
                result.Add(p);
            }
            return result;
        }

        /// <summary>
        /// 起止日期之间的月数（含首尾两月）落在第 pageNo 页（每页 12 个月）的个数
        /// </summary>
        public static int GetTwoDateMonth(string startDate, string endDate, int pageNo)
        {
            DateTime start = Convert.ToDateTime(startDate), end = Convert.ToDateTime(endDate);
            int months = (end.Year - start.Year) * 12 + end.Month - start.Month + 1;
            // Days are ignored. From March to May of the following year: 12 + 5 − 3 + 1 = 15
            // months, so page 1 gives 12, page 2 gives 3, and page 3 gives 0 instead of a negative
            // number.
            return Math.Max(0, Math.Min(MonthPageSize, months - (pageNo - 1) * MonthPageSize));
        }
    }
}
