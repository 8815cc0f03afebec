/*
 * Renders the bound list of tiers as a vertical stack of rows. Each row holds a points-target
 * label above the upper-cased tier name. Rows are rebuilt only when a different, non-null list is
 * assigned.
 */
using System.Collections.Generic;
using System.Linq;
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.ViewModels;
using Xamarin.Forms;

namespace AlviVel.Mobile.Views.DogPoints {
	public partial class TierListView : StackLayout {
		public static readonly BindableProperty TiersProperty = 
			BindableProperty.Create("Tiers", typeof(List<TierViewModel>), typeof(TierListView), null, BindingMode.OneWay, null, OnTiersPropertyChanged);

		public TierListView() {
			InitializeComponent();
		}

		public List<TierViewModel> Tiers {
			get { return (List<TierViewModel>) GetValue(TiersProperty); }
			set { SetValue(TiersProperty, value); }
		}

		private static void OnTiersPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
			// Rows from an earlier list are cleared before the new list's tiers are added.
			if (newValue != oldValue && newValue != null) {
				((TierListView) bindable).TierListPlaceholder.Children.Clear();
				// Tiers with no positive target are skipped. Targets of 0, 500 and 1000 give two
				// rows.
				foreach (var tier in ((List<TierViewModel>) newValue).Where(t => t.TargetValue > 0)) {
					var tierStackLayout = new StackLayout {
						Spacing = 0,
						Margin = new Thickness(0, 8, 0, 8)
					};
					// The style is looked up by key in this view's resources. If the key does not
					// hold a Style, it becomes null.
					var tierPointsLabel = new CustomLabel {
						Style = ((TierListView)bindable).Resources["tariffTierPointsTarget"] as Style,
						Text = tier.TargetValueMessage
					};
					var tierNameLabel = new CustomLabel {
						Style = ((TierListView)bindable).Resources["tariffTierName"] as Style,
						Text = tier.Name.ToUpper()
					};
					tierStackLayout.Children.Add(tierPointsLabel);
					tierStackLayout.Children.Add(tierNameLabel);

					((TierListView) bindable).TierListPlaceholder.Children.Add(tierStackLayout);
				}
			}
		}
	}
}
