/*
 * Edits the calculation formula of one item in a financial report. Initialize reads the stored
 * formula through GetFormula and places its page and default names, codes and parent flags on the
 * page. It then builds the selection tree with GetTreeList and supplies two queries of
 * Web_QueryFormulaAccount that differ only in IsSumItem: a paged list with 0 and a summary table
 * with 1. GetFormula and GetTreeList are also web methods the page can call again, and
 * doSaveFormula writes the edited formula through Gp_EditFinancialFormula and reports the outcome
 * in a small result object.
 */
using Carpa.Logging;
using System;
using System.Data;
using System.Linq;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.AC
{
    public class ThreeFinancialFormulaEditService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            IHashObject sendData = new HashObject();
            Context["reportName"] = PageParams["reportname"];
            // GetFormula returns null when no row matches; the empty object keeps the reads below
            // working and yields empty strings and zeros.
            IHashObject formulaData = GetFormula(PageParams) ?? new HashObject();
            Context["PageFullName"] = formulaData.GetValue<string>("pagefullname", "");
            Context["PageCode"] = formulaData.GetValue<string>("pagecode", "");
            Context["PageIsPar"] = formulaData.GetValue<int>("pageispar", 0);
            Context["DefaultName"] = formulaData.GetValue<string>("defaultname", "");
            Context["DefaultCode"] = formulaData.GetValue<string>("defaultcode", "");
            Context["DefaultIsPar"] = formulaData.GetValue<int>("defaultispar", 0);
            
            Context["treeList"] = this.GetTreeList(PageParams.GetValue<int>("reporttype"));            
            Context["list"] = new ThreeFinancialFormulaEditDataSource(PageParams);
            Context["itemList"] = GetItemList(PageParams);

            // The same pageispar value drives both flags, so exactly one of the two column sets is
            // visible: when pageispar reads as true the sum column shows and the other hides.
            Context["SumColumnIsVisible"] = formulaData.GetValue<bool>("pageispar", false);
            Context["ColumnIsVisible"] = !formulaData.GetValue<bool>("pageispar", false);

            // Compared with exact case, unlike the expense input page, which upper-cases the
            // product name first.
            Context["IsA8"] = AppUtils.productName == "A8";
        }
        /// <summary>
        /// Returns the summary rows at once, under the same parameters and defaults as the paged
        /// data source but with IsSumItem 1 instead of 0; stypeid defaults to the user's own and
        /// parid to 00000.
        /// </summary>
        public DataTable GetItemList(IHashObject par)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@STypeId", par.GetValue<string>("stypeid", UserInfo.StypeID));
                dbHelper.AddParameter("@ParId", par.GetValue<string>("parid", "00000"));
                dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                dbHelper.AddParameter("@Filter", par.GetValue<string>("filter", ""));
                dbHelper.AddParameter("@ReportType", par.GetValue<int>("reporttype"));
                dbHelper.AddParameter("@IsSumItem", 1);
                dbHelper.AddParameter("@ItemId", par.GetValue<int>("itemid"));               
                return dbHelper.ExecuteProcedure("Web_QueryFormulaAccount");
            }
        }

        [WebMethod]
        public IHashObject GetFormula(IHashObject par)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@ReportType", par.GetValue<int>("reporttype"));
                dbHelper.AddParameter("@ItemID", par.GetValue<int>("itemid"));
                dbHelper.AddParameter("@STypeID", par.GetValue<string>("stypeid"));
                dbHelper.AddParameter("@FormulaType", par.GetValue<int>("formulatype"));
                // Only the first row is used; null is returned when the procedure yields none.
                IHashObjectList returnList = dbHelper.ProcedureSelect("Web_QueryThreeFinancial_Formula");
                return returnList != null && returnList.Count > 0 ? returnList[0] : null;
            }
        }

        [WebMethod]
        public TreeNodeData GetTreeList(int reportType){
            TreeNodeData root = new TreeNodeData();
            if (reportType == 2) //现金流量表
            {
                IHashObject tp1 = new HashObject();
                tp1["checklist"] = true;
                tp1["fullname"] = "流量项目";
                tp1["typeid"] = "01";
                tp1["parid"] = "00";
                TreeNodeData node1 = new TreeNodeData();
                node1.Data = tp1;
                node1.Text =tp1["fullname"].ToString();
                root.AddChild(node1);                

                IHashObject tp2 = new HashObject();
                tp2["checklist"] = true;
                tp2["fullname"] = "附表项目";
                tp2["typeid"] = "02";
                tp2["parid"] = "00";
                TreeNodeData node2 = new TreeNodeData();
                node2.Data = tp2;
                node2.Text = tp2["fullname"].ToString();
                root.AddChild(node2);

                // The itemid comes from the page parameters rather than from an argument.
                if (PageParams.GetValue<int>("itemid") == 37 || PageParams.GetValue<int>("itemid") == 38)
                {
                    IHashObject tp3 = new HashObject();
                    tp3["checklist"] = true;
                    tp3["fullname"] = "银行科目";
                    tp3["typeid"] = "03";
                    tp3["parid"] = "00";
                    TreeNodeData node3 = new TreeNodeData();
                    node3.Data = tp3;
                    node3.Text = tp3["fullname"].ToString();

                    IHashObjectList accountList = new HashObjectList();
                    using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                    {
                        // Top-level accounts are those with StypeId and ParId both 00000, ordered
                        // by TypeId, so the first one, which gets checked, has the lowest TypeId.
                        accountList = dbHelper.Select("select FullName,TypeId FROM Ac_Account WHERE StypeId='00000' AND ParId='00000' order by TypeId");
                    }

                    for (int i = 0; i < accountList.Count; i++)
                    {
                        IHashObject data = accountList[i];
                        // parid is set to 03 so each account's data names node 03 as its parent,
                        // matching the typeid given to node 03.
                        data["parid"] = "03";
                        // Only the first account starts checked; with no accounts, node 03 is
                        // still added with no children.
                        data["checklist"] = i == 0 ? true : false;

                        TreeNodeData node = new TreeNodeData();
                        node.Data = data;
                        node.Text = data["fullname"].ToString();
                        node3.AddChild(node);             
                    }
                    root.AddChild(node3);
                }
            }
            else
            {
                IHashObjectList accountList = new HashObjectList();

                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {
                    accountList = dbHelper.Select("select FullName,TypeId FROM Ac_Account WHERE StypeId='00000' AND ParId='00000' order by TypeId");
                }

                for (int i = 0; i < accountList.Count; i++)
                {
                    IHashObject data = accountList[i];
                    // As above, only the first account starts checked; an empty query leaves the
                    // root with no children.
                    data["checklist"] = i == 0 ? true : false;

                    TreeNodeData node = new TreeNodeData();
                    node.Data = data;
                    node.Text = data["fullname"].ToString();
                    root.AddChild(node);
                }
            }
            return root; 
        }

        [WebMethod]
        public IHashObject doSaveFormula(IHashObject par)
        {
            IHashObject returnVal = new HashObject();
            try
            {
                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {
                    dbHelper.AddParameter("@STypeId", par.GetValue<string>("stypeid"));
                    dbHelper.AddParameter("@IsEditAll", par.GetValue<string>("iseditall"));
                    dbHelper.AddParameter("@FormulaType", par.GetValue<string>("formulatype"));
                    dbHelper.AddParameter("@ItemId", par.GetValue<string>("itemid"));
                    dbHelper.AddParameter("@ReportType", par.GetValue<string>("reporttype"));
                    dbHelper.AddParameter("@Formula", par.GetValue<string>("formula"));
                    dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                    dbHelper.AddParameter("@isPar", par.GetValue<bool>("ispar", false));                
                    int g = dbHelper.ExecuteReturnValueProcedure("Gp_EditFinancialFormula");
                    if (g == 1)
                        returnVal["type"] = "ok";
                }
            }
            catch (Exception ex)
            {
                returnVal["type"] = "error";
                returnVal["message"] = ex.Message;
            }
            return returnVal;
        }
    }

    [Serializable]
    public class ThreeFinancialFormulaEditDataSource : XWDbPagerDataSource
    {
        public ThreeFinancialFormulaEditDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        /// <summary>
        /// Same query as GetItemList but with IsSumItem 0, giving the paged rows instead of the
        /// summary rows.
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@STypeId", queryParams.GetValue<string>("stypeid", UserInfo.StypeID));
            dbHelper.AddParameter("@ParId", queryParams.GetValue<string>("parid", "00000"));
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            dbHelper.AddParameter("@Filter", queryParams.GetValue<string>("filter", ""));
            dbHelper.AddParameter("@ReportType", queryParams.GetValue<int>("reporttype"));
            dbHelper.AddParameter("@IsSumItem", 0);
            dbHelper.AddParameter("@ItemId", queryParams.GetValue<int>("itemid"));
            return dbHelper.ExecuteProcedure("Web_QueryFormulaAccount");
        }
    }
}
