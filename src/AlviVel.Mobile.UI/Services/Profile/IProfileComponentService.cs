/*
 * Contract for a multi-page dog profile flow that runs in onboarding or edit mode. It holds a list
 * of page models, shows pages and steps to the next one, and exposes save, finish, close and dog
 * creation calls. Flags such as IsFirstPage, IsLastPage, DogSaved and AddingAnotherDog expose the
 * flow's state to callers.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Maybe;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.PageModels.Dogs.Profile;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels;
using AlviVel.Mobile.UI.Views.Library.Pages;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.Profile
{
    public interface IProfileComponentService : IComponentService
    {
        /// <summary>
        /// Mode is read-only here, and its two values, Onboarding and Edit, come from
        /// ProfileComponentMode.
        /// </summary>
        ProfileComponentMode Mode { get; }
        List<ProfileComponentPageModel> PageModels { get; set; }
        /// <summary>
        /// The Maybe arguments allow editing without a parent profile page or panel, and the
        /// content view model and root page default to null.
        /// </summary>
        Task Edit<T>(Dog dog, Maybe<DogProfilePageModel> maybeDogProfilePageModel, Maybe<IProfilePanelViewModel> maybePanelModel, T componentContentViewModel = null, NavigationPage rootPage = null) 
            where T : ProfileComponentContentBaseViewModel;

        Task Onboard(bool isNewUser = false);
        Task ShowPage(ProfileComponentPageModel pageModel, bool animate = true);
        Task Save();
        Task Finished();
        Task Close();
        ProfileComponentPageModel GetPageModel<T>(T componentContentViewModel = null) 
            where T : ComponentContentBaseViewModel;

        Task ShowNextPageBase();
        Task<bool> CreateDog();
        Dog Dog { get; }
        bool IsFirstPage { get; }
        bool IsLastPage { get; }
        bool AddingAnotherDog { get; set; }
        bool IsNewUser { get; set; }
        bool DogSaved { get; set; }
        NavigationPage RootPage { get; set; }
        Maybe<DogProfilePageModel> MaybeParent { get; }
    }
}
