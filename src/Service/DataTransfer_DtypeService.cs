/*
 * Serves the move-to-parent page for base-information records such as departments, employees,
 * units or stock locations. Initialize puts captions and two identical paged sources into the page
 * context, and the web methods check employees online, build id lists, look up codes and names,
 * and save. Save delegates to DataTransHelper, which checks stock branch rules, moves each
 * selected id through a stored procedure inside one transaction, and clears the affected caches.
 */
using Carpa.Web.Ajax;
using System.Collections.Generic;
using System.Data;
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.WdShop;

using CarpaServer.IMServer;
using CarpaServer.QP.Base;

namespace CarpaServer.Service
{
    public class DataTransfer_DtypeService : PageService
    {
        public DataTransfer_DtypeService()
        {
        }

        /// <summary>
        /// 页面初始化
        /// </summary>
        public override void Initialize()
        {
            // PageParams must already hold "dbname" and "parid" here; a missing key makes ToString
            // throw.
            base.Initialize();
            
            //根据数据库名和ＰＡＲＩＤ获得列标题，新标题由“＊＊标题＋”编号”
            string caption = ServiceUtils.GetColumnCaption((PageParams["dbname"]).ToString(), (PageParams["parid"]).ToString());
            // The prefix from GetColumnCaption is suffixed to form the code and name captions;
            // prefix P gives "P编号" and "P名称".
            Context["numCaption"] = caption + "编号";
            Context["nameCaption"] = caption + "名称";
            Context["dbname"] = PageParams["dbname"];

            //传入参数       
            DataTransterQueryParams tParams = new DataTransterQueryParams();
           
            // The filled tParams object is not used after these assignments.
            tParams.dbName = ((IDictionary<string,object>)PageParams)["dbname"].ToString();
            tParams.parID = ((IDictionary<string, object>)PageParams)["parid"].ToString();
            tParams.t = ((IDictionary<string, object>)PageParams)["t"].ToString();
            
            //数据源
            Context["transDataSourse"] = new DataTransferDataSource(PageParams);
            // Both grids query GP_MoveDataSource with the same page parameters.
            Context["targetDataSourse"] = new DataTransferDataSource(PageParams);
            //返回承载系统数量
            Context["sysCount"] = 5;
          
        }

        /// <summary>
        /// 通过ＩＤ获得子节点
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [WebMethod, NeedSyncProxy]
        public string Getsonid(string id, string typeName)
        {
            // An empty string means no descendant employee is online; otherwise the message names
            // the first one found.
            string msg = string.Empty;
            // The check is case-insensitive on typeName and applies only to employee trees.
            if (typeName.ToLower() == "EMPLOYEE".ToLower())
            {

                IMNoSocketServer imServerNoSocket = new IMNoSocketServer();
                IHashObject data = new HashObject();
                // Here the IM check is given the main connection string.
                data["connectionString"] = UserInfo.ConnectionString;
                using (DbHelper dataHelper = AppUtils.CreateDbHelper())
                {
                    dataHelper.AddParameter("@TypeID", id);
                    // Child rows are matched by typeId prefix with the node itself excluded; id
                    // "02" matches "0201" and "020103" but not "02".
                    var result = dataHelper.ExecuteSQL("SELECT typeId,fullname FROM  employee WHERE typeId LIKE @TypeID + '%' AND typeId <> @TypeID");
                    for (int i = 0; i < result.Rows.Count; i++)
                    {
                        data["UserID"] = result.Rows[i]["typeId"];
                        var IsOnline = imServerNoSocket.VaildUser(data);
                        // The first online descendant ends the scan, so at most one name is
                        // reported.
                        if (IsOnline)
                        {
                            msg = "该节点的子节点 【" + result.Rows[i]["fullname"] + "】 职员目前正在使用此系统，将不能搬移！";
                            return msg;
                        }
                    }
                }

            }

            return msg;

        }

