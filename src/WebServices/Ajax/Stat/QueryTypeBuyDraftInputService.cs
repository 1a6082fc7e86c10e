/*
 * Prepares the purchase operation-detail query page through a single Initialize call that fills
 * Context. The inputType page parameter drives it: "G" selects the goods view and its type names,
 * and any other value selects the supplier ones. A query object carries the date range from the
 * month's first day to today, the business-unit scope, the purchase bill types and the input type.
 */
using Carpa.Web.Ajax;
using CarpaServer.AC;
using CarpaServer.Basic;
using Carpa.Web.Script;
using CarpaServer.FixAsset;
using CarpaServer.GaiaLog;

namespace CarpaServer.Stat
{
    /// <summary>
    /// 按供应商操作明细查询
    /// </summary>
    [NeedLogin]
    public class QueryTypeBuyDraftInputService : PageService
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            IHashObject obj = new HashObject();
            obj["startDate"] = SysData.MothFirstDay;//月启用日期
            obj["endDate"] = AppUtils.GetCruDate();//当前时间
            string word = PageParams.GetValue<string>("inputType", string.Empty);//商品：G；往来账：J

            string str = string.Empty;
            // Any value other than G or J leaves the report name empty.
            switch (word)
            {
                case "G": str = "商品"; break;
                case "J": str = "供货商"; break;
                default: break;
            }
            this.Context["strReportName"] = str;
            this.Context["ptVisible"] = word == "G";

            #region 业务范围
            obj["bTypeLx"] = AppUtils.GetBtypeAll("1"); //写入查询业务类型/往来单位类别
            obj["billType"] = "34,6,161,144,146"; //采购入库单,采购退货单,采购换货单,受托代销收货,受托代销退货
            obj["billTypeName"] = "采购入库单,采购退货单,采购换货单,受托代销收货,受托代销退货";
            // With invoicing enabled, types 400 and 401 are added to both the id list and the name
            // list, which stay in the same order.
            if (SysData.IsInvoice)
            {
                obj["billType"] = "34,6,161,144,146,400,401";//采购入库单,采购退货单,采购换货单,受托代销收货,受托代销退货,暂估入库单,暂估退货单
                obj["billTypeName"] = "采购入库单,采购退货单,采购换货单,受托代销收货,受托代销退货,暂估入库单,暂估退货单";
            }
            #endregion
            obj["inputType"] = word;
            this.Context["obj"] = obj;
            if (word == "G")
            {
                this.Context["typename"] = "rmbtype";
                this.Context["ptypename"] = "sfavptype";
            }
            else
            {
                this.Context["typename"] = "rsbtype";
                this.Context["ptypename"] = "mfavptype";
            }

            // Only the V3 and A8 products get the label that also mentions price protection.
            this.Context["showV3"] = (AppUtils.productName == "V3" || AppUtils.productName == "A8") ? "显示获得价保、获得返利后采购数据" : "显示获得返利后采购数据";
            this.Context["notV1"] = AppUtils.productName != "V1";
        }
    }
}
