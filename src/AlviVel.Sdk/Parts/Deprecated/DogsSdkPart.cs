/*
 * Exposes dogs to SDK callers by bridging three stores: dogs are created through a legacy adapter,
 * read from a local repository, and their property changes are kept as occurrence records. Create
 * converts Dog to DogBasic to the legacy DTO and maps the adapter's answer back the same way.
 * Reads pass every DogBasic through the injected mutators before mapping it to Dog. Update and
 * DeleteRange run inside the application context handler to obtain the current user. Each changed
 * or deleted occurrence is written to or removed from occurrence storage, then serialised into a
 * package, and the packages from one call are pushed as a single deferred group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AlviVel.Maybe;
using AlviVel.Common.Basic;
using AlviVel.Common.Collections;
using AlviVel.Common.DataSync;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.DataSync.Storage;
using AlviVel.Common.DataTransfer;
using AlviVel.Common.Domain;
using AlviVel.Common.Error;
using AlviVel.Common.Evolution;
using AlviVel.Common.Extensions;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage.Async;
using AlviVel.Common.Logging;
using AlviVel.Common.Mutator;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Error;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Storage.LiteDB;
using AlviVel.Common.Storage.Table;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Common.UpdateTracking;
using AlviVel.Sdk.Context;
using AlviVel.Sdk.Parts.Legacy;

namespace AlviVel.Sdk.Parts.Deprecated
{
    /// <summary>
    /// Dog and DogBasic are converted only through _mapper, so every public method depends on
    /// mappings between Dog, DogBasic and the legacy DTO being registered.
    /// </summary>
    [Obsolete("Use DomainSdkPart.")]
    public sealed class DogsSdkPart : SdkPart, IValvoLiodkPart<Dog>
#pragma warning restore CS1591
    {
        /// <summary>
        /// Shared by three paths: UploadOccurrences adds records, DeleteRange deletes them, and the
        /// range Get queries them.
        /// </summary>
        private readonly ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>> _occurrenceStorage;
        /// <summary>
        /// Applied in enumeration order by MutateProperties to each DogBasic before mapping, and
        /// any value their Mutate returns is discarded.
        /// </summary>
        private readonly IEnumerable<IOccurrencesMutator<DogBasic>> _mutators;
        private readonly IApplicationContextHandler _contextHandler;
        private readonly IAsyncReadableRepository<DogBasic> _dogRepository;
        private readonly ILegacySdkPart<AlviVel.Common.Legacy.DTO.Dog> _legacyAdapter;
        private readonly IClientSyncProcessor _clientSyncProcessor;
        /// <summary>
        /// Handed unchanged to every caller-supplied update operation, so all updates share this
        /// one instance.
        /// </summary>
        private readonly TrackingUpdater _trackingUpdater;
        private readonly ISerialise _serialiser;
        private readonly ITimeNow _timeNow;
        private readonly ILogger _logger;
        private readonly IMap _mapper;
        /// <summary>
        /// Read on every push, and its Data.Value is taken without a check, so credentials must
        /// already be stored before Update or DeleteRange pushes anything.
        /// </summary>
        private readonly Common.Interfaces.Storage.IStored<Common.Client.Auth.ITokenAuthCredentials> _storedAuthCredentials;

        /// <summary>
        /// Only stores its dependencies, with no null checks; a null dependency fails later, at the
        /// first call that uses it.
        /// </summary>
        internal DogsSdkPart(ILegacySdkPart<AlviVel.Common.Legacy.DTO.Dog> legacyAdapter, TrackingUpdater trackingUpdate, IClientSyncProcessor clientSyncProcessor, IMap mapper, ISerialisation serialisation, ITimeNow timeNow, ILogger logger, ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>> occurrenceStorage, IAsyncReadableRepository<DogBasic> dogBasicRepository, IEnumerable<IOccurrencesMutator<DogBasic>> mutators, IApplicationContextHandler contextHandler, Common.Interfaces.Storage.IStored<Common.Client.Auth.ITokenAuthCredentials> storedAuthCredentials)
        {
            _legacyAdapter = legacyAdapter;
            _trackingUpdater = trackingUpdate;
            _clientSyncProcessor = clientSyncProcessor;
            _mapper = mapper;
            _serialiser = serialisation;
            _timeNow = timeNow;
            _logger = logger;
            _occurrenceStorage = occurrenceStorage;
            _dogRepository = dogBasicRepository;
            _mutators = mutators;
            _contextHandler = contextHandler;
            _storedAuthCredentials = storedAuthCredentials;
        }

        public struct Error
        {
            /// <summary>
            /// Returned by Get(Guid) when the repository holds no dog with the requested id.
            /// </summary>
            public static readonly ErrorDefinition NoDogFound = E.Define("DogNotFound", "No dog found for the id provided.");
        }

        /// <summary>
        ///     Create a dog from a builder.
        /// </summary>
        /// <param name="builder"></param>
        /// <returns></returns>
        public async Task<Result<Dog>> Create(IBuilder<Dog> builder)
        {
            if (builder == null) throw new ArgumentNullException(nameof(builder));

            _logger.Log(LogEntry.Debug(this, LogData.Create($"Creating dog:", new object[] {builder})));
            // The builder is built once, and the dog goes Dog to DogBasic to legacy DTO because
            // the legacy adapter only accepts its own DTO type.
            var dog = builder.Build();
            var dogBasic = _mapper.MapTo<DogBasic>(dog);

            var dtoDog = _mapper.MapTo<AlviVel.Common.Legacy.DTO.Dog>(dogBasic);
            var createResult = await _legacyAdapter.Create(dtoDog);

            // The legacy adapter's error is passed back unchanged, and nothing is mapped.
            if (createResult.Failed)
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create("Failed to create dog:", new object[]{createResult.Error.Value})));
                return new Result<Dog>(createResult.Error.Value);
            }

            _logger.Log(LogEntry.Debug(this, LogData.Create("Dog created result:", new object[] {createResult})));

            // The adapter's returned DTO is mapped back through DogBasic, so the caller receives
            // what the legacy side returned rather than the dog it built.
            var resultDog = createResult.Data.Value;
            var resultDogBasic = _mapper.MapTo<DogBasic>(resultDog);
            return new Result<Dog>(_mapper.MapTo<Dog>(resultDogBasic));
        }

        /// <summary>
        ///     Get all userd dogs.
        /// </summary>
        /// <returns></returns>
        public async Task<Result<List<Dog>>> Get()
        {
            // The always-true predicate loads every dog the repository holds.
            var dogs = await _dogRepository.Where(dog => true);

            // Mutators for all dogs run concurrently through Task.WhenAll, and the results keep
            // the same order as dogs.
            var domainDogs = (await Task.WhenAll(dogs.Select(MutateProperties))).ToList();
            _logger.Log(LogEntry.Debug(this, LogData.Create("Converted dogs to domain objects:", new object[] {dogs})));

            return new Result<List<Dog>>(domainDogs);
        }

        /// <summary>
        ///     Get a dog by its id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<Result<Dog>> Get(Guid id)
        {
            _logger.Log(LogEntry.Debug(this, LogData.Create($"Getting dog '{id}'")));
            // The injected repository must also implement the Guid-keyed id lookup interface, or
            // this cast throws InvalidCastException.
            Maybe<DogBasic> dog = await ((IAsyncSpecifiedIdReadableRepository<Guid, DogBasic>)_dogRepository).FindById(id);
            if (!dog.HasValue) return Result<Dog>.Failure(Error.NoDogFound);

            var domainDog = await MutateProperties(dog.Value);
            _logger.Log(LogEntry.Debug(this, LogData.Create($"Mapped result to domain dog:", new object[] {domainDog})));
            return Result<Dog>.Success(domainDog);
        }

        /// <summary>
        /// Update a dog by updating its properties.
        /// </summary>
        /// <param name="initial"></param>
        /// <param name="updateOperation"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public async Task<Result<Update<Dog>>> Update(Dog initial, Func<Dog, TrackingUpdater, Result<Update<Dog>>> updateOperation, UpdateOptions options = UpdateOptions.None)
        {
            if (initial == null) throw new ArgumentNullException(nameof(initial));
            if (updateOperation == null) throw new ArgumentNullException(nameof(updateOperation));

            _logger.Log(LogEntry.Debug(this, LogData.Create("Updating dog:", new object[] {initial})));
            // The operation runs synchronously; if it fails, its result is returned as is and
            // nothing is stored, pushed or published.
            var result = updateOperation(initial, _trackingUpdater);
            if (result.Failed) return result;
            var update = result.Data.Value;
            var updatedDog = update.UpdatedValue;
            var propertyUpdates = update.PropertyUpdates;
            // Occurrences are stored and queued for sync before any notification goes out.
            await UploadOccurrences(propertyUpdates, updatedDog);

            // Notification is skipped only when options equals SuppressNotification exactly.
            if (options != UpdateOptions.SuppressNotification)
            {
                // Only the first changed property's name is published even when several changed,
                // and First cannot throw because the list type is non-empty.
                var propertyName = propertyUpdates.First().PropertyName;
                SubscriptionAggregation.Publish(updatedDog, propertyName);
            }

            return new Result<Update<Dog>>(update);
        }

        private async Task UploadOccurrences(NonEmptyReadOnlyList<PropertyUpdate> propertyUpdates, ISyncable parent)
        {
            // The context handler supplies the current user, whose Id stamps each creation record.
            await _contextHandler.Perform(async user =>
            {
                _logger.Log(LogEntry.Debug(this, LogData.Create("Processing property updates discovered:", new object[] {propertyUpdates})));
                var packages = new List<DataPackage>();
                foreach (var propertyUpdate in propertyUpdates)
                {
                    var occurrence = propertyUpdate.Occurrence;
                    var occurrenceRecord = new OccurrenceCreationRecord<object>(user.Id, parent, propertyUpdate.PropertyName, occurrence);
                    // Each record is added to local storage before its package is built.
                    await _occurrenceStorage.Add(occurrenceRecord);
                    _logger.Log(LogEntry.Debug(this, LogData.Create("Extracted occurrenceRecord:", new object[] {occurrenceRecord})));
            
                    // The package type comes from the property's own type; for example, a property
                    // of type double gives OccurrenceCreationRecord<double>, while the stored
                    // record stays OccurrenceCreationRecord<object>.
                    var occurrenceRecordType =
                        (typeof(OccurrenceCreationRecord<>)).MakeGenericType(propertyUpdate.Type);

                    packages.Add(DataPackage.Create(occurrenceRecord, _serialiser, occurrenceRecordType));
                }

                // One deferred push carries all packages from this update, with credentials read
                // once.
                await _clientSyncProcessor.PushDeferred(new DataPackageGroup(packages), user, (await _storedAuthCredentials.Get()).Data.Value);
            });
        }

        /// <summary>
        ///     Get a time series for a specified property range.
        /// </summary>
        /// <typeparam name="TRes"></typeparam>
        /// <param name="domain"></param>
        /// <param name="member"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        public async Task<Result<TimeSeries<TRes, Occurrence<TRes>>>> Get<TRes>(Dog domain,
            Expression<Func<Dog, TRes>> member, UtcTimeRange range)
        {
            if (domain == null) throw new ArgumentNullException(nameof(domain));
            if (member == null) throw new ArgumentNullException(nameof(member));
            if (range == null) throw new ArgumentNullException(nameof(range));

            // The query selects occurrences by Dog's type alias, this dog's Id, the property named
            // by the member expression, and the time range.
            var query = new LiteDbRangeQuery(new NonEmptyString(new TypeQualifier(typeof(Dog)).FullAlias), domain.Id, PropertyName.Create(member), range);
            var occurrences = await _occurrenceStorage.Where(query);

            // Each stored value is cast to TRes, and the result is always Success; no matching
            // occurrences gives an empty series.
            return Result.Success(new TimeSeries<TRes, Occurrence<TRes>>(occurrences.Select(o => o.CastValue<TRes>())));
        }

        /// <summary>
        /// Delete occurrences (which sometimes support range conditions) by the property for which they were recorded.
        /// </summary>
        /// <typeparam name="TOccurrence"></typeparam>
        /// <param name="domain"></param>
        /// <param name="member"></param>
        /// <param name="occurrences"></param>
        /// <returns></returns>
        public async Task<Result> DeleteRange<TOccurrence>(Dog domain, Expression<Func<Dog, TOccurrence>> member,
            IEnumerable<IOccurrence<TOccurrence>> occurrences)
        {
            if (domain == null) throw new ArgumentNullException(nameof(domain));
            if (member == null) throw new ArgumentNullException(nameof(member));
            if (occurrences == null) throw new ArgumentNullException(nameof(occurrences));

            var result = await _contextHandler.Perform(async user =>
            {
                var packages = new List<DataPackage>();
                // One timestamp is taken up front so every deletion record in the call shares it.
                var now = _timeNow.UtcNow;
                foreach (var occurrence in occurrences)
                {
                    var value = occurrence.Value;
                    // Each occurrence is re-wrapped as Occurrence<object> with its key and value
                    // so the record matches the object-typed storage.
                    var record = new OccurrenceDeletionRecord<object>(user, domain, PropertyName.Create(member),
                       new Occurrence<object>(occurrence.Key, value), now);
                    await _occurrenceStorage.Delete(record);

                    // The record type uses the value's runtime type, so a null Value throws
                    // NullReferenceException here, after earlier occurrences in the loop have
                    // already been deleted.
                    var recordGenericType = (typeof(OccurrenceDeletionRecord<>)).MakeGenericType(value.GetType());

                    var package = DataPackage.Create(record, _serialiser, recordGenericType);
                    packages.Add(package);
                }

                // An empty occurrences sequence pushes nothing but still returns Success.
                if (packages.Any())
                {
                    await _clientSyncProcessor.PushDeferred(new DataPackageGroup(packages), user, (await _storedAuthCredentials.Get()).Data.Value);
                }

                return Result.Success();
            });

            // Whatever the context handler returns from Perform is the method's result.
            return result;
        }

        private async Task<Dog> MutateProperties(DogBasic dog)
        {
            // Mutators are awaited one at a time, so each sees the effects of the ones before it.
            foreach (var mutator in _mutators)
            {
                await mutator.Mutate(dog);
            }

            return _mapper.MapTo<Dog>(dog);
        }
    }
}
