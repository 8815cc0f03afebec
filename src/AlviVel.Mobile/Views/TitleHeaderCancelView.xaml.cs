using AlviVel.Mobile.Controls;
using AlviVel.Mobile.ViewModels;
using Xamarin.Forms;

namespace AlviVel.Mobile.Views {
	/// <summary>
	/// Text title view with a close button on the left
	/// </summary>
	public partial class TitleHeaderCancelView : ContentView {
		/// <summary>
		/// Show using a slim header
		/// </summary>
		public static readonly BindableProperty IsSlimHeaderProperty = BindableProperty.Create(
			"IsSlimHeader",
			typeof(bool),
			typeof(TitleHeaderView),
			false,
			BindingMode.TwoWay,
			propertyChanged: OnIsSlimHeaderChanged
		);

		/// <summary>
		/// Initializes a new instance of the <see cref="T:AlviVel.Mobile.Views.TitleHeaderCancelView"/> class.
		/// </summary>
		public TitleHeaderCancelView() {
			InitializeComponent();
		}

		/// <summary>
		/// Gets or sets the IsSlimHeader property
		/// </summary>
		public bool IsSlimHeader {
			get { return (bool)GetValue(IsSlimHeaderProperty); }
			set { SetValue(IsSlimHeaderProperty, value); }
		}

		static void OnIsSlimHeaderChanged(BindableObject bindable, object oldValue, object newValue) {
			// Returns early on any non-bool value, so the inner header is only changed by a real
			// bool.
			if (!(newValue is bool)) return;

			var isSlim = (bool)newValue;

			if (!(bindable is TitleHeaderCancelView view)) return;

			// This runs only when the value changes, so the inner header keeps its own setting
			// until IsSlimHeader first differs from false.
			view.TitleHeaderView.IsSlimHeader = isSlim;
		}
	}
}
