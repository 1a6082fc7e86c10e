// 各数据源的查询助手，各在其数据源的命名空间；存储过程名取自助手之名
using Carpa.Web.Script;

namespace CarpaServer.NewOA
{
    /// <summary>论坛：个人发件箱</summary>
    public class BBS_PersonalOutboxDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Each DoQuery here runs Web_BBS_PersonalOutbox after the operatorid check.
        /// </summary>
        public BBS_PersonalOutboxDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_BBS_PersonalOutbox") { }
    }

    /// <summary>会议：个人设置</summary>
    public class SetupPersonalDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_SetupPersonal; the page's parameters pass through after the operatorid check.
        /// </summary>
        public SetupPersonalDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_SetupPersonal") { }
    }

    /// <summary>BBS_PersonalNoteDataSource 的查询</summary>
    public class BBS_PersonalNoteDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Binds this helper to Web_BBS_PersonalNote for all three DoQuery overloads.
        /// </summary>
        public BBS_PersonalNoteDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_BBS_PersonalNote") { }
    }

    /// <summary>LoginCountCheckPagerSource 的查询</summary>
    public class LoginCountCheckDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_LoginCountCheck; the out overloads read its first non-DBNull output.
        /// </summary>
        public LoginCountCheckDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_LoginCountCheck") { }
    }

    /// <summary>TemplateAddPagerSource 的查询</summary>
    public class TemplateAddDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Every query runs Web_TemplateAdd after UserInfo.UserID is offered as operatorid.
        /// </summary>
        public TemplateAddDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_TemplateAdd") { }
    }

    /// <summary>ArticleRightListPagerSource 的查询</summary>
    public class ArticleRightListDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_ArticleRightList with the caller's parameters and the operatorid step.
        /// </summary>
        public ArticleRightListDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_ArticleRightList") { }
    }

    /// <summary>CarpaServer/NewOA/BBS_ColRightPagerSource.cs 的查询</summary>
    public class BBS_ColRightDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_BBS_ColRight; rows come back as the procedure returns them.
        /// </summary>
        public BBS_ColRightDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_BBS_ColRight") { }
    }

    /// <summary>BBS_ColSinglePagerSource 的查询</summary>
    public class BBS_ColSingleDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_BBS_ColSingle through the DbHelper given here.
        /// </summary>
        public BBS_ColSingleDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_BBS_ColSingle") { }
    }

    /// <summary>BBS_CopyRightPagerSource 的查询</summary>
    public class BBS_CopyRightDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Each DoQuery executes Web_BBS_CopyRight with the operatorid check done first.
        /// </summary>
        public BBS_CopyRightDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_BBS_CopyRight") { }
    }

    /// <summary>BBS_PersonalInboxDataSource 的查询</summary>
    public class BBS_PersonalInboxDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_BBS_PersonalInbox with the page's parameters after the operatorid check.
        /// </summary>
        public BBS_PersonalInboxDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_BBS_PersonalInbox") { }
    }

    /// <summary>BBS_PersonalMessageDataSource 的查询</summary>
    public class BBS_PersonalMessageDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_BBS_PersonalMessage; only the out overloads read its output parameters.
        /// </summary>
        public BBS_PersonalMessageDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_BBS_PersonalMessage") { }
    }

    /// <summary>BBS_PersonalUserOnlineDataSource 的查询</summary>
    public class BBS_PersonalUserOnlineDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_BBS_PersonalUserOnline after UserInfo.UserID is offered as operatorid.
        /// </summary>
        public BBS_PersonalUserOnlineDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_BBS_PersonalUserOnline") { }
    }

    /// <summary>BBS_SelectDepartmentPagerSource 的查询</summary>
    public class BBS_SelectDepartmentDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Every query on this helper executes Web_BBS_SelectDepartment.
        /// </summary>
        public BBS_SelectDepartmentDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_BBS_SelectDepartment") { }
    }

    /// <summary>BBS_SetupDesktopPagerSource 的查询</summary>
    public class BBS_SetupDesktopDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_BBS_SetupDesktop; the caller's parameter object keeps any stored operatorid
        /// afterwards.
        /// </summary>
        public BBS_SetupDesktopDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_BBS_SetupDesktop") { }
    }

    /// <summary>CarpaServer/NewOA/PersonalListPagerSource.cs 的查询</summary>
    public class PersonalListDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_PersonalList for all DoQuery overloads.
        /// </summary>
        public PersonalListDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_PersonalList") { }
    }

    /// <summary>TemplateListPagerSource 的查询</summary>
    public class TemplateListPagerSourceDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// The procedure name keeps PagerSource and drops only the trailing DataSourceHelper,
        /// giving Web_TemplateListPagerSource.
        /// </summary>
        public TemplateListPagerSourceDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_TemplateListPagerSource") { }
    }

    /// <summary>TemplateViewPagerSource 的查询</summary>
    public class TemplateViewDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_TemplateView with the operatorid check done before execution.
        /// </summary>
        public TemplateViewDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_TemplateView") { }
    }
}

