/*
 * Packs a list of items of any element type into one TReturn value.
 */
using System.Collections.Generic;

namespace AlviVel.Common.Packaging
{
    public interface IPack<out TReturn>
    {
        TReturn Pack<TIn>(IList<TIn> items);
    }
}
