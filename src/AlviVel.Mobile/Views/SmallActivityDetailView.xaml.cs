using AlviVel.Common.Shared.Extensions;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.ViewModels;
using Xamarin.Forms;

namespace AlviVel.Mobile.Views {
	/// <summary>
	/// Small activity detail view.
	/// </summary>
	public partial class SmallActivityDetailView : StackLayout {
		/// <summary>
		/// The activity detail image source property.
		/// </summary>
		public static readonly BindableProperty ActivityDetailImageSourceProperty =
			BindableProperty.Create(
				nameof(ActivityDetailImageSource),
				typeof(ImageSource),
				typeof(SmallActivityDetailView),
				null,
				BindingMode.OneWay,
				null,
				(bindable, oldValue, newValue) => OnDetailImageSourceChanged(bindable, (ImageSource)oldValue, (ImageSource)newValue)
			);

		/// <summary>
		/// The activity detail value property.
		/// </summary>
		public static readonly BindableProperty ActivityDetailValueProperty =
			BindableProperty.Create(
				nameof(ActivityDetailValue),
				typeof(string),
				typeof(SmallActivityDetailView),
				"",
				BindingMode.OneWay,
				null,
				(bindable, oldValue, newValue) => OnDetailValueChanged(bindable, (string)oldValue, (string)newValue)
			);

		/// <summary>
		/// The activity detail unit property.
		/// </summary>
		public static readonly BindableProperty ActivityDetailUnitProperty =
			BindableProperty.Create(
				nameof(ActivityDetailUnit),
				typeof(string),
				typeof(SmallActivityDetailView),
				"",
				BindingMode.OneWay,
				null,
				(bindable, oldValue, newValue) => OnDetailUnitChanged(bindable, (string)oldValue, (string)newValue)
			);

		/// <summary>
		/// Initializes a new instance of the <see cref="T:AlviVel.Mobile.Views.SmallActivityDetailView"/> class.
		/// </summary>
		public SmallActivityDetailView() {
			InitializeComponent();

			// Named XAML elements exist only after InitializeComponent, so the platform-specific
			// icon height must be set after it: 20 on iOS, 22 elsewhere.
			SmallActivityDetailImage.HeightRequest = PlatformHelper.IsIOS ? 20 : 22;
		}

		/// <summary>
		/// Gets or sets the activity detail image source.
		/// </summary>
		/// <value>The activity detail image source.</value>
		public ImageSource ActivityDetailImageSource {
			get { return (ImageSource)GetValue(ActivityDetailImageSourceProperty); }
			set { SetValue(ActivityDetailImageSourceProperty, value); }
		}

		static void OnDetailImageSourceChanged(BindableObject bindable, ImageSource oldValue, ImageSource newValue) {
			// The property is registered with this view as its owner type, so the bindable passed
			// in is expected to be this view.
			var smallActivityDetailView = (SmallActivityDetailView)bindable;

			// A null source is ignored, so clearing the property leaves the previously shown icon
			// in place rather than blanking it.
			if (newValue == null) {
				return;
			}

			smallActivityDetailView.SmallActivityDetailImage.Source = newValue;
		}

		/// <summary>
		/// Gets or sets the activity detail value.
		/// </summary>
		/// <value>The activity detail value.</value>
		public string ActivityDetailValue {
			get => (string)GetValue(ActivityDetailValueProperty);
			set => SetValue(ActivityDetailValueProperty, value);
		}

		static void OnDetailValueChanged(BindableObject bindable, string oldValue, string newValue) {
			var smallActivityDetailView = (SmallActivityDetailView)bindable;

			// The value is copied straight to the label; the property default is an empty string,
			// so the label starts empty until a value is bound.
			smallActivityDetailView.SmallActivityDetailValue.Text = newValue;
		}

		/// <summary>
		/// Gets or sets the activity detail unit.
		/// </summary>
		/// <value>The activity detail unit.</value>
		public string ActivityDetailUnit {
			get => (string)GetValue(ActivityDetailUnitProperty);
			set => SetValue(ActivityDetailUnitProperty, value);
		}

		static void OnDetailUnitChanged(BindableObject bindable, string oldValue, string newValue) {
			var smallActivityDetailView = (SmallActivityDetailView)bindable;

			// The unit is copied to its label in the same way as the value; each label updates
			// independently of the other.
			smallActivityDetailView.SmallActivityDetailUnit.Text = newValue;
		}
	}
}
