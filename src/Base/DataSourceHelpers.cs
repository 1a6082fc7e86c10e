using Carpa.Web.Script;

namespace CarpaServer.Base
{
    /// <summary>选择收款类型</summary>
    public class ChooseReceiptTypePagerSourceHelper : DataSourceHelper
    {
        public ChooseReceiptTypePagerSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_ChooseReceiptType") { }
    }

    /// <summary>通用搜索</summary>
    public class Currency_SearchDataSourceByAllHelper : DataSourceHelper
    {
        public Currency_SearchDataSourceByAllHelper(DbHelper dbHelper) : base(dbHelper, "Web_Currency_SearchDataByAll") { }
    }

    /// <summary>自定义项搜索：自定义内容</summary>
    public class Custom_SearchCustomDataSourceHelper : DataSourceHelper
    {
        public Custom_SearchCustomDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_Custom_SearchCustom") { }
    }

    /// <summary>自定义项搜索：自定义项目</summary>
    public class Custom_SearchItemDataSourceHelper : DataSourceHelper
    {
        public Custom_SearchItemDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_Custom_SearchItem") { }
    }

    /// <summary>自定义项：附加项目</summary>
    public class Custom_PlusItemDataSourceHelper : DataSourceHelper
    {
        public Custom_PlusItemDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_Custom_PlusItem") { }
    }
}
