/*
 * Backs a modal with two commands. One pops the modal through the modal service, and the other
 * asks the URL service to open the new-account privacy policy.
 */
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Xamvvm.Core;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding
{
    public class WhyAddDetailsModalPageModel : AlviVelPageModel
    {
        /// <summary>
        /// Both services are assigned only in the constructor.
        /// </summary>
        IModalService _modalService;
        IOpenUrlService _openUrlService;


        public WhyAddDetailsModalPageModel(IModalService modalService, IOpenUrlService openUrlService)
        {
            _modalService = modalService;
            _openUrlService = openUrlService;

            CloseModalCommand = new BaseCommand(t => Cancel());
            ViewPrivacyPolicyCommand = new BaseCommand(t => OpenPrivacyPolicy());
        }

        public ICommand CloseModalCommand { get; }
        public ICommand ViewPrivacyPolicyCommand { get; }

        private async Task Cancel()
        {
            await _modalService.Pop();
        }

        private async Task OpenPrivacyPolicy()
        {
            await _openUrlService.NewAccountPrivacyPolicy();
        }
    }
}
