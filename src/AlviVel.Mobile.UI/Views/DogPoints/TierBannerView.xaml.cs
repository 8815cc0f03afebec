/*
 * Hosts a XAML-defined banner whose content is driven by a bindable Tier view model, set by
 * bindings or code through TierProperty, whose change callback reassigns each new non-null value.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.ViewModels;

namespace AlviVel.Mobile.UI.Views.DogPoints
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TierBannerView : Xamarin.Forms.ContentView
    {
        public TierBannerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wrapper over TierProperty, so XAML bindings and code read and write one stored value.
        /// </summary>
        public TierBannerViewModel Tier
        {
            get => (TierBannerViewModel)GetValue(TierProperty);
            set => SetValue(TierProperty, value);
        }

        public static readonly BindableProperty TierProperty =
            BindableProperty.Create(nameof(Tier), typeof(TierBannerViewModel), typeof(TierBannerView), null, propertyChanged: OnTierPropertyChanged);

        /// <summary>
        /// A null new value, such as clearing Tier, is not reassigned.
        /// </summary>
        private static void OnTierPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
            if (newValue != oldValue && newValue != null) {
                ((TierBannerView)bindable).Tier = (TierBannerViewModel)newValue;
            }
        }
    }
}
