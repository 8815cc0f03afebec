/*
 * Merges dictionaries into a fresh Dictionary and leaves every input untouched.
 */
using System;
using System.Collections.Generic;
using NullGuard;

namespace AlviVel.Common.Extensions
{
  public static class DictionaryExtensions
  {
    [return : AllowNull]
    public static IDictionary<TKey, TValue> MergedWith<TKey, TValue>
    (
      [AllowNull] this IDictionary<TKey, TValue> me,
      [AllowNull] params IDictionary<TKey, TValue>[] dictionaries
    )
    {
      if (me == null)
      {
        throw new ArgumentNullException(nameof(me));
      }

      if (dictionaries == null)
      {
        throw new ArgumentNullException(nameof(dictionaries));
      }

      // The copy uses the default key comparer, not the comparer of me.
      var dictionary = new Dictionary<TKey, TValue>(me);

      foreach (var kvp in dictionaries)
      {
        foreach (var item in kvp)
        {
          // Later values overwrite earlier ones: {a:1} merged with {a:2} and {a:3} gives {a:3}.
          dictionary[item.Key] = item.Value;
        }
      }

      return dictionary;
    }
  }
}
