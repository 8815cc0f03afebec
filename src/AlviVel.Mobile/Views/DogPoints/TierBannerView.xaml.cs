/*
 * Exposes a bindable Tier property of type TierViewModel on this XAML-backed banner view, with a
 * change callback that acts only on non-null values that differ from the previous one.
 */
using AlviVel.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Views.DogPoints
{
	public partial class TierBannerView
	{
		public static readonly BindableProperty TierProperty = BindableProperty.Create(
			"Tier",
			typeof(TierViewModel),
			typeof(TierBannerView),
			null,
			BindingMode.OneWay,
			null,
			OnTierPropertyChanged);

		public TierBannerView()
		{
			InitializeComponent();
		}

		public TierViewModel Tier
		{
			get { return (TierViewModel)GetValue(TierProperty); }
			set { SetValue(TierProperty, value); }
		}

		private static void OnTierPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			// Both values are typed object, so this compares references rather than calling any
			// TierViewModel Equals override.
			if (newValue == oldValue)
				return;

			if (newValue != null)
				((TierBannerView)bindable).Tier = (TierViewModel)newValue;
		}
	}
}
