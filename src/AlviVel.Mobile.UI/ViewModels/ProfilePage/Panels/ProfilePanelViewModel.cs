/*
 * Base for the profile page panels: Initialise stores the owning DogProfilePageModel, then hands
 * the dog to the subclass's UpdateForDog.
 */
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.Services.Profile;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels
{
    public abstract class ProfilePanelViewModel : AlviVelPageModel, IProfilePanelViewModel
    {
        protected readonly IProfileComponentService ProfileComponentService;
        protected DogProfilePageModel Parent;

        public abstract string AutomationId { get; }

        protected ProfilePanelViewModel(IProfileComponentService profileComponentService)
        {
            ProfileComponentService = profileComponentService;
        }

        public async Task Initialise(Dog dog, DogProfilePageModel parent)
        {
            // Parent is set first because subclass commands pass Parent to the editors and
            // navigation they open.
            Parent = parent;

            await UpdateForDog(dog);
        }

        protected abstract Task UpdateForDog(Dog dog);
    }
}
