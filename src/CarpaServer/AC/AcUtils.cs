/*
 * Two finance helpers for vouchers. The first runs a stored procedure that returns the voucher
 * templates for automatically finished bills. The second turns the first result table of a
 * voucher-generation run into the data hash, adding each entry's account name. It works on the
 * helper and hash the caller passes in and does not open its own connection.
 */
using System.Collections;
using System.Data;
using Carpa.Web.Script;
using CarpaServer.Vch;

namespace CarpaServer.AC
{
    /// <summary>
    /// 财务（凭证）的公共方法
    /// </summary>
    public static class AcUtils
    {
        /// <summary>自动结案的单据各自对应的凭证模板（Web_AutoFinishTemplate，参数取自 data 与操作员）</summary>
        public static IList AutoFinishTemplate(IHashObject data)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                HashObject parameters = new HashObject(data);
                // OperatorID is assigned after the values are taken from data, so the procedure
                // always receives the logged-in user's ID.
                parameters["OperatorID"] = UserInfo.UserID;
                return (IList)dbHelper.ProcedureSelect("Web_AutoFinishTemplate", parameters);
            }
        }

        /// <summary>
        /// 生成凭证的过程所答的分录（ret[0] 各行）写成凭证数据：模板、单据、凭证号、单据类型、标志与分录（details），
        /// 分录有科目（atypeid）时带上科目名（afullname）
        /// </summary>
        public static void ProcessVoucherData(DbHelper dbHelper, DataTable[] ret, string atid, string billIds, int vourchBillId, int billType, int flag, ref HashObject data)
        {
            data["atid"] = atid;
            data["billids"] = billIds;
            data["vourchbillid"] = vourchBillId;
            data["billtype"] = billType;
            data["flag"] = flag;
            HashObjectList details = new HashObjectList();
            foreach (DataRow row in ret[0].Rows)
            {
                IHashObject entry = BillUtils.ConvertHashFromRow(row);
                // Account names are looked up only when the result has an atypeid column, with one
                // query per row. A missing account gives an empty afullname.
                if (ret[0].Columns.Contains("atypeid"))
                {
                    dbHelper.AddParameter("@nid", row["atypeid"]);
                    object fullname = dbHelper.ExecuteScalerSQL("SELECT FullName FROM dbo.Ac_Items WHERE nId=@nid");
                    entry["afullname"] = fullname == null ? string.Empty : fullname.ToString();
                }
                details.Add(entry);
            }
            data["details"] = details;
        }
    }
}
