/*
 * Backs the page that edits an operator's bill and report column rights. Initialize loads the bill
 * field table and the report fields, then overlays the operator's stored rows on the bill fields.
 * It also builds the category lists from module flags and product settings, and puts all of this
 * in Context. Save keeps only entries changed from the default, updates bill head visibility, and
 * hands the rest to the helper's Save. The other web methods reset head visibility, clear bill or
 * report rows, run the simple-mode procedure, and look up a user code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.QP.Service;
using System.Web;
using CarpaServer.Utils;

namespace CarpaServer.Service
{
    /// <summary>
    /// 权限管理_单据权限设置新版
    /// </summary>
    [NeedLogin]
    public class OperatorBillControlRightNewService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            string etypeID = PageParams["etypeID"].ToString();
            //实现操作员页面跳转更改权限人
            Context["etypeID"] = etypeID;
            // True when the operator being edited is not the logged-in user.
            Context["isadmin"] = etypeID.ToString() != UserInfo.UserID ? true : false;

            /*------------------------------------单据权限开始------------------------------------*/
            Hashtable billInfo = BillFieldInfo.BillFieldTable;
            // The same Hashtable object placed in Context is updated below with the operator's
            // stored rights.
            Context["billInfo"] = billInfo;
            /*------------------------------------单据权限开始结束------------------------------------*/
            Context["reportInfo"] = BillControlRightNewHelper.GetReportField(etypeID);
            Context["iscombination"] = SysData.CombinAtionProduct;
            Context["salewidth"] = SysData.CombinAtionProduct ? 165 : 120;
            Context["limitCopy"] = Limit.LIMIT_USERCONFIG_OPERATOR_LIMIT_COPY;

            IHashObjectList operList = null;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                OperatorHelper Obj = new OperatorHelper(dbHelper);
                Context["etypeName"] = Obj.GetOperatorName(etypeID);
                Context["userCode"] = Obj.GetOperatorUserCode(etypeID);
                BillControlRightNewHelper helper = new BillControlRightNewHelper(dbHelper);
                // Only one helper is used for the name, the user code and the rights query. The
                // rows are read into operList before the helper is disposed.
                operList = helper.GetOperatorBillRight(etypeID);
            }
            for (int i = 0; i < operList.Count; i++)
            {
                IHashObject item = operList[i];
                string billType = item["billtype"].ToString();
                string coldatafield = item["coldatafield"].ToString();
                int display = Convert.ToInt32(item["display"]);
                // Stored rows for bill types that are absent from billInfo are ignored.
                if (billInfo[billType] == null) continue;
                IHashObjectList billDataInfo = billInfo[billType] as IHashObjectList;
                for (int j = 0; j < billDataInfo.Count; j++)
                {
                    if (billDataInfo[j]["field"].ToString() == coldatafield)
                    {
                        // Reverses the code written by the helper's Save. 0 gives checked false
                        // and readonly true, 1 gives checked true and readonly false, and 2 gives
                        // both false. Every entry with the matching field gets the values.
                        billDataInfo[j]["checked"] = display != 0 && display != 2 ? true : false;
                        billDataInfo[j]["readonly"] = (display != 1 && display != 2) ? true : false;
                    }
                }
            }

            //过滤菜单类别
            StringBuilder sb1 = new StringBuilder();
            // Each builder gathers "code=label," items for one category list. Which items it gets
            // depends on the module flags below, and the trailing comma is cut off when the list
            // is put in Context.
            StringBuilder sb2 = new StringBuilder();
            StringBuilder sb3 = new StringBuilder();
            StringBuilder sb4 = new StringBuilder();
            StringBuilder sb5 = new StringBuilder();
            if (SysData.LIMIT_MENU_SALE)
            {
                sb1.Append("0=销售类,");
                sb2.Append("0=销售类,");
                sb3.Append("0=销售管理,");
                sb4.Append("0=销售管理,");
                sb5.Append("0=销售类,");
            }
            if (SysData.LIMIT_MENU_BUY)
            {
                sb1.Append("1=采购类,");
                sb2.Append("1=采购类,");
                sb3.Append("1=采购管理,");
                sb4.Append("1=采购管理,");
                sb5.Append("1=采购类,");

            }
            if (SysData.LIMIT_MENU_STOCK)
            {
                sb1.Append("2=仓储类,");
                sb2.Append("2=仓储类,");
                sb3.Append("2=仓储管理,");
                sb4.Append("2=仓储管理,");
                sb5.Append("2=仓储类,");

            }
            // The repair category goes only into the bill and bill-head lists, and only outside
            // V1.
            if (!AppUtils.IsV1Version() && SysData.LIMIT_MENU_REPAIR)
            {
                sb2.Append("3=维修类,");
                sb5.Append("3=维修类,");
            }
            // Code 4 here has a different label from code 4 in the bill lists, so each list's
            // codes are read on their own. Because this item is always added, the bill-head list
            // is never empty.
            sb5.Append("4=期初类,");
            if (SysData.LIMIT_MENU_COME)
            {
                sb1.Append("4=往来类,");
                sb2.Append("4=往来类,");
            }
            // Both report lists always contain this item. They differ only in the item that the AC
            // flag adds to sb3.
            sb3.Append("3=单据中心,");
            sb4.Append("3=单据中心,");
            if (SysData.LIMIT_MENU_FINANCE)
            {
                sb1.Append("5=成本费用类,");
                sb2.Append("5=成本费用类,");

            }
            if (SysData.LIMIT_MENU_VIP)
            {
                sb1.Append("6=会员类,");
                sb2.Append("6=会员类,");
            }
            if (SysData.LIMIT_MENU_AC)
            {
                sb3.Append("4=总账管理,");
            }
            // Uses sb1 when the product is QP and CheckExists(QPVer, "2,3,4") is false, and sb2
            // otherwise. For example, with only sale and buy enabled, sb1 is "0=…,1=…," and is
            // stored without its final comma.
            Context["BillCateList"] = (AppUtils.productName == "QP" && !AppUtils.CheckExists(AppUtils.QPVer, "2,3,4")) ? (sb1.Length > 0 ? sb1.ToString().Substring(0, sb1.Length - 1) : "") : (sb2.Length > 0 ? sb2.ToString().Substring(0, sb2.Length - 1) : "");
            Context["reportCateList"] = SysData.isuseacsystem ? (sb3.Length > 0 ? sb3.ToString().Substring(0, sb3.Length - 1) : "") : (sb4.Length > 0 ? sb4.ToString().Substring(0, sb4.Length - 1) : "");
            Context["BillHeadCateList"] = (sb5.Length > 0 ? sb5.ToString().Substring(0, sb5.Length - 1) : "");

            // showV3 covers V3, A8 and V1, while showV3A8 leaves V1 out. The two visibility flags
            // after it are built from showV3 and show178.
            Context["showV3"] = AppUtils.productName == "V3" || AppUtils.productName == "A8" || AppUtils.productName == "V1";
            Context["showV3A8"] = AppUtils.productName == "V3" || AppUtils.productName == "A8";
            Context["show178"] = (AppUtils.productName == "QP" && AppUtils.CheckExists(AppUtils.QPVer, "2,3,4"));
            Context["WxVisable"] = Convert.ToBoolean(Context["showV3"]) || Convert.ToBoolean(Context["show178"]);
            Context["JQVisable"] = Convert.ToBoolean(Context["showV3"]) || (AppUtils.productName == "QP" && AppUtils.QPVer == "4");
            Context["isStartPos"] = UserConfig.IsPosStart;
            Context["isAssets"] = SysData.Assets == 0;
            Context["IsInvoice"] = SysData.IsInvoice;
            Context["billHeadInfo"] = CarpaServer.QP.Stat.BillHeadControlHelper.GetReportField();
            Context["ShowA8"] = AppUtils.productName == "A8";
            Context["usepostrans"] = UserConfig.usepostrans;

        }

        [WebMethod]
        [NeedSyncProxy]
        public void Save(Hashtable data, IHashObject headData)
        {
            // data mixes the per-bill arrays with a plain "etypeID" string. The string fails the
            // object[] cast below and is skipped.
            IEnumerator keys = data.Keys.GetEnumerator();
            Hashtable dataTable = new Hashtable();
            string etypeID = data["etypeID"].ToString();
            while (keys.MoveNext())
            {
                string key = keys.Current.ToString();
                object[] objects = data[key] as object[];
                if (objects == null) continue;
                bool changed = false;
                IList<IDictionary<string, object>> list = new List<IDictionary<string, object>>();
                for (int j = 0; j < objects.Length; j++)
                {
                    IDictionary<string, object> dic = objects[j] as IDictionary<string, object>;
                    // An entry is kept only if checked or readonly is false. The default state of
                    // both true is dropped, so only non-default choices are stored.
                    if (!(bool)dic["checked"] || !(bool)dic["readonly"])
                    {
                        changed = true;
                        list.Add(dic);
                    }
                }
                // A key whose entries are all default is left out, so after the helper deletes the
                // old rows that key has none.
                if (changed)
                {
                    dataTable[key] = list;
                }
            }

            using (DbHelper helper = AppUtils.CreateDbHelper())
            {
                // Each value is a comma-separated id list. An empty string skips its UPDATE.
                string billhead_id1 = headData.GetValue<string>("billhead_id1").ToString();
                string billhead_id2 = headData.GetValue<string>("billhead_id2").ToString();
                if (billhead_id1.Length > 0)//单据过滤设置为显示的
                {
                    // Ids are passed as generated parameters rather than placed in the SQL text.
                    // The distinct prefixes keep the names of the two UPDATEs apart on the same
                    // helper.
                    helper.ExecuteNonQuerySQL("UPDATE dbo.BillHeadControlField SET isShow=1 WHERE id IN ( " + AddIdParameters(helper, "@billheadid1_", billhead_id1) + " ) ");
                }
                if (billhead_id2.Length > 0)//单据过滤设置为不显示的
                {
                    helper.ExecuteNonQuerySQL("UPDATE dbo.BillHeadControlField SET isShow=0 WHERE id IN ( " + AddIdParameters(helper, "@billheadid2_", billhead_id2) + " ) ");
                }
                BillControlRightNewHelper dal = new BillControlRightNewHelper(helper);

                // The head updates above run before, and outside, the transaction opened by the
                // helper's Save, so a rollback there does not undo them.
                dal.Save(etypeID, dataTable);
            }
        }

        private static string AddIdParameters(DbHelper dbHelper, string prefix, string ids)
        {
            string[] parts = ids.Split(',');
            StringBuilder names = new StringBuilder();
            for (int i = 0; i < parts.Length; i++)
            {
                string name = prefix + i;
                dbHelper.AddParameter(name, parts[i].Trim());
                if (names.Length > 0) names.Append(",");
                names.Append(name);
            }
            return names.ToString();
        }

        [WebMethod]
        [NeedSyncProxy]
        public void Saveallbillhead()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // No operator filter is applied, so every row of the table is set to shown.
                dbHelper.ExecuteNonQuerySQL("UPDATE BillHeadControlField SET isShow=1");
            }
        }

        [WebMethod]
        [NeedSyncProxy]
        public void Saveallbilldetail(string etypeid)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@etypeid", etypeid);
                dbHelper.FieldNameToLower = true;
                StringBuilder sb_Sql = new StringBuilder();
                // Deletes this operator's rows for every bill type outside the listed report
                // names. Saveallreport uses the same list with IN, so between them the two methods
                // cover all the operator's rows.
                sb_Sql.AppendLine("DELETE LoginUserCol WHERE BillType not IN");
                sb_Sql.AppendLine("('voucherQuery','tellerQuery','draftList','indexAudit','stockStatusReportBtn','stockDistributing','buyAppraisal','buyReport','buyOrder','buyOrderBillAlarm','buyOrderBillNotComplete',");
                sb_Sql.AppendLine("'buyOrderBill','sendGoodsReport','saleorderReport','saleReport','saleOrder','saleOrderBillBuy','saleOrderBillGroup','saleOrderBillSum','saleOrderBillAlarm','saleOrderBillNotComplete','saleOrderBill')");
                sb_Sql.AppendLine("and ETypeID=@etypeid");
                dbHelper.ExecuteNonQuerySQL(sb_Sql.ToString());
            }
        }


        [WebMethod]
        [NeedSyncProxy]
        public void Saveallreport(string etypeid)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@etypeid", etypeid);
                dbHelper.FieldNameToLower = true;
                StringBuilder sb_Sql = new StringBuilder();
                // Removing the rows restores defaults for these reports: GetReportField treats a
                // missing row as checked.
                sb_Sql.AppendLine("DELETE LoginUserCol WHERE BillType IN");
                sb_Sql.AppendLine("('voucherQuery','tellerQuery','draftList','indexAudit','stockStatusReportBtn','stockDistributing','buyAppraisal','buyReport','buyOrder','buyOrderBillAlarm','buyOrderBillNotComplete',");
                sb_Sql.AppendLine("'buyOrderBill','sendGoodsReport','saleorderReport','saleReport','saleOrder','saleOrderBillBuy','saleOrderBillGroup','saleOrderBillSum','saleOrderBillAlarm','saleOrderBillNotComplete','saleOrderBill')");
                sb_Sql.AppendLine("and ETypeID=@etypeid");
                dbHelper.ExecuteNonQuerySQL(sb_Sql.ToString());
            }
        }

        [WebMethod]
        [NeedSyncProxy]
        public int saveSimple(string etypeid, int flag)
        {
            int ret = 0;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@etypeid", etypeid);
                dbHelper.AddParameter("@flag", flag);
                // Returns whatever count ExecuteNonQueryProcedure reports for the procedure.
                ret = dbHelper.ExecuteNonQueryProcedure("Gp_SetOperatorSimple");
            }
            return ret;
        }

        [WebMethod]
        [NeedSyncProxy]
        public string GetOperatorUserCode1(string etypeID)
        {
            string userCode = string.Empty;

            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@etypeid", etypeID);

                IHashObject Obj = dbHelper.SelectFirstRow("select usercode from employee where typeid = @etypeID");
                // Returns an empty string when no employee row matches.
                if (Obj != null) userCode = Obj["usercode"].ToString();
            }
            return userCode;
        }
    }
}
