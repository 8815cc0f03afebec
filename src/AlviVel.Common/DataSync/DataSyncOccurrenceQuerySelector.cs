/*
 * Turns a DataPackage holding an OccurrenceRangeRequest into a query that returns a
 * RuntimeTypedOccurrenceSeries. The package is unpacked with the converter and deserialiser, and
 * only an OccurrenceRangeRequest is accepted. That request is passed whole to an
 * OccurrenceRangeQuery, together with the tabular repository, the type converter, the table query
 * generator and the table name selector, all taken from construction. A null package throws
 * ArgumentNullException, and any other request throws InvalidOperationException.
 */
using System;

using AlviVel.Common.CommandQuery;
using AlviVel.Common.DataSync.Storage;
using AlviVel.Common.DataSync.Queries;
using AlviVel.Common.DataSync.Requests;
using AlviVel.Common.DataTransfer;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Storage;
using AlviVel.Common.Storage.Table;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.DataSync
{
    public class DataSyncOccurrenceQuerySelector : IConditionalSelector<DataPackage, IResultQuery<RuntimeTypedOccurrenceSeries>>
    {
        private readonly ITabularReadableRepository<IOccurrenceEntity, IOccurrence<object>> _repository;
        private readonly IConvert<TypeQualifier, Type> _typeQualifierConverter;
        private readonly IDeserialise _deserialiser;
        private readonly ITableQueryGenerator _queryGenerator;
        /// <summary>
        /// Maps a TypeQualifier to a NonEmptyString table name. It is not called here; it is passed
        /// on to each range query.
        /// </summary>
        private readonly IConditionalSelector<TypeQualifier, NonEmptyString> _tableNameSelector;

        /// <summary>
        /// All five dependencies are required; each null argument throws ArgumentNullException with
        /// that parameter's name.
        /// </summary>
        public DataSyncOccurrenceQuerySelector(
            ITabularReadableRepository<IOccurrenceEntity, IOccurrence<object>> repository,
            IConvert<TypeQualifier, Type> typeQualifierConverter,
            IDeserialise deserialiser,
            ITableQueryGenerator queryGenerator,
            IConditionalSelector<TypeQualifier, NonEmptyString> tableNameSelector)
        {
            _repository = repository ?? throw new ArgumentNullException(nameof(repository));
            _typeQualifierConverter = typeQualifierConverter ?? throw new ArgumentNullException(nameof(typeQualifierConverter));
            _deserialiser = deserialiser ?? throw new ArgumentNullException(nameof(deserialiser));
            _queryGenerator = queryGenerator ?? throw new ArgumentNullException(nameof(queryGenerator));
            _tableNameSelector = tableNameSelector ?? throw new ArgumentNullException(nameof(tableNameSelector));
        }

        public IResultQuery<RuntimeTypedOccurrenceSeries> SelectUsing(DataPackage selector)
        {
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            var request = selector.Unpack(_typeQualifierConverter, _deserialiser);

            switch (request)
            {
                // The request is handed over as is, and this selector does no checks on the range
                // itself.
                case OccurrenceRangeRequest occurrenceRangeRequest:
                    return new OccurrenceRangeQuery(_repository, occurrenceRangeRequest, _typeQualifierConverter, _queryGenerator, _tableNameSelector)
                        ?? throw new InvalidOperationException("Failed to create Query.");
                // Requests of any other type, such as a SingleItemRequest, are not handled by this
                // selector.
                default:
                    throw new InvalidOperationException("Cannot select query");
            }
        }
    }
}
