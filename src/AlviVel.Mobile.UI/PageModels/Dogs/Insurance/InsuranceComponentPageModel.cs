/*
 * A page model for one page of a multi-page insurance flow. The Primary, Secondary and Cancel
 * buttons are all forwarded to the insurance component service. The page's position decides which
 * buttons it shows: the first page offers Cancel where later pages offer Back.
 */
using System.Threading.Tasks;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.ViewModels.Insurance.Component;
using AlviVel.Mobile.UI.Views.Library.Navigation;
using AlviVel.Mobile.UI.Views.Library.Pages;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Insurance
{
    public class InsuranceComponentPageModel : ComponentPageModel
    {
        private readonly IInsuranceComponentService _componentService;

        public InsuranceComponentPageModel(
            InsuranceComponentContentBaseViewModel componentContentViewModel,
            IInsuranceComponentService componentService
        ) : base(componentContentViewModel, componentService)
        {
            InsuranceComponentContentBaseViewModel = componentContentViewModel;
            _componentService = componentService;
        }

        /// <summary>
        /// The position flags are set before the base Init(false) call, so the button type is
        /// already correct when base initialisation runs.
        /// </summary>
        public async Task Init(bool isFirstPage, bool isLastPage)
        {
            UseNavigationAnimation = true;

            IsFirstPage = isFirstPage;
            IsLastPage = isLastPage;

            await Init(false);
        }

        public override async Task Primary()
        {
            // IsBusy is set before the service call and is not cleared in this class.
            IsBusy = true;
            await _componentService.InvokePrimary();
        }

        public override async Task Secondary()
        {
            await _componentService.InvokeSecondary();
        }

        public override async Task Cancel()
        {
            await _componentService.InvokeCancel();
        }

        public override NavigationButtonType PrimaryButtonType => NavigationButtonType.Next;

        /// <summary>
        /// Example: with IsFirstPage true the secondary button is Cancel; on any later page it is
        /// Back.
        /// </summary>
        public override NavigationButtonType SecondaryButtonType
            => IsFirstPage ? NavigationButtonType.Cancel : NavigationButtonType.Back;

        public InsuranceComponentContentBaseViewModel InsuranceComponentContentBaseViewModel { get; }

        public bool IsFirstPage
        {
            get => GetField<bool>();
            set
            {
                SetField(value);
                // SecondaryButtonType is computed from IsFirstPage, so its change is raised by
                // hand here.
                OnPropertyChanged(nameof(SecondaryButtonType));
            }
        }

        public bool IsLastPage
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// Neither set nor read inside this class.
        /// </summary>
        public DisplayableRatingFactors DisplayableRatingFactors { get; set; }
    }
}
