/*
 * Server-side bill helpers: building a new bill code, finding a bill's linked voucher and account
 * fields, and searching leaf accounts. GetNewBillCode is the core, and both Change methods end in
 * it. It writes the code back into the same bill hash it returns. The methods that query directly
 * each open and dispose their own helper.
 */
using System;
using System.Linq;
using Carpa.Web.Script;
using CarpaServer.Utils;
using CarpaServer.Vch;

namespace CarpaServer
{
    /// <summary>
    /// 单据的服务器端公共方法
    /// </summary>
    public static class AppServerUtils
    {
        /// <summary>期初单据的日期：账套的启用日期，未设时为当前日期（同 AppUtils.CheckSysStartDate，SysData 已缓存账套设置，不再用传入的 dbHelper 查询）</summary>
        public static string GetIniBillDate(DbHelper dbHelper)
        {
            return AppUtils.CheckSysStartDate();
        }

        /// <summary>
        /// 新单据编号：启用单据编号时，按该单据类型是否按规则编号，以 BillUtils.GetBillCodeX（含经手人、仓库、部门）或 GetBillCode（日期流水）生成，写入 billcode
        /// </summary>
        public static IHashObject GetNewBillCode(IHashObject bill)
        {
            // With bill numbering switched off the bill is returned untouched, and no billcode is
            // set.
            if (!UserConfig.IfBillCode) return bill;
            int billType = bill.GetValue<int>("billtype", 0);
            // inibilldate is used whenever that key exists, even if its value is empty. Otherwise
            // billdate is used, with today's date passed as the fallback.
            string billDate = StringHelper.DateToStr(bill.ContainsKey("inibilldate") ? bill["inibilldate"] : bill.GetValue<object>("billdate", null), AppUtils.GetCruDate());
            string stypeId = bill.GetValue<string>("stypeid", string.Empty);
            string billNumberId = bill.GetValue<string>("billnumberid", "-1");
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // CheckBillInfo opens its own connection to read the bill-type prefix, which is
                // the first part of Info2 in BillName.
                string billFlag = AppUtils.CheckBillInfo(billType, 2, 1);
                // The if branch codes by rule. The else branch calls GetBillCode with the server's
                // current month and day, not the bill date's, together with billDate.
                if (BillUtils.IfAutoBillCode(dbHelper, billType))
                {
                    string kFullName = bill.GetValue<string>("kfullname", string.Empty);
                    // The warehouse name falls back from kfullname to kfullnameout and then to
                    // kfullnamein. A bill carrying only kfullnamein "Main" uses "Main".
                    if (string.IsNullOrEmpty(kFullName)) kFullName = bill.GetValue<string>("kfullnameout", bill.GetValue<string>("kfullnamein", string.Empty));
                    bill["billcode"] = BillUtils.GetBillCodeX(dbHelper, billType, bill.GetValue<string>("efullname", string.Empty), kFullName,
                        bill.GetValue<string>("dfullname", string.Empty), billFlag, billDate, stypeId, billNumberId);
                }
                else
                    bill["billcode"] = BillUtils.GetBillCode(dbHelper, billType, DateTime.Now.Month.ToString(), DateTime.Now.Day.ToString(), billFlag, billDate, stypeId, billNumberId);
            }
            return bill;
        }

        /// <summary>改了经手人或仓库：该单据类型按规则编号（编号中含它们）时重新生成编号</summary>
        public static IHashObject ChangeEtypeKtypeGetNewBillCode(IHashObject bill, string changeName)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // This helper is disposed before GetNewBillCode runs, which opens another one.
                // Bills that are not coded by rule come back unchanged.
                if (!BillUtils.IfAutoBillCode(dbHelper, bill.GetValue<int>("billtype", 0))) return bill;
            }
            return GetNewBillCode(bill);
        }

        /// <summary>改了单据日期：流水号按新日期重新生成</summary>
        public static IHashObject ChangeBillDateGetNewBillCode(IHashObject bill)
        {
            return GetNewBillCode(bill);
        }

        /// <summary>单据的往来科目（atypeid1、atypeid1name）</summary>
        public static IHashObject GetAtypeId1(IHashObject bill)
        {
            // BillUtils.GetAtypeId1 fills the fields into this same hash, which is then returned.
            BillUtils.GetAtypeId1(bill);
            return bill;
        }

        /// <summary>商品单据对应的会计凭证（Ac_GoodsBill_VoucherBill 的 vourchbillid）</summary>
        public static IHashObject GetVourchBillId(IHashObject bill)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@goodsbillid", Convert.ToString(bill["billnumberid"]));
                // Returns null when the goods bill has no voucher link.
                return dbHelper.SelectFirstRow("SELECT vourchbillid FROM dbo.Ac_GoodsBill_VoucherBill WHERE GoodsBillId=@goodsbillid");
            }
        }

        /// <summary>按编号或名称查找末级科目（Ac_Items），ntype 为科目类别（TypeName）；各项为 ntypeid、fullname</summary>
        public static object[] SearchExpOrCom(string filterStr, string ntype)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // A null filter becomes "%%", which matches every code and name. Wildcards in the
                // filter are escaped, so "a_b" matches only a literal underscore.
                dbHelper.AddParameter("@filter", AppUtils.GetDoubleLikeStr(filterStr ?? string.Empty));
                dbHelper.AddParameter("@ntype", ntype ?? string.Empty);
                // Only leaf accounts (SonNum=0) of the given type are returned, at most 20, in no
                // set order.
                return dbHelper.Select("SELECT TOP 20 nTypeId AS ntypeid, FullName AS fullname FROM Ac_Items WHERE SonNum=0 AND TypeName=@ntype AND (UserCode LIKE @filter OR FullName LIKE @filter)").Cast<object>().ToArray();
            }
        }
    }
}
