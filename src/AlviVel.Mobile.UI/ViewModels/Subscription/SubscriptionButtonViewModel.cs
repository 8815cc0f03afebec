/*
 * Builds the subscription button, whose label and tap action depend on whether the device already
 * has an active store purchase. The async factory asks the purchaser once and uses that single
 * answer to pick both the command and the text. It then passes them to the private constructor,
 * which also fixes the background colour.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.Purchasing.InAppPurchase;
using AlviVel.Mobile.UI.PageModels.Subscription;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.ViewModels.Subscription
{
    public partial class SubscriptionButtonViewModel
    {
        private SubscriptionButtonViewModel(ICommand tapCommand, string text)
        {
            TapCommand = tapCommand;
            Text = text;
            BackgroundColour = Brand.DarkOrange;
        }

        public ICommand TapCommand { get; set; }
        
        public string Text { get; set; }

        public Color BackgroundColour { get; set; }

        public static async Task<SubscriptionButtonViewModel> ForCurrentSubscriptionState(ISubscriptionPurchaser subscriptionPurchaser, IModalService modalService)
        {   
            var deviceHasActivePurchase = await subscriptionPurchaser.DeviceHasActivePurchase();

            // With an active purchase, a tap opens the manage-subscription modal; otherwise it
            // opens the join-now modal. In both cases the pushed page model's Init is awaited as
            // part of the push.
            var tapCommandForSubscriptionButton = deviceHasActivePurchase 
                ? new BaseCommand(async _ => await modalService.Push<ManageSubscriptionPageModel>(async manageSubscriptionPageModel => await manageSubscriptionPageModel.Init())) 
                : new BaseCommand(async _ => await modalService.Push<JoinNowPageModel>(async joinNowPageModel => await joinNowPageModel.Init()));
            
            // Chosen from the same purchase check as the command, so the label always matches the
            // action.
            var textForSubscriptionButton = deviceHasActivePurchase ? AlviVelLifeResources.UpgradeMySubscription : AlviVelLifeResources.LearnMore;

            return new SubscriptionButtonViewModel(tapCommandForSubscriptionButton, textForSubscriptionButton);
        }
    }
}
