/*
 * Builds the app's shared Xamarin.Forms resource dictionary in its constructor. Converters go in
 * first, then six dictionaries are merged, then the page styles are built in code. Every style
 * comes from one generic helper that turns (property, value) pairs into setters, and label styles
 * go through a four-setter shorthand. Pages look each style up by its string key.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Theme.Library;
using AlviVel.Mobile.UI.Views.Layout;
using Xamarin.Forms;
using Brand = AlviVel.Mobile.UI.Theme.Brand;
using Colours = AlviVel.Mobile.UI.Theme.Colours;
using TextColours = AlviVel.Mobile.UI.Theme.TextColours;

namespace AlviVel.Mobile.UI
{
    /// <summary>
    /// The application-wide resources: converters, typography, styles, buttons, blocks and
    /// modal styles, merged in that order so that later dictionaries can rely on earlier ones,
    /// plus the named styles that pages use but no dictionary defines.
    /// </summary>
    public class SharedResources : ResourceDictionary
    {
        public SharedResources()
        {
            // Held directly, not merged, so Application.Current.Resources[key] finds a converter.
            foreach (var converter in new Converters.Converters()) Add(converter.Key, converter.Value);
            MergedDictionaries.Add(new Typography());
            MergedDictionaries.Add(new Styles());
            MergedDictionaries.Add(new Theme.Library.Button());
            MergedDictionaries.Add(new Block());
            MergedDictionaries.Add(new Modal());
            MergedDictionaries.Add(new ModalStyles());

            // Page styles are added last and go into this dictionary's own entries, next to the
            // converters. Repeating a key among those own entries makes Add throw, so every
            // converter key and style name here must be distinct.
            AddPageStyles();
        }

        private void AddPageStyles()
        {
            // Zero row and column spacing lets adjacent grid cells touch with no gap.
            Add("mainGrid", Style<Grid>(
                (Grid.RowSpacingProperty, 0d),
                (Grid.ColumnSpacingProperty, 0d)));

            Add("primaryInner", Style<ListView>(
                (VisualElement.BackgroundColorProperty, Color.Transparent),
                (ListView.SeparatorVisibilityProperty, SeparatorVisibility.None)));

            // Corner radii are written as floats (10f) because Frame.CornerRadius is a float
            // property; padding and heights elsewhere are doubles to match their properties.
            Add("InsurancePanel", Style<PanelLayout>(
                (View.VerticalOptionsProperty, LayoutOptions.Start),
                (VisualElement.BackgroundColorProperty, Colours.White),
                (Layout.PaddingProperty, new Thickness(20)),
                (Frame.CornerRadiusProperty, 10f),
                (Frame.HasShadowProperty, false),
                (Layout.IsClippedToBoundsProperty, true),
                (Frame.BorderColorProperty, Brand.LightGrey)));

            // No corner radius, zero padding and a transparent border, so the panel adds no
            // visible edge or inset around its content.
            Add("TransparentPanel", Style<PanelLayout>(
                (View.VerticalOptionsProperty, LayoutOptions.Start),
                (VisualElement.BackgroundColorProperty, Color.Transparent),
                (Layout.PaddingProperty, new Thickness(0)),
                (Frame.HasShadowProperty, false),
                (Frame.BorderColorProperty, Color.Transparent)));

            Add("whiteRoundedFrame", Style<Frame>(
                (VisualElement.BackgroundColorProperty, Colours.White),
                (Frame.CornerRadiusProperty, 10f),
                (Frame.HasShadowProperty, false),
                (Frame.BorderColorProperty, Colours.White)));

            // A radius of 22 gives fully rounded ends to a frame up to 44 units tall.
            Add("outlineButtonFrame", Style<Frame>(
                (Frame.CornerRadiusProperty, 22f),
                (Frame.HasShadowProperty, false),
                (Layout.PaddingProperty, new Thickness(10)),
                (Frame.BorderColorProperty, Brand.PrimaryButton)));

            // These label styles differ only in font, size, colour and alignment, so LabelStyle
            // supplies the same four setters for each.
            Add("outlineButtonFrameLabel", LabelStyle(Brand.UbuntuRegular, 16d, Brand.PrimaryButton, TextAlignment.Center));
            Add("InsurancePanelTitle", LabelStyle(Brand.UbuntuBold, 18d, TextColours.NormalText, TextAlignment.Start));
            Add("InsuranceDisclaimer", LabelStyle(Brand.UbuntuRegular, 12d, TextColours.NormalText, TextAlignment.Start));
            Add("DescriptionLabelStyle", LabelStyle(Brand.UbuntuRegular, 16d, TextColours.ReversedNormalText, TextAlignment.Center));
            Add("bodyConditionTitle", LabelStyle(Brand.UbuntuBold, 22d, TextColours.ReversedNormalText, TextAlignment.Center));
            Add("bodyConditionContentText", LabelStyle(Brand.UbuntuRegular, 16d, TextColours.ReversedNormalText, TextAlignment.Center));
            Add("pointsSmallPrint", LabelStyle(Brand.UbuntuRegular, 11d, TextColours.NormalText, TextAlignment.Center));
            Add("FetchOverayDisplayedPoints", LabelStyle(Brand.UbuntuBold, 44d, TextColours.ReversedNormalText, TextAlignment.Center));
            Add("FetchOverlayPointsText", LabelStyle(Brand.UbuntuRegular, 16d, TextColours.ReversedNormalText, TextAlignment.Center));

            // Span gets its own style with Span's own font and colour properties, because the
            // label styles target Label.
            Add("bodyConditionContentFormattedText", Style<Span>(
                (Span.FontFamilyProperty, Brand.UbuntuRegular),
                (Span.FontSizeProperty, 16d),
                (Span.TextColorProperty, TextColours.ReversedNormalText)));

            // Button properties are written with the full Xamarin.Forms name because the
            // Theme.Library namespace in scope also has a Button type, the one merged above.
            Add("ToggleButton", Style<ToggleButton>(
                (Xamarin.Forms.Button.FontFamilyProperty, Brand.UbuntuRegular),
                (Xamarin.Forms.Button.TextColorProperty, Colours.White),
                (VisualElement.BackgroundColorProperty, Colours.PPOrange),
                (Xamarin.Forms.Button.BorderColorProperty, Colours.White),
                (Xamarin.Forms.Button.BorderWidthProperty, 1d),
                (VisualElement.HeightRequestProperty, 38d)));
        }

        /// <summary>
        /// Shorthand for Label styles: font family, size, text colour and horizontal text
        /// alignment, in that order.
        /// </summary>
        private static Style LabelStyle(string fontFamily, double fontSize, Color textColor, TextAlignment alignment) =>
            Style<Label>(
                (Label.FontFamilyProperty, fontFamily),
                (Label.FontSizeProperty, fontSize),
                (Label.TextColorProperty, textColor),
                (Label.HorizontalTextAlignmentProperty, alignment));

        /// <summary>
        /// Each pair becomes one Setter, in the order given. Because ApplyToDerivedTypes is set, a
        /// subclass of T can take the style too; for example, a control derived from ToggleButton
        /// can use the ToggleButton style.
        /// </summary>
        private static Style Style<T>(params (BindableProperty property, object value)[] setters)
        {
            var style = new Style(typeof(T)) { ApplyToDerivedTypes = true };
            foreach (var (property, value) in setters)
            {
                style.Setters.Add(new Setter { Property = property, Value = value });
            }

            return style;
        }
    }
}
