namespace CarpaServer.Vch.NewVch.Models
{
    /// <summary>
    /// 销售类单据明细模型的基类
    /// </summary>
    public class SaleBillDetailBaseModel
    {
        /// <summary>入库仓库（调入仓库）ID</summary>
        public string ktypeid2;
    }
}
