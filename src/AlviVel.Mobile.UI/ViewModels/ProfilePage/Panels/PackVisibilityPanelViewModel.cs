/*
 * Profile panel that shows whether the dog is visible in the pack. When tapped, it opens the
 * PackVisibilityComponentViewModel editor through the profile component service, for the dog last
 * passed to UpdateForDog. Initialise must have run before the command is used, since _dog and
 * Parent are set there.
 */
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels
{
    public class PackVisibilityPanelViewModel : ProfilePanelViewModel, IPackVisibilityPanelViewModel
    {
        private readonly IProfileComponentService _profileComponentService;
        private Dog _dog;

        public PackVisibilityPanelViewModel(IProfileComponentService profileComponentService)
            : base(profileComponentService)
        {
            _profileComponentService = profileComponentService;

            SelectPackVisibilityCommand = new BaseCommand<NavigationPage>(page => SelectPackVisibility(page));
        }

        protected override Task UpdateForDog(Dog dog)
        {
            _dog = dog;

            // A copy of the dog's value at update time; it changes only when UpdateForDog runs
            // again.
            IsVisibleInPack = dog.IsVisibleInPack;

            return Task.CompletedTask;
        }

        private async Task SelectPackVisibility(NavigationPage page)
        {
            // Null is passed where other panels pass a new component instance. The parent page and
            // this panel are wrapped as Maybe values for the editor.
            await _profileComponentService.Edit<PackVisibilityComponentViewModel>(_dog, Parent.ToMaybe(), this.ToMaybe<IProfilePanelViewModel>(), null, page);
        }

        public override string AutomationId => "PackVisibilityPanel";

        public ICommand SelectPackVisibilityCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public bool IsVisibleInPack
        {
            get => GetField<bool>();
            set => SetField(value);
        }
    }
}
