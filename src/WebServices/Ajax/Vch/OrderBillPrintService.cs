/*
 * Backs the order print and query page. Initialize copies the bill type and the ids of the bills
 * to print from the page into Context. It picks the title as sales orders for type "300" and
 * purchase orders for any other type. The web methods answer the client separately: one lists the
 * header fields configured for a bill type, one passes business-unit print info through from
 * BillUtils, and one fetches warehouse print info through PrintBaseField.
 */
using Carpa.Web.Ajax;
using CarpaServer.AC;
using Carpa.Web.Script;
using CarpaServer.Invoice;
using CarpaServer.Vch.NewVch.Impl;
using CarpaServer.Vch.NewVch.SPI;
using CarpaServer.Vch.NewVch.Struct;
using System.Web;
using System.Data;
using CarpaServer.Vch.NewVch.Interface;
using CarpaServer.Vch.NewVch.Utils;
using CarpaServer.Vch.NewVch.Enum;
using CarpaServer.Common;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 订单查询
    /// </summary>
    public class OrderBillPrintService : PageService
    {
        // 初始化
        public override void Initialize()
        {
            base.Initialize();
            string billtype = PageParams.GetValue<string>("billtype");
            string billnumberids = PageParams.GetValue<string>("printbillnumberids");
            this.Context["billnumberids"] = billnumberids;
            this.Context["billtype"] = billtype;
            this.Context["title"] = billtype == "300" ? "销售订单查询" : "采购订单查询";
        }

        /// <summary>
        /// 获取单据展示列
        /// </summary>
        /// <returns></returns>
        [NeedSyncProxy]
        [WebMethod]
        public string GetBillHeadControl(string billtype)
        {
            // Only rows with isShow=0 are returned, and only namefield is used below.
            var sql = "   SELECT namefield, isShow  FROM  dbo.BillHeadControlField b WHERE  isShow=0 and   BillType= @BillType";
            var sProcMsg = string.Empty;
            DataTable dt = null;
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                // A null bill type is sent as an empty string.
                dbHelper.AddParameter("@BillType", billtype ?? string.Empty);
                dt = dbHelper.ExecuteSQL(sql);
            }
            // When no rows match, the method gives the literal "empty" instead of a list.
            if (dt.Rows.Count == 0)
            {
                sProcMsg = "empty"; //未设置
            }
            else
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sProcMsg = sProcMsg + dt.Rows[i][0].ToString() + ",";
                }
            }
            // The trailing comma is cut, so rows "billcode" and "billdate" build
            // "billcode,billdate," and return "billcode,billdate".
            return sProcMsg != "empty" ? sProcMsg.Substring(0, sProcMsg.Length - 1) : sProcMsg;
        }

        /// <summary>
        /// 获取购销商打印委托代销申请单信息
        /// </summary>
        /// <param name="dealbtypeid"></param>
        /// <param name="stypeId"></param>
        /// <param name="cid"></param>
        /// <param name="billnumberid"></param>
        /// <param name="btypeId"></param>
        /// <returns></returns>
        [WebMethod]
        [NeedSyncProxy]
        public IHashObject GetBtypePrintInfo(string dealbtypeid, string stypeId, int cid, string billnumberid = "-1", string btypeId = "")
        {
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                // billnumberid defaults to "-1" and btypeId to empty when the client omits them.
                return BillUtils.GetBtypePrintInfo(dbHelper, dealbtypeid, stypeId, cid, billnumberid, btypeId);
            }
        }

        /// <summary>
        /// 获取仓库打印信息
        /// </summary>
        /// <param name="ktypeid"></param>
        /// <returns></returns>
        [WebMethod]
        [NeedSyncProxy]
        public IHashObject GetKtypeInfo(string ktypeid)
        {
            IHashObject hsb = new HashObject();
            PrintBaseField printBaseField = new PrintBaseField();
            // Warehouse details come from the stock base type, keyed by ktypeid.
            hsb = printBaseField.GetBaseInfo(PrintBaseField.BaseType.Stock, ktypeid);
            return hsb;
        }
    }
}
