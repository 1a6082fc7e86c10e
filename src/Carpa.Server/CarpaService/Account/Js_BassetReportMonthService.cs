/*
 * Serves a monthly fixed-asset report page. Initialize fills the page context: the branch caption,
 * and a pager source under "list" that runs the Web_BassetReportMonth procedure with the page
 * parameters plus defaults. The report grid then takes every column from the seventh onward as a
 * dynamic "Month" column. The remaining web methods are independent lookups, each opening its own
 * database helper: latest asset-history IDs up to a date, the earliest fixed-asset init date, a
 * balance-sheet check value, and an item's user code.
 */
using System;
using System.Data;
using System.Linq;

using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Base;
using CarpaServer.Service;
namespace CarpaServer.Account
{
	public class Js_BassetReportMonthService:PageService
	{
		public override void Initialize()
		{
			base.Initialize();
			BaseUtils.InitPageRows(this.Context);

			// A sfullname parameter that is present but empty shows the fixed label "所辖分支机构". A
			// missing one falls back to the logged-in user's SFullName.
			this.Context["sfullname"] = (this.PageParams.ContainsKey("sfullname"))
				? (String.IsNullOrEmpty(this.PageParams.GetValue<string>("sfullname"))
						? "所辖分支机构"
						: this.PageParams.GetValue<string>("sfullname"))
				: UserInfo.SFullName;
			


			this.Context["list"] = new BassertMonthPagerSource(this.PageParams);
		}

		//查询状态是否能查到数据
		[NeedSyncProxy]
		[WebMethod]
		public string GetHistoryIds(string stypeid, string enddate)
		{
			string id = string.Empty;
			// The CTE ranks each (STypeId, AssertsCardId) history row newest first, by
			// BusinessDate and then id, and skips audittype -4 rows and rows after @ed. Casting to
			// date includes the whole end day. An empty @stypeid covers every branch the operator
			// manages. Otherwise the comma list is split and branches are matched by prefix. Only
			// rank-1 rows with bill type other than 213 are kept. FOR XML PATH yields ",5,9", and
			// STUFF drops the leading comma to give "5,9".
			string sql =  @" ;WITH cte AS ( SELECT rn=ROW_NUMBER() over(PARTITION BY STypeId,AssertsCardId ORDER BY a.BusinessDate DESC,id desc),Id,STypeId,AssertsCardId,NetValue,a.BillType FROM Ac_AssetsCards_History a WHERE CAST(a.BusinessDate AS date)<=@ed AND a.audittype<>-4
        AND ( a.STypeId IN (
		SELECT a.typeid FROM F_BaseGetManDetailSType(@OperatorID) a JOIN stype b ON a.typeid=b.TypeId
	) AND @stypeid=''
	OR  a.stypeid IN (
		SELECT a.typeid FROM  F_BaseGetManDetailSType(@OperatorID) a 
		JOIN (select * from  dbo.f_split(@StypeID,',')) b on left(a.typeid,len(b.a))=b.a
	) ) ) SELECT STUFF((  SELECT ','+CAST(Id AS VARCHAR(10)) FROM cte a  WHERE a.rn=1 AND (a.billtype<>213 OR a.billtype IS NULL)  FOR XML PATH('')),1,1,''); ";
			using (DbHelper dbHelper = AppUtils.CreateDbHelper())
			{
				dbHelper.AddParameter("@stypeid", stypeid);
				dbHelper.AddParameter("@ed", enddate);
				dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
				id = Convert.ToString(dbHelper.ExecuteScalerSQL(sql));
			}
			return id;
		}

		//获取固定资产最小初始化日期
		[NeedSyncProxy]
		[WebMethod]
		public object GetIniDate()
		{
			string sql = @" SELECT MIN(CAST(InitDate AS DATE)) FROM Ac_FixedAssetsInit_Stype; ";
			using (DbHelper dbHelper = AppUtils.CreateDbHelper())
			{
				// The raw scalar is returned unconverted. MIN over an empty table gives SQL NULL.
				object date = dbHelper.ExecuteScalerSQL(sql);
				return date;
			}
			
		}


