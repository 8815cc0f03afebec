/*
 * Pulls dog-related data from the sync server into local storage and tells subscribers what
 * changed. Each entry point gets the current user from the context handler and turns the dog into
 * a DogBasic. SynchroniseInner then runs the weight, badge, points-transaction and membership
 * pulls for those dogs concurrently. Occurrence pulls are limited per dog and property by a
 * last-sync time kept in the partitioned store, unless forced. After a pass they write the
 * records, note the time and publish through SubscriptionAggregation. Membership pulls fetch one
 * item per dog and add or update the SQLite row under a semaphore that every instance shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using Common.Shared.Assertions;
using JetBrains.Annotations;
using AlviVel.Common.Basic;
using AlviVel.Common.Client.Auth;
using AlviVel.Mobile.Client.Entities;
using AlviVel.Mobile.Client.Resiliency;
using AlviVel.Mobile.Client.SqLite;
using AlviVel.Common.DataSync;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.DataSync.Requests;
using AlviVel.Common.DataSync.Storage;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Domain.Fetching;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Domain.Life.PointsTransactions;
using AlviVel.Common.Error;
using AlviVel.Common.Extensions;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Locking;
using AlviVel.Common.Logging;
using AlviVel.Maybe;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Error;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Storage;
using AlviVel.Common.Storage.LiteDB;
using AlviVel.Common.Storage.Table;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.Client.Interrupts;
using AlviVel.Sdk.Context;

namespace AlviVel.Sdk.Parts
{
    public class DataSyncPart : SdkPart, IDataSyncPart
    {
        /// <summary>
        /// Per dog and property record of when that property was last pulled, kept in the dog's
        /// partition of the partitioned store and found again by comparing PropertyName.
        /// </summary>
        internal class LastDogDataSync
        {
            /// <summary>
            /// Joins the dog's Id and the property name's string form with an underscore, giving
            /// each dog one key per property.
            /// </summary>
            public static string GenerateKey(DogBasic dog, PropertyName propertyName) {
                return $"{dog.Id}_{propertyName}";
            }

            public PropertyName PropertyName { get; set; }

            public UtcTime LastSync { get; set; } = UtcTime.Undefined;
        }

        /// <summary>
        /// Throttle window for non-forced pulls: with a last sync at 10:00, calls before 11:00 are
        /// skipped and a call at 11:00 or later pulls again.
        /// </summary>
        private const int HoursUntilNextSync = 1;
        private readonly IClientSyncProcessor _clientSyncProcessor;
        private readonly ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>> _occRepository;
        private readonly IAsyncReadableRepository<DogBasic> _dogRepository;
        private readonly ITimeNow _timeNow;
        private readonly ILogger _logger;
        private readonly IPartitionedStore _partitionedStore;
        private readonly IStored<ITokenAuthCredentials> _storedAuthCredentials;
        private readonly IMap _mapper;
        private readonly IApplicationContextHandler _contextHandler;
        private readonly IRepositorySelector _repositorySelector;
        private readonly ISqLiteDbContext _context;
        private readonly IResilientFileOperations _fileOperations;

        /// <summary>
        /// Static, so every DataSyncPart instance shares this one slot; membership reads and writes
        /// in different instances go through the same semaphore.
        /// </summary>
        private static readonly SemaphoreSlim DatabaseAddSemaphore = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlimOperations _semaphoreSlimOperations;

        /// <summary>
        /// Weight and badge occurrences use Dog as their parent type, while points transactions,
        /// fetches and affiliations use Points, Fetches and Affiliations instead.
        /// </summary>
        private static readonly TypeQualifier DogTypeQualifier = new TypeQualifier(typeof(Dog));

        private static readonly TypeQualifier WeightQualifier = new TypeQualifier(typeof(Weight));
        /// <summary>
        /// Each PropertyName has two jobs: it picks the stored last-sync entry, and it is the
        /// channel published after a pull.
        /// </summary>
        private static readonly PropertyName WeightPropertyName = PropertyName.Create((Dog e) => e.Weight);

        private static readonly TypeQualifier BadgeQualifier = new TypeQualifier(typeof(Badge));
        private static readonly PropertyName BadgePropertyName = PropertyName.Create((Dog e) => e.AwardedBadges);

        private static readonly TypeQualifier PointsTypeQualifier = new TypeQualifier(typeof(Points));
        private static readonly TypeQualifier PointsTransactionQualifier = new TypeQualifier(typeof(PointsTransaction));
        private static readonly PropertyName PointsTransactionPropertyName = PropertyName.Create((Points e) => e.PointsTransactions);

        private static readonly TypeQualifier MembershipQualifier = new TypeQualifier(typeof(WebMembershipBasic));
        private static readonly PropertyName MembershipPropertyName = PropertyName.Create((Dog dog) => dog.MembershipId);

        private static readonly TypeQualifier FetchesTypeQualifier = new TypeQualifier(typeof(Fetches));
        private static readonly TypeQualifier FetchQualifier = new TypeQualifier(typeof(Fetch));
        private static readonly PropertyName FetchesPropertyName = PropertyName.Create((Fetches e) => e.All);

        private static readonly TypeQualifier AffiliationsTypeQualifier = new TypeQualifier(typeof(Affiliations));
        private static readonly TypeQualifier AffiliationQualifier = new TypeQualifier(typeof(Affiliation));
        private static readonly PropertyName AffiliationsPropertyName = PropertyName.Create((Affiliations e) => e.All);

        public DataSyncPart([NotNull] IClientSyncProcessor clientSyncProcessor,
                            [NotNull] ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>> oocRepository,
                            [NotNull] IAsyncReadableRepository<DogBasic> dogBasicRepository,
                            [NotNull] ITimeNow timeNow,
                            [NotNull] ILogger logger,
                            [NotNull] IPartitionedStore partitionStore,
                            [NotNull] IStored<ITokenAuthCredentials> storedAuthCredentials,
                            [NotNull] IMap mapper,
                            [NotNull] IApplicationContextHandler contextHandler,
                            [NotNull] IRepositorySelector repositorySelector,
                            [NotNull] ISqLiteDbContext context,
                            [NotNull] IResilientFileOperations fileOperations
        ) {
            Guard.Against.Null(() => clientSyncProcessor);
            Guard.Against.Null(() => oocRepository);
            Guard.Against.Null(() => dogBasicRepository);
            Guard.Against.Null(() => timeNow);
            Guard.Against.Null(() => logger);
            Guard.Against.Null(() => partitionStore);
            Guard.Against.Null(() => storedAuthCredentials);
            Guard.Against.Null(() => mapper);
            Guard.Against.Null(() => contextHandler);
            Guard.Against.Null(() => repositorySelector);
            Guard.Against.Null(() => context);
            Guard.Against.Null(() => fileOperations);

            _clientSyncProcessor = clientSyncProcessor;
            _occRepository = oocRepository;
            _dogRepository = dogBasicRepository;
            _timeNow = timeNow;
            _logger = logger;
            _partitionedStore = partitionStore;
            _storedAuthCredentials = storedAuthCredentials;
            _mapper = mapper;
            _contextHandler = contextHandler;
            _repositorySelector = repositorySelector;
            _context = context;
            _fileOperations = fileOperations;
            // Wraps the shared static semaphore and passes it a 10-second span; each instance gets
            // its own wrapper but the same underlying semaphore.
            _semaphoreSlimOperations = new SemaphoreSlimOperations(DatabaseAddSemaphore, TimeSpan.FromSeconds(10));
        }

        public async Task ForcePush() {
            // Fetches the stored credentials first, so if none are stored GetAuthCredentials
            // throws and no push is attempted.
            await _clientSyncProcessor.PushAllInQueue(await GetAuthCredentials());
        }

        /// <summary>
        /// Awaits all four pulls for this one dog. A cancellation is logged at debug level and any
        /// other exception at warn level. Both return the BackgroundSyncNotCompleted failure
        /// instead of throwing to the caller.
        /// </summary>
        public async Task<Result> SynchroniseDogOccurrences([NotNull] Dog dog, bool force = false) {
            Guard.Against.Null(() => dog);

            try {
                var result = await _contextHandler.Perform(async user => {
                    var domainDog = _mapper.MapTo<DogBasic>(dog);
                    await SynchroniseInner(user, domainDog.ToSingleItemList(), Maybe<AsyncCallback>.Nothing, force);
                    return Result.Success();
                });

                return result.Unwrap();
            }
            catch (TaskCanceledException ex) {
                _logger.Log(LogEntry.Debug(this, LogData.Create(ex, "Background sync failed.")));
            }
            catch (Exception ex) {
                _logger.Log(LogEntry.Warn(this, LogData.Create(ex, "Background sync failed.")));
            }

            return Result.Failure(Errors.BackgroundSyncNotCompleted);
        }

        public Task<Result> SynchroniseDogOccurrences([NotNull] DogBasic dog, bool force = false) {
            Guard.Against.Null(() => dog);

            // Maps to Dog only so the other overload can map it back to DogBasic, which keeps the
            // error handling in one place.
            return SynchroniseDogOccurrences(_mapper.MapTo<Dog>(dog), force);
        }

        /// <summary>
        /// Loads every dog and starts one SynchroniseInner over all of them, without waiting for
        /// it. When all four pulls finish, SynchroniseInner calls the callback with a completed
        /// task holding the dog ids. With no dogs, the callback is never called.
        /// </summary>
        public Task StartSynchroniseAllDogs([NotNull] Action<IAsyncResult> callback) {
            Guard.Against.Null(() => callback);

            return _contextHandler.Perform(async user => {
                var dogs = await _dogRepository.Where(d => true);
                if (dogs.Any()) {
                    await Task.Factory.StartNew(() => {
                        var asyncCallback = new AsyncCallback(callback.Invoke).ToMaybe();
                        // This child task only starts the sync and registers ContinuationAction,
                        // then returns, so the awaited outer task ends before the sync does.
                        // Faults and cancellations of the sync reach only ContinuationAction.
                        Task.Factory.StartNew(() => {
                            //because we cannot block the thread on ui call
                            SynchroniseInner(user, dogs, asyncCallback).ContinueWith(ContinuationAction,
                                TaskContinuationOptions.NotOnRanToCompletion);
                        }, TaskCreationOptions.AttachedToParent);
                    });
                }
            });
        }

        /// <summary>
        /// Non-forced variant: each dog's properties are pulled only if their hour window has
        /// passed.
        /// </summary>
        public Task StartSynchroniseAllDogs([NotNull] Action<IAsyncResult> callback, Maybe<IDogChangingSourceOfInterrupt> interrupt) {
            return StartSynchronisationOfDogs(callback, interrupt, false);
        }

        /// <summary>
        /// Forced variant: every dog's properties are pulled regardless of when they were last
        /// synced.
        /// </summary>
        public Task StartForcedSyncronisationOfDogs([NotNull] Action<IAsyncResult> callback, Maybe<IDogChangingSourceOfInterrupt> interrupt) {
            return StartSynchronisationOfDogs(callback, interrupt, true);
        }

        /// <summary>
        /// Unlike StartSynchroniseAllDogs, dogs are handled one at a time, each through all four
        /// pulls, and the callback fires once after the last dog.
        /// </summary>
        private Task StartSynchronisationOfDogs([NotNull] Action<IAsyncResult> callback, Maybe<IDogChangingSourceOfInterrupt> interrupt, bool force) {
            Guard.Against.Null(() => callback);

            return _contextHandler.Perform(async user => {
                var dogs = await _dogRepository.Where(d => true);
                if (dogs.Any()) {
                    // As in StartSynchroniseAllDogs, the run is started and not awaited; failures
                    // reach only ContinuationAction.
                    _ = Task.Run(async () => {
                        foreach (var dog in dogs) {
                            // Before each dog the run gives way to a dog change in progress, so
                            // the newly chosen dog is not held up by this sync.
                            if (interrupt.HasValue) {
                                await interrupt.Value.Wait();
                            }

                            // If one dog's sync throws, the loop stops there: later dogs are not
                            // synced and the callback below is not called.
                            await SynchroniseInner(user, dog.ToSingleItemList(), Maybe<AsyncCallback>.Nothing, force);
                        }

                        callback.Invoke(Task.FromResult(dogs.Select(d => d.Id)));
                    }).ContinueWith(ContinuationAction, TaskContinuationOptions.NotOnRanToCompletion);
                }
            });
        }

        /// <summary>
        /// Pulls the dog's fetches. Forced, as it follows an upload whose results must be seen now.
        /// </summary>
        public Task<Result> SynchroniseDogFetchOccurrences([NotNull] Dog dog) {
            // The lambda ignores the callback it is given and pulls only the Fetch occurrences of
            // this one dog.
            return SynchroniseDogOccurrencesInner(dog,
                (user, basic, callback, force) => SynchroniseOccurrences<Fetch>(user, basic.ToSingleItemList(), FetchesTypeQualifier, FetchQualifier, FetchesPropertyName, force),
                true);
        }

        /// <summary>
        /// Not forced, so a call within an hour of the last affiliation pull for this dog does
        /// nothing but log.
        /// </summary>
        public Task<Result> SynchroniseDogAffiliationOccurrences([NotNull] Dog dog) {
            return SynchroniseDogOccurrencesInner(dog,
                (user, basic, callback, force) => SynchroniseOccurrences<Affiliation>(user, basic.ToSingleItemList(), AffiliationsTypeQualifier, AffiliationQualifier, AffiliationsPropertyName, force));
        }

        /// <summary>
        /// Shared runner for single-property pulls. It maps the dog, passes no callback and handles
        /// errors the same way SynchroniseDogOccurrences does, returning BackgroundSyncNotCompleted
        /// on any exception.
        /// </summary>
        public async Task<Result> SynchroniseDogOccurrencesInner([NotNull] Dog dog, [NotNull] Func<User, DogBasic, Maybe<AsyncCallback>, bool, Task> func, bool force = false) {
            Guard.Against.Null(() => dog);
            Guard.Against.Null(() => func);

            try {
                var result = await _contextHandler.Perform(async user => {
                    await func(user, _mapper.MapTo<DogBasic>(dog), Maybe<AsyncCallback>.Nothing, force);
                    return Result.Success();
                });

                return result.Unwrap();
            }
            catch (TaskCanceledException ex) {
                _logger.Log(LogEntry.Debug(this, LogData.Create(ex, "Background sync failed.")));
            }
            catch (Exception ex) {
                _logger.Log(LogEntry.Warn(this, LogData.Create(ex, "Background sync failed.")));
            }

            return Result.Failure(Errors.BackgroundSyncNotCompleted);
        }

        [NotNull]
        public async Task<ITokenAuthCredentials> GetAuthCredentials() {
            // Read on every pull, so credentials updated in the store between pulls are picked up.
            var result = await _storedAuthCredentials.Get();

            // A failed read and a successful read with no credentials are treated alike. Both
            // throw, and the public sync methods turn that into a logged failure.
            if (result.Failed || !result.Data.HasValue) {
                throw new Exception();
            }

            return result.Data.Value;
        }

        public void ClearLocalData([NotNull] List<LiteDbConnectionKey> connectionKeys) {
            Guard.Against.Null(() => connectionKeys);

            // The SQLite deletion is not wrapped in try/catch, so if it throws, no LiteDB
            // collection is cleared.
            _context.Delete(_fileOperations);

            foreach (var key in connectionKeys) {
                // Each key is torn down on its own; a failure is logged and the loop moves on to
                // the next key.
                AttemptLiteDbTearDown(key);
            }
        }

        private void AttemptLiteDbTearDown([NotNull] LiteDbConnectionKey key) {
            try {
                LiteDbDocumentStore.ClearCollections(key, _logger);
            }
            catch (Exception ex) {
                _logger.Log(LogEntry.Warn(this, LogData.Create("Could not Tear Down LiteDb", key, ex)));
            }
        }

        public struct Errors
        {
            public static readonly ErrorDefinition BackgroundSyncNotCompleted = E.Define("BackgroundSyncNotCompleted", "Background sync was not completed");
        }

        /// <summary>
        /// Registered with NotOnRanToCompletion, so it runs only for faulted or canceled tasks.
        /// </summary>
        private void ContinuationAction(Task t) {
            if (t.IsFaulted) {
                // A fault whose first inner exception is a TaskCanceledException is not logged as
                // a warning; other faults are.
                if (t.Exception?.InnerException != null && t.Exception?.InnerException is TaskCanceledException == false) {
                    _logger.Log(LogEntry.Warn(this, LogData.Create(t.Exception, "Background sync failed due to exception.")));
                }
            }

            if (t.IsCanceled) {
                _logger.Log(LogEntry.Debug(this, LogData.Create("Background sync failed due to cancellation.", t)));
            }
        }

        private async Task SynchroniseInner(User user, IList<DogBasic> dogs, Maybe<AsyncCallback> callback, bool force = false) {
            // All four tasks start before anything is awaited, so the pulls overlap. Weight and
            // badge both use the Dog parent but keep separate last-sync entries because their
            // property names differ.
            var weightSync = SynchroniseOccurrences<Weight>(user, dogs, DogTypeQualifier, WeightQualifier, WeightPropertyName, force);
            var badgeSync = SynchroniseOccurrences<Badge>(user, dogs, DogTypeQualifier, BadgeQualifier, BadgePropertyName, force);
            var pointsTransactionSync = SynchroniseOccurrences<PointsTransaction>(user, dogs, PointsTypeQualifier, PointsTransactionQualifier, PointsTransactionPropertyName, force);
            var membershipSync = SynchroniseMemberships(user, dogs);

            // If any pull throws, the await rethrows its exception and the callback below is
            // skipped.
            await Task.WhenAll(weightSync, badgeSync, pointsTransactionSync, membershipSync);

            if (callback.HasValue) {
                callback.Value.Invoke(Task.FromResult(dogs.Select(d => d.Id)));
            }
        }

        /// <summary>
        /// Dogs with a null MembershipId are filtered out here, and PrepareSingleItemRequests also
        /// skips those whose MembershipId has no value. Requests run one after another, not
        /// concurrently.
        /// </summary>
        private async Task SynchroniseMemberships(User user, IEnumerable<DogBasic> dogs) {
            var singleItemRequests = PrepareSingleItemRequests(dogs.Where(d => d.MembershipId != null), MembershipQualifier);

            foreach (var request in singleItemRequests) {
                // The pull happens outside the semaphore, so only the local read and write below
                // are done together under it.
                var membershipFromRequest = await PullMembership(user, request.Value);

                var repository = _repositorySelector.SelectEncapsulated<WebMembershipBasic, WebMembershipSqLiteEntity>();

                // Membership requests are handled one at a time in order. If a pull comes back
                // empty, that dog is skipped and the remaining dogs are still handled in this
                // pass.
                if (!membershipFromRequest.HasValue) {continue;}

                var membership = membershipFromRequest.Value;

                // The find and the following add or update run together inside the shared
                // semaphore wrapper. This keeps another membership sync's read and write from
                // falling between them.
                await _semaphoreSlimOperations.TryThenRelease(async () => {
                    var membershipInSqLite = await repository.FindById(membership.Id);

                    // A local copy is replaced only when the server's Modified time is strictly
                    // later. For example, local 09:00 and server 10:00 updates and publishes, but
                    // server 09:00 or earlier does nothing. A missing local row is always added.
                    if (membershipInSqLite.HasValue &&
                        membership.Modified.At > membershipInSqLite.Value.Modified.At) {
                        await repository.Update(membership);

                        // Published on the dog's id with the membership property name, whether the
                        // row was updated or added.
                        SubscriptionAggregation.Publish(request.Key.Id, MembershipPropertyName);
                    }
                    else {
                        if (!membershipInSqLite.HasValue) {
                            await repository.Add(membershipFromRequest.Value);

                            SubscriptionAggregation.Publish(request.Key.Id, MembershipPropertyName);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// For each dog it checks the last-sync entry, and if due it pulls, writes the records,
        /// notes the time and publishes. A failed pull yields an empty list, so the time is still
        /// noted and the window restarts.
        /// </summary>
        private async Task SynchroniseOccurrences<T>(User user,
            IEnumerable<DogBasic> dogs,
            TypeQualifier parentTypeQualifier,
            TypeQualifier typeQualifier,
            PropertyName propertyName,
            bool force = false) {
            _logger.Log(LogEntry.Debug(this, LogData.Create("Dogs to sync:", dogs)));

            var occurrenceRequests = PrepareOccurrenceRequests(dogs, parentTypeQualifier, typeQualifier, propertyName);

            foreach (var request in occurrenceRequests) {
                var dog = request.Key;
                var dogId = request.Key.Id;
                // Returns null when the dog has no entry for this property, and a null entry
                // counts as never synced.
                var lastDogDataSync = (await _partitionedStore.GetPartition<LastDogDataSync>(dogId)).SingleOrDefault(ls => ls.PropertyName.Equals(propertyName));

                // Example: force false, last sync 10:00 and now 10:30 gives 11:00 > 10:30, so the
                // dog is skipped. At 11:00 the condition holds and the pull runs.
                if (force || lastDogDataSync == null || lastDogDataSync.LastSync.AddHours(HoursUntilNextSync) <= _timeNow.UtcNow) {
                    _logger.Log(LogEntry.Debug(this, "Dog HAS NOT been synced in the last hour."));

                    IEnumerable<IOccurrenceRecord<object>> occurrences = await PullDogOccurrences<T>(user, request.Key, request.Value);

                    // The records from PullDogOccurrences are produced lazily, so they are built
                    // as UpdateRange enumerates them.
                    await _occRepository.UpdateRange(occurrences);

                    await CacheSuccessfulSync(dog, propertyName);

                    SubscriptionAggregation.Publish(request.Key.Id, propertyName);
                }
                else 
				{
                    _logger.Log(LogEntry.Debug(this, "Dog HAS been synced within the last hour."));
                }
            }
        }

        /// <summary>
        /// Saves the current time under the dog's partition with the key from GenerateKey.
        /// SynchroniseOccurrences reads it back to decide the next pull.
        /// </summary>
        private async Task CacheSuccessfulSync(DogBasic dog, PropertyName propertyName) {
            var key = LastDogDataSync.GenerateKey(dog, propertyName);

            var valueToPut = new LastDogDataSync {
                PropertyName = propertyName,
                LastSync = _timeNow.UtcNow
            };
            await _partitionedStore.Put(dog.Id, key, valueToPut);
        }

        /// <summary>
        /// Each pulled occurrence becomes a creation record tagged with the user id, dog id, parent
        /// qualifier and property name from the request.
        /// </summary>
        private async Task<IEnumerable<IOccurrenceRecord<object>>> PullDogOccurrences<T>(User user, DogBasic dog, OccurrenceRangeRequest request) {
            _logger.Log(LogEntry.Debug(this, LogData.Create("Sending request", request)));

            var authCreds = await GetAuthCredentials();

            var response = await _clientSyncProcessor.Pull<Occurrence<T>>(request, user, authCreds);

            if (response.Succeeded) {
                return response.Data.Value.Select(o =>
                    new OccurrenceCreationRecord<object>(user.Id, dog.Id, request.ParentTypeQualifier, request.PropertyName, o.ToOccurrenceObject()));
            }

            // On failure the empty list still lets the caller go on to write, note the time and
            // publish.
            _logger.Log(LogEntry.Debug(this, LogData.Create("Pulling data failed")));

            return new List<IOccurrenceRecord<object>>();
        }

        /// <summary>
        /// New membership as well as that of a possibility transfer
        /// </summary>
        private async Task<Maybe<WebMembershipBasic>> PullMembership(User user, ItemRequest request) {
            // Only the first item of a successful, non-empty response is kept; anything else gives
            // Nothing, and the caller then skips that dog.
            var response = await _clientSyncProcessor.Pull<WebMembershipBasic>(request, user, await GetAuthCredentials());

            if (response.Succeeded && response.Data.HasValue && response.Data.Value.Any()) {
                var result = response.Data.Value.First().ToMaybe();

                return result;
            }

            return Maybe<WebMembershipBasic>.Nothing;
        }

        /// <summary>
        /// Builds one range request per dog, covering the dog's whole life with a 5-minute margin
        /// at each end.
        /// </summary>
        private IDictionary<DogBasic, OccurrenceRangeRequest> PrepareOccurrenceRequests(
            IEnumerable<DogBasic> dogs,
            TypeQualifier parentTypeQualifier,
            TypeQualifier dataTypeQualifier,
            PropertyName propertyName
        ) {
            var occurrenceRequests = new Dictionary<DogBasic, OccurrenceRangeRequest>();

            foreach (var dog in dogs) {
                // Example: created 08:00 and now 12:00 gives a range from 07:55 to 12:05.
                var utcTimeRange = new UtcTimeRange(dog.Created.At.AddMinutes(-5), _timeNow.UtcNow.AddMinutes(5));

                var occurrenceRequest = new OccurrenceRangeRequest(parentTypeQualifier, dataTypeQualifier, propertyName, dog.Id, utcTimeRange);

                // Dictionary.Add throws if the same dog, by the dictionary's equality, appears
                // twice in the input.
                occurrenceRequests.Add(dog, occurrenceRequest);
            }

            _logger.Log(LogEntry.Debug(this, LogData.Create("Prepared requests", occurrenceRequests)));

            return occurrenceRequests;
        }

        /// <summary>
        /// Builds one membership item request per dog and skips dogs whose MembershipId is null or
        /// has no value. The dog stays the key so the publish can use its id.
        /// </summary>
        private static IDictionary<DogBasic, SingleItemRequest> PrepareSingleItemRequests(IEnumerable<DogBasic> dogs, TypeQualifier dataTypeQualifier) {
            var instanceRequests = new Dictionary<DogBasic, SingleItemRequest>();

            foreach (var dog in dogs) {
                if (dog.MembershipId == null || !dog.MembershipId.HasValue) {
                    continue;
                }

                var itemRequest = new SingleItemRequest(dog.MembershipId.Value,
                    dataTypeQualifier);

                instanceRequests.Add(dog, itemRequest);
            }

            return instanceRequests;
        }
    }
}
