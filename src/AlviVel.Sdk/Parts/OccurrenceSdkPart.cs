/*
 * Reads the stored occurrences of one property of a parent object and returns them as a typed time
 * series, either for all time or for a UTC time range. Each public Get overload turns its parent
 * into a parent id and a TypeQualifier. The TypeQualifier chooses the table name through the
 * selector, and the query generator builds a property or range query against that table. InnerGet
 * then runs the query through the repository and casts each record's value to T. All three
 * collaborators are set once in the constructor and shared by every call.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using NullGuard;
using AlviVel.Common.Collections;
using AlviVel.Common.DataSync;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.DataSync.Storage;
using AlviVel.Common.Extensions;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Storage;
using AlviVel.Common.Storage.Table;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.Ranges;

namespace AlviVel.Sdk.Parts
{
    public class OccurrenceSdkPart :
        IOccurrenceSdkPart
    {
        /// <summary>
        /// Each record it returns holds its value as object, so InnerGet casts it to the caller's
        /// T.
        /// </summary>
        private readonly ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>> _occurrenceRepository;
        private readonly ITableQueryGenerator _queryGenerator;
        private readonly IConditionalSelector<TypeQualifier, NonEmptyString> _tableNameSelector;

        public OccurrenceSdkPart(
            ITabularRepository<IOccurrenceRecord<object>, IOccurrenceEntity, IOccurrence<object>> occurrenceRepository,
            ITableQueryGenerator queryGenerator,
            IConditionalSelector<TypeQualifier, NonEmptyString> tableNameSelector)
        {
            // A null collaborator fails here at construction rather than on the first query.
            _occurrenceRepository = occurrenceRepository ?? throw new ArgumentNullException(nameof(occurrenceRepository));
            _queryGenerator = queryGenerator ?? throw new ArgumentNullException(nameof(queryGenerator));
            _tableNameSelector = tableNameSelector ?? throw new ArgumentNullException(nameof(tableNameSelector));
        }

        /// <summary>
        /// The table is chosen from parent.GetType(), the runtime type, so a derived instance may
        /// resolve to a different table than Get&lt;T, TParent&gt; given a base type. A null result
        /// becomes an InvalidOperationException.
        /// </summary>
        public async Task<TimeSeries<T, Occurrence<T>>> Get<T>(IIdentifiable parent, PropertyName propertyName)
            => await InnerGetByProperty<T>(parent.Id, new TypeQualifier(parent.GetType()), propertyName) ??
               throw new InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Common.Collections.TimeSeries`2<T,AlviVel.Common.Support.Occurrence`1<T>>> AlviVel.Sdk.Parts.OccurrenceSdkPart::Get(AlviVel.Common.Interfaces.Storage.IIdentifiable,AlviVel.Common.DataSync.PropertyName)' is null.");

        /// <summary>
        /// TParent is used only for its type, so callers can query by id without loading the parent
        /// object.
        /// </summary>
        public async Task<TimeSeries<T, Occurrence<T>>> Get<T, TParent>(Guid parentId, PropertyName propertyName)
           where TParent : IIdentifiable
            => await InnerGetByProperty<T>(parentId, new TypeQualifier(typeof(TParent)), propertyName) ??
               throw new InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Common.Collections.TimeSeries`2<T,AlviVel.Common.Support.Occurrence`1<T>>> AlviVel.Sdk.Parts.OccurrenceSdkPart::Get(System.Guid,AlviVel.Common.DataSync.PropertyName)' is null.");

        /// <summary>
        /// Same as the first overload but narrowed to the given UTC range, which is passed on to
        /// the range query unchanged.
        /// </summary>
        public async Task<TimeSeries<T, Occurrence<T>>> Get<T>(IIdentifiable parent, UtcTimeRange range, PropertyName propertyName)
            => await InnerGetRange<T>(parent.Id, new TypeQualifier(parent.GetType()), range, propertyName) ??
               throw new InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Common.Collections.TimeSeries`2<T,AlviVel.Common.Support.Occurrence`1<T>>> AlviVel.Sdk.Parts.OccurrenceSdkPart::Get(AlviVel.Common.Interfaces.Storage.IIdentifiable,AlviVel.Common.Support.Ranges.UtcTimeRange,AlviVel.Common.DataSync.PropertyName)' is null.");


        public async Task<TimeSeries<T, Occurrence<T>>> Get<T, TParent>(Guid parentId, UtcTimeRange range, PropertyName propertyName)
           where TParent : IIdentifiable
            => await InnerGetRange<T>(parentId, new TypeQualifier(typeof(TParent)), range, propertyName) ??
               throw new InvalidOperationException("[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Common.Collections.TimeSeries`2<T,AlviVel.Common.Support.Occurrence`1<T>>> AlviVel.Sdk.Parts.OccurrenceSdkPart::Get(System.Guid,AlviVel.Common.Support.Ranges.UtcTimeRange,AlviVel.Common.DataSync.PropertyName)' is null.");

        /// <summary>
        /// The table name is resolved from the qualifier before the query is built, so every query
        /// is scoped to the parent type's table.
        /// </summary>
        private async Task<TimeSeries<T, Occurrence<T>>> InnerGetByProperty<T>(Guid parentId, TypeQualifier qualifier, PropertyName propertyName)
            => await InnerGet<T>(
                _queryGenerator.GeneratePropertyQuery(_tableNameSelector.SelectUsing(qualifier), parentId, propertyName));

        private async Task<TimeSeries<T, Occurrence<T>>> InnerGetRange<T>(Guid parentId, TypeQualifier qualifier, UtcTimeRange range, PropertyName propertyName)
            => await InnerGet<T>(
                _queryGenerator.GenerateRangeQuery(_tableNameSelector.SelectUsing(qualifier), parentId, propertyName, range));

        /// <summary>
        /// The repository query is awaited in full before the projection, and each record is
        /// converted with CastValue&lt;T&gt;, so T must match what is stored.
        /// </summary>
        private async Task<TimeSeries<T, Occurrence<T>>> InnerGet<T>(ITableQuery query)
            => new TimeSeries<T, Occurrence<T>>((await _occurrenceRepository.Where(query)).Select(o => o.CastValue<T>()));

    }
}
