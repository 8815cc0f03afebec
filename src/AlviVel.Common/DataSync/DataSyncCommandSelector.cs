/*
 * Turns an incoming DataPackage into a command that applies the record it carries. The package is
 * unpacked into a record object with the type converter and deserialiser, and the record's runtime
 * type decides which command is built. Occurrence creations and plain occurrence records both
 * become a store command backed by the occurrence record storage service. Deletions become a
 * deletion command that is given the occurrence repository, the archive repository and the query
 * generator. BasicObject records become a create command. Each selection is logged at debug level,
 * and a record of any other type is logged and raised as an InvalidOperationException.
 */
using System;
using AlviVel.Common.CommandQuery;
using AlviVel.Common.DataTransfer;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Storage;
using AlviVel.Common.Storage.Occurrence;
using AlviVel.Common.Storage.Table;
using AlviVel.Common.DataSync.Commands;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.DataSync.Storage;

namespace AlviVel.Common.DataSync
{
    /// <summary>
    /// Selector for mapping <see cref="DataPackage"/> instances to a <see cref="IResultCommand" />
    /// </summary>
    public class DataSyncCommandSelector : IConditionalSelector<DataPackage, IResultCommand>
    {
        /// <summary>
        /// Passed with _deserialiser to DataPackage.Unpack, which yields the record that
        /// SelectUsing dispatches on.
        /// </summary>
        private readonly IConvert<TypeQualifier, Type> _typeQualifierConverter;
        private readonly IRepositorySelector _repositorySelector;
        private readonly IDeserialise _deserialiser;
        private readonly ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, Support.IOccurrence<object>> _occurrenceRepository;
        private readonly Interfaces.Storage.Async.IAsyncWritableRepository<IOccurrenceRecord<object>> _archiveRepository;
        private readonly ILogger _logger;
        private readonly ITableQueryGenerator _queryGenerator;
        private readonly IOccurrenceLastUpdatedService _occurrenceLastUpdatedService;
        private readonly IOccurrenceRecordStorageService _occurrenceRecordStorageService;
        private readonly Interfaces.Storage.IUserDogService _userDogService;

        /// <summary>
        /// Every dependency is mandatory: a null argument throws ArgumentNullException naming that
        /// parameter, so a selector never holds a missing collaborator.
        /// </summary>
        public DataSyncCommandSelector(
            IConvert<TypeQualifier, Type> typeQualifierConverter,
            IRepositorySelector repositorySelector,
            IDeserialise deserialiser,
            ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, Support.IOccurrence<object>> occurrenceRepository,
            Interfaces.Storage.Async.IAsyncWritableRepository<IOccurrenceRecord<object>> archiveRepository,
            ILogger logger,
            ITableQueryGenerator queryGenerator,
            IOccurrenceLastUpdatedService occurrenceLastUpdatedService,
            IOccurrenceRecordStorageService occurrenceRecordStorageService,
            Interfaces.Storage.IUserDogService userDogService)
        {
            _typeQualifierConverter = typeQualifierConverter ?? throw new ArgumentNullException(nameof(typeQualifierConverter));
            _repositorySelector = repositorySelector ?? throw new ArgumentNullException(nameof(repositorySelector));
            _deserialiser = deserialiser ?? throw new ArgumentNullException(nameof(deserialiser));
            _occurrenceRepository = occurrenceRepository ?? throw new ArgumentNullException(nameof(occurrenceRepository));
            _archiveRepository = archiveRepository ?? throw new ArgumentNullException(nameof(archiveRepository));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _queryGenerator = queryGenerator ?? throw new ArgumentNullException(nameof(queryGenerator));
            _occurrenceLastUpdatedService = occurrenceLastUpdatedService ?? throw new ArgumentNullException(nameof(occurrenceLastUpdatedService));
            _occurrenceRecordStorageService = occurrenceRecordStorageService ?? throw new ArgumentNullException(nameof(occurrenceRecordStorageService));
            _userDogService = userDogService ?? throw new ArgumentNullException(nameof(userDogService));
        }

        public IResultCommand SelectUsing(DataPackage selector)
        {
            // A null package is rejected before any unpacking or logging happens.
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            var record = selector.Unpack(_typeQualifierConverter, _deserialiser);

            // Patterns are tested top to bottom, so a record matching more than one interface
            // takes the first case listed. The creation and deletion cases sit ahead of the
            // general occurrence record case.
            switch (record)
            {
                case IOccurrenceCreationRecord<object> creation:
                    _logger.Log(LogEntry.Debug(this, LogData.Create("Selecting ParameterlessOccurrenceStoreCommand", selector)));
                    return CreateParameterlessOccurrenceStoreCommand(creation)
                        ?? throw new InvalidOperationException("Failed to create Command.");

                case IOccurrenceDeletionRecord<object> deletion:
                    _logger.Log(LogEntry.Debug(this, LogData.Create("Selecting OccurrenceDeletionCommand", selector)));
                    // The deletion command takes a sequence, so the single record is wrapped with
                    // ToSingleItemEnumerable. The command receives the archive repository as well
                    // as the occurrence repository.
                    return new OccurrenceDeletionCommand(deletion.ToSingleItemEnumerable(), _occurrenceRepository, _archiveRepository, _logger, _queryGenerator)
                        ?? throw new InvalidOperationException("Failed to create Command.");

                case IOccurrenceRecord<object> occurrenceRecord:
                    _logger.Log(LogEntry.Debug(this, LogData.Create("Selecting ParameterlessOccurrenceStoreCommand", selector)));
                    return CreateParameterlessOccurrenceStoreCommand(occurrenceRecord)
                        ?? throw new InvalidOperationException("Failed to create Command.");

                // BasicObject records go to a create command that is given the repository selector
                // and the occurrence record storage service.
                case IRecord<Basic.BasicObject> basicObjectRecord:
                    _logger.Log(LogEntry.Debug(this, LogData.Create("Selecting BasicObjectCreateCommand", selector)));
                    return new BasicObjectCreateCommand(basicObjectRecord, _repositorySelector, _logger, _occurrenceRecordStorageService)
                        ?? throw new InvalidOperationException("Failed to create Command.");
            }

            // Reached only when no case matched. Log.ReturnException receives the message, which
            // names the record's runtime type, an exception factory and the package as context,
            // and the exception it returns is thrown here.
            throw Log.ReturnException<InvalidOperationException>(this, _logger,
                $"A command cannot be selected for the passed type - {record.GetType()}",
                (m) => new InvalidOperationException(m),
                selector);
        }

        /// <summary>
        /// Shared by the creation case and the general occurrence case. It wraps the one record in
        /// a single-item sequence for the store command, which receives only the storage service.
        /// </summary>
        private ParameterlessOccurrenceStoreCommand CreateParameterlessOccurrenceStoreCommand(IOccurrenceRecord<object> occurrenceRecord)
        {
            return new ParameterlessOccurrenceStoreCommand(
                occurrenceRecord.ToSingleItemEnumerable(),
                _occurrenceRecordStorageService);
        }
    }
}
