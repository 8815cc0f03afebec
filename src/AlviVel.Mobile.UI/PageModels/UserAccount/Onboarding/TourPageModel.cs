/*
 * Drives a paged tour. Next advances the selected page index, and Continue pops the modal.
 * OnLastPage is true when the index equals PageCount minus one, and it is re-notified whenever
 * either value changes. Taps on Next within 200 ms of the previous tap are ignored.
 */
using AlviVel.Common.Time;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding
{
    public class TourPageModel : AlviVelPageModel
    {
        private readonly ITimeNow _timeNow;
        private readonly IModalService _modalService;

        public TourPageModel(ITimeNow timeNow, IModalService modalService)
        {
            _timeNow = timeNow;
            _modalService = modalService;

            NextCommand = new BaseCommand(sender => GoToNextPage());
            ContinueCommand = new BaseCommand(f => Continue());
        }

        public ICommand NextCommand { get; }
        public ICommand ContinueCommand { get; }

        public int PageCount { get => GetField<int>(); set => SetField(value, () => PageCount, () => OnLastPage); }
        public int SelectedPageIndex { get => GetField<int>(); set => SetField(value, () => SelectedPageIndex, () => OnLastPage); }
        public bool OnLastPage => SelectedPageIndex == (PageCount - 1);


        private void GoToNextPage()
        {
            var now = _timeNow.UtcNow;
            var lastPressed = _nextLastPressed;
            _nextLastPressed = now;

            // Example: taps at 0 ms and 150 ms advance once. The timestamp is updated even for
            // ignored taps, so taps kept 150 ms apart are all ignored after the first.
            if (lastPressed == null || now > lastPressed.AddMilliseconds(200))
            {
                SelectedPageIndex++;
            }
        }

        private UtcTime _nextLastPressed;

        private async Task Continue()
        {
            await _modalService.Pop();
        }
    }
}
