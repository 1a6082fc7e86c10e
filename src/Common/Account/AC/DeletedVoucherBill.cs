/*
 * Serves a paged list of invalid voucher bills for the current user. DoQuery runs
 * Web_Query_Invalid_VoucherBill and then reshapes the rows: each bill's header fields appear only
 * on the first row that carries its billnumberid, and zero debit or credit totals become blank.
 * AddSummaryItems marks both total columns for the pager's summary.
 */
using System;
using System.Web;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.AC
{
    [Serializable]
    public class DeletedVoucherBill : XWDbPagerDataSource
    {
        public DeletedVoucherBill(IHashObject pageParams):base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            try
            {
                // Any operatorid the caller sent is overwritten, so the procedure always sees the
                // logged-in user.
                queryParams["operatorid"] = UserInfo.UserID;
                DataTable dt = dbHelper.ExecuteProcedure("Web_Query_Invalid_VoucherBill", queryParams);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Keys are billnumberid strings already seen. For ids 5, 5, 7, the second
                    // row's header fields are cleared, and rows 1 and 3 keep theirs.
                    IHashObject tempData = new HashObject();
                    for (int iLoop = 0; iLoop < dt.Rows.Count; iLoop++)
                    {
                        if (tempData.ContainsKey(dt.Rows[iLoop]["billnumberid"].ToString()))
                        {
                            dt.Rows[iLoop]["billnumberid"] = DBNull.Value;
                            dt.Rows[iLoop]["billdate"] = DBNull.Value;
                            dt.Rows[iLoop]["fperioddate"] = DBNull.Value;
                            dt.Rows[iLoop]["fullname"] = DBNull.Value;
                            dt.Rows[iLoop]["billstate"] =DBNull.Value;
                            dt.Rows[iLoop]["vouchertypename"] = DBNull.Value;
                        }
                        else
                        {
                            tempData.Add(dt.Rows[iLoop]["billnumberid"].ToString(), dt.Rows[iLoop]["billnumberid"].ToString());
                        }

                        // Only the text forms "0.00" and "0" count as zero here, and those cells
                        // become DBNull so they show empty.
                        dt.Rows[iLoop]["fdebittotal"] = dt.Rows[iLoop]["fdebittotal"].ToString()=="0.00" || dt.Rows[iLoop]["fdebittotal"].ToString()=="0" ? DBNull.Value : dt.Rows[iLoop]["fdebittotal"];
                        dt.Rows[iLoop]["fcredittotal"] = dt.Rows[iLoop]["fcredittotal"].ToString() == "0.00" || dt.Rows[iLoop]["fcredittotal"].ToString()=="0" ? DBNull.Value : dt.Rows[iLoop]["fcredittotal"];
                    }
                }
                return dt;
            }
            catch (Exception ex)
            {
                // Any exception from the procedure or the reshaping is replaced by this fixed
                // message.
                throw new Exception("所选择的凭证过多，请筛选后重试！");
            }
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("fdebittotal");
            items.Add("fcredittotal");
        }   
    }
}
