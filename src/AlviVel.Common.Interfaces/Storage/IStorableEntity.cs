/*
 * Combines the storable and identifiable contracts with UTC creation, modification and storage
 * timestamps and a deleted flag.
 */
using AlviVel.Common.Time;

namespace AlviVel.Common.Interfaces.Storage
{
    public interface IStorableEntity : IStoreable, IIdentifiable
    {
        UtcTime CreatedAt { get; set; }
        UtcTime ModifiedAt { get; set; }
        UtcTime Stored { get; set; }
        bool IsDeleted { get; set; }
    }
}
