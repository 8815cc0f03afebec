/*
 * Shows a titled panel with two tappable documents side by side, or a note in their place when
 * DocumentsPresent is false. Every visible part binds to a property of this control rather than to
 * the binding context, so a page sets icons, texts, colours and commands on the panel itself. The
 * Document helper builds both columns the same way. For the right column it passes no heading or
 * description path, so that column shows fixed full policy wording texts while its icon and
 * command stay bindable.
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
    /// A panel with two policy documents side by side, each an icon, heading and description
    /// that runs its command when tapped. The left document is set by the page; the right one is
    /// always the full policy wording. When no documents are available yet, a note says so.
    /// </summary>
    public class DocumentsPanel : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(DocumentsPanel), null);
        /// <summary>
        /// Colours default to theme values: normal text for the title and descriptions, orange text
        /// for the document headings.
        /// </summary>
        public static readonly BindableProperty PanelTitleColorProperty = BindableProperty.Create(nameof(PanelTitleColor), typeof(Color), typeof(DocumentsPanel), TextColours.NormalText);
        public static readonly BindableProperty PanelStyleProperty = BindableProperty.Create(
            nameof(PanelStyle), typeof(Style), typeof(DocumentsPanel), null,
            propertyChanged: (bindable, oldValue, newValue) => ((DocumentsPanel)bindable)._panel.Style = (Style)newValue);
        /// <summary>
        /// DocumentsPresent starts true, so the documents show unless a page says otherwise.
        /// </summary>
        public static readonly BindableProperty DocumentsPresentProperty = BindableProperty.Create(nameof(DocumentsPresent), typeof(bool), typeof(DocumentsPanel), true);
        public static readonly BindableProperty LeftIconSourceProperty = BindableProperty.Create(nameof(LeftIconSource), typeof(ImageSource), typeof(DocumentsPanel), null);
        public static readonly BindableProperty RightIconSourceProperty = BindableProperty.Create(nameof(RightIconSource), typeof(ImageSource), typeof(DocumentsPanel), null);
        public static readonly BindableProperty LeftDocumentHeadingProperty = BindableProperty.Create(nameof(LeftDocumentHeading), typeof(string), typeof(DocumentsPanel), null);
        public static readonly BindableProperty LeftDocumentDescriptionProperty = BindableProperty.Create(nameof(LeftDocumentDescription), typeof(string), typeof(DocumentsPanel), null);
        public static readonly BindableProperty DocumentHeadingColorProperty = BindableProperty.Create(nameof(DocumentHeadingColor), typeof(Color), typeof(DocumentsPanel), TextColours.OrangeText);
        public static readonly BindableProperty DocumentDescriptionColorProperty = BindableProperty.Create(nameof(DocumentDescriptionColor), typeof(Color), typeof(DocumentsPanel), TextColours.NormalText);
        public static readonly BindableProperty LeftDocumentCommandProperty = BindableProperty.Create(nameof(LeftDocumentCommand), typeof(ICommand), typeof(DocumentsPanel), null);
        public static readonly BindableProperty RightDocumentCommandProperty = BindableProperty.Create(nameof(RightDocumentCommand), typeof(ICommand), typeof(DocumentsPanel), null);

        /// <summary>
        /// Kept as a field so the PanelStyle change callback can restyle the panel after
        /// construction.
        /// </summary>
        private readonly PanelLayout _panel;

        public DocumentsPanel()
        {
            var title = new CustomLabel { FontFamily = Brand.UbuntuBold };
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            title.SetBinding(Label.TextColorProperty, new Binding(nameof(PanelTitleColor), source: this));

            var left = Document("LeftDocument", nameof(LeftIconSource), nameof(LeftDocumentHeading), nameof(LeftDocumentDescription), nameof(LeftDocumentCommand));
            // Null heading and description paths make the right column show fixed resource texts
            // instead of bindings; only its icon and command come from this control.
            var right = Document("RightDocument", nameof(RightIconSource), null, null, nameof(RightDocumentCommand));

            // The left column goes in column 0 and the right in column 1 of one row, and
            // ColumnSpacing sets the 15-unit gap between them.
            var documents = new Grid { ColumnSpacing = 15 };
            documents.Children.Add(left, 0, 0);
            documents.Children.Add(right, 1, 0);
            // Hiding the grid hides both documents at once, icons, headings and tap targets alike.
            documents.SetBinding(IsVisibleProperty, new Binding(nameof(DocumentsPresent), source: this));

            var unavailable = new CustomLabel { Text = InsuranceResources.DocumentsUnavailable, FontFamily = Brand.UbuntuRegular, TextColor = TextColours.NormalText };
            // The note binds to the same flag through InvertBooleanConverter, so the note and the
            // documents swap places when DocumentsPresent changes.
            unavailable.SetBinding(IsVisibleProperty, new Binding(nameof(DocumentsPresent), source: this, converter: new Converters.InvertBooleanConverter()));

            _panel = new PanelLayout
            {
                Padding = new Thickness(20),
                Content = new StackLayout { Spacing = 15, Children = { title, documents, unavailable } }
            };
            Content = _panel;
        }

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public Color PanelTitleColor { get => (Color)GetValue(PanelTitleColorProperty); set => SetValue(PanelTitleColorProperty, value); }
        public Style PanelStyle { get => (Style)GetValue(PanelStyleProperty); set => SetValue(PanelStyleProperty, value); }
        public bool DocumentsPresent { get => (bool)GetValue(DocumentsPresentProperty); set => SetValue(DocumentsPresentProperty, value); }
        public ImageSource LeftIconSource { get => (ImageSource)GetValue(LeftIconSourceProperty); set => SetValue(LeftIconSourceProperty, value); }
        public ImageSource RightIconSource { get => (ImageSource)GetValue(RightIconSourceProperty); set => SetValue(RightIconSourceProperty, value); }
        public string LeftDocumentHeading { get => (string)GetValue(LeftDocumentHeadingProperty); set => SetValue(LeftDocumentHeadingProperty, value); }
        public string LeftDocumentDescription { get => (string)GetValue(LeftDocumentDescriptionProperty); set => SetValue(LeftDocumentDescriptionProperty, value); }
        public Color DocumentHeadingColor { get => (Color)GetValue(DocumentHeadingColorProperty); set => SetValue(DocumentHeadingColorProperty, value); }
        public Color DocumentDescriptionColor { get => (Color)GetValue(DocumentDescriptionColorProperty); set => SetValue(DocumentDescriptionColorProperty, value); }
        public ICommand LeftDocumentCommand { get => (ICommand)GetValue(LeftDocumentCommandProperty); set => SetValue(LeftDocumentCommandProperty, value); }
        public ICommand RightDocumentCommand { get => (ICommand)GetValue(RightDocumentCommandProperty); set => SetValue(RightDocumentCommandProperty, value); }

        /// <summary>
        /// One document; a null heading or description path means the full policy wording's text.
        /// </summary>
        private View Document(string automationId, string iconPath, string headingPath, string descriptionPath, string commandPath)
        {
            // Every binding here takes this panel as its source and uses the property name passed
            // in, so the two columns differ only in the names given. For example, the left icon
            // follows LeftIconSource and the right one follows RightIconSource.
            var icon = new Image { HeightRequest = 50, Aspect = Aspect.AspectFit };
            icon.SetBinding(Image.SourceProperty, new Binding(iconPath, source: this));

            var heading = new CustomLabel { FontFamily = Brand.UbuntuBold, HorizontalTextAlignment = TextAlignment.Center };
            // Heading and description colours are shared by both columns, so changing
            // DocumentHeadingColor recolours both headings.
            heading.SetBinding(Label.TextColorProperty, new Binding(nameof(DocumentHeadingColor), source: this));
            // A null path means fixed text: the full policy wording resource is set once here and
            // no binding is made, so later property changes leave that text alone.
            if (headingPath == null)
            {
                heading.Text = InsuranceResources.FullPolicyWordingPanelTitle;
            }
            else
            {
                heading.SetBinding(Label.TextProperty, new Binding(headingPath, source: this));
            }

            var description = new CustomLabel { FontFamily = Brand.UbuntuRegular, HorizontalTextAlignment = TextAlignment.Center };
            description.SetBinding(Label.TextColorProperty, new Binding(nameof(DocumentDescriptionColor), source: this));
            if (descriptionPath == null)
            {
                description.Text = InsuranceResources.FullPolicyWordingPanelDescription;
            }
            else
            {
                description.SetBinding(Label.TextProperty, new Binding(descriptionPath, source: this));
            }

            // The caller's automation id, LeftDocument or RightDocument, gives each column its own
            // id for UI tests.
            var document = new StackLayout { Spacing = 5, AutomationId = automationId, Children = { icon, heading, description } };
            var tap = new TapGestureRecognizer();
            // The command binding follows the named property, so a page can replace the command
            // after construction and a tap runs the new one.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: this));
            document.GestureRecognizers.Add(tap);
            // The same recognizer is attached to the column and to its heading, so a tap on either
            // runs the column's command.
            heading.GestureRecognizers.Add(tap);
            return document;
        }
    }
}
