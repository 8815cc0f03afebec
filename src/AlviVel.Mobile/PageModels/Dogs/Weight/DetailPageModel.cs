/*
 * Drives a day-by-day detail view of one dog's weight entries. It has a date picker whose range
 * runs from the first to the last recorded reading, and buttons that step to the previous or next
 * entry. Init stores the weight history and requested date; UpdateOccurenceList then waits for
 * readings, rebuilds the ascending occurrence list on the main thread, sets picker bounds in the
 * dog's time zone and selects the entry on or before the requested date. The requested date lives
 * in _state.CurrentViewedDetailDate, which the SelectedDate setter keeps in step and
 * DetailPageDateSelectedMessage broadcasts to other open detail pages. Deleting removes every
 * reading on the selected local day, then either steps left and rebuilds or pops the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Collections;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Dogs.Header;
using AlviVel.Mobile.Services.Connectivity;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.LegacyIotHub;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Services.TimeZoneProvider;
using AlviVel.Mobile.Services.UI;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.ViewModels;
using AlviVel.Sdk;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Weight
{
    /// <summary>
    /// Picker bounds, the selected day and the selected index all funnel through the Date overload
    /// of SetDatePickerDates, so range widening and notification order are decided in one place.
    /// </summary>
    public class DetailPageModel : WeightBasePageModel
    {
        /// <summary>
        /// Resolves every dependency from AlviVelIoC and passes them, in the same order, to the
        /// injecting constructor.
        /// </summary>
        public DetailPageModel() : this(
            AlviVelIoC.Resolve<IApplicationState>(),
            AlviVelIoC.Resolve<ITimeNow>(),
            AlviVelIoC.Resolve<ITimeZoneProvider>(),
            AlviVelIoC.Resolve<IPlatformTimeZone>(),
            AlviVelIoC.Resolve<IMessenger>(),
            AlviVelIoC.Resolve<DogSelectorPageModel>(),
            AlviVelIoC.Resolve<IAlviVelDatabase>(),
            AlviVelIoC.Resolve<IValvoLiodk>(),
            AlviVelIoC.Resolve<IConnectivity>(),
            AlviVelIoC.Resolve<ILogger>(),
            AlviVelIoC.Resolve<IAlertDialogs>(),
            AlviVelIoC.Resolve<ISQLiteProvider>(),
            AlviVelIoC.Resolve<ILegacyIoTHubUploader>(),
            AlviVelIoC.Resolve<IMap>())
        {
        }

        public DetailPageModel(
            IApplicationState state,
            ITimeNow timeNow,
            ITimeZoneProvider timeZoneProvider,
            IPlatformTimeZone platformTimeZone,
            IMessenger messenger,
            DogSelectorPageModel dogSelectorPageModel,
            IAlviVelDatabase alviVelDatabase,
            IValvoLiodk valvoLiodk,
            IConnectivity connectivity,
            ILogger logger,
            IAlertDialogs alertDialogs,
            ISQLiteProvider sqlLiteProvider,
            ILegacyIoTHubUploader legacyIoTHubUploader,
            IMap mapper)
            : base(
                  state,
                  timeNow,
                  timeZoneProvider,
                  platformTimeZone,
                  messenger,
                  dogSelectorPageModel,
                  alviVelDatabase,
                  valvoLiodk,
                  connectivity,
                  logger,
                  alertDialogs,
                  sqlLiteProvider,
                  legacyIoTHubUploader,
                  mapper)
        {
            // Kept because the subscriptions below, the broadcast in Init and the subscription in
            // NavigationPushed all go through this messenger.
            _messenger = messenger;

            // These two subscriptions are made once per instance here, unlike
            // DetailPageDateSelectedMessage, which is listened to only between NavigationPushed
            // and NavigationPopped.
            _messenger.Subscribe<PopDogWeightHistoryDetailPageMessage>(this, HandlePopDogWeightHistoryDetailPageMessage);
            _messenger.Subscribe<DogSelectedMessage>(this, async (s, m) => await HandleDogSelectedMessage(m));

            // Created up front so the bound list and the Any/Count checks in HasPreviousButton,
            // HasNextButton and CanBeDeleted start with an empty list rather than null.
            WeightOccurrenceViewModels = new FastObservableCollection<DogWeightOccurrenceViewModel>();

            // The current UTC time becomes a Date through its string form. The same day is used as
            // selected, minimum and maximum, giving the picker non-null values until Init supplies
            // real bounds.
            var now = Date.Parse(timeNow.UtcNow.ToString());

            SetDatePickerDates(now, now, now);

            // Previous/next stepping runs on the thread pool through Task.Run; the selected-index
            // change inside it is posted back to the main thread by UpdateSelectedIndex.
            NavigateToPreviousDateCommand = BaseCommand.FromTask(_ => Task.Run(() => NavigateToPreviousDate()));

            NavigateToNextDateCommand = BaseCommand.FromTask(_ => Task.Run(() => NavigateToNextDate()));

            ShowSelectedWeightFeedbackCommand = BaseCommand.FromTask(_ => ShowSelectedWeightFeedback());

            // Deletion is guarded inside HandleDeleteOccurrence by CanBeDeleted and a confirmation
            // dialog, so the command itself carries no can-execute check.
            ShowDeleteConfirmationCommand = BaseCommand.FromTask(_ => HandleDeleteOccurrence());

            // The picker hands over a DateTime, which HandleDatePickerChanged routes back through
            // SelectedDateTime.
            DatePickerChangedCommand = BaseCommand.FromTask<DateTime>(async date => await HandleDatePickerChanged(date));
        }

        /// <summary>
        /// weightHistory must be set before the rebuild, since UpdateOccurenceList polls
        /// WeightHistory.WeightSeries directly. The requested date is written to shared state first
        /// because UpdateOccurenceList reads it from there, not from this parameter.
        /// </summary>
        public async Task Init(bool isIdealWeightSet, Models.Dog dog, Date requestedDate, DogWeightSeriesViewModel weightHistory)
        {
            WeightHistory = weightHistory;
            IsIdealWeightSet = isIdealWeightSet;
            _dog = dog;

            _state.CurrentViewedDetailDate = requestedDate;

            // Notify all other active DetailPageModel instances of the selected date
            _messenger.Send(new DetailPageDateSelectedMessage(_state.CurrentViewedDetailDate));

            // The awaited rebuild completes only after the list is replaced, the bounds are set
            // and the matching entry is selected without animation.
            await UpdateOccurenceList();
        }

        /// <summary>
        /// Raised through a static event on WeightBasePageModel. The rebuild is pushed to the
        /// thread pool so the raiser is not held up by the 200 ms polling loop in
        /// UpdateOccurenceList.
        /// </summary>
        private void DetailPageModel_DogWeightSeriesViewModelChanged(object sender, EventArgs e)
        {
            Task.Run(() => UpdateOccurenceList());
        }

        private void HandlePopDogWeightHistoryDetailPageMessage(object sender, PopDogWeightHistoryDetailPageMessage message)
        {
            // The message's contents are not used; any receipt pops the page, and the returned
            // task is not awaited.
            Task.Run(() => PopDetailPage());
        }

        /// <summary>
        /// The three hooks from WeightBasePageModel are left empty; this page rebuilds its list
        /// through Init, the series-changed event and deletion instead.
        /// </summary>
        protected override void ActionsBeforeLoadingWeightsForSelectedDog()
        {
            /* Do nothing */
        }

        protected override void ActionsAfterLoadingWeightsForSelectedDog()
        {
            /* Do nothing */
        }

        protected override void ModifyItemsDependentOnWeightHistory(Common.Domain.Dog domainDog, DogWeightSeriesViewModel weightHistory)
        {
            /* Do nothing */
        }

        /// <summary>
        /// Date-picker view of SelectedDate. Setting it keeps the current bounds but widens them
        /// when the new day falls outside, as SetDatePickerDates does.
        /// </summary>
        public DateTime SelectedDateTime
        {
            get
            {
                return TimeConvert.ToDateTime(SelectedDate);
            }

            set
            {
                SetDatePickerDates(TimeConvert.ToDate(value), MinimumDate, MaximumDate);
            }
        }

        public string SelectedDateString
        {
            get
            {
                // dd pads the day to two digits, while dddd and MMMM use the current culture's
                // full day and month names.
                return SelectedDateTime.ToString("dddd, dd MMMM, yyyy");
            }
        }

        public Date SelectedDate
        {
            get
            {
                return GetField<Date>();
            }

            set
            {
                // Also writes the shared viewed date that UpdateOccurenceList reads back, and
                // notifies the two derived properties because their getters compute from this
                // field.
                SetField(value);
                _state.CurrentViewedDetailDate = value;
                OnPropertyChanged(nameof(SelectedDateTime));
                OnPropertyChanged(nameof(SelectedDateString));
            }
        }

        public DateTime MinimumDateTime
        {
            get
            {
                return TimeConvert.ToDateTime(MinimumDate);
            }
        }

        public Date MinimumDate
        {
            get
            {
                return GetField<Date>();
            }

            set
            {
                // MinimumDateTime is computed from this field, so it is notified here for the
                // picker's bound minimum; MaximumDate does the same below.
                SetField(value);
                OnPropertyChanged(nameof(MinimumDateTime));
            }
        }

        public DateTime MaximumDateTime
        {
            get
            {
                return TimeConvert.ToDateTime(MaximumDate);
            }
        }

        public Date MaximumDate
        {
            get
            {
                return GetField<Date>();
            }

            set
            {
                SetField(value);
                OnPropertyChanged(nameof(MaximumDateTime));
            }
        }

        public FastObservableCollection<DogWeightOccurrenceViewModel> WeightOccurrenceViewModels
        {
            get
            {
                return GetField<FastObservableCollection<DogWeightOccurrenceViewModel>>();
            }

            set
            {
                SetField(value);
            }
        }

        public DogWeightOccurrenceViewModel SelectedWeightOccurrenceViewModel
        {
            get
            {
                // The index goes through ValueLimiter.Clamp with 0 and Count - 1 as bounds before
                // indexing, so a stale index from a longer list, e.g. 6 with 4 items, reads slot
                // 3. The getter assumes the list is not empty.
                var currentWeightInformationViewModels = WeightOccurrenceViewModels;
                var index = ValueLimiter.Clamp(
                    SelectedWeightOccurrenceViewModelIndex,
                    0,
                    currentWeightInformationViewModels.Count - 1);

                return currentWeightInformationViewModels[index];
            }
        }

        public int SelectedWeightOccurrenceViewModelIndex
        {
            get
            {
                return GetField<int>();
            }

            set
            {
                // The field is stored first because the following calls read
                // SelectedWeightOccurrenceViewModel, which uses this index. The picker then moves
                // to that entry's day with unchanged bounds, the buttons re-evaluate and the
                // feedback button is prepared for the new entry.
                SetField(value);
                SetDatePickerDates(SelectedWeightOccurrenceViewModel.EntryDate, MinimumDate, MaximumDate);
                RefreshPreviousNextButtonBindings();
                InitFeedbackButton(SelectedWeightOccurrenceViewModel);
            }
        }

        /// <summary>
        /// UpdateOccurenceList clears this before swapping the whole list, and
        /// SelectOccurrenceForRequestedDate sets it for each selection.
        /// </summary>
        public bool WeightOccurrencesAnimated
        {
            get
            {
                return GetField<bool>();
            }

            set
            {
                SetField(value);
            }
        }

        public bool HasPreviousButton
        {
            get
            {
                // Both tests are strict: with entries on days 1, 5 and 9 and day 5 selected, both
                // buttons show; with day 9 selected only the previous one does.
                return WeightOccurrenceViewModels.Any(o => o.EntryDate < SelectedDate);
            }
        }

        public bool HasNextButton
        {
            get
            {
                return WeightOccurrenceViewModels.Any(o => o.EntryDate > SelectedDate);
            }
        }

        public bool CanBeDeleted
        {
            get
            {
                // At least two entries are required, so the last remaining entry cannot be removed
                // from this page.
                return WeightOccurrenceViewModels.Count > 1;
            }
        }

        public ICommand NavigateToPreviousDateCommand
        {
            get
            {
                return GetField<ICommand>();
            }

            set
            {
                SetField(value);
            }
        }

        public ICommand NavigateToNextDateCommand
        {
            get
            {
                return GetField<ICommand>();
            }

            set
            {
                SetField(value);
            }
        }

        public ICommand ShowSelectedWeightFeedbackCommand
        {
            get
            {
                return GetField<ICommand>();
            }

            set
            {
                SetField(value);
            }
        }

        public ICommand ShowDeleteConfirmationCommand
        {
            get
            {
                return GetField<ICommand>();
            }

            set
            {
                SetField(value);
            }
        }

        public ICommand DatePickerChangedCommand
        {
            get
            {
                return GetField<ICommand>();
            }

            set
            {
                SetField(value);
            }
        }

        public override void NavigationPushed()
        {
            base.NavigationPushed();
            // The static event holds a reference to this instance while subscribed.
            // NavigationPopped removes it, so a popped page stops rebuilding when the series
            // changes.
            WeightBasePageModel.DogWeightSeriesViewModelChanged += DetailPageModel_DogWeightSeriesViewModelChanged;
            // Cross-page date sync is active only while the page is pushed, matching the
            // unsubscribe in NavigationPopped.
            _messenger.Subscribe<DetailPageDateSelectedMessage>(this, async (s, m) => await HandleDetailPageDateSelectedMessage(m));
        }

        public override void NavigationPopped()
        {
            base.NavigationPopped();
            WeightBasePageModel.DogWeightSeriesViewModelChanged -= DetailPageModel_DogWeightSeriesViewModelChanged;
            _messenger.Unsubscribe<DetailPageDateSelectedMessage>(this);
        }

        private Task PopDetailPage()
        {
            // The pop must run on the main thread; the TaskCompletionSource lets callers on other
            // threads await its outcome.
            var tcs = new TaskCompletionSource<object>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await this.PopPageAsync();
                    // ArgumentOutOfRangeException from the pop is taken to mean there is nothing
                    // to pop, so the task completes with false rather than failing.
                    tcs.SetResult(true);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // no page to go POP to
                    tcs.SetResult(false);
                }
                catch (Exception exception)
                {
                    L.Log(LogLevel.Error, this, exception);
                    // Any other failure is logged and handed to the awaiting caller through the
                    // faulted task.
                    tcs.SetException(exception);
                }
            });

            return tcs.Task;
        }

        private async Task UpdateOccurenceList()
        {
            // Animation is turned off first so swapping the list and reselecting do not animate;
            // RefreshSelectedOccurrence(false) at the end keeps it off.
            WeightOccurrencesAnimated = false;

            // Polls every 200 ms until the series holds at least one reading, which the Min and
            // Max bounds below depend on.
            while (WeightHistory.WeightSeries.Count == 0)
            {
                // We sorta need to wait for the weight history to be loaded
                await Task.Delay(200);
            }

            // Bounds are the earliest and latest reading timestamps in UTC; they become local days
            // in the UtcTime overload of SetDatePickerDates.
            var minimumUtcTime = WeightHistory.WeightSeries.Min(d => d.Key);
            var maximumUtcTime = WeightHistory.WeightSeries.Max(d => d.Key);

            // WeightOccurrenceViewModels must be in ascending order.. We want this control to flow left to right.
            var currentOccurrenceViewModels = WeightHistory.CurrentWeightHistoryList
                .Where(x => x is DogWeightOccurrenceViewModel)
                .Cast<DogWeightOccurrenceViewModel>()
                .Reverse()
                .ToList();

            // Read before the list is replaced. The selection and date setters also write this
            // shared field, so capturing it here keeps the date that was requested going into the
            // rebuild.
            var requestedDate = _state.CurrentViewedDetailDate;

            // The list keeps only DogWeightOccurrenceViewModel items from
            // CurrentWeightHistoryList, reversed from the source order. It is awaited so the
            // selection search below sees the new items.
            await ReplaceWeightOccurrences(currentOccurrenceViewModels);

            // Widens the bounds if the requested day lies outside first-to-last reading.
            // RefreshSelectedOccurrence then snaps to the latest entry on or before that day,
            // popping the page when there is none.
            SetDatePickerDates(requestedDate, minimumUtcTime, maximumUtcTime);
            await RefreshSelectedOccurrence(false);
        }

        /// <summary>
        /// Converts the UTC bounds to calendar days in the dog's time zone from its settings, the
        /// same conversion HandleDeleteOccurrence uses to match readings to EntryDate. For example,
        /// a reading at 23:30 UTC in a zone two hours ahead counts as the next day.
        /// </summary>
        private void SetDatePickerDates(Date updatedSelectedDate, UtcTime minimumUtcTime, UtcTime maximumUtcTime)
        {
            // Null inputs are logged before being thrown, here and in the Date overload.
            if (updatedSelectedDate == null)
            {
                var ex = new ArgumentNullException(nameof(updatedSelectedDate));
                L.Log(LogLevel.Error, this, ex);
                throw ex;
            }

            if (minimumUtcTime == null)
            {
                var ex = new ArgumentNullException(nameof(minimumUtcTime));
                L.Log(LogLevel.Error, this, ex);
                throw ex;
            }

            if (maximumUtcTime == null)
            {
                var ex = new ArgumentNullException(nameof(maximumUtcTime));
                L.Log(LogLevel.Error, this, ex);
                throw ex;
            }

            var dogDomain = GetDomainDog(_dog);
            var dogTimeZone = _timeZoneProvider.CreateTimeZoneInfo(dogDomain.Settings.TimeZoneName.Value);

            var updatedMinimumDate = minimumUtcTime.ToLocalTime(dogTimeZone).Date;
            var updatedMaximumDate = maximumUtcTime.ToLocalTime(dogTimeZone).Date;

            SetDatePickerDates(updatedSelectedDate, updatedMinimumDate, updatedMaximumDate);
        }

        private void SetDatePickerDates(Date updatedSelectedDate, Date updatedMinimumDate, Date updatedMaximumDate)
        {
            if (updatedSelectedDate == null)
            {
                var ex = new ArgumentNullException(nameof(updatedSelectedDate));
                L.Log(LogLevel.Error, this, ex);
                throw ex;
            }

            if (updatedMinimumDate == null)
            {
                var ex = new ArgumentNullException(nameof(updatedMinimumDate));
                L.Log(LogLevel.Error, this, ex);
                throw ex;
            }

            if (updatedMaximumDate == null)
            {
                var ex = new ArgumentNullException(nameof(updatedMaximumDate));
                L.Log(LogLevel.Error, this, ex);
                throw ex;
            }

            // Only the bounds are checked against each other. A selected day outside them is not
            // an error but widens the range below: selected day 3 with range 5 to 10 becomes 3 to
            // 10.
            if (updatedMinimumDate > updatedMaximumDate)
            {
                var ex = new ArgumentOutOfRangeException($"Max can not be less than min");
                L.Log(LogLevel.Error, this, ex);
                throw ex;
            }

            updatedMinimumDate = (updatedSelectedDate < updatedMinimumDate) ? updatedSelectedDate : updatedMinimumDate;
            updatedMaximumDate = (updatedSelectedDate > updatedMaximumDate) ? updatedSelectedDate : updatedMaximumDate;

            // The setting order keeps minimum at or below maximum at every notified step. Moving
            // the range up, from 1–5 to 8–12, sets the maximum first and passes through 1–12;
            // moving it down sets the minimum first.
            if (updatedMinimumDate > MinimumDate)
            {
                MaximumDate = updatedMaximumDate;
                MinimumDate = updatedMinimumDate;
            }
            else
            {
                MinimumDate = updatedMinimumDate;
                MaximumDate = updatedMaximumDate;
            }

            // The selected day is published last, once the bounds already include it.
            SelectedDate = updatedSelectedDate;
        }

        /// <summary>
        /// Clear and AddRange run together in one main-thread action, and the task completes only
        /// after both, so awaiting callers see the full new list.
        /// </summary>
        private Task ReplaceWeightOccurrences(IReadOnlyCollection<DogWeightOccurrenceViewModel> weightOccurrenceViewModels)
        {
            var tcs = new TaskCompletionSource<object>();
            Device.BeginInvokeOnMainThread(() =>
            {
                WeightOccurrenceViewModels.Clear();
                WeightOccurrenceViewModels.AddRange(weightOccurrenceViewModels);
                tcs.SetResult(true);
            });

            return tcs.Task;
        }

        private async Task HandleDatePickerChanged(DateTime selectedDate)
        {
            // Goes through SetDatePickerDates, widening bounds if needed and updating shared
            // state, before the nearest entry is selected with animation.
            SelectedDateTime = selectedDate;
            await RefreshSelectedOccurrence();
        }

        /// <summary>
        /// Selects for whatever SelectedDate currently holds, then re-notifies the button flags
        /// because the selection may have moved.
        /// </summary>
        public async Task RefreshSelectedOccurrence(bool animated = true)
        {
            await SelectOccurrenceForRequestedDate(SelectedDate, animated);
            RefreshPreviousNextButtonBindings();
        }

        public async Task SelectOccurrenceForRequestedDate(Date requestedDate, bool animated = true)
        {
            if (WeightOccurrenceViewModels == null)
            {
                return;
            }

            WeightOccurrencesAnimated = animated;

            // Latest entry on or before the requested day: with entries on days 1, 5 and 9,
            // requesting day 7 picks day 5, while requesting day 9 picks day 9.
            var matchingWeightOccurrenceViewModel = WeightOccurrenceViewModels
                .OrderByDescending(o => o.EntryDate)
                .FirstOrDefault(o => o.EntryDate <= requestedDate);

            if (matchingWeightOccurrenceViewModel != null)
            {
                await UpdateSelectedIndex(matchingWeightOccurrenceViewModel);

                // When the requested day had no entry of its own, the picker is set to the chosen
                // entry's day, keeping the current bounds.
                if (matchingWeightOccurrenceViewModel.EntryDate != requestedDate)
                {
                    SetDatePickerDates(matchingWeightOccurrenceViewModel.EntryDate, MinimumDate, MaximumDate);
                }
            }
            else
            {
                // Nothing on or before the requested day, including an empty list, leaves nothing
                // to show, so the page is popped.
                await PopDetailPage();
            }
        }

        private Task UpdateSelectedIndex(DogWeightOccurrenceViewModel matchingWeightOccurrenceViewModel)
        {
            // The item was taken from this same collection in SelectOccurrenceForRequestedDate, so
            // the lookup finds that instance.
            var index = WeightOccurrenceViewModels.IndexOf(matchingWeightOccurrenceViewModel);
            return UpdateSelectedIndex(index);
        }

        private Task UpdateSelectedIndex(int newIndex)
        {
            var tcs = new TaskCompletionSource<object>();
            Device.BeginInvokeOnMainThread(() =>
            {
                // Setting the index triggers the setter's picker, button and feedback updates, so
                // they also run on the main thread.
                SelectedWeightOccurrenceViewModelIndex = newIndex;
                tcs.SetResult(true);
            });

            return tcs.Task;
        }

        private async Task NavigateToPreviousDate(bool animated = true)
        {
            // The guard and the search below use the same strict earlier-than-SelectedDate test;
            // the found entry's date then goes through the normal selection path.
            if (HasPreviousButton)
            {
                var previousOccurrenceViewModel = GetPreviousWeightOccurrenceViewModel(SelectedDate);
                if (previousOccurrenceViewModel != null)
                {
                    await SelectOccurrenceForRequestedDate(previousOccurrenceViewModel.EntryDate, animated);
                    RefreshPreviousNextButtonBindings();
                }
            }
        }

        /// <summary>
        /// Shared by previous-navigation and deletion; returns null when nothing precedes
        /// currentDate.
        /// </summary>
        private DogWeightOccurrenceViewModel GetPreviousWeightOccurrenceViewModel(Date currentDate)
        {
            return WeightOccurrenceViewModels
                .OrderByDescending(o => o.EntryDate)
                .Where(o => o.EntryDate < currentDate)
                .FirstOrDefault();
        }

        private async Task NavigateToNextDate(bool animated = true)
        {
            if (HasNextButton)
            {
                // Earliest entry strictly after the selected day: day 9 when day 5 is selected
                // among days 1, 5 and 9.
                var nextOccurrenceViewModel = WeightOccurrenceViewModels
                    .OrderBy(o => o.EntryDate)
                    .Where(o => o.EntryDate > SelectedDate)
                    .FirstOrDefault();

                if (nextOccurrenceViewModel != null)
                {
                    await SelectOccurrenceForRequestedDate(nextOccurrenceViewModel.EntryDate, animated);
                    RefreshPreviousNextButtonBindings();
                }
            }
        }

        /// <summary>
        /// CanBeDeleted is notified as well because the collection count can change along with the
        /// selection.
        /// </summary>
        private void RefreshPreviousNextButtonBindings()
        {
            OnPropertyChanged(nameof(HasPreviousButton));
            OnPropertyChanged(nameof(HasNextButton));
            OnPropertyChanged(nameof(CanBeDeleted));
        }

        private async Task ShowSelectedWeightFeedback()
        {
            // The dog is re-read from the container's DogSelectorPageModel rather than kept from
            // Init. IsIdealWeightSet is recomputed from its domain form, so feedback follows the
            // currently selected dog's ideal weight.
            _dog = AlviVelIoC.Resolve<DogSelectorPageModel>().SelectedDog;
            var dogDomain = GetDomainDog(_dog);
            IsIdealWeightSet = dogDomain.IdealWeight.HasValue;

            await ShowWeightFeedback(SelectedWeightOccurrenceViewModel);
        }

        private async Task HandleDeleteOccurrence()
        {
            try
            {
                // Same at-least-two rule as the bound CanBeDeleted, checked again because the
                // command can run regardless of the button's state.
                if(!CanBeDeleted)
                {
                    return;
                }
                if (await ShowDeleteConfirmation())
                {
                    // Set only after confirmation; the finally block clears it on every exit,
                    // including the failure return and exceptions.
                    IsBusy = true;
                    var dogDomain = GetDomainDog(_dog);
                    var dogTimeZone = _timeZoneProvider.CreateTimeZoneInfo(dogDomain.Settings.TimeZoneName.Value);

                    // Get all related occurrence entries
                    var occurencesEntriesToDelete = WeightHistory.WeightSeries
                        .Where(x => x.Key.ToLocalTime(dogTimeZone).Date == SelectedWeightOccurrenceViewModel.EntryDate)
                        .ToList();

                    // Several raw readings can share one local day, and all of them are matched to
                    // the selected entry's day in the dog's time zone. They are wrapped with their
                    // original UTC timestamps and values for a single DeleteRange call.
                    var occurencesEntriessToProcess = occurencesEntriesToDelete
                       .Select(entry => new Occurrence<AlviVel.Common.UnitOfMeasure.Weight>(entry.Key, entry.Value))
                       .ToList();

                    var deleteResult = await _valvoLiodk.Dogs
                    .DeleteRange(dogDomain, dog => dog.Weight, occurencesEntriessToProcess);

                    // On failure the local history, list and selection are left unchanged, and a
                    // generic error page is shown modally on the main thread.
                    if (deleteResult.Failed)
                    {
                        L.Log(LogLevel.Error, this, "Failed to delete occurrence");

                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await this.PushModalPageAsNewInstanceAsync<ErrorPageModel>(
                                page => { page.ReportGeneric(); });
                        });

                        return;
                    }

                    // Both messages go out only after a successful delete, the second carrying the
                    // day that was removed.
                    _messenger.Send(new OccurrenceMessage());
                    _messenger.Send(new OccurrenceDeletedMessage()
                    {
                        RequestedDate = SelectedWeightOccurrenceViewModel.EntryDate
                    });

                    // If we deleted the last occurrence, update the dogs 'current weight' with the new latest occurrence.
                    if (!HasNextButton)
                    {
                        // The list still holds the deleted entry at this point, so a false
                        // HasNextButton means it was the latest one, and the next-latest entry
                        // becomes the dog's weight through UpdateDogWeight.
                        var previousOccurrenceViewModel = GetPreviousWeightOccurrenceViewModel(SelectedDate);
                        if (previousOccurrenceViewModel != null)
                        {
                            await UpdateDogWeight(
                                previousOccurrenceViewModel.Occurrence.Value,
                                previousOccurrenceViewModel.WeightUnit);
                        }
                    }

                    // In order to always keep the selection next to the 'Delete Selected' button this screen needs to transition towards the left when there is a selection and a button to the left of it.
                    if (HasPreviousButton)
                    {
                        // Stepping left without animation first moves SelectedDate and the shared
                        // viewed date to the previous entry. The rebuild below then reselects that
                        // entry once the deleted readings are removed from WeightHistory.
                        await NavigateToPreviousDate(false);
                        WeightHistory.RemoveWeightOccurrence(occurencesEntriesToDelete);
                        await UpdateOccurenceList();
                    }
                    else
                    {
                        // With no earlier entry to move to, the readings are removed from history
                        // and the page closes instead of rebuilding.
                        WeightHistory.RemoveWeightOccurrence(occurencesEntriesToDelete);
                        await PopDetailPage();
                    }
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        private Task<bool> ShowDeleteConfirmation()
        {
            // The alert runs on the main thread and the task yields its result; only true lets
            // HandleDeleteOccurrence proceed.
            var tcs = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                var result = await Dialogs.DisplayAlert(
                    Resources.DogsResources.WeightDeleteOccurrenceTitle,
                    Resources.DogsResources.WeightDeleteOccurrenceConfirmationMessage,
                    Resources.CommonResources.DialogDelete,
                    Resources.CommonResources.DialogCancel);

                tcs.SetResult(result);
            });

            return tcs.Task;
        }

        private async Task HandleDetailPageDateSelectedMessage(DetailPageDateSelectedMessage message)
        {
            // Skips days already shown, so the broadcast from Init causes no work on pages already
            // at that day. Otherwise the picker moves, widening bounds if needed, and the nearest
            // entry on or before it is selected, or the page pops.
            if (SelectedDate != message.RequestedDate)
            {
                SetDatePickerDates(message.RequestedDate, MinimumDate, MaximumDate);
                await RefreshSelectedOccurrence();
            }
        }
    }
}
