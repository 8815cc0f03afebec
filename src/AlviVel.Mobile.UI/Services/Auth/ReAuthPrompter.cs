using System.Linq;
using System.Threading.Tasks;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.UI.PageModels.UserAccount.NavigationPageModels;
using AlviVel.Mobile.UI.Pages.UserAccount.Auth;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Sdk.Auth;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.Auth
{
    /// <summary>
    /// Asks for the password again through the password check modal. The modal is pushed on the main
    /// thread, and not a second time while one is already showing.
    /// </summary>
    public class ReAuthPrompter : IReAuthPrompter
    {
        private readonly IModalService _modalService;
        private readonly IMainThreadInvoker _mainThreadInvoker;

        public ReAuthPrompter(IModalService modalService, IMainThreadInvoker mainThreadInvoker)
        {
            _modalService = modalService;
            _mainThreadInvoker = mainThreadInvoker;
        }

        public async Task PromptToReAuth()
        {
            await _mainThreadInvoker.InvokeOnMainThreadAsync(async () =>
            {
                if (IsPasswordCheckShowing())
                    return;

                await _modalService.Push<PasswordCheckNavigationPageModel>();
            });
        }

        private static bool IsPasswordCheckShowing()
        {
            var modalStack = Application.Current?.MainPage?.Navigation?.ModalStack;

            return modalStack != null && modalStack
                .OfType<NavigationPage>()
                .Any(navigationPage => navigationPage.CurrentPage is PasswordCheckPage);
        }
    }
}
