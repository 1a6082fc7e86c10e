namespace CarpaServer.WMS
{
    /// <summary>
    /// 与 WMS 对照的资料类别（QueryLocaltionBaseInfo 的 baseType：1 仓库、2 客户、6 商品）
    /// </summary>
    public enum WmsBaseType
    {
        Employee = 4,
        materials = 5
    }
}
