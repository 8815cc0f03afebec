/*
 * Tries a conversion and wraps the outcome in a Maybe, which may hold no value.
 */
using AlviVel.Maybe;

namespace AlviVel.Common.Serialisation
{
    public interface ITryConvert<in TIn, TReturn>
    {
        Maybe<TReturn> TryConvert(TIn input);
    }
}
