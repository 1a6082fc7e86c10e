/*
 * Holds the database lookups and shared routines behind POSDeliveryService's web methods. Most
 * lookups format a SQL string, take the first row through DbHelper, and return "" or null when no
 * row matches. GetBillDetailInfo instead returns every row, trying a second table when the first
 * has none. GetBillCode reads userconfig and the pos_/code_ keys of a bill to choose between two
 * numbering routines. SimulateLogin fills the static UserInfo and AppUtils login state that the
 * bill helpers rely on, and leaves it unchanged once a user ID is present.
 */
using System;
using System.Data;
using System.Linq;
using CarpaServer.Vch.NewVch.Utils;
using Carpa.Web.Script;
namespace CarpaServer.Pos
{
    public partial class POSDeliveryService
    {
        #region 从数据库中查找对应数据
        /// <summary>
        /// 检查单据编号是否重复
        /// </summary>
        /// <param name="billcode"></param>
        /// <param name="billnumberid">当前单据Id (如果是-1表示新保存单据)</param>
        /// <param name="billtype">单据类型 是否创建新的时候用</param>
        /// <returns>错误信息</returns>
        private IHashObject CheckReCode(DbHelper db, string billcode, int billnumberid, int billtype)
        {
            // This yields "error" only when CheckBillCode reports any result other than NoError
            // and BillCodeAllowRepeat is exactly "0". If the config row is missing, the value is
            // "", so a duplicate code passes as "ok".
            IHashObject returnObj = new HashObject();
            ErrorMsgUtil.ErrorMsgKey retErrMsg = ErrorMsgUtil.ErrorMsgKey.NoError;

            string ifBillCodeAllowRepeat = GetUserConfig(db,"BillCodeAllowRepeat");
            //验证是否重复
            retErrMsg = BillIndexChecks.CheckBillCode((CarpaServer.Common.BillType)billtype, billcode, billnumberid, db);
            //根据基础数据判断是否可以重复
            if (retErrMsg != ErrorMsgUtil.ErrorMsgKey.NoError && ifBillCodeAllowRepeat == "0")
            {
                returnObj["type"] = "error";
                returnObj["errmsg"] = string.Format("系统数据库中已经存在与 [ {0} ] 相同编号的单据，不允许保存", billcode);
                return returnObj;
            }
            returnObj["type"] = "ok";
            returnObj["errmsg"] = "";
            return returnObj;
        }
        /// <summary>
        /// 查询typeid
        /// </summary>
        /// <param name="db"></param>
        /// <param name="querystr">要查询的typeid 或其它</param>
        /// <param name="table">搜索表</param>
        /// <param name="key">搜索表字段</param>
        /// <param name="tid">用于搜索的值</param>
        /// <returns>typeid</returns>
        private string GetTypeId(DbHelper db,string querystr, string table,string key, string tid)
        {
            // A null or empty lookup value returns "" without querying. Whatever column is
            // requested is aliased as typeid, which lets callers read fullname, CargoID or
            // StockUnitId the same way. Quotes are doubled only in tid; every caller in this class
            // passes fixed literals for the column, table and key.
            if (string.IsNullOrEmpty(tid))
                return "";

            string successMsg = string.Empty;
            string query = string.Format(@"select {0} as typeid from {1} where {2} = '{3}' ", querystr, table, key, tid.Replace("'", "''"));
            IHashObject queryInfo = db.SelectFirstRow(query);
            // Only the first matching row is used. No row, or a null column, gives "".
            successMsg = queryInfo == null ? "" : queryInfo.GetValue<string>("typeid", "");
            return successMsg;
        }

        
        /// <summary>
        /// 根据配置字段获取value
        /// </summary>
        /// <param name="db"></param>
        /// <param name="ConfigName"></param>
        /// <returns></returns>
        private string GetUserConfig(DbHelper db, string ConfigName)
        {
            string successMsg = string.Empty;
            // A missing config row gives "", which callers compare against "0".
            string query = string.Format(@"select Value from userconfig where configname = '{0}'", ConfigName);
            IHashObject queryInfo = db.SelectFirstRow(query);
            successMsg = queryInfo == null ? "" : queryInfo.GetValue<string>("Value", "");
            return successMsg;
        }

