/*
 * Opens the user profile as a modal. Before the push, it rebuilds the cached profile page from a
 * newly resolved page model.
 */
using System.Threading.Tasks;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.UI.PageModels.UserAccount;
using AlviVel.Mobile.UI.PageModels.UserAccount.NavigationPageModels;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.Services.Menu
{
    public class UserProfileLauncher : IUserProfileLauncher
    {
        private readonly IModalService _modalService;

        public UserProfileLauncher(IModalService modalService)
        {
            _modalService = modalService;
        }


        public async Task OpenUserProfile()
        {
            var baseFactory = StaticServiceProvider.GetRequiredService<IBaseFactory>();
            // The cache entry for the profile page type is removed first, so the GetPageFromCache
            // call below rebuilds it from the page model resolved here.
            baseFactory.RemovePageTypeFromCache<UserProfilePageModel>();
            var manageAccountPageModel = StaticServiceProvider.GetRequiredService<UserProfilePageModel>();
            baseFactory.GetPageFromCache(manageAccountPageModel);
            await _modalService.Push<UserProfileNavigationPageModel>(forceAddToCache: true);
        }
    }
}
