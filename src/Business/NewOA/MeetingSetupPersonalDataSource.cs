/*
 * Paged data source for OA setup rights. It defaults parentid to 001 and templateid to 0, fetches
 * rows through SetupPersonalDataSourceHelper, then reorders them with OAUtils.DataTableOrder and
 * appends eight boolean columns. Each row's flags come from checking its RightString against one
 * BBS right constant with the logged-in user's OA_IsRightCatalog.
 */
using Carpa.Web.Script;
using CarpaServer.Common;
using System;
using System.Data;

namespace CarpaServer.NewOA
{
    [Serializable]
    public class SetupPersonalPagerSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public SetupPersonalPagerSource(IHashObject pageParams) : base(AppUtils.ConnectionString)
        {
            queryParams = pageParams;
            // queryParams and pageParams are the same object, so the else branches write the same
            // value back and only missing keys actually change.
            if (!pageParams.ContainsKey("parentid"))
            {
                queryParams["parentid"] = "001";
            }
            else
            {
                queryParams["parentid"] = pageParams["parentid"];
            }
            if (!pageParams.ContainsKey("templateid"))
            {
                queryParams["templateid"] = "0";
            }
            else
            {
                queryParams["templateid"] = pageParams["templateid"];
            }
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            SetupPersonalDataSourceHelper helper = new SetupPersonalDataSourceHelper(dbHelper);
            return GetResultTable(helper.DoQuery(queryParams));
        }

        public DataTable GetResultTable(DataTable olddt)
        {
            OAUtils oau = new OAUtils();
            // DataTableOrder receives 001, the same value as the default parentid, plus a
            // five-space string, and the new columns are added to its result rather than to olddt.
            DataTable dt = oau.DataTableOrder(olddt, "001", "     ");

            // Adding a name that already exists in the table throws DuplicateNameException, so the
            // ordered table must not already contain any of these eight columns.
            dt.Columns.Add("bread", typeof(bool));
            dt.Columns.Add("bwrite", typeof(bool));
            dt.Columns.Add("bviewright", typeof(bool));
            dt.Columns.Add("bdel", typeof(bool));
            dt.Columns.Add("bdocking", typeof(bool));
            dt.Columns.Add("btitle", typeof(bool));
            dt.Columns.Add("bemulate", typeof(bool));
            dt.Columns.Add("bcote", typeof(bool));
            foreach (DataRow dr in dt.Rows)
            {
                dr["bread"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_READ, dr["RightString"].ToString());
                dr["bwrite"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_WRITE, dr["RightString"].ToString());
                dr["bviewright"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_VIEWRIGHT, dr["RightString"].ToString());
                dr["bdel"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_DEL, dr["RightString"].ToString());
                dr["bdocking"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_DOCKING, dr["RightString"].ToString());
                // btitle takes BBS_RIGHT_BATCHDEL, so this column's name does not follow its
                // constant's name the way the others do.
                dr["btitle"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_BATCHDEL, dr["RightString"].ToString());
                dr["bemulate"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_SETEMULATE, dr["RightString"].ToString());
                dr["bcote"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_VIEWEMULATE, dr["RightString"].ToString());
            }
            return dt;
        }
    }
}
