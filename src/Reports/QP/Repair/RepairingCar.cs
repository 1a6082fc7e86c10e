/*
 * Serves paged rows from the Web_QueryRepairingCars procedure and passes the caller's page
 * parameters through unchanged. Unlike the material and item sources, it sets no billnumberid and
 * registers no summary items of its own.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
/*----------------------------------------------------------------------------------------------------
 *  本类功能说明:( 描述该类所实现的主要功能 )
 *  为维修礼仪用的：查询在修车辆
 * --------------------------------------------------------------------------------------------------*/
namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class RepairingCar : XWDbPagerDataSource
    {
        public RepairingCar(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryRepairingCars", queryParams);
        }
    }
}
