/*
 * Types with an optional Evolved timestamp that can create their own evolution builder.
 */
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Maybe;

namespace AlviVel.Common.Evolution
{
    public interface IEvolvable<T>
    {
        Maybe<ITraceableTimestamp> Evolved { get; }

        IEvolutionBuilder<T> CreateBuilder();
    }
}
