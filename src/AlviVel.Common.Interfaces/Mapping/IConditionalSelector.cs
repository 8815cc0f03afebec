/*
 * Declares a contract that picks an output value from a given input.
 */
namespace AlviVel.Common.Interfaces.Mapping
{
    public interface IConditionalSelector<in TIn, out TOut>
    {
        TOut SelectUsing(TIn selector);
    }
}
