/*
 * Runs a loading-bar animation on this page according to the page model's WaitingForConnection
 * flag. Each time the page appears, it subscribes to the model's property changes and applies the
 * current flag value at once. A true value starts the bar and a false value resets it.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location;
using AlviVel.Common.Locking;
using System;

namespace AlviVel.Mobile.UI.Pages.Monitor.Pair.Location
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PairCompletePage : OrangeNavWhiteContentBasePage<PairCompletePageModel>
    {
        private readonly BypassLock _runningAnimationLock = new BypassLock();

        public PairCompletePage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            var pageModel = (PairCompletePageModel)BindingContext;

            pageModel.PropertyChanged += (sender, args) => HandlePropertyChanged(args, pageModel);

            SetAnimationState(pageModel);

            base.OnAppearing();
        }

        private void HandlePropertyChanged(PropertyChangedEventArgs args, PairCompletePageModel pageModel)
        {
            // Notifications for any other property leave the bar as it is.
            if (!args.PropertyName.Equals(nameof(pageModel.WaitingForConnection)))
                return;

            SetAnimationState(pageModel);
        }

        private async void SetAnimationState(PairCompletePageModel pageModel)
        {
            await (
                pageModel.WaitingForConnection
                    ? BeginAnimation()
                    : ResetAnimation()
            );
        }

        private async Task BeginAnimation()
        {
            // The start runs through the shared lock field's ActIfNotBusy.
            await _runningAnimationLock.ActIfNotBusy(async () => {
                // The bar gets 95% of LoadingTimePeriod, so a 10 second period gives 9500 ms,
                // rounded to a uint.
                await LoadingBarView.Start(Convert.ToUInt32(PairCompletePageModel.LoadingTimePeriod.TotalMilliseconds * 0.95));
            });
        }

        private async Task ResetAnimation()
        {
            await LoadingBarView.Reset();
        }
    }
}
