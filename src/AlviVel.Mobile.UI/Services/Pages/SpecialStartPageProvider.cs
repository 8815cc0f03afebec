/*
 * Picks the page to show at app start from the user's account state, or returns null when no
 * special case applies. The checks run in a fixed order and the first match wins: pending email
 * verification without a user id, then no auth token, then no user id, then unfinished marketing
 * consent during onboarding. Pages are taken from the factory's page cache.
 */
using AlviVel.Common.Async;
using AlviVel.Common.Logging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.PageModels.UserAccount.NavigationPageModels;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using AlviVel.Mobile.UI.Pages.UserAccount.Onboarding;
using AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding;

namespace AlviVel.Mobile.UI.Services.Pages {
    public class SpecialStartPageProvider : ISpecialStartPageProvider {
        private readonly IBaseFactory _baseFactory;
        private readonly IApplicationState _applicationState;
        private readonly ILogger _logger;

        public SpecialStartPageProvider(IBaseFactory baseFactory, IApplicationState applicationState, ILogger logger) {
            _baseFactory = baseFactory;
            _applicationState = applicationState;
            _logger = logger;
        }

        public Page GetStartPage() {
            if (!_applicationState.HasUserId && _applicationState.VerifyMagicCode) {
                // The casts require the confirm email navigation page's root to be a
                // ConfirmEmailPage; its page model is fetched so that verification can be checked.
                var rootPage = (NavigationPage) GetPage<ConfirmEmailNavigationPageModel>();
                var confirmModel = ((ConfirmEmailPage) rootPage.RootPage).GetPageModel<ConfirmEmailPageModel>();
                // The verification check is handed to BackgroundTasks under the name GetStartPage,
                // and this method returns the root page without awaiting it.
                new BackgroundTasks(_logger).StartInBackgroundSync(async () => {
                    await confirmModel.CheckUserStateAndWaitForVerify();
                }, "GetStartPage");
                return rootPage;
            }
            
            if (_applicationState.HasNoAuthToken) {
                return GetPage<StartNavigationPageModel>();
            } 
            
            if (!_applicationState.HasUserId) {
                return GetPage<AboutMeNavigationPageModel>();
            }

            // A user without a user id has already returned the about-me page above, so this case
            // only reaches users who are past that step.
            if (!_applicationState.MarketingConsentComplete && _applicationState.HasUserId && _applicationState.IsOnboarding) {
                return GetPage<MarketingConsentNavigationPageModel>();
            }

            // Null tells the caller there is no special start page.
            return null;
        }

        private Page GetPage<TPageModel>() where TPageModel : class, IBasePageModel {
            return (Page) _baseFactory.GetPageFromCache<TPageModel>();
        }
    }
}
