/*
 * Lists online users for the BBS. DoQuery takes rows from BBS_PersonalUserOnlineDataSourceHelper
 * and appends an onlinetimes column holding whole minutes since each row's logintime. It then
 * records the row count in UserOnlimeCount.
 */
using System;
using System.Data;
using System.Web;
using Carpa.Web;
using Carpa.Web.DataContainer;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;

namespace CarpaServer.NewOA {
[System.Serializable]
public class BBS_PersonalUserOnlineDataSource : XWDbPagerDataSource {
	public BBS_PersonalUserOnlineDataSource(IHashObject pageParams)
		 : base(AppUtils.ConnectionString) {
			this.queryParams = pageParams;
	}
   
	int userOnlimeCount;

	public int UserOnlimeCount
	{
		get { return userOnlimeCount; }
		set { userOnlimeCount = value; }
	}

	

	protected override System.Data.DataTable DoQuery(DbHelper dbHelper) {
		BBS_PersonalUserOnlineDataSourceHelper dh = new BBS_PersonalUserOnlineDataSourceHelper(dbHelper);
		DataTable dvc=dh.DoQuery(this.queryParams);
		dvc.Columns.Add(new DataColumn("onlinetimes"));

		for (int i = 0; i < dvc.Rows.Count; i++)
		{
			// Casting TotalMinutes to int truncates, so a login 90.7 minutes ago gives 90.
			dvc.Rows[i]["onlinetimes"] = (int)(DateTime.Now - Convert.ToDateTime(dvc.Rows[i]["logintime"])).TotalMinutes;
		}
		// This is set only inside DoQuery, so the property reads 0 until a query has run.
		userOnlimeCount = dvc.Rows.Count;
		return dvc;
	}
}
}