        private IHashObject GetBillIndexInfo(DbHelper db, int billNumberId)
        {
            // The id is formatted inside quotes, and null comes back when no header row exists.
            string sql = string.Format(@"SELECT * FROM PosAllotApplyBillIndex WHERE BillNumberId =  '{0}'", billNumberId);
            IHashObject item = db.SelectFirstRow(sql);
            return item;
        }

        private IHashObjectList GetBillDetailInfo(DbHelper db, int billNumberId)
        {
            // DeliveryBackBill is queried only when DeliveryBill has zero rows for the id. An id
            // found in neither table returns the empty second result.
            string sql = string.Format(@"SELECT * FROM DeliveryBill WHERE BillNumberId =  '{0}'", billNumberId);
            IHashObjectList desDt = db.Select(sql);
            if (desDt.Count == 0)
            {
                sql = string.Format(@"SELECT * FROM DeliveryBackBill WHERE BillNumberId =  '{0}'", billNumberId);
                desDt = db.Select(sql);
            }
            return desDt;
        }

        /// <summary>
        /// 获取商品的单位 换算关系 rate
        /// </summary>
        /// <param name="db"></param>
        /// <param name="ptypeid"></param>
        /// <param name="unitid"></param>
        /// <returns></returns>
        private IHashObject GetBillUnitInfo(DbHelper db,string ptypeid,string unitid)
        {
            // Null ids are treated as "". Null is returned when the product has no row for that
            // unit.
            string sql = string.Format(@"SELECT * FROM PType_Units_Ext WHERE ptypeid = '{0}' AND unitsid = '{1}'  ", (ptypeid ?? "").Replace("'", "''"), (unitid ?? "").Replace("'", "''"));
            IHashObject item = db.SelectFirstRow(sql);
            return item;
        }
        /// <summary>
        /// Maps an eid to the employee typeid, returning "" for an empty eid or no match.
        /// </summary>
        private string getEtypeid(DbHelper db, string eid)
        {
            if (string.IsNullOrEmpty(eid))
                return "";

            string typeid = string.Empty;
            string sql = string.Format(@"select typeid from employee where eid='{0}'", eid.Replace("'", "''"));
            IHashObject queryInfo = db.SelectFirstRow(sql);
            typeid = queryInfo == null ? "" : queryInfo.GetValue<string>("typeid", "");
            return typeid;
        }
        /// <summary>
        /// Maps a kid to the stock's full name, returning "" for an empty kid or no match.
        /// </summary>
        private string getKFullname(DbHelper db, string kid)
        {
            if (string.IsNullOrEmpty(kid))
                return "";

            string fullname = string.Empty;
            string sql = string.Format(@"select fullname from stock where kid='{0}'", kid.Replace("'", "''"));
            IHashObject queryInfo = db.SelectFirstRow(sql);
            fullname = queryInfo == null ? "" : queryInfo.GetValue<string>("fullname", "");
            return fullname;
        }
        private string getDfullname(DbHelper db, string eid)
        {
            if (string.IsNullOrEmpty(eid))
                return "";

            string fullname = string.Empty;
            // Joins the employee to their department to return the department's full name, or ""
            // when either row is missing.
            string sql = string.Format(@"select d.fullname from employee e inner join Department d on d.typeid = e.dtypeid where eid='{0}'", eid.Replace("'", "''"));
            IHashObject queryInfo = db.SelectFirstRow(sql);
            fullname = queryInfo == null ? "" : queryInfo.GetValue<string>("fullname", "");
            return fullname;
        }
        #endregion

