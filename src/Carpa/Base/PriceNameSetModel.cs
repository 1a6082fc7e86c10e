namespace Model
{
    /// <summary>
    /// 计量单位价格设置（PriceNameSet 表的一行）
    /// </summary>
    public class PriceNameSetModel
    {
    }
}
