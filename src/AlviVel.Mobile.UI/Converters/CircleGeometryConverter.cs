/*
 * Turns a double diameter into a circle geometry that exactly fills a square of that size. Any
 * other input, including an int, yields null.
 */
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using System;
using System.Globalization;

namespace AlviVel.Mobile.UI.Converters
{
    public class CircleGeometryConverter
        : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is double diameter)
            {
                // For a diameter of 40, the centre is (20, 20) and the radius is 20, so the circle
                // spans 0 to 40 on both axes.
                double radius = (diameter / 2);
                return new EllipseGeometry(new Point(radius, radius), radius, radius);
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
