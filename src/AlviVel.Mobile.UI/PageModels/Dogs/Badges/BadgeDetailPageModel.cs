/*
 * Shows a list of badges with one selected by index, and closes itself back to the root page when
 * a pop message arrives or the current dog changes. The constructor wires both triggers to
 * PopDetailPage. Init must run before the view reads SelectedBadge, because it fills Badges and
 * then sets the index. Each index change raises a notification for SelectedBadge and broadcasts
 * the chosen badge through the messenger. PopDetailPage runs the navigation on the main thread and
 * turns its outcome into a Task that the handlers await.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Messaging.Navigation;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Messaging;
using AlviVel.Mobile.Utilities.Utilities;
using Xamarin.Forms;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Xamvvm.Core;
using Device = Xamarin.Forms.Device;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Badges
{
    public class BadgeDetailPageModel : AlviVelPageModel
    {
        private readonly IMessenger _messenger;
        private readonly ICurrentChanger<Dog> _currentDogChanger;

        public BadgeDetailPageModel(IMessenger messenger, ICurrentChanger<Dog> currentDogChanger, IPendingFetchUploadViewModel pendingFetchUploadViewModel)
        {
            _messenger = messenger;
            _currentDogChanger = currentDogChanger;

            // Both this subscription and the dog-change registration below end in PopDetailPage,
            // so either event closes the page.
            _messenger.Subscribe<PopDogBadgeDetailPageMessage>(this, async (s, m) => await HandlePopDogBadgeDetailPageMessage());

            _currentDogChanger.Register(this, CurrentDogChanged);

            // Maybe Nothing is passed as the pull-to-refresh page model, so no such model is
            // attached to the pending fetch and upload view model.
            PendingFetchUploadViewModel = pendingFetchUploadViewModel.WithRegistration(Maybe<IPullToRefreshPageModel>.Nothing);
        }

        public async Task Init(IEnumerable<BadgeViewModel> badges, BadgeViewModel selectedBadge)
        {
            var badgesList = badges.ToList();
            var matchingBadge = selectedBadge;
            // IndexOf returns -1 when the selected badge is not in the list; that value goes
            // through Clamp with bounds 0 and Count - 1 before it is used.
            var requestedIndex = badgesList.IndexOf(matchingBadge).Clamp(0, badgesList.Count - 1);

            await PendingFetchUploadViewModel.CheckCurrentState();

            // Badges is set before SelectedBadgeIndex because the index setter reads
            // SelectedBadge, which indexes into Badges; that setter also sends the selection
            // message during Init.
            Badges = badgesList;
            SelectedBadgeIndex = requestedIndex;
            // IsAwarded comes from the passed selectedBadge and is not updated when the index
            // changes later.
            IsAwarded = selectedBadge.IsAwarded;
        }

        private async Task HandlePopDogBadgeDetailPageMessage()
        {
            await PopDetailPage();
        }

        private async Task CurrentDogChanged(Maybe<Id<Dog>> args)
        {
            await PopDetailPage();
        }

        public IPendingFetchUploadViewModel PendingFetchUploadViewModel { get; }

        public List<BadgeViewModel> Badges
        {
            get => GetField<List<BadgeViewModel>>();
            set => SetField(value);
        }

        public BadgeViewModel SelectedBadge => Badges[SelectedBadgeIndex.Clamp(0, Badges.Count - 1)];

        public int SelectedBadgeIndex
        {
            get => GetField<int>();
            set
            {
                SetField(value);

                OnPropertyChanged(nameof(SelectedBadge));

                _messenger.Send<BadgeDetailItemSelectedMessage>(new BadgeDetailItemSelectedMessage(SelectedBadge));
            }
        }

        public bool IsAwarded
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        private Task PopDetailPage()
        {
            // The completion source lets callers await work that is queued onto the main thread
            // instead of run inline.
            TaskCompletionSource<Object> tcs = new TaskCompletionSource<Object>();
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    this.PopPagesToRootAsync();
                    tcs.SetResult(true);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // An ArgumentOutOfRangeException from popping is dropped and the task
                    // completes normally.
                    tcs.SetResult(true);
                }
                catch (InvalidOperationException exception)
                {
                    var topLevelException = new InvalidOperationException($"InvalidOperationException calling PopPagesToRootAsync from {this}", exception);
                    L.Log(LogLevel.Error, this, LogData.Create(topLevelException));
                    // The wrapped exception adds this page model's name to the log; the task
                    // still completes, so the awaiting message handler does not crash.
                    tcs.SetResult(true);
                }
                catch (Exception exception)
                {
                    L.Log(LogLevel.Error, this, exception);
                    // Any other exception is logged and then handed to the awaiting caller through
                    // the task.
                    tcs.SetException(exception);
                }
            });
            return tcs.Task;
        }
    }
}