        /// <summary>
        /// 根据TYPEID获取名称和编号
        /// </summary>
        /// <param name="valueList"></param>
        /// <returns></returns>
        [NeedSyncProxy, WebMethod]
        public IHashObjectList removeBaseType(string valueList,string tablename)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@ValueList", valueList);
                // The table name is bracketed with "]" doubled, the key column is ntypeId only for
                // "ac_items", and f_split turns the comma list into rows with empty items removed.
                // For "d1,d1,,d2" the DISTINCT query returns one row each for d1 and d2 if they
                // exist.
                IHashObjectList result = dbHelper.Select(string.Format("SELECT DISTINCT {1},UserCode,FullName FROM [{0}] WHERE {1} IN (SELECT a FROM  dbo.f_split(@ValueList,',') WHERE isnull(a,'')<>'')", tablename.Replace("]", "]]"), tablename.ToLower() == "ac_items" ? "ntypeId" : "typeId"));
                return result;
            }
        }
       
        /// <summary>
        /// 检查选中项并拼接编号列表
        /// </summary>
        [WebMethod, NeedSyncProxy]
        public IHashObject FindIfHaveData(string dbname, string[] arrayValue, string[] arrayName)
        {
            // Either only "imMsg" is set, when an employee is online, or "valueList" and
            // "selectedCount" are set together.
            IHashObject data = new HashObject();
            int sum = 0;
            string valList = string.Empty;
            string msg = string.Empty;
            string no = string.Empty;
            IMNoSocketServer imServerNoSocket = new IMNoSocketServer();
            IHashObject myData = new HashObject();
            // In this method the IM check is given the data-operate server connection string.
            myData["connectionString"] = UserInfo.DataOperateServerConnectionString;

            //通过字符串分割数组形成新的字符串
            for (int i = 0; i < arrayValue.Length; i++)
            {
                // Blank values are ignored; arrayName is indexed in step with arrayValue and must
                // have an entry for each i reached.
                if (arrayValue[i] != "")
                {
                    if (dbname.ToLower() == "EMPLOYEE".ToLower())
                    {
                        myData["UserID"] = arrayValue[i];
                        var IsOnline = imServerNoSocket.VaildUser(myData);
                        if (IsOnline)
                        {
                            no = "【" + arrayName[i] + "】 职员目前正在使用此系统，将不能搬移！";
                            data.Add("imMsg", no);
                            // Stops before the list is finished, so the caller receives no
                            // valueList in this case.
                            return data;
                        }

                    }
                    // Each accepted id ends with a comma: ["A","B"] yields "A,B," with
                    // selectedCount 2.
                    valList += arrayValue[i] + ",";
                    sum++;
                }

            }
            data.Add("valueList", valList);
            data.Add("selectedCount", sum);
            return data;
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        [WebMethod]
        public int Save(HashObject data)
        {
            // The helper is created and disposed per call; DataTransHelper only uses it.
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                DataTransHelper dataTransHelper = new DataTransHelper(dbHelper);
                return dataTransHelper.Save(data);
            }

        }

        /// <summary>
        /// 数据转移查询参数
        /// </summary>
        [Serializable]
        public class DataTransterQueryParams
        {
            /// <summary>
            /// Holds the dbname, parid and t values read from the page.
            /// </summary>
            public string dbName;
            public string parID;
            public string t;
        }

        /// <summary>
        /// 数据转移查询对象
        /// </summary>
        [Serializable]
        public class DataTransferDataSource : XWDbPagerDataSource
        {

            /// <summary>
            /// DataTransferDataSource
            /// </summary>
            /// <param name="param"></param>
            public DataTransferDataSource(IHashObject param) : base(UserInfo.DataOperateServerConnectionString)
            {
                // Stores the caller's parameter object; DoQuery later reads "dbname", "parid" and
                // "t" from it.
                queryParams = param;
            }
            /// <summary>
            /// 数据转移查询
            /// </summary>
            /// <param name="dbHelper"></param>
            /// <returns></returns>
            protected override DataTable DoQuery(DbHelper dbHelper)
            {
                // Only operator, dbname and parent id go to the procedure; "t" is used just to
                // post-process names.
                dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                dbHelper.AddParameter("@DBName", queryParams["dbname"]);
                dbHelper.AddParameter("@ParID", queryParams["parid"]);

                DataTable dt = dbHelper.ExecuteProcedure("GP_MoveDataSource");
                int i = dt.Rows.Count;
                // A non-numeric or missing "t" makes int.Parse throw.
                int t = int.Parse(queryParams["t"].ToString());
                // Values of t greater than 11 return the raw rows with no name suffixes.
                if (t > 11)
                {
                    return dt;
                }
                else
                {
                    for (int j = 0; j < i; j++)
                    {
                        // Requires a non-null boolean "deleted" column; a DBNull value makes the
                        // cast throw.
                        if ((bool)dt.Rows[j]["deleted"])//判断是否停用过
                        {
                            // A stopped row is only marked as stopped, because the else branch
                            // holding the stop-purchase check is not reached.
                            dt.Rows[j]["fullname"] = dt.Rows[j]["fullname"].ToString() + "【已停用】";
                        }
                        else
                            if (t == 1)//判断供应商是否停止过采购
                            {
                                // For t = 1 a row whose stopbuy is "1" gets "【已停止采购】" appended;
                                // other t values never look at stopbuy.
                                if (dt.Rows[j]["stopbuy"].ToString().Equals("1"))
                                    dt.Rows[j]["fullname"] = dt.Rows[j]["fullname"].ToString() + "【已停止采购】";
                            }
                    }
                    return dt;
                }
            }
        }

        /// <summary>
        /// 数据搬移保存
        /// </summary>
        public class DataTransHelper
        {
            /// <summary>
            /// Borrowed from the caller, which opens and disposes it.
            /// </summary>
            private DbHelper dbHelper;

            public DataTransHelper(DbHelper dbHelper)
            {
                this.dbHelper = dbHelper;
            }

            /// <summary>
            /// 将选中的基本信息逐条搬移到目标节点
            /// </summary>
            public int Save(IHashObject data)
            {
                // The id list is split on commas with empty pieces kept, so "A,B," gives three
                // entries, the last one empty.
                string[] typeIds = data["typeIDs"].ToString().Split(',');
                int result = 0;
                string dbName = data.GetValue<string>("dbname", "");
                string parId = data.GetValue<string>("parid", "");

                //搬移仓库时检查分支机构是否与目标层一致
                if (dbName == "stock" && parId != "00000")
                {
                    foreach (string typeId in typeIds)
                    {
                        dbHelper.AddParameter("@TypeID", typeId);
                        // The source row provides STypeid, location FullName and branch SFullName,
                        // read below as indexes 0, 1 and 2.
                        DataRow sourceRow = dbHelper.ExecuteFirstRowSQL("SELECT a.STypeid,a.FullName,b.FullName as SFullName FROM Stock a INNER JOIN Stype b ON a.STypeid=b.typeid WHERE a.typeid=@TypeID");
                        dbHelper.AddParameter("@ParID", parId);
                        DataRow targetRow = dbHelper.ExecuteFirstRowSQL("SELECT a.STypeid,b.FullName as SFullName FROM Stock a INNER JOIN Stype b ON a.STypeid=b.typeid WHERE a.typeid=@ParID");
                        // When either row is missing, the comparison is skipped and the id goes on
                        // to the move.
                        if (sourceRow != null && targetRow != null && sourceRow[0].ToString() != targetRow[0].ToString())
                        {
                            // This exception escapes before the try block, so neither rollback nor
                            // the finally invalidation applies.
                            throw new Exception("搬移仓库[" + sourceRow[1].ToString() + "]的分支机构[" + sourceRow[2].ToString() + "]与目标层仓库的分支机构[" + targetRow[1].ToString() + "]不一致,不能搬移!");
                        }
                    }
                }

                try
                {
                    // One transaction covers the moves of every id in this call.
                    dbHelper.BeginTransaction();
                    foreach (string typeId in typeIds)
                    {
                        dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                        dbHelper.AddParameter("@DBName", data["dbname"]);
                        dbHelper.AddParameter("@ParID", data["parid"]);
                        dbHelper.AddParameter("@TypeID", typeId);
                        // The new id comes back as an output parameter in outParams, which is not
                        // read later.
                        dbHelper.AddOutputParameter("@TypeIDnew", "");
                        IHashObject outParams = new HashObject();
                        // Account items are compared case-insensitively and use their own move
                        // procedure.
                        string procName = data.GetValue<string>("dbname").ToUpper() == "AC_ITEMS" ? "GP_MoveDataSaveForAcItems" : "GP_MoveDataSave";
                        result = dbHelper.ExecuteOutputParameterProcedureAndReturnValue(procName, out outParams);
                        // Any negative return code ends the loop and rolls back all moves made so
                        // far.
                        if (result < 0)
                        {
                            throw new Exception();
                        }
                    }
                    dbHelper.CommitTransaction();

                    // Only the last id's return value decides this. A 0 triggers DeleteSuperInfo
                    // for the target parent and dbname once, after the commit.
                    if (result == 0)
                    {
                        WDAppUtils.DeleteSuperInfo(parId, dbName);
                    }

                    //清除对应基本信息缓存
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
                            // No named cache is cleared for this table; only the finally block
                            // applies.
                            break;
                    }
                    return result;
                }
                catch (Exception ex)
                {
                    // Undoes every move of this call, then passes the message to CheckError.
                    dbHelper.RollbackTransaction();
                    BaseUtils.CheckError(true, ex.Message);
                    // Reached only if CheckError returns, and gives back the last stored result.
                    return result;
                }
                finally
                {
                    // Always runs once the try block is entered, whether it commits, rolls back or
                    // returns, so global, user, config and permission caches are dropped.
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
