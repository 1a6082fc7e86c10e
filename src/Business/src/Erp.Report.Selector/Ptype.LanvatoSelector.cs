/*
 * Sets up the brand selector page. After base initialization it sets canSelectParId to "1" only
 * when the durl page parameter equals LanvatoCommodityEdit.gaml, and to "0" otherwise. It then
 * passes the same parameters to a PtypeLanvatoSource, which is stored as the page's DataSource.
 */
using System.Data;

using Carpa.Web;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using CarpaServer.Controls;

namespace CarpaServer.ReportSelectorBase
{
    /// <summary>
    /// 《商品品牌选择》(Ptype.LanvatoSelector.xml)的服务器端
    /// </summary>
    public class PtypeLanvatoSelectorService : PageService
    {
        public override void Initialize()
        {
            
            base.Initialize();
            // The key is checked first, so pages opened without durl take the "0" branch.
            if(PageParams.ContainsKey("durl") && PageParams.GetValue<string>("durl","") == "LanvatoCommodityEdit.gaml")
            {
                PageParams.Add("canSelectParId", "1");
            }
            else
            {
                PageParams.Add("canSelectParId", "0");
            
            }

            // Runs after canSelectParId is added, so the data source sees that flag.
            Context["DataSource"] = new PtypeLanvatoSource(PageParams);
        }
    }
}
