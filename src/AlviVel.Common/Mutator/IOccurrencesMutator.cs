/*
 * Asynchronously mutates a syncable object. Because of contravariance, a mutator for a base type
 * can also take derived types.
 */
using AlviVel.Common.DataSync;
using System.Threading.Tasks;

namespace AlviVel.Common.Mutator
{
    public interface IOccurrencesMutator<in TSyncable>
        where TSyncable : class, ISyncable
    {
        Task Mutate(TSyncable basic);
    }
}
