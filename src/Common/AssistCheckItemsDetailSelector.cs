/*
 * Paged selector of assist check item details. Each query adds the current user's ID as operatorid
 * and runs Web_QueryAssistCheckItemsDetail_Selector through the pager's DbHelper.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Common
{
    /// <summary>
    /// 查询辅助选择项目
    /// </summary>
    /// <example>
    /// 用户代码格式：
    /// 类型用户代码.项目用户代码.明细属性1.明细属性2
    /// typeusercode.itemusercode.detailAttribute1.detailAttribute2
    /// 
    /// 
    /// </example>
    [Serializable]
    public class AssistCheckItemsDetailSelector : XWDbPagerDataSource
    {
        public AssistCheckItemsDetailSelector(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            try
            {
                queryParams["operatorid"] = UserInfo.UserID;
                return dbHelper.ExecuteProcedure("Web_QueryAssistCheckItemsDetail_Selector", queryParams);
            }
            catch (Exception e)
            {

                // Any failure is rethrown as a plain Exception carrying only the message, so
                // callers get the text but not the original exception type or stack trace.
                throw new Exception(e.Message);
            }

        }
    }
}
