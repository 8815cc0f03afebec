/*
 * Gives SDK callers two domain operations: fetching an entity by id, and applying a
 * caller-supplied update to a syncable parent. Each runs inside the application context handler,
 * which supplies the current user and reports whether the run succeeded. An update's property
 * changes become occurrence records, which are stored locally, serialised into data packages and
 * pushed as one deferred group with the stored auth credentials. The options overload then
 * publishes each changed property name against the parent's id.
 */
namespace AlviVel.Sdk.Parts
{
  using System;
  using System.Collections.Generic;
  using System.Threading.Tasks;

  using Common.Collections;
  using Common.DataSync;
  using Common.DataSync.Records;
  using Common.DataSync.Storage;
  using Common.DataTransfer;
  using Common.Domain;
  using Common.Facade;
  using Common.Interfaces.Storage;
  using Common.Logging;
  using Common.Shared.Monad;
  using Common.Shared.Serialisation;
  using Common.Storage.Table;
  using Common.Support;
  using Common.UpdateTracking;
  using Context;
  using JetBrains.Annotations;
  using Maybe;

  public class DomainSdkPart : SdkPart, IDomainSdkPart
  {
    /// <summary>
    /// Chooses the facade for the requested entity type on each Get call.
    /// </summary>
    [NotNull]
    readonly IFacadeSelection _facadeSelector;
    /// <summary>
    /// Receives every occurrence record before it is packaged for sync.
    /// </summary>
    [NotNull]
    readonly ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>>
      _occurrenceRepository;
    [NotNull]
    readonly ISerialisation _serialisation;
    [NotNull]
    readonly ILogger _logger;
    [NotNull]
    readonly IClientSyncProcessor _clientSyncProcessor;
    /// <summary>
    /// One shared instance is handed to every two-argument updater.
    /// </summary>
    [NotNull]
    readonly TrackingUpdater _trackingUpdater;
    [NotNull]
    readonly IApplicationContextHandler _contextHandler;
    /// <summary>
    /// Read on each upload, and its Data.Value goes along with the deferred push.
    /// </summary>
    [NotNull]
    readonly IStored<Common.Client.Auth.ITokenAuthCredentials> _storedAuthCredentials;

    /// <summary>
    /// Every dependency is required, and a null one throws ArgumentNullException before any field
    /// is set.
    /// </summary>
    public DomainSdkPart(
      [NotNull] IFacadeSelection facadeSelector,
      [NotNull] ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>>
        occurrenceRepository,
      [NotNull] ISerialisation serialisation,
      [NotNull] ILogger logger,
      [NotNull] IClientSyncProcessor clientSyncProcessor,
      [NotNull] TrackingUpdater trackingUpdater,
      [NotNull] IApplicationContextHandler contextHandler,
      [NotNull] IStored<Common.Client.Auth.ITokenAuthCredentials> storedAuthCredentials)
    {
      if (facadeSelector == null)
        throw new ArgumentNullException(nameof(facadeSelector), $"[NullGuard] {nameof(facadeSelector)} is null.");
      if (occurrenceRepository == null)
        throw new ArgumentNullException(nameof(occurrenceRepository),
          $"[NullGuard] {nameof(occurrenceRepository)} is null.");
      if (serialisation == null)
        throw new ArgumentNullException(nameof(serialisation), $"[NullGuard] {nameof(serialisation)} is null.");
      if (logger == null)
        throw new ArgumentNullException(nameof(logger), $"[NullGuard] {nameof(logger)} is null.");
      if (clientSyncProcessor == null)
        throw new ArgumentNullException(nameof(clientSyncProcessor),
          $"[NullGuard] {nameof(clientSyncProcessor)} is null.");
      if (trackingUpdater == null)
        throw new ArgumentNullException(nameof(trackingUpdater), $"[NullGuard] {nameof(trackingUpdater)} is null.");
      if (contextHandler == null)
        throw new ArgumentNullException(nameof(contextHandler), $"[NullGuard] {nameof(contextHandler)} is null.");
      _facadeSelector = facadeSelector;
      _occurrenceRepository = occurrenceRepository;
      _serialisation = serialisation;
      _logger = logger;
      _clientSyncProcessor = clientSyncProcessor;
      _trackingUpdater = trackingUpdater;
      _contextHandler = contextHandler;
      _storedAuthCredentials = storedAuthCredentials ?? throw new ArgumentNullException(nameof(storedAuthCredentials));
    }

    /// <summary>
    /// The lookup runs inside Perform and ignores the user it is given. If the run does not
    /// succeed, the caller gets Nothing instead of an exception.
    /// </summary>
    public async Task<Maybe<T>> Get<T>(Guid id) where T : class, IIdentifiable
    {
      var result = await _contextHandler.Perform(async u =>
      {
        return await _facadeSelector.Get<T>().GetById(id);
      });
      Maybe<T> maybe = result.Succeeded ? result.Data : Maybe<T>.Nothing;
      if (maybe == null)
        throw new InvalidOperationException(
          "[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Maybe.Maybe`1<T>> AlviVel.Sdk.Parts.DomainSdkPart::Get(System.Guid)' is null.");
      return maybe;
    }

