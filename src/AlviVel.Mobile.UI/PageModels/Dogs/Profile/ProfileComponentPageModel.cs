/*
 * Page model for one step of a dog-profile flow. Init sets the mode, the dog and the page
 * position, and those values choose the navigation buttons. Primary, Secondary and Cancel are each
 * forwarded to the profile component service. In Edit mode the buttons are Save and Cancel. In any
 * other mode the first page shows Next and Cancel, and later pages show Next and Back.
 */
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.Views.Library.Navigation;
using AlviVel.Mobile.UI.Views.Library.Pages;
using AlviVel.Xamvvm.Core;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Profile
{
    public class ProfileComponentPageModel : ComponentPageModel
    {
        private readonly IProfileComponentService _profileComponentService;

        public ProfileComponentPageModel(
            ViewModels.ProfilePage.Modals.ProfileComponentContentBaseViewModel componentContentViewModel,
            IProfileComponentService profileComponentService) : base(componentContentViewModel, profileComponentService)
        {
            ProfileComponentContentBaseViewModel = componentContentViewModel;
            _profileComponentService = profileComponentService;
        }

        public bool IsFirstPage
        {
            get => GetField<bool>();
            set
            {
                // SecondaryButtonType reads IsFirstPage, so a change is raised for it too. Mode
                // raises no change of its own, so a Mode set after IsFirstPage would leave a bound
                // button showing the old type.
                SetField(value);
                OnPropertyChanged(nameof(SecondaryButtonType));
            }
        }

        public bool IsLastPage
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public ProfileComponentMode Mode { get; set; }

        public Dog Dog { get; set; }

        public override NavigationButtonType PrimaryButtonType => Mode == ProfileComponentMode.Edit ? NavigationButtonType.Save : NavigationButtonType.Next;

        public override NavigationButtonType SecondaryButtonType => Mode == ProfileComponentMode.Edit || IsFirstPage ? NavigationButtonType.Cancel : NavigationButtonType.Back;

        public ViewModels.ProfilePage.Modals.ProfileComponentContentBaseViewModel ProfileComponentContentBaseViewModel { get; }

        public async override Task Primary()
        {
            IsBusy = true;
            await _profileComponentService.InvokePrimary();
        }

        public async override Task Secondary()
        {
            await _profileComponentService.InvokeSecondary();
        }

        public async override Task Cancel()
        {
            await _profileComponentService.InvokeCancel();
        }

        public async Task Init(ProfileComponentMode mode, Dog dog, bool isFirstPage, bool isLastPage)
        {
            // Navigation animation is turned on for every page initialised through this overload.
            UseNavigationAnimation = true;
            Mode = mode;
            Dog = dog;
            IsFirstPage = isFirstPage;
            IsLastPage = isLastPage;
            // Assigns the state that the button properties read, then finishes with the base
            // Init(false).
            await Init(false);
        }
    }
}
