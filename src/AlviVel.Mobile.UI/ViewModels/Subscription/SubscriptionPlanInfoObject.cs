/*
 * Groups the details of one subscription plan with the store purchase behind it into a single
 * value that SubscriptionPlanInfoViewModel turns into display text. Every property is fixed in the
 * constructor except Purchase, which can be replaced later. The raw store order number is kept
 * separate from the number meant for display.
 */
using AlviVel.Common.Support.Life;
using AlviVel.Maybe;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Purchasing;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.ViewModels.Subscription
{
    public class SubscriptionPlanInfoObject
    {
        public SubscriptionPlanInfoObject(
            SubscriptionPlanDto subscriptionPlanDto,
            int numberOfDogs, 
            string productId, 
            string amountPaid, 
            string orderNumber,
            string displayOrderNumber,
            Purchase purchase)
        {
            SubscriptionPlan = subscriptionPlanDto;
            NumberOfDogs = numberOfDogs;
            ProductId = productId;
            AmountPaid = amountPaid;
            // The orderNumber argument becomes StoreOrderNumber; only DisplayOrderNumber is shown
            // to the user by SubscriptionPlanInfoViewModel.
            StoreOrderNumber = orderNumber;
            DisplayOrderNumber = displayOrderNumber;
            Purchase = purchase;
        }

        public SubscriptionPlanDto SubscriptionPlan { get; }
        public int NumberOfDogs { get; }
        public string ProductId { get; }
        public string AmountPaid { get; }
        public string StoreOrderNumber { get; }
        public string DisplayOrderNumber { get; }
        public Purchase Purchase { get; set; }
    }
}
