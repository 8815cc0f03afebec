/*
 * Opens the buy journey with a title and a subtitle that names the dog, and marks the page valid
 * as soon as it initialises.
 */
using System.Threading.Tasks;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Views.Library.Pages;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.Component
{
    public class StartBuyJourneyViewModel : InsuranceComponentContentBaseViewModel, IStartBuyJourneyViewModel
    {
        protected override Task Init()
        {
            IsValid = true;

            PageTitle = InsuranceResources.StartBuyJourneyTitle;

            PageSubTitle = string.Format(InsuranceResources.StartBuyJourneySubTitle, Dog.Name);
            
            return base.Init();
        }
    }
}
