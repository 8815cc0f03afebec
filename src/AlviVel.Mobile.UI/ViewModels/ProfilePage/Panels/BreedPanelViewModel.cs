/*
 * Shows the breed of the profile page's dog and opens a breed editor on tap. The base class calls
 * UpdateForDog, which stores the dog and copies its breed name into the bound BreedName.
 * SelectBreedCommand later passes that stored dog, the parent page model and this panel to the
 * profile component service, which opens the editor on the given navigation page.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using AlviVel.Maybe;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels
{
    public class BreedPanelViewModel : ProfilePanelViewModel, IBreedPanelViewModel
    {
        private Dog _dog;

        public BreedPanelViewModel(IProfileComponentService profileComponentService) : base(profileComponentService)
        {
            SelectBreedCommand = new BaseCommand<NavigationPage>(page => SelectBreed(page));
        }

        protected override Task UpdateForDog(Dog dog)
        {
            _dog = dog;

            BreedName = _dog.DogBreed.Name;
            
            return Task.CompletedTask;
        }

        private async Task SelectBreed(NavigationPage page)
        {
            // Relies on UpdateForDog having run first, because _dog is only set there. The parent
            // and this panel are passed as Maybe values so the edit flow can refer back to them.
            await ProfileComponentService.Edit<BreedComponentViewModel>(_dog, Parent.ToMaybe<DogProfilePageModel>(), this.ToMaybe<IProfilePanelViewModel>(), null, page);
        }

        public override string AutomationId => "BreedPanel";
        public ICommand SelectBreedCommand { get => GetField<ICommand>(); set => SetField(value); }
        public string BreedName { get => GetField<string>(); set => SetField(value); }
    }
}
