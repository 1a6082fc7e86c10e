/*
 * Builds a bill-type picker for the logged-in user and stores the user's choice. Initialize pairs
 * the comma-separated bill type codes and names from the page parameters into a list, and marks as
 * selected the codes from the user's saved configuration. getUserBillConfig reads that saved
 * string from Lanvato_BillConfig by user ID and falls back to a built-in default. saveConfig
 * writes the string back, inserting or updating the user's row.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Utils;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace CarpaServer.Account
{
    [NeedLogin]
    public class BrandAnalyseBillConfigService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            string billType = PageParams["billType"].ToString();
            string billName = PageParams["billName"].ToString();
            string userBillConfig = getUserBillConfig();
            // getUserBillConfig returns its default when the user has no row, so this fallback to
            // every code passed in only applies when a stored billvalue is empty.
            if (string.IsNullOrEmpty(userBillConfig)) 
            {
                userBillConfig = billType;
            }
            
            IHashObjectList list = new HashObjectList();
            string[] szBillType = billType.Split(',');
            string[] szBillName = billName.Split(',');
            // Codes and names are matched by position, so "11,45" with two names gives two pairs;
            // unequal counts are reported through AppUtils.CheckError.
            if (!(szBillType.Length == szBillName.Length))
            {
                AppUtils.CheckError(true, "参数单据类型与单据类型名称数目不相等", "");
            }
            for (int i = 0; i < szBillType.Length; i++)
            {
                IHashObject billNamelist = new HashObject();
                billNamelist["billType"] = szBillType[i];
                billNamelist["billName"] = szBillName[i];
                list.Add(billNamelist);
            }
            // The selection is the saved string split on commas and is not checked against the
            // list, so saved codes missing from the page's list are still passed on.
            Context["selectValue"] = userBillConfig.Split(',');
            Context["list"] = list;
        }
        string getUserBillConfig() 
        {
            // Used as-is when the user has no saved row.
            string userBillConfig = "11,45,305,215,405,141,160,12,46,405,93,36,158,4,159,189";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper()) 
            {
                dbHelper.AddParameter("@etypeid",UserInfo.UserID);
                // Only the first row for the user is read; the insert-or-update in saveConfig
                // keeps a single row per user.
                DataRow row = dbHelper.ExecuteFirstRowSQL("select top 1 billvalue from Lanvato_BillConfig where etypeid = @etypeid");
                if(row != null)
                {
                    userBillConfig = row["billvalue"].ToString();
                }
            }
            return userBillConfig;
        }
        [WebMethod]
        public void saveConfig(string billtypes) 
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@billtypes", billtypes);
                dbHelper.AddParameter("@etypeid", UserInfo.UserID);
                // One batch either inserts the first row for this user or overwrites billvalue, so
                // repeated saves never add duplicate rows.
                int result = dbHelper.ExecuteNonQuerySQL(
@"if not exists(select top 1 1 from Lanvato_BillConfig where etypeid = @etypeid)
                    insert into Lanvato_BillConfig(etypeid,billvalue)values(@etypeid,@billtypes)
                else
                    update Lanvato_BillConfig set billvalue = @billtypes where etypeid = @etypeid");
            }
            
        }
    }
}