namespace CarpaServer.LendBorrow
{
    /// <summary>借入借出单明细</summary>
    public class BorrowLendBillDetailDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_BorrowLendBillDetail with the page's parameters and the operatorid step.
        /// </summary>
        public BorrowLendBillDetailDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_BorrowLendBillDetail") { }
    }

    /// <summary>借入借出商品查询</summary>
    public class LineProductQueryDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Each DoQuery executes Web_LineProductQuery through the given DbHelper.
        /// </summary>
        public LineProductQueryDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_LineProductQuery") { }
    }

    /// <summary>BorrowLendBillDraftDataSource 的查询</summary>
    public class BorrowLendBillDraftDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_BorrowLendBillDraft; when there is no output, the out overloads give 0.
        /// </summary>
        public BorrowLendBillDraftDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_BorrowLendBillDraft") { }
    }

    /// <summary>DetailProductQueryDataSource 的查询</summary>
    public class DetailProductQueryDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_DetailProductQuery with the operatorid check done first.
        /// </summary>
        public DetailProductQueryDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_DetailProductQuery") { }
    }

    /// <summary>ProductQueryListDataSource 的查询</summary>
    public class ProductQueryListDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_ProductQueryList; rows are returned as the procedure produces them.
        /// </summary>
        public ProductQueryListDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_ProductQueryList") { }
    }
}

namespace CarpaServer.Account
{
    /// <summary>部门明细</summary>
    public class DepartDetailHelper : DataSourceHelper
    {
        /// <summary>
        /// The class name lacks DataSource, but the procedure is still Web_DepartDetail.
        /// </summary>
        public DepartDetailHelper(DbHelper dbHelper) : base(dbHelper, "Web_DepartDetail") { }
    }

    /// <summary>InExpDetailDataSource 的查询</summary>
    public class InExpDetailHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_InExpDetail after UserInfo.UserID is offered as operatorid.
        /// </summary>
        public InExpDetailHelper(DbHelper dbHelper) : base(dbHelper, "Web_InExpDetail") { }
    }

    /// <summary>AccountTimeDetailDataSource 的查询</summary>
    public class AccountTimeDetailDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_AccountTimeDetail for all DoQuery overloads.
        /// </summary>
        public AccountTimeDetailDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_AccountTimeDetail") { }
    }

    /// <summary>ArApAnsiDetailDataSource 的查询</summary>
    public class ArApAnsiDetailDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Each query executes Web_ArApAnsiDetail with the caller's parameters.
        /// </summary>
        public ArApAnsiDetailDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_ArApAnsiDetail") { }
    }

    /// <summary>ArApCx_DetailDataSource 的查询</summary>
    public class ArApCx_DetailDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_ArApCx_Detail, keeping the underscore in the procedure name.
        /// </summary>
        public ArApCx_DetailDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_ArApCx_Detail") { }
    }

    /// <summary>ArapCx_DetailQhDataSource 的查询</summary>
    public class ArapCx_DetailQhDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_ArapCx_DetailQh, spelled with lower-case "ap" as in the class name.
        /// </summary>
        public ArapCx_DetailQhDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_ArapCx_DetailQh") { }
    }

    /// <summary>InExpLineDataSource 的查询</summary>
    public class InExpLineHelper : DataSourceHelper
    {
        /// <summary>
        /// Each DoQuery here runs Web_InExpLine after the operatorid check.
        /// </summary>
        public InExpLineHelper(DbHelper dbHelper) : base(dbHelper, "Web_InExpLine") { }
    }

    /// <summary>InnerArQueryDetailDataSource 的查询</summary>
    public class InnerArQueryDetailDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_InnerArQueryDetail through the supplied DbHelper.
        /// </summary>
        public InnerArQueryDetailDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_InnerArQueryDetail") { }
    }

    /// <summary>QueryPTypeSaleDetailDataSource 的查询</summary>
    public class QueryPTypeSaleDetailHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_QueryPTypeSaleDetail with the page's parameters and the operatorid step.
        /// </summary>
        public QueryPTypeSaleDetailHelper(DbHelper dbHelper) : base(dbHelper, "Web_QueryPTypeSaleDetail") { }
    }
}


