/*
 * Code-behind for the find-my-dog page that keeps a bindable bottom-section height at half the
 * page height, hands the hardware back button to the page model's cancel command, and on iOS pads
 * the page using only a capped bottom safe-area inset.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using AlviVel.Mobile.UI;
using AlviVel.Xamvvm.Core;
using Xamarin.Essentials;
using AlviVel.Mobile.UI.PageModels.Dogs.Location;
using static AlviVel.Mobile.UI.Services.Helpers.BindablePropertyCreator;
using AlviVel.Mobile.UI.Services.State;
using System.Runtime.CompilerServices;
using NonEmptyString = AlviVel.Common.Support.Naming.NonEmptyString;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog;

namespace AlviVel.Mobile.UI.Pages.Dogs.Location
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindMyDogPage
    {
        /// <summary>
        /// Exposed as a bindable property so XAML layouts can bind to the computed height.
        /// </summary>
        public static BindableProperty HeightOfBottomSectionProperty = Create<FindMyDogPage, double>(self => self.HeightOfBottomSection);
        public double HeightOfBottomSection
        {
            get => (double)GetValue(HeightOfBottomSectionProperty);
            set => SetValue(HeightOfBottomSectionProperty, value);
        }

        public FindMyDogPage()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            // Recomputed on every Height change, so a page 800 units tall gives 400.
            if (propertyName == HeightProperty.PropertyName)
                HeightOfBottomSection = Height / 2;

            base.OnPropertyChanged(propertyName);
        }

        protected override bool OnBackButtonPressed()
        {
            this.ExecuteOnPageModel(pm => pm.CancelCommand.Execute(null));
            // Returning true marks the press handled, so Forms does not pop the page itself.
            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.RuntimePlatform == Device.iOS)
            {
                // Only the bottom inset is kept; a nonzero one becomes 10, so an inset of 34
                // yields padding (0, 0, 0, 10).
                var originalSafeAreaInset = On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
                originalSafeAreaInset.Left = 0;
                originalSafeAreaInset.Top = 0;
                originalSafeAreaInset.Right = 0;

                if (originalSafeAreaInset.Bottom > 0)
                    // To make more consistent with Android.
                    originalSafeAreaInset.Bottom = 10;

                Padding = originalSafeAreaInset;
            }
        }
    }
}
