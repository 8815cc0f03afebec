/*
 * A XAML-compiled content view exposing two bindable double properties, a border thickness and an
 * image fade overlay opacity, whose wrappers store values through GetValue and SetValue.
 */
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Pack.Statistics.NewestDogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogInDistanceView : ContentView
    {
        /// <summary>
        /// Built by the project helper from a selector of the wrapper property, a default of 1 and
        /// one-way binding.
        /// </summary>
        public static BindableProperty BorderThicknessProperty
            = BindablePropertyCreator.Create<DogInDistanceView, double>(self => self.BorderThickness, 1, BindingMode.OneWay);

        public DogInDistanceView()
        {
            InitializeComponent();
        }

        public double BorderThickness
        {
            get => (double)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        /// <summary>
        /// Defaults to 0; the wrapper's cast means stored values must be doubles.
        /// </summary>
        public static BindableProperty ImageFadeOverlayOpacityProperty
            = BindablePropertyCreator.Create<DogInDistanceView, double>(self => self.ImageFadeOverlayOpacity, 0, BindingMode.OneWay);

        public double ImageFadeOverlayOpacity
        {
            get => (double)GetValue(ImageFadeOverlayOpacityProperty);
            set => SetValue(ImageFadeOverlayOpacityProperty, value);
        }
    }
}
