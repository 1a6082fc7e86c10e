/*
 * Serves a page whose initialization puts a bill-type list and a data source built from the page
 * parameters into the page context. The bill-type list is an SQL query over BillName. It is
 * narrowed by product name and system settings, then extended with two fixed rows through UNION
 * ALL. A web method flips a bill's Reconciliation flag in one of three index tables, chosen by
 * bill type.
 */
using System;
using System.Linq;
using System.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Account
{
    /// <summary>
    /// 往来账余额查询同时查询业务类型
    /// </summary>
    [NeedLogin]
    public class ArApAuditAccountDetail_ptypeService : PageService
    {
        /// <summary>
        /// 页面初始化的时候获取
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            Context["billTypes"] = GetBillTypeList();
            Context["ArApAnsiDetailData_PtypeSource"] = new ArApAnsiDetailData_PtypeSource(PageParams);
        }
        //获取单据列表
        public static IHashObjectList GetBillTypeList()
        {
            // When SysData.Assets is 1, names come straight from the table; otherwise the CASE
            // renames three bill types. Both forms keep the same column order, so the unions below
            // line up.
            string sql = SysData.Assets == 1 ?
  "select  billtype,billname,billtypes,billnames,sortid,detailtable from billname " : "select Billtype, case billtype when 84 then '固定资产购买单'  when 85 then '固定资产变卖单' when 78 then '固定资产折旧单' else billname end as BillName,Billtypes,BillNames,SortId,detailTable from BillName";

            // The always-true condition lets every later filter simply append " and ...",
            // whichever of them apply.
            sql += " where 1=1";
            // Filters accumulate: each true condition adds its own exclusion list, so a bill type
            // is dropped if any applied list contains it.
            if (AppUtils.ListContains("V3,A8,V1", AppUtils.productName))
            {
                sql += " and billtype not in (177,178,179,180,182,186,191,197,198,200,196,192,195)";
            }
            if (AppUtils.productName == "QP")
            {
                sql += " and billtype not in (149,151,165,166,167,168,169,170,171,172,173,174,175,204)";
                // This extra list is checked only inside the QP branch, so it applies only when
                // the product is QP and QPVer is "2".
                if (AppUtils.QPVer == "2")
                {
                    sql += " and billtype not in (195,192,196,200,198,197,191)";
                }
            }
            // V1 also appears in the first list, so for V1 both exclusion lists apply.
            if (AppUtils.ListContains("V1", AppUtils.productName))
            {
                sql += " and billtype not in (167,168,170,172,148,150,149,151)";
            }
            if (!SysData.IfSType)
            {
                sql += " and billtype not in (187,188)";
            }
            if (SysData.Costing != 0)
            {
                sql += " and billtype not in (205,206)";
            }
            if (!AppUtils.CheckCanSerial())
            {
                sql += " and billtype not in (203)";
            }
            if (!SysData.IsInvoice)
            {
                sql += " and billtype not in (404,405,57)";
            }
            if (!SysData.CombinAtionProduct)
            {
                sql += " and billtype not in (12,46)";
            }

            // These rows are appended after all filters, so no exclusion can remove them. Their
            // columns follow the select list's order, and detailtable is an empty string.
            sql += @" union all select -1 as billtype,'期初' as billname,5 as billtypes,'往来类' as billnames,513 as sortid,'' as detailtable
                      union all select -10 as billtype,'期末' as billname,100 as billtypes,'自定义类' as billnames,101 as sortid,'' as detailtable";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                return dbHelper.Select(sql);
            }
        }
        /// <summary>
        /// 对账
        /// </summary>
        /// <param name="billnumberid"></param>
        /// <param name="billtype"></param>
        /// <returns></returns>
        [WebMethod]
        [NeedSyncProxy]
        public int SetReconciliation(string billnumberid, string billtype)
        {
            //备注：设置成true为选活对账！
            using (DbHelper myHelper = AppUtils.CreateDbHelper())
            {
                try
                {
                    // long.Parse throws for a non-numeric or out-of-range id before any update
                    // runs. The parsed number is what gets concatenated into the SQL.
                    long billId = long.Parse(billnumberid);
                    // The CASE turns 't' into 'f' and any other value, including NULL, into 't'.
                    // Any bill type not named in these two tests, including null, updates
                    // BILLINDEX. The method returns whatever ExecuteNonQuerySQL returns.
                    if (billtype == "404" || billtype == "405")//发票对账放在发票表里
                        return myHelper.ExecuteNonQuerySQL("UPDATE ReceiptBillIndex "
                        + "SET Reconciliation= (CASE WHEN Reconciliation='t' THEN 'f' ELSE 't' END) WHERE BILLNUMBERID=" + billId);
                    else if (billtype == "424" || billtype == "423" || billtype == "425" || billtype == "426")
                        return myHelper.ExecuteNonQuerySQL("UPDATE Coupon_BillIndex "
                        + "SET Reconciliation= (CASE WHEN Reconciliation='t' THEN 'f' ELSE 't' END) WHERE BILLNUMBERID=" + billId);
                    else
                        return myHelper.ExecuteNonQuerySQL("UPDATE BILLINDEX "
                        + "SET Reconciliation= (CASE WHEN Reconciliation='t' THEN 'f' ELSE 't' END) WHERE BILLNUMBERID=" + billId);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

    }
}
