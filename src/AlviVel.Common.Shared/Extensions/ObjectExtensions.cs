/*
 * Wraps one non-null value in a one-element sequence, list or array; each helper rejects null up
 * front.
 */
using System;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace

namespace AlviVel.Common.Shared.Extensions
{
    public static class ObjectExtensions
    {
        public static IEnumerable<T> ToSingleItemEnumerable<T>(this T obj)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            // The iterator sits in a local function so the null check runs when
            // ToSingleItemEnumerable is called, not on first enumeration.
            return SingleItem();

            IEnumerable<T> SingleItem()
            {
                yield return obj;
            }
        }

        public static List<T> ToSingleItemList<T>(this T obj)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            return new List<T> { obj };
        }

        public static T[] ToSingleItemArray<T>(this T obj)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            return new T[] { obj };
        }
    }
}