namespace CarpaServer.QP.Stat
{
    /// <summary>ApInvoiceReportDataSource 的查询</summary>
    public class ApInvoiceReportDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_ApInvoiceReport; its first non-DBNull output feeds the out overloads.
        /// </summary>
        public ApInvoiceReportDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_ApInvoiceReport") { }
    }

    /// <summary>导入模板</summary>
    public class ImportModelSource2Helper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_ImportModelSource2, keeping the numeric suffix of the class name.
        /// </summary>
        public ImportModelSource2Helper(DbHelper dbHelper) : base(dbHelper, "Web_ImportModelSource2") { }
    }

    /// <summary>ImportBillDataSource1 的查询</summary>
    public class ImportBillDataSource1Helper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_ImportBillDataSource1 after the operatorid check.
        /// </summary>
        public ImportBillDataSource1Helper(DbHelper dbHelper) : base(dbHelper, "Web_ImportBillDataSource1") { }
    }

    /// <summary>ImportBillDataSource1 的查询</summary>
    public class ImportBillDataSource2Helper : DataSourceHelper
    {
        /// <summary>
        /// This helper runs Web_ImportBillDataSource2, the second procedure of the pair.
        /// </summary>
        public ImportBillDataSource2Helper(DbHelper dbHelper) : base(dbHelper, "Web_ImportBillDataSource2") { }
    }

    /// <summary>ImportPickBillDataSource1 的查询</summary>
    public class ImportPickBillDataSource1Helper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_ImportPickBillDataSource1 with the caller's parameters.
        /// </summary>
        public ImportPickBillDataSource1Helper(DbHelper dbHelper) : base(dbHelper, "Web_ImportPickBillDataSource1") { }
    }

    /// <summary>ImportPickBillDataSource1 的查询</summary>
    public class ImportPickBillDataSource2Helper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_ImportPickBillDataSource2 for every DoQuery overload.
        /// </summary>
        public ImportPickBillDataSource2Helper(DbHelper dbHelper) : base(dbHelper, "Web_ImportPickBillDataSource2") { }
    }

    /// <summary>IntercourseSettingPagerSource 的查询</summary>
    public class IntercourseSettingPagerSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// The procedure name drops PagerSource, giving Web_IntercourseSetting.
        /// </summary>
        public IntercourseSettingPagerSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_IntercourseSetting") { }
    }
}

namespace CarpaServer.PriceInfo
{
    /// <summary>价格跟踪查询</summary>
    public class PriceTrackCxDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_PriceTrackCx after UserInfo.UserID is offered as operatorid.
        /// </summary>
        public PriceTrackCxDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_PriceTrackCx") { }
    }
}

namespace CarpaServer.Buy
{
    /// <summary>商品采购明细</summary>
    public class PtypeItemBuyDetailHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_PtypeItemBuyDetail with the page's parameters and the operatorid step.
        /// </summary>
        public PtypeItemBuyDetailHelper(DbHelper dbHelper) : base(dbHelper, "Web_PtypeItemBuyDetail") { }
    }

    /// <summary>BuyQueryDetailDataSource 的查询</summary>
    public class BuyQueryDetailHelper : DataSourceHelper
    {
        /// <summary>
        /// Each query executes Web_BuyQueryDetail through the given DbHelper.
        /// </summary>
        public BuyQueryDetailHelper(DbHelper dbHelper) : base(dbHelper, "Web_BuyQueryDetail") { }
    }
}

namespace CarpaServer.Common
{
    /// <summary>短信发送号码</summary>
    public class SendNoteTelDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_SendNoteTel with the operatorid check done first.
        /// </summary>
        public SendNoteTelDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_SendNoteTel") { }
    }

    /// <summary>SearchExpOrComSingleDataSource 的查询</summary>
    public class SearchExpOrComSingleDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_SearchExpOrComSingle for all overloads.
        /// </summary>
        public SearchExpOrComSingleDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_SearchExpOrComSingle") { }
    }

    /// <summary>AC_NewAtypeByParenetDataSource 的查询</summary>
    public class AC_NewAtypeByParenetDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_AC_NewAtypeByParenet, spelled as in the class name.
        /// </summary>
        public AC_NewAtypeByParenetDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_AC_NewAtypeByParenet") { }
    }

    /// <summary>AC_NewAtypeDataSource 的查询</summary>
    public class AC_NewAtypeDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_AC_NewAtype; the ByParenet helper uses a separate procedure.
        /// </summary>
        public AC_NewAtypeDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_AC_NewAtype") { }
    }

    /// <summary>FillEmployeeMultiDataSource 的查询</summary>
    public class FillEmployeeMultiDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Each DoQuery executes Web_FillEmployeeMulti after the operatorid check.
        /// </summary>
        public FillEmployeeMultiDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_FillEmployeeMulti") { }
    }

    /// <summary>FillStockDistributeDataSource 的查询</summary>
    public class FillStockDistributeDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_FillStockDistribute with the caller's parameters.
        /// </summary>
        public FillStockDistributeDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_FillStockDistribute") { }
    }

    /// <summary>LogDataSource 的查询</summary>
    public class LogDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_Log; rows pass through as the procedure returns them.
        /// </summary>
        public LogDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_Log") { }
    }
}

