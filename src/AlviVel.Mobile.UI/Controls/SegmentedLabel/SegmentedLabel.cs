/*
 * Turns one of three text sources into the label's content and rebuilds it from scratch whenever a
 * source property, the font size or the text colour changes. Rebuild takes explicit segments
 * first; otherwise it parses a template that ResolveTemplate reads from SegmentedString or from
 * the localisation service. One unstyled segment is written straight to Text. Anything richer
 * becomes a FormattedString of spans, and each span takes the label's font, colour and size
 * wherever its segment sets none. Because spans copy FontSize and TextColor when they are built,
 * those two properties are watched so the spans stay in step.
 */
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Enums;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Interfaces.Connections.Localize;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls.SegmentedLabel
{
    /// <summary>
    /// A label whose text is made of differently styled segments. The segments come from
    /// Segments if set, otherwise from parsing SegmentedString, otherwise from parsing the
    /// localised text named by TranslationKey ("File.Key"). A key ending in "Male" switches to
    /// its "Female" twin when Gender is Female. FormatStringArgs fill the {0}, {1}, ...
    /// placeholders. A segment with a command binding becomes tappable.
    /// </summary>
    public class SegmentedLabel : Label
    {
        /// <summary>
        /// Only a trailing suffix is swapped. For a female Gender, "Intro.HelloMale" becomes
        /// "Intro.HelloFemale", and a key without the suffix is used unchanged.
        /// </summary>
        private const string MaleSuffix = "Male";
        private const string FemaleSuffix = "Female";

        /// <summary>
        /// All labels share one instance. Parse builds a fresh list on every call, so nothing
        /// carries over between labels.
        /// </summary>
        private static readonly ISegmentDefinitionParser Parser = new XmlSegmentDefinitionParser();

        public static readonly BindableProperty SegmentedStringProperty = BindableProperty.Create(
            nameof(SegmentedString),
            typeof(string),
            typeof(SegmentedLabel),
            null,
            propertyChanged: OnSourceChanged);

        public static readonly BindableProperty FormatStringArgsProperty = BindableProperty.Create(
            nameof(FormatStringArgs),
            typeof(List<object>),
            typeof(SegmentedLabel),
            null,
            propertyChanged: OnSourceChanged);

        public static readonly BindableProperty TranslationKeyProperty = BindableProperty.Create(
            nameof(TranslationKey),
            typeof(string),
            typeof(SegmentedLabel),
            null,
            propertyChanged: OnSourceChanged);

        public static readonly BindableProperty GenderProperty = BindableProperty.Create(
            nameof(Gender),
            typeof(Gender),
            typeof(SegmentedLabel),
            Gender.Male,
            propertyChanged: OnSourceChanged);

        public static readonly BindableProperty SegmentsProperty = BindableProperty.Create(
            nameof(Segments),
            typeof(List<SegmentDefinition>),
            typeof(SegmentedLabel),
            null,
            propertyChanged: OnSourceChanged);

        public string SegmentedString
        {
            get => (string)GetValue(SegmentedStringProperty);
            set => SetValue(SegmentedStringProperty, value);
        }

        public List<object> FormatStringArgs
        {
            get => (List<object>)GetValue(FormatStringArgsProperty);
            set => SetValue(FormatStringArgsProperty, value);
        }

        public string TranslationKey
        {
            get => (string)GetValue(TranslationKeyProperty);
            set => SetValue(TranslationKeyProperty, value);
        }

        public Gender Gender
        {
            get => (Gender)GetValue(GenderProperty);
            set => SetValue(GenderProperty, value);
        }

        public List<SegmentDefinition> Segments
        {
            get => (List<SegmentDefinition>)GetValue(SegmentsProperty);
            set => SetValue(SegmentsProperty, value);
        }

        /// <summary>
        /// All five source properties share this callback, so changing Gender or FormatStringArgs
        /// also reparses. It fires only when a property is set to a new value, so assigning a new
        /// list triggers it but adding items to the current list does not.
        /// </summary>
        private static void OnSourceChanged(BindableObject bindable, object oldValue, object newValue) =>
            ((SegmentedLabel)bindable).Rebuild();

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // The segment fonts are the brand faces; other properties keep the label's own
            // values, so a segment without a size or colour follows the label's style.
            if (propertyName == FontSizeProperty.PropertyName || propertyName == TextColorProperty.PropertyName)
            {
                Rebuild();
            }
        }

        private void Rebuild()
        {
            // With no source set, the label keeps whatever Text it was given directly.
            if (Segments == null && SegmentedString == null && TranslationKey == null)
            {
                return;
            }

            // Explicit Segments are used as given, without FormatStringArgs, which apply only to
            // parsed templates. A null template parses to an empty list.
            var segments = Segments ?? Parser.Parse(ResolveTemplate(), FormatStringArgs?.ToArray()).ToList();

            // An empty result, for example a TranslationKey whose lookup was skipped, sets Text to
            // null instead of keeping earlier content.
            if (segments.Count == 0)
            {
                Text = null;
                return;
            }

            // A lone plain segment skips span building. Markup-free "Hello" ends up as Text =
            // "Hello".
            if (segments.Count == 1 && IsPlain(segments[0]))
            {
                Text = segments[0].Body;
                return;
            }

            var formattedString = new FormattedString();
            foreach (var segment in segments)
            {
                formattedString.Spans.Add(CreateSpan(segment));
            }

            // New spans and gesture recognisers are built on every rebuild; none are reused from
            // the previous one.
            FormattedText = formattedString;
        }

        private string ResolveTemplate()
        {
            // SegmentedString wins even when a TranslationKey is also set.
            if (SegmentedString != null)
            {
                return SegmentedString;
            }

            var key = TranslationKey;
            // Gives null instead of the key before StaticServiceProvider is initialised, so
            // nothing is shown. A later change to any source property runs the lookup again.
            if (string.IsNullOrEmpty(key) || !StaticServiceProvider.IsInitialised)
            {
                return null;
            }

            if (Gender == Gender.Female && key.EndsWith(MaleSuffix))
            {
                key = key.Substring(0, key.Length - MaleSuffix.Length) + FemaleSuffix;
            }

            return StaticServiceProvider.GetRequiredService<ILocalisationProvider>().GetValueOrKey(key);
        }

        /// <summary>
        /// Any one of these set sends even a single segment through spans. CommandParameterBinding
        /// is left out because CreateSpan uses it only together with a command.
        /// </summary>
        private static bool IsPlain(SegmentDefinition segment) =>
            segment.FontStyle == FontStyle.Regular
            && segment.Decoration == TextDecorations.None
            && segment.CommandBinding.HasNoValue
            && segment.Colour.HasNoValue
            && segment.FontSize.HasNoValue
            && segment.AutomationId.HasNoValue;

        private Span CreateSpan(SegmentDefinition segment)
        {
            // A regular segment keeps the label's own FontFamily when it has one. Every other
            // face, and regular on a label with no family, takes its name from ToFontName.
            var span = new Span
            {
                Text = segment.Body,
                FontFamily = segment.FontStyle == FontStyle.Regular && FontFamily != null ? FontFamily : segment.ToFontName(),
                TextDecorations = segment.Decoration,
                TextColor = segment.Colour.HasValue ? Color.FromHex(segment.Colour.Value) : TextColor,
                FontSize = segment.FontSize.HasValue ? segment.FontSize.Value : FontSize
            };

            if (segment.AutomationId.HasValue)
            {
                span.AutomationId = segment.AutomationId.Value;
            }

            if (segment.CommandBinding.HasValue)
            {
                var tapGesture = new TapGestureRecognizer();
                // The binding has only a path, so the command is looked up on the binding context
                // the recogniser inherits. If the path does not resolve, the command stays null
                // and a tap does nothing.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(segment.CommandBinding.Value));
                if (segment.CommandParameterBinding.HasValue)
                {
                    tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(segment.CommandParameterBinding.Value));
                }

                span.GestureRecognizers.Add(tapGesture);
            }

            return span;
        }
    }
}
