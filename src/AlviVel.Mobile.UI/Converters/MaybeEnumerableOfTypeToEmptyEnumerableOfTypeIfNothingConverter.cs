/*
 * Binding converter that always gives item layouts a sequence of T, never null, by unwrapping
 * maybe lists and replacing anything else with an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AlviVel.Maybe;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// Unwraps a maybe list, giving an empty list for Nothing, so item layouts can bind to it.
    /// </summary>
    public class MaybeEnumerableOfTypeToEmptyEnumerableOfTypeIfNothingConverter<T> : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case Maybe<List<T>> maybeList:
                    return maybeList.HasValue ? maybeList.Value : Enumerable.Empty<T>();
                case Maybe<IEnumerable<T>> maybeEnumerable:
                    return maybeEnumerable.HasValue ? maybeEnumerable.Value : Enumerable.Empty<T>();
                // A plain sequence of T, such as a List<T>, passes through unchanged.
                case IEnumerable<T> enumerable:
                    return enumerable;
                default:
                    // Null, or a sequence of another element type, such as a List<string> when T
                    // is int, gives an empty sequence.
                    return Enumerable.Empty<T>();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
