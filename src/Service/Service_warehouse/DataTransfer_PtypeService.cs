/*
 * Serves a page that moves base-data records, such as products, under a target parent node given
 * by parid. Initialize builds captions from dbname and parid and binds two paged sources over
 * GP_MoveDataSource. The web methods let the caller check for online employees among chosen or
 * descendant records, list code and name rows for a comma list, and save the move. Save delegates
 * to DataTransHelper, which validates the stock branch, moves each id by stored procedure in one
 * transaction, clears caches keyed by dbname, and invalidates the shared system caches in a
 * finally block. The helper can also move a product's picture files from the folder of the old id
 * to the folder of the new id.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.WdShop;

/// <summary>
/// 搬移资料Service
/// </summary>
namespace CarpaServer.Service
{
    public class DataTransfer_PtypeService : PageService
    {
        public override void Initialize()
        {
            // Both dbname and parid must be present in PageParams, because ToString is called on
            // each before the caption lookup. The lookup result is reused for the code and name
            // column captions.
            base.Initialize();
            string numCaption = ServiceUtils.GetColumnCaption(PageParams["dbname"].ToString(), PageParams["parid"].ToString());
            Context["numCaption"] = numCaption + "编号";
            Context["nameCaption"] = numCaption + "名称";
            Context["dbname"] = PageParams["dbname"];
            DataTransterQueryParams queryParam = new DataTransterQueryParams();
            queryParam.dbName = PageParams["dbname"].ToString();
            queryParam.parID = PageParams["parid"].ToString();
            queryParam.t = PageParams["t"].ToString();
            // The two sources share the same PageParams reference and read dbname, parid and t
            // from it when they query, so they return the same rows.
            Context["transDataSourse"] = new DataTransferDataSource(PageParams);
            Context["targetDataSourse"] = new DataTransferDataSource(PageParams);
            Context["sysCount"] = 5;
        }
        /// <summary>
        /// Does anything only when typeName equals employee, ignoring case. It searches employees
        /// whose typeId starts with id, excluding id itself. It returns a message naming the first
        /// one the IM server reports as a logged-in user, and otherwise returns an empty string.
        /// </summary>
        [WebMethod, NeedSyncProxy]
        public string Getsonid(string id, string typeName)
        {
            string str = string.Empty;
            if (typeName.ToLower() == "EMPLOYEE".ToLower())
            {
                CarpaServer.IMServer.IMNoSocketServer nossServer = new CarpaServer.IMServer.IMNoSocketServer();
                IHashObject param = new HashObject();
                // The online check here is given UserInfo.DataOperateServerConnectionString.
                param["connectionString"] = UserInfo.DataOperateServerConnectionString;
                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {
                    dbHelper.AddParameter("@id", id);
                    // Prefix matching gives all descendants at every depth. With id '02', the
                    // typeIds '0201' and '020305' both match.
                    DataTable dtSearch = dbHelper.ExecuteSQL("SELECT typeId,fullname FROM  employee WHERE typeId LIKE @id + '%' AND typeId <> @id");
                    for (int j = 0; j < dtSearch.Rows.Count; j++)
                    {
                        param["UserID"] = dtSearch.Rows[j]["typeId"];
                        if (nossServer.VaildUser(param))
                        {
                            str = "该节点的子节点 【" + dtSearch.Rows[j]["fullname"] + "】 职员目前正在使用此系统，将不能搬移！";
                            return str;
                        }
                    }
                }
            }
            return str;
        }
        /// <summary>
        /// 删除基础资料的对象
        /// </summary>
        /// <param name="valueList"></param>
        /// <param name="tablename"></param>
        /// <returns></returns>
        [NeedSyncProxy, WebMethod]
        public IHashObjectList removeBaseType(string valueList, string tablename)
        {
            // Looks up the distinct id, UserCode and FullName rows of the given table for the ids
            // in valueList. f_split breaks the list in SQL and the filter drops empty entries, so
            // '01,02,' yields rows for '01' and '02' only. The id column is ntypeId for ac_items
            // and typeId for any other table.
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@valueList", valueList);
                IHashObjectList dt = dbHelper.Select(string.Format("SELECT DISTINCT {1},UserCode,FullName FROM {0} WHERE {1} IN (SELECT a FROM  dbo.f_split(@valueList,',') WHERE isnull(a,'')<>'')", QuoteTableName(tablename), tablename.ToLower() == "ac_items" ? "ntypeId" : "typeId"));
                return dt;
            }
        }
        /// <summary>
        /// Brackets the table name for the formatted SQL and doubles each ']' inside it; for
        /// example, 'x]y' becomes '[x]]y]'.
        /// </summary>
        private static string QuoteTableName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }
        /// <summary>
        /// Returns valueList, the non-empty values each followed by a comma, and selectedCount,
        /// their count. For example, ['A','B',''] gives 'A,B,' and 2. For employee, it stops at the
        /// first value the IM server reports online and returns only imMsg, taking the name from
        /// arrayName at the same index.
        /// </summary>
        [NeedSyncProxy, WebMethod]
        public IHashObject FindIfHaveData(string dbname, string[] arrayValue, string[] arrayName)
        {
            IHashObject param2 = new HashObject();
            int r = 0;
            string valueList = string.Empty;
            string imMsg = string.Empty;
            string valid = string.Empty;

            CarpaServer.IMServer.IMNoSocketServer nossServer = new CarpaServer.IMServer.IMNoSocketServer();
            IHashObject param = new HashObject();
            param["connectionString"] = UserInfo.DataOperateServerConnectionString;
            for (int i = 0; i < arrayValue.Length; i++)
            {
                if (arrayValue[i] != "")
                {
                    if (dbname.ToLower() == "EMPLOYEE".ToLower())
                    {
                        // 搬移职员时判断选择的职员中是否有正在使用此系统的用户 

                        param["UserID"] = arrayValue[i];
                        if (nossServer.VaildUser(param))
                        {
                            imMsg = "【" + arrayName[i] + "】 职员目前正在使用此系统，将不能搬移！";
                            param2.Add("imMsg", imMsg);
                            return param2;
                        }
                    }

                    // The comma is appended after every value, so a non-empty list always ends
                    // with a comma.
                    valueList += arrayValue[i] + ",";
                    r++;
                }
            }
            param2.Add("valueList", valueList);
            param2.Add("selectedCount", r);
            return param2;

        }
        /// <summary>
        /// 添加基础资料
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [WebMethod]
        public int Save(HashObject data)
        {
            // The connection lives only for this call; the using block disposes it after
            // DataTransHelper.Save returns or throws.
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                DataTransHelper helper = new DataTransHelper(dbHelper);
                return helper.Save(data);
            }
        }
        /// <summary>
        /// Serializable bag for the dbname, parid and t page values.
        /// </summary>
        [Serializable]
        public class DataTransterQueryParams
        {
            public string dbName;
            public string parID;
            public string t;
        }
        /// <summary>
        /// Serializable paged source whose query is GP_MoveDataSource, filtered by the dbname and
        /// parid held in queryParams.
        /// </summary>
        [Serializable]
        public class DataTransferDataSource : XWDbPagerDataSource
        {
            /// <summary>
            /// The base source is bound to the data-operate server connection string read from
            /// UserInfo at construction.
            /// </summary>
            public DataTransferDataSource(IHashObject param)
                : base(UserInfo.DataOperateServerConnectionString)
            {
                queryParams = param;
            }
            /// <summary>
            /// Queries the candidate rows for the current user, dbname and parid. When t is 11 or
            /// less, it appends status text to fullname: 【已停用】 for deleted rows, or, only when t is
            /// 1, 【已停止采购】 for rows whose stopbuy is '1'. When t is 12 or more, the rows come back
            /// untouched.
            /// </summary>
            protected override DataTable DoQuery(DbHelper dbHelper)
            {
                dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                dbHelper.AddParameter("@DBName", queryParams["dbname"]);
                dbHelper.AddParameter("@ParID", queryParams["parid"]);
                DataTable table = dbHelper.ExecuteProcedure("GP_MoveDataSource");
                int count = table.Rows.Count;
                // t must be an integer string; otherwise int.Parse throws and no table is
                // returned.
                int t = int.Parse(queryParams["t"].ToString());

                if (t > 11)
                {
                    return table;
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        // deleted is cast straight to bool, so it must be a non-null boolean
                        // column. A deleted row never gets the stopbuy suffix, because of the
                        // else-if.
                        if ((bool)table.Rows[i]["deleted"])
                        {
                            table.Rows[i]["fullname"] = table.Rows[i]["fullname"].ToString() + "【已停用】";
                        }
                        else if (t == 1)
                        {
                            string temp = table.Rows[i]["stopbuy"].ToString();
                            if (temp.Equals("1"))
                                table.Rows[i]["fullname"] = table.Rows[i]["fullname"].ToString() + "【已停止采购】";
                        }

                    }
                    return table;
                }
            }
        }
        /// <summary>
        /// Runs the move on a caller-supplied DbHelper, which it stores but never disposes.
        /// </summary>
        public class DataTransHelper
        {
            /// <summary>
            /// Every query, the transaction, the procedure calls and the picture lookup all run on
            /// this one helper.
            /// </summary>
            private DbHelper dbHelper;

            /// <summary>
            /// 添加基础资料
            /// </summary>
            /// <param name="data"></param>
            public DataTransHelper(DbHelper dbHelper)
            {
                this.dbHelper = dbHelper;
            }

            /// <summary>
            /// Needs typeIDs, dbname and parid in data. typeIDs is split on commas, and every
            /// piece, including an empty one, is moved by its own procedure call. The method
            /// returns the last call's return value; for example, 'P1,P2' returning 0 and then 5
            /// gives 5.
            /// </summary>
            public int Save(IHashObject data)
            {
                string[] arrValueList = data["typeIDs"].ToString().Split(',');
                int ret = 0;
                //验证仓库是否跨分支机构
                if ((data.GetValue<string>("dbname", "") == "stock") && data.GetValue<string>("parid", "") != "00000")
                {
                    string strSql = "";
                    string strSqlParID = "";
                    DataTable dtStock = new DataTable();//获取需要搬移仓库的分支机构
                    DataRow drStock;//获取需要搬移仓库的分支机构
                    DataRow drParIDStock;//获取需要目标层仓库的分支机构
                    for (int i = 0; i < arrValueList.Length; i++)
                    {
                        strSql = "SELECT a.STypeid,a.FullName,b.FullName as SFullName \r\n" +
                                "                                                    FROM Stock a INNER JOIN Stype b ON a.STypeid=b.typeid \r\n" +
                                "                                                    WHERE a.typeid=@StockTypeID";
                        strSqlParID = "SELECT a.STypeid,b.FullName as SFullName \r\n" +
                                  "                                                FROM Stock a INNER JOIN Stype b ON a.STypeid=b.typeid \r\n" +
                                  "                                                WHERE a.typeid=@StockParID";

                        dbHelper.AddParameter("@StockTypeID", arrValueList[i].ToString());
                        drStock = dbHelper.ExecuteFirstRowSQL(strSql);
                        dbHelper.AddParameter("@StockParID", data.GetValue<string>("parid", ""));
                        drParIDStock = dbHelper.ExecuteFirstRowSQL(strSqlParID);
                        if (drStock == null)
                        {
                            continue;
                        }
                        else if (drParIDStock == null)
                        {
                            continue;
                        }
                        else if (drStock[0].ToString() == drParIDStock[0].ToString())
                        {
                            continue;
                        }
                        else
                        {
                            // The error names the moved stock (drStock[1]), its STypeid full name
                            // (drStock[2]) and the target's STypeid full name (drParIDStock[1]).
                            // It is thrown outside the try, so the finally cache invalidation does
                            // not run for it.
                            throw new Exception("搬移仓库[" + drStock[1].ToString() + "]的分支机构[" + drStock[2].ToString() + "]与目标层仓库的分支机构[" + drParIDStock[1].ToString() + "]不一致,不能搬移!");
                        }

                    }
                }
                try
                {
                    // One transaction spans all ids, so any failure leaves none of them moved.
                    dbHelper.BeginTransaction();
                    for (int i = 0; i < arrValueList.Length; i++)
                    {
                        dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                        dbHelper.AddParameter("@DBName", data["dbname"]);
                        dbHelper.AddParameter("@ParID", data["parid"]);
                        dbHelper.AddParameter("@TypeID", arrValueList[i]);
                        dbHelper.AddOutputParameter("@TypeIDnew", "");//申明输出参数
                        IHashObject outputParameters = new HashObject();
                        //建立专门搬移AC_items的存储过程
                        string ProcedureName = data.GetValue<string>("dbname").ToUpper() == "AC_ITEMS" ? "GP_MoveDataSaveForAcItems" : "GP_MoveDataSave";
                        ret = dbHelper.ExecuteOutputParameterProcedureAndReturnValue(ProcedureName, out outputParameters);
                        // A negative return aborts the loop and leads to the rollback below. The
                        // thrown exception carries only the default message.
                        if (ret < 0)
                        {
                            throw new Exception();
                        }
                    }
                    dbHelper.CommitTransaction();
                    // Only the final call's return is checked. DeleteSuperInfo runs when that
                    // value is 0, even if an earlier id returned a positive value.
                    if (ret == 0)
                    {
                        WDAppUtils.DeleteSuperInfo(data.GetValue<string>("parid", ""), data.GetValue<string>("dbname", ""));//20130729 追加清除服务器端超市信息缓存
                    }
                    // The match is exact and case-sensitive. For example, 'btype' clears seven
                    // cache keys, including supplier, while an unlisted dbname clears none.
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
                    return ret;
                }
                catch (Exception ex)
                {
                    // Rolls back, then reports the message through CheckError. If that returns,
                    // Save returns ret as it stood: the negative code from the failing id, or 0 if
                    // the failure came earlier.
                    dbHelper.RollbackTransaction();
                    CarpaServer.BaseUtils.CheckError(true, ex.Message);
                    return ret;
                }
                finally
                {

                    // Reached on success and failure alike, once the try has started, so these
                    // caches are invalidated even after a rollback.
                    SysData.InvalidateAllCache();
                    SysData1.InvalidateAllCache();
                    UserInfo.InvalidateCache();
                    UserConfig.InvalidateCache();
                    Limit.InvalidateCache();
                }
            }
            /// <summary>
            /// Moves picture files from data\PTypeImg\&lt;oldTypeID&gt; to
            /// data\PTypeImg\&lt;newTypeID&gt; under the application base directory, creating the
            /// target folder if needed. File names come from the ptype_picture rows of newTypeID,
            /// so those rows must already carry the new id. A file missing from the old folder is
            /// skipped, and File.Move throws if the same file name already exists in the new
            /// folder.
            /// </summary>
            public void MoveImgDirectory(string oldTypeID, string newTypeID)
            {
                DataTable dt = GetPictureName(newTypeID);
                string filePath = "";
                //图片存放的路径
                string oldImgDirName = AppDomain.CurrentDomain.BaseDirectory + "data\\PTypeImg\\" + oldTypeID;
                string newImgDirName = AppDomain.CurrentDomain.BaseDirectory + "data\\PTypeImg\\" + newTypeID;
                if (!System.IO.Directory.Exists(newImgDirName))
                {
                    System.IO.Directory.CreateDirectory(newImgDirName);
                }
                foreach (DataRow dr in dt.Rows)
                {
                    filePath = oldImgDirName + "\\" + dr["imgurl"].ToString();
                    if (System.IO.File.Exists(filePath))
                    {
                        System.IO.File.Move(filePath, newImgDirName + "\\" + dr["imgurl"].ToString());
                    }
                }
            }
            /// <summary>
            /// 获取对应商品图片
            /// </summary>
            /// <param name="typeid"></param>
            /// <returns></returns>
            private DataTable GetPictureName(string typeid)
            {
                // Returns every imgurl recorded for the given ptypeid. For an id with no pictures,
                // the table is empty and MoveImgDirectory only creates the folder.
                string strSql = "select imgurl from ptype_picture where ptypeid=@typeid";
                dbHelper.AddParameter("@typeid", typeid);
                return dbHelper.ExecuteSQL(strSql);
            }
        }
    }
}