namespace CarpaServer.Stock
{
    /// <summary>库存报警：自动生成采购草稿</summary>
    public class StockAlermAutoCaoGaoDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_StockAlermAutoCaoGao, spelled as in the class name.
        /// </summary>
        public StockAlermAutoCaoGaoDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_StockAlermAutoCaoGao") { }
    }

    /// <summary>ProduceModelDataSource 的查询</summary>
    public class ProduceModelDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_ProduceModel after UserInfo.UserID is offered as operatorid.
        /// </summary>
        public ProduceModelDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_ProduceModel") { }
    }

    /// <summary>OnShelvesCaoGaoDataSource 的查询</summary>
    public class OnShelvesCaoGaoDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Each query executes Web_OnShelvesCaoGao through the given DbHelper.
        /// </summary>
        public OnShelvesCaoGaoDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_OnShelvesCaoGao") { }
    }

    /// <summary>StockAlermDataSource 的查询</summary>
    public class StockAlermDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_StockAlerm; the AutoCaoGao helper uses its own procedure.
        /// </summary>
        public StockAlermDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_StockAlerm") { }
    }

    /// <summary>StockAlertSetDgDataSource 的查询</summary>
    public class StockAlertSetDgDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_StockAlertSetDg, spelled "Alert", unlike the Alerm helpers.
        /// </summary>
        public StockAlertSetDgDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_StockAlertSetDg") { }
    }

    /// <summary>StockTransportCaoGaoDataSource 的查询</summary>
    public class StockTransportCaoGaoDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_StockTransportCaoGao with the page's parameters and the operatorid step.
        /// </summary>
        public StockTransportCaoGaoDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_StockTransportCaoGao") { }
    }

    /// <summary>StockTreeSingleAllDataSource 的查询</summary>
    public class StockTreeSingleAllDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Each DoQuery executes Web_StockTreeSingleAll after the operatorid check.
        /// </summary>
        public StockTreeSingleAllDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_StockTreeSingleAll") { }
    }
}

namespace CarpaServer.SETreferenceplan
{
    /// <summary>参照方案提成</summary>
    public class SetReferencePlanCommissionHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_SetReferencePlanCommission with the caller's parameters and the operatorid
        /// step.
        /// </summary>
        public SetReferencePlanCommissionHelper(DbHelper dbHelper) : base(dbHelper, "Web_SetReferencePlanCommission") { }
    }
}

namespace CarpaServer.Base
{
    /// <summary>选择收款类型</summary>
    public class ChooseReceiptTypePagerSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// The procedure name drops PagerSource, giving Web_ChooseReceiptType.
        /// </summary>
        public ChooseReceiptTypePagerSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_ChooseReceiptType") { }
    }

    /// <summary>通用搜索</summary>
    public class Currency_SearchDataSourceByAllHelper : DataSourceHelper
    {
        /// <summary>
        /// The procedure name differs from the class: DataSource becomes Data, giving
        /// Web_Currency_SearchDataByAll.
        /// </summary>
        public Currency_SearchDataSourceByAllHelper(DbHelper dbHelper) : base(dbHelper, "Web_Currency_SearchDataByAll") { }
    }

    /// <summary>自定义项搜索：自定义内容</summary>
    public class Custom_SearchCustomDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_Custom_SearchCustom after the operatorid check.
        /// </summary>
        public Custom_SearchCustomDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_Custom_SearchCustom") { }
    }

    /// <summary>自定义项搜索：自定义项目</summary>
    public class Custom_SearchItemDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_Custom_SearchItem; the SearchCustom helper uses a separate procedure.
        /// </summary>
        public Custom_SearchItemDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_Custom_SearchItem") { }
    }

    /// <summary>自定义项：附加项目</summary>
    public class Custom_PlusItemDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_Custom_PlusItem; UpdateCustom_PlusItem has its own procedure.
        /// </summary>
        public Custom_PlusItemDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_Custom_PlusItem") { }
    }

    /// <summary>ChooseReceiptOneTypePagerSource 的查询</summary>
    public class ChooseReceiptOneTypePagerSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_ChooseReceiptOneType, again with no PagerSource in the procedure name.
        /// </summary>
        public ChooseReceiptOneTypePagerSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_ChooseReceiptOneType") { }
    }

    /// <summary>Custom_SearchMultiItemBtypeDataSource 的查询</summary>
    public class Custom_SearchMultiItemBtypeHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_Custom_SearchMultiItemBtype with the page's parameters.
        /// </summary>
        public Custom_SearchMultiItemBtypeHelper(DbHelper dbHelper) : base(dbHelper, "Web_Custom_SearchMultiItemBtype") { }
    }

    /// <summary>VipCardType_SearchDataByAllSource 的查询</summary>
    public class VipCardType_SearchDataByAllHelper : DataSourceHelper
    {
        /// <summary>
        /// Each query executes Web_VipCardType_SearchDataByAll after the operatorid check.
        /// </summary>
        public VipCardType_SearchDataByAllHelper(DbHelper dbHelper) : base(dbHelper, "Web_VipCardType_SearchDataByAll") { }
    }

    /// <summary>PtypeMulInfoXWDbPagerDataProcessor 的查询</summary>
    public class Custom_PtypeMulInfoBtypeHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_Custom_PtypeMulInfoBtype, named after the class rather than after the processor
        /// in the summary.
        /// </summary>
        public Custom_PtypeMulInfoBtypeHelper(DbHelper dbHelper) : base(dbHelper, "Web_Custom_PtypeMulInfoBtype") { }
    }

    /// <summary>PTypeDbmSetLineDataSource 的查询</summary>
    public class PTypeDbmSetLineDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_PTypeDbmSetLine; PTypeDbmSet in CarpaServer.PriceProtect uses a separate
        /// procedure.
        /// </summary>
        public PTypeDbmSetLineDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_PTypeDbmSetLine") { }
    }

    /// <summary>PriceBaseDataInfo_SearchDataByAllSource 的查询</summary>
    public class PriceBaseDataInfo_SearchDataByAllHelper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_PriceBaseDataInfo_SearchDataByAll for all overloads.
        /// </summary>
        public PriceBaseDataInfo_SearchDataByAllHelper(DbHelper dbHelper) : base(dbHelper, "Web_PriceBaseDataInfo_SearchDataByAll") { }
    }

    /// <summary>SearchSmsUserSource 的查询</summary>
    public class SearchSmsUserSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_SearchSmsUser after UserInfo.UserID is offered as operatorid.
        /// </summary>
        public SearchSmsUserSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_SearchSmsUser") { }
    }

    /// <summary>UpdateCustom_PlusItemDataSource 的查询</summary>
    public class UpdateCustom_PlusItemDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_UpdateCustom_PlusItem through the same DoQuery path as the other helpers, so it
        /// returns a DataTable like they do.
        /// </summary>
        public UpdateCustom_PlusItemDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_UpdateCustom_PlusItem") { }
    }
}

