/*
 * Moves base-data records such as employees, stock locations or account items under a new parent
 * node. Initialize builds column captions and two paged data sources from the dbname, parid and t
 * page parameters. Getsonid and FindIfHaveData refuse a move when IMNoSocketServer.VaildUser
 * reports an affected employee as online, and removeBaseType loads the chosen records. Save passes
 * the dbname, typeIDs and parid hash to DataTransHelper, which checks stock branch consistency,
 * runs one move procedure per id in a single transaction, then clears the matching caches.
 */
using System;
using System.Collections.Generic;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.Web.Core;
using System.Data;
using Carpa.XiWa.Script;
using System.Web;
using CarpaServer.IMServer;
using System.Collections;

namespace CarpaServer.Service
{
    public class DataTransfer_XjzhService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            // dbname and parid must be present and non-null, since ToString is called on both.
            string dataTag = ServiceUtils.GetColumnCaption((PageParams as IDictionary<string, object>)["dbname"].ToString(), (PageParams as IDictionary<string, object>)["parid"].ToString());
            Context["numCaption"] = dataTag + "编号";
            Context["nameCaption"] = dataTag + "名称";

            Context["dbname"] = PageParams["dbname"];

            DataTransterQueryParams dtqp = new DataTransterQueryParams();
            dtqp.dbName = (PageParams as IDictionary<string, object>)["dbname"].ToString();
            dtqp.parID = (PageParams as IDictionary<string, object>)["parid"].ToString();
            dtqp.t = (PageParams as IDictionary<string, object>)["t"].ToString();
            
