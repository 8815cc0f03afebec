/*
 * Maps a bound value to the animation file name for a badge in Xamarin.Forms bindings, with
 * BadgeAnimationLookup.GetFileNameForBadge doing the mapping.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using AlviVel.Common.Domain.Badges;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.UI.Converters
{
    /// <summary>
    /// Non-badge values pass through unchanged. The conversion is one-way.
    /// </summary>
    public class BadgeToAnimationFilenameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The type pattern also fails on null, so a null value falls through and comes back as
            // null rather than reaching the lookup.
            if (value is Badge badge)
            {
                return BadgeAnimationLookup.GetFileNameForBadge(badge);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
