/*
 * Asynchronously gets the Guid of a ClassProperty as a plain value, not a Maybe.
 */
using AlviVel.Common.Support;
using System;
using System.Threading.Tasks;

namespace AlviVel.Common.Storage.Occurrence
{
    public interface IOccurrencePropertyIdRequester
    {
        Task<Guid> GetPropertyId(ClassProperty property);
    }
}
