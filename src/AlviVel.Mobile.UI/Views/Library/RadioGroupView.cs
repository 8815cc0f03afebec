/*
 * Builds one view per item of Options and keeps them in a dictionary keyed by option, so a later
 * change of selection restyles the existing views instead of rebuilding them. Setting Options or
 * ButtonType clears and rebuilds everything, then reapplies the current selection. Setting
 * SelectedOption, whether from a tap or from a binding, only restyles. A tap goes through
 * OnOptionTapped, which writes SelectedOption and then offers the option to OptionTappedCommand.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Library
{
    /// <summary>
    /// A set of options of which one can be chosen. Tapping an option makes it SelectedOption
    /// (two-way), marks it selected and runs OptionTappedCommand with it. ButtonType picks the
    /// look: lozenges in a row, radio rows, or radio rows with each option's explanation.
    /// </summary>
    public class RadioGroupView : ContentView
    {
        /// <summary>
        /// UpdateSelection is the only place that sets a radio row's image, and it swaps between
        /// these two.
        /// </summary>
        private const string SelectedRadioImage = "Library/radio_selected.png";
        private const string UnselectedRadioImage = "Library/radio_unselected.png";

        /// <summary>
        /// A change of button type rebuilds every option view, because lozenges and radio rows are
        /// different kinds of view.
        /// </summary>
        public static readonly BindableProperty ButtonTypeProperty = BindableProperty.Create(
            nameof(ButtonType), typeof(RadioGroupButtonType), typeof(RadioGroupView), RadioGroupButtonType.Radio,
            propertyChanged: (bindable, oldValue, newValue) => ((RadioGroupView)bindable).BuildOptions());

        public static readonly BindableProperty OptionsProperty = BindableProperty.Create(
            nameof(Options), typeof(IEnumerable<Option>), typeof(RadioGroupView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((RadioGroupView)bindable).BuildOptions());

        /// <summary>
        /// Two-way, so a tap that sets this also writes the bound source. The handler runs only
        /// when the value actually changes, so tapping the option that is already selected restyles
        /// nothing.
        /// </summary>
        public static readonly BindableProperty SelectedOptionProperty = BindableProperty.Create(
            nameof(SelectedOption), typeof(Option), typeof(RadioGroupView), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((RadioGroupView)bindable).UpdateSelection());

        public static readonly BindableProperty OptionTappedCommandProperty = BindableProperty.Create(
            nameof(OptionTappedCommand), typeof(ICommand), typeof(RadioGroupView), null);

        private readonly StackLayout _stack = new StackLayout { Spacing = 15 };
        /// <summary>
        /// Maps each option to the view built for it, and UpdateSelection walks this map to
        /// restyle. If Options holds the same option twice, both views go into the stack but only
        /// the later one stays in the map.
        /// </summary>
        private readonly Dictionary<Option, View> _optionViews = new Dictionary<Option, View>();

        public RadioGroupView()
        {
            Content = _stack;
        }

        public RadioGroupButtonType ButtonType
        {
            get => (RadioGroupButtonType)GetValue(ButtonTypeProperty);
            set => SetValue(ButtonTypeProperty, value);
        }

        public IEnumerable<Option> Options
        {
            get => (IEnumerable<Option>)GetValue(OptionsProperty);
            set => SetValue(OptionsProperty, value);
        }

        public Option SelectedOption
        {
            get => (Option)GetValue(SelectedOptionProperty);
            set => SetValue(SelectedOptionProperty, value);
        }

        public ICommand OptionTappedCommand
        {
            get => (ICommand)GetValue(OptionTappedCommandProperty);
            set => SetValue(OptionTappedCommandProperty, value);
        }

        private void BuildOptions()
        {
            // The views and the map entries are dropped together, so the map never refers to a
            // view that is no longer shown.
            _stack.Children.Clear();
            _optionViews.Clear();
            _stack.Orientation = ButtonType == RadioGroupButtonType.Lozenge ? StackOrientation.Horizontal : StackOrientation.Vertical;

            // A null Options gives an empty group rather than an error.
            foreach (var option in Options ?? Enumerable.Empty<Option>())
            {
                var view = ButtonType == RadioGroupButtonType.Lozenge ? BuildLozenge(option) : BuildRadioRow(option);
                view.AutomationId = option.AutomationId;
                _optionViews[option] = view;
                _stack.Children.Add(view);
            }

            // Applies SelectedOption to the new views, so a selection set before Options arrived
            // takes effect here.
            UpdateSelection();
        }

        private View BuildLozenge(Option option)
        {
            var label = new CustomLabel
            {
                Text = option.Text,
                FontFamily = Brand.UbuntuRegular,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            label.GestureRecognizers.Add(TapGesture(option));

            var frame = new Frame
            {
                CornerRadius = 18,
                HasShadow = false,
                Padding = new Thickness(15, 8),
                BorderColor = Colours.White,
                Content = label
            };
            // The label and the frame carry the same tap command, so a tap on either part of the
            // lozenge selects this option.
            frame.GestureRecognizers.Add(TapGesture(option));
            return frame;
        }

        private View BuildRadioRow(Option option)
        {
            // The image must stay the row's first child, because UpdateSelection finds it as
            // Children[0]. Its source is left unset here and is filled in by UpdateSelection at
            // the end of BuildOptions.
            var image = new Image { WidthRequest = 24, HeightRequest = 24, VerticalOptions = LayoutOptions.Start };
            var text = new CustomLabel
            {
                Text = option.Text,
                FontFamily = ButtonType == RadioGroupButtonType.RichRadio ? Brand.UbuntuBold : Brand.UbuntuRegular,
                TextColor = TextColours.ReversedNormalText
            };
            text.GestureRecognizers.Add(TapGesture(option));

            var texts = new StackLayout { Spacing = 4, HorizontalOptions = LayoutOptions.FillAndExpand, Children = { text } };
            // Only the RichRadio style, with an option that reports HasInfo, gets the second,
            // explanatory label, and that label has no tap recognizer of its own.
            if (ButtonType == RadioGroupButtonType.RichRadio && option.HasInfo)
            {
                texts.Children.Add(new CustomLabel
                {
                    Text = option.Info,
                    FontFamily = Brand.UbuntuRegular,
                    TextColor = TextColours.ReversedNormalText
                });
            }

            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 12,
                Children = { image, texts }
            };
            row.GestureRecognizers.Add(TapGesture(option));
            return row;
        }

        private TapGestureRecognizer TapGesture(Option option) =>
            new TapGestureRecognizer { Command = new Command(() => OnOptionTapped(option)) };

        private void OnOptionTapped(Option option)
        {
            // Setting SelectedOption first means the group is restyled and the binding updated
            // before the command sees the option. The command then runs even when the option was
            // already selected, as long as CanExecute allows it.
            SelectedOption = option;
            var command = OptionTappedCommand;
            if (command != null && command.CanExecute(option))
            {
                command.Execute(option);
            }
        }

        private void UpdateSelection()
        {
            foreach (var pair in _optionViews)
            {
                // Options are compared with ==. When SelectedOption is null or not one of the
                // built options, every option ends up with IsSelected false and the unselected
                // look.
                var isSelected = pair.Key == SelectedOption;
                pair.Key.IsSelected = isSelected;

                // The view's type tells the style: a Frame is a lozenge, whose fill and text
                // colour invert when selected, and a StackLayout is a radio row, whose circle
                // image is swapped.
                switch (pair.Value)
                {
                    case Frame frame:
                        frame.BackgroundColor = isSelected ? Colours.White : Color.Transparent;
                        ((Label)frame.Content).TextColor = isSelected ? Colours.PPOrange : Colours.White;
                        break;
                    case StackLayout row:
                        ((Image)row.Children[0]).Source = isSelected ? SelectedRadioImage : UnselectedRadioImage;
                        break;
                }
            }
        }
    }
}
