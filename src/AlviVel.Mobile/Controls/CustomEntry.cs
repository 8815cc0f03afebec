/*
 * Adds a legacy bindable Font and a Centered flag to the standard entry, each stored in its
 * BindableProperty and read or written through a property wrapper.
 */
using System;
using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    public class CustomEntry : Entry
    { 
        [Obsolete]
        public static readonly BindableProperty FontProperty = BindableProperty.Create<CustomEntry, Font>(
            p => p.Font, default(Font));
        
        [Obsolete]
        public Font Font
        {
            get => (Font)GetValue(FontProperty);
            set => SetValue(FontProperty, value);
        }

        /// <summary>
        /// Centered reads false until it is set in XAML, in code or by binding.
        /// </summary>
        public static readonly BindableProperty CenteredProperty = BindableProperty.Create<CustomEntry, bool>(
            p => p.Centered, false);

        public bool Centered
        {
            get => (bool)GetValue(CenteredProperty);
            set => SetValue(CenteredProperty, value);
        }
    }
}
