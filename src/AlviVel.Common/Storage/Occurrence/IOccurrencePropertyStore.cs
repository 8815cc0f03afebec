/*
 * Looks up the Guid of a ClassProperty, which may be absent, and adds new property and Guid
 * pairings.
 */
using AlviVel.Common.Support;
using AlviVel.Maybe;
using System;
using System.Threading.Tasks;

namespace AlviVel.Common.Storage.Occurrence
{
    public interface IOccurrencePropertyStore
    {
        Task<Maybe<Guid>> GetId(ClassProperty property);

        Task Add(Guid id, ClassProperty property);
    }
}
