/*
 * Serves a page that moves records of the table named by dbname beneath the parid node. Initialize
 * builds the caption context and two GP_MoveDataSource pagers. The client-facing methods list
 * descendants or selected IDs; for the employee table they stop at the first one VaildUser
 * reports. Save passes the comma-separated typeIDs to DataTransHelper, which checks stock branches
 * and then runs one move procedure per ID in a single transaction. It then clears the profile
 * caches tied to the table, and its finally block invalidates the shared caches.
 */
using System;
using System.Linq;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using System.Data.SqlClient;
using Carpa;
using CarpaServer.Utils;
using CarpaServer.Service.AC;
using CarpaServer.Model.AC;
using CarpaServer.Model.AC.TB;
using CarpaServer.Service.SM;
using CarpaServer.WdShop;
using CarpaServer.Model.QP.REPAIR.TB;
using CarpaServer.Service.QP;
using CarpaServer.Service.QP.Base;
using CarpaServer.QP.Base;

namespace CarpaServer.Service
{
    public class DataTransfer_GtypeService : PageService
    {
        override public void Initialize()
        {
            base.Initialize();
            // Both dbname and parid page parameters are required to build the caption, which
            // prefixes both the number and the name headings.
            string typeCaption = ServiceUtils.GetColumnCaption(this.PageParams["dbname"].ToString(), this.PageParams["parid"].ToString());
            this.Context["numCaption"] = typeCaption + "编号";
            this.Context["nameCaption"] = typeCaption + "名称";
            this.Context["dbname"] = this.PageParams["dbname"];

            DataTransterQueryParams param = new DataTransterQueryParams();
            param.dbName = this.PageParams["dbname"].ToString();
            param.parID = this.PageParams["parid"].ToString();
            param.t = this.PageParams["t"].ToString();
            // The transfer and target sources share the same PageParams, so they query with
            // identical dbname, parid and t.
            this.Context["transDataSourse"] = new DataTransferDataSource(this.PageParams);
            this.Context["targetDataSourse"] = new DataTransferDataSource(this.PageParams);
            this.Context["sysCount"] = 5;
        }

        #region 获取列表
        
        /// <summary>
        /// Gives an empty string unless typeName equals employee ignoring case and VaildUser
        /// returns true for some descendant; in that case the message names the first such
        /// descendant in query order.
        /// </summary>
        [WebMethod, NeedSyncProxy]
        public string Getsonid(string id, string typeName)
        {
            string imMessage = string.Empty;
            if (typeName.ToLower() == "EMPLOYEE".ToLower())
            {
                IMServer.IMNoSocketServer server = new IMServer.IMNoSocketServer();
                IHashObject param = new HashObject();
                param["connectionString"] = UserInfo.DataOperateServerConnectionString;
                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {

                    // A null id is sent as empty, so the prefix match covers every employee with a
                    // non-empty typeId.
                    dbHelper.AddParameter("@id", id ?? "");
                    // Example: id "0001" selects "00010001" and "00010002" but not "0001" itself,
                    // because of the inequality.
                    DataTable data = dbHelper.ExecuteSQL("SELECT typeId,fullname FROM  employee WHERE typeId LIKE @id + '%' AND typeId <> @id");

                    for (int i = 0; i < data.Rows.Count; i++)
                    {
                        // Only UserID is replaced on each pass; the connection string set above is
                        // kept.
                        param["UserID"] = data.Rows[i]["typeId"];
                        if (server.VaildUser(param))
                        {
                            imMessage = "该节点的子节点 【" + data.Rows[i]["fullname"] + "】 职员目前正在使用此系统，将不能搬移！";
                            return imMessage;
                        }

                    }
                }
            }
            return imMessage;
        }

