/*
 * Converts a bound status or quote object to a bool: true for a recognised insurance status that
 * is neither feature-locked nor upgrade-required, or a recognised quote response that is not
 * unable-to-quote.
 */
using System;
using System.Globalization;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    public class DisplayInsurancePartnerLogoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
           // && binds tighter than ||, so each type's exclusions apply only to its own branch.
           // Null or any other type gives false.
           return value is RecognisedInsuranceStatus && value is FeatureLocked == false && value is UpgradeRequired == false ||
                   value is RecognisedQuoteResponse && value is UnableToQuote == false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