    /// <summary>
    /// The updater and the upload run together inside Perform. The upload is awaited before the
    /// update leaves the lambda, so a returned update has already had its occurrences handed to the
    /// repository and the sync processor.
    /// </summary>
    public async Task<Update<TParent>> Update<TParent>(TParent parent, Func<TParent, Update<TParent>> updater)
      where TParent : ISyncable
    {
      if (parent == null)
        throw new ArgumentNullException(nameof(parent), $"[NullGuard] {nameof(parent)} is null.");
      if (updater == null)
        throw new ArgumentNullException(nameof(updater), $"[NullGuard] {nameof(updater)} is null.");
      var result = await _contextHandler.Perform(async user =>
      {
        var parentUpdate = updater(parent);
        await UploadOccurrences(user, parentUpdate.PropertyUpdates, parent);
        return parentUpdate;
      });
      // If the run fails, the caller gets the unchanged parent paired with an empty list of
      // property changes rather than an exception.
      var update = result.Succeeded ? result.Data.Value : new Update<TParent>(parent, new List<PropertyUpdate>());
      if (update == null)
        throw new InvalidOperationException(
          "[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Common.UpdateTracking.Update`1<TParent>> AlviVel.Sdk.Parts.DomainSdkPart::Update(TParent,System.Func`2<TParent,AlviVel.Common.UpdateTracking.Update`1<TParent>>)' is null.");
      return update;
    }

    public async Task<Update<TParent>> Update<TParent>(TParent parent,
      Func<TParent, TrackingUpdater, Update<TParent>> updater) where TParent : ISyncable
    {
      if (parent == null)
        throw new ArgumentNullException(nameof(parent), $"[NullGuard] {nameof(parent)} is null.");
      if (updater == null)
        throw new ArgumentNullException(nameof(updater), $"[NullGuard] {nameof(updater)} is null.");
      // Subscribers to the parent hear of the change (the options overload's default).
      var update = await Update(parent, updater, UpdateOptions.Default);
      if (update == null)
        throw new InvalidOperationException(
          "[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Common.UpdateTracking.Update`1<TParent>> AlviVel.Sdk.Parts.DomainSdkPart::Update(TParent,System.Func`3<TParent,AlviVel.Common.UpdateTracking.TrackingUpdater,AlviVel.Common.UpdateTracking.Update`1<TParent>>)' is null.");
      return update;
    }

    public async Task<Update<TParent>> Update<TParent>(TParent parent,
      Func<TParent, TrackingUpdater, Update<TParent>> updater, UpdateOptions options) where TParent : ISyncable
    {
      // Binds the shared tracking updater to adapt the updater to the single-argument overload,
      // which performs the null checks on parent and updater.
      var update = await Update(parent, p => updater(p, _trackingUpdater));
      // Subscribers to the parent hear of each changed property unless the caller suppresses it.
      if (options != UpdateOptions.SuppressNotification)
      {
        // For example, changes to Name and Status publish twice, each time with the parent's Id.
        foreach (var propertyUpdate in update.PropertyUpdates)
          SubscriptionAggregation.Publish(update.UpdatedValue.Id, propertyUpdate.PropertyName);
      }
      return update;
    }

    /// <summary>
    /// Builds one creation record per property change and stores each one as it is built. The
    /// records are sent together only after the loop.
    /// </summary>
    async Task UploadOccurrences(User user, NonEmptyReadOnlyList<PropertyUpdate> propertyUpdates, ISyncable parent)
    {
      var dataPackages = new List<DataPackage>();
      foreach (var propertyUpdate in propertyUpdates)
      {
        // The occurrence is read through a cast to PropertyUpdate<object>, and the cast must hold
        // for every entry.
        var occ = ((PropertyUpdate<object>)propertyUpdate).Occurrence;
        var occurrenceRecord = new OccurrenceCreationRecord<object>(user, parent,
          ((PropertyUpdate<object>)propertyUpdate).PropertyName, occ);
        await _occurrenceRepository.Add(occurrenceRecord);
        _logger.Log(LogEntry.Debug(this,
          LogData.Create("Extracted occurrenceRecord:", occurrenceRecord)));
        // The package is typed by the property's declared type. For example, a Type of string
        // serialises under OccurrenceCreationRecord<string>, even though the instance was built as
        // OccurrenceCreationRecord<object>.
        var occurType = typeof(OccurrenceCreationRecord<>).MakeGenericType(propertyUpdate.Type);
        var packageDatum = DataPackage.Create(occurrenceRecord, _serialisation, occurType);
        dataPackages.Add(packageDatum);
      }
      // Credentials are fetched at push time, after every record has been stored.
      await _clientSyncProcessor.PushDeferred(new DataPackageGroup(dataPackages), user, (await _storedAuthCredentials.Get()).Data.Value);
    }
  }
}
