/*
 * Maps a tier Guid to the file name of its banner image through TierBannerImageLookup.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Converters
{
    public class TierToBannerImageFilenameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Guid tierGuid)
            {
                // Gives null when the lookup returns no entry. Values that are not a Guid pass
                // through unchanged.
                return TierBannerImageLookup.GetBannerImageForTierGuid(tierGuid)?.Filename;
            }

            return value;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
