/*
 * Query page service for a store's apply bills; it requires login and adds nothing beyond the
 * PageService initialization.
 */
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using CarpaServer.Reports;
using CarpaServer.Vch.Reports;
using CarpaServer.Printing;
using CarpaServer.Service.Pagers;
using CarpaServer.Protocol.Pos;
using CarpaServer.Service;
using CarpaServer.Common;
namespace CarpaServer.Stock
{
    /// <summary>
    /// 门店申请单据查询
    /// </summary>
    [NeedLogin]
    public class PosAllotApplyBillQueryService:PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
