/*
 * Page model for stopping a subscription, exposing three commands. Cancel pops the current modal.
 * The contact command and the cancel-subscription command both hand off to the URL service and
 * leave this page open. No subscription is changed here; CancelSubscription only opens the
 * subscription management page.
 */
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Xamvvm.Core;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.PageModels.Subscription
{
    public class StopSubscriptionPageModel : AlviVelPageModel
    {
        private readonly IModalService _modalService;
        private readonly IOpenUrlService _openUrlService;

        public StopSubscriptionPageModel(IModalService modalService, IOpenUrlService openUrlService)
        {
            _modalService = modalService;
            _openUrlService = openUrlService;

            CancelCommand = new BaseCommand(obj => Cancel());
            ContactUsCommand = new BaseCommand(obj => ContactUs());
            CancelSubscriptionCommand = new BaseCommand(obj => CancelSubscription());
        }

        private async Task Cancel()
        {
            await _modalService.Pop(animated: true);
        }

        private async Task ContactUs()
        {
            await _openUrlService.ContactUs();
        }

        private async Task CancelSubscription()
        {
            await _openUrlService.SubscriptionManagementPage();
        }

        public ICommand CancelCommand { get; }
        public ICommand ContactUsCommand { get; }
        public ICommand CancelSubscriptionCommand { get; }
    }
}
