/*
 * Moves the selected records of the table named by dbname so they sit under the record given by
 * parid. Initialize publishes column captions and two paged sources that list candidates through
 * GP_MoveDataSource. FindIfHaveData turns the chosen values into a comma list, Getsonid and
 * FindIfHaveData report employees for which IMNoSocketServer.VaildUser returns true, and
 * removeBaseType looks the listed IDs up again. Save lends a new DbHelper to DataTransHelper,
 * which checks stock branches, runs one move procedure per ID in a single transaction and then
 * clears the caches that depend on the moved table.
 */
using System;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.WdShop;
using System.Web.Security;
using CarpaServer.IMServer;
using System.Data;

namespace CarpaServer.Service
{
    public class DataTransfer_GdzcService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            // The caption is appended with 编号 and 名称 to head the number and name columns, so
            // caption X gives X编号 and X名称.
            string typeName = ServiceUtils.GetColumnCaption(PageParams["dbname"].ToString(), PageParams["parid"].ToString());
            Context["numCaption"] = typeName + "编号";
            Context["nameCaption"] = typeName + "名称";
            Context["dbname"] = PageParams["dbname"];

            // Reads dbname, parid and t with ToString, so all three page parameters have to be
            // present for the page to open.
            DataTransterQueryParams dtQtsrparams = new DataTransterQueryParams();
            dtQtsrparams.dbName = PageParams["dbname"].ToString();
            dtQtsrparams.parID = PageParams["parid"].ToString();
            dtQtsrparams.t = PageParams["t"].ToString();

