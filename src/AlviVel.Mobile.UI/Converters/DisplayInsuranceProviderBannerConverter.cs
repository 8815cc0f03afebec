/*
 * Decides, as a boxed bool, whether the insurance provider banner is shown. The result is true for
 * a recognised insurance status that is NoPolicy or Policy, or for a recognised quote response
 * other than UnableToQuote. Everything else, including null, gives false.
 */
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Converters
{
    public class DisplayInsuranceProviderBannerConverter
        : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            ((value is RecognisedInsuranceStatus && value is NoPolicy or Policy) ||
             (value is RecognisedQuoteResponse && value is not UnableToQuote));

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
