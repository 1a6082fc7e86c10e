using ZALLEZA.Software.Base;
using Model;
using CarpaServer.AC;
using LiWoSon.Logic.Ac;
using LiWoSon;
using Carpa.Web.Data;

namespace CarpaServer.AC
{
    /// <summary>
    /// 货币汇率结算金额计算
    /// </summary>
    public interface AcCurrencyRate
    {
        //获取结算金额
        decimal? GetMoney(decimal? money, decimal? rate);
    }
}
