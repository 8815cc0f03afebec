/*
 * Shows the closing "let's go" step of the profile flow with its title and subtitle, and is valid
 * as soon as it loads, so the user can always continue.
 */
using AlviVel.Mobile.UI.Resources;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class LetsGoComponentViewModel : ProfileComponentContentBaseViewModel
    {
        protected override async Task Init()
        {
            await base.Init();

            PageTitle = DogsResources.DogProfileModalLetsGoTitle;
            PageSubTitle = DogsResources.DogProfileModalLetsGoSubTitle;
            IsValid = true;
        }
    }
}
