/*
 * Turns a subscription plan's details into three display strings, each filled into a localized
 * resource template once in the constructor.
 */
using AlviVel.Common.Support.Life;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.ViewModels.Subscription
{
    public class SubscriptionPlanInfoViewModel : AlviVelPageModel
    { 
        public SubscriptionPlanInfoViewModel(SubscriptionPlanInfoObject currentSubscriptionPlan)
        {
           // Only a count of exactly one uses the singular text. Any other count, including zero,
           // fills the plural template; for example, 3 dogs gives the plural text with 3 inserted.
           CurrentSubscriptionPlan = currentSubscriptionPlan.NumberOfDogs == 1
                ? AlviVelLifeResources.ManageSubscriptionNumberOfDogsSingular
                : string.Format(AlviVelLifeResources.ManageSubscriptionNumberOfDogsPlural, currentSubscriptionPlan.NumberOfDogs);

          // AmountPaid is inserted as text that is already formatted, so no currency formatting
          // happens here.
          PricePerMonthDisplay = string.Format(AlviVelLifeResources.AmountPerMonth, currentSubscriptionPlan.AmountPaid);

          SubscriptionReference = string.Format(AlviVelLifeResources.SubscriptionReference, currentSubscriptionPlan.DisplayOrderNumber);
        }

        public string CurrentSubscriptionPlan { get; set; }
        public string PricePerMonthDisplay { get; set; }
        public string SubscriptionReference { get; set; }
    }
}
