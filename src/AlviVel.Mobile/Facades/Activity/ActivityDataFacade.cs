/*
 * Serves a dog's activity history, single activity days and per-day activity and step blocks,
 * reading the local database first and, when connected, checking the API. Callers of Get and
 * GetActivityDayForUserDog get local data at once, while a background task fetches remote data,
 * merges it, writes it back and reports through ActivityDataUpdateEvent or ActivityDayDataUpdated.
 * The block methods await the remote call themselves and raise BlockDataUpdated once for local
 * data and again after the remote step. The constructor subscribes to ActivityMessage so newly
 * synced local activity is aggregated, merged into the stored history, saved and announced;
 * Dispose removes that subscription.
 */
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Time;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.Helpers;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile.Services.API;
using AlviVel.Mobile.Services.Awards.Triggers;
using AlviVel.Mobile.Services.Connectivity;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Services.Steps;
using AlviVel.Mobile.Services.TimeZoneProvider;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Facades.Activity
{
  /// <summary>
  /// Implements IDisposable so the ActivityMessage subscription made in the constructor can be
  /// removed.
  /// </summary>
  public class ActivityDataFacade : IActivityDataFacade, IDisposable
  {
    private readonly IActivityDataAggregator _aggregator;
    private readonly ITimeZoneProvider _timeZoneProvider;
    private readonly IActivityDataHelper _activityDataHelper;
    private readonly IActivityMonthHelpers _activityMonthHelper;
    private readonly ITimeNow _timeNow;
    private readonly IAlviVelApiService _service;
    private readonly IAlviVelDatabase _database;
    private readonly IConnectivity _connectivity;
    private readonly IApplicationState _state;
    private readonly IMessenger _messenger;
    private readonly ILogger _logger;
    private IDomainRepository _domainRepository;
    private readonly IStepsService _stepsService;
    private readonly IMap _mapper;
    private readonly MonitorFetchTrigger _monitorFetchTrigger;
    private readonly CloudDataFetchTrigger _cloudDataFetchTrigger;

    /// <summary>
    /// Each event starts with an empty delegate, so the plain Invoke calls below never hit a null
    /// handler list when nobody has subscribed.
    /// </summary>
    public event EventHandler<ActivityDataEventArgs> ActivityDataUpdateEvent = delegate { };
    public event EventHandler<EventArgs> FetchingDataFromRemote = delegate { };
    public event EventHandler<ActivityDayDataResult> ActivityDayDataUpdated = delegate { };
    public event EventHandler<BlockDataResult> BlockDataUpdated = delegate { };

    public ActivityDataFacade(
      IAlviVelApiService service,
      IAlviVelDatabase database,
      IConnectivity connectivity,
      ITimeNow timeNow,
      IApplicationState state,
      IMessenger messenger,
      ILogger logger,
      IActivityDataAggregator activityDataAggregator,
      IActivityDataHelper activityDataHelper,
      IActivityMonthHelpers activityMonthHelper,
      ITimeZoneProvider timeZoneProvider,
      IStepsService stepsService,
      IDomainRepository domainRepository,
      IMap mapper,
      MonitorFetchTrigger monitorFetchTrigger,
      CloudDataFetchTrigger cloudDataFetchTrigger)
    {
      _timeNow = timeNow;
      _database = database;
      _service = service;
      _connectivity = connectivity;
      _state = state;
      _messenger = messenger;
      _logger = logger;
      _aggregator = activityDataAggregator;
      _activityDataHelper = activityDataHelper;
      _activityMonthHelper = activityMonthHelper;
      _timeZoneProvider = timeZoneProvider;
      _domainRepository = domainRepository;
      _mapper = mapper;

      _monitorFetchTrigger = monitorFetchTrigger;
      _cloudDataFetchTrigger = cloudDataFetchTrigger;

      _stepsService = stepsService;

      // From here until Dispose, every ActivityMessage sent through the messenger runs
      // NewActivityReceived on this instance.
      _messenger.Subscribe<ActivityMessage>(this, this.NewActivityReceived);
    }

    public async Task<DogsActivityHistory> Get(Guid userId, Dog dog)
    {
      var local = await this.GetLocal(dog);
      var result = local;

      // The awaited outer task only starts an attached child, and that child only starts the async
      // remote check, so this await ends once the check yields at its first pending await, not
      // when the remote data arrives.
      await Task.Factory.StartNew(() =>
      {
        Task.Factory.StartNew(() =>
        {
          // Failures of the background check are logged by the OnlyOnFaulted continuation; its
          // results reach callers only through ActivityDataUpdateEvent.
          GetRemoteIfMoreRecentAndUpdateLocal(userId, dog, result).ContinueWith(t => { _logger.Log(LogEntry.Error(this, LogData.Create((t.Exception)))); }, TaskContinuationOptions.OnlyOnFaulted).ConfigureAwait(false);
        }, TaskCreationOptions.AttachedToParent);
      });

      // The caller gets the sorted local history now; any remote or merged data comes later
      // through ActivityDataUpdateEvent.
      return await _activityDataHelper.SortActivityData(dog, result);
    }

    #region Activity Blocks

    public async Task<IEnumerable<ActivityBlock>> GetActivityBlocksForDay(ActivityDay day, Guid userId, Dog dog)
    {
      // A null day or dog returns an empty list without raising any event.
      if (dog == null || day == null) return new List<ActivityBlock>();
      // Start and end of the day are taken in the dog's time zone and converted to UTC; they form
      // the remote query window and the filter below.
      var utcTimeStartOfDay = day.Date.UtcTimeStartOfDay(dog.GetTimeZoneInfo(_timeZoneProvider, _logger));
      var utcTimeEndOfDay = day.Date.UtcTimeEndOfDay(dog.GetTimeZoneInfo(_timeZoneProvider, _logger));

      // Local
      var localBlocks = await _database.ActivityBlockRepository.FindActivityBlocksForDog(dog, day.Date);
      localBlocks = localBlocks ?? new List<ActivityBlock>();

      // Local blocks are announced before any network call, so a listener may get a local event
      // followed by a remote one for the same call.
      BlockDataUpdated?.Invoke(this, new BlockDataResult(dog, localBlocks, BlockDataResult.EventStatus.LocalActivityBlocks));

      if (!_connectivity.IsConnected)
      {
        return localBlocks;
      }

      IEnumerable<ActivityBlock> result;

      // Remote
      try
      {
        var remoteBlocks = await _service.GetActivityBlocks(userId, dog.Id, utcTimeStartOfDay, utcTimeEndOfDay, AlviVelApiServicePriority.Background);
        // The window is half-open: a block exactly at the end-of-day instant belongs to the next
        // day and is dropped.
        remoteBlocks = remoteBlocks.Where(rb => rb.DataTime >= utcTimeStartOfDay && rb.DataTime < utcTimeEndOfDay).ToList();
        
        // Response with the same count of blocks as local?
        if (!remoteBlocks.Any() || remoteBlocks.Count == localBlocks.Count)
        {
          return localBlocks;
        }

        result = await Task.Run<IEnumerable<ActivityBlock>>(async () =>
        {
          // A remote block is new only if no local block has the same DataTime. With local 10:00
          // and 10:15 and remote 10:00, 10:15 and 10:30, only 10:30 is kept. Distinct relies on
          // ActivityBlock's own equality.
          var blocksInRemoteOnly = remoteBlocks.Where(rb => localBlocks.All(lb => rb.DataTime != lb.DataTime)).Distinct().ToList();

          if (blocksInRemoteOnly.Count() == 0)
          {
            return localBlocks;
          }

          // Only the new blocks are inserted; rows already stored locally are left as they are.
          await _database.ActivityBlockRepository.InsertActivityBlocks(blocksInRemoteOnly);

          // The result is the local blocks followed by the new remote ones, in that order and not
          // re-sorted by time.
          return localBlocks.Concat(blocksInRemoteOnly);
        });

        if (result.Any())
        {
          BlockDataUpdated?.Invoke(this, new BlockDataResult(dog, result.ToList(), BlockDataResult.EventStatus.RemoteActivityBlocks));
        }
      }
      catch (Exception e)
      {
        // Any failure in the fetch, filter or insert falls back to the local blocks; no remote
        // event is raised then.
        _logger.Log(LogEntry.Warn(this, LogData.Create(e, $"{nameof(GetActivityBlocksForDay)} failed to get activity blocks for dog '{dog.Id}'", day)));
        result = localBlocks;
      }

      return result;
    }

    public async Task<ActivityDayDataResult> GetActivityDayForUserDog(ActivityDay requestedActivityDay, Guid userId, Dog dog)
    {
      DogsActivityHistory local = null;

      try
      {
        // A failing local read is only logged, and the method then goes to the remote path as if
        // no local day existed.
        local = await GetLocal(dog);
      }
      catch (Exception exception)
      {
        _logger.Log(LogEntry.Warn(this, LogData.Create(exception, "GetActivityDayForUserDog error getting local activity day", requestedActivityDay)));
      }

      // SingleOrDefault throws if two local days share the requested date, and that throw is
      // outside the try above.
      var matchedLocalActivityDay = local?.Activity.SelectMany(aTup => aTup.Days).SingleOrDefault(ad => ad.Date == requestedActivityDay.Date);

      if (matchedLocalActivityDay != null)
      {
        // This returns the local data to the VM to work with. If the mathcing remote data is more recent then the VM will request it from the ActivityData event
        // If we don't use a task and fire and forget the event won't be received by the VM
        await Task.Factory.StartNew(() =>
        {
          Task.Factory.StartNew(() =>
          {
            // The matched local day is passed so its ServerModified can be compared with the
            // remote copy in the background.
            GetRemoteDayAndFireEventIfMoreRecent(matchedLocalActivityDay, userId, dog).ContinueWith(t => { _logger.Log(LogEntry.Error(this, LogData.Create((t.Exception)))); }, TaskContinuationOptions.OnlyOnFaulted).ConfigureAwait(false);
          }, TaskCreationOptions.AttachedToParent);
        });

        _logger.Log(LogEntry.Debug(this, LogData.Create("GetActivityDayForUserDog returning local matched day and fetch remote in background", matchedLocalActivityDay)));

        return new ActivityDayDataResult(dog.Id, ActivityDataStatus.IsLocal, matchedLocalActivityDay);
      }

      _logger.Log(LogEntry.Debug(this, $"{nameof(GetActivityDayForUserDog)} not activity day locally for {requestedActivityDay.Date}. Going to remote..."));

      // With no local day, an empty day for the requested date stands in for it and the remote
      // lookup is awaited here, so this caller waits on the network.
      return await GetRemoteDayAndFireEventIfMoreRecent(ActivityDay.CreateEmpty(dog, requestedActivityDay.Date, _timeNow, _mapper), userId, dog);
    }

    /// <summary>
    /// Every exit goes through RaiseAndMessageThenReturnActivityDayResult, so the same result is
    /// returned, sent through the messenger and raised as ActivityDayDataUpdated.
    /// </summary>
    private async Task<ActivityDayDataResult> GetRemoteDayAndFireEventIfMoreRecent(ActivityDay localActivityDayOrDefault, Guid userId, Dog dog)
    {
      ActivityDayDataResult eventResult = null;

      if (!_connectivity.IsConnected)
      {
        eventResult = new ActivityDayDataResult(dog.Id, ActivityDataStatus.FailedToContactRemote, localActivityDayOrDefault);
        return RaiseAndMessageThenReturnActivityDayResult(eventResult);
      }

      // Raised only when connected, just before the request.
      FetchingDataFromRemote.Invoke(this, new EventArgs());

      IEnumerable<ActivityDay> remoteDays = null;

      try
      {
        // The whole month containing the date is fetched and the day is picked from it below.
        remoteDays = await _service.GetActivityDaysForMonth(userId, dog.Id, localActivityDayOrDefault.Date, AlviVelApiServicePriority.Background);
        _logger.Log(LogEntry.Debug(this, LogData.Create($"{nameof(GetRemoteDayAndFireEventIfMoreRecent)} got remote days for dog '{dog.Id}'", remoteDays)));
      }
      catch (Exception exception)
      {
        _logger.Log(LogEntry.Warn(this, LogData.Create(exception, $"{nameof(GetRemoteDayAndFireEventIfMoreRecent)} error getting remote activity day", localActivityDayOrDefault)));
      }

      // Null here means the request threw, or the service itself returned null; both are reported
      // as FailedToContactRemote with the local or empty day.
      if (remoteDays == null)
      {
        eventResult = new ActivityDayDataResult(dog.Id, ActivityDataStatus.FailedToContactRemote, localActivityDayOrDefault);
        return RaiseAndMessageThenReturnActivityDayResult(eventResult);
      }

      var remoteList = remoteDays.ToList();

      if (!remoteList.Any())
      {
        eventResult = new ActivityDayDataResult(dog.Id, ActivityDataStatus.NotFoundAtRemote, localActivityDayOrDefault);
        return RaiseAndMessageThenReturnActivityDayResult(eventResult);
      }

      // A duplicate date in the remote month makes SingleOrDefault throw; on the background path
      // that reaches the logging continuation, and on the inline path it reaches the caller.
      var remoteActivityDay = remoteList.SingleOrDefault(ad => ad.Date == localActivityDayOrDefault.Date);

      if (remoteActivityDay == null)
      {
        eventResult = new ActivityDayDataResult(dog.Id, ActivityDataStatus.NotFoundAtRemote, localActivityDayOrDefault);
        return RaiseAndMessageThenReturnActivityDayResult(eventResult);
      }

      // Remote wins when the local ServerModified is undefined or strictly older: local 09:00
      // against remote 10:00 gives IsRemote, while equal times keep the local day. The chosen
      // remote day is not written to the database here.
      var mostRecent = localActivityDayOrDefault.ServerModified.IsUndefined || localActivityDayOrDefault.ServerModified < remoteActivityDay.ServerModified
       ? new ActivityDayDataResult(dog.Id, ActivityDataStatus.IsRemote, remoteActivityDay)
       : new ActivityDayDataResult(dog.Id, ActivityDataStatus.IsLocal, localActivityDayOrDefault);


      _logger.Log(LogEntry.Debug(this, LogData.Create($"{nameof(GetRemoteDayAndFireEventIfMoreRecent)} most recent activity day determined as", mostRecent)));

      return RaiseAndMessageThenReturnActivityDayResult(mostRecent);
    }

    #endregion

    /// <summary>
    /// Builds the local history in stages: stored months, optional aggregation, missing months
    /// filled in from the dog's creation date, then days loaded from the database for the ranges
    /// the helper asks for.
    /// </summary>
    private async Task<DogsActivityHistory> GetLocal(Dog dog, bool preventLocalAggregation = false)
    {
      var localMonths = await _database.ActivityMonthRepository.FindActivityMonthsForDog(dog.Id);
      // A null result from the repository is treated as no months.
      localMonths = localMonths ?? new List<ActivityMonth>();

      if (!preventLocalAggregation)
      {
        var timeZoneInfo = dog.GetTimeZoneInfo(_timeZoneProvider, _logger);
        // The aggregator gets the current months and the database, and its result replaces
        // localMonths; NewActivityReceived passes preventLocalAggregation so this step is skipped
        // while merging sync data.
        localMonths = (await _aggregator.AggregateLocalBlocksIfNoActivityMonths(dog, timeZoneInfo, localMonths, _database)).ToList();
      }

      // The month range starts at the dog's creation date as seen in the dog's time zone.
      var localMonthsWithMissingMonthsIncluded = await _activityMonthHelper.InsertMissingActivityMonths(dog, localMonths, dog.CreatedAt.ToLocalTime(dog.GetTimeZoneInfo(_timeZoneProvider,_logger)).Date);
      // The helper calls this delegate with each start and end date it needs, and it reads those
      // days from the local database.
      var localMonthsAndDays = await _activityDataHelper.InsertActivityDays(dog, localMonthsWithMissingMonthsIncluded, async (startDate, endDate) => await _database.ActivityDayRepository.FindActivityDaysForDog(dog.Id, startDate, endDate));

      _logger.Log(LogEntry.Debug(this, LogData.Create(nameof(GetLocal) + " remote data with missing months and days included", localMonthsAndDays)));

      return new DogsActivityHistory(dog, localMonthsAndDays, _timeNow, _mapper);
    }

    /// <summary>
    /// When offline the history is empty; it is never null.
    /// </summary>
    private async Task<DogsActivityHistory> GetRemote(Guid userId, Dog dog)
    {
      var remoteMonthsAndDays = new List<ActivityMonthAndDays>();

      if (_connectivity.IsConnected)
      {
        IEnumerable<ActivityMonth> remoteMonths;
        try
        {
          remoteMonths = await _service.GetActivityMonths(userId, dog.Id, AlviVelApiServicePriority.Background);

          _logger.Log(LogEntry.Debug(this, LogData.Create(nameof(GetRemote) + " remote months recieved", remoteMonths)));
        }
        catch (Exception e)
        {
          _logger.Log(LogEntry.Warn(this, LogData.Create(e, $"{nameof(GetRemote)} failed to get activity months for dog '{dog.Id}'")));
          // A failed month request continues with an empty list, so the helper below may still add
          // filler months and request their days.
          remoteMonths = new List<ActivityMonth>();
        }

        var remoteMonthsWithMissingMonthsIncluded = await _activityMonthHelper.InsertMissingActivityMonths(dog, remoteMonths, new LocalTime(dog.CreatedAt, dog.GetTimeZoneInfo(_timeZoneProvider,_logger)).Date);
        // Day requests go to the API through the helper's callback; a failure there is not caught
        // in this method and reaches its caller.
        remoteMonthsAndDays = (await _activityDataHelper.InsertActivityDays(dog, remoteMonthsWithMissingMonthsIncluded, async (startDate, endDate) => await _service.GetActivityDays(userId, dog.Id, startDate, endDate, AlviVelApiServicePriority.Background))).ToList();
      }

      _logger.Log(LogEntry.Debug(this, LogData.Create(nameof(GetRemote) + " remote data with missing months and days included", remoteMonthsAndDays)));

      return new DogsActivityHistory(dog, remoteMonthsAndDays, _timeNow, _mapper);
    }

    private async Task GetRemoteIfMoreRecentAndUpdateLocal(Guid userId, Dog dog, DogsActivityHistory localDogsActivityData)
    {
      // merged starts empty, so if no remote data is merged the event at the end carries an empty
      // history with status Local, not the local data.
      Mobile.Models.DogsActivityHistory merged = new Mobile.Models.DogsActivityHistory(dog, new List<ActivityMonthAndDays>(), _timeNow, _mapper);
      ActivityDataEventArgs.EventStatus returnStatus = ActivityDataEventArgs.EventStatus.Local;

      if (_connectivity.IsConnected)
      {
        FetchingDataFromRemote.Invoke(this, new EventArgs());

        // Starts as true so a failing HEAD request still leads to a full remote fetch.
        var modified = true;
        UtcTime serverModifiedDate = null;

        try
        {
          // The newest server-modified local month is sent to the HEAD call, which returns whether
          // the server has changes since then.
          serverModifiedDate = localDogsActivityData.Activity.Select(ad => ad.Month).FindLatestServerModifiedItem(true);

          modified = await _service.HeadActivityMonths(userId, dog.Id, serverModifiedDate, AlviVelApiServicePriority.Background);
        }
        catch (Exception exception)
        {
          LogData logData = LogData.Create(exception, $"{nameof(GetRemoteIfMoreRecentAndUpdateLocal)} head failed for dog '{dog.Id}' on server modified {serverModifiedDate}", localDogsActivityData);
          _logger.Log(LogEntry.Warn(this, logData));
        }

        // The newest local and remote day timestamps decide below whether the cloud fetch trigger
        // runs.
        UtcTime localActivityDayLastModified = localDogsActivityData.Days.FindLatestServerModifiedItem(true);
        UtcTime remoteActivityDayLastModified = UtcTime.Undefined;

        if (modified)
        {
          _logger.Log(LogEntry.Debug(this, "GetRemoteIfMoreRecentAndUpdateLocal service has latest data"));

          var remoteActivityData = await GetRemote(userId, dog);

          // An empty remote result skips the merge, the database write and the Remote status.
          if (remoteActivityData.Activity.Any())
          {
            try
            {
              merged = await _activityDataHelper.MergeSourceAndRemoteActivityData(dog, localDogsActivityData.Activity, remoteActivityData.Activity);
            }
            catch (Exception exception)
            {
              LogData logData = LogData.Create(exception, $"{nameof(GetRemoteIfMoreRecentAndUpdateLocal)} merging of local and remote activity data failed for dog '{dog}'", localDogsActivityData);
              _logger.Log(LogEntry.Warn(this, logData));
              // A failed merge ends the method without raising ActivityDataUpdateEvent and without
              // the step update or trigger below.
              return;
            }

            // UpdateLocalDb logs and swallows its own failures, so the status still becomes Remote
            // after a failed write.
            await UpdateLocalDb(merged);

            returnStatus = ActivityDataEventArgs.EventStatus.Remote;

            remoteActivityDayLastModified = remoteActivityData.Days.FindLatestServerModifiedItem(true);
          }
        }

        // UpdateLocalStepsData runs first, so it is awaited on every connected pass that reaches
        // here. The trigger then fires if steps changed, if no local day has a timestamp, or if
        // remote days are newer: local 10:00 and remote 11:00 fire it. The remote time stays
        // Undefined unless remote data was merged.
        if (await _stepsService.UpdateLocalStepsData(dog.Id) || localActivityDayLastModified == UtcTime.Undefined || (remoteActivityDayLastModified != UtcTime.Undefined && remoteActivityDayLastModified > localActivityDayLastModified))
        {
          IEnumerable<Guid> dogIds = dog.Id.ToSingleItemEnumerable();
          await _cloudDataFetchTrigger.ManualTriggerForDogs(dogIds);
        }
      }

      _logger.Log(LogEntry.Debug(this, LogData.Create(nameof(GetRemoteIfMoreRecentAndUpdateLocal) + " activity data merged", merged)));

      ActivityDataUpdateEvent.Invoke(this, new ActivityDataEventArgs(dog, await _activityDataHelper.SortActivityData(dog, merged), returnStatus, _timeNow, _mapper));
    }

    /// <summary>
    /// Only months and days not flagged Generated are saved. Months are written before days, so a
    /// failure on months skips the days too; errors are logged, not rethrown.
    /// </summary>
    private async Task UpdateLocalDb(DogsActivityHistory dogsActivityHistory)
    {
      try
      {
        _logger.Log(LogEntry.Debug(this, LogData.Create(nameof(UpdateLocalDb) + " inserting activity data", dogsActivityHistory)));

        // Task.Run moves the filtering off the calling context before the repository call.
        var activityMonths = await Task.Run(() => dogsActivityHistory.Months.Where(fmd => !fmd.Generated).ToList());
        await _database.ActivityMonthRepository.InsertOrUpdateActivityMonths(activityMonths);

        var activityDays = await Task.Run(() => dogsActivityHistory.Days.Where(fmd => !fmd.Generated).ToList());
        await _database.ActivityDayRepository.InsertOrUpdateActivityDays(activityDays);
      }
      catch (Exception exception)
      {
        LogData logData = LogData.Create(exception, $"{nameof(UpdateLocalDb)} failed to insert date into the database", dogsActivityHistory);
        _logger.Log(LogEntry.Error(this, logData));
      }
    }

    /// <summary>
    /// async void: the sender can't await it, so failures while aggregating, merging and saving are
    /// caught and logged here.
    /// </summary>
    private async void NewActivityReceived(object sender, ActivityMessage activityMessage)
    {
      // Messages that are null, not from a local source, or without activity are not merged, yet
      // SyncDataMerged is still raised with an empty history so listeners get a completion signal;
      // the dog is null if the message was.
      if (activityMessage == null || activityMessage.From != ActivityMessage.Source.Local || !(activityMessage.Activity?.Count > 0))
      {
        var dog = activityMessage?.Dog;
        _logger.Log(LogEntry.Debug(this, LogData.Create(nameof(NewActivityReceived) + " not aggregating post sync.", activityMessage?.Activity)));
        ActivityDataUpdateEvent.Invoke(this, new ActivityDataEventArgs(dog, new DogsActivityHistory(dog, new List<ActivityMonthAndDays>(), _timeNow, _mapper), ActivityDataEventArgs.EventStatus.SyncDataMerged, _timeNow, _mapper));
        return;
      }

      _logger.Log(LogEntry.Debug(this, LogData.Create(nameof(NewActivityReceived) + " received new sync data", activityMessage?.Activity)));

      IEnumerable<ActivityDay> syncDays;
      IEnumerable<ActivityMonth> syncMonths;

      try
      {
        var activity = activityMessage.Activity;
        var dog = activityMessage.Dog;
        var timeZoneInfo = dog.GetTimeZoneInfo(_timeZoneProvider, _logger);
        // Days are aggregated from the raw activity in the dog's time zone, then months are built
        // from those days.
        syncDays = await _aggregator.AggregateDays(dog, timeZoneInfo, activity);
        syncMonths = await _aggregator.AggregateMonths(dog, syncDays);
      }
      catch (Exception exception)
      {
        _logger.Log(LogEntry.Warn(this, LogData.Create(exception, $"{nameof(NewActivityReceived)} failed to aggregate data post sync for dog '{activityMessage?.Dog.Id}'")));
        // After an aggregation failure the event carries a new Dog instead of the message's dog.
        ActivityDataUpdateEvent.Invoke(this, new ActivityDataEventArgs(new Dog(), new DogsActivityHistory(new Dog(), new List<ActivityMonthAndDays>(), _timeNow, _mapper), ActivityDataEventArgs.EventStatus.SyncDataMerged, _timeNow, _mapper));
        return;
      }

      DogsActivityHistory sorted;
      try
      {
        // Aggregation is turned off so the local history is read as stored while the sync data is
        // merged into it.
        var local = await GetLocal(activityMessage.Dog, preventLocalAggregation: true);
        var monthsAndDays = await _activityDataHelper.MergeSyncDataToLocalData(activityMessage.Dog, syncMonths, syncDays, local.Activity);
        await UpdateLocalDb(monthsAndDays);

        IEnumerable<Guid> dogIds = activityMessage.Dog.Id.ToSingleItemEnumerable();
        // The monitor fetch trigger runs only after the merged data has been saved.
        await _monitorFetchTrigger.ManualTriggerForDogs(dogIds);

        _logger.Log(LogEntry.Debug(this, LogData.Create(nameof(NewActivityReceived) + " completed merging sync data with local", monthsAndDays)));

        sorted = await _activityDataHelper.SortActivityData(activityMessage.Dog, monthsAndDays);
      }
      catch (Exception exception)
      {
        _logger.Log(LogEntry.Warn(this, LogData.Create(exception, $"{nameof(NewActivityReceived)} failed to merge sync data for dog '{activityMessage.Dog?.Id}'")));
        ActivityDataUpdateEvent.Invoke(this, new ActivityDataEventArgs(activityMessage.Dog, new DogsActivityHistory(activityMessage.Dog, new List<ActivityMonthAndDays>(), _timeNow, _mapper), ActivityDataEventArgs.EventStatus.SyncDataMerged, _timeNow, _mapper));
        return;
      }

      // On success the event carries the sorted merged history with the same SyncDataMerged status
      // as the failure paths.
      ActivityDataUpdateEvent.Invoke(this, new ActivityDataEventArgs(activityMessage.Dog, sorted, ActivityDataEventArgs.EventStatus.SyncDataMerged, _timeNow, _mapper));
    }

    private ActivityDayDataResult RaiseAndMessageThenReturnActivityDayResult(ActivityDayDataResult res)
    {
      // The messenger gets the result before the event handlers run.
      _messenger.Send(res, sender: this);
      ActivityDayDataUpdated.Invoke(this, res);
      return res;
    }

    /// <summary>
    /// Unlike GetActivityBlocksForDay there is no null guard, and remote blocks replace stored ones
    /// instead of only adding new ones.
    /// </summary>
    public async Task<IEnumerable<StepBlock>> GetStepBlocksForDay(ActivityDay day, Guid userId, Dog dog)
    {
      var utcTimeStartOfDay = day.Date.UtcTimeStartOfDay(dog.GetTimeZoneInfo(_timeZoneProvider, _logger));
      var utcTimeEndOfDay = day.Date.UtcTimeEndOfDay(dog.GetTimeZoneInfo(_timeZoneProvider, _logger));

      // Local
      var localBlocks = await _database.StepBlockRepository.FindStepBlocksForDog(dog, day.Date);
      localBlocks = localBlocks ?? new List<StepBlock>();

      BlockDataUpdated?.Invoke(this, new BlockDataResult(dog, localBlocks, BlockDataResult.EventStatus.LocalStepBlocks));

      if (!_connectivity.IsConnected)
      {
        // Offline, a second event with RemoteStepBlocksNoData follows the local one.
        BlockDataUpdated?.Invoke(this, new BlockDataResult(dog, localBlocks, BlockDataResult.EventStatus.RemoteStepBlocksNoData));
        return localBlocks;
      }

      var isLocalOrSame = false;
      IEnumerable<StepBlock> outputSteps = null;

      try
      {
        var remoteBlocks = await _service.GetStepBlocks(userId, dog.Id, utcTimeStartOfDay, utcTimeEndOfDay, AlviVelApiServicePriority.Background);
        remoteBlocks = remoteBlocks.Where(rb => rb.DataTime >= utcTimeStartOfDay && rb.DataTime < utcTimeEndOfDay).ToList();
        
        // Response with the same count of steps as local?
        if (!remoteBlocks.Any() || remoteBlocks.Count == localBlocks.Count)
        {
          isLocalOrSame = true;
          outputSteps = localBlocks;
        } else {
          remoteBlocks = remoteBlocks.Distinct().ToList();

          // All distinct remote blocks are written with InsertOrReplace, and the day is then
          // reread from the database so the result reflects the stored rows.
          await _database.StepBlockRepository.InsertOrReplaceStepBlocks(remoteBlocks, false);

          outputSteps = await _database.StepBlockRepository.FindStepBlocksForDog(dog, day.Date);
        }
      }
      catch (Exception e)
      {
        _logger.Log(LogEntry.Warn(this, LogData.Create(e, $"{nameof(GetStepBlocksForDay)} failed to get step blocks for dog '{dog.Id}'", day)));
        outputSteps = localBlocks;
      }
      
      // A final event is always raised. After a failure isLocalOrSame is still false, so the local
      // fallback is announced as RemoteStepBlocks.
      BlockDataUpdated?.Invoke(this, new BlockDataResult(dog, outputSteps?.ToList(), isLocalOrSame ? BlockDataResult.EventStatus.LocalStepBlocks : BlockDataResult.EventStatus.RemoteStepBlocks));
      return outputSteps;
    }

    public void Dispose()
    {
      // Removes the subscription made in the constructor; after this NewActivityReceived no longer
      // runs for this instance.
      _messenger?.Unsubscribe<ActivityMessage>(this);
    }
  }
}
