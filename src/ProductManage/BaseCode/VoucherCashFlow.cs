/*
 * Loads voucher cash flow rows through Web_QueryAcVoucherCashFlow. Before the pager gets the
 * table, every repeat of a bill number and every zero debit or credit total is blanked. Any
 * failure is replaced by one fixed message asking the user to select fewer vouchers.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Account;

namespace CarpaServer.AC
{
    /// <summary>
    /// 凭证现金流量加载数据
    /// </summary>
    [Serializable]
    public class Ac_VoucherCashFlow : XWDbPagerDataSource
    {  
		public Ac_VoucherCashFlow(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
			this.queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;
		}

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            try
            {
                if (AppUtils.productName  == "V3")
                {
                    // For the V3 product, stypeid is forced to 00001 before the call, replacing
                    // any value the caller gave.
                    queryParams["stypeid"] = "00001";
                }
                DataTable dt = dbHelper.ExecuteProcedure("Web_QueryAcVoucherCashFlow",queryParams);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Holds the bill numbers already seen. The first row with a number keeps it
                    // and later rows get DBNull, so 7, 7, 8, 7 becomes 7, null, 8, null.
                    IHashObject map = new HashObject();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (map.ContainsKey(dt.Rows[i]["billnumberid"].ToString()))
                        {
                            dt.Rows[i]["billnumberid"] = DBNull.Value;
                        }
                        else
                        {
                            map.Add(dt.Rows[i]["billnumberid"].ToString(), dt.Rows[i]["billnumberid"].ToString());
                        }

                        // A zero is matched only as the text 0.00 or 0, and other spellings of
                        // zero are kept.
                        if (dt.Rows[i]["fdebittotal"].ToString() == "0.00" || dt.Rows[i]["fdebittotal"].ToString() == "0")
                        {
                            dt.Rows[i]["fdebittotal"] = DBNull.Value ;
                        }
                        if (dt.Rows[i]["fcredittotal"].ToString() == "0.00" || dt.Rows[i]["fcredittotal"].ToString() == "0")
                        {
                            dt.Rows[i]["fcredittotal"] = DBNull.Value;
                        }
                    }
                }

                return dt;

            }
            catch (Exception)
            {
                // Any exception, whatever its cause, becomes this message, and the original
                // exception is not attached.
                throw new Exception("所选择的凭证过多，请筛选后重试！");
            }

        }
    }
}
