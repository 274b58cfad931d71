/*
 * Carries an amount with init-only currency fields that default to USD and $.
 */
namespace JalriTia.Domain.ViewModels.ControllerModels
{
    #nullable enable

    public class MoneyVm
    {
        public decimal Amount { get; init; }
        public string Currency { get; init; } = "USD";
        public string CurrencySymbol { get; init; } = "$";
        /// <summary>
        /// Starts empty and is never derived from Amount here, so whoever builds the object must
        /// fill it in.
        /// </summary>
        public string Formatted { get; init; } = string.Empty;
    }
}
