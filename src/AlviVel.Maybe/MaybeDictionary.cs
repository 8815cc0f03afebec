using System.Collections.Generic;

namespace AlviVel.Maybe
{
    /// <summary>
    /// Dictionary lookups as Maybe. The <c>in</c> overload is the function form for callers that
    /// import this class with <c>using static</c>.
    /// </summary>
    public static class MaybeDictionary
    {
        /// <summary>The value stored under the key; Nothing when the key is absent or null.</summary>
        public static Maybe<TValue> Lookup<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) =>
            key != null && dictionary.TryGetValue(key, out var value) ? value.ToMaybe() : Maybe<TValue>.Nothing;

        public static Maybe<TValue> Lookup<TKey, TValue>(in IDictionary<TKey, TValue> dictionary, TKey key) =>
            dictionary.Lookup(key);
    }
}
