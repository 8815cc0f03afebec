using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Monitors;
using AlviVel.Maybe;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location
{
    /// <summary>
    /// After a tracker is attached it has to reach the cloud once, which it does once it is put on
    /// its charger. GetMonitorInfo waits up to LoadingTimePeriod for that first contact, checking the
    /// dog's monitor as it goes, then shows the connected page or the not-detected page. Init must be
    /// called first.
    /// </summary>
    public class PairCompletePageModel : LocationPairingCancellablePageModel
    {
        public static readonly TimeSpan LoadingTimePeriod = TimeSpan.FromSeconds(60);
        private static readonly TimeSpan CheckInterval = TimeSpan.FromSeconds(5);

        private readonly IDogMonitorService _dogMonitorService;
        private readonly IMainThreadInvoker _mainThreadInvoker;
        private CancellationTokenSource _waitCancellation = new CancellationTokenSource();
        private Guid _dogId;

        public PairCompletePageModel(IModalService modalService, IDogMonitorService dogMonitorService, IMainThreadInvoker mainThreadInvoker)
            : base(modalService)
        {
            _dogMonitorService = dogMonitorService;
            _mainThreadInvoker = mainThreadInvoker;

            OkCommand = new BaseCommand(async _ => await GetMonitorInfo());
            CancelCommand = new BaseCommand(async _ => await ConfirmCancel());
        }

        public string Title { get => GetField<string>(); set => SetField(value); }
        public string SubHeading { get => GetField<string>(); set => SetField(value); }
        public string Description { get => GetField<string>(); set => SetField(value); }

        /// <summary>
        /// True while waiting for the tracker's first contact; the loading bar runs and Next is
        /// disabled.
        /// </summary>
        public bool WaitingForConnection { get => GetField<bool>(); set => SetField(value); }

        /// <summary>
        /// True during the last check of the dog's monitor, before moving on.
        /// </summary>
        public bool WaitingForMonitorResult { get => GetField<bool>(); set => SetField(value); }

        public ICommand OkCommand { get; }

        public void Init(Guid dogId)
        {
            _dogId = dogId;

            Title = LocationResources.PairCompleteWaitingTitle;
            SubHeading = LocationResources.PairCompleteChargerInstructionSubHeading;
            Description = LocationResources.PairCompleteChargerInstructionDescription;
        }

        public async Task GetMonitorInfo()
        {
            if (WaitingForConnection || WaitingForMonitorResult)
                return;

            _waitCancellation = new CancellationTokenSource();
            var cancellationToken = _waitCancellation.Token;

            Description = LocationResources.PairCompleteWaitingDescription;
            WaitingForConnection = true;

            var contacted = await WaitForFirstContact(cancellationToken);

            if (!(contacted.HasValue && contacted.Value) && !cancellationToken.IsCancellationRequested)
            {
                WaitingForMonitorResult = true;
                contacted = await HasMadeContact();
                WaitingForMonitorResult = false;
            }

            WaitingForConnection = false;

            if (cancellationToken.IsCancellationRequested)
                return;

            if (contacted.HasValue && contacted.Value)
            {
                await _mainThreadInvoker.InvokeOnMainThreadAsync(() =>
                    this.PushPageAsync(this.GetPageAsNewInstance(typeof(ConnectionCompletePageModel)), null, false));
            }
            else if (contacted.HasValue)
            {
                await _mainThreadInvoker.InvokeOnMainThreadAsync(() =>
                    this.PushPageAsync(this.GetPageAsNewInstance(typeof(NotDetectedPageModel)), pm => ((NotDetectedPageModel)pm).Init(_dogId), false));
            }
            else
            {
                // The dog's monitor could not be read at all, so the owner is offered another try.
                await _mainThreadInvoker.InvokeOnMainThreadAsync(() =>
                    this.PushPageAsync(this.GetPageAsNewInstance(typeof(ConnectionErrorPageModel)), pm =>
                    {
                        var errorPageModel = (ConnectionErrorPageModel)pm;
                        errorPageModel.Init(() => _mainThreadInvoker.BeginInvokeOnMainThread(async () =>
                        {
                            await errorPageModel.PopPageAsync(false);
                            await GetMonitorInfo();
                        }));
                    }, false));
            }
        }

        /// <summary>
        /// Checks every few seconds until the tracker has made contact, the waiting period has
        /// passed or the wait is cancelled.
        /// </summary>
        private async Task<Maybe<bool>> WaitForFirstContact(CancellationToken cancellationToken)
        {
            var stopwatch = Stopwatch.StartNew();
            var contacted = Maybe<bool>.Nothing;

            while (stopwatch.Elapsed < LoadingTimePeriod && !cancellationToken.IsCancellationRequested)
            {
                contacted = await HasMadeContact();

                if (contacted.HasValue && contacted.Value)
                    return contacted;

                try
                {
                    await Task.Delay(CheckInterval, cancellationToken);
                }
                catch (TaskCanceledException)
                {
                    return contacted;
                }
            }

            return contacted;
        }

        /// <summary>
        /// Nothing when the monitor could not be read; otherwise whether the dog's tracker has
        /// contacted the cloud.
        /// </summary>
        private async Task<Maybe<bool>> HasMadeContact()
        {
            var result = await _dogMonitorService.GetMonitorFresh(_dogId);

            if (!result.Succeeded)
                return Maybe<bool>.Nothing;

            var maybeDogMonitor = result.Data.Value;

            return (maybeDogMonitor.HasValue
                    && maybeDogMonitor.Value.Monitor is LocationMonitor locationMonitor
                    && locationMonitor.ContactTimings.HasValue)
                .ToMaybe();
        }

        private async Task ConfirmCancel()
        {
            await _modalService.Push<ConnectionCancellationPageModel>(pm =>
                pm.Init(() => _waitCancellation.Cancel(), Maybe<NotDetectedPageModel>.Nothing));
        }
    }
}
