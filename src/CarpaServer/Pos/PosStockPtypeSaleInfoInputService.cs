/*
 * Registers a page service for goods sale entry at a point of sale; it adds no members and only
 * runs the base page service initialization.
 */
using System.Web;
using Carpa.Common;
using Carpa.Web.Ajax;
using Carpa.Web;
using CarpaServer.Common;
using Carpa.Web.Script;
namespace CarpaServer.Pos
{
    #region 商品销售录入服务类
    /// <summary>
    /// 商品销售录入服务类
    /// </summary>
    public class PosStockPtypeSaleInfoInputService : PageService
    {
        #region 初始化
        public override void Initialize()
        {   
            base.Initialize();
        }

        #endregion
    }
    #endregion
}