        /// <summary>
        /// Returns the distinct id, UserCode and FullName of rows whose id is listed in the
        /// comma-separated valueList.
        /// </summary>
        [WebMethod, NeedSyncProxy]
        public IHashObjectList removeBaseType(string valueList, string tablename)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // A null valueList is sent as empty, which produces no parts and so no rows.
                dbHelper.AddParameter("@valueList", valueList ?? "");
                // Doubling ] keeps the bracketed table name a single identifier. The id column is
                // ntypeId for ac_items (case-insensitive) and typeId otherwise. Parts that are
                // empty after the split are filtered, so "7,,8," looks up 7 and 8.
                IHashObjectList dataList = dbHelper.Select(string.Format("SELECT DISTINCT {1},UserCode,FullName FROM [{0}] WHERE {1} IN (SELECT a FROM  dbo.f_split(@valueList,',') WHERE isnull(a,'')<>'')", tablename.Replace("]", "]]"), tablename.ToLower() == "ac_items" ? "ntypeId" : "typeId"));
                return dataList;
            }
        }

        /// <summary>
        /// Builds a comma-terminated list and a count from the non-empty entries of arrayValue. For
        /// the employee table, the first entry that VaildUser reports ends the call with only
        /// imMsg. Example: ["X","Y",""] gives "X,Y," and 2.
        /// </summary>
        [WebMethod, NeedSyncProxy]
        public IHashObject FindIfHaveData(string dbname, string[] arrayValue, string[] arrayName)
        {
            IHashObject param = new HashObject();
            int selectedCount = 0;
            string valueList = string.Empty;
            string imMsg = string.Empty;
            IMServer.IMNoSocketServer server = new IMServer.IMNoSocketServer();
            IHashObject iparam = new HashObject();
            // The in-use check here connects with UserInfo.DataOperateServerConnectionString.
            iparam["connectionString"] = UserInfo.DataOperateServerConnectionString;

            for (int i = 0; i < arrayValue.Length; i++)
            {
                // An empty entry is neither checked nor added to the count.
                if (arrayValue[i] != "")
                {
                    if (dbname.ToLower() == "EMPLOYEE".ToLower())
                    {
                        iparam["UserID"] = arrayValue[i];
                        if (server.VaildUser(iparam))
                        {
                            // arrayName is indexed alongside arrayValue and must be at least as
                            // long; the early result carries imMsg only.
                            imMsg = "【" + arrayName[i] + "】 职员目前正在使用此系统，将不能搬移！";
                            param.Add("imMsg", imMsg);
                            return param;
                        }
                    }

                    // A comma follows every kept value, including the last.
                    valueList = valueList + arrayValue[i] + ",";
                    selectedCount++;


                }
            }

            // With nothing kept, the result holds an empty valueList and a selectedCount of 0.
            param.Add("valueList", valueList);
            param.Add("selectedCount", selectedCount);
            return param;

        }

        #endregion

        //保存
        [WebMethod]
        public int Save(Carpa.Web.Script.HashObject data)
        {
            // The same DbHelper carries the helper's checks and transaction and is disposed when
            // Save finishes or throws.
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                DataTransHelper dataTransHelper = new DataTransHelper(dbHelper);
                return dataTransHelper.Save(data);
            }
        }

        #region 帮助类

        //带出数据类
        [Serializable]
        public class DataTransterQueryParams
        {
            public string dbName;
            public string parID;
            public string t;
        }

        //数据源
        [Serializable]
        public class DataTransferDataSource : XWDbPagerDataSource
        {
            /// <summary>
            /// The source always uses UserInfo.DataOperateServerConnectionString and stores the
            /// full page parameter object as its query parameters.
            /// </summary>
            public DataTransferDataSource(IHashObject param)
                : base(UserInfo.DataOperateServerConnectionString)
            {
                this.queryParams = param;
            }

            /// <summary>
            /// Calls GP_MoveDataSource for the current operator, dbname and parid, then appends
            /// status suffixes to fullname unless t exceeds 11.
            /// </summary>
            protected override DataTable DoQuery(DbHelper dbHelper)
            {
                dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                dbHelper.AddParameter("@DBName", this.queryParams["dbname"]);
                dbHelper.AddParameter("@ParID", this.queryParams["parid"]);
                DataTable data = dbHelper.ExecuteProcedure("GP_MoveDataSource");
                int row = data.Rows.Count;
                // A missing or non-integer t throws at this parse.
                int type=int.Parse(this.queryParams["t"].ToString());

                // Example: t = 15 returns raw rows; t = 1 reaches the loop and can get either
                // suffix.
                if (type > 11)
                {
                    return data;
                }
                for (int i = 0; i < row; i++)
                {
                    // The stopped suffix takes precedence: a deleted row never gets the purchase
                    // suffix as well.
                    if ((bool)data.Rows[i]["deleted"])
                    {
                        data.Rows[i]["fullname"] = data.Rows[i]["fullname"].ToString() + "【已停用】";
                    }
                    else if (type == 1)
                    {
                        // The purchase suffix applies only when t is 1 and stopbuy's text is "1".
                        if (data.Rows[i]["stopbuy"].ToString().Equals("1"))
                            data.Rows[i]["fullname"] = data.Rows[i]["fullname"].ToString() + "【已停止采购】";
                    }
                }
                return data;
            }
        }
        //处理类
        public class DataTransHelper
        {
            /// <summary>
            /// The helper gets this from its caller and does not dispose it; every statement and
            /// the transaction run on it.
            /// </summary>
            private DbHelper dbHelper;

            public DataTransHelper(DbHelper dbHelper)
            {
                this.dbHelper = dbHelper;
            }

            //保存数据
            public int Save(Carpa.Web.Script.IHashObject data)
            {
                //搬移的编号集合
                string[] IDcollecion = data["typeIDs"].ToString().Split(',');

                int resultCode = 0;

                // The check applies only for dbname exactly "stock" and a parid other than
                // "00000". Because it sits outside the try block, a mismatch throws before any
                // write and skips the finally block.
                if (data.GetValue<string>("dbname", "") == "stock" && data.GetValue<string>("parid", "") != "00000")
                {
                    for (int i = 0; i < IDcollecion.Length; ++i)
                    {
                        string SelectSql = @"SELECT a.STypeid,a.FullName,b.FullName as SFullName 
                                                    FROM Stock a INNER JOIN Stype b ON a.STypeid=b.typeid 
                                                    WHERE a.typeid=@TypeID";
                        string SourceSql = @"SELECT a.STypeid,b.FullName as SFullName 
                                                FROM Stock a INNER JOIN Stype b ON a.STypeid=b.typeid 
                                                WHERE a.typeid=@ParID";


                        this.dbHelper.AddParameter("@TypeID", IDcollecion[i]);
                        // When the moved ID has no Stock row, dr is null and the ID is skipped;
                        // the target lookup gives the same row on every pass.
                        DataRow dr = this.dbHelper.ExecuteFirstRowSQL(SelectSql);
                        this.dbHelper.AddParameter("@ParID", data.GetValue<string>("parid", ""));
                        DataRow drSource = this.dbHelper.ExecuteFirstRowSQL(SourceSql);
                        if (dr == null)
                            continue;
                        if (drSource != null)
                        {
                            // The moved stock's STypeid must equal the target's; a target without
                            // a Stock row skips the comparison. Example: "S1" against "S2" throws
                            // with both branch names.
                            if (dr[0].ToString() != drSource[0].ToString())
                            {
                                throw new Exception("搬移仓库[" + dr[1].ToString() + "]的分支机构[" + dr[2].ToString() + "]与目标层仓库的分支机构[" + drSource[1].ToString() + "]不一致,不能搬移!");
                            }
                        }
                    }
                }

                try
                {
                    // One transaction spans every move, so a failure on any ID undoes all of them.
                    this.dbHelper.BeginTransaction();
                    for (int i = 0; i < IDcollecion.Length; ++i)
                    {
                        // The full parameter set, including the @TypeIDnew output, is supplied for
                        // each call.
                        dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                        dbHelper.AddParameter("@DBName", data["dbname"]);
                        dbHelper.AddParameter("@ParID", data["parid"]);
                        dbHelper.AddParameter("@TypeID", IDcollecion[i]);
                        dbHelper.AddOutputParameter("@TypeIDnew", "");
                        IHashObject outputParams = new HashObject();
                        // This test uppercases dbname, so any casing of ac_items selects
                        // GP_MoveDataSaveForAcItems, whereas the cache switch below is
                        // case-sensitive.
                        string procedureName = data.GetValue<string>("dbname").ToUpper() == "AC_ITEMS" ? "GP_MoveDataSaveForAcItems" : "GP_MoveDataSave";
                        resultCode = this.dbHelper.ExecuteOutputParameterProcedureAndReturnValue(procedureName, out outputParams);
                        // Example: with three IDs returning 0, -2 and 0, the second call throws,
                        // the third never runs and the first is rolled back.
                        if (resultCode < 0)
                        {
                            throw new Exception();
                        }
                    }
                    this.dbHelper.CommitTransaction();
                    // Happens only after the commit and only when the final call returned 0.
                    if (resultCode == 0) WDAppUtils.DeleteSuperInfo(data.GetValue<string>("parid", ""), data.GetValue<string>("dbname", ""));

                    #region
                    // Exact, case-sensitive dbname match: each listed table clears its profile
                    // cache entries; QP_RepairSetMeal and any other name clear nothing.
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
                        default:
                            break;
                    }
                    #endregion

                    return resultCode;
                }
                catch (Exception e)
                {
                    // Once the rollback is done, BaseUtils.CheckError receives the message; if it
                    // returns, Save returns the last result code.
                    this.dbHelper.RollbackTransaction();
                    BaseUtils.CheckError(true, e.Message);
                    return resultCode;
                }
                finally
                {
                    // This block follows both the success and the failure path of the try block,
                    // so these caches are invalidated after any attempted transaction.
                    SysData.InvalidateAllCache();
                    SysData1.InvalidateAllCache();
                    UserInfo.InvalidateCache();
                    UserConfig.InvalidateCache();
                    Limit.InvalidateCache();
                }
            }
        }

        #endregion


    }
}
