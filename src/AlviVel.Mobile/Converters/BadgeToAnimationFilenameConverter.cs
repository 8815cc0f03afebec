/*
 * Converts a bound Badge into the animation file name that BadgeAnimationLookup returns for it,
 * for use in one-way bindings.
 */
using System;
using Xamarin.Forms;
using System.Globalization;
using AlviVel.Mobile.Models;
using AlviVel.Common.Domain.Badges;

namespace AlviVel.Mobile.Converters
{
    public class BadgeToAnimationFilenameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Badge badge)
            {
                return BadgeAnimationLookup.GetFileNameForBadge(badge);
            }
            else
            {
                // Values that are not a Badge, including null, pass through unchanged.
                return value;
            }
        }

        /// <summary>
        /// Only the forward direction is supported, so a two-way binding that writes back throws
        /// here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
