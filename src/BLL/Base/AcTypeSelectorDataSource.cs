/*
 * Serves the account-type selector as a paged data source, running one of three stored procedures
 * chosen from the page parameters. The constructor keeps the page parameters. DoQuery fills
 * defaults for three keys and adds the query parameters. It returns an empty table when no stypeid
 * is given, and otherwise returns the result of the chosen procedure.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class AcTypeSelectorDataSource : XWDbPagerDataSource
    {
        // 构造函数
        //传递页面参数到数据源中
        public AcTypeSelectorDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }


        // 获取数据
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dataTable = new DataTable();
            queryParams.CheckSetValue("parid", string.Empty);
            queryParams.CheckSetValue("stypeid", string.Empty);
            queryParams.CheckSetValue("query", string.Empty);

            // @Delete is 1 only when durl is exactly "delete", otherwise 0; it is added before the
            // early return below.
            if (queryParams.GetValue("durl","").Equals("delete"))
                dbHelper.AddParameter("@Delete", 1);
            else dbHelper.AddParameter("@Delete", 0);

            // Without an stypeid no procedure runs, and the caller gets a DataTable with no
            // columns and no rows.
            if (((IHashObject)queryParams)["stypeid"].ToString() == string.Empty)

                return dataTable;

            dbHelper.AddParameter("@chvOperatorID", UserInfo.UserID);
            dbHelper.AddParameter("@STypeId", ((IHashObject)queryParams)["stypeid"].ToString());
            dbHelper.AddParameter("@ParId", ((IHashObject)queryParams)["parid"].ToString());
            dbHelper.AddParameter("@Query", ((IHashObject)queryParams)["query"].ToString());

            // 根据辅助核算项目过滤
            if (!queryParams.GetValue<string>("durl", string.Empty).Equals("CheckAccount.gaml"))
            {
                // The page must supply assistcheckitems and assistcheckitemcount here, because
                // unlike parid, stypeid and query they get no default above.
                dbHelper.AddParameter("@AssistCheckItems", ((IHashObject)queryParams)["assistcheckitems"].ToString());
                dbHelper.AddParameter("@AssistCheckItemCount", ((IHashObject)queryParams)["assistcheckitemcount"].ToString());
            }
            if (queryParams.GetValue<string>("isShowFirstLevel") == "1")
            {
                // An isShowFirstLevel of "1" takes precedence over durl in choosing the procedure.
                return dbHelper.ExecuteProcedure("Web_AcTypeSELECTShowFirstLeveal");            
            }
           
            // CheckAccount.gaml uses the son-selector procedure, which receives no assist-check
            // parameters; any other durl uses the general query.
            if (queryParams.GetValue<string>("durl", string.Empty).Equals("CheckAccount.gaml"))
                return dbHelper.ExecuteProcedure("Web_AcTypeSonSelectorQuery");
            else
                return dbHelper.ExecuteProcedure("Web_AcTypeSelectorQuery");
        }
    }
}