namespace CarpaServer.Stat
{
    /// <summary>LiftSubDataSource 的查询</summary>
    public class LiftSubHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_LiftSub with the page's parameters and the operatorid step.
        /// </summary>
        public LiftSubHelper(DbHelper dbHelper) : base(dbHelper, "Web_LiftSub") { }
    }

    /// <summary>EmpLiftBillDataSource 的查询</summary>
    public class EmpLiftBillHelper : DataSourceHelper
    {
        /// <summary>
        /// Each DoQuery executes Web_EmpLiftBill after the operatorid check.
        /// </summary>
        public EmpLiftBillHelper(DbHelper dbHelper) : base(dbHelper, "Web_EmpLiftBill") { }
    }

    /// <summary>EmpLiftDataSource 的查询</summary>
    public class EmpLiftHelper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_EmpLift; its Bill, Ptype, Rule and Set variants each have their own
        /// procedure.
        /// </summary>
        public EmpLiftHelper(DbHelper dbHelper) : base(dbHelper, "Web_EmpLift") { }
    }

    /// <summary>EmpLiftPtypeDataSource 的查询</summary>
    public class EmpLiftPtypeHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_EmpLiftPtype with the caller's parameters.
        /// </summary>
        public EmpLiftPtypeHelper(DbHelper dbHelper) : base(dbHelper, "Web_EmpLiftPtype") { }
    }

    /// <summary>EmpLiftRuleDataSource 的查询</summary>
    public class EmpLiftRuleHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_EmpLiftRule through the given DbHelper.
        /// </summary>
        public EmpLiftRuleHelper(DbHelper dbHelper) : base(dbHelper, "Web_EmpLiftRule") { }
    }

    /// <summary>EmpLiftSetDataSource 的查询</summary>
    public class EmpLiftSetHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_EmpLiftSet with the operatorid check done first.
        /// </summary>
        public EmpLiftSetHelper(DbHelper dbHelper) : base(dbHelper, "Web_EmpLiftSet") { }
    }

    /// <summary>StaffCommissionDetailDataSource 的查询</summary>
    public class StaffCommissionDetailHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_StaffCommissionDetail; the out overloads read its first non-DBNull output.
        /// </summary>
        public StaffCommissionDetailHelper(DbHelper dbHelper) : base(dbHelper, "Web_StaffCommissionDetail") { }
    }

    /// <summary>StaffCommissionDataSource 的查询</summary>
    public class StaffCommissionHelper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_StaffCommission for every DoQuery overload.
        /// </summary>
        public StaffCommissionHelper(DbHelper dbHelper) : base(dbHelper, "Web_StaffCommission") { }
    }

    /// <summary>StaffCommissionPtypeDataSource 的查询</summary>
    public class StaffCommissionPtypeHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_StaffCommissionPtype with the page's parameters and the operatorid step.
        /// </summary>
        public StaffCommissionPtypeHelper(DbHelper dbHelper) : base(dbHelper, "Web_StaffCommissionPtype") { }
    }
}

