/*
 * Typed occurrence entity whose WithDeleted returns its own type T for a given deletion flag.
 */
namespace AlviVel.Common.DataSync.Storage
{
    public interface IOccurrenceEntity<out T> : IOccurrenceEntity where T : class, IOccurrenceEntity
    {
        T WithDeleted(bool isDeleted);
    }
}
