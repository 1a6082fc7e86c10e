/*
 * Names the key used to check base information on import, and which of discount and tax a value
 * format carries.
 */
namespace CarpaServer.ImportService.BillModel
{
    /// <summary>
    /// 基本信息检查依据
    /// </summary>
    public enum BaseInfoCheckerKey
    {
        ByFullName = 0,
        ByCode = 1
    }

    /// <summary>
    /// 折扣与税率格式
    /// </summary>
    public enum DiscountTaxFormat
    {
        None = 3,
        DiscountOnly = 2,
        TaxOnly = 1,
        Both = 4
    }
}
