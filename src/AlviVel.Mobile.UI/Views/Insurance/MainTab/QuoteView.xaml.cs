/*
 * A quote card view whose header and border colours are one-way bindable properties, so a parent
 * page or template can theme it through bindings once the constructor has built the XAML layout.
 */
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Insurance.MainTab {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class QuoteView : ContentView {
        /// <summary>
        /// Backs PolicyHeaderColour despite the Theme name; the lambda ties it to that property.
        /// </summary>
        public static readonly BindableProperty PolicyThemeColourProperty = BindablePropertyCreator.Create<QuoteView, Color> (self => self.PolicyHeaderColour, default (Color), BindingMode.OneWay);

        public static readonly BindableProperty PolicyBorderColourProperty = BindablePropertyCreator.Create<QuoteView, Color> (self => self.PolicyBorderColour, default (Color), BindingMode.OneWay);

        public QuoteView () {
            InitializeComponent ();
        }

        /// <summary>
        /// Getter and setter go through GetValue and SetValue, so values from bindings or styles
        /// show up here.
        /// </summary>
        public Color PolicyHeaderColour {
            get => (Color)GetValue (PolicyThemeColourProperty);
            set => SetValue (PolicyThemeColourProperty, value);
        }

        public Color PolicyBorderColour {
            get => (Color)GetValue (PolicyBorderColourProperty);
            set => SetValue (PolicyBorderColourProperty, value);
        }
    }
}
