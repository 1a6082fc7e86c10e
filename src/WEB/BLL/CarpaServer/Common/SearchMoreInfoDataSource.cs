/*
 * Builds the paged data source behind a selection dialog for units and similar records. The
 * constructor maps incoming page parameters onto the procedure's parameter names and fills
 * defaults. DoQuery then adjusts typeid by btype and strflag. It runs the procedure that
 * GetProcedureName picks and post-processes the resulting table. Both phases read and write the
 * single queryParams hash, so DoQuery relies on the btype and ntypeid values the constructor set.
 */
using System;
using System.Data;
using System.Web;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Common
{
    /// <summary>
    /// 客实单位选择对话框数据源
    /// </summary>
    [Serializable]
    public class SearchMoreInfoDataSource : XWDbPagerDataSource
    {

        public SearchMoreInfoDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams refers to the caller's hash, so every write below also changes that
            // object.
            queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;
            queryParams["btype"] = queryParams["strflag"];
            queryParams["typeid"] = queryParams["strbaseid"];
            queryParams["filter"] = queryParams["filterstr"];
            queryParams["ntype"] = "0";
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";
            queryParams["entrycode"] = "";
            queryParams["ntypeid"] = queryParams["strbaseid"];
            queryParams["dwgno"] = "";
            queryParams["area"] = "";
            queryParams["type"] = "";
            queryParams["generaltype"] = "";
            queryParams["generaldwgno"] = "";
            queryParams["ifmultlimit"] = queryParams.GetValue<int>("ifmultlimit", 0);
            // frombill starts as 1 when durl equals RepairCombBill.gaml ignoring case, else 0; the
            // checks that follow can overwrite it.
            queryParams["frombill"] = queryParams["durl"].ToString().ToLower() == "RepairCombBill.gaml".ToLower() ? 1 : 0;
            if (queryParams["durl"].ToString() == "ImportProduceModel")
            {
                queryParams["frombill"] = 2; //款式品类明细
            }

            // This runs after the durl checks, so the coupon tab wins: durl ImportProduceModel
            // with tab index 2 ends with frombill 1, not 2.
            if (queryParams.GetValue<int>("couponinfotabindex", 0) == 3)
            {
                queryParams["frombill"] = 3; // 礼券卡类型
            }else if(queryParams.GetValue<int>("couponinfotabindex", 0) == 2){
                queryParams["frombill"] = 1; //礼券查询查正常kprice
            }

            queryParams["isallktype"] = queryParams.GetValue<int>("isallktype", 2);
            if (queryParams.GetValue<string>("btype") == "CARsGO")
            {
                queryParams["typeid"] = queryParams.GetValue<string>("ktypeid", "");
            }
            // ntypeid is copied again after a possible ktypeid substitution, so it keeps the
            // typeid from before the newtcbill clearing below.
            queryParams["ntypeid"] = queryParams["typeid"];
            // A non-null newtcbill clears typeid but leaves ntypeid; the same key also selects the
            // NewTc procedure in GetProcedureName.
            if (queryParams.ContainsKey("newtcbill"))
            {
                if (queryParams["newtcbill"] != null)
                {

                    queryParams["typeid"] = "";

                }
            }
            queryParams["showstop"] = queryParams.GetValue<int>("showstop", 0);
            queryParams["showstops"] = queryParams.GetValue<int>("showstops", 1);


        }

        /// <summary>
        /// The order of checks sets priority: tag del first, then a non-empty accountassiststype,
        /// then a non-null newtcbill, otherwise the default procedure.
        /// </summary>
        private string GetProcedureName()
        {
            var isDel = queryParams.GetValue<string>("tag", "") == "del";
            var useAccountAssistsProcName = !string.IsNullOrEmpty(queryParams.GetValue<string>("accountassiststype", string.Empty));
            if (isDel)
                return "Web_QuerySearchMoreInfoDelete";
            if (useAccountAssistsProcName)
                return "Web_AccountReportAssistStypeQuery";
            if (queryParams.ContainsKey("newtcbill"))
               if(queryParams["newtcbill"]!=null)
                    return "Web_QuerySearchMoreInfoByNewTc";
            return "Web_QuerySearchMoreInfo";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // For the listed btype values, typeid is restored from ntypeid, which undoes any
            // clearing done for newtcbill.
            if (IsNtypeidToTypeid())
            {
                queryParams["typeid"] = queryParams["ntypeid"];

            }
            if (queryParams["btype"].ToString() == "CARGO")
            {
                queryParams["typeid"] = queryParams["ktypeid"];
            }
            // This check runs last, so for AB it overrides the CARGO assignment above with
            // ntypeid.
            if (queryParams["strflag"].ToString() == "AB")//出入类核算门店选择不能包含库位
            {
                queryParams["typeid"] = queryParams["ntypeid"];
            }
            DataTable dt = new DataTable();
            dt = AppUtilsFunction.ExecuteProcedure(GetProcedureName(), queryParams);

            // When no employee has a typeId outside 00000 and 00001, a row for 00001 with user
            // code admin is appended to the procedure's result.
            if (queryParams.ContainsKey("typename") && queryParams.GetValue<string>("typename") == "fmetype")
            {
                int count = AppUtilsFunction.ExecuteIntSQL("SELECT COUNT(*) FROM employee WHERE typeId NOT IN('00000','00001')");
                if (count == 0)
                {
                    DataRow dr = dt.NewRow();
                    dr["TypeId"] = "00001";
                    dr["SonNum"] = "0";
                    dr["UserCode"] = "admin";
                    dr["FullName"] = "超级用户";
                    dt.Rows.Add(dr);
                }
            }

            // For cashbankday, rows whose Usercode is one of the three listed codes are dropped.
            // The remaining rows are copied into a clone with the same columns, and that clone is
            // returned.
            if (queryParams.GetValue<string>("durl").Equals("cashbankday"))
            {
                DataTable dtnew = dt.Clone();

                foreach (DataRow dr in dt.Select("Usercode NOT IN('2181','2131','1151')"))
                {
                    DataRow dr2 = dtnew.NewRow();
                    dr2.ItemArray = dr.ItemArray;
                    dtnew.Rows.Add(dr2);
                }
                return dtnew;

            }                   

            return dt;
        }

        /// <summary>
        /// True only when btype is present and its text is one of the comma-separated codes.
        /// </summary>
        private bool IsNtypeidToTypeid()
        {
            return queryParams.ContainsKey("btype") && AppUtils.ListContains("A,FY,FYB,SR,SRB,GDZC,ZC", queryParams["btype"].ToString());
        }
    }
}
