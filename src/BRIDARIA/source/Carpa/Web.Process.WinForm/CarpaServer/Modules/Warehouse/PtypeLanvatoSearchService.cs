/*
 * Prepares the search page's context: the paged data source, the multi-select flag, two permission
 * flags for button and column visibility, and an object that seeds the search box.
 */
using Carpa.Web.Ajax;
using CarpaServer.Controls;
using Carpa.Web;
using System.Data;
using Carpa.Web.Script;
using CarpaServer.Common.Model;

namespace CarpaServer.Common
{
    public class PtypeLanvatoSearchService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            IHashObject pageParams = this.PageParams;
            this.Context["list"] = new PtypeLanvatoSearchDataSource(pageParams);
            // Read from the lowercase "ifmult" key, defaulting to single selection.
            this.Context["ifMult"] = base.PageParams.GetValue<bool>("ifmult", false);

            this.Context["AddPtypeVisible"] = AddPtypeVisible();

            IHashObject obj = new HashObject();
            // Keyed by the page's "datafield" parameter, or the literal "datafield" when absent.
            // Because the data source shares pageParams, a missing filter is already "" here.
            obj[pageParams.GetValue<string>("datafield", "datafield")] = pageParams.GetValue<string>("filter");
            this.Context["obj"] = obj;
            this.Context["BtypeIDVisible"] = Limit.LIMIT_PTYPE_RECEIVABLEBALANCE_BILL;
        }

        private bool AddPtypeVisible()
        {
            return Limit.LIMIT_GOODS_BASE_ADDNEW;
        }
        
    }
}
