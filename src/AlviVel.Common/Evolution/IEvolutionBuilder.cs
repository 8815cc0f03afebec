/*
 * Extends IBuilder<T>; Copy and WithEvolved both return the builder, so the calls can be chained.
 */
using AlviVel.Common.Interfaces.Timestamp;

namespace AlviVel.Common.Evolution
{
    public interface IEvolutionBuilder<T> : IBuilder<T>
    {
        IEvolutionBuilder<T> Copy(T evolvable);

        IEvolutionBuilder<T> WithEvolved(ITraceableTimestamp evolved);
    }
}
