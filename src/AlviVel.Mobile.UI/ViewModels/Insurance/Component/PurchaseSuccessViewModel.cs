using System.Threading.Tasks;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Views.Library.Pages;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.Component
{
    /// <summary>
    /// Confirmation shown after a successful purchase, with no navigation buttons.
    /// </summary>
    public class PurchaseSuccessViewModel : InsuranceComponentContentBaseViewModel, IPurchaseSuccessViewModel
    {
        protected override Task Init()
        {
            IsPrimaryButtonVisible = false;
            IsSecondaryButtonVisible = false;

            PageTitle = InsuranceResources.PurchaseSuccessHeading;

            PageSubTitle = string.Format(InsuranceResources.PurchaseSuccessSubHeading, Dog.Name);
            
            return base.Init();
        }

        protected override async Task Cancel()
        {
            // Quote tab needs to know this page has been cancelled so it can remove itself from the stack and
            // set the component state to "Loading" (otherwise it will show the quote html again)
            Parent.CancelQuote = true;

            await base.Cancel();
        }
    }
}
