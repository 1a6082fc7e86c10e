/*
 * Lists rows through the stored procedure QP_SelP, using the caller's parameter hash after the
 * constructor fixes the deleted flag, operator and table name. It also blanks eight text filters.
 * No summary items are added.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
namespace CarpaServer.Base
{
    [Serializable]
    public class PtypeListPagerSource : XWDbPagerDataSource
    {
        public PtypeListPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["ifDeleted"] = 0;
            queryParams["chvOperatorID"] = UserInfo.UserID;
            queryParams["DbName"] = "Ptype";

            // These eight filters are overwritten with empty strings, so any values the caller
            // placed under these keys are discarded before the query runs.
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";
            queryParams["entrycode"] = "";
            queryParams["standard"] = "";
            queryParams["type"] = "";
            queryParams["name"] = "";
            queryParams["pycode"] = "";
            queryParams["area"] = "";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            var dt =AppUtilsFunction.ExecuteProcedure("QP_SelP", queryParams);

            return dt;
            
        }



        /// <summary>
        /// Left empty, so the pager shows no summary totals for this list.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {}
    }

 }
