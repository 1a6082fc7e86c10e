/*
 * Supplies paged rows from the Gp_PosRegisterListInfo stored procedure. Its parameters are the
 * page parameters, four filter keys settled in the constructor, and the current user's ID as
 * OperatorId.
 */
using System;
using System.Data;
using AjaxPro;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
using CarpaServer.Utils.Construction;
using CarpaServer.Utils.RefNumClass;
using Carpa.Data;
using CarpaServer.Security.Data;
using System.Transactions;
namespace CarpaServer.QP.Pose
{
    [Serializable]
    public class PoseRegisterMainDataSource : XWDbPagerDataSource
    {
        public PoseRegisterMainDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams.CheckSetValue("stypeid", "");
            queryParams.CheckSetValue("usercode", "");
            queryParams.CheckSetValue("fullname", "");
            queryParams.CheckSetValue("etypeid", "");
            // Assigned unconditionally, so a caller-supplied OperatorId is always replaced by the
            // logged-in user.
            queryParams["OperatorId"] = UserInfo.UserID;
        }
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Gp_PosRegisterListInfo", queryParams);

        }
    }
}
