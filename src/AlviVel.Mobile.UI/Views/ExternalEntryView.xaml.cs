/*
 * Shows a title over a value with a floating-title style: the title is shrunk and raised whenever
 * a value or an error message is present, and drawn full size lower down when the value is empty.
 * The constructor records the title's starting font size, which every later resize scales from,
 * and points the labels and button at the view's own bindable properties. Changing Value
 * repositions the title and clears ErrorMessage. A non-blank ErrorMessage chooses which validation
 * label shows and minimizes the title.
 */
using System.Windows.Input;
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Theme;

namespace AlviVel.Mobile.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExternalEntryView : ContentView
    {
        public ExternalEntryView()
        {
            InitializeComponent();

            // Read after InitializeComponent so it holds the size set in XAML. For example, a size
            // of 20 gives 16 for the validation title and 14 when minimized.
            _normalFontSize = TitleLabel.FontSize;
            ValidationTitleLabel.FontSize = _normalFontSize * 0.8;

            // Binding these children to the view itself lets their XAML bindings read Title, Value
            // and the other properties, not the page's inherited context.
            TitleLabel.BindingContext = this;
            ValueLabel.BindingContext = this;
            EditButton.BindingContext = this;
            ValidationLabel.BindingContext = this;
            ValidationTitleLabel.BindingContext = this;
        }

        public static readonly BindableProperty EntryTappedProperty = BindablePropertyCreator.Create<ExternalEntryView, ICommand>(p => p.EntryTapped, null, BindingMode.OneWay);

        public ICommand EntryTapped
        {
            get { return (ICommand)GetValue(EntryTappedProperty); }
            set { SetValue(EntryTappedProperty, value); }
        }

        public static readonly BindableProperty TitleProperty = BindablePropertyCreator.Create<ExternalEntryView, string>(p => p.Title, string.Empty, BindingMode.OneWay);
        private double _normalFontSize;

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly BindableProperty ValueProperty = BindablePropertyCreator.Create<ExternalEntryView, string>(p => p.Value, string.Empty, BindingMode.OneWay, propertyChanged: OnValueChanged);

        public string Value
        {
            get { return (string) GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public static readonly BindableProperty ErrorMessageProperty = BindablePropertyCreator.Create<ExternalEntryView, string>(
            e => e.ErrorMessage, string.Empty, BindingMode.TwoWay, propertyChanged: OnErrorChanged);

        public string ErrorMessage
        {
            get => (string) GetValue(ErrorMessageProperty);
            set => SetValue(ErrorMessageProperty, value);
        }

        private static void OnValueChanged(BindableObject bindable, string oldValue, string newValue)
        {
            var thisObject = (ExternalEntryView)bindable;
            thisObject.UpdateTitle(newValue);
            // Setting an empty error fires OnErrorChanged only if the error was not empty before.
            // A blank message changes no label visibility.
            thisObject.ErrorMessage = "";
        }
        
        private void UpdateTitle(string newValue)
        {
            // Null or empty values give the full-size title shifted 14 units down.
            if (string.IsNullOrEmpty(newValue))
            {
                TitleLabel.FontSize = _normalFontSize;
                TitleLabel.TranslationY = 14;
            }
            else
            {
                MinimizeTitle();
            }
        }
        
        private static void OnErrorChanged(BindableObject bindable, string oldValue, string newValue)
        {
            var entryView = (ExternalEntryView) bindable;

            if (!string.IsNullOrWhiteSpace(newValue))
            {
                // With no value the full validation label shows; with a value the smaller
                // validation title shows instead.
                if (string.IsNullOrEmpty(entryView.Value))
                {
                    entryView.ValidationTitleLabel.IsVisible = false;
                    entryView.ValidationLabel.IsVisible = true;
                }
                else
                {
                    entryView.ValidationTitleLabel.IsVisible = true;
                    entryView.ValidationLabel.IsVisible = false;
                }
                
                entryView.MinimizeTitle();
            }
        }
        
        /// <summary>
        /// Sets the title to 70% of its starting size and moves it up to an offset of 2.
        /// </summary>
        private void MinimizeTitle()
        {
            TitleLabel.FontSize = _normalFontSize * 0.7;
            TitleLabel.TranslationY = 2;
        }
    }
}
