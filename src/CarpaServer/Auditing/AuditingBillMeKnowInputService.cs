/*
 * Loads the bill types shown on an auditing input page. It takes the full list from StatUtils and
 * filters it by the store-type flag, the account-system flag, the product name and the
 * combination-product flag. The result is stored in the context as "billTypes".
 */
using System;
using System.Linq;
using CarpaServer.SysConfig;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using Carpa.Web.Authentication;
using CarpaServer.Stat;

namespace CarpaServer.Auditing
{
    public class AuditingBillMeKnowInputService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            // 加载账单催收，应收应付账单类型

            IHashObjectList result = StatUtils.GetAuditBillTypeNames();
            IHashObjectList resulte = new HashObjectList();
            
            if (SysData.IfSType)
            {
                if (SysData.isuseacsystem)
                {
                    // When the account system is in use, the unfiltered list is shown, and it is
                    // the same list object.
                    resulte = result;
                }
                else
                {
                    foreach (IHashObject p in result)
                    {
                        // Without the account system, bill types 310, 410, 411 and 22 are hidden.
                        if (!AppUtils.ListContains("310,410,411,22", p["billtype"].ToString()))
                        {
                            //组合开单 
                            if (p["billtype"].ToString() == "313")
                            {
                                // In every branch, bill type 313 is kept only when the
                                // combination-product flag is set.
                                if (SysData.CombinAtionProduct) resulte.Add(p);
                            }
                            else
                            {
                                resulte.Add(p);
                            }
                        }
                        
                    }
                }
                
            }
            else
            {
              foreach (IHashObject p in result)
              {
                  if (AppUtils.productName == "V1")
                  {
                      // Every code in this list is wrapped in commas, so "12" does not match
                      // inside ",126,". Each bill type is checked as ",code,".
                      string titlenot = ",165,166,167,168,169,170,171,172,173,174,175,148,150,149,151,139,126,311,162,163,22," ;
                      // A bill with an empty billtype is always kept. Under V1, codes in titlenot
                      // and 310, 410 and 411 are hidden.
                      if (p["billtype"].ToString() == "" || (!titlenot.Contains("," + p["billtype"].ToString() + ",") && p["billtype"].ToString() != "310" && p["billtype"].ToString() != "410" && p["billtype"].ToString() != "411") )
                      {
                          //组合开单 
                          if (p["billtype"].ToString() == "313")
                          {
                              if (SysData.CombinAtionProduct) resulte.Add(p);
                          }
                          else
                          {
                              resulte.Add(p);
                          }
                      }
                      
                  }
                  else
                  {
                      //组合开单 
                      if (p["billtype"].ToString() == "313")
                      {
                          if (SysData.CombinAtionProduct) resulte.Add(p);
                      }
                      else
                      {
                          resulte.Add(p);
                      }
                  }
              }
            }
           
            Context["billTypes"] = resulte;
        }
    }
}
