/*
 * Sets up a profile modal step that is valid from the start and collects no input: it sets a title
 * and subtitle and hides the primary button.
 */
using System.Threading.Tasks;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class ReadyForGoalComponentViewModel : ProfileComponentContentBaseViewModel
    {
        protected override async Task Init()
        {
            await base.Init();
            
            PageTitle = DogsResources.DogProfileModalReadyForGoalTitle;
            PageSubTitle = DogsResources.DogProfileModalReadyForGoalSubTitle;
            IsValid = true;

            IsPrimaryButtonVisible = false;
        }
    }
}
