using System;

namespace AlviVel.Maybe
{
    public static class MaybeBoolean
    {
        /// <summary>Something made by the factory when the condition holds, otherwise Nothing (the factory is not called).</summary>
        public static Maybe<T> Then<T>(this bool condition, Func<T> value) =>
            condition ? value().ToMaybe() : Maybe<T>.Nothing;
    }
}
