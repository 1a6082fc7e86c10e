/*
 * Pager data source for a single-tree base-info search. The constructor renames the caller's keys
 * to the argument names the procedures read, fills fixed blanks, and derives a frombill code from
 * the calling page in durl. DoQuery may restore typeid from ntypeid, then runs whichever of six
 * procedures ReturnProcedureName picks.
 */
using System;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa.Script;

namespace CarpaServer.Common
{
    [Serializable]
    public class SearchOneTreeSingleDataSource : XWDbPagerDataSource
    {
        public SearchOneTreeSingleDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
             queryParams = pageParams;
             queryParams["operatorid"] = UserInfo.UserID;
             // filter, btype and typeid take the values of filterstr, strflag and strbaseid.
             queryParams["filter"] = queryParams["filterstr"];
             queryParams["ntype"] = "0";
             queryParams["usercode"] = "";
             queryParams["fullname"] = "";
             queryParams["entrycode"] = "";
             queryParams["dwgno"] = "";
             queryParams["area"] = "";
             queryParams["type"] = "";
             queryParams["generaltype"] = "";
             queryParams["generaldwgno"] = "";
             queryParams["stypeid"] = queryParams.GetValue<string>("stypeid", "");
             queryParams["btype"] = queryParams["strflag"];
             queryParams["typeid"] = queryParams["strbaseid"];
             // frombill is 1 when durl names one of six bill pages, else 0; a null durl value
             // would throw on ToString here.
             queryParams["frombill"] = (queryParams["durl"].ToString().Equals("RepairCombBill.gaml") || queryParams["durl"].ToString().Equals("VoucherBill") || queryParams["durl"].ToString().Equals("OldBill") || queryParams["durl"].ToString().Equals("LoadOrderBill") || queryParams["durl"].ToString().Equals("InvoiceSelectBill") || queryParams["durl"].ToString().Equals("Old_LendOrBorrowBill")) ? 1 : 0;
             // Four report pages override frombill to 2 and DetailsVirtualStockLine.gaml to 3;
             // e.g. durl StockDistribute gives 2, VoucherBill keeps 1.
             if (queryParams["durl"].ToString() == "FactStockBill" 
                || queryParams["durl"].ToString() == "HistoryBjKcXj" 
                || queryParams["durl"].ToString() == "StatVkInfo" 
                || queryParams["durl"].ToString() == "StockDistribute")
             {
                 queryParams["frombill"] = 2;            
             }
             else if(queryParams.GetValue<string>("durl","")=="DetailsVirtualStockLine.gaml"){
                 queryParams["frombill"] = 3;            
             }
             // ntypeid keeps the strbaseid value so DoQuery can copy it back into typeid.
             queryParams["ntypeid"] = queryParams["typeid"];
             queryParams["verifyid"] = pageParams.GetValue<string>("verifyid", string.Empty);
             queryParams["durl"] = queryParams["durl"];
             queryParams["iniaccountstypeid"] = queryParams["stypeid"];
             queryParams["showstopk"] = queryParams.GetValue<string>("showstopk", "1");
             queryParams["isservice"] = queryParams.GetValue<string>("isservice", "1");
             queryParams["isvoucher"] = pageParams.GetValue<int>("isvoucher", 0);
             queryParams["showstops"] = queryParams.GetValue<string>("showstops", "1");
             queryParams["iscombination"] = queryParams.GetValue<int>("iscombination", 0);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Only when btype is A, FY, FYB, SR, SRB, GDZC or ZC is typeid reset from ntypeid
            // before the call.
            if (IsNtypeidToTypeid())
            {
                queryParams["typeid"] = queryParams["ntypeid"];
            }
            queryParams["iscombination"] = queryParams.GetValue<int>("iscombination", 0);
            return AppUtilsFunction.ExecuteProcedure(ReturnProcedureName(), queryParams);
        }

        private string ReturnProcedureName(){            
            // Checks run in order and the first match wins; e.g. strflag KS with tag del gives
            // Web_SearchOneKIncludeStypeiddel, strflag KS alone gives
            // Web_SearchOneKIncludeStypeid.
            if(queryParams.GetValue<string>("durl")== "AccountingPeriodAssist.gaml")
                return "Web_AcIniAccountQueryAssistStype";
            else if(!string.IsNullOrEmpty(queryParams.GetValue<string>("accountassiststype",string.Empty)))
                return "Web_AccountReportAssistStypeQuery";
            else if (queryParams.GetValue<string>("strflag") == "KS" && queryParams.GetValue<string>("tag", "") == "del")            
                return "Web_SearchOneKIncludeStypeiddel";            
            else if (queryParams.GetValue<string>("tag", "") == "del")            
                return "Web_QuerySearchOneBaseInfoDelete";
            else if (queryParams.GetValue<string>("strflag") == "KS")            
                return "Web_SearchOneKIncludeStypeid";            
            else                           
                return "Web_QuerySearchOneBaseInfo";            
        }
        private bool IsNtypeidToTypeid()
        {
            return queryParams.ContainsKey("btype") && AppUtils.ListContains("A,FY,FYB,SR,SRB,GDZC,ZC",queryParams["btype"].ToString());            
        }
    }
}
