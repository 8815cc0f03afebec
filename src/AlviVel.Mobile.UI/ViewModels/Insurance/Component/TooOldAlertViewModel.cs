/*
 * Modal alert shown when the quote was declined because of the dog's age, naming the dog in its
 * subtitle. Its buttons are hidden, and Cancel pops the modal before running the base
 * cancellation.
 */
using System.Threading.Tasks;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Views.Library.Pages;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.Component
{
    public class TooOldAlertViewModel : InsuranceComponentContentBaseViewModel, ITooOldAlertViewModel
    {
        readonly IModalService _modalService;

        public TooOldAlertViewModel(IModalService modalService)
        {
            _modalService = modalService;
        }
        
        protected override async Task Init()
        {
            PageTitle = Resources.InsuranceResources.TooOldAlertTitle;
            // Dog must already be set when Init runs.
            PageSubTitle = string.Format(Resources.InsuranceResources.TooOldAlertSubtitle, Dog!.Name);
            IsPrimaryButtonVisible = false;
            IsSecondaryButtonVisible = false;
            IsModal = true;
            
            await base.Init();
        }

        protected override async Task Cancel()
        {
            _modalService.Pop(false);
            await base.Cancel();
        }
    }
}
