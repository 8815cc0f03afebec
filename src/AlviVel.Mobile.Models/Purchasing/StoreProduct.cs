/*
 * Immutable store product listing: id, display name, price as a preformatted string and currency
 * code, all set by the constructor.
 */
namespace AlviVel.Mobile.Models.Purchasing
{
    public class StoreProduct
    {
        public StoreProduct(string id, string price, string displayName, string currencyCode)
        {
            Id = id;
            Price = price;
            DisplayName = displayName;
            CurrencyCode = currencyCode;
        }

        public string Id { get; }

        public string Price { get; }

        public string DisplayName { get; }

        public string CurrencyCode { get; }
    }
}
