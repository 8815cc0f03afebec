/*
 * A Grid-based XAML view that holds a factor name and a factor value as one-way string bindable
 * properties, so a parent page can bind both.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Library
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RatingFactor : Grid
	{
		public RatingFactor()
		{
			// Loads the compiled XAML for this view.
			InitializeComponent();
		}

		/// <summary>
		/// Both properties default to null.
		/// </summary>
		public static BindableProperty FactorNameProperty = Services.Helpers.BindablePropertyCreator.Create<RatingFactor, string>(self => self.FactorName, null, BindingMode.OneWay);
		public static BindableProperty FactorValueProperty = Services.Helpers.BindablePropertyCreator.Create<RatingFactor, string>(self => self.FactorValue, null, BindingMode.OneWay);

		public string FactorName
		{
			// Reads and writes go through the bindable store, not a backing field, so bound values
			// reach the property.
			get => (string) GetValue(RatingFactor.FactorNameProperty);
			set => SetValue(RatingFactor.FactorNameProperty, value);
		}

		public string FactorValue
		{
			get => (string) GetValue(RatingFactor.FactorValueProperty);
			set => SetValue(RatingFactor.FactorValueProperty, value);
		}
	}
}