        /// <summary>
        /// 获取BillCode
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <param name="bill"></param>
        /// <returns></returns>
        public string GetBillCode(DbHelper dbHelper, IHashObject bill)
        {

            // A value of "0" means no code is generated. A missing config row reads as "" and
            // therefore still generates one.
            if (this.GetUserConfig(dbHelper,"ifbillcode") == "0")
            {
                return "";
            }

            // When pos_billtype is absent, the bill type defaults to 327.
            int billType = bill.GetValue<int>("pos_billtype", 327);
            string billCode = string.Empty;

            string stypeid = "";
            if (bill.ContainsKey("pos_stypeid"))
                stypeid = bill.GetValue<string>("pos_stypeid");


            // The value of pos_billnumberid is held in a variable named eid and passed as the
            // final argument of both numbering routines.
            string eid = bill.GetValue<string>("pos_billnumberid");
            // inibilldate takes precedence over pos_billdate when the key is present.
            string billdate = bill.ContainsKey("inibilldate") ? bill.GetValue<string>("inibilldate") : bill.GetValue<string>("pos_billdate");
            // When automatic coding is on for the bill type, GetBillCodeX receives the employee
            // typeid, department name and stock name derived from code_etypeid and code_ktypeid,
            // each "" when its key is absent. Otherwise GetBillCode receives the current month and
            // day.
            if (CarpaServer.Vch.BillUtils.IfAutoBillCode(dbHelper, billType))
            {
                string etypeid = "";
                string ktypefullname = "";
                string departmentname = "";
                if (bill.ContainsKey("code_etypeid"))
                    etypeid = getEtypeid(dbHelper, bill.GetValue<string>("code_etypeid"));

                if (bill.ContainsKey("code_etypeid"))
                    departmentname = getDfullname(dbHelper, bill.GetValue<string>("code_etypeid"));

                if (bill.ContainsKey("code_ktypeid"))
                    ktypefullname = getKFullname(dbHelper, bill.GetValue<string>("code_ktypeid"));

                billCode = CarpaServer.Vch.BillUtils.GetBillCodeX(dbHelper, billType, etypeid, ktypefullname, departmentname, AppUtils.CheckBillInfo(billType,2,1), billdate, stypeid, eid);
            }
            else
            {
                billCode = CarpaServer.Vch.BillUtils.GetBillCode(dbHelper, billType, Convert.ToString(DateTime.Now.Month), Convert.ToString(DateTime.Now.Day), AppUtils.CheckBillInfo(billType, 2, 1), billdate, stypeid, eid);
            }
            return billCode;
        }


        /// <summary>
        /// 根据门店单据的基础信息查询商品的成本价
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <param name="ktypeid">仓库类型ID</param>
        /// <param name="ptypeid">商品类型ID</param>
        /// <param name="qty">数量</param>
        /// <returns></returns>
        public decimal GetCostPrice(DbHelper dbHelper, string ktypeid, string ptypeid, decimal qty)
        {
            // The costing method is read from SysData on each call and passed to the procedure as
            // text.
            string iCosting = SysData.Costing.ToString();

            // A zero quantity or an empty product id returns 0 without calling the procedure.
            // Otherwise qty is rounded to 2 places first, so 3.456 is sent as 3.46.
            if (qty != 0 && !string.IsNullOrEmpty(ptypeid))
            {
                qty = AppUtils.Round(qty, 2);
                dbHelper.AddParameter("chvPtypeId", ptypeid);
                dbHelper.AddParameter("chvKtypeId", ktypeid);
                dbHelper.AddParameter("decQty", qty);
                dbHelper.AddParameter("intCosting", iCosting);
                IHashObjectList h = dbHelper.ProcedureSelect("Web_CalculateCostPrice");
                if (h.Count != 0)
                {
                    // CostPrice from the first row is rounded to the configured price digits. No
                    // rows gives 0.
                    return AppUtils.Round(h[0].GetValue<decimal>("CostPrice", (decimal)0), DigitConfig.GetRountDigit(DigitType.Price));
                }
            }
            return 0;
        }

        /// <summary>
        /// 模拟登录方法
        /// </summary>
        /// <param name="logintypeid">登录人id</param>
        /// <param name="ConnectionString">数据库连接Url</param>
        public void SimulateLogin(string logintypeid,string ConnectionString)
        {
            // Once UserInfo.UserID is set, nothing here changes, including the connection string.
            // That is why the save methods set UserInfo.ConnectionString again themselves.
            if (!string.IsNullOrEmpty(UserInfo.UserID))
                return;

            UserInfo.UserID = logintypeid;
            UserInfo.ConnectionString = ConnectionString;
            User user = new User();
            user.name = UserInfo.UserID;
            user.password = string.Empty;
            using (DbHelper db = new DbHelper(ConnectionString))
            {
                string database = string.Empty;
                // database is still empty at this point, so the name always comes from the open
                // connection.
                if (string.IsNullOrEmpty(database))
                {
                    database = db.Connection.Database;
                }
                // The same database name goes to the user object, AppUtils.DefaultDatabase and
                // UserInfo.Database.
                user.database = database;
                AppUtils.DefaultDatabase = user.database;
                UserInfo.Database = database;
                LoginHelper loginHelper = new LoginHelper();
            }
        }
    }
}
