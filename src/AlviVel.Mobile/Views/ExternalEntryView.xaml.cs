/*
 * A Xamarin.Forms view shows a title, a value, an edit button and validation labels, all bound to
 * its own bindable properties. Setting Value shrinks and raises the title when the value is
 * non-empty, restores it when empty, and clears ErrorMessage. A non-blank ErrorMessage picks which
 * validation label is visible, based on whether Value is empty, and also shrinks the title.
 */
using System.Windows.Input;
using AlviVel.Mobile.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.Views {
	public partial class ExternalEntryView : ContentView {
		public static readonly BindableProperty EntryTappedProperty = BindableProperty.Create<ExternalEntryView, ICommand>(p => p.EntryTapped, null);
		public static readonly BindableProperty TitleProperty = BindableProperty.Create<ExternalEntryView, string>(p => p.Title, "");
		public static readonly BindableProperty ValueProperty = BindableProperty.Create<ExternalEntryView, string>(p => p.Value, "", propertyChanged: OnValueChanged);
		public static readonly BindableProperty ErrorMessageProperty = BindableProperty.Create<EntryView, string>(p => p.ErrorMessage, "", BindingMode.TwoWay, propertyChanged: OnErrorChanged);

		double _normalFontSize;

		public ExternalEntryView() {
			InitializeComponent();

			// Captured before any resizing, so every later size scales from the XAML size; with
			// 20, the validation title becomes 16 and the minimized title 14.
			_normalFontSize = TitleLabel.FontSize;

			ValidationTitleLabel.FontSize = _normalFontSize * 0.8;

			// These controls bind to this view's own properties, not to the inherited binding
			// context.
			TitleLabel.BindingContext = this;
			ValueLabel.BindingContext = this;
			EditButton.BindingContext = this;
			ValidationLabel.BindingContext = this;
			ValidationTitleLabel.BindingContext = this;
		}

		public ICommand EntryTapped {
			get { return (ICommand)GetValue(EntryTappedProperty); }
			set { SetValue(EntryTappedProperty, value); }
		}

		public string Title {
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		public string Value {
			get { return (string)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public string ErrorMessage {
			get { return (string)GetValue(ErrorMessageProperty); }
			set { SetValue(ErrorMessageProperty, value); }
		}

		static void OnValueChanged(BindableObject bindable, string oldValue, string newValue) {
			var entryview = (ExternalEntryView)bindable;
			entryview.UpdateTitle(newValue);

			// Any change to Value clears the error. A blank message leaves label visibility as it
			// was.
			entryview.ErrorMessage = "";
		}

		void UpdateTitle(string newValue) {
			if (!string.IsNullOrEmpty(newValue)) {
				MinimizeTitle();
				return;
			} 

			// A null or empty value returns the title to full size, shifted 14 units down.
			TitleLabel.FontSize = _normalFontSize;
            TitleLabel.TranslationY = 14;
		}

		static void OnErrorChanged(BindableObject bindable, string oldValue, string newValue) {
			var entryview = (ExternalEntryView)bindable;

			if (!string.IsNullOrWhiteSpace(newValue)) {
				// With no value, ValidationLabel shows. With a value, the smaller
				// ValidationTitleLabel shows instead.
				if (string.IsNullOrEmpty(entryview.Value)) {
					entryview.ValidationTitleLabel.IsVisible = false;
					entryview.ValidationLabel.IsVisible = true;
				} else {
					entryview.ValidationTitleLabel.IsVisible = true;
					entryview.ValidationLabel.IsVisible = false;
				}

				entryview.MinimizeTitle();
			}
		}

		void MinimizeTitle() {
			TitleLabel.FontSize = _normalFontSize * 0.7;
			TitleLabel.TranslationY = 2;
		}
	}
}
