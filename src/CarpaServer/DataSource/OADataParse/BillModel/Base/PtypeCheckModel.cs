/*
 * Holds the code, full name, service flag, parent-code flag and internal entry code of one checked
 * material.
 */
namespace CarpaServer.ImportService.BillModel.Base
{
    public class PtypeCheckModel
    {
        public string userCode = string.Empty;            //--物料编码
        public string fullName = string.Empty;            //--物料全称
        public bool isService = false;                   //--是否为服务类商品
        public bool isFatherCode = false;                 //--是否为父编码
        public string entrycode = string.Empty;    //--商品编码内码
    }
}
