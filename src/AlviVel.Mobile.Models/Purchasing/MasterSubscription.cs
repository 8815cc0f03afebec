/*
 * Immutable store subscription offer with price as a display string, currency code and the number
 * of dogs it covers; values are set only by the constructor.
 */
namespace AlviVel.Mobile.Models.Purchasing
{
    public class MasterSubscription
    {
        public MasterSubscription(string id, string price, string displayName, string currencyCode, int numberOfDogs)
        {
            Id = id;
            Price = price;
            DisplayName = displayName;
            CurrencyCode = currencyCode;
            NumberOfDogs = numberOfDogs;
        }

        public string Id { get; }

        public string Price { get; }

        public string DisplayName { get; }

        public string CurrencyCode { get; }

        public int NumberOfDogs { get; }
    }
}