namespace CarpaServer.PriceProtect
{
    /// <summary>PriceProtectCxDataSource 的查询</summary>
    public class PriceProtectCxDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_PriceProtectCx after UserInfo.UserID is offered as operatorid.
        /// </summary>
        public PriceProtectCxDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_PriceProtectCx") { }
    }

    /// <summary>PTypeDbmSetDataSource 的查询</summary>
    public class PTypeDbmSetDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_PTypeDbmSet; the Line variant in CarpaServer.Base is separate.
        /// </summary>
        public PTypeDbmSetDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_PTypeDbmSet") { }
    }

    /// <summary>PriceProtectCxMxDataSource 的查询</summary>
    public class PriceProtectCxMxDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_PriceProtectCxMx with the caller's parameters.
        /// </summary>
        public PriceProtectCxMxDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_PriceProtectCxMx") { }
    }

    /// <summary>PriceProtectSetDataSource 的查询</summary>
    public class PriceProtectSetDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_PriceProtectSet with the operatorid check done first.
        /// </summary>
        public PriceProtectSetDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_PriceProtectSet") { }
    }

    /// <summary>RemotePriceDataSource 的查询</summary>
    public class RemotePriceDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Each query executes Web_RemotePrice through the given DbHelper.
        /// </summary>
        public RemotePriceDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_RemotePrice") { }
    }

    /// <summary>SelectPriceProtectDataSource 的查询</summary>
    public class SelectPriceProtectDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_SelectPriceProtect with the page's parameters and the operatorid step.
        /// </summary>
        public SelectPriceProtectDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_SelectPriceProtect") { }
    }
}

namespace CarpaServer.QP.Nvip
{
    /// <summary>QpVipCardLxSetDataSource 的查询</summary>
    public class QpVipCardLxSetDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_QpVipCardLxSet; VipCardLxSet in this namespace uses a different procedure.
        /// </summary>
        public QpVipCardLxSetDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_QpVipCardLxSet") { }
    }

    /// <summary>EALertBaseSource 的查询</summary>
    public class EALertDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_EALert, spelled as in the class name.
        /// </summary>
        public EALertDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_EALert") { }
    }

    /// <summary>VipCardChooseCustomSetDataSource 的查询</summary>
    public class VipCardChooseCustomSetDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_VipCardChooseCustomSet for all DoQuery overloads.
        /// </summary>
        public VipCardChooseCustomSetDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_VipCardChooseCustomSet") { }
    }

    /// <summary>VipCardLxSetDataSource 的查询</summary>
    public class VipCardLxSetDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_VipCardLxSet, without the Qp prefix of the helper above.
        /// </summary>
        public VipCardLxSetDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_VipCardLxSet") { }
    }
}

namespace CarpaServer.QP.Repair
{
    /// <summary>RepairInterviewDataSource 的查询</summary>
    public class RAlertDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_RAlert after the operatorid check.
        /// </summary>
        public RAlertDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_RAlert") { }
    }

    /// <summary>CentChangeLineBaseSource 的查询</summary>
    public class CentChangeLineDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_CentChangeLine; CentChangeList has its own procedure.
        /// </summary>
        public CentChangeLineDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_CentChangeLine") { }
    }

    /// <summary>CentChangeListBaseSource 的查询</summary>
    public class CentChangeListDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Each DoQuery executes Web_CentChangeList after the operatorid check.
        /// </summary>
        public CentChangeListDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_CentChangeList") { }
    }

    /// <summary>CentDetailBaseSource 的查询</summary>
    public class CentDetailDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_CentDetail with the caller's parameters.
        /// </summary>
        public CentDetailDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_CentDetail") { }
    }

    /// <summary>RepairItemsAnsiDetailDataSource 的查询</summary>
    public class RepairItemsAnsiDetailDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_RepairItemsAnsiDetail through the given DbHelper.
        /// </summary>
        public RepairItemsAnsiDetailDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_RepairItemsAnsiDetail") { }
    }
}

namespace CarpaServer.Vch
{
    /// <summary>SearchStypeDataByRRIDSource 的查询</summary>
    public class SearchStypeDataByRRID : DataSourceHelper
    {
        /// <summary>
        /// This is the only helper in the file without a Helper suffix; it runs
        /// Web_SearchStypeDataByRRID.
        /// </summary>
        public SearchStypeDataByRRID(DbHelper dbHelper) : base(dbHelper, "Web_SearchStypeDataByRRID") { }
    }

