/*
 * Describes one styled text segment: its body, font style and decoration, plus optional colour,
 * size, automation id and command bindings. It also maps its font style to a brand font name.
 */
using AlviVel.Mobile.UI.Theme;
using AlviVel.Maybe;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls.SegmentedLabel
{
    public class SegmentDefinition
    {
        public FontStyle FontStyle { get; set; }
        public TextDecorations Decoration { get; set; }
        public string Body { get; set; }
        /// <summary>
        /// Optional settings start as Nothing rather than null, so an unset value is explicit until
        /// a caller assigns one.
        /// </summary>
        public Maybe<string> CommandBinding { get; set; } = Maybe<string>.Nothing;
        public Maybe<string> CommandParameterBinding { get; set; } = Maybe<string>.Nothing;
        public Maybe<string> Colour { get; set; } = Maybe<string>.Nothing;
        public Maybe<double> FontSize { get; set; } = Maybe<double>.Nothing;
        public Maybe<string> AutomationId { get; set; } = Maybe<string>.Nothing;

        /// <summary>
        /// Each listed style maps to its Ubuntu brand face, and any other enum value falls back to
        /// the regular face.
        /// </summary>
        public string ToFontName() =>
            FontStyle switch
            {
                FontStyle.Regular => Brand.UbuntuRegular,
                FontStyle.Bold => Brand.UbuntuBold,
                FontStyle.BoldItalic => Brand.UbuntuBoldItalic,
                FontStyle.Italic => Brand.UbuntuItalic,
                FontStyle.Light => Brand.UbuntuLight,
                FontStyle.LightItalic => Brand.UbuntuLightItalic,
                FontStyle.Medium => Brand.UbuntuMedium,
                FontStyle.MediumItalic => Brand.UbuntuMediumItalic,
                _ => Brand.UbuntuRegular
            };
    }
}
