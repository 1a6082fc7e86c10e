/*
 * Runs the Gp_PosStockInventoryInfo procedure to list store stock counts, using parameters
 * prepared by the constructor. The startdate, enddate, ktypeid, etypeid, pdnumber and posbilltype
 * keys are each passed to CheckSetValue with an empty string. OperatorId is written
 * unconditionally with the current user's id.
 */
using System;
using System.Data;
using Carpa.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer;
namespace CarpaServer.QP.Pose
{
    /// <summary>
    /// 门店库存盘点表
    /// </summary>
    [Serializable]
    public class PosStockInventoryMainDataSource : XWDbPagerDataSource
    {
        
        public PosStockInventoryMainDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams.CheckSetValue("startdate", "");
            this.queryParams.CheckSetValue("enddate", "");
            this.queryParams.CheckSetValue("ktypeid", "");
            this.queryParams.CheckSetValue("etypeid", "");
            this.queryParams.CheckSetValue("pdnumber", "");
            this.queryParams.CheckSetValue("posbilltype", "");
            this.queryParams["OperatorId"] = UserInfo.UserID;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Gp_PosStockInventoryInfo", this.queryParams);

        }

    }
}
