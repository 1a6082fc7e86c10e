/*
 * Backs a page that moves base-data records (employees, stock, units, accounts and similar tables)
 * under another parent node. Initialize builds the column captions and two paged sources over
 * GP_MoveDataSource from the same page parameters. FindIfHaveData gathers the non-empty selected
 * ids into a comma list and refuses an employee who is logged in. Getsonid does the same check for
 * an employee's descendants, and removeBaseType looks the listed ids up. Save passes the move to
 * DataTransHelper. DataTransHelper checks stock branches, runs the move procedure for each id in
 * one transaction, and then clears the cached base data and user settings.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Carpa.Logging;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
using CarpaServer.Vch;
using CarpaServer.WdShop;
using CarpaServer.QP.Base.Report;
using CarpaServer.QP.Base;
using CarpaServer.IMServer;

namespace CarpaServer.Service
{
	public class DataTransfer_StypeService : PageService
	{
		public override void Initialize()
		{
			base.Initialize();
            // The caption for the chosen table and parent is used as the prefix of both the number
            // and name column headings.
            string capiton= ServiceUtils.GetColumnCaption(PageParams["dbname"].ToString(), PageParams["parid"].ToString());
			this.Context["numCaption"] = capiton + "编号";
			this.Context["nameCaption"] = capiton + "名称";
			
			this.Context["dbname"] = PageParams["dbname"];
			DataTransterQueryParams param = new DataTransterQueryParams();
			
			param.dbName = PageParams["dbname"].ToString();
			param.parID = PageParams["parid"].ToString();
			param.t = PageParams["t"].ToString();
			
			// Both sources get the same page parameters, so they start with the same rows from
			// GP_MoveDataSource.
			this.Context["transDataSourse"] = new DataTransferDataSource(PageParams);
			this.Context["targetDataSourse"] = new DataTransferDataSource(PageParams);
			this.Context["sysCount"] = 5;
			
		}

        /// <summary>
        /// Returns "" unless typeName is employee (compared case-insensitively) and some descendant
        /// is logged in; in that case it returns a message naming the first such descendant.
        /// </summary>
        [Carpa.Web.Ajax.WebMethod]
        [NeedSyncProxy]
        public string Getsonid(string id, string typeName)
        {
            string retValue = string.Empty;
            if (typeName.ToLower() == "EMPLOYEE".ToLower())
            {
                IMNoSocketServer server = new IMNoSocketServer();
                IHashObject userInfo = new HashObject();
                userInfo["connectionString"] = UserInfo.ConnectionString;
                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {
                    dbHelper.AddParameter("@id", id);
                    // Descendants share the id as a prefix: for id "00001" a child "0000100002"
                    // matches, while the row "00001" itself is excluded.
                    DataTable dtChildren = dbHelper.ExecuteSQL("SELECT typeId,fullname FROM  employee WHERE typeId LIKE @id + '%' AND typeId <> @id");
                    for (int i = 0; i < dtChildren.Rows.Count; i++)
                    {
                        userInfo["UserID"] = dtChildren.Rows[i]["typeId"];
                        // The loop stops at the first descendant the IM server reports as logged
                        // in; the others are not checked.
                        if (server.VaildUser(userInfo))
                        {
                            retValue = "该节点的子节点 【" + dtChildren.Rows[i]["fullname"] + "】 职员目前正在使用此系统，将不能搬移！";
                            return retValue;
                        }
                    }
                }
            }
            return retValue;
        }

        [WebMethod]
        [NeedSyncProxy]
        public IHashObjectList removeBaseType(string valueList, string tablename)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@valueList", valueList);
                // f_split drops empty pieces, so a trailing comma such as in "001,002," still
                // gives only 001 and 002.
                IHashObjectList data = dbHelper.Select(string.Format("SELECT DISTINCT {1},UserCode,FullName FROM {0} WHERE {1} IN (SELECT a FROM  dbo.f_split(@valueList,',') WHERE isnull(a,'')<>'')", QuoteName(tablename), (tablename.ToLower()=="ac_items"?"ntypeId":"typeId")));
                return data;
            }
        }

        /// <summary>
        /// Wraps the table name in brackets and doubles any closing bracket inside it, e.g. "a]b"
        /// becomes "[a]]b]", so the name is read as a single identifier.
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }
        /// <summary>
        /// The result holds either only imMsg, when a selected employee is logged in, or valueList
        /// and selectedCount; arrayName is indexed by the same positions as arrayValue.
        /// </summary>
        [WebMethod]
        [NeedSyncProxy]
        public IHashObject FindIfHaveData(string dbname, string[] arrayValue, string[] arrayName)
        {

            IHashObject result = new HashObject();
            int selectedCount = 0;
            string valueList = string.Empty;
            string imMsg = string.Empty;
            string retValue = string.Empty;
            IMNoSocketServer server = new IMNoSocketServer();
            IHashObject userInfo = new HashObject();
            userInfo["connectionString"] = UserInfo.DataOperateServerConnectionString;
            for (int j = 0; j < arrayValue.Length; j++)
            {
                if (arrayValue[j] != "")
                {

                    if (dbname.ToLower() == "EMPLOYEE".ToLower())
                    {
                        userInfo["UserID"] = arrayValue[j];
                        if (server.VaildUser(userInfo))
                        {
                            imMsg = "【" + arrayName[j] + "】 职员目前正在使用此系统，将不能搬移！";
                            result.Add("imMsg", imMsg);
                            return result;
                        }
                    }
                    // Each kept id is followed by a comma: ["001","","002"] gives "001,002," with
                    // selectedCount 2.
                    retValue += arrayValue[j] + ",";
                    selectedCount++;
                }
            }

            result.Add("valueList", retValue);
            result.Add("selectedCount", selectedCount);
            return result;
        }

		/// <summary>
		/// The DbHelper is created and disposed here; DataTransHelper only borrows it for this one
		/// call.
		/// </summary>
		[WebMethod]
		public int Save(HashObject data)
		{
		    using(DbHelper dbHelper=AppUtils.CreateDbHelper()) 
			{
				DataTransHelper dthelp = new DataTransHelper(dbHelper);
				return dthelp.Save(data);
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
			/// Queries run against the data-operation server connection, with the page parameters
			/// used as the query parameters.
			/// </summary>
			public DataTransferDataSource(IHashObject param)
				:base(UserInfo.DataOperateServerConnectionString)
			{
				this.queryParams = param;
			}
			
			protected override DataTable DoQuery(DbHelper dbHelper)
			{
				dbHelper.AddParameter("@OperatorID",UserInfo.UserID);
				dbHelper.AddParameter("@DBName",queryParams["dbname"]);
				dbHelper.AddParameter("@ParID",queryParams["parid"]);
				DataTable table = dbHelper.ExecuteProcedure("GP_MoveDataSource");
				int rowCount = table.Rows.Count;
				// t must parse as an integer; above 11 the rows are returned without any name
				// markers.
				int t = Int32.Parse(queryParams["t"].ToString());
				if (t > 11) {
					return table;
				} else {
					for (int i=0;i<rowCount;i++)
					{
						// The deleted check comes first, so a deleted row gets only the disabled
						// marker even when stopbuy is also set; the stop-purchase marker is added
						// only when t is 1.
						if ((bool)table.Rows[i]["deleted"])
						{
							table.Rows[i]["fullname"] = table.Rows[i]["fullname"].ToString() + "【已停用】";
						} else if (t == 1)
							{
								if (table.Rows[i]["stopbuy"].ToString().Equals("1"))
									table.Rows[i]["fullname"] = table.Rows[i]["fullname"].ToString() + "【已停止采购】";
							}
					}
					return table;
				}
			}
		}
		
		 /// <summary>
		 /// Holds a DbHelper supplied by the caller, which keeps ownership and disposes it.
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
						// typeIDs is split on every comma with no trimming or filtering, and each
						// piece is moved as one id.
						string[] typeIDs=data["typeIDs"].ToString().Split(',');
						int value = 0;
						
						//仓库跨分支机构管理
                        if (data.GetValue<string>("dbname", "") == "stock" && data.GetValue<string>("parid", "") != "00000")
						{
						    // Applies only to stock moves under a parent other than "00000": each
						    // moved stock record's STypeid must equal the parent's, otherwise an
						    // exception is thrown before the transaction starts, so nothing is
						    // moved.
						    String Sql;
							DataTable typestock = new DataTable();
							for (int i =0;i<typeIDs.Length;i++)
							{
								Sql= "SELECT a.STypeid,a.FullName,b.FullName as SFullName "+
						                 "FROM Stock a INNER JOIN Stype b ON a.STypeid=b.typeid "+
						                 "WHERE a.typeid=@typeid";

								String SqlP;
								SqlP= "SELECT a.STypeid,b.FullName as SFullName "+
						                 "FROM Stock a INNER JOIN Stype b ON a.STypeid=b.typeid "+
						                 "WHERE a.typeid=@parid";

								dbHelper.AddParameter("@typeid", typeIDs[i]);
								DataRow firstRow= dbHelper.ExecuteFirstRowSQL(Sql);
								dbHelper.AddParameter("@parid", data.GetValue<string>("parid", ""));
								DataRow firstRowP= dbHelper.ExecuteFirstRowSQL(SqlP);
								// Ids with no stock row are skipped, and when the parent has no
								// stock row no comparison is made.
								if(firstRow == null)
									continue;
								if(firstRowP != null)
								{
									if (firstRow[0].ToString() != firstRowP[0].ToString())
									{
										throw new Exception("搬移仓库[" + firstRow[1].ToString() + "]的分支机构[" + firstRow[2].ToString() + "]与目标层仓库的分支机构[" + firstRowP[1].ToString() + "]不一致,不能搬移!");
									}
								}
							}
					    }
						//End 仓库跨分支机构管理
						try
						{
							// All moves share one transaction; a negative procedure result throws,
							// and the catch rolls every earlier move back.
							dbHelper.BeginTransaction();
							for(int i=0;i<typeIDs.Length;i++)
							{
							     dbHelper.AddParameter("@OperatorID",UserInfo.UserID);
							     dbHelper.AddParameter("@DBName",data["dbname"]);
							     dbHelper.AddParameter("@ParID",data["parid"]);
							     dbHelper.AddParameter("@TypeID",typeIDs[i]);
							     dbHelper.AddOutputParameter("@TypeIDnew","");
                                 
                                 IHashObject result = new HashObject();
                                 string shuJuKu = data.GetValue<string>("dbname").ToUpper();
                                 string yunXingCun = "";
                                 // AC_ITEMS (compared after upper-casing dbname) has its own move
                                 // procedure, and every other table uses GP_MoveDataSave.
                                 if (shuJuKu == "AC_ITEMS")
                                 {
                                     yunXingCun = "GP_MoveDataSaveForAcItems";
                                 }
                                 else
                                 {
                                     yunXingCun = "GP_MoveDataSave";
                                 }
                                 // value holds the return of the last procedure call, which is
                                 // also what Save returns.
                                 value = dbHelper.ExecuteOutputParameterProcedureAndReturnValue(yunXingCun, out result);
							     if (value < 0)
							    {
							        throw new Exception();
							    }
							}
							dbHelper.CommitTransaction();
							#region 自助销售平台特殊处理
							// The self-service sales platform data for the parent and table is
							// cleared only when that last move returned 0.
							if (value == 0)
							{
                                WDAppUtils.DeleteSuperInfo(data.GetValue<string>("parid", ""), data.GetValue<string>("dbname", ""));

							}
							#endregion



							#region 刷新基础资料缓存
							// The match is case-sensitive on dbname; a table not listed, and
							// QP_RepairSetMeal, clears no base-info cache here.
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
							#endregion
							return value;
						}
						catch(Exception ex)
						{
							// After the rollback the error message is handed to
							// BaseUtils.CheckError, and value is returned if control comes back.
							dbHelper.RollbackTransaction();
                            BaseUtils.CheckError(true, ex.Message);
							return value;
						}
						finally
						{
							// Runs on success and on failure, so SysData, SysData1, user info,
							// user config and limit caches are reloaded after any move attempt.
							SysData.InvalidateAllCache();    // 使全部SysData缓存设定为无效
                            SysData1.InvalidateAllCache();	 // 使全部SysData1缓存设定为无效
                            UserInfo.InvalidateCache();
                            UserConfig.InvalidateCache();
                            Limit.InvalidateCache();
						}
					}
			}
	}
}
