/*
 * Shows the selected dog's activity history as month groups of day view models and opens a day
 * page when a day is picked. History is fetched from the activity facade, then rebuilt into
 * DogHistory on a background task in UpdateDogHistory, which also marks recent days that need a
 * sync. The list is kept current by messenger messages (monitor syncs, dog selection, goal
 * changes, app lifecycle, time changes, invalid credentials) and by the facade's update event. The
 * shared selector's SelectedDog is the common state, and list updates check it first. Guard flags
 * stop overlapping reloads and double day-page pushes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Logging;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Time;
using AlviVel.Mobile.Facades.Activity;
using AlviVel.Mobile.Facades.Breeds;
using AlviVel.Mobile.Facades.Dogs;
using AlviVel.Mobile.Facades.User;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile.PageModels.Auth;
using AlviVel.Mobile.PageModels.Monitor;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Localize.Time;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Services.TimeZoneProvider;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.ViewModels;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;

namespace AlviVel.Mobile.PageModels.Dogs.Activity
{
    public class HistoryPageModel : HistoryBasePageModel
    {
        /// <summary>
        /// True while ReloadResources is running; a second call that arrives meanwhile returns at
        /// once instead of starting an overlapping reload.
        /// </summary>
        private bool _isReloadingResources;
        /// <summary>
        /// Set by Show and cleared by Hide, so an invalid-credentials message pushes the password
        /// check page only while this page is shown.
        /// </summary>
        private bool _canShowPasswordCheckPage;

        /// <summary>
        /// Resolves every dependency from AlviVelIoC and forwards them to the main constructor.
        /// </summary>
        public HistoryPageModel() : this(AlviVelIoC.Resolve<IApplicationState>(),
            AlviVelIoC.Resolve<IAlviVelApiService>(),
            AlviVelIoC.Resolve<IActivityDataFacade>(),
            AlviVelIoC.Resolve<IDogFacade>(),
            AlviVelIoC.Resolve<IMessenger>(),
            AlviVelIoC.Resolve<ITimeNow>(),
            AlviVelIoC.Resolve<ILocalisedDateTimeProvider>(),
            AlviVelIoC.Resolve<ITimeZoneProvider>())
        {
        }

        /// <summary>
        /// Id of the dog for which HandleDogSelectedMessage last started a load, so a repeat
        /// message for the same dog is ignored.
        /// </summary>
        private Guid _lastSelectedDogId = Guid.Empty;
        /// <summary>
        /// Cleared when a day page push starts and set again once that push completes, so
        /// selections made in between are dropped.
        /// </summary>
        private bool _canNavigate = true;
        /// <summary>
        /// Static, so the check-and-clear of _canNavigate is serialised across every instance of
        /// this page model, not just this one.
        /// </summary>
        public static object PushDayLock = new object();
        public ICommand SelectDayCommand
        {
            get { return GetField<ICommand>(nameof(SelectDayCommand)); }
            set { SetField(value, nameof(SelectDayCommand)); }
        }
        /// <summary>
        /// Each DogHistory entry is a month group holding that month's day view models.
        /// LoadActivityDays and UpdateDogHistory replace it as a whole, while HandleDogGoalChanged
        /// edits it in place and then reassigns it.
        /// </summary>
        public FastObservableCollection<FastGroupedObservableCollection<DogHistoryMonthViewModel, DogHistoryDayViewModel>> DogHistory
        {
            get { return GetField<FastObservableCollection<FastGroupedObservableCollection<DogHistoryMonthViewModel, DogHistoryDayViewModel>>>(); }
            set { SetField(value); }
        }

        public ICommand FetchNowCommand
        {
            get { return GetField<ICommand>(nameof(FetchNowCommand)); }
            set { SetField(value, nameof(FetchNowCommand)); }
        }

        private void HandleInvalidCredentialsMessage(object sender, InvalidCredentialsMessage message)
        {
            // Does nothing if a password check page is already up; otherwise a new modal one is
            // pushed on the main thread, and any push failure is swallowed.
            if (HasPasswordCheckPageBeenPushed())
            {
                return;
            }
            if (_canShowPasswordCheckPage)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        await this.PushModalPageAsNewInstanceAsync<PasswordCheckNavigationPageModel>();
                    }
                    catch
                    {
                    }
                });
            }
        }

        public override void Show()
        {
            base.Show();
            _canShowPasswordCheckPage = true;
        }

        public override void Hide()
        {
            base.Hide();
            _canShowPasswordCheckPage = false;
        }

        public HistoryPageModel(IApplicationState state, IAlviVelApiService apiService, IActivityDataFacade activityDataFacade, IDogFacade dogFacade, IMessenger messenger, ITimeNow timeNow, ILocalisedDateTimeProvider dateTimeProvider, ITimeZoneProvider timeZoneProvider)
            : base(state, apiService, activityDataFacade, dogFacade, messenger, timeNow, dateTimeProvider, timeZoneProvider)
        {
            // Constructing the history page ends onboarding in the shared application state.
            _state.IsOnboarding = false;
            _timeZoneProvider = timeZoneProvider;
            SelectDayCommand = BaseCommand.FromAction<ActivityDay>(ShowActivityDay);

            // Pull-to-refresh reloads with pullToRefresh true, which is passed on to RefreshDogs.
            RefreshCommand = BaseCommand.FromTask(async (f) => await ReloadResources(true));
            // Opens the sync page modally, reusing the cached instance and initialising its model
            // before display; push failures are swallowed.
            FetchNowCommand = BaseCommand.FromTask(async f =>
            {
                IBasePage<SyncPageModel> syncPage = this.GetPageFromCache<SyncPageModel>();
                try
                {
                    await this.PushModalPageAsync<HistoryPageModel, SyncPageModel>(syncPage, model =>
                        {
                            model.Init(true, false, true);
                        }
                    );
                }
                catch
                {
                }
            });

            // Only successful updates for the dog currently selected are applied; UpdateDogHistory
            // then checks that the data belongs to that dog.
            _activityDataFacade.ActivityDataUpdateEvent += async (s, args) =>
            {
                if (args.Success)
                {
                    Guid updateDogId = args.DogId;
                    if (SharedDogSelectorPageModel?.SelectedDog?.Id == updateDogId)
                    {
                        await UpdateDogHistory(args.Data);
                    }
                }
            };

            // Each subscription here has a matching Unsubscribe in Dispose.
            _messenger.Subscribe<MonitorResultMessage>(this, HandleMonitorUpdateMessage);
            _messenger.Subscribe<InvalidCredentialsMessage>(this, HandleInvalidCredentialsMessage);
            _messenger.Subscribe<DogGoalMessage>(this, HandleDogGoalChanged);

            _messenger.Subscribe<AppLifecycleMessage>(this, HandleAppResume);
            _messenger.Subscribe<DogSelectedMessage>(this, HandleDogSelectedMessage);
            _messenger.Subscribe<TimeChangeMessage>(this, HandleTimeChange);
        }
        /// <summary>
        /// Re-checks the stored user culture whenever a time change message arrives.
        /// </summary>
        private async void HandleTimeChange(object o, TimeChangeMessage timeChangeMessage)
        {
            L.Log(LogEntry.Debug(this, LogData.Create("Time Change: Checking for user language and culture for changes")));
            await CheckUserCulture();
        }

        /// <summary>
        /// Dispatches on the lifecycle status. Any exception is caught and logged at debug level,
        /// so it does not escape this async void handler.
        /// </summary>
        private async void HandleAppResume(object sender, AppLifecycleMessage message)
        {
            try
            {
                if (message.Result == AppLifecycleMessage.Status.Resume)
                {
                    // Resumes within 20 seconds of the last handled one are ignored. With the last
                    // at t, a resume at t+15s gives t > t−5s and returns; one at t+25s gives t >
                    // t+5s as false, so it reloads and becomes the new reference.
                    if (_lastResumeTime > _timeNow.UtcNow.AddSeconds(-20))
                    {
                        return;
                    }
                    _lastResumeTime = _timeNow.UtcNow;
                    L.Log(LogEntry.Debug(this, LogData.Create("Refreshing History View data on resume from background")));

                    await ReloadResources();
                }
                else if (message.Result == AppLifecycleMessage.Status.ReAuthed)
                {
                    // After a re-authentication the resume throttle is bypassed and data reloads
                    // at once.
                    L.Log(LogEntry.Debug(this, LogData.Create("Refreshing History View data on re-auth after paws-word check")));
                    await ReloadResources();
                }
                else if (message.Result == AppLifecycleMessage.Status.Ready)
                {
                    // On Ready the culture check is awaited, the breed fetch is started, and then
                    // legacy activity blocks are uploaded.
                    L.Log(LogEntry.Debug(this, LogData.Create("Checking for user language and culture for changes")));

                    await CheckUserCulture();
                    CheckForRemoteBreedUpdates();

                    await CheckAndUploadLegacyActivityBlocks();
                }
                else if (message.Result == AppLifecycleMessage.Status.Destroying)
                {
                    Dispose();
                }
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Debug(this, LogData.Create("Problem reloading resources on App Resume or ReAuth on History Page, {0}", ex.Message)));
            }
        }

        /// <summary>
        /// Compares the device's current culture name with the one on the local user record and,
        /// when they differ, saves the new culture remotely and locally. If the local user cannot
        /// be read, nothing is saved; the save's outcome is only logged.
        /// </summary>
        private async Task CheckUserCulture()
        {
            ICultureAccessor cultureAccessor = AlviVelIoC.Resolve<ICultureAccessor>();
            string currentCulture = cultureAccessor.GetCurrentCulture().Name;
            L.Log(LogEntry.Debug(this, LogData.Create("Current culture is " + currentCulture)));
            IUserFacade userFacade = AlviVelIoC.Resolve<IUserFacade>();
            ResultTypes.ResultOrDefault<Models.User> existingUserResult = await userFacade.GetFromLocal(_state.UserId);
            if (existingUserResult.Success && existingUserResult.Value.Culture != currentCulture)
            {
                Models.User existingUser = existingUserResult.Value;
                existingUser.Culture = currentCulture;
                ResultTypes.ResultOrDefault<Models.User> result = await userFacade.SaveRemoteAndStoreLocal(existingUser);
                L.Log(LogEntry.Debug(this, LogData.Create(result.Success ? "Culture different on user object, saved " + currentCulture + " to API service" : "There was an error saving the updated culture on a User to the API service")));
            }
        }

        /// <summary>
        /// The flag is reset even if RefreshDogs or LoadActivityDays throws, so a failure here
        /// does not block a later reload.
        /// </summary>
        private async Task ReloadResources(bool pullToRefresh = false)
        {
            // A reload already in progress takes precedence; the overlapping caller returns
            // without waiting for it.
            if (_isReloadingResources)
            {
                return;
            }
            _isReloadingResources = true;
            try
            {
                // Dogs are refreshed first, and then the activity list is rebuilt for whichever
                // dog is selected after that refresh.
                await SharedDogSelectorPageModel.RefreshDogs(true, pullToRefresh);
                await LoadActivityDays();
            }
            finally
            {
                _isReloadingResources = false;
            }
            IsRefreshing = false;
        }

        /// <summary>
        /// Puts the new goal into today's entry instead of reloading. This happens only for the
        /// selected dog with status Changed, and only when the first day of the first month group
        /// is today. Errors are logged, not rethrown.
        /// </summary>
        private void HandleDogGoalChanged(object sender, DogGoalMessage message)
        {
            try
            {
                if (message.Dog?.Id == SharedDogSelectorPageModel.SelectedDog?.Id && message.Result == DogGoalMessage.Status.Changed)
                {
                    bool anyDogHistoryExists = DogHistory != null && DogHistory.Any();
                    if (anyDogHistoryExists)
                    {
                        FastObservableCollection<FastGroupedObservableCollection<DogHistoryMonthViewModel, DogHistoryDayViewModel>> dogHistory = DogHistory;
                        FastGroupedObservableCollection<DogHistoryMonthViewModel, DogHistoryDayViewModel> dogHistoryMonth = dogHistory.FirstOrDefault();
                        DogHistoryDayViewModel dogHistoryMonthToday = dogHistoryMonth?.FirstOrDefault();

                        // Today is taken in the selected dog's time zone, so whether the entry
                        // matches depends on that zone rather than the device's.
                        if (dogHistoryMonthToday?.ActivityDay?.Date == _timeNow.LocalNow(SharedDogSelectorPageModel.SelectedDog.GetTimeZoneInfo(_timeZoneProvider, L)).Date)
                        {
                            // The day view model is rebuilt from its ActivityDay with the new goal
                            // and put back at index 0 of its month.
                            dogHistoryMonth.Remove(dogHistoryMonthToday);
                            ActivityDay dogHistoryDayModel = dogHistoryMonthToday.ActivityDay;
                            dogHistoryDayModel.UserGoal = message.ExerciseGoal;
                            DogHistoryDayViewModel activeNowDayModel = DogHistoryDayViewModel.FromActivityDay(dogHistoryDayModel, SharedDogSelectorPageModel.SelectedDog.GetTimeZoneInfo(_timeZoneProvider, L), _dateTimeProvider, _timeNow);

                            dogHistoryMonth.Insert(0, activeNowDayModel);
                            // The month group is removed and re-inserted at index 0 of the outer
                            // collection, so its position is unchanged, and then DogHistory is
                            // reassigned.
                            dogHistory.RemoveAt(0);
                            dogHistory.Insert(0, dogHistoryMonth);
                            DogHistory = dogHistory;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex, $"Error changing user goal after profile change on HistoryPage for Dog {SharedDogSelectorPageModel.SelectedDog?.Name}/{SharedDogSelectorPageModel.SelectedDog?.Id}")));
            }
        }

        /// <summary>
        /// Acts on Synced, Erased and Unknown results; other statuses, and messages without a dog,
        /// do nothing.
        /// </summary>
        private async void HandleMonitorUpdateMessage(object sender, MonitorResultMessage message)
        {
            // If success, load the most recent day
            if (message.Result == MonitorResultMessage.Status.Synced)
            {
                if (message.Dog == null)
                {
                    return;
                }

                // A sync for a dog other than the selected one first switches the selector to that
                // dog and refreshes the dog list.
                if (SharedDogSelectorPageModel.SelectedDog?.Id != message.Dog?.Id)
                {
                    SharedDogSelectorPageModel.SelectedDog = message.Dog;
                    await SharedDogSelectorPageModel.RefreshDogs(true);
                }

                // Only a sync with the Default trigger opens today's day page, and only when no
                // day view is already visible; today's date uses the selected dog's time zone.
                if (message.From == MonitorResultMessage.Trigger.Default && !_state.DayViewIsVisible)
                {
                    IActivityDataFacade dataFacade = AlviVelIoC.Resolve<IActivityDataFacade>();
                    ActivityDayDataResult todayActivity = await dataFacade.GetActivityDayForUserDog(new ActivityDay()
                    {
                        Date = _timeNow.LocalNow(SharedDogSelectorPageModel.SelectedDog.GetTimeZoneInfo(_timeZoneProvider, L)).Date
                    }, _state.UserId, message.Dog);
                    if (todayActivity != null)
                    {
                        ActivityDay todayActivityDay = todayActivity.Data;
                        // NeedsSync is cleared because this day has just been synced.
                        todayActivityDay.NeedsSync = false;
                        ShowActivityDay(todayActivityDay, message.Dog);
                    }
                }

                // Requests the tab at the current SelectedTabIndex after every Synced result that
                // has a dog, including results that open no day page.
                _messenger.Send(new RequestTabPageChangeMessage(AlviVelApplication.SelectedTabIndex), null);
            }

            if (message.Result == MonitorResultMessage.Status.Erased || message.Result == MonitorResultMessage.Status.Unknown)
            {
                if (message.Dog == null)
                {
                    return;
                }

                // Erased or Unknown reloads only for the dog already selected, replacing the
                // selected instance with the message's dog first.
                if (SharedDogSelectorPageModel.SelectedDog?.Id == message.Dog?.Id)
                {
                    SharedDogSelectorPageModel.SelectedDog = message.Dog;
                    await LoadActivityDays();
                }
            }
        }

        /// <summary>
        /// Empties DogHistory first, so the view shows no days while loading, then fetches the
        /// selected dog's history and passes it to UpdateDogHistory. With no dog selected, the list
        /// stays empty.
        /// </summary>
        public async Task LoadActivityDays()
        {
            try
            {
                DogHistory = new FastObservableCollection<FastGroupedObservableCollection<DogHistoryMonthViewModel, DogHistoryDayViewModel>>();

                if (SharedDogSelectorPageModel.SelectedDog != null)
                {
                    Models.DogsActivityHistory dogsActivityData = await _activityDataFacade.Get(_state.UserId, SharedDogSelectorPageModel.SelectedDog);
                    await UpdateDogHistory(dogsActivityData);
                }
            }
            finally
            {
                // Runs even when loading throws: InitialIsBusy is cleared one second after the
                // load ends, and any exception still propagates afterwards.
                await Task.Delay(1000); InitialIsBusy = false;
            }
        }

        /// <summary>
        /// Builds a fresh collection on a background task and assigns DogHistory once at the end.
        /// Data for another dog, or no selected dog, is ignored. A null month or day list throws
        /// inside the task; the exception is logged and DogHistory is left as it was.
        /// </summary>
        private async Task UpdateDogHistory(DogsActivityHistory dogsActivityData)
        {
            if (SharedDogSelectorPageModel?.SelectedDog == null || !dogsActivityData.IsForDog(SharedDogSelectorPageModel.SelectedDog))
            {
                return;
            }

            await Task.Run(() =>
            {
                try
                {
                    // maxQty caps how many days are scanned for sync flags. loopQty is this
                    // month's scan length, −1 until a month is scanned. noactiveNow stays true
                    // until a scanned day shows activity. jrdogAlert records that an active day
                    // was flagged.
                    int maxQty = 10; int loopQty = -1; bool noactiveNow = true; bool jrdogAlert = false;

                    FastObservableCollection<FastGroupedObservableCollection<DogHistoryMonthViewModel, DogHistoryDayViewModel>> history = new FastObservableCollection<FastGroupedObservableCollection<DogHistoryMonthViewModel, DogHistoryDayViewModel>>();
                    foreach (ActivityMonthAndDays dogsMonth in dogsActivityData.Activity)
                    {
                        if (dogsMonth.Month == null)
                        {
                            throw new Exception($"Month null when converting activity months/days collection to view models in History View for dog {SharedDogSelectorPageModel.SelectedDog.Id} {SharedDogSelectorPageModel.SelectedDog.Name}");
                        }

                        if (dogsMonth.Days == null)
                        {
                            throw new Exception($"Activity days null when converting activity months/days collection to view models in History View for dog {SharedDogSelectorPageModel.SelectedDog.Id} {SharedDogSelectorPageModel.SelectedDog.Name} and month {dogsMonth.Month.Date:f}");
                        }

                        // Today is taken in the device's time zone here, while the day view models
                        // below use the dog's time zone.
                        TimeZoneInfo deviceTimeZone = _timeZoneProvider.CreateTimeZoneInfo(_timeZoneProvider.LocalTimeZoneIdentifier);
                        Date deviceDateNow = _timeNow.DateNow(deviceTimeZone);
                        // Months after today's date are dropped entirely.
                        if (dogsMonth.Month?.Date <= deviceDateNow)
                        {
                            // The current and previous calendar months are filtered and flagged,
                            // while older months go to the else branch. With today in January,
                            // December of the year before qualifies through AddMonths(-1).
                            if ((deviceDateNow.Month == dogsMonth.Month.Date.Month && deviceDateNow.Year == dogsMonth.Month.Date.Year)
                            || (deviceDateNow.AddMonths(-1).Month == dogsMonth.Month.Date.Month && deviceDateNow.AddMonths(-1).Year == dogsMonth.Month.Date.Year))
                            {
                                DogHistoryMonthViewModel monthModel = DogHistoryMonthViewModel.FromActivityMonth(dogsMonth.Month, _dateTimeProvider);
                                List<ActivityDay> daysList = dogsMonth.Days.ToList();
                                if (daysList.Count > 0)
                                {
                                    // Days after today are removed from these two months.
                                    daysList = daysList.FindAll(day => day.Date <= deviceDateNow);
                                }
                                // Sync flags are set only for dogs with a monitor, and no later
                                // month is scanned once a scanned day shows activity.
                                if (SharedDogSelectorPageModel.SelectedDog.MonitorId.HasValue && noactiveNow)
                                {
                                    // The first scanned month takes up to maxQty days. A later
                                    // month scans maxQty minus the previous scan when it has more
                                    // than maxQty days, and all its days otherwise. For example, 4
                                    // days then 30 gives 4, then 10 − 4 = 6; 4 days then 8 gives
                                    // 4, then 8.
                                    if (loopQty == -1)
                                    {
                                        loopQty = daysList.Count > maxQty ? maxQty : daysList.Count;
                                    }
                                    else
                                    {
                                        loopQty = daysList.Count > maxQty ? maxQty - loopQty : daysList.Count;
                                    }
                                    // Walks the first loopQty entries in list order. NeedsSync is
                                    // set on days until one with any activeness, pottering or rest
                                    // minutes is reached, and that break ends scanning for later
                                    // months too.
                                    for (int q = 0; q < loopQty; q++)
                                    {
                                        daysList[q] = OverrideUserGoalIfActivityIsToday(daysList[q], SharedDogSelectorPageModel.SelectedDog);
                                        // Today's entry is always flagged, whether or not it has
                                        // activity.
                                        if (daysList[q].Date == deviceDateNow)
                                        {
                                            daysList[q].NeedsSync = true;
                                            if (daysList[q].Activeness > 0 || daysList[q].TotalPotteringMinutes > 0 || daysList[q].TotalRestMinutes > 0)
                                            {
                                                noactiveNow = false;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            if (daysList[q].Activeness > 0 || daysList[q].TotalPotteringMinutes > 0 || daysList[q].TotalRestMinutes > 0)
                                            {
                                                // The first active past day is flagged too if it has
                                                // fewer than 138 blocks; with 138 or more it is not.
                                                if (daysList[q].Blocks < 138 && jrdogAlert == false)
                                                {
                                                    jrdogAlert = true;
                                                    daysList[q].NeedsSync = true;
                                                }
                                                noactiveNow = false;
                                                break;
                                            }
                                            else
                                            {
                                                // Inactive past days before the first active one are
                                                // flagged.
                                                if (jrdogAlert == false)
                                                {
                                                    daysList[q].NeedsSync = true;
                                                }
                                            }
                                        }
                                    }
                                }
                                // Every remaining day, whether scanned or not, becomes a view
                                // model in the selected dog's time zone.
                                List<DogHistoryDayViewModel> dayModels = daysList.Select(day => DogHistoryDayViewModel.FromActivityDay(day, SharedDogSelectorPageModel.SelectedDog.GetTimeZoneInfo(_timeZoneProvider, L), _dateTimeProvider, _timeNow)).ToList();
                                history.Add(new FastGroupedObservableCollection<DogHistoryMonthViewModel, DogHistoryDayViewModel>(monthModel, dayModels));
                            }
                            else
                            {
                                DogHistoryMonthViewModel monthModel = DogHistoryMonthViewModel.FromActivityMonth(dogsMonth.Month, _dateTimeProvider);
                                // Older months keep all their days, which are not filtered or
                                // flagged here.
                                List<DogHistoryDayViewModel> dayModels = dogsMonth.Days.Select(day => DogHistoryDayViewModel.FromActivityDay(day, SharedDogSelectorPageModel.SelectedDog.GetTimeZoneInfo(_timeZoneProvider, L), _dateTimeProvider, _timeNow)).ToList();
                                history.Add(new FastGroupedObservableCollection<DogHistoryMonthViewModel, DogHistoryDayViewModel>(monthModel, dayModels));
                            }
                        }

                    }
                    // Assigned only after every month is built, so this method never exposes a
                    // half-built list.
                    DogHistory = history;
                }
                catch (Exception ex)
                {
                    L.Log(LogEntry.Error(this, LogData.Create(ex, "Error parsing Activity Months/Days to viewmodels for history view")));
                }
            });
        }

        public void ShowActivityDay(ActivityDay day)
        {
            ShowActivityDay(day, null);
        }

        /// <summary>
        /// Opens a day page for the given day, defaulting to the selected dog. The lock and
        /// _canNavigate allow one push at a time. The page is built and pushed on the main thread,
        /// and navigation is re-enabled only after the push completes.
        /// </summary>
        public void ShowActivityDay(ActivityDay day, Dog initialDog)
        {
            lock (PushDayLock)
            {
                if (_canNavigate == false)
                {
                    return;
                }
                _canNavigate = false;

                if (initialDog == null)
                {
                    initialDog = SharedDogSelectorPageModel.SelectedDog;
                }

                Device.BeginInvokeOnMainThread(
                    async () =>
                    {
                        DayPageModel pageModel = new DayPageModel(initialDog, day, SharedDogSelectorPageModel.DogList);

                        IBasePage<DayPageModel> dayPage = this.GetPageAsNewInstance(pageModel);
                        // Before the push, the top section's back button is shown and the activity
                        // tab is marked as not at its root.
                        TopSectionPageModel sheet = Application.Current.GetPageFromCache<TopSectionPageModel>().GetPageModel<TopSectionPageModel>();
                        sheet.IsBackButtonVisible = true;

                        AlviVelApplication.IsDogActivityTabAtRoot = false;
                        await this.PushPageAsync(dayPage);
                        _canNavigate = true;
                        // UpdateSelectedDog runs after the push and after navigation has been
                        // re-enabled.
                        await pageModel.UpdateSelectedDog();
                    }
                );
            }
        }

        /// <summary>
        /// Records the dog in app state and updates the shared selector. After a short debounce, it
        /// reloads activity days if the selection still holds.
        /// </summary>
        private async void HandleDogSelectedMessage(object sender, DogSelectedMessage message)
        {
            if (message?.Dog == null)
            {
                return;
            }

            _state.SelectedDogId = message.Dog.Id;

            if (SharedDogSelectorPageModel.SelectedDog == null || !message.Dog.Equals(SharedDogSelectorPageModel.SelectedDog))
            {
                // The dog list is replaced by a new collection with the same dogs, or an empty
                // one, before the selection changes.
                SharedDogSelectorPageModel.DogList = SharedDogSelectorPageModel.DogList == null ? new FastObservableCollection<Models.Dog>() : new FastObservableCollection<Models.Dog>(SharedDogSelectorPageModel.DogList);
                SharedDogSelectorPageModel.SelectedDog = message.Dog;

            }

            try
            {
                Models.Dog selected = SharedDogSelectorPageModel.SelectedDog;
                // A repeat message for the dog whose load was last started does nothing. The id is
                // recorded before the delays, so it stays recorded even if that load is later
                // abandoned.
                if (selected == null || _lastSelectedDogId == selected.Id)
                {
                    return;
                }
                _lastSelectedDogId = selected.Id;
                // The delays total about 933 ms. After the first 600 ms the selection is compared
                // again, and the load is abandoned if another dog was chosen meanwhile.
                await Task.Delay(100);
                IsRefreshing = true;

                await Task.Delay(500);
                if (Equals(selected, SharedDogSelectorPageModel.SelectedDog))
                {
                    await Task.Delay(333);
                    L.Log(LogEntry.Debug(this, LogData.Create("Load activity Days for " + SharedDogSelectorPageModel.SelectedDog.Name)));
                    await LoadActivityDays();
                }
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex, "Error HandleDogSelectedMessage on HistoryPage")));
            }
            // Reached after a load, an abandoned load or a logged error; the early return above
            // skips it, since IsRefreshing was not set on that path.
            IsRefreshing = false;
        }

        /// <summary>
        /// Base disposal runs first, then this instance's messenger subscriptions are removed; the
        /// null-conditional calls tolerate a null messenger.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _messenger?.Unsubscribe<MonitorResultMessage>(this);
            _messenger?.Unsubscribe<InvalidCredentialsMessage>(this);
            _messenger?.Unsubscribe<AppLifecycleMessage>(this);
            _messenger?.Unsubscribe<DogSelectedMessage>(this);
            _messenger?.Unsubscribe<DogProfileMessage>(this);
            _messenger?.Unsubscribe<DogGoalMessage>(this);
            _messenger?.Unsubscribe<TimeChangeMessage>(this);
        }

        /// <summary>
        /// Starts a breed fetch with a null argument. The result is not awaited, so only exceptions
        /// thrown while making the call are caught and logged.
        /// </summary>
        private void CheckForRemoteBreedUpdates()
        {
            try
            {
                AlviVelIoC.Resolve<IBreedFacade>().Fetch(null);
            }
            catch (Exception e)
            {
                L.Log(LogLevel.Error, this, e);
            }
        }
    }
}
