/*
 * Multiplies an amount by a rate, giving null when either is null.
 */
namespace CarpaServer.AC
{
    public class MultiCurrencyRate : AcCurrencyRate
    {
        public decimal? GetMoney(decimal? money,decimal? rate) {
            decimal? woursLocal = money;
            decimal? rateLocal = rate;
            // Example: money 100 and rate 6.5 give 650; money 100 with a null rate gives null.
            return ((woursLocal != null) && (rateLocal != null)) ? ((decimal?)(woursLocal.Value * rateLocal.Value)) : (decimal?)null;
        }
    }
}
