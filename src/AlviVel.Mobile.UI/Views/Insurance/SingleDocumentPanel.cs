/*
 * Shows a titled panel with one tappable document row, an icon beside an orange description, or a
 * note in its place when DocumentPresent is false. All parts bind to this control's own properties
 * rather than to the binding context. A page therefore sets the title, icon, text and command on
 * the panel itself. PanelStyle is copied onto the inner panel when it changes.
 */
using System.Windows.Input;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Views.Layout;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Insurance
{
    /// <summary>
    /// A panel with one document: its title, an icon and a description, which run
    /// DocumentCommand when tapped. When the document is not available yet, a note says so.
    /// </summary>
    public class SingleDocumentPanel : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(SingleDocumentPanel), null);
        public static readonly BindableProperty IconSourceProperty = BindableProperty.Create(nameof(IconSource), typeof(ImageSource), typeof(SingleDocumentPanel), null);
        public static readonly BindableProperty DocumentDescriptionProperty = BindableProperty.Create(nameof(DocumentDescription), typeof(string), typeof(SingleDocumentPanel), null);
        public static readonly BindableProperty DocumentCommandProperty = BindableProperty.Create(nameof(DocumentCommand), typeof(ICommand), typeof(SingleDocumentPanel), null);
        /// <summary>
        /// DocumentPresent starts true, so the document row shows unless a page says otherwise.
        /// </summary>
        public static readonly BindableProperty DocumentPresentProperty = BindableProperty.Create(nameof(DocumentPresent), typeof(bool), typeof(SingleDocumentPanel), true);
        public static readonly BindableProperty PanelStyleProperty = BindableProperty.Create(
            nameof(PanelStyle), typeof(Style), typeof(SingleDocumentPanel), null,
            propertyChanged: (bindable, oldValue, newValue) => ((SingleDocumentPanel)bindable)._panel.Style = (Style)newValue);

        /// <summary>
        /// Kept so the PanelStyle change callback can restyle the panel. That callback runs only
        /// when the value changes from the null default, so the panel keeps its own style until one
        /// is set.
        /// </summary>
        private readonly PanelLayout _panel;

        public SingleDocumentPanel()
        {
            var title = new CustomLabel { FontFamily = Brand.UbuntuBold, TextColor = TextColours.NormalText };
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));

            // The icon is held to 50 by 50, and AspectFit scales the image to fit inside that
            // square without cropping.
            var icon = new Image { HeightRequest = 50, WidthRequest = 50, Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.Center };
            icon.SetBinding(Image.SourceProperty, new Binding(nameof(IconSource), source: this));

            // FillAndExpand lets the description take the width the icon leaves in the row.
            var description = new CustomLabel { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.OrangeText, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            description.SetBinding(Label.TextProperty, new Binding(nameof(DocumentDescription), source: this));

            var document = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 15, AutomationId = "Document", Children = { icon, description } };
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(DocumentCommand), source: this));
            document.GestureRecognizers.Add(tap);
            // The one recognizer sits on both the row and its description, so a tap on either runs
            // the command currently bound from DocumentCommand.
            description.GestureRecognizers.Add(tap);
            // With DocumentPresent false the row is hidden, and its tap target with it.
            document.SetBinding(IsVisibleProperty, new Binding(nameof(DocumentPresent), source: this));

            var unavailable = new CustomLabel { Text = InsuranceResources.DocumentsUnavailable, FontFamily = Brand.UbuntuRegular, TextColor = TextColours.NormalText };
            // The note binds to the same flag through InvertBooleanConverter, so the note and the
            // row swap places when DocumentPresent changes.
            unavailable.SetBinding(IsVisibleProperty, new Binding(nameof(DocumentPresent), source: this, converter: new Converters.InvertBooleanConverter()));

            _panel = new PanelLayout
            {
                Padding = new Thickness(20),
                Content = new StackLayout { Spacing = 15, Children = { title, document, unavailable } }
            };
            Content = _panel;
        }

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public ImageSource IconSource { get => (ImageSource)GetValue(IconSourceProperty); set => SetValue(IconSourceProperty, value); }
        public string DocumentDescription { get => (string)GetValue(DocumentDescriptionProperty); set => SetValue(DocumentDescriptionProperty, value); }
        public ICommand DocumentCommand { get => (ICommand)GetValue(DocumentCommandProperty); set => SetValue(DocumentCommandProperty, value); }
        public bool DocumentPresent { get => (bool)GetValue(DocumentPresentProperty); set => SetValue(DocumentPresentProperty, value); }
        public Style PanelStyle { get => (Style)GetValue(PanelStyleProperty); set => SetValue(PanelStyleProperty, value); }
    }
}