    /// <summary>SearchDataSource 的查询</summary>
    public class SearchHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_Search after UserInfo.UserID is offered as operatorid.
        /// </summary>
        public SearchHelper(DbHelper dbHelper) : base(dbHelper, "Web_Search") { }
    }

    /// <summary>BillIndexStatReportLineDataSource 的查询</summary>
    public class BillIndexStatReportLineDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_BillIndexStatReportLine; the List variant uses a separate procedure.
        /// </summary>
        public BillIndexStatReportLineDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_BillIndexStatReportLine") { }
    }

    /// <summary>BillIndexStatReportListDataSource 的查询</summary>
    public class BillIndexStatReportListDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_BillIndexStatReportList with the page's parameters.
        /// </summary>
        public BillIndexStatReportListDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_BillIndexStatReportList") { }
    }

    /// <summary>CouponListDataSource 的查询</summary>
    public class CouponListHelper : DataSourceHelper
    {
        /// <summary>
        /// Each query executes Web_CouponList with the operatorid check done first.
        /// </summary>
        public CouponListHelper(DbHelper dbHelper) : base(dbHelper, "Web_CouponList") { }
    }

    /// <summary>SearchGatherDataSource 的查询</summary>
    public class SearchGatherHelper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_SearchGather for all overloads.
        /// </summary>
        public SearchGatherHelper(DbHelper dbHelper) : base(dbHelper, "Web_SearchGather") { }
    }
}

namespace CarpaServer.Advantage
{
    /// <summary>SelectAdvantageDataSource 的查询</summary>
    public class SelectAdvantageDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_SelectAdvantage with the caller's parameters and the operatorid step.
        /// </summary>
        public SelectAdvantageDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_SelectAdvantage") { }
    }

    /// <summary>AdvantageSetDataSource 的查询</summary>
    public class AdvantageSetDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_AdvantageSet; AdvantageSetEdit has its own procedure.
        /// </summary>
        public AdvantageSetDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_AdvantageSet") { }
    }

    /// <summary>AdvantageSetEditDataSource 的查询</summary>
    public class AdvantageSetEditDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_AdvantageSetEdit through the given DbHelper.
        /// </summary>
        public AdvantageSetEditDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_AdvantageSetEdit") { }
    }

    /// <summary>FlHlCxDataSourceDataSource 的查询</summary>
    public class FlHlCxDataSourceDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Only the trailing DataSourceHelper is dropped, so the procedure keeps one DataSource:
        /// Web_FlHlCxDataSource.
        /// </summary>
        public FlHlCxDataSourceDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_FlHlCxDataSource") { }
    }

    /// <summary>FlHlCxMxDataSource 的查询</summary>
    public class FlHlCxMxDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_FlHlCxMx after the operatorid check.
        /// </summary>
        public FlHlCxMxDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_FlHlCxMx") { }
    }
}

namespace CarpaServer.Nvip
{
    /// <summary>VipConsumeMxDataSource 的查询</summary>
    public class VipConsumeMxDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_VipConsumeMx with the page's parameters.
        /// </summary>
        public VipConsumeMxDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_VipConsumeMx") { }
    }

    /// <summary>VipCzCxDataSource 的查询</summary>
    public class VipCzCxDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Each DoQuery executes Web_VipCzCx after the operatorid check.
        /// </summary>
        public VipCzCxDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_VipCzCx") { }
    }

    /// <summary>VipConsumeDataSource 的查询</summary>
    public class VipConsumeDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_VipConsume; the Mx variant has its own procedure.
        /// </summary>
        public VipConsumeDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_VipConsume") { }
    }

    /// <summary>VipSpXxSetListDataSource 的查询</summary>
    public class VipSpXxSetListDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_VipSpXxSetList for all overloads.
        /// </summary>
        public VipSpXxSetListDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_VipSpXxSetList") { }
    }
}

namespace CarpaServer.Serial
{
    /// <summary>FactSerialDealDataSource 的查询</summary>
    public class FactSerialDealDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_FactSerialDeal with the caller's parameters and the operatorid step.
        /// </summary>
        public FactSerialDealDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_FactSerialDeal") { }
    }

    /// <summary>LendSerialDealDataSource 的查询</summary>
    public class LendSerialDealDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_LendSerialDeal through the given DbHelper.
        /// </summary>
        public LendSerialDealDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_LendSerialDeal") { }
    }

    /// <summary>SerialDealDataSource 的查询</summary>
    public class SerialDealDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_SerialDeal with the operatorid check done first.
        /// </summary>
        public SerialDealDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_SerialDeal") { }
    }
}

namespace CarpaServer.Sale
{
    /// <summary>PtypeItemSaleDetailDataSource 的查询</summary>
    public class PtypeItemSaleDetailHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_PtypeItemSaleDetail; CarpaServer.Buy has the matching PtypeItemBuyDetail
        /// procedure.
        /// </summary>
        public PtypeItemSaleDetailHelper(DbHelper dbHelper) : base(dbHelper, "Web_PtypeItemSaleDetail") { }
    }

    /// <summary>SaleCostCxMxDataSource 的查询</summary>
    public class SaleCostCxMxDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Each query executes Web_SaleCostCxMx after the operatorid check.
        /// </summary>
        public SaleCostCxMxDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_SaleCostCxMx") { }
    }

    /// <summary>SaleQueryDetailDataSource 的查询</summary>
    public class SaleQueryDetailHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_SaleQueryDetail with the page's parameters.
        /// </summary>
        public SaleQueryDetailHelper(DbHelper dbHelper) : base(dbHelper, "Web_SaleQueryDetail") { }
    }
}

