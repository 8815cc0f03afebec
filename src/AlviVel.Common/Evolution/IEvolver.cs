/*
 * Tied to one ApplicationComponent; Evolve takes an evolvable, a property name and a value, and
 * returns a T.
 */
using AlviVel.Common.DataSync;
using AlviVel.Common.Shared;

namespace AlviVel.Common.Evolution
{
    public interface IEvolver
    {
        ApplicationComponent Component { get; }

        T Evolve<T, TValue>(IEvolvable<T> evolvable, PropertyName propertyName, TValue value);
    }
}
