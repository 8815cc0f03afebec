/*
 * Runs the dog weight detail screen, which shows one weight entry at a time and lets the user move
 * between entries with previous and next buttons, a date picker, or a date broadcast over the
 * messenger. Init, a change of current dog, or a weight-series change event rebuilds the entry
 * list from the shared weight history. The date picker range is then set from the series' earliest
 * and latest UTC keys, converted to the dog's time zone, and the entry on or before the requested
 * date is selected. The selected date is mirrored into the shared application state so rebuilds
 * and other screens use the same date. Deleting removes every reading on the selected local day
 * through the SDK, updates the history, and then either steps back one entry or pops the page.
 */
using AlviVel.Common.Async;
using AlviVel.Common.Collections;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Messaging.Navigation;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.Alerts;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Sdk;
using AlviVel.Xamvvm.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Dog = AlviVel.Mobile.Models.Dog;
using Device = Xamarin.Forms.Device;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Weight
{
    /// <summary>
    /// Page model for one selected weight entry. Several updates are posted to the UI thread
    /// through TaskCompletionSource wrappers, so callers can await them from background tasks
    /// started by the commands.
    /// </summary>
    public class DetailPageModel : WeightBasePageModel
    {
        readonly BackgroundTasks _backgroundTasks;

        /// <summary>
        /// The dog whose weights are shown, in domain form. It starts as Nothing, and the time-zone
        /// and delete paths read its Value, so a dog must be set first by Init or a current-dog
        /// change.
        /// </summary>
        Maybe<Common.Domain.Dog> _dog;

        public DetailPageModel(IApplicationState state, ITimeNow timeNow, ITimeZoneProvider timeZoneProvider,
            IPlatformTimeZone platformTimeZone, IMessenger messenger, IAlviVelDatabase alviVelDatabase, IValvoLiodk valvoLiodk,
            IConnectivity connectivity, ILogger logger, IAlertDialogs alertDialogs, IMap mapper, ICurrentChanger<Common.Domain.Dog> currentDogService,
            INavigationStateHelper navigationStateHelper, IModalService modalService, IPendingFetchUploadViewModel pendingFetchUploadViewModel,
            BackgroundTasks backgroundTasks, IOpenUrlService openUrlService, IDevicePlatformService devicePlatformService, Mobile.Interfaces.Threading.IMainThreadInvoker mainThreadInvoker)
            : base(state, timeNow, timeZoneProvider, platformTimeZone, messenger, alviVelDatabase, valvoLiodk, connectivity, logger, alertDialogs, mapper, currentDogService,
                  navigationStateHelper, modalService, openUrlService, devicePlatformService, mainThreadInvoker)
        {
            _backgroundTasks = backgroundTasks;
            // Starts with no dog, so HasDogSelected is false until Init or CurrentDogChanged
            // supplies one.
            _dog = Maybe<Common.Domain.Dog>.Nothing;

            _messenger =
                messenger;

            // The pop message is subscribed for the whole life of the instance. The date-selected
            // message is only subscribed while the page is pushed.
            _messenger.Subscribe<PopDogWeightHistoryDetailPageMessage>(
                this, async (s, m) => await HandlePopDogWeightHistoryDetailPageMessage(s, m));



            // The list must exist before any date or selection code runs, since HasPreviousButton,
            // HasNextButton and selection all enumerate it.
            WeightOccurrenceViewModels = new FastObservableCollection<DogWeightOccurrenceViewModel>();

            // Takes the date part of the current UTC time by formatting and reparsing it. It seeds
            // selected, minimum and maximum dates with one value, so the Date overload of
            // SetDatePickerDates gets a range of a single day.
            Date currentTime =
                Date.Parse(timeNow.UtcNow.ToString());

            // Init date defaults.
            SetDatePickerDates(currentTime, currentTime, currentTime);

            // Init commands.
            NavigateToPreviousDateCommand = new Xamvvm.Core.BaseCommand(
                t => Task.Run(() => NavigateToPreviousDate(true)));

            // Like the previous command, this runs on a thread-pool task. Work that touches bound
            // UI state inside it is posted back to the main thread.
            NavigateToNextDateCommand = new Xamvvm.Core.BaseCommand(
                t => Task.Run(() => NavigateToNextDate(true)));

            ShowDeleteConfirmationCommand = new Xamvvm.Core.BaseCommand(
                t => HandleDeleteOccurrence());

            // Init datePicker commands.
            DatePickerChangedCommand = new Xamvvm.Core.BaseCommand<DateTime>(
                async date =>
                {
                    await HandleDatePickerChanged(date);
                });

            // Reloads the dog and its weights whenever the current dog changes elsewhere in the
            // app.
            _currentDogService.Register(this,
                CurrentDogChanged);

            // Passes Nothing because this page has no pull-to-refresh to register.
            PendingFetchUploadViewModel = pendingFetchUploadViewModel
                .WithRegistration(Maybe<IPullToRefreshPageModel>.Nothing);
        }

        public override async void OnAppearing()
        {
            // Refreshes the pending fetch/upload indicator each time the page is shown.
            await PendingFetchUploadViewModel.CheckCurrentState();
        }

        /// <summary>
        /// Loads the dog for the new id, stores it, and then loads its weights. If the id resolves
        /// to no dog, the weights are not loaded.
        /// </summary>
        private async Task CurrentDogChanged(Maybe<Id<Common.Domain.Dog>> args)
        {
            Maybe<Common.Domain.Dog> maybeDog = await GetDog(args);

            UpdateDog(maybeDog);

            OnPropertyChanged(nameof(HasDogSelected));

            await GetWeightForSelectedDog();
        }

        private async Task GetWeightForSelectedDog()
        {
            // Returns without loading when no dog is known, so _dog.Value below is only read when
            // a value is present.
            if (!HasDogSelected)
                return;

            Common.Domain.Dog localDog = _dog.Value;

            await GetWeightsForDog(localDog);
        }

        /// <summary>
        /// Stores the dog and lets the base class refresh its dog-derived bound properties before
        /// HasDogSelected is raised.
        /// </summary>
        private void UpdateDog(Maybe<Common.Domain.Dog> maybeDog)
        {
            _dog = maybeDog;

            UpdateDogProperties(maybeDog);

            OnPropertyChanged(nameof(HasDogSelected));
        }

        public bool HasDogSelected
        {
            get => _dog.HasValue;
        }

        /// <summary>
        /// Entry point used when the page is opened for a given date and weight history. The
        /// requested date goes into shared state before the list is built, because
        /// UpdateOccurenceList reads it from there rather than from a parameter.
        /// </summary>
        public async Task Init(bool isIdealWeightSet, Dog dog, Date requestedDate, DogWeightSeriesViewModel weightHistory)
        {
            WeightHistory =
                weightHistory;

            IsIdealWeightSet =
                isIdealWeightSet;

            _dog =
                MapToDomainDog(dog).ToMaybe();

            _state.CurrentViewedDetailDate =
                requestedDate;

            // Broadcasts the date to any subscribed detail page, including this one once
            // NavigationPushed has subscribed it.
            _messenger.Send(
                new DetailPageDateSelectedMessage(_state.CurrentViewedDetailDate));

            await UpdateOccurenceList();
        }

        /// <summary>
        /// Handler for the static weight-series change event on WeightBasePageModel. It rebuilds
        /// the entry list off the calling thread under the background task runner.
        /// </summary>
        private async void DetailPageModel_DogWeightSeriesViewModelChanged(object sender, EventArgs e)
        {
            await _backgroundTasks.StartInBackground(() =>
                Task.Run(() => UpdateOccurenceList()), nameof(DetailPageModel_DogWeightSeriesViewModelChanged));
        }

        /// <summary>
        /// Pops the page on a background task. PopDetailPage itself posts the navigation to the
        /// main thread.
        /// </summary>
        private async Task HandlePopDogWeightHistoryDetailPageMessage(object sender, PopDogWeightHistoryDetailPageMessage message)
        {
            await _backgroundTasks.StartInBackground(() =>
                Task.Run(() => PopDetailPage()),
                    nameof(HandlePopDogWeightHistoryDetailPageMessage));
        }

        protected override void ModifyItemsDependentOnWeightHistory(Common.Domain.Dog domainDog, DogWeightSeriesViewModel weightHistory)
        {

        }

        /// <summary>
        /// DateTime view of SelectedDate for the platform date picker. Setting it keeps the current
        /// range, which SetDatePickerDates widens if the new date falls outside it.
        /// </summary>
        public DateTime SelectedDateTime
        {
            get =>
                SelectedDate.ToDateTime();

            set =>
                SetDatePickerDates(value.ToDate(), MinimumDate, MaximumDate);
        }

        /// <summary>
        /// Formats with the full weekday name, two-digit day, full month name and four-digit year,
        /// using the current culture's names.
        /// </summary>
        public string SelectedDateString =>
            SelectedDateTime.ToString("dddd, dd MMMM, yyyy");

        /// <summary>
        /// Besides storing the value, the setter copies it into shared state so a later
        /// UpdateOccurenceList rebuild keeps the same date. It also raises the DateTime and string
        /// views that derive from it.
        /// </summary>
        public Date SelectedDate
        {
            get => GetField<Date>();

            set
            {
                SetField(value);

                _state.CurrentViewedDetailDate =
                    value;

                OnPropertyChanged(nameof(SelectedDateTime));
                OnPropertyChanged(nameof(SelectedDateString));
            }
        }

        /// <summary>
        /// DateTime form of MinimumDate for binding to the picker's lower limit; raised by the
        /// MinimumDate setter.
        /// </summary>
        public DateTime MinimumDateTime =>
            MinimumDate.ToDateTime();

        public Date MinimumDate
        {
            get => GetField<Date>();

            set
            {
                SetField(value);

                OnPropertyChanged(nameof(MinimumDateTime));
            }
        }
        /// <summary>
        /// DateTime form of MaximumDate for binding to the picker's upper limit; raised by the
        /// MaximumDate setter.
        /// </summary>
        public DateTime MaximumDateTime =>
            MaximumDate.ToDateTime();

        public Date MaximumDate
        {
            get => GetField<Date>();

            set
            {
                SetField(value);

                OnPropertyChanged(nameof(MaximumDateTime));
            }
        }

        /// <summary>
        /// Entries shown on the page, in the reversed order of the history list's occurrence items.
        /// Only ReplaceWeightOccurrences changes its contents, and it does so on the main thread.
        /// </summary>
        public FastObservableCollection<DogWeightOccurrenceViewModel> WeightOccurrenceViewModels
        {
            get =>
                GetField<FastObservableCollection<DogWeightOccurrenceViewModel>>();

            set =>
                SetField(value);
        }

        /// <summary>
        /// The entry at SelectedWeightOccurrenceViewModelIndex. ElementAtOrDefault gives null for
        /// an index outside the list, which becomes Nothing and is logged as an error.
        /// </summary>
        public Maybe<DogWeightOccurrenceViewModel> SelectedWeightOccurrenceViewModel
        {
            get
            {
                int index = SelectedWeightOccurrenceViewModelIndex;

                Maybe<DogWeightOccurrenceViewModel> maybeViewModel =
                    WeightOccurrenceViewModels.ElementAtOrDefault(index).ToMaybe();

                if (!maybeViewModel.HasValue)
                {
                    L.Log(LogEntry.Error(this, LogData.Create("SelectedWeightOccurrenceViewModel had no value")));
                }

                return maybeViewModel;
            }
        }
        /// <summary>
        /// Set from UpdateSelectedIndex on the main thread. The setter moves the picker to the
        /// chosen entry's date, keeping the current range, and refreshes the buttons and the
        /// feedback button for that entry. An out-of-range index only stores the number.
        /// </summary>
        public int SelectedWeightOccurrenceViewModelIndex
        {
            get => GetField<int>();
            set
            {
                SetField(value);

                Maybe<DogWeightOccurrenceViewModel> maybeViewModel = SelectedWeightOccurrenceViewModel;

                if (maybeViewModel.HasValue)
                {
                    SetDatePickerDates(maybeViewModel.Value.EntryDate, MinimumDate, MaximumDate);

                    RefreshPreviousNextButtonBindings();

                    InitFeedbackButton(maybeViewModel.Value);
                }
            }
        }

        public bool WeightOccurrencesAnimated
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// True when any entry is strictly earlier than the selected date. The entries are not
        /// assumed to be sorted.
        /// </summary>
        public bool HasPreviousButton
        {
            get => WeightOccurrenceViewModels.Any(o => o.EntryDate < SelectedDate);
        }

        /// <summary>
        /// True when any entry is strictly later than the selected date.
        /// </summary>
        public bool HasNextButton
        {
            get => WeightOccurrenceViewModels.Any(o => o.EntryDate > SelectedDate);
        }

        /// <summary>
        /// Deleting needs at least two entries, so the last remaining entry can never be deleted
        /// from this page.
        /// </summary>
        public bool CanBeDeleted
        {
            get => WeightOccurrenceViewModels.Count > 1;
        }

        public ICommand NavigateToPreviousDateCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }
        public ICommand NavigateToNextDateCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }
        public ICommand ShowSelectedWeightFeedbackCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }
        public ICommand ShowDeleteConfirmationCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }
        public ICommand DatePickerChangedCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        /// <summary>
        /// Fetch/upload status model, set once in the constructor with no pull-to-refresh
        /// registration.
        /// </summary>
        public IPendingFetchUploadViewModel PendingFetchUploadViewModel { get; }

        #region Base Overrides

        /// <summary>
        /// Subscribes to the series change event and date broadcasts while the page is on the
        /// navigation stack. NavigationPopped undoes both.
        /// </summary>
        public override void NavigationPushed()
        {
            base.NavigationPushed();

            WeightBasePageModel.DogWeightSeriesViewModelChanged +=
                DetailPageModel_DogWeightSeriesViewModelChanged;

            _messenger.Subscribe<DetailPageDateSelectedMessage>(
                this, async (s, m) => await HandleDetailPageDateSelectedMessage(m));
        }

        public override void NavigationPopped()
        {
            base.NavigationPopped();

            // The event is static, so without this removal the static event would keep this
            // instance reachable and still rebuilding its list after the page is gone.
            WeightBasePageModel.DogWeightSeriesViewModelChanged -=
                DetailPageModel_DogWeightSeriesViewModelChanged;

            _messenger.Unsubscribe<DetailPageDateSelectedMessage>(this);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Pops this page and returns a task tied to the outcome: true after a normal pop, false
        /// when ArgumentOutOfRangeException is swallowed, faulted for any other exception.
        /// </summary>
        Task PopDetailPage()
        {
            TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();

            // Page navigation must run on the main thread. The returned task completes once the
            // pop finishes. If the pop throws ArgumentOutOfRangeException, the exception is
            // ignored and the task completes all the same.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await this.PopPageAsync<DetailPageModel>(true);
                    tcs.SetResult(true);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // swallow
                    tcs.SetResult(false);
                }
                catch (Exception e)
                {
                    L.Log(LogLevel.Error, this, e);
                    // The exception is passed on through the task, so awaiting callers such as
                    // SelectOccurrenceForRequestedDate see it as well.
                    tcs.SetException(e);
                }
            });

            return tcs.Task;
        }

        /// <summary>
        /// Rebuilds the list and picker range from WeightHistory, then selects the entry for the
        /// date held in shared state. Animation is turned off first so the rebuild does not
        /// animate.
        /// </summary>
        async Task UpdateOccurenceList()
        {
            WeightOccurrencesAnimated = false;

            // Polls every 200 ms until the series has at least one entry. Min and Max below throw
            // on an empty sequence, and there would be no range to show.
            while (WeightHistory.WeightSeries.Count == 0)
            {
                await Task.Delay(200);
            }

            // The series keys are UTC times. The earliest and latest become the picker's bounds
            // after conversion to the dog's local dates.
            UtcTime minimumUtcTime = WeightHistory.WeightSeries.Min(d => d.Key);

            UtcTime maximumUtcTime = WeightHistory.WeightSeries.Max(d => d.Key);

            // Keeps only the occurrence items of the history list and reverses their order.
            // Selection code sorts by EntryDate itself, so it does not depend on this order.
            List<DogWeightOccurrenceViewModel> weightOccurrenceViewModels =
                WeightHistory.CurrentWeightHistoryList.Where(x => x is DogWeightOccurrenceViewModel).Cast<DogWeightOccurrenceViewModel>().Reverse().ToList();

            // Read before the await below, so the date selected when the rebuild started is the
            // one restored.
            Date requestedDate = _state.CurrentViewedDetailDate;

            await ReplaceWeightOccurrences(weightOccurrenceViewModels);

            SetDatePickerDates(requestedDate, minimumUtcTime, maximumUtcTime);

            // Passes false so the rebuild selects its entry without animation.
            await RefreshSelectedOccurrence(false);
        }

        /// <summary>
        /// UTC overload: converts both bounds to dates in the dog's own time zone before applying
        /// them. A reading late in the UTC day can therefore land on the next or previous local
        /// date. Requires _dog to hold a dog.
        /// </summary>
        void SetDatePickerDates(Date updatedSelectedDate, UtcTime minimumUtcTime, UtcTime maximumUtcTime)
        {
            if (updatedSelectedDate == null)
            {
                ArgumentNullException exception =
                    new ArgumentNullException(nameof(updatedSelectedDate));

                L.Log(LogLevel.Error, this, exception);

                throw exception;
            }

            if (minimumUtcTime == null)
            {
                ArgumentNullException exception =
                    new ArgumentNullException(nameof(minimumUtcTime));

                L.Log(LogLevel.Error, this, exception);

                throw exception;
            }

            if (maximumUtcTime == null)
            {
                ArgumentNullException exception =
                    new ArgumentNullException(nameof(maximumUtcTime));

                L.Log(LogLevel.Error, this, exception);

                throw exception;
            }

            // The dog's time zone name chooses the zone, so picker dates match the local dates
            // shown on the entries.
            Common.Domain.Dog localDog =
                _dog.Value;

            TimeZoneInfo timeZone =
                _timeZoneProvider.CreateTimeZoneInfo(localDog.Settings.TimeZoneName.Value);

            Date minimumDate =
                minimumUtcTime.ToLocalTime(timeZone).Date;

            Date maximumDate =
                maximumUtcTime.ToLocalTime(timeZone).Date;

            SetDatePickerDates(updatedSelectedDate, minimumDate, maximumDate);
        }

        /// <summary>
        /// Applies a selected date and range in a fixed order. It throws if any argument is null or
        /// if the minimum is after the maximum.
        /// </summary>
        void SetDatePickerDates(Date updatedSelectedDate, Date updatedMinimumDate, Date updatedMaximumDate)
        {
            if (updatedSelectedDate == null)
            {
                ArgumentNullException exception =
                    new ArgumentNullException(nameof(updatedSelectedDate));

                L.Log(LogLevel.Error, this, exception);

                throw exception;
            }

            if (updatedMinimumDate == null)
            {
                ArgumentNullException exception =
                    new ArgumentNullException(nameof(updatedMinimumDate));

                L.Log(LogLevel.Error, this, exception);

                throw exception;
            }

            if (updatedMaximumDate == null)
            {
                ArgumentNullException exception =
                    new ArgumentNullException(nameof(updatedMaximumDate));

                L.Log(LogLevel.Error, this, exception);

                throw exception;
            }

            if (updatedMinimumDate > updatedMaximumDate)
            {
                ArgumentOutOfRangeException exception =
                    new ArgumentOutOfRangeException("Max can not be less than min");

                L.Log(LogLevel.Error, this, exception);

                throw exception;
            }

            // Ensure minimum date is not after the selected date.
            updatedMinimumDate = updatedSelectedDate < updatedMinimumDate ?
                updatedSelectedDate : updatedMinimumDate;

            // Ensure maximum date is not before the selected date.
            updatedMaximumDate = updatedSelectedDate > updatedMaximumDate ?
                updatedSelectedDate : updatedMaximumDate;

            // Compares against the range currently bound, so the setter order depends on whether
            // the lower bound is moving later or earlier.
            if (updatedMinimumDate > MinimumDate)
            {
                // Set dates in descending order so the MinimumDate binding
                // does not cut off the initial current date value.
                MaximumDate = updatedMaximumDate;
                MinimumDate = updatedMinimumDate;
            }
            else
            {
                // Set dates in ascending order so any clipped dates are managed.
                MinimumDate = updatedMinimumDate;
                MaximumDate = updatedMaximumDate;
            }

            // Set selected date last so Minimum and Maximum will always be correct
            SelectedDate = updatedSelectedDate;
        }

        /// <summary>
        /// Swaps the list contents on the main thread in one Clear and one batched AddRange. The
        /// returned task completes once the swap has run.
        /// </summary>
        Task ReplaceWeightOccurrences(IReadOnlyCollection<DogWeightOccurrenceViewModel> weightOccurrenceViewModels)
        {
            TaskCompletionSource<object> tcs =
                new TaskCompletionSource<object>();

            Device.BeginInvokeOnMainThread(() =>
            {
                WeightOccurrenceViewModels.Clear();
                WeightOccurrenceViewModels.AddRange(weightOccurrenceViewModels, System.Collections.Specialized.NotifyCollectionChangedAction.Add);
                tcs.SetResult(true);
            });

            return tcs.Task;
        }

        /// <summary>
        /// Used by the date picker command: stores the picked date, then snaps it to the nearest
        /// entry on or before it.
        /// </summary>
        async Task HandleDatePickerChanged(DateTime selectedDate)
        {
            SelectedDateTime = selectedDate;

            await RefreshSelectedOccurrence();
        }

        /// <summary>
        /// Selects the entry for SelectedDate and then raises the button properties, since
        /// selection changes which neighbours exist.
        /// </summary>
        public async Task RefreshSelectedOccurrence(bool animated = true)
        {
            await SelectOccurrenceForRequestedDate(SelectedDate, animated);

            // Refresh Next and Previous button bindings.
            RefreshPreviousNextButtonBindings();
        }

        /// <summary>
        /// Will set the first entry whose date is on or before the requestedDate
        /// </summary>
        public async Task SelectOccurrenceForRequestedDate(Date requestedDate, bool animated = true)
        {
            // No selection is attempted when the list reference is null.
            if (WeightOccurrenceViewModels == null)
            {
                // Cannot control effects occuring after one another here
                // as they block the ui thread
                return;
            }

            // Stored first so the view knows whether to animate the selection made below.
            WeightOccurrencesAnimated = animated;

            // UpdateOccurenceList ends in RefreshSelectedOccurrence, which calls this method
            // again. The selection then runs twice, once inside the rebuild and once below.
            if (WeightOccurrenceViewModels.Count == 0)
            {
                // Will set SelectedDate which will call SelectOccurenceForRequestedDate again,
                // by the time this is run we will have had plenty of time for async initialisation
                // to have completed.
                await UpdateOccurenceList();
            }

            // Example: entries on days 2, 5 and 9 with day 7 requested select the day 5 entry, and
            // the picker then moves to day 5. Requesting day 1 finds nothing and pops the page.
            DogWeightOccurrenceViewModel matchingWeightOccurrenceViewModel =
                WeightOccurrenceViewModels
                .OrderByDescending(o => o.EntryDate)
                .Where(o => o.EntryDate <= requestedDate)
                .FirstOrDefault();

            if (matchingWeightOccurrenceViewModel != null)
            {
                await UpdateSelectedIndex(matchingWeightOccurrenceViewModel);

                // If requested date is not an exact match, update the date picker
                // to the closest match.
                if (matchingWeightOccurrenceViewModel.EntryDate != requestedDate)
                {
                    // Keeps the current range. The selected date only changes to the entry's date.
                    SetDatePickerDates(matchingWeightOccurrenceViewModel.EntryDate, MinimumDate, MaximumDate);
                }
            }
            else
            {
                // No entry is on or before the requested date, so the page is closed rather than
                // left showing nothing.
                await PopDetailPage();
            }
        }

        /// <summary>
        /// Looks up the entry's position by reference. An entry not in the list gives -1, which the
        /// index setter leaves unselected.
        /// </summary>
        Task UpdateSelectedIndex(DogWeightOccurrenceViewModel matchingWeightOccurrenceViewModel)
        {
            int index = WeightOccurrenceViewModels.IndexOf(matchingWeightOccurrenceViewModel);

            return UpdateSelectedIndex(index);
        }
        /// <summary>
        /// Sets the index on the main thread because its setter changes bound properties. The task
        /// completes after the setter has finished.
        /// </summary>
        Task UpdateSelectedIndex(int newIndex)
        {
            TaskCompletionSource<object> tcs =
                new TaskCompletionSource<object>();

            Device.BeginInvokeOnMainThread(() =>
            {
                SelectedWeightOccurrenceViewModelIndex = newIndex;
                tcs.SetResult(true);
            });

            return tcs.Task;
        }

        /// <summary>
        /// Moves to the latest entry strictly before the selected date. Nothing happens when there
        /// is none.
        /// </summary>
        async Task NavigateToPreviousDate(bool animated = true)
        {
            if (HasPreviousButton)
            {
                DogWeightOccurrenceViewModel matchingWeightOccurrenceViewModel = GetPreviousWeightOccurrenceViewModel(SelectedDate);

                if (matchingWeightOccurrenceViewModel != null)
                {
                    // Will setup the datepicker limits for the new date, and the highlighting of the correct item.
                    await SelectOccurrenceForRequestedDate(matchingWeightOccurrenceViewModel.EntryDate, animated);

                    // Refresh Next and Previous button bindings.
                    RefreshPreviousNextButtonBindings();
                }
            }
        }

        /// <summary>
        /// Returns the latest entry strictly earlier than currentDate, or null. Used for backward
        /// navigation and for picking the dog's new current weight after a delete.
        /// </summary>
        DogWeightOccurrenceViewModel GetPreviousWeightOccurrenceViewModel(Date currentDate)
        {
            IEnumerable<DogWeightOccurrenceViewModel> query =
                WeightOccurrenceViewModels
                .OrderByDescending(o => o.EntryDate)
                .Where(o => o.EntryDate < currentDate);

            DogWeightOccurrenceViewModel previousWeightOccurrenceViewModel =
                query.FirstOrDefault();

            return previousWeightOccurrenceViewModel;
        }

        /// <summary>
        /// Moves to the earliest entry strictly after the selected date, the mirror of
        /// NavigateToPreviousDate.
        /// </summary>
        async Task NavigateToNextDate(bool animated = true)
        {
            if (HasNextButton)
            {
                IEnumerable<DogWeightOccurrenceViewModel> nextWeightOccurrenceViewModels =
                    WeightOccurrenceViewModels
                    .OrderBy(o => o.EntryDate)
                    .Where(o => o.EntryDate > SelectedDate);

                DogWeightOccurrenceViewModel matchingWeightOccurrenceViewModel =
                    nextWeightOccurrenceViewModels.FirstOrDefault();

                if (matchingWeightOccurrenceViewModel != null)
                {
                    // Will setup the datepicker limits for the new date, and the highlighting of the correct item.
                    await SelectOccurrenceForRequestedDate(matchingWeightOccurrenceViewModel.EntryDate, animated);

                    // Refresh Next and Previous button bindings.
                    RefreshPreviousNextButtonBindings();
                }
            }
        }

        /// <summary>
        /// These three properties are computed from the list and SelectedDate and have no backing
        /// field, so they must be raised explicitly after either changes.
        /// </summary>
        void RefreshPreviousNextButtonBindings()
        {
            OnPropertyChanged(nameof(HasPreviousButton));
            OnPropertyChanged(nameof(HasNextButton));
            OnPropertyChanged(nameof(CanBeDeleted));
        }

        /// <summary>
        /// Deletes every reading on the selected entry's local day after the user confirms. The
        /// finally block clears IsBusy on every exit, including the early return after a failed
        /// delete.
        /// </summary>
        async Task HandleDeleteOccurrence()
        {
            try
            {
                if (CanBeDeleted)
                {
                    // Runs on the main thread and waits for the user's answer. Cancelling skips
                    // the rest.
                    bool confirmationResult =
                    await ShowDeleteConfirmation();

                    Maybe<DogWeightOccurrenceViewModel> maybeViewModel =
                        SelectedWeightOccurrenceViewModel;

                    if (confirmationResult && maybeViewModel.HasValue)
                    {
                        IsBusy = true;

                        // Get currentdog
                        Common.Domain.Dog localDog =
                            _dog.Value;

                        // Create timezone info, dates are localised.
                        TimeZoneInfo dogTimeZone =
                            _timeZoneProvider.CreateTimeZoneInfo(localDog.Settings.TimeZoneName.Value);

                        // Find all entries to delete
                        List<Occurrence<AlviVel.Common.UnitOfMeasure.Weight>> occurencesEntriesToDelete = WeightHistory.WeightSeries.Where(x => x.Key.ToLocalTime(dogTimeZone).Date == maybeViewModel.Value.EntryDate).ToList();

                        // Find all entries to delete
                        List<Occurrence<AlviVel.Common.UnitOfMeasure.Weight>> occurrencesToDelete = occurencesEntriesToDelete.Select(entry => new Occurrence<AlviVel.Common.UnitOfMeasure.Weight>(entry.Key, entry.Value)).ToList();

                        // Removes the readings from the dog's Weight series through the SDK. The
                        // shared history and the local list are only changed after this succeeds.
                        Result deleteRangeResult =
                            await _valvoLiodk.Dogs.DeleteRange(localDog, dog => dog.Weight,
                            occurrencesToDelete);

                        if (deleteRangeResult.Failed)
                        {
                            L.Log(LogLevel.Error, this, "Failed to delete occurrence");

                            // The error page is pushed on the main thread, and the method returns
                            // without touching history or navigation.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await _modalService.Push<ErrorPageModel>(
                                    m =>
                                    {
                                        m.ReportGeneric();
                                    });
                            });

                            return;
                        }

                        // Tells other screens which date lost its entries.
                        _messenger.Send(
                            new OccurrenceDeletedMessage() { RequestedDate = maybeViewModel.Value.EntryDate });

                        /* DomainDog update is different to a hot swap, so we will copy across:
                         * Weight only
                         * If we're about to delete the last entry copying this across, as it should show the previous entry now.
                         */

                        // Update Dog Weight and Weight Unit to the weight and weight unit from the previous entry if we are deleting the last
                        // Don't need to put a copy of the last entry back from Previous If we are about to go back.
                        if (!HasNextButton)
                        {
                            DogWeightOccurrenceViewModel previousVM = GetPreviousWeightOccurrenceViewModel(SelectedDate);

                            if (previousVM != null)
                            {
                                await UpdateDogWeight(previousVM.Occurrence.Value, previousVM.WeightUnit, localDog);
                            }
                        }

                        // With an earlier entry, the page steps back to it without animation
                        // before the history is changed and the list rebuilt. Otherwise the
                        // deleted entry was the earliest and the page closes.
                        if (HasPreviousButton)
                        {
                            // Then navigate backwards to the previous entry like navigate back 
                            await NavigateToPreviousDate(false);

                            await WeightHistory.DeleteWeightOccurrence(occurencesEntriesToDelete);
                            await UpdateOccurenceList();
                        }
                        else
                        {
                            await WeightHistory.DeleteWeightOccurrence(occurencesEntriesToDelete);

                            await PopDetailPage();
                        }
                    }
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Puts the given weight and unit on the dog, keeps the result as the page's dog, and saves
        /// it locally. It then posts a profile message on the main thread so the profile shows the
        /// changed historical weight.
        /// </summary>
        async Task UpdateDogWeight(AlviVel.Common.UnitOfMeasure.Weight updatedWeight, WeightUnit updatedWeightUnit, Common.Domain.Dog dog)
        {
            Maybe<Common.Domain.Dog> localDog =
                GetUpdatedDogWeight(updatedWeight, updatedWeightUnit, dog);

            _dog = localDog;

            Dog modelDog =
                MapToModelDog(localDog.Value);

            await SaveDogOffline(localDog.Value);

            Device.BeginInvokeOnMainThread(() =>
            {
                _messenger.Send(
                    new DogProfileMessage(modelDog, DogProfileMessage.Status.AddedOrDeletedHistoricalWeight), this);
            });
        }

        /// <summary>
        /// Shows the delete dialog on the main thread and returns a task holding true when the user
        /// accepts.
        /// </summary>
        Task<bool> ShowDeleteConfirmation()
        {
            bool result;

            TaskCompletionSource<bool> tcs =
                new TaskCompletionSource<bool>();

            Device.BeginInvokeOnMainThread(async () =>
            {
                result = await Dialogs.DisplayAlert(
                    title: DogsResources.WeightDeleteOccurrenceTitle,
                    message: DogsResources.WeightDeleteOccurrenceConfirmationMessage,
                    accept: CommonResources.DialogDelete,
                    cancel: CommonResources.DialogCancel);

                tcs.SetResult(result);
            });

            return tcs.Task;
        }

        /// <summary>
        /// Broadcast date changes from Init or other detail pages reach here. A date equal to the
        /// one already selected is ignored, so no extra refresh runs for it.
        /// </summary>
        async Task HandleDetailPageDateSelectedMessage(DetailPageDateSelectedMessage message)
        {
            if (SelectedDate != message.RequestedDate)
            {
                // Keeps the current picker range, widening it only if the broadcast date falls
                // outside it, before snapping to the matching entry.
                SetDatePickerDates(message.RequestedDate, MinimumDate, MaximumDate);

                await RefreshSelectedOccurrence();
            }
        }

        #endregion
    }
}
