/*
 * Declares an asynchronous check that takes a points transaction occurrence record and yields an
 * optional tier identifier.
 */
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.Domain.Life.PointsTransactions;
using AlviVel.Common.Domain.Life.Tiers;
using AlviVel.Common.Identification;
using AlviVel.Maybe;
using System.Threading.Tasks;

namespace AlviVel.Common.DataSync.Services
{
    public interface ITierChangeChecker
    {
        Task<Maybe<Id<Tier>>> CheckForTierChange(IOccurrenceRecord<PointsTransaction> occurrenceRecord);
    }
}
