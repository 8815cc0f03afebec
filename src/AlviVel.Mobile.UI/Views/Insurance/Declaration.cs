/*
 * Shows a declaration in a panel: a bold title, the declaration text, and a tick box with an agree
 * label. Title and DeclarationText reach the labels through bindings whose source is this control,
 * and Agreed is kept in step with the tick box in both directions. The panel's look comes from
 * PanelStyle, which is copied onto the inner panel whenever it changes.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Views.Layout;
using AlviVel.Mobile.UI.Views.Library;
using Xamarin.Forms;
using SegmentedLabelControl = AlviVel.Mobile.UI.Controls.SegmentedLabel.SegmentedLabel;

namespace AlviVel.Mobile.UI.Views.Insurance
{
    /// <summary>
    /// A declaration for the user to agree to: its title and text in a panel, and a tick box
    /// bound two-way to Agreed.
    /// </summary>
    public class Declaration : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            nameof(Title), typeof(string), typeof(Declaration), null);

        public static readonly BindableProperty DeclarationTextProperty = BindableProperty.Create(
            nameof(DeclarationText), typeof(string), typeof(Declaration), null);

        /// <summary>
        /// Agreed binds two-way by default, so a page that binds it to a view model gets the user's
        /// choice written back without naming a mode.
        /// </summary>
        public static readonly BindableProperty AgreedProperty = BindableProperty.Create(
            nameof(Agreed), typeof(bool), typeof(Declaration), false, BindingMode.TwoWay);

        /// <summary>
        /// The change callback copies the new style straight onto the panel. The default is null
        /// and no change fires for a default, so the panel keeps its own style until a page sets
        /// one.
        /// </summary>
        public static readonly BindableProperty PanelStyleProperty = BindableProperty.Create(
            nameof(PanelStyle), typeof(Style), typeof(Declaration), null,
            propertyChanged: (bindable, oldValue, newValue) => ((Declaration)bindable)._panel.Style = (Style)newValue);

        private readonly PanelLayout _panel;

        public Declaration()
        {
            var title = new CustomLabel { FontFamily = Brand.UbuntuBold, TextColor = TextColours.NormalText };
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));

            var text = new SegmentedLabelControl { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.NormalText };
            text.SetBinding(SegmentedLabelControl.SegmentedStringProperty, new Binding(nameof(DeclarationText), source: this));

            var checkBox = new AlviVelCheckBoxView { AutomationId = "DeclarationAgreeCheckBox", VerticalOptions = LayoutOptions.Center };
            // The two-way binding keeps IsChecked and Agreed equal: ticking the box sets Agreed,
            // and setting Agreed from outside moves the tick.
            checkBox.SetBinding(AlviVelCheckBoxView.IsCheckedProperty, new Binding(nameof(Agreed), BindingMode.TwoWay, source: this));

            var agreeLabel = new CustomLabel
            {
                Text = InsuranceResources.DeclarationAgree,
                FontFamily = Brand.UbuntuRegular,
                TextColor = TextColours.NormalText,
                VerticalTextAlignment = TextAlignment.Center
            };
            // Tapping the label flips Agreed, and the checkbox binding then moves the tick, so the
            // label and the box act the same. For example, with Agreed false a tap makes it true
            // and ticks the box, and the value flows on to any view model bound to Agreed.
            agreeLabel.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Agreed = !Agreed) });

            _panel = new PanelLayout
            {
                Padding = new Thickness(20),
                Content = new StackLayout
                {
                    Spacing = 15,
                    Children =
                    {
                        title,
                        text,
                        new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10, Children = { checkBox, agreeLabel } }
                    }
                }
            };
            Content = _panel;
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string DeclarationText
        {
            get => (string)GetValue(DeclarationTextProperty);
            set => SetValue(DeclarationTextProperty, value);
        }

        public bool Agreed
        {
            get => (bool)GetValue(AgreedProperty);
            set => SetValue(AgreedProperty, value);
        }

        public Style PanelStyle
        {
            get => (Style)GetValue(PanelStyleProperty);
            set => SetValue(PanelStyleProperty, value);
        }
    }
}