            // Both sources get the same PageParams, so they start out running the same
            // GP_MoveDataSource query.
            Context["transDataSourse"] = new DataTransferDataSource(PageParams);
            Context["targetDataSourse"] = new DataTransferDataSource(PageParams);
            Context["sysCount"] = 5;

        }

        [NeedSyncProxy]
        [WebMethod]
        public string Getsonid(string id, string typeName)
        {
            string message = string.Empty;
            if (typeName.ToLower() == "employee")
            {
                IMNoSocketServer IM = new IMNoSocketServer();
                IHashObject bodyData = new HashObject();
                (bodyData as IDictionary<string, object>)["connectionString"] = UserInfo.ConnectionString;
                using (DbHelper db = AppUtils.CreateDbHelper())
                {
                    // A null id becomes empty, so the LIKE pattern is '%' and every employee with
                    // a non-empty typeId is checked.
                    db.AddParameter("@TypeId", id ?? string.Empty);
                    // For example, id "001" matches "001002" but not "001" itself or "002".
                    System.Data.DataTable Ldt = db.ExecuteSQL("SELECT typeId,fullname FROM  employee WHERE typeId LIKE @TypeId + '%' AND typeId <> @TypeId");
                    for (int i = 0; i < Ldt.Rows.Count; i++)
                    {
                        (bodyData as IDictionary<string, object>)["UserID"] = Ldt.Rows[i]["typeId"];             
                        if (IM.VaildUser(bodyData))
                        {
                            message = "该节点的子节点 【" + Ldt.Rows[i]["fullname"] + "】 职员目前正在使用此系统，将不能搬移！";
                            return message;
                        }
                    }

                }
            }
            return message;
        }

        /// <summary>
        /// 浏览窗口搬移的人员中是否设置了子公司，有的话该人员不能搬移
        /// </summary>
        [NeedSyncProxy]
        [WebMethod]
        public IHashObjectList removeBaseType(string valueList, string tablename)
        {
            // Looks up the records whose key appears in the comma-separated valueList. Empty
            // f_split entries are dropped and DISTINCT removes duplicates, so "a,,b,a," yields
            // rows for a and b.
            using (DbHelper dbr = AppUtils.CreateDbHelper())
            {
                dbr.AddParameter("@ValueList", valueList ?? string.Empty);
                // The table name is wrapped in brackets with any ']' doubled; ac_items is keyed by
                // ntypeId and every other table by typeId.
                IHashObjectList Dt = dbr.Select(String.Format("SELECT DISTINCT {1},UserCode,FullName FROM [{0}] WHERE {1} IN (SELECT a FROM  dbo.f_split(@ValueList,',') WHERE isnull(a,'')<>'')", tablename.Replace("]", "]]"), tablename.ToLower() == "ac_items" ? "ntypeId" : "typeId"));
                return Dt;
            }
        }

        /// <summary>
        /// 查找源区域内部是否存在可以搬移的数据，如没有则不允许main按钮工具条，防止区域没有任何可搬移的内容时，main可用而造成的空搬移。
        /// </summary>
        [WebMethod]
        [NeedSyncProxy ]
        public IHashObject FindIfHaveData(string dbname, string[] arrayValue,string[] arrayName)
        {
            // Returns valueList and selectedCount for the non-empty entries; for example,
            // ["01","","02"] gives "01,02," and 2. The trailing comma matches what
            // removeBaseType's split discards. For employees, the first online entry stops the
            // loop and only imMsg is returned.
            IHashObject result = new HashObject();
            int count = 0;
            string valueList = string.Empty;
            string message = string.Empty;
            string otherError = string.Empty;
            IMNoSocketServer IM = new IMNoSocketServer();
            IHashObject bodyData = new HashObject();
            (bodyData as IDictionary<string, object>)["connectionString"] = UserInfo.DataOperateServerConnectionString;
            for (int i = 0; i < arrayValue.Length; i++)
            {
                if (arrayValue[i] != "")
                {
                    if (dbname.ToLower() == "employee")
                    {
                        (bodyData as IDictionary<string, object>)["UserID"] = arrayValue[i];
                        if (IM.VaildUser(bodyData))
                        {
                            // arrayName is read at the same index as arrayValue, so it must be at
                            // least as long.
                            message = "【" + arrayName[i] + "】 职员目前正在使用此系统，将不能搬移！";
                            result.Add("imMsg", message);
                            return result;
                        }
                    }
                    valueList = valueList + arrayValue[i] + ",";
                    count++;
                }              
            }
            result.Add("valueList", valueList);
            result.Add("selectedCount", count);
            return result;
        }

        [WebMethod]
        public int Save(HashObject data)
        {
            //data的属性有dbname , typeIDs , parid
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                // The helper borrows this DbHelper, which the using block disposes once Save
                // returns.
                DataTransHelper sdh = new DataTransHelper(db);
                return sdh.Save(data);
            }
        }

        #region 历史数据库以下代码已合并至DataTransfer.cs,为了保持一致，已继续保留

        /// <summary>
        /// 基础数据搬移查询过滤条件实体
        /// </summary>
        [Serializable]
        public class DataTransterQueryParams
        {
            public string dbName;//数据库名
            public string parID;//父类编号
            public string t;//类型编码
        }
        /// <summary>
        /// 数据实体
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
            /// Fetches the rows under ParID from GP_MoveDataSource and, unless t is above 11, tags
            /// names in place. Deleted rows get the 【已停用】 (disabled) suffix. When t is 1,
            /// non-deleted rows whose stopbuy is "1" get 【已停止采购】 (purchasing stopped).
            /// </summary>
            protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
            {
                dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                dbHelper.AddParameter("@DBName", queryParams["dbname"]);
                dbHelper.AddParameter("@ParID", queryParams["parid"]);
                DataTable tb = dbHelper.ExecuteProcedure("GP_MoveDataSource");
                int rowTotal = tb.Rows.Count;
                // t must parse as an integer, otherwise int.Parse throws.
                int nodeModel = int.Parse(queryParams["t"].ToString());
                if (nodeModel > 11) { return tb; }
                for (int i = 0; i < rowTotal; i++)
                {
                    // The deleted column must hold a non-null bool for this cast; a deleted row
                    // never gets the purchasing suffix as well.
                    if ((bool)tb.Rows[i]["deleted"])
                    {
                        tb.Rows[i]["fullname"] = tb.Rows[i]["fullname"].ToString() + "【已停用】";
                    }
                    else if (nodeModel == 1)
                    { if (tb.Rows[i]["stopbuy"].ToString().Equals("1")) tb.Rows[i]["fullname"] = tb.Rows[i]["fullname"].ToString() + "【已停止采购】"; }
                }
                return tb;
            }

        }
        #endregion

        /// <summary>
        /// Runs a move against a DbHelper owned by the caller and never disposes it.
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
                // Ids are split on commas without dropping empties, so "01,02," gives a third,
                // empty id that also goes through the loops.
                string[] strTypeId = data["typeIDs"].ToString().Split(',');

                int returnValue = 0;//执行存储过程返回的值


                string sqlT;//目标搬移数据查询
                string sqlS;//源搬移数据查询


                // Stock moves whose parid is not "00000" must keep each moved stock in the same
                // branch (STypeid) as the target parent. A mismatch throws here, before the
                // transaction starts, so nothing is written, the catch and finally below are not
                // reached and no cache is cleared. Ids whose source or target row is missing are
                // skipped.
                if (data.GetValue<string>("dbname", "") == "stock" && data.GetValue<string>("parid", "") != "00000")
                {
                    DataTable dt = new DataTable();
                    for (int i = 0; i < strTypeId.Length; i++)
                    {

                        sqlS = "SELECT a.STypeid,a.FullName,b.FullName as SFullName \r\n                                                    FROM Stock a INNER JOIN Stype b ON a.STypeid=b.typeid \r\n                                                    WHERE a.typeid=@TypeID";
                        sqlT = "SELECT a.STypeid,b.FullName as SFullName \r\n                                                FROM Stock a INNER JOIN Stype b ON a.STypeid=b.typeid \r\n                                                WHERE a.typeid=@ParID";
                        dbHelper.AddParameter("@TypeID", strTypeId[i]);
                        DataRow drS = dbHelper.ExecuteFirstRowSQL(sqlS);
                        dbHelper.AddParameter("@ParID", data.GetValue<string>("parid", ""));
                        // ParID is the target parent's id, so drT describes the node the records
                        // move under.
                        DataRow drT = dbHelper.ExecuteFirstRowSQL(sqlT);
                        if (drS == null) { continue; }
                        if (drT == null) { continue; }
                        if (drS[0].ToString() != drT[0].ToString())
                        {
                            throw new Exception("搬移仓库[" + drS[1].ToString() + "]的分支机构[" + drS[2].ToString() + "]与目标层仓库的分支机构[" + drT[1].ToString() + "]不一致,不能搬移!");
                        }
                    }
                }

                try
                {
                    // All ids move in one transaction, so a failure on any id also rolls back the
                    // earlier ones.
                    dbHelper.BeginTransaction();
                    for (int i = 0; i < strTypeId.Length; i++)
                    {   
                        dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                        dbHelper.AddParameter("@DBName", data["dbname"]);
                        dbHelper.AddParameter("@ParID", data["parid"]);
                        dbHelper.AddParameter("@TypeID", strTypeId[i]);
                        dbHelper.AddOutputParameter("@TypeIDnew", "");

                        IHashObject IHOutput = new HashObject();//存储存储过程输出参数的变量
                        // The procedure is picked case-insensitively, so "ac_items" and "AC_ITEMS"
                        // both use GP_MoveDataSaveForAcItems. A missing dbname makes ToUpper
                        // throw, and the catch handles that like a failed move.
                        string strProcName = data.GetValue<string>("dbname").ToUpper() == "AC_ITEMS" ? "GP_MoveDataSaveForAcItems" : "GP_MoveDataSave";

                        returnValue = dbHelper.ExecuteOutputParameterProcedureAndReturnValue(strProcName, out IHOutput);

                        // A negative return from the procedure throws, so the catch rolls back
                        // every id.
                        if (returnValue < 0)
                        {
                            throw new Exception();
                        }

                    }
                    dbHelper.CommitTransaction();

                    // returnValue holds only the last id's result, so this runs when the final
                    // move returned 0.
                    if (returnValue == 0)
                    {  
                        WdShop.WDAppUtils.DeleteSuperInfo(data.GetValue<string>("parid", ""), data.GetValue<string>("dbname", ""));  
                    }

                    // Unlike the procedure choice, this match is case-sensitive: "AC_ITEMS" clears
                    // none of these caches, and QP_RepairSetMeal also clears none.
                    switch ((data as IDictionary<string, object>)["dbname"].ToString())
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

                    return returnValue;
                }
                catch (Exception err)
                {
                    // A negative return throws an Exception with no message, so CheckError
                    // receives the default .NET text "Exception of type 'System.Exception' was
                    // thrown." The return below is reached only if CheckError returns.
                    dbHelper.RollbackTransaction();
                    BaseUtils.CheckError(true, err.Message);

                    return returnValue;
                }
                finally
                {
                    // Runs after either commit or rollback and clears the base-data, user, config
                    // and limit caches whatever the outcome.
                    SysData.InvalidateAllCache();//R2基础数据缓存清空
                    SysData1.InvalidateAllCache();//R1基础数据缓存清空

                    UserInfo.InvalidateCache();
                    UserConfig.InvalidateCache();
                    Limit.InvalidateCache();
                }
            }
        }
    }
}
