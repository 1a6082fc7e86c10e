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

    /// <summary>BBS_PersonalNoteDataSource 的查询</summary>
    public class BBS_PersonalNoteDataSourceHelper : DataSourceHelper
    {
        public BBS_PersonalNoteDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_BBS_PersonalNote") { }
    }

    /// <summary>LoginCountCheckPagerSource 的查询</summary>
    public class LoginCountCheckDataSourceHelper : DataSourceHelper
    {
        public LoginCountCheckDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_LoginCountCheck") { }
    }

    /// <summary>TemplateAddPagerSource 的查询</summary>
    public class TemplateAddDataSourceHelper : DataSourceHelper
    {
        public TemplateAddDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_TemplateAdd") { }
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

    /// <summary>InExpDetailDataSource 的查询</summary>
    public class InExpDetailHelper : DataSourceHelper
    {
        public InExpDetailHelper(DbHelper dbHelper) : base(dbHelper, "Web_InExpDetail") { }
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

    /// <summary>BuyQueryDetailDataSource 的查询</summary>
    public class BuyQueryDetailHelper : DataSourceHelper
    {
        public BuyQueryDetailHelper(DbHelper dbHelper) : base(dbHelper, "Web_BuyQueryDetail") { }
    }
}

namespace CarpaServer.Common
{
    /// <summary>短信发送号码</summary>
    public class SendNoteTelDataSourceHelper : DataSourceHelper
    {
        public SendNoteTelDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_SendNoteTel") { }
    }

    /// <summary>SearchExpOrComSingleDataSource 的查询</summary>
    public class SearchExpOrComSingleDataSourceHelper : DataSourceHelper
    {
        public SearchExpOrComSingleDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_SearchExpOrComSingle") { }
    }
}

namespace CarpaServer.Stock
{
    /// <summary>库存报警：自动生成采购草稿</summary>
    public class StockAlermAutoCaoGaoDataSourceHelper : DataSourceHelper
    {
        public StockAlermAutoCaoGaoDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_StockAlermAutoCaoGao") { }
    }

    /// <summary>ProduceModelDataSource 的查询</summary>
    public class ProduceModelDataSourceHelper : DataSourceHelper
    {
        public ProduceModelDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_ProduceModel") { }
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

    /// <summary>ChooseReceiptOneTypePagerSource 的查询</summary>
    public class ChooseReceiptOneTypePagerSourceHelper : DataSourceHelper
    {
        public ChooseReceiptOneTypePagerSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_ChooseReceiptOneType") { }
    }

    /// <summary>Custom_SearchMultiItemBtypeDataSource 的查询</summary>
    public class Custom_SearchMultiItemBtypeHelper : DataSourceHelper
    {
        public Custom_SearchMultiItemBtypeHelper(DbHelper dbHelper) : base(dbHelper, "Web_Custom_SearchMultiItemBtype") { }
    }

    /// <summary>VipCardType_SearchDataByAllSource 的查询</summary>
    public class VipCardType_SearchDataByAllHelper : DataSourceHelper
    {
        public VipCardType_SearchDataByAllHelper(DbHelper dbHelper) : base(dbHelper, "Web_VipCardType_SearchDataByAll") { }
    }
}

namespace CarpaServer.Stat
{
    /// <summary>LiftSubDataSource 的查询</summary>
    public class LiftSubHelper : DataSourceHelper
    {
        public LiftSubHelper(DbHelper dbHelper) : base(dbHelper, "Web_LiftSub") { }
    }
}

namespace CarpaServer.PriceProtect
{
    /// <summary>PriceProtectCxDataSource 的查询</summary>
    public class PriceProtectCxDataSourceHelper : DataSourceHelper
    {
        public PriceProtectCxDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_PriceProtectCx") { }
    }
}

namespace CarpaServer.QP.Nvip
{
    /// <summary>QpVipCardLxSetDataSource 的查询</summary>
    public class QpVipCardLxSetDataSourceHelper : DataSourceHelper
    {
        public QpVipCardLxSetDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_QpVipCardLxSet") { }
    }
}

namespace CarpaServer.QP.Repair
{
    /// <summary>RepairInterviewDataSource 的查询</summary>
    public class RAlertDataSourceHelper : DataSourceHelper
    {
        public RAlertDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_RAlert") { }
    }
}

namespace CarpaServer.Vch
{
    /// <summary>SearchDataSource 的查询</summary>
    public class SearchHelper : DataSourceHelper
    {
        public SearchHelper(DbHelper dbHelper) : base(dbHelper, "Web_Search") { }
    }
}

namespace CarpaServer.Advantage
{
    /// <summary>SelectAdvantageDataSource 的查询</summary>
    public class SelectAdvantageDataSourceHelper : DataSourceHelper
    {
        public SelectAdvantageDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_SelectAdvantage") { }
    }
}

namespace CarpaServer.Nvip
{
    /// <summary>VipConsumeMxDataSource 的查询</summary>
    public class VipConsumeMxDataSourceHelper : DataSourceHelper
    {
        public VipConsumeMxDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_VipConsumeMx") { }
    }

    /// <summary>VipCzCxDataSource 的查询</summary>
    public class VipCzCxDataSourceHelper : DataSourceHelper
    {
        public VipCzCxDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_VipCzCx") { }
    }
}
