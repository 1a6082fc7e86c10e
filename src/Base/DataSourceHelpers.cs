using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Base
{
    /// <summary>
    /// 基本信息选择、搜索页面的查询：各以同名的存储过程取数，参数取自页面的查询参数
    /// </summary>
    public abstract class BaseSearchHelper
    {
        private readonly DbHelper dbHelper;
        private readonly string procedureName;

        protected BaseSearchHelper(DbHelper dbHelper, string procedureName)
        {
            this.dbHelper = dbHelper;
            this.procedureName = procedureName;
        }

        public DataTable DoQuery(IHashObject queryParams)
        {
            queryParams.CheckSetValue("operatorid", UserInfo.UserID);
            return dbHelper.ExecuteProcedure(procedureName, queryParams);
        }
    }

    /// <summary>选择收款类型</summary>
    public class ChooseReceiptTypePagerSourceHelper : BaseSearchHelper
    {
        public ChooseReceiptTypePagerSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_ChooseReceiptType") { }
    }

    /// <summary>通用搜索</summary>
    public class Currency_SearchDataSourceByAllHelper : BaseSearchHelper
    {
        public Currency_SearchDataSourceByAllHelper(DbHelper dbHelper) : base(dbHelper, "Web_Currency_SearchDataByAll") { }
    }

    /// <summary>自定义项搜索：自定义内容</summary>
    public class Custom_SearchCustomDataSourceHelper : BaseSearchHelper
    {
        public Custom_SearchCustomDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_Custom_SearchCustom") { }
    }

    /// <summary>自定义项搜索：自定义项目</summary>
    public class Custom_SearchItemDataSourceHelper : BaseSearchHelper
    {
        public Custom_SearchItemDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_Custom_SearchItem") { }
    }
}
