/*
 * Parses by wrapping the text in a root element and walking the XML tree depth first. Each element
 * copies the definition it inherits and adjusts it, so nested tags build on their parents'
 * styling. Each text node becomes one segment, in document order, carrying the styling in force at
 * that point; elements add no text of their own. Format arguments are applied to each segment's
 * text separately, so a placeholder can appear in several segments. The only state shared between
 * calls is the compiled ampersand pattern.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using AlviVel.Maybe;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls.SegmentedLabel
{
    /// <summary>
    /// Reads segments from text marked up with XML elements, for example
    /// "Read our &lt;b command="OpenTermsCommand"&gt;terms&lt;/b&gt;.".
    /// Elements: b, i, bi, l, li, m, mi (font faces; b and i nest into bold italic), u
    /// (underline), s (strikethrough) and span (attributes only). Attributes on any element:
    /// command and parameter (binding paths on the label's binding context), colour (hex), size
    /// and id (automation id). Text that is not well-formed XML becomes one plain segment.
    /// </summary>
    public class XmlSegmentDefinitionParser : ISegmentDefinitionParser
    {
        /// <summary>
        /// An ampersand that does not start an entity, so plain text such as "Terms & Conditions"
        /// can sit next to markup.
        /// </summary>
        private static readonly Regex BareAmpersand = new Regex(@"&(?!(?:[A-Za-z]+|#[0-9]+|#x[0-9A-Fa-f]+);)");

        public IEnumerable<SegmentDefinition> Parse(string segmentedString, params object[] formatArgs)
        {
            // Null or empty input gives no segments, and formatArgs are ignored.
            if (string.IsNullOrEmpty(segmentedString))
            {
                return Enumerable.Empty<SegmentDefinition>();
            }

            var segments = new List<SegmentDefinition>();
            XElement root;
            try
            {
                // The added root lets bare text and several top-level elements parse as one
                // document. Escaping bare ampersands first keeps "Terms & Conditions" from
                // failing, while "&amp;" is left as it is. PreserveWhitespace keeps
                // whitespace-only text between elements, such as the space in "<b>a</b> <i>b</i>",
                // which would otherwise be dropped.
                root = XElement.Parse("<root>" + BareAmpersand.Replace(segmentedString, "&amp;") + "</root>", LoadOptions.PreserveWhitespace);
            }
            catch (XmlException)
            {
                // The fallback segment keeps the whole original text, tags included, and is still
                // formatted.
                segments.Add(new SegmentDefinition { FontStyle = FontStyle.Regular, Decoration = TextDecorations.None, Body = segmentedString });
                return Format(segments, formatArgs);
            }

            AddSegments(root, new SegmentDefinition { FontStyle = FontStyle.Regular, Decoration = TextDecorations.None }, segments);
            return Format(segments, formatArgs);
        }

        private static void AddSegments(XElement element, SegmentDefinition inherited, List<SegmentDefinition> segments)
        {
            // Only text nodes, CDATA included, produce segments; other node kinds such as comments
            // match no case and are skipped.
            foreach (var node in element.Nodes())
            {
                switch (node)
                {
                    case XText text:
                        segments.Add(Copy(inherited, text.Value));
                        break;
                    case XElement child:
                        AddSegments(child, Apply(child, inherited), segments);
                        break;
                }
            }
        }

        private static SegmentDefinition Apply(XElement element, SegmentDefinition inherited)
        {
            var definition = Copy(inherited, null);
            // Element names are matched case-insensitively. Any other name, span included, changes
            // no style but still applies its attributes.
            switch (element.Name.LocalName.ToLowerInvariant())
            {
                case "b":
                    // b on italic gives BoldItalic; on any other face, light and medium included,
                    // it gives plain Bold.
                    definition.FontStyle = definition.FontStyle == FontStyle.Italic ? FontStyle.BoldItalic : FontStyle.Bold;
                    break;
                case "i":
                    // i adds italic to bold, light or medium. A face that is already italic, such
                    // as BoldItalic, matches none of these and becomes plain Italic.
                    definition.FontStyle = definition.FontStyle == FontStyle.Bold ? FontStyle.BoldItalic
                        : definition.FontStyle == FontStyle.Light ? FontStyle.LightItalic
                        : definition.FontStyle == FontStyle.Medium ? FontStyle.MediumItalic
                        : FontStyle.Italic;
                    break;
                case "bi":
                    definition.FontStyle = FontStyle.BoldItalic;
                    break;
                case "l":
                    definition.FontStyle = FontStyle.Light;
                    break;
                case "li":
                    definition.FontStyle = FontStyle.LightItalic;
                    break;
                case "m":
                    definition.FontStyle = FontStyle.Medium;
                    break;
                case "mi":
                    definition.FontStyle = FontStyle.MediumItalic;
                    break;
                case "u":
                    // Decorations are flags, so nested u and s combine into underline plus
                    // strikethrough.
                    definition.Decoration |= TextDecorations.Underline;
                    break;
                case "s":
                    definition.Decoration |= TextDecorations.Strikethrough;
                    break;
            }

            // Attributes override the inherited values. When both spellings of colour appear on
            // one element, the later one wins.
            foreach (var attribute in element.Attributes())
            {
                var value = attribute.Value;
                switch (attribute.Name.LocalName.ToLowerInvariant())
                {
                    case "command":
                        definition.CommandBinding = value;
                        break;
                    case "parameter":
                        definition.CommandParameterBinding = value;
                        break;
                    case "colour":
                    case "color":
                        definition.Colour = value;
                        break;
                    case "size":
                        // Parsed with the invariant culture, so "14.5" means fourteen and a half
                        // in every locale. A non-numeric size throws FormatException out of Parse,
                        // since only XmlException is caught.
                        definition.FontSize = double.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "id":
                        definition.AutomationId = value;
                        break;
                }
            }

            return definition;
        }

        /// <summary>
        /// Every segment and every child gets its own copy, so a change never reaches the parent's
        /// definition or a sibling's.
        /// </summary>
        private static SegmentDefinition Copy(SegmentDefinition source, string body) =>
            new SegmentDefinition
            {
                FontStyle = source.FontStyle,
                Decoration = source.Decoration,
                Body = body,
                CommandBinding = source.CommandBinding,
                CommandParameterBinding = source.CommandParameterBinding,
                Colour = source.Colour,
                FontSize = source.FontSize,
                AutomationId = source.AutomationId
            };

        private static IEnumerable<SegmentDefinition> Format(List<SegmentDefinition> segments, object[] formatArgs)
        {
            // With no arguments the text is left as it is, so literal braces survive. With
            // arguments, each body goes through string.Format in the current culture: "{0} walks"
            // with 3 gives "3 walks", a literal brace must be written "{{", and an index beyond
            // the arguments throws.
            if (formatArgs != null && formatArgs.Length > 0)
            {
                foreach (var segment in segments)
                {
                    segment.Body = string.Format(CultureInfo.CurrentCulture, segment.Body, formatArgs);
                }
            }

            return segments;
        }
    }
}