            // Two distinct source objects are built over the same PageParams, so both run the same
            // GP_MoveDataSource call.
            Context["transDataSourse"] = new DataTransferDataSource(PageParams);
            Context["targetDataSourse"] = new DataTransferDataSource(PageParams);
            Context["sysCount"] = 5;
        }

        /// <summary>
        /// Only for typeName employee, compared in any case: scans employees whose typeId starts
        /// with id but is not id itself, so id 0001 checks 000101 but not 0001, and returns a
        /// message naming the first one for which VaildUser returns true; otherwise returns the
        /// empty string.
        /// </summary>
        [Carpa.Web.Ajax.NeedSyncProxy]
        [WebMethod]
        public string Getsonid(string id, string typeName)
        {
            string msg = string.Empty;
            if (typeName.ToLower() == "EMPLOYEE".ToLower())
            {
                IMNoSocketServer imServer = new IMNoSocketServer();
                IHashObject data = new HashObject();
                data["connectionString"] = UserInfo.ConnectionString;
                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {
                    dbHelper.AddParameter("@id", id);
                    DataTable dt = dbHelper.ExecuteSQL("SELECT typeId,fullname FROM  employee WHERE typeId like @id + '%' and typeId <> @id");
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        data["UserID"] = dt.Rows[i]["typeId"];
                        if (imServer.VaildUser(data))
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
        /// Returns distinct id, UserCode and FullName rows from tablename for the IDs in the comma
        /// list valueList; the id column is ntypeId for ac_items in any case and typeId otherwise.
        /// The table name is bracketed with ] doubled, and empty or null pieces from dbo.f_split
        /// are filtered, so a trailing comma adds no match.
        /// </summary>
        [Carpa.Web.Ajax.NeedSyncProxy]
        [WebMethod]
        public IHashObjectList removeBaseType(string valueList, string tablename)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@valueList", valueList);
                IHashObjectList fullnamelist = dbHelper.Select(string.Format("SELECT DISTINCT {1},UserCode,FullName FROM [{0}] WHERE {1} IN (SELECT a FROM  dbo.f_split(@valueList,',') WHERE isnull(a,'')<>'')", tablename.Replace("]", "]]"), tablename.ToLower() == "ac_items" ? "ntypeId" : "typeId"));
                return fullnamelist;
            }
        }

        //当datatransfer选择项里有数据时
        [Carpa.Web.Ajax.NeedSyncProxy]
        [WebMethod]
        public IHashObject FindIfHaveData(string dbname, string[] arrayValue, string[] arrayName)
        {
            // Joins the non-empty arrayValue entries into a comma-terminated list and counts them:
            // 01, empty, 03 gives valueList 01,03, and selectedCount 2. For dbname employee each
            // kept value goes to VaildUser first, and the first hit returns only imMsg, named from
            // arrayName at the same index, with no valueList or selectedCount.
            IHashObject result = new HashObject();
            int selectedCount = 0;
            string valueList = string.Empty;
            string msg = string.Empty;
            string typeName = string.Empty;

            IMNoSocketServer imServer = new IMNoSocketServer();
            IHashObject data = new HashObject();
            data["connectionString"] = UserInfo.DataOperateServerConnectionString;

            for (int i = 0; i < arrayValue.Length; i++)
            {
                if (arrayValue[i] != "")
                {
                    //处理职员 当职员正在使用系统时
                    if (dbname.ToLower() == "EMPLOYEE".ToLower())
                    {
                        data["UserID"] = arrayValue[i];
                        if (imServer.VaildUser(data))
                        {
                            msg = "【" + arrayName[i] + "】 职员目前正在使用此系统，将不能搬移！";
                            result.Add("imMsg", msg);
                            return result;
                        }
                    }

                    valueList = valueList + arrayValue[i] + ",";
                    selectedCount = selectedCount + 1;
                }
            }

            result.Add("valueList", valueList);
            result.Add("selectedCount", selectedCount);
            return result;
        }

        /// <summary>
        /// The DbHelper is created and disposed here; DataTransHelper only borrows it, and its
        /// transaction lives on this connection. Returns the last move procedure's return value.
        /// </summary>
        [WebMethod]
        public int Save(HashObject data)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                DataTransHelper handle = new DataTransHelper(dbHelper);
                return handle.Save(data);
            }
        }

        #region 辅助类 Stock 录人容错处理

        [Serializable]
        public class DataTransterQueryParams
        {
            public string dbName;
            public string parID;
            public string t;
        }

        /// <summary>
        /// Grid source on the data-operate server connection; queryParams must hold dbname, parid
        /// and a numeric t.
        /// </summary>
        [Serializable]
        public class DataTransferDataSource : XWDbPagerDataSource
        {
            public DataTransferDataSource(IHashObject param)
                : base(UserInfo.DataOperateServerConnectionString)
            {
                queryParams = param;
            }

            /// <summary>
            /// t is parsed with int.Parse, so a non-numeric value throws. Above 11 the rows return
            /// untouched; otherwise a deleted row gets 【已停用】, and only when t is 1 a non-deleted
            /// row with stopbuy 1 gets 【已停止采购】. With t 1, fullname A, deleted false and stopbuy 1,
            /// the row shows A【已停止采购】; a row never gets both marks.
            /// </summary>
            protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
            {
                dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                dbHelper.AddParameter("@DBName", queryParams["dbname"]);
                dbHelper.AddParameter("@ParID", queryParams["parid"]);
                DataTable dt = dbHelper.ExecuteProcedure("GP_MoveDataSource");

                int i = dt.Rows.Count;
                int t = int.Parse(queryParams["t"].ToString());
                if (t > 11)
                {
                    return dt;
                }
                else
                {

                    for (int j = 0; j < i; j++)
                    {
                        // deleted is cast straight to bool, so the column has to hold a non-null
                        // boolean whenever t is 11 or less.
                        if ((bool)dt.Rows[j]["deleted"])
                        {
                            dt.Rows[j]["fullname"] = dt.Rows[j]["fullname"].ToString() + "【已停用】";
                        }
                        else if (t == 1)//采购停止属性
                        {
                            if (dt.Rows[j]["stopbuy"].ToString().Equals("1")) dt.Rows[j]["fullname"] = dt.Rows[j]["fullname"].ToString() + "【已停止采购】";
                        }
                    }

                    return dt;
                }
            }
        }


        //资料转移帮助类
        public class DataTransHelper
        {

            #region 私有字段
            private DbHelper dbHelper;
            #endregion

            #region 构造函数
            public DataTransHelper(DbHelper dbHelper)
            {
                this.dbHelper = dbHelper;
            }
            #endregion

            #region 保存
            /// <summary>
            /// Splits typeIDs on commas, keeping empty pieces, so 01,02, yields three IDs with an
            /// empty last one, each sent to the move procedure. The stock check runs before the try
            /// block, so its exception starts no transaction and skips the finally invalidation.
            /// </summary>
            public int Save(IHashObject data)
            {
                string[] TypeIDs = data["typeIDs"].ToString().Split(new char[] { ',' });
                int ret = 0;


                #region 转移仓库检查
                // Only for stock moved to a parent other than 00000: each moved stock's Stype must
                // match the target stock's Stype; an ID or target missing from Stock is skipped.
                if (data.GetValue<string>("dbname", "") == "stock" && data.GetValue<string>("parid", "") != "00000")
                {
                    DataTable dtResult = new DataTable();
                    for (int k = 0; k < TypeIDs.Length; k++)
                    {
                        string sql1 = @"SELECT a.STypeid,a.FullName,b.FullName as SFullName 
                                                    FROM Stock a INNER JOIN Stype b ON a.STypeid=b.typeid 
                                                    WHERE a.typeid=@MoveTypeID";
                        string sql2 = @"SELECT a.STypeid,b.FullName as SFullName 
                                                FROM Stock a INNER JOIN Stype b ON a.STypeid=b.typeid 
                                                WHERE a.typeid=@TargetID";

                        dbHelper.AddParameter("@MoveTypeID", TypeIDs[k].ToString());
                        DataRow dt1 = dbHelper.ExecuteFirstRowSQL(sql1);
                        dbHelper.AddParameter("@TargetID", data.GetValue<string>("parid", ""));
                        DataRow dt2 = dbHelper.ExecuteFirstRowSQL(sql2);

                        if (dt1 == null)
                        {
                            continue;
                        }

                        if (dt2 == null)
                        { continue; }

                        // Column 0 is STypeid in both rows; the message names the moved stock, its
                        // Stype and the target's Stype.
                        if (dt1[0].ToString() != dt2[0].ToString())
                        {
                            throw new Exception("搬移仓库[" + dt1[1].ToString() + "]的分支机构[" + dt1[2].ToString() + "]与目标层仓库的分支机构[" + dt2[1].ToString() + "]不一致,不能搬移!");
                        }
                    }
                }
                #endregion

                try
                {
                    // All IDs share one transaction: a negative return or any exception rolls back
                    // every move made so far.
                    dbHelper.BeginTransaction();
                    for (int i = 0; i < TypeIDs.Length; i++)
                    {
                        dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                        dbHelper.AddParameter("@DBName", data["dbname"]);
                        dbHelper.AddParameter("@ParID", data["parid"]);
                        dbHelper.AddParameter("@TypeID", TypeIDs[i]);
                        dbHelper.AddOutputParameter("@TypeIDnew", "");

                        IHashObject h = new HashObject();
                        // dbname is upper-cased here, so ac_items in any case selects
                        // GP_MoveDataSaveForAcItems.
                        string procName = data.GetValue<string>("dbname").ToUpper() == "AC_ITEMS" ? "GP_MoveDataSaveForAcItems" : "GP_MoveDataSave";
                        ret = dbHelper.ExecuteOutputParameterProcedureAndReturnValue(procName, out h);

                        if (ret < 0)
                        {
                            throw new System.Exception();
                        }
                    }
                    dbHelper.CommitTransaction();

                    // ret holds only the last ID's return value: returns 1, 1, 0 delete the super
                    // info of parid, while 0, 0, 1 do not.
                    if (ret == 0)
                    {
                        WDAppUtils.DeleteSuperInfo(data.GetValue<string>("parid", ""), data.GetValue<string>("dbname", ""));
                    }
                    // Exact, case-sensitive match: each listed table clears the base-info caches
                    // that depend on it, QP_RepairSetMeal clears none, and an unlisted dbname, or
                    // AC_ITEMS in upper case, clears nothing here.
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
                catch (System.Exception err)
                {
                    // Undoes the whole loop; ret is the last value a procedure returned, or 0 if
                    // none had.
                    dbHelper.RollbackTransaction();
                    CarpaServer.BaseUtils.CheckError(true, err.Message);
                    return ret;
                }
                finally
                {

                    // Runs after success and failure alike, so these caches are invalidated after
                    // every transaction attempt.
                    SysData.InvalidateAllCache();
                    SysData1.InvalidateAllCache();
                    UserInfo.InvalidateCache();
                    UserConfig.InvalidateCache();
                    Limit.InvalidateCache();
                }

            }
            #endregion
        }
        #endregion

    }
}
