namespace CarpaServer.ImportService.BillProcessActions
{
    /// <summary>
    /// 会计科目类型
    /// </summary>
    public enum AcItemType
    {
        /// <summary>
        /// Each enum here numbers from 0 by position, so FYItem is 0 and ZHItem is 3. Append new
        /// members.
        /// </summary>
        FYItem,
        SRItem,
        ZCItem,
        ZHItem
    }

    /// <summary>
    /// 计算方式
    /// </summary>
    public enum CalcType
    {
        OC_Division,
        OC_Multiplication
    }

    /// <summary>
    /// 匹配依据
    /// </summary>
    public enum KeyType
    {
        Name,
        Code,
        NameAndCode
    }

    /// <summary>
    /// 计量单位类型
    /// </summary>
    public enum MUnitType
    {
        SaleUnit,
        BuyUnit,
        StockUnit
    }
}
