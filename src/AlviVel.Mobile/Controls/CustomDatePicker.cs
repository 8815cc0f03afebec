/*
 * Adds bindable font family, font size, a legacy Font and a flag for hiding the selected text to
 * the standard date picker. Each property wrapper only reads or writes its BindableProperty, so
 * values set from XAML, from code or by binding all land in the same store.
 */
using System;
using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    public class CustomDatePicker : DatePicker
    {
        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        /// <summary>
        /// FontSizeConverter lets XAML give named sizes such as "Small" or "Large" as well as plain
        /// numbers.
        /// </summary>
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }


        [Obsolete]
        public Font Font
        {
            get => (Font)GetValue(FontProperty);
            set => SetValue(FontProperty, value);
        }

        public bool HideSelectedText
        {
            get => (bool)GetValue(HideSelectedTextProperty);
            set => SetValue(HideSelectedTextProperty, value);
        }

        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string),
            typeof(Picker), default(string));
        
        /// <summary>
        /// Defaults to -1.0 rather than a real size, so an unset font size can be told apart from
        /// any positive value.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double),
            typeof(Picker), -1.0);
        
        [Obsolete]
        public static readonly BindableProperty FontProperty = BindableProperty.Create<CustomPicker, Font>(
            p => p.Font, default(Font));

        /// <summary>
        /// HideSelectedText reads false until it is set.
        /// </summary>
        public static readonly BindableProperty HideSelectedTextProperty = BindableProperty.Create(nameof(HideSelectedText), typeof(bool),
            typeof(Picker), default(bool));
    }
}
