/*
 * Prepares the draft query page for sales-side documents. It picks which selector type names the
 * page uses for each base type. It then builds the list of bill type codes and their display names
 * from the input type, product edition, version and system switches. Both the names and the obj
 * hash, which also carries inputType, reach the page through Context.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Stat
{
	[NeedLogin]
	public class QueryTypeDraftInputService :PageService
	{
            public override void Initialize()
            {
                base.Initialize();

                IHashObject obj = new HashObject();

                // A missing or unmatched inputType leaves every type name at its default.
                string inputType = PageParams.GetValue<string>("inputType");

                string typeNameP = "mfavptype";
                string typeNameB = "rmbtype";
                string typeNameE = "rmetype";
                string typeNameK = "rmktype";
                string typeNameD = "rmdtype";
                string typeNameA = "rmareatype";
                string typeNameS = "rmstype";
                // Each case swaps one default for its alternative, changing at most one name per
                // input type.
                switch (inputType)
                {
                    case "B":
                        typeNameB = "rsbtype";
                        break;
                    case "P":
                        typeNameP = "sfavptype";
                        break;
                    case "K":
                        typeNameK = "rsktype";
                        break;
                    // S falls through to E, so it changes typeNameE and leaves typeNameS at its
                    // default.
                    case "S":
                    case "E":
                        typeNameE = "rsetype";
                        break;
                    // BR assigns the value typeNameP already holds; what BR changes is the bill
                    // list in the branch below.
                    case "BR":
                        typeNameP = "mfavptype";
                        break;
                    case "D":
                        typeNameD = "rsdtype";
                        break;
                    case "A":
                        typeNameA = "rsareatype";
                        break;
                }
                // Retail input gets only the retail sale and retail return types, with no edition
                // or switch additions.
                if (inputType == "BR")
                {
                    obj["billType"] = "305,215";
                    obj["billTypeName"] = "零售单,零售退货单";
                }
                else
                {
                    string pductName = AppUtils.productName;
                    string qpVer = AppUtils.QPVer;
                    // The leading commas let these strings be appended directly to an existing
                    // list.
                    string GPtype = ",12,46",
                           GPname = ",组合品销售出库单,组合品销售退货单";
                    // V3 and V1 add exchange and retail-return types when SysData.FxOrNet is set.
                    // draft=1 replaces either list with the longer one that also holds consignment
                    // delivery and return.
                    if (pductName == "V3" || pductName == "V1")
                    {
                        if (!SysData.FxOrNet)
                        {
                            obj["billType"] = "11,45,305,141";
                            obj["billTypeName"] = "销售出库单,销售退货单,零售单,委托代销结算单";
                        }
                        else
                        {
                            obj["billType"] = "11,45,305,141,160,215";
                            obj["billTypeName"] = "销售出库单,销售退货单,零售单,委托代销结算单,销售换货单,零售退货单";
                        }
                        if (this.PageParams.GetValue<string>("draft") == "1")
                        {
                            obj["billType"] = "11,45,305,141,160,215,140,142";
                            obj["billTypeName"] = "销售出库单,销售退货单,零售单,委托代销结算单,销售换货单,零售退货单,委托代销发货单,委托代销退货单";
                        }
                    }
                    else if (pductName == "QP")
                    {
                        // QP versions 2 and 4 get five types; any other QP version gets only sale
                        // and sale return.
                        if (qpVer == "2" || qpVer == "4")
                        {
                            obj["billType"] = "11,45,305,141,160";
                            obj["billTypeName"] = "销售出库单,销售退货单,零售单,委托代销结算单,销售换货单";
                        }
                        else
                        {
                            obj["billType"] = "11,45";
                            obj["billTypeName"] = "销售出库单,销售退货单";
                        }
                    }
                    else if (pductName == "A8")
                    {
                        obj["billType"] = "11,45,305,141,160,215,140,142";
                        obj["billTypeName"] = "销售出库单,销售退货单,零售单,委托代销结算单,销售换货单,零售退货单,委托代销发货单,委托代销退货单";
                    }

                    // Invoice types are appended to whatever the edition branch produced.
                    if (SysData.IsInvoice)
                    {
                        obj["billType"] += ",402,403,405";
                        obj["billTypeName"] += ",发出商品出库单,发出商品退货单,销售发货开票";
                    }

                    // S replaces the list built so far, including the invoice additions, but the
                    // combination types below are still appended. Example: S with
                    // CombinAtionProduct gives 11,45,305,141,160,215,12,46.
                    if (inputType == "S")
                    {
                        obj["billType"] = "11,45,305,141,160,215";
                        obj["billTypeName"] = "销售出库单,销售退货单,零售单,委托代销结算单,销售换货单,零售退货单";
                    }


                    if (SysData.CombinAtionProduct)
                    {
                        obj["billType"] += GPtype;
                        obj["billTypeName"] += GPname;
                    }
                }
               
                // Every type name is passed to the page, changed or still at its default.
                this.Context["typeNameP"] = typeNameP;
                this.Context["typeNameB"] = typeNameB;
                this.Context["typeNameE"] = typeNameE;
                this.Context["typeNameK"] = typeNameK;
                this.Context["typeNameD"] = typeNameD;
                this.Context["typeNameA"] = typeNameA;
                this.Context["typeNameS"] = typeNameS;

                obj["inputType"] = inputType;


                this.Context["obj"] = obj;
               
            }
	}
}
