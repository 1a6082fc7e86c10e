/*
 * Lists a product's entry codes as a paged data source, sorted by nid and flagged as default or
 * not. The constructor keeps the page parameters, and DoQuery picks the source table from
 * PtypeOrUnitEntrycode: 1 reads product-level codes, and other values read codes for one unit.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Base
{
	/// <summary>
	/// 分页列表数据源
	/// </summary>
	[Serializable]
	public class MultiBarCodeSource : XWDbPagerDataSource
	{
		public MultiBarCodeSource(IHashObject pageParams)
			: base(UserInfo.ConnectionString)
		{
			this.queryParams = pageParams;
		}

		protected override DataTable DoQuery(DbHelper dbHelper)
		{
            // The unit id is bound only in mode 2, because only the unit-level query references
            // @unitsid.
            if (queryParams.GetValue<int>("PtypeOrUnitEntrycode") == 2)
			    dbHelper.AddParameter("@unitsid", queryParams.GetValue<string>("unitsid")); 
            dbHelper.AddParameter("@ptypeid", queryParams.GetValue<string>("ptypeid"));
            System.Data.DataTable dt=null;
            if (queryParams.GetValue<int>("PtypeOrUnitEntrycode") == 1)
            {
                dt=dbHelper.ExecuteSQL("SELECT nid as sortid,EntryCode as entrycode,IsDefaultEntryCode as defaultselected FROM PType_EntryCode_Ext WHERE Ptypeid = @ptypeid");
            }else{
                dt = dbHelper.ExecuteSQL("SELECT nid as sortid,EntryCode as entrycode,IsDefaultEntryCode as defaultselected FROM PType_Units_EntryCode_Ext WHERE Ptypeid = @ptypeid AND UnitsId=@unitsid");
            }
            return dt;
		}

		/// <summary>
		/// Left empty, so the list adds no summary rows.
		/// </summary>
		public override void AddSummaryItems(SummaryItemCollection items)
		{
		}
	}
}
