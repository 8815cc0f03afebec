/*
 * Wraps a CustomEntry in a bordered frame, with a title label above it and an error label below
 * it, and each label shows only when its text is non-empty. Most bindable properties have a change
 * handler that copies the new value straight onto the entry or its frame. Value, ReturnCommand and
 * IsEnabled reach the entry through bindings whose source is this box. Focus is passed through:
 * the entry's focus events raise this box's events, and ShowKeyboard asks the entry to take focus.
 */
using System;
using System.Windows.Input;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Effects.Autofill;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Library
{
    /// <summary>
    /// A titled entry with an error line under it. Value is the entry's text (two-way);
    /// ShowKeyboard focuses the entry when it becomes true; Return runs ReturnCommand. The inner
    /// entry gets this box's automation id with "Entry" appended, and the title as placeholder
    /// when no placeholder is given.
    /// </summary>
    public class TextBox : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            nameof(Title), typeof(string), typeof(TextBox), null,
            propertyChanged: (bindable, oldValue, newValue) => ((TextBox)bindable).UpdateTitle());

        /// <summary>
        /// This has no change handler, because the constructor binds the entry's Text to it
        /// two-way: typing updates Value, and setting Value updates the entry.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
            nameof(Value), typeof(string), typeof(TextBox), null, BindingMode.TwoWay);

        public static readonly BindableProperty ErrorMessageProperty = BindableProperty.Create(
            nameof(ErrorMessage), typeof(string), typeof(TextBox), null,
            propertyChanged: (bindable, oldValue, newValue) => ((TextBox)bindable).UpdateError());

        /// <summary>
        /// Shares UpdateTitle with Title, because the placeholder depends on both.
        /// </summary>
        public static readonly BindableProperty PlaceHolderTextProperty = BindableProperty.Create(
            nameof(PlaceHolderText), typeof(string), typeof(TextBox), null,
            propertyChanged: (bindable, oldValue, newValue) => ((TextBox)bindable).UpdateTitle());

        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(
            nameof(Keyboard), typeof(Keyboard), typeof(TextBox), Keyboard.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((TextBox)bindable).TextEntry.Keyboard = (Keyboard)newValue);

        public static readonly BindableProperty ReturnTypeProperty = BindableProperty.Create(
            nameof(ReturnType), typeof(ReturnType), typeof(TextBox), ReturnType.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((TextBox)bindable).TextEntry.ReturnType = (ReturnType)newValue);

        public static readonly BindableProperty ReturnCommandProperty = BindableProperty.Create(
            nameof(ReturnCommand), typeof(ICommand), typeof(TextBox), null);

        public static readonly BindableProperty ShowKeyboardProperty = BindableProperty.Create(
            nameof(ShowKeyboard), typeof(bool), typeof(TextBox), false,
            propertyChanged: (bindable, oldValue, newValue) => ((TextBox)bindable).OnShowKeyboardChanged((bool)newValue));

        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(
            nameof(IsPassword), typeof(bool), typeof(TextBox), false,
            propertyChanged: (bindable, oldValue, newValue) => ((TextBox)bindable).TextEntry.IsPassword = (bool)newValue);

        public static readonly BindableProperty AutofillTypeProperty = BindableProperty.Create(
            nameof(AutofillType), typeof(AutofillContentType), typeof(TextBox), AutofillContentType.None,
            propertyChanged: (bindable, oldValue, newValue) => ((TextBox)bindable).UpdateAutofill());

        /// <summary>
        /// This property and the background property write to the frame around the entry, not to
        /// the entry itself.
        /// </summary>
        public static readonly BindableProperty EntryBorderColourProperty = BindableProperty.Create(
            nameof(EntryBorderColour), typeof(Color), typeof(TextBox), Colours.LightGrey,
            propertyChanged: (bindable, oldValue, newValue) => ((TextBox)bindable)._entryFrame.BorderColor = (Color)newValue);

        public static readonly BindableProperty EntryBackgroundColourProperty = BindableProperty.Create(
            nameof(EntryBackgroundColour), typeof(Color), typeof(TextBox), Colours.White,
            propertyChanged: (bindable, oldValue, newValue) => ((TextBox)bindable)._entryFrame.BackgroundColor = (Color)newValue);

        public static readonly BindableProperty CenteredProperty = BindableProperty.Create(
            nameof(Centered), typeof(bool), typeof(TextBox), false,
            propertyChanged: (bindable, oldValue, newValue) => ((TextBox)bindable).TextEntry.HorizontalTextAlignment = (bool)newValue ? TextAlignment.Center : TextAlignment.Start);

        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(
            nameof(FontFamily), typeof(string), typeof(TextBox), Brand.UbuntuRegular,
            propertyChanged: (bindable, oldValue, newValue) => ((TextBox)bindable).TextEntry.FontFamily = (string)newValue);

        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(
            nameof(FontSize), typeof(double), typeof(TextBox), 16d,
            propertyChanged: (bindable, oldValue, newValue) => ((TextBox)bindable).TextEntry.FontSize = (double)newValue);

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
            nameof(TextColor), typeof(Color), typeof(TextBox), TextColours.NormalText,
            propertyChanged: (bindable, oldValue, newValue) => ((TextBox)bindable).TextEntry.TextColor = (Color)newValue);

        private readonly CustomLabel _titleLabel;
        private readonly Frame _entryFrame;
        private readonly AutoFitLabel _errorLabel;
        /// <summary>
        /// UpdateAutofill reuses this one effect instance, removing and re-adding it rather than
        /// making a new one.
        /// </summary>
        private readonly AutofillEffect _autofillEffect = new AutofillEffect();

        public TextBox()
        {
            _titleLabel = new CustomLabel
            {
                FontFamily = Brand.UbuntuRegular,
                TextColor = TextColours.ReversedNormalText,
                IsVisible = false
            };

            // The font, size and text colour here match the defaults of FontFamily, FontSize and
            // TextColor, because those properties' handlers do not run for their default values.
            TextEntry = new CustomEntry
            {
                FontFamily = Brand.UbuntuRegular,
                FontSize = 16d,
                TextColor = TextColours.NormalText,
                BackgroundColor = Color.Transparent
            };
            // The binding source is this box rather than the BindingContext, so these bindings
            // work whatever context the page provides. The entry runs ReturnCommand itself when
            // Return is pressed.
            TextEntry.SetBinding(Entry.TextProperty, new Binding(nameof(Value), BindingMode.TwoWay, source: this));
            TextEntry.SetBinding(Entry.ReturnCommandProperty, new Binding(nameof(ReturnCommand), source: this));
            // Disabling the box disables its entry as well.
            TextEntry.SetBinding(IsEnabledProperty, new Binding(nameof(IsEnabled), source: this));
            // The null-conditional invoke means a focus change with no subscriber does nothing.
            TextEntry.Focused += (sender, args) => EntryInputFocused?.Invoke();
            TextEntry.Unfocused += (sender, args) => EntryInputUnfocused?.Invoke();

            // The border and background here match the defaults of EntryBorderColour and
            // EntryBackgroundColour, for the same reason as the entry's starting values.
            _entryFrame = new Frame
            {
                Padding = new Thickness(10, 0),
                CornerRadius = 5,
                HasShadow = false,
                BorderColor = Colours.LightGrey,
                BackgroundColor = Colours.White,
                Content = TextEntry
            };

            // The error line sizes its font to fit its text, and it stays hidden until
            // ErrorMessage is non-empty.
            _errorLabel = new AutoFitLabel
            {
                FontFamily = Brand.UbuntuRegular,
                TextColor = Brand.ValidationErrorDefault,
                AdjustFontSizeToFit = true,
                IsVisible = false
            };

            Content = new StackLayout
            {
                Spacing = 5,
                Children = { _titleLabel, _entryFrame, _errorLabel }
            };
        }

        /// <summary>
        /// Raised when the entry gains focus.
        /// </summary>
        public event Action EntryInputFocused;

        /// <summary>
        /// Raised when the entry loses focus.
        /// </summary>
        public event Action EntryInputUnfocused;

        /// <summary>
        /// Focus changes of this box are those of its entry.
        /// </summary>
        public new event EventHandler<FocusEventArgs> Focused
        {
            // Subscribers are attached to the entry's own event, so the sender they receive is the
            // entry, not this box.
            add => TextEntry.Focused += value;
            remove => TextEntry.Focused -= value;
        }

        public new event EventHandler<FocusEventArgs> Unfocused
        {
            add => TextEntry.Unfocused += value;
            remove => TextEntry.Unfocused -= value;
        }

        /// <summary>
        /// The entry the user types into.
        /// </summary>
        public CustomEntry TextEntry { get; }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public string ErrorMessage
        {
            get => (string)GetValue(ErrorMessageProperty);
            set => SetValue(ErrorMessageProperty, value);
        }

        public string PlaceHolderText
        {
            get => (string)GetValue(PlaceHolderTextProperty);
            set => SetValue(PlaceHolderTextProperty, value);
        }

        public Keyboard Keyboard
        {
            get => (Keyboard)GetValue(KeyboardProperty);
            set => SetValue(KeyboardProperty, value);
        }

        public ReturnType ReturnType
        {
            get => (ReturnType)GetValue(ReturnTypeProperty);
            set => SetValue(ReturnTypeProperty, value);
        }

        public ICommand ReturnCommand
        {
            get => (ICommand)GetValue(ReturnCommandProperty);
            set => SetValue(ReturnCommandProperty, value);
        }

        public bool ShowKeyboard
        {
            get => (bool)GetValue(ShowKeyboardProperty);
            set => SetValue(ShowKeyboardProperty, value);
        }

        public bool IsPassword
        {
            get => (bool)GetValue(IsPasswordProperty);
            set => SetValue(IsPasswordProperty, value);
        }

        public AutofillContentType AutofillType
        {
            get => (AutofillContentType)GetValue(AutofillTypeProperty);
            set => SetValue(AutofillTypeProperty, value);
        }

        public Color EntryBorderColour
        {
            get => (Color)GetValue(EntryBorderColourProperty);
            set => SetValue(EntryBorderColourProperty, value);
        }

        public Color EntryBackgroundColour
        {
            get => (Color)GetValue(EntryBackgroundColourProperty);
            set => SetValue(EntryBackgroundColourProperty, value);
        }

        public bool Centered
        {
            get => (bool)GetValue(CenteredProperty);
            set => SetValue(CenteredProperty, value);
        }

        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // The null check on the entry's id means only the first non-null id is copied, so a
            // box with id "Email" gives an entry id of "EmailEntry", and later changes leave it as
            // it is.
            if (propertyName == AutomationIdProperty.PropertyName && AutomationId != null && TextEntry.AutomationId == null)
            {
                TextEntry.AutomationId = AutomationId + "Entry";
            }
        }

        private void UpdateTitle()
        {
            _titleLabel.Text = Title;
            _titleLabel.IsVisible = !string.IsNullOrEmpty(Title);
            // An empty PlaceHolderText is not null, so it still wins over Title and leaves the
            // entry with an empty placeholder. Only a null PlaceHolderText falls back to Title.
            TextEntry.Placeholder = PlaceHolderText ?? Title;
        }

        private void UpdateError()
        {
            _errorLabel.Text = ErrorMessage;
            _errorLabel.IsVisible = !string.IsNullOrEmpty(ErrorMessage);
        }

        private void UpdateAutofill()
        {
            // Removing first stops the single effect instance from being added twice when the type
            // changes from one non-None value to another. A None type leaves it removed.
            TextEntry.Effects.Remove(_autofillEffect);
            _autofillEffect.Type = AutofillType;
            if (AutofillType != AutofillContentType.None)
            {
                TextEntry.Effects.Add(_autofillEffect);
            }
        }

        private void OnShowKeyboardChanged(bool show)
        {
            // A change to false does nothing and does not unfocus the entry. Because the handler
            // runs only on a change, asking for focus again needs ShowKeyboard to go false and
            // then true.
            if (show)
            {
                // The focus request is posted to the main thread's queue, so it runs after this
                // handler returns rather than inside the property change.
                Device.BeginInvokeOnMainThread(() => TextEntry.Focus());
            }
        }
    }
}
