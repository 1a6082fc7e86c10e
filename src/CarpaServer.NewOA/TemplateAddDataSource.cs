/*
 * Builds a paged list of template rows and adds per-row permission flags for the logged-in user.
 * The constructor ensures the query parameters always hold an employeetypeid key. DoQuery runs
 * TemplateAddDataSourceHelper against the pager's DbHelper and passes the resulting table to
 * GetResultTable. GetResultTable reorders the table through OAUtils.DataTableOrder and appends
 * eight boolean columns computed from each row's RightString.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Script;
using CarpaServer.Common;
using Carpa.XiWa.Script;

namespace CarpaServer.NewOA
{
	[Serializable]
	public class TemplateAddPagerSource : XWDbPagerDataSource
	{
		public TemplateAddPagerSource(IHashObject pageParams) : base(AppUtils.ConnectionString)
		{
			this.queryParams = pageParams;

            // A missing employeetypeid becomes an empty string, so later code always finds the
            // key. The else branch writes the existing value back onto the same object, which
            // leaves it unchanged.
            if (!((IDictionary<string, object>)pageParams).ContainsKey("employeetypeid"))
                ((IDictionary<string, object>)this.queryParams)["employeetypeid"] = "";
            else
                ((IDictionary<string, object>)this.queryParams)["employeetypeid"] = ((IDictionary<string, object>)pageParams)["employeetypeid"];
			
		}

		protected override DataTable DoQuery(DbHelper dbHelper)
		{
            // This source gives the pager's own dbHelper to the helper instead of calling a stored
            // procedure by name.
            TemplateAddDataSourceHelper helper = new TemplateAddDataSourceHelper(dbHelper);
            DataTable table= helper.DoQuery(this.queryParams);
            return GetResultTable(table);
		}
        public DataTable GetResultTable(DataTable olddt)
        {
            OAUtils utilsOA = new OAUtils();
            // The table returned by DataTableOrder, not olddt, is the one extended and returned
            // below. The two literal arguments are passed through as they stand.
            DataTable Thisdt = utilsOA.DataTableOrder(olddt, "001", "     ");

            // Columns.Add throws if a column with the same name already exists. The ordered table
            // therefore must not already carry any of these eight names.
            Thisdt.Columns.Add("bread", typeof(bool));
            Thisdt.Columns.Add("bwrite", typeof(bool));
            Thisdt.Columns.Add("bviewright", typeof(bool));
            Thisdt.Columns.Add("bdel", typeof(bool));
            Thisdt.Columns.Add("bdocking", typeof(bool));
            Thisdt.Columns.Add("btitle", typeof(bool));
            Thisdt.Columns.Add("bemulate", typeof(bool));
            Thisdt.Columns.Add("bcote", typeof(bool));



            foreach (DataRow dr1 in Thisdt.Rows)
            {
                // Each flag asks OA_IsRightCatalog whether the current login holds one right in
                // this row's RightString, so every row needs a RightString column. Some flag names
                // differ from their constants: btitle uses BBS_RIGHT_BATCHDEL, bemulate uses
                // BBS_RIGHT_SETEMULATE and bcote uses BBS_RIGHT_VIEWEMULATE.
                dr1["bread"]=AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_READ, dr1["RightString"].ToString());
                dr1["bwrite"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_WRITE, dr1["RightString"].ToString());
                dr1["bviewright"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_VIEWRIGHT, dr1["RightString"].ToString());
                dr1["bdel"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_DEL, dr1["RightString"].ToString());
                dr1["bdocking"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_DOCKING, dr1["RightString"].ToString());
                dr1["btitle"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_BATCHDEL, dr1["RightString"].ToString());
                dr1["bemulate"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_SETEMULATE, dr1["RightString"].ToString());
                dr1["bcote"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_VIEWEMULATE, dr1["RightString"].ToString());
            

            }

            return Thisdt;
 
        }

	}
}
