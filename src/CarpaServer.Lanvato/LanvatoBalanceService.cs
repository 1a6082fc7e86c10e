/*
 * Builds the page context for a bill's lanvato breakdown. It clones the page parameters into obj.
 * When needquery is 1, it loads the bill's lanvato rows through BillUtils.GetGoodsBillLanvatoInfo,
 * keeps only the types found in gatherbilllanvatototalinfo, and copies ncompletetotal and base
 * from the matching rowlanvatoinfo entry. The clone goes into Context as obj, and notIniBill is
 * derived from isini.
 */
using System.Collections;
using System.Collections.Generic;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Vch;
using CarpaServer.Common;
namespace CarpaServer.Lanvato
{
    public class LanvatoBalanceService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            IHashObject obj = this.PageParams.Clone();
            if(this.PageParams.GetValue<int>("needquery",0)==1)
            {
                int billtype = this.PageParams.GetValue<int>("billtype", 0);
                // detailid is passed only for the two BillType values tested here. Every other
                // bill type sends 0.
                int detailid = billtype == (int)BillType.促销政策单 || billtype == (int)BillType.消费券政策单 ? this.PageParams.GetValue<int>("detailid", 0) : 0;
                IHashObjectList oldList = BillUtils.GetGoodsBillLanvatoInfo(this.PageParams.GetValue<string>("goodsbillid", "0"),
                    billtype, this.PageParams.GetValue<string>("moneybillid", "0"), detailid);
                IHashObject dicLanvatoRow = this.PageParams.GetValue<IHashObject>("gatherbilllanvatototalinfo", new HashObject());
                IList dicTotalRow = this.PageParams.GetValue<IList>("rowlanvatoinfo", new HashObjectList());
                IHashObjectList newList = new HashObjectList();
                BillType type =(BillType)billtype;
                foreach (IHashObject obj1 in oldList)
                {
                    // Rows whose lanvatotypeid is not a key of gatherbilllanvatototalinfo are left
                    // out of details.
                    if(dicLanvatoRow.ContainsKey(obj1.GetValue<string>("lanvatotypeid", "")))
                    {
                        foreach (IHashObject row in dicTotalRow)
                        {
                            // Only the first matching row is applied. With no match, the row keeps
                            // the values it was loaded with.
                            if (row.GetValue<string>("lanvatotypeid", "") == obj1.GetValue<string>("lanvatotypeid","1"))
                            {
                                obj1["ncompletetotal"] = row.GetValue<object>("ncompletetotal",null);
                                obj1["base"] = row.GetValue<string>("base", "");
                                break;
                            }
                        }
                        newList.Add(obj1);
                    }
                }
                obj["details"] = newList;
            }
            this.Context["obj"] = obj;
            this.Context["notIniBill"] = this.PageParams.GetValue<int>("isini", 0) == 0 ;
        }
    }
}
