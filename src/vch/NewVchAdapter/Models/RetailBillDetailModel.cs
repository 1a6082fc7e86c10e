/*
 * Retail bill header model built on the sale bill base model; its constructor only sets ktypeid2
 * to an empty string.
 */
using System.Xml.Serialization;
using CarpaServer.Enum;
using CarpaServer.Utils;
using Carpa.Web.Script;

namespace CarpaServer.Vch.NewVch.Models
{
    /// <summary>
    /// 零售开单表头模型
    /// </summary>
    public class RetailBillDetailModel : SaleBillDetailBaseModel
    {
        public RetailBillDetailModel()
        {
            this.ktypeid2 = string.Empty;
        }
    }
}
