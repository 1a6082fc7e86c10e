/*
 * Gives a logged-in page the stored auditing steps of one bill, looked up by its bill number id in
 * AuditingBill.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 单据的公共服务
    /// </summary>
    [NeedLogin]
    public class BillPublicService : PageService
    {
        /// <summary>单据的审核经过：billdetail 为 AuditingBill 的 StepReasons（各步以 жи 分隔，步内各项以 ж 分隔）；没有审核记录时为 null</summary>
        [WebMethod]
        public IHashObject GetBillAuditingInfo1(string billNumberId)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // The id is bound as a parameter instead of being joined into the SQL text.
                dbHelper.AddParameter("@billnumberid", billNumberId);
                // Only the first matching row is returned. The helper is disposed after that row
                // has been read.
                return dbHelper.SelectFirstRow("SELECT StepReasons AS billdetail FROM AuditingBill WHERE BillNumberID=@billnumberid");
            }
        }
    }
}
