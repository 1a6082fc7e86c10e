/*
 * Prepares a page about a goods bill and its linked money bill, and looks up bill names for it.
 * Initialize first runs the base setup, then copies the incoming page parameters into Context
 * under the keys the page reads. CheckBillNameFromBillId finds the name of the bill type for a
 * given bill number id.
 */
#region

using Carpa.Web.Ajax;
using Carpa.Web.Script;

#endregion

namespace CarpaServer
{
    [NeedLogin]
    public class BalanceShowLanvatoProcessService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["LanvatoProcessDataSource"] = new LanvatoProcessDataSource(PageParams);
            Context["userDeRowCount"] = UserInfo.UserDeRowCount;
            Context["moneybillnumberid"] = PageParams["moneybillnumberid"];
            Context["goodsbillnumberid"] = PageParams["goodsbillnumberid"];
            // Several Context keys differ from their parameter names, for example goodsbillcode is
            // stored as billcode.
            Context["efullname"] = PageParams["goodsbillefullname"];
            Context["billcode"] = PageParams["goodsbillcode"];
            Context["billname"] = PageParams["goodsbillname"];
            Context["completetotal"] = AppUtils.FormatNumberZero(PageParams["goodsbillcompletetotal"], 2);            
        }

        public string CheckBillNameFromBillId(int billNumberId)
        {
            string billIndex = " BillIndex ";
            int gooodsbilltype = (int)PageParams["goodsbilltype"];
            // Types 404 and 405 look up the bill in ReceiptBillIndex; every other type uses
            // BillIndex. Only these two fixed table names are put into the SQL text, and the id is
            // passed as a parameter.
            if (gooodsbilltype == 404 || gooodsbilltype == 405)
            {
                billIndex = " ReceiptBillIndex ";
            }
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                string sql =
                    string.Format("SELECT TOP 1 BillName FROM BillName WHERE BillType IN (SELECT TOP 1 BillType FROM {0} WHERE BillNumberID=@billnumberid)",
                    billIndex);
                db.AddParameter("@billnumberid", billNumberId);
                IHashObject row = db.SelectFirstRow(sql);
                if (row != null)
                {
                    return (string)row["billname"];
                }
                // When no row matches, a fixed message string is returned in place of a bill name,
                // so callers get text either way.
                return "无此单据类型！";
            }
        }

    }
}
