/*
 * Supports a page that moves records of a chosen base-info table under a new parent node.
 * Initialize puts column captions and two paged data sources into the page context, and each data
 * source calls GP_MoveDataSource and tags the names of stopped rows. Before a move, Getsonid and
 * FindIfHaveData reject any employee that VaildUser reports as using the system, and
 * FindIfHaveData also builds a comma list of the picked IDs, which removeBaseType can look up
 * again. Save hands the request to DataTransHelper, which checks that stock branches match, runs
 * the move procedure for each ID in one transaction, and then clears caches.
 */
using System;
using System.Linq;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Data;
using CarpaServer.WdShop;
using CarpaServer.IMServer;
using Carpa.XiWa.Web;
using CarpaServer.QP.Base;

namespace CarpaServer.Service
{
    public class DataTransfer_AreaService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            // ServiceUtils supplies the caption for the selected table and parent, and the page
            // uses it as the "<caption>编号" and "<caption>名称" column headers. dbname, parid and t
            // are each read with ToString, so all three must be present and non-null.
            string columnCaption = ServiceUtils.GetColumnCaption(PageParams["dbname"].ToString(), PageParams["parid"].ToString());
            this.Context["numCaption"] = columnCaption + "编号";
            this.Context["nameCaption"] = columnCaption + "名称";
            this.Context["dbname"] = PageParams["dbname"];
            DataTransterQueryParams queryParams = new DataTransterQueryParams();
            queryParams.dbName = PageParams["dbname"].ToString();
            queryParams.parID = PageParams["parid"].ToString();
            queryParams.t = PageParams["t"].ToString();
            // Source and target lists are separate instances built from the same PageParams, so
            // both run the same procedure with the same dbname and parid.
            this.Context["transDataSourse"] = new DataTransferDataSource(PageParams);
            this.Context["targetDataSourse"] = new DataTransferDataSource(PageParams);
            this.Context["sysCount"] = 5;
            
        }
        /// <summary>
        /// 检查传入id的节点下的子节点职员是否正在使用系统
        /// </summary>
        [WebMethod]
        [NeedSyncProxy]
        public string Getsonid(string id,string typeName)
        {
            // An empty string means nothing blocks the move; otherwise the message names the first
            // child employee found online. For any typeName other than employee (compared
            // case-insensitively) the method returns empty without a query.
            string msg = string.Empty;
            if (typeName.ToLower()=="EMPLOYEE".ToLower())
            {
                IMNoSocketServer aa = new IMNoSocketServer();
                IHashObject queryParams2 = new HashObject();
                queryParams2["connectionString"] = UserInfo.ConnectionString;
                using (DbHelper helper = AppUtils.CreateDbHelper())
                {
                    helper.AddParameter("@id", id ?? "");
                    // The LIKE pattern selects each employee whose typeId starts with id but is
                    // not id itself. For example, id "00001" matches "0000100001" but not "00001".
                    // A null id becomes "", which matches every non-empty typeId.
                    DataTable dt= helper.ExecuteSQL("SELECT typeId,fullname FROM  employee WHERE typeId LIKE @id + '%' AND typeId <> @id");
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each child's typeId becomes the UserID passed to VaildUser, with the
                        // session connection string set once above. The loop stops at the first
                        // true result.
                        queryParams2["UserID"] = dt.Rows[i]["typeId"];
                        if (aa.VaildUser(queryParams2))
                        {
                            msg = "该节点的子节点 【" + dt.Rows[i]["fullname"] + "】 职员目前正在使用此系统，将不能搬移！";
                            return msg;
                        }
                    }
                }
                
            }
            return msg;
        }
        /// <summary>
        /// 获取传入值列表对应的记录
        /// </summary>
        [WebMethod]
        [NeedSyncProxy]
        public IHashObjectList removeBaseType(string valueList, string tablename)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@valueList", valueList ?? "");
                // The table name is wrapped in brackets with any ] doubled, so it is read as one
                // identifier. The key column is ntypeId for ac_items (case-insensitive) and typeId
                // for every other table.
                string safeTable = "[" + tablename.Replace("]", "]]") + "]";
                // dbo.f_split splits @valueList on commas and blank pieces are dropped, so
                // "001,,002," looks up 001 and 002. DISTINCT keeps one row per key, UserCode and
                // FullName combination.
                IHashObjectList dt = dbHelper.Select(string.Format("SELECT DISTINCT {1},UserCode,FullName FROM {0} WHERE {1} IN (SELECT a FROM  dbo.f_split(@valueList,',') WHERE isnull(a,'')<>'')", safeTable, (tablename.ToLower()=="ac_items"? "ntypeId" : "typeId")));
                return dt;
            }
        }

        [WebMethod]
        [NeedSyncProxy]
        public IHashObject FindIfHaveData(string dbname,string[] arrayValue,string[] arrayName)
        {
            // The result holds either imMsg alone, when an employee is online, or valueList and
            // selectedCount.
            IHashObject ht = new HashObject();
            int selectedCount = 0;
            string valueList = string.Empty;
            string imMsg = string.Empty;
            string imuserMsg=string.Empty;
            IMNoSocketServer aa = new IMNoSocketServer();
            IHashObject queryParams2 = new HashObject();
            // This check uses the data-operate server connection string, not the session one that
            // Getsonid uses.
            queryParams2["connectionString"] = UserInfo.DataOperateServerConnectionString;
            for (int i = 0; i < arrayValue.Length; i++)
            {
                // Empty entries are skipped and not counted. For example, ["01","","02"] gives
                // valueList "01,02," (with a trailing comma) and selectedCount 2. arrayName is
                // read at the same index as arrayValue.
                if (arrayValue[i] != "")
                {
                    // This check runs only when dbname is employee (case-insensitive). The first
                    // online employee returns at once, with no valueList or selectedCount keys.
                    if (dbname.ToLower() == ("EMPLOYEE".ToLower()))
                    {
                        queryParams2["UserID"] = arrayValue[i];
                        if (aa.VaildUser(queryParams2))
                        {
                            imMsg = "【" + arrayName[i] + "】 职员目前正在使用此系统，将不能搬移！";
                            ht.Add("imMsg", imMsg);
                            return ht;
                        }
                    }
                    valueList = valueList + arrayValue[i] + ",";
                    selectedCount++;
                }
            }

            ht.Add("valueList", valueList);
            ht.Add("selectedCount", selectedCount);
            return ht;
        }

        [WebMethod] 
        public int Save(HashObject data)
        {
            // The helper borrows this DbHelper, and the using block disposes it after Save returns
            // or throws.
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                DataTransHelper dataTransHelper = new DataTransHelper(dbHelper);
                return dataTransHelper.Save(data);
            }
        }

        [Serializable]
        public class DataTransterQueryParams
        {
            public string dbName;
            public string parID;
            public string t;
        }


        [Serializable]
        public class DataTransferDataSource : XWDbPagerDataSource
        {
            /// <summary>
            /// Queries go to the data-operate server. The page parameter object is kept as
            /// queryParams and read on every query.
            /// </summary>
            public DataTransferDataSource(IHashObject param)
                : base(UserInfo.DataOperateServerConnectionString)
            {
                this.queryParams = param;
            }

            protected override DataTable DoQuery(DbHelper dbHelper)
            {
                // GP_MoveDataSource gets the current user ID, dbname and parid. The rows it
                // returns are then edited in memory only.
                dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                dbHelper.AddParameter("@DBName", queryParams["dbname"]);
                dbHelper.AddParameter("@ParID", queryParams["parid"]);
                DataTable dt = dbHelper.ExecuteProcedure("GP_MoveDataSource");
                int rowCount = dt.Rows.Count;

                // t must parse as an integer, or int.Parse throws. For values above 11 the rows
                // are returned unchanged.
                int t = int.Parse(queryParams["t"].ToString());
                if (t > 11)
                    return dt;
                for (int i = 0; i < rowCount; i++)
                {

                    // deleted is cast to bool, so it must be a non-null boolean in every row. A
                    // deleted row gets 【已停用】 and no other tag. Only when t is 1 does a live row
                    // with stopbuy "1" get 【已停止采购】; for example, "Cola" with t 1 becomes
                    // "Cola【已停止采购】".
                    if ((bool)dt.Rows[i]["deleted"] == true)
                    {
                        dt.Rows[i]["fullname"] = dt.Rows[i]["fullname"].ToString() + "【已停用】";
                    }
                    else
                    {
                        if (t == 1)
                        {
                            if (dt.Rows[i]["stopbuy"].ToString().Equals("1"))
                                dt.Rows[i]["fullname"] = dt.Rows[i]["fullname"].ToString() + "【已停止采购】";
                        }
                    }
                }
                return dt;
            }
        }
        /// <summary>
        /// Performs the move with a DbHelper owned by the caller; it neither opens nor disposes
        /// that helper.
        /// </summary>
        public class DataTransHelper
        {
            private DbHelper dbHelper;

            public DataTransHelper(DbHelper dbHelper)
            {
                this.dbHelper = dbHelper;
            }
            
            public int Save(IHashObject data)
            {
                // Split keeps empty entries, so "a,b," gives three IDs, the last one empty, and
                // each of them goes through the loops below.
                string[] arrayTypeIDs = data["typeIDs"].ToString().Split(',');
                int ret = 0;


                // When stock is moved under a parent other than "00000", every moved warehouse
                // must have the same STypeid branch as the target parent. This check runs before
                // the try and before any transaction begins, so its exception has nothing to roll
                // back and skips the cache clearing in finally.
                if (data.GetValue<string>("dbname","") == "stock"&& data.GetValue<string>("parid","")!= "00000")
                {
                    string sql_S1; string sql_S2;
                    DataRow dr_S2;
                    DataTable dt_Temp = new DataTable();
                    for (int i = 0; i < arrayTypeIDs.Length; i++)
                    {
                        sql_S1 = @"SELECT a.STypeid,a.FullName,b.FullName as SFullName 
                                                    FROM Stock a INNER JOIN Stype b ON a.STypeid=b.typeid 
                                                    WHERE a.typeid=@typeid";

                        sql_S2 = @"SELECT a.STypeid,b.FullName as SFullName 
                                                FROM Stock a INNER JOIN Stype b ON a.STypeid=b.typeid 
                                                WHERE a.typeid=@parid";


                        // Each query has its parameter added just before it runs. If either the
                        // moved warehouse or the parent has no matching row, that ID is skipped
                        // rather than rejected.
                        dbHelper.AddParameter("@typeid", arrayTypeIDs[i].ToString());
                        DataRow dr_S1 = dbHelper.ExecuteFirstRowSQL(sql_S1);
                        dbHelper.AddParameter("@parid", data.GetValue<string>("parid", ""));
                        dr_S2 = dbHelper.ExecuteFirstRowSQL(sql_S2);
                        if (dr_S1 == null) { continue; }
                        if (dr_S2 == null) { continue; }
                        if (dr_S1["STypeid"].ToString() != dr_S2["STypeid"].ToString())
                        {
                            throw new Exception("搬移仓库[" + dr_S1["FullName"].ToString() + "]的分支机构[" + dr_S1["SFullName"].ToString() + "]与目标层仓库的分支机构[" + dr_S2["SFullName"].ToString() + "]不一致,不能搬移!");
                        }
                    }

                    

                }
                

                try
                {
                    // All IDs move inside one transaction, so any exception, including one raised
                    // for a negative return value, rolls back every move made so far.
                    dbHelper.BeginTransaction();
                    for (int i = 0; i < arrayTypeIDs.Length; i++)
                    {
                        dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                        dbHelper.AddParameter("@DBName", data["dbname"]);
                        dbHelper.AddParameter("@ParID", data["parid"]);
                        dbHelper.AddParameter("@TypeID", arrayTypeIDs[i]);
                        dbHelper.AddOutputParameter("@TypeIDnew", "");
                        IHashObject outData = new HashObject();
                        // The comparison uses the upper-cased name, so any casing of ac_items
                        // selects GP_MoveDataSaveForAcItems; every other table uses
                        // GP_MoveDataSave.
                        string proceName = data.GetValue<string>("dbname").ToUpper() == "AC_ITEMS" ? "GP_MoveDataSaveForAcItems" : "GP_MoveDataSave";
                        // ret keeps only the latest ID's return value. A negative value throws an
                        // empty exception so that the catch path rolls back.
                        ret = dbHelper.ExecuteOutputParameterProcedureAndReturnValue(proceName, out outData);
                        if (ret <0)
                        {
                            throw new Exception();
                        }
                    }
                    dbHelper.CommitTransaction();
                    // DeleteSuperInfo runs after the commit only when the last procedure returned
                    // 0, and receives the target parid and dbname.
                    if (ret == 0)
                    {
                        WDAppUtils.DeleteSuperInfo(data.GetValue<string>("parid", ""), data.GetValue<string>("dbname", ""));
                    }
                    // This switch is case-sensitive, unlike the procedure choice: "ac_items"
                    // clears the account caches but "AC_ITEMS" clears none. Each listed table name
                    // maps to the profile cache keys it clears; unlisted names clear nothing here.
                    switch (data["dbname"].ToString())
                    {
                        case "areatype":
                            XWProfileCache.Current.ClearBaseInfoCache("areatype");
                            break;
                        case "ac_items":
                            XWProfileCache.Current.ClearBaseInfoCache("atypeall");
                            XWProfileCache.Current.ClearBaseInfoCache("yh");
                            XWProfileCache.Current.ClearBaseInfoCache("sr");
                            XWProfileCache.Current.ClearBaseInfoCache("fy");
                            XWProfileCache.Current.ClearBaseInfoCache("gdzc");
                             break;
                        case "btype":
                            XWProfileCache.Current.ClearBaseInfoCache("btype");
                            XWProfileCache.Current.ClearBaseInfoCache("jtype");
                            XWProfileCache.Current.ClearBaseInfoCache("gtype");
                            XWProfileCache.Current.ClearBaseInfoCache("gbtype");
                            XWProfileCache.Current.ClearBaseInfoCache("allsettlement");

                            XWProfileCache.Current.ClearBaseInfoCache("csettlement");
                            XWProfileCache.Current.ClearBaseInfoCache("supplier");
                             break;
                        case "department":
                            XWProfileCache.Current.ClearBaseInfoCache("dtype");
                            break;
                        case "employee":
                            XWProfileCache.Current.ClearBaseInfoCache("etype");
                            break;
                        case "ptype":
                            XWProfileCache.Current.ClearBaseInfoCache("ptype");
                            break;
                        case "stock":
                            XWProfileCache.Current.ClearBaseInfoCache("ktype");
                            XWProfileCache.Current.ClearBaseInfoCache("ktype1");
                            XWProfileCache.Current.ClearBaseInfoCache("ktype2");
                            break;
                        case "stype":
                            XWProfileCache.Current.ClearBaseInfoCache("stype");
                            break;
                        case "QP_RepairAutoType":
                            XWProfileCache.Current.ClearBaseInfoCache("wctype");
                            break;
                        case "QP_RepairAutoInfo":
                            XWProfileCache.Current.ClearBaseInfoCache("wcitype");
                            break;
                        case "QP_RepairItems":
                            XWProfileCache.Current.ClearBaseInfoCache("witype");
                            break;
                        default:
                            break;

                    }
                        return ret;
                }
                catch (Exception Ex)
                {
                    // After the rollback, the message goes to BaseUtils.CheckError with true. ret
                    // is returned only if that call does not throw, and then holds the value from
                    // the last procedure that ran.
                    dbHelper.RollbackTransaction();
                    BaseUtils.CheckError(true, Ex.Message);
                    return ret;
                }
                finally
                {
                    // This block runs after both success and the catch, so these shared caches are
                    // invalidated whether or not the move was committed.
                    SysData.InvalidateAllCache();
                    SysData1.InvalidateAllCache();
                    UserInfo.InvalidateCache();
                    UserConfig.InvalidateCache();
                    Limit.InvalidateCache();
                }
            }
        }
    }
}
