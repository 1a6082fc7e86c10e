/*
 * Page service whose initialization only runs the base PageService setup and adds nothing of its
 * own.
 */
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Vch;
using CarpaServer.Utils;
using CarpaServer.QP.Base.Report;
using CarpaServer.QP.Base;

namespace CarpaServer.Nvip
{
				//客户积分统计录入
    public class VipScoreStatisticsInputService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
