/*
 * Serves a page that moves base-data records under a new parent node. Initialize reads dbname,
 * parid and t, builds column captions, and creates two paged sources over GP_MoveDataSource.
 * Before saving, the client can ask whether any employee being moved is currently in use
 * (Getsonid, FindIfHaveData). It can also look up the selected records (removeBaseType). Save
 * hands off to DataTransHelper. That helper checks branch consistency for stock moves, runs the
 * move procedure for every id in one transaction, clears matching profile caches, and invalidates
 * system and user caches on success and on failure.
 */
using System;
using System.Data;
using System.Web;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
///<summary>
///基础资料搬移Ktype权限服务
///</summary>
namespace CarpaServer.Service
{
    public class DataTransfer_KtypeService : PageService
    {
        [Serializable]
        public class DataTransterQueryParams
        {
            public string dbName;
            public string parID;
            public string t;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal. For example,
        /// O'Brien becomes O''Brien, and null becomes an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Wraps a name in brackets and doubles any closing bracket. For example, a]b becomes
        /// [a]]b], and null becomes [].
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        public override void Initialize()
        {
            base.Initialize();
            // The caption for dbname and parid is the shared prefix of the number and name column
            // headers.
            string caption = ServiceUtils.GetColumnCaption(PageParams["dbname"].ToString(),PageParams["parid"].ToString());
            Context["numCaption"] = caption + "编号";
            Context["nameCaption"] = caption + "名称";
            Context["dbname"] = PageParams["dbname"];
            DataTransterQueryParams queryParams = new DataTransterQueryParams();
            queryParams.dbName = PageParams["dbname"].ToString();
            queryParams.parID = PageParams["parid"].ToString();
            queryParams.t = PageParams["t"].ToString();
             
            // The source and target lists are separate instances built on the same page
            // parameters, so they run the same procedure.
            Context["transDataSourse"] = new DataTransferDataSource(PageParams);
            Context["targetDataSourse"] = new DataTransferDataSource(PageParams);
            Context["sysCount"] = 5;
        }
        /// <summary>
        /// 在职工可调动系统的情况下,获取该节点的子节点到该节点路径上的所有节点
        /// </summary>
         [WebMethod]
         [NeedSyncProxy]
        public string Getsonid(string id, string typeName)
        {
            string val = string.Empty;
            // Only employees are checked, and the type name is compared ignoring case. Any other
            // type returns an empty string at once.
            if (typeName.ToLower() == "EMPLOYEE".ToLower())
            {
                CarpaServer.IMServer.IMNoSocketServer server = new CarpaServer.IMServer.IMNoSocketServer();
                IHashObject obj1 = new HashObject();
                // obj1 carries the data-operate connection string. UserID is overwritten on each
                // row before VaildUser is called.
                obj1.Add("connectionString", UserInfo.DataOperateServerConnectionString);
                using (DbHelper dbh = AppUtils.CreateDbHelper())
                {
                    string safeId = EscapeSql(id);
                    // Selects every employee whose typeId begins with id, excluding id itself. For
                    // example, id 00001 matches 0000100002 but not 00001.
                    DataTable  dt = dbh.ExecuteSQL(string.Format("SELECT typeId,fullname FROM  employee WHERE typeId LIKE '{0}%' AND typeId <> '{1}'", safeId, safeId));
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        obj1["UserID"] = dt.Rows[i]["typeId"];
                        // Stops at the first employee for whom VaildUser is true and returns a
                        // message naming them. Later rows are not checked.
                        if(server.VaildUser(obj1))
                        {
                            val = "该节点的子节点 【" + dt.Rows[i]["fullname"] + "】 职员目前正在使用此系统，将不能搬移！";
                            return val;
                        }
                    }
                }
            }
            // An empty string means no blocking employee was found.
            return val;
        }
         [WebMethod]
         [NeedSyncProxy]
        public IHashObjectList removeBaseType(string valueList,string tablename)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
               // Returns distinct id, UserCode and FullName for the ids in a comma-separated list.
               // f_split drops blank items, so a trailing comma is harmless. The id column is
               // ntypeId for ac_items (any case) and typeId otherwise. The table name is
               // bracket-quoted and the list escaped.
               return dbHelper.Select(string.Format("SELECT DISTINCT {2},UserCode,FullName FROM {0} WHERE {2} IN (SELECT a FROM  dbo.f_split('{1}',',') WHERE isnull(a,'')<>'')", QuoteName(tablename), EscapeSql(valueList), tablename.ToLower() == "ac_items" ? "ntypeId" : "typeId"));
            }
        }

         [WebMethod]

        [NeedSyncProxy]
        public IHashObject FindIfHaveData(string dbname, string[] arrayValue, string[] arrayName)
        {
            // arrayValue and arrayName are read in parallel by index. Empty values are skipped and
            // not counted.
            IHashObject obj = new HashObject();
            int selectedCount = 0;
            string valueList = string.Empty;
            string fullname = string.Empty;
            string hint = string.Empty;
            CarpaServer.IMServer.IMNoSocketServer server = new CarpaServer.IMServer.IMNoSocketServer();
            IHashObject obj1=new HashObject();
            obj1.Add("connectionString", UserInfo.DataOperateServerConnectionString);
            for (int i = 0; i < arrayValue.Length; i++)
            {
                if (arrayValue[i] != "")
                {
                    // For employees, the first in-use value returns an object holding only imMsg,
                    // with no valueList or selectedCount.
                    if (dbname.ToLower() == "EMPLOYEE".ToLower())
                    {
                        obj1["UserID"] = arrayValue[i];
                        if (server.VaildUser(obj1))
                        {
                            fullname = "【" + arrayName[i] + "】 职员目前正在使用此系统，将不能搬移！";
                            obj.Add("imMsg",fullname);
                            return obj;
                        }
                    }
                    // Builds the list with a trailing comma. For example, ["a","","b"] gives
                    // "a,b," with selectedCount 2.
                    valueList = valueList + arrayValue[i] + ",";
                    selectedCount++;
                }
            }
            obj.Add("valueList", valueList);
            obj.Add("selectedCount", selectedCount);
            return obj;
        }

         [WebMethod]
        public int Save(HashObject data)
        {
            // The DbHelper is disposed as soon as the helper's Save returns.
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                DataTransHelper helper = new DataTransHelper(dbHelper);
                return helper.Save(data);
            }
        }

        [Serializable]
        public class DataTransferDataSource : XWDbPagerDataSource
        {
            /// <summary>
            /// The page parameter object itself becomes queryParams, so it must hold dbname, parid
            /// and t.
            /// </summary>
            public DataTransferDataSource(IHashObject param)
                : base(UserInfo.DataOperateServerConnectionString)
            {
                queryParams = param;
            }

            protected override DataTable DoQuery(DbHelper dbHelper)
            {
                dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                dbHelper.AddParameter("@DBName", queryParams["dbname"]);
                dbHelper.AddParameter("@ParID", queryParams["parid"]);
                DataTable dt= dbHelper.ExecuteProcedure("GP_MoveDataSource");
                int count = dt.Rows.Count;
                // t must parse as an integer. Above 11 the rows are returned unchanged. Otherwise,
                // name suffixes are added below.
                int t = int.Parse(queryParams["t"].ToString());
                if (t > 11)
                {
                    return dt;
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        // Requires a non-null boolean deleted column. Deleted rows get the stopped
                        // suffix.
                        if ((bool)dt.Rows[i]["deleted"])
                        {
                            dt.Rows[i]["fullname"] = dt.Rows[i]["fullname"].ToString() + "【已停用】";
                        }
                        else
                        {
                            // The stop-purchase suffix is added only when t is 1, the row is not
                            // deleted, and stopbuy reads "1". For example, "A" becomes "A【已停止采购】".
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
        }

        public class DataTransHelper
        {
            /// <summary>
            /// A borrowed DbHelper whose lifetime belongs to the caller.
            /// </summary>
            DbHelper dbHelper;
            public DataTransHelper(DbHelper dbHelper)
            {
                this.dbHelper = dbHelper;
            }

            public int Save(IHashObject data)
            {
                // Each comma-separated entry becomes one move.
                string[] typeIDs = data["typeIDs"].ToString().Split(',');
                int ret = 0;
                //当有搬移动作时,判断搬移目标层和搬移源分支机构是否一致
                if (data.GetValue<string>("dbname", "")== "stock" && data.GetValue<string>("parid","") != "00000")
                {
                    string sfullName, tfullName;
                    DataRow rowReaFromCom, rowReaToCom;
                    DataTable dt = new DataTable();
                    for (int i = 0; i < typeIDs.Length; i++)
                    {
                        // Fetches the source stock's STypeid, its own name and its branch name.
                        sfullName = @"SELECT a.STypeid,a.FullName,b.FullName as SFullName 
                                                    FROM Stock a INNER JOIN Stype b ON a.STypeid=b.typeid 
                                                    WHERE a.typeid='" + EscapeSql(typeIDs[i].ToString()) + @"'";
                        // Fetches the target parent's STypeid and branch name. This does not
                        // depend on the loop index.
                        tfullName = @"SELECT a.STypeid,b.FullName as SFullName 
                                                FROM Stock a INNER JOIN Stype b ON a.STypeid=b.typeid 
                                                WHERE a.typeid='" + EscapeSql(data.GetValue<string>("parid", "")) + @"'";
                        rowReaFromCom = dbHelper.ExecuteFirstRowSQL(sfullName);
                        rowReaToCom = dbHelper.ExecuteFirstRowSQL(tfullName);
                        // When either lookup finds no row, that id skips the check but is still
                        // moved later.
                        if (rowReaFromCom == null)//父节点类型为仓库时
                        {
                            continue;
                        }
                        else
                            if (rowReaToCom == null)//转入店无分支机构
                            {
                                continue;
                            }
                        // A different STypeid throws before the transaction starts, so no id is
                        // moved.
                        if (rowReaFromCom[0].ToString() != rowReaToCom[0].ToString())
                        {
                            throw new Exception("搬移仓库[" + rowReaFromCom[1].ToString() + "]的分支机构[" + rowReaFromCom[2].ToString() + "]与目标层仓库的分支机构[" + rowReaToCom[1].ToString() + "]不一致,不能搬移!");
                        }
                    }
                }
                
                try
                {
                    // All ids move in one transaction, and parameters are added again for each
                    // procedure call.
                    this.dbHelper.BeginTransaction();
                    for (int i = 0; i < typeIDs.Length; i++)
                    {
                        this.dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                        this.dbHelper.AddParameter("@DBName", data["dbname"]);
                        this.dbHelper.AddParameter("@ParID", data["parid"]);
                        this.dbHelper.AddParameter("@TypeID", typeIDs[i]);
                        this.dbHelper.AddOutputParameter("@TypeIDnew", "");
                        IHashObject dbParams;
                        // AC_ITEMS (any case) uses its own procedure, and every other dbname uses
                        // GP_MoveDataSave.
                        string sGetDataSourceStoreName = data.GetValue<string>("dbname").ToUpper() == "AC_ITEMS" ? "GP_MoveDataSaveForAcItems" : "GP_MoveDataSave";
                        ret = this.dbHelper.ExecuteOutputParameterProcedureAndReturnValue(sGetDataSourceStoreName, out dbParams);
                        // A negative return throws into the catch block, which rolls back the
                        // whole batch.
                        if (ret < 0)
                        {
                            throw new Exception();
                        }
                    }
                    this.dbHelper.CommitTransaction();
                    // ret holds only the last id's return value. When it is 0, DeleteSuperInfo
                    // runs for the parent and dbname.
                    if (ret == 0)
                    {
                        CarpaServer.WdShop.WDAppUtils.DeleteSuperInfo(data.GetValue<string>("parid", ""), data.GetValue<string>("dbname", ""));
                    }
                    // Matched case-sensitively. QP_RepairSetMeal and unlisted names clear no
                    // profile cache here.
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
                        case "QP_RepairSetMeal":
                            break;
                    }
                    return ret;
                }
                catch (Exception ex)
                {
                    this.dbHelper.RollbackTransaction();
                    // CheckError is given whether ret is not positive, plus the exception message.
                    // If it returns, ret is returned.
                    CarpaServer.BaseUtils.CheckError(ret <= 0, ex.Message);
                    return ret;
                }
                finally
                {
                    // Runs after success and failure alike, so these five caches are always
                    // invalidated.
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
