/*
 * Runs the VIP points list page. Initialize sets feature flags and a VipJfglListDataSource, whose
 * DoQuery calls the points procedure for one page and keeps its output totals. DoSum and
 * AddSummaryItems then turn those totals into the item count and the summary row. GetSelectionInfo
 * runs the same procedure with one very large page to collect every matching card code. ClearPoint
 * zeroes a card's points by posting an adjustment bill inside a transaction.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Ajax;
using System.Data;
using Carpa.Web.Script;
using Carpa.Web.Framework;
using System.Windows.Forms;
using System.Web;
using Newtonsoft.Json;
using CarpaServer.Utils;

namespace CarpaServer.Nvip
{
    public class VipJfglListService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            // True only when the product name, ignoring case, is "A8".
            Context["v_Stype"] = AppUtils.productName.ToUpper() == "A8" ? true : false;
            Context["JeFenShow"] = Limit.LIMIT_VIP_JFCL_BILL;
            Context["JFClear"] = Limit.LIMIT_VIP_SCORE_CLEARING;
            Context["VipCardDataSource"] = new VipJfglListDataSource(PageParams);
        }

        [WebMethod]
        public IHashObject GetSelectionInfo(IHashObject queryParams)
        {
            IHashObject vList = new HashObject();
            DataTable dt = QueryAllSelectionInfo(queryParams);
            string vList_str = string.Empty;
            foreach (DataRow dr in dt.Rows)
            {
                // DealList appends each non-empty code, so the codes A, empty and B give "A,B".
                vList_str = DealList(dr, "vipcardcode", ",", vList_str);
            }
            vList["vList"] = vList_str;
            return vList;
        }
        
        private string DealList(DataRow dr, string columnName, string splitStr, string list)
        {
            // Null and empty values are skipped, and the separator is added only when the list
            // already has text.
            if (dr[columnName] != DBNull.Value && dr[columnName].ToString() != string.Empty)
            {
                if (string.IsNullOrEmpty(list))
                    list += dr[columnName].ToString();
                else
                    list += splitStr + dr[columnName].ToString();
            }
            return list;
        }

        private DataTable QueryAllSelectionInfo(IHashObject Params)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Asks for page 1 with a page size of 99999999, so one call returns all matching
                // rows rather than a single page.
                return dbHelper.ExecuteProcedure("Web_VipCardCentSearch",
                    new object[]{UserInfo.UserID
                        ,Params["stypeid"]
                        ,Params["vipcardid"]
                        ,Params["viptype"]
                        ,Params["vipstate"]
                        ,Params["fketypeid"]
                        ,Params["ckname"]
                        ,Params["btypeid"]
                        ,1
                        ,99999999
                        ,0,0,0,0,0//排序，表头合计
                        });
            }
        }

        /// <summary>
        /// 积分清零
        /// </summary>
        [WebMethod]
        public bool ClearPoint(string vipCardNo, string checker, decimal money)
        {
            // 调用创建单号
            VipJftzBillService JftzService = new VipJftzBillService();
            // The bill code uses the prefix JFC and today's date. An empty code makes ClearPoint
            // return false without touching the database.
            string billCode = JftzService.GetBillCode("JFC", DateTime.Now.ToString("yyyy-MM-dd"));

            IHashObject queryParams = new HashObject();
            queryParams["Checke"] = UserInfo.UserID;
            queryParams["BillCode"] = billCode;
            queryParams["BillDate"] = DateTime.Now.ToString("yyyy-MM-dd");
            queryParams["Employee"] = checker;
            queryParams["CardNo"] = vipCardNo;
            // The sign of money decides the side. 50 gives UpMoney "0", DownMoney "50" and
            // SumMoney "-50"; -20 gives UpMoney "20", DownMoney "0" and SumMoney "20".
            queryParams["UpMoney"] = money > 0 ? "0" : Convert.ToString(-money);
            queryParams["DownMoney"] = money > 0 ? money.ToString() : "0";
            queryParams["SumMoney"] = Convert.ToString(0 - money);
            queryParams["Reason"] = "积分清零";
            queryParams["isSend"] = "0";
            queryParams["nType"] = 3; // ntype=3 积分清零
            if (billCode != string.Empty)
            {
                using (DbHelper dbhelper = AppUtils.CreateDbHelper())
                {
                    dbhelper.BeginTransaction();
                    int ret = dbhelper.ExecuteReturnValueProcedure("Gp_DealAdjust", queryParams);
                    // The adjustment is committed only when the procedure returns 0; any other
                    // value rolls it back and makes the result false.
                    if (ret == 0)
                    {
                        dbhelper.CommitTransaction();
                    }
                    else
                        dbhelper.RollbackTransaction();
                    return ret == 0;
                }
            }
            else
                return false;
        }
    }

    [Serializable]
    public class VipJfglListDataSource : XWSpPagerDataSource
    {
        [NonSerialized]
        private IHashObject data;

        public VipJfglListDataSource(IHashObject pageParams)
            : base(UserInfo.DataOperateServerConnectionString)
        {
            queryParams = pageParams;
        }

        #region 所有综合查询的汇总行
        private decimal SumCountNum1 = 0;//期初积分 
        private decimal SumCountNum2 = 0;//累计积分
        private decimal SumCountNum3 = 0;//可用积分
        #endregion

        protected override IHashObject DoSum(DbHelper dbHelper, out int itemCount)
        {
            // The item count and the three totals come from the procedure's outputs, not from a
            // separate query; a missing total reads as 0.
            itemCount = (int)data["SumNum"];
            SumCountNum1 = data.GetValue<decimal>("SumCountNum1", 0);
            SumCountNum2 = data.GetValue<decimal>("SumCountNum2", 0);
            SumCountNum3 = data.GetValue<decimal>("SumCountNum3", 0);

            return new HashObject();
        }

        protected override DataTable DoQuery(DbHelper dbHelper, int first, int count)
        {
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            dbHelper.AddParameter("@STypeId", queryParams["stypeid"]);
            dbHelper.AddParameter("@vipCardId", queryParams["vipcardid"]);
            dbHelper.AddParameter("@vipType", queryParams["viptype"]);
            dbHelper.AddParameter("@vipState", queryParams["vipstate"]);
            dbHelper.AddParameter("@FKetypeid", queryParams["fketypeid"]);
            dbHelper.AddParameter("@ckName", queryParams["ckname"]);
            dbHelper.AddParameter("@Btypeid", queryParams["btypeid"]);
            // Converts the zero-based first row to a one-based page. With count 20, first 0 gives
            // page 1 and first 20 gives ceil(21/20) = 2.
            dbHelper.AddParameter("@Pagenum", Math.Ceiling((decimal)(first + 1) / count));
            dbHelper.AddParameter("@PageSize", count);
            dbHelper.AddOutputParameter("SumNum", 0);
            dbHelper.AddOutputParameter("SumCountNum1", 0);
            dbHelper.AddOutputParameter("SumCountNum2", 0);
            dbHelper.AddOutputParameter("SumCountNum3", 0);
            dbHelper.AddParameter("@ShowFlag", queryParams["showFlag"]);
            return dbHelper.ExecuteProcedureAndOutputParameter("Web_VipCardCentSearch", out data);
        }

        /// <summary>
        /// Shows the totals DoSum saved under the begincent, totalcent and czyemoney columns.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("begincent", SumCountNum1);
            items.Add("totalcent", SumCountNum2);
            items.Add("czyemoney", SumCountNum3);
        }
    }
}
