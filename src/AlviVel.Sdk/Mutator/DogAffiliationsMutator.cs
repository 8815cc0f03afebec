/*
 * Occurrence-based mutator for DogBasic, configured with a table name, property name, occurrence
 * repository and query factory, all handed to the base class. Its Mutate populates nothing: for
 * any non-null dog it throws NotSupportedException.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Basic;
using AlviVel.Common.DataSync;
using AlviVel.Common.DataSync.Storage;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.Mutator;
using AlviVel.Common.Storage;
using AlviVel.Common.Storage.Table;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Sdk.Mutator
{

    public class DogAffiliationsMutator : OccurrencesMutator<DogBasic>
    {
        public DogAffiliationsMutator(NonEmptyString tableName, PropertyName propertyName, ITabularReadableRepository<IOccurrenceEntity, IOccurrence<object>> occurrenceRepository, Func<NonEmptyString,Guid,PropertyName,ITableQuery> queryCreator) : base(tableName, propertyName, occurrenceRepository, queryCreator)
        {
            // The base constructor runs before these checks, so it receives the arguments first. A
            // null argument still aborts construction with an ArgumentNullException naming the
            // parameter.
            if(tableName == null)
                throw new ArgumentNullException(nameof(tableName));
            if(propertyName == null)
                throw new ArgumentNullException(nameof(propertyName));
            if(occurrenceRepository == null)
                throw new ArgumentNullException(nameof(occurrenceRepository));
            if(queryCreator == null)
                throw new ArgumentNullException(nameof(queryCreator));
        }

        public override Task Mutate(DogBasic basic)
        {
            // Null is reported before NotSupportedException, so callers can tell a bad argument
            // from the unsupported operation.
            if(basic == null)
                throw new ArgumentNullException(nameof(basic));
            throw new NotSupportedException();
        }
    }
}
