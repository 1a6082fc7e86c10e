// 替身：承运方上传接口的库 CarrierAPI。产品文件只把其实体列为上传模型的明细类型，不调用其成员。
namespace CarrierAPI.Entity
{
    /// <summary>上传的销售统计明细</summary>
    public class SalestatUpload
    {
    }

    /// <summary>上传的库存数量明细</summary>
    public class Quantity
    {
    }
}