namespace CarpaServer.QP.Base
{
    /// <summary>RMListDataSource 的查询</summary>
    public class RMListDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_RMList after UserInfo.UserID is offered as operatorid.
        /// </summary>
        public RMListDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_RMList") { }
    }

    /// <summary>RMListDataSource 的查询</summary>
    public class RepairCombQueryListDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_RepairCombQueryList, not Web_RMList, whatever its summary names.
        /// </summary>
        public RepairCombQueryListDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_RepairCombQueryList") { }
    }
}


namespace CarpaServer.AdvancedCommission
{
    /// <summary>SetCommissionRuleDataSource 的查询</summary>
    public class SetCommissionRuleHelper : DataSourceHelper
    {
        /// <summary>
        /// Binds to Web_SetCommissionRule for all DoQuery overloads.
        /// </summary>
        public SetCommissionRuleHelper(DbHelper dbHelper) : base(dbHelper, "Web_SetCommissionRule") { }
    }
}

namespace CarpaServer.Service
{
    /// <summary>StockFingerStarBaseSource 的查询</summary>
    public class StockFingerStarBaseDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_StockFingerStarBase with the caller's parameters and the operatorid step.
        /// </summary>
        public StockFingerStarBaseDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_StockFingerStarBase") { }
    }
}

namespace CarpaServer.QP.Vch
{
    /// <summary>GetRepairAutoDatSource（维修车辆）的查询，参数在建助手时给出</summary>
    public class GetRepairAutoDatSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Held for the helper's lifetime and passed to every parameterless DoQuery, so one object
        /// is reused and keeps whatever operatorid the first call stored in it.
        /// </summary>
        private readonly IHashObject queryParams;

        /// <summary>
        /// Runs Web_GetRepairAutoDat; queryParams is stored as given for later calls.
        /// </summary>
        public GetRepairAutoDatSourceHelper(DbHelper dbHelper, IHashObject queryParams) : base(dbHelper, "Web_GetRepairAutoDat")
        {
            // Only the reference is kept, so changes the caller makes to this object after
            // construction are seen by later queries.
            this.queryParams = queryParams;
        }

        /// <summary>
        /// Adds a parameterless overload; the inherited overloads still accept other parameter
        /// objects.
        /// </summary>
        public System.Data.DataTable DoQuery()
        {
            // Goes through the base DoQuery, so the operatorid step and the DbHelper call are the
            // same as for other helpers.
            return DoQuery(queryParams);
        }
    }

    /// <summary>WorkGroupDataSource 的查询</summary>
    public class WorkGroupDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_WorkGroup after UserInfo.UserID is offered as operatorid.
        /// </summary>
        public WorkGroupDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_WorkGroup") { }
    }
}

namespace CarpaServer
{
    /// <summary>CashBankDataSource 的查询</summary>
    public class CashBankHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_CashBank with the page's parameters and the operatorid step.
        /// </summary>
        public CashBankHelper(DbHelper dbHelper) : base(dbHelper, "Web_CashBank") { }
    }

    /// <summary>业务明细（销售列表报表）</summary>
    public class SaleListReportHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_SaleListReport; the out overloads read its first non-DBNull output.
        /// </summary>
        public SaleListReportHelper(DbHelper dbHelper) : base(dbHelper, "Web_SaleListReport") { }
    }
}

namespace CarpaServer.Vch
{
    /// <summary>SearchOrderDataSource 的查询</summary>
    public class SearchOrderHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_SearchOrder, declared in a second CarpaServer.Vch block of this file.
        /// </summary>
        public SearchOrderHelper(DbHelper dbHelper) : base(dbHelper, "Web_SearchOrder") { }
    }
}

namespace CarpaServer.QP.Nvip
{
    /// <summary>QpVipCardSignDataSource（会员签到）的查询：存储过程按 first、count 分页，输出参数为总行数</summary>
    public class QpVipCardSignDataSourceHelper : DataSourceHelper
    {
        /// <summary>
        /// Runs Web_QpVipCardSign; the plain DoQuery overloads stay available without the paging
        /// keys.
        /// </summary>
        public QpVipCardSignDataSourceHelper(DbHelper dbHelper) : base(dbHelper, "Web_QpVipCardSign") { }

        /// <summary>
        /// Example: first 20 and count 10 set those two keys, overwriting earlier values. itemCount
        /// then gets the first non-DBNull output through Convert.ToInt32, or 0 when there is none.
        /// </summary>
        public System.Data.DataTable DoQuery(IHashObject queryParams, int first, int count, out int itemCount)
        {
            // The keys are written into the caller's own object, so they remain there after the
            // query.
            queryParams["first"] = first;
            queryParams["count"] = count;
            // Uses the int overload. An output of 12.5 becomes 12 and 13.5 becomes 14, because
            // Convert.ToInt32 rounds halves to even.
            return DoQuery(queryParams, out itemCount);
        }
    }
}
