/*
 * Builds the BBS catalog tree for a pager. The constructor makes sure parentid is set, defaulting
 * to "001". DoQuery fetches rows through TemplateViewDataSourceHelper and passes them to
 * GetResultTable. That method reorders them with OAUtils.DataTableOrder from root "001" and adds
 * one Boolean permission column per BBS right. Each flag is computed from the row's RightString
 * for the currently logged-in user, so the same rows can give different flags for different users.
 */
using System;
using System.Data;
using System.Web;
using Carpa.Web;
using Carpa.Web.DataContainer;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using CarpaServer.Common;
namespace CarpaServer.NewOA {
[System.Serializable]
public class TemplateViewPagerSource : XWDbPagerDataSource {
	public TemplateViewPagerSource(IHashObject pageParams)
		 : base(AppUtils.ConnectionString) {
			this.queryParams = pageParams;
		// A parentid that is present keeps its given value, and a missing one becomes the root id
		// "001".
		if (!pageParams.ContainsKey("parentid"))
			this.queryParams["parentid"]="001";
		else
			this.queryParams["parentid"]=pageParams["parentid"];
	}



	protected override System.Data.DataTable DoQuery(DbHelper dbHelper) {
		TemplateViewDataSourceHelper dh = new TemplateViewDataSourceHelper(dbHelper);
		return GetResultTable(dh.DoQuery(this.queryParams));
	}
	public DataTable GetResultTable(DataTable olddt)
	{
		OAUtils oautils = new OAUtils();
		string rootid="001";
		// The root passed to DataTableOrder is fixed at "001" whatever parentid was requested. The
		// five-space string is passed through as given.
		string deep = "     ";
		DataTable ndt=oautils.DataTableOrder(olddt,rootid,deep);
		// Columns.Add throws if the reordered table already has a column with one of these names.
		ndt.Columns.Add("bread", typeof(System.Boolean));
        ndt.Columns.Add("bwrite", typeof(System.Boolean));
        ndt.Columns.Add("bviewright", typeof(System.Boolean));
        ndt.Columns.Add("bdel", typeof(System.Boolean));
        ndt.Columns.Add("bdocking", typeof(System.Boolean));
        ndt.Columns.Add("btitle", typeof(System.Boolean));
        ndt.Columns.Add("bemulate", typeof(System.Boolean));
        ndt.Columns.Add("bcote", typeof(System.Boolean));

		// Each row needs a RightString column, and each of the eight flags checks one right
		// against that string.
		foreach (System.Data.DataRow dr in ndt.Rows)
			{
				dr["bread"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_READ, dr["RightString"].ToString());
				dr["bwrite"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_WRITE, dr["RightString"].ToString());
				dr["bviewright"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_VIEWRIGHT, dr["RightString"].ToString());
				dr["bdel"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_DEL, dr["RightString"].ToString());
				dr["bdocking"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_DOCKING, dr["RightString"].ToString());
				// btitle is filled from the batch-delete right.
				dr["btitle"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_BATCHDEL, dr["RightString"].ToString());
				dr["bemulate"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_SETEMULATE, dr["RightString"].ToString());
				dr["bcote"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_VIEWEMULATE, dr["RightString"].ToString());
			}
		return ndt;

	}
}
}
