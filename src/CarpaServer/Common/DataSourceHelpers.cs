// 各数据源的查询助手，各在其数据源的命名空间；存储过程名取自助手之名
using Carpa.Web.Script;

namespace CarpaServer.NewOA
{
    /// <summary>论坛：个人发件箱</summary>
    public class BBS_PersonalOutboxDataSourceHelper : DataSourceHelper
    {
        public BBS_PersonalOutboxDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_BBS_PersonalOutbox") { }
    }

    /// <summary>会议：个人设置</summary>
    public class SetupPersonalDataSourceHelper : DataSourceHelper
    {
        public SetupPersonalDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_SetupPersonal") { }
    }
}

namespace CarpaServer.LendBorrow
{
    /// <summary>借入借出单明细</summary>
    public class BorrowLendBillDetailDataSourceHelper : DataSourceHelper
    {
        public BorrowLendBillDetailDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_BorrowLendBillDetail") { }
    }

    /// <summary>借入借出商品查询</summary>
    public class LineProductQueryDataSourceHelper : DataSourceHelper
    {
        public LineProductQueryDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_LineProductQuery") { }
    }
}

namespace CarpaServer.Account
{
    /// <summary>部门明细</summary>
    public class DepartDetailHelper : DataSourceHelper
    {
        public DepartDetailHelper(DbHelper dbHelper) : base(dbHelper, "Web_DepartDetail") { }
    }
}

namespace CarpaServer.AC
{
    /// <summary>业务明细（销售列表报表）</summary>
    public class SaleListReportHelper : DataSourceHelper
    {
        public SaleListReportHelper(DbHelper dbHelper) : base(dbHelper, "Web_SaleListReport") { }
    }
}

namespace CarpaServer.QP.Stat
{
    /// <summary>导入模板</summary>
    public class ImportModelSource2Helper : DataSourceHelper
    {
        public ImportModelSource2Helper(DbHelper dbHelper) : base(dbHelper, "Web_ImportModelSource2") { }
    }
}

namespace CarpaServer.PriceInfo
{
    /// <summary>价格跟踪查询</summary>
    public class PriceTrackCxDataSourceHelper : DataSourceHelper
    {
        public PriceTrackCxDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_PriceTrackCx") { }
    }
}

namespace CarpaServer.Buy
{
    /// <summary>商品采购明细</summary>
    public class PtypeItemBuyDetailHelper : DataSourceHelper
    {
        public PtypeItemBuyDetailHelper(DbHelper dbHelper) : base(dbHelper, "Web_PtypeItemBuyDetail") { }
    }
}

namespace CarpaServer.Common
{
    /// <summary>短信发送号码</summary>
    public class SendNoteTelDataSourceHelper : DataSourceHelper
    {
        public SendNoteTelDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_SendNoteTel") { }
    }
}

namespace CarpaServer.Stock
{
    /// <summary>库存报警：自动生成采购草稿</summary>
    public class StockAlermAutoCaoGaoDataSourceHelper : DataSourceHelper
    {
        public StockAlermAutoCaoGaoDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_StockAlermAutoCaoGao") { }
    }
}

namespace CarpaServer.SETreferenceplan
{
    /// <summary>参照方案提成</summary>
    public class SetReferencePlanCommissionHelper : DataSourceHelper
    {
        public SetReferencePlanCommissionHelper(DbHelper dbHelper) : base(dbHelper, "Web_SetReferencePlanCommission") { }
    }
}
