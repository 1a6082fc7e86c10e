/*
 * Pages login-user rows through the Web_QueryLoginUser procedure. The constructor sets the
 * operator and filter parameters, and DoQuery copies parid into typeid just before the call.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Base
{
    [Serializable()]
    public class LoginUserDataSourceDataSource : XWDbPagerDataSource
    {
         public LoginUserDataSourceDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // The operator id always comes from the current UserInfo and replaces any value the
            // caller passed.
            queryParams["operatorid"] = UserInfo.UserID;
            queryParams["filter"] = queryParams["filterstr"];
            queryParams["typeid"] = "";
        }
         /// <summary>获取查询用到的存储过程名称</summary>
         private string GetProcedureName()
         {
             return "Web_QueryLoginUser";
         }
         protected override DataTable DoQuery(DbHelper dbHelper)
         {
             DataTable resultTable = new DataTable();
             // typeid becomes an empty string when parid is absent, replacing the placeholder set
             // in the constructor.
             queryParams["typeid"] = queryParams.GetValue<string>("parid","") ?? "";
            
             resultTable = AppUtilsFunction.ExecuteProcedure(GetProcedureName(), queryParams);
             return resultTable;

         }
        
    }
}
