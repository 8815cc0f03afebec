/*
 * Reads the stored occurrences of one property of one parent object within a time range. Execute
 * picks the table from the parent's type qualifier and has the query generator build a range query
 * over parent id, property name and time range. It runs that query against the tabular repository
 * and pairs the rows with the runtime Type resolved from the data type qualifier. The series
 * therefore carries the type its values should be read as.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.CommandQuery;
using AlviVel.Common.DataSync.Requests;
using AlviVel.Common.DataSync.Storage;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Storage;
using AlviVel.Common.Storage.Table;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Interfaces.Mapping;

namespace AlviVel.Common.DataSync.Queries
{
    public class OccurrenceRangeQuery : IResultQuery<RuntimeTypedOccurrenceSeries>
    {
        private readonly ITabularReadableRepository<IOccurrenceEntity, IOccurrence<object>> _repository;
        private readonly OccurrenceRangeRequest _rangeRequest;
        private readonly IConvert<TypeQualifier, Type> _typeQualifierConverter;
        private readonly ITableQueryGenerator _queryGenerator;
        private readonly IConditionalSelector<TypeQualifier, NonEmptyString> _tableNameSelector;

        public OccurrenceRangeQuery(
            ITabularReadableRepository<IOccurrenceEntity, IOccurrence<object>> repository,
            OccurrenceRangeRequest rangeRequest,
            IConvert<TypeQualifier, Type> typeQualifierConverter,
            ITableQueryGenerator queryGenerator,
            IConditionalSelector<TypeQualifier, NonEmptyString> tableNameSelector)
        {
            if (repository == null) throw new ArgumentNullException(nameof(repository));
            if (rangeRequest == null) throw new ArgumentNullException(nameof(rangeRequest));
            if (typeQualifierConverter == null) throw new ArgumentNullException(nameof(typeQualifierConverter));
            if (queryGenerator == null) throw new ArgumentNullException(nameof(queryGenerator));
            if (tableNameSelector == null) throw new ArgumentNullException(nameof(tableNameSelector));

            this._repository = repository;
            this._rangeRequest = rangeRequest;
            this._typeQualifierConverter = typeQualifierConverter;
            this._queryGenerator = queryGenerator;
            this._tableNameSelector = tableNameSelector;
        }

        public async Task<QueryResult<RuntimeTypedOccurrenceSeries>> Execute()
        {
            // Two different qualifiers are used: the parent type qualifier chooses the table,
            // while the data type qualifier only sets the value type given to the series.
            var tableNameFromType = this._tableNameSelector.SelectUsing(this._rangeRequest.ParentTypeQualifier);
            // The selected name is cast to string and wrapped in a new NonEmptyString before it is
            // passed to the generator.
            var tableQuery =
                this._queryGenerator.GenerateRangeQuery(
                    new NonEmptyString((string)tableNameFromType),
                    this._rangeRequest.ParentId,
                    this._rangeRequest.PropertyName,
                    this._rangeRequest.TimeRange);

            // All rows matching the generated query are awaited in one call before any type
            // resolution happens.
            var occurrences = await this._repository.Where(tableQuery);
            // The type is resolved after the repository call, so a failing conversion surfaces
            // only after the query has already run.
            var dataType = this._typeQualifierConverter.Convert(this._rangeRequest.DataTypeQualifier);

            return QueryResult<RuntimeTypedOccurrenceSeries>.ExecutionCompleted(
                new RuntimeTypedOccurrenceSeries(occurrences, dataType))
                ?? throw new InvalidOperationException("Return value of Execute is null.");
        }
    }
}