		[NeedSyncProxy]
		[WebMethod]
		public int GetDataCase(string enddate,int hidezero,string stypeid)
		{
			// Fixed arguments for Web_BalanceSheetQuery: ifdate 2 with an empty startdate, so only
			// enddate bounds the query, plus itemLeveal 10 and blank szFlag/Period.
			var model = new HashObject();
			model["OperatorID"] = UserInfo.UserID;
			model["szFlag"] = "";
			model["Period"] = "";
			model["stypeid"] =stypeid;
			model["ifdate"] = 2;
			model["startdate"] = "";
			model["enddate"] = enddate;
			model["hidezero"] = hidezero;
			model["itemLeveal"] = 10;
			model.CheckSetValue("year", DateTime.Now.Year);
            var dbHelper = AppUtils.CreateDbHelper();
            try
            {
                DataTable result = AppUtilsFunction.ExecuteProcedure("Web_BalanceSheetQuery", model);
                // Reads the first cell of the first row as an int. An empty result table throws
                // here.
                return Convert.ToInt32(result.Rows[0][0]);
            }
            finally
            {
                if (dbHelper != null) dbHelper.Dispose();
            }
		}



		//根据ID取项目编码
		[WebMethod]
		[NeedSyncProxy]
		public string GetUserCode(string typeid)
		{
			using (DbHelper dbHelper = AppUtils.CreateDbHelper())
			{
				dbHelper.AddParameter("@typeid", typeid);
				// Only the row with Sysrow = 1 for the given nTypeId is read. No match makes the
				// method return an empty string.
				IHashObject dr = dbHelper.SelectFirstRow(@"SELECT usercode FROM dbo.Ac_Items WHERE nTypeId=@typeid AND Sysrow = 1");
				if (dr != null) return dr.GetValue<string>("usercode", string.Empty);
			}
			return string.Empty;
		}

		[Serializable]
		public class BassertMonthPagerSource : XWDbPagerDataSource, IPagerDataColumnExpand
		{
			/// <summary>
			/// Adds defaults on top of the page parameters: OperatorID is the current user, Stypeid
			/// is "00001" when stypeid is absent, Hidezero is 0 and Leveal is 1.
			/// </summary>
			public BassertMonthPagerSource(IHashObject pageParams)
				: base(UserInfo.ConnectionString)
			{
				this.queryParams = pageParams;
                this.queryParams.CheckSetValue("OperatorID", UserInfo.UserID);
                this.queryParams.CheckSetValue("Stypeid", pageParams.GetValue<string>("stypeid", "00001"));
				this.queryParams.CheckSetValue("Hidezero", pageParams.GetValue<int>("hidezero", 0));
				this.queryParams.CheckSetValue("Leveal", pageParams.GetValue<int>("leveal", 1));
			}
			protected override DataTable DoQuery(DbHelper dbHelper)
			{
				try
				{
                    return AppUtilsFunction.ExecuteProcedure("Web_BassetReportMonth", this.queryParams);
				}
				catch (Exception)
				{
					// Any failure of the procedure is replaced by a fixed "branch not in
					// permission range" message, and the original exception is dropped.
					throw new Exception("所查分支机构不在权限范围内,不能查询！");
				}
			}

			#region IPagerDataColumnExpand 成员
			/// <summary>
			/// Columns 0–5 of the result are fixed. Each later column with a non-empty name becomes
			/// both a caption and a data field under the "Month" group. For example, 9 columns add
			/// columns 6, 7 and 8.
			/// </summary>
			public void ExpandColumn(ColumnExpandInfo info)
			{
				var _data = this.QueryData;
				info.Name = "Month";
				for (int i = 6; i < this.TableColumnCount; i++)
				{
					var column = _data.Columns[i].ColumnName;
					if (!string.IsNullOrEmpty(column))
					{
						info.Captions.Add(column);
						info.DataFields.Add(column);
					}
				}
			}
			#endregion
		}

	}
}
