/*
 * A labelled text entry whose title label floats between two states. When the field is empty and
 * unfocused, the title sits at full size at TranslationY 14. It moves to 70% size at TranslationY
 * 2 when the field gains focus while empty, or when Value becomes non-empty. Focus events animate
 * between the two states, while Value and ErrorMessage changes set them at once through
 * MinimizeTitle and MaximizeTitle. ErrorMessage picks which of two validation labels shows and can
 * grow HeightRequest to fit the lower one. Focus changes are passed on through the
 * EntryInputFocused and EntryInputUnfocused events.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.Theme;
using AlviVel.Mobile.ViewModels;
using AlviVel.Mobile.Controls;

namespace AlviVel.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EntryView : ContentView
	{
        private const bool HIGHLIGHT_UNDERLINE_ON_ERROR = false;

        public delegate void EntryInputFocusHandler();
        public event EntryInputFocusHandler EntryInputFocused;
        public delegate void EntryInputUnfocusHandler();
        public event EntryInputUnfocusHandler EntryInputUnfocused;

        /// <summary>
        /// Title font size as set by the XAML, read once in the constructor; the shrunken size (0.7
        /// times this) and the restore target are both derived from it.
        /// </summary>
        private readonly double _normalFontSize;

        /// <summary>
        /// Height of the whole view recorded on the first ErrorMessage change and used to restore
        /// HeightRequest when an error clears; -1 means not yet recorded.
        /// </summary>
        public double OriginalHeight { get; set; } = -1;

        public void FocusText()
        {
            this.EntryInput.Focus();
        }

        public EntryView()
        {
            InitializeComponent();

            // Read after InitializeComponent so the XAML size is in place; e.g. a 20 pt title
            // gives a 14 pt validation label.
            _normalFontSize = this.TitleLabel.FontSize;
            this.ValidationUnderneathLabel.FontSize = _normalFontSize * 0.7;

            // d runs from 0 to 1, so a 20 pt title goes 20 at d=0, 17 at d=0.5 and 14 at d=1.
            Animation animReduce = new Animation(d =>
            {
                this.TitleLabel.FontSize = _normalFontSize - (_normalFontSize * 0.3) * d;
            });

            this.EntryInput.Focused += (sender, e) =>
            {
                // Focusing clears any error, which through OnErrorChanged may also restore the
                // original height.
                this.ErrorMessage = "";

                // TranslationY above 10 means the title is still in its large resting position;
                // the check avoids replaying the shrink when it is already small.
                if (String.IsNullOrEmpty(this.EntryInput.Text) && this.TitleLabel.TranslationY > 10)
                {
                    this.TitleLabel.TranslateTo(0, 2, 250, Easing.CubicInOut);
                    // 16 is the frame interval and 250 the length in milliseconds, matching the
                    // TranslateTo so size and position finish together.
                    this.TitleLabel.Animate("textSize", animReduce, 16, 250);
                }
                
                this.EntryInputFocused?.Invoke();
            };

            Animation animRestore = new Animation(d =>
            {
                // Mirror of animReduce: (1 - d) runs from 1 to 0, growing a 20 pt title from 14
                // back to 20.
                this.TitleLabel.FontSize = _normalFontSize - (_normalFontSize * 0.3) * (1 - d);
            });

            this.EntryInput.Unfocused += (sender, e) =>
            {
                // Only an empty field lets the title drop back; with text the title stays small
                // above it.
                if (String.IsNullOrEmpty(this.EntryInput.Text))
                {
                    this.TitleLabel.TranslateTo(0, 14, 250, Easing.CubicInOut);
                    this.TitleLabel.Animate("textSize", animRestore, 16, 250);
                }

                this.EntryInputUnfocused?.Invoke();
            };

            this.EntryInput.TextChanged += (sender, e) =>
            {
                // Password fields keep their error while typing, so for them only focusing clears
                // it.
                if (!this.IsPassword)
                {
                    this.ErrorMessage = "";
                }
            };

            this.TitleLabel.BindingContext = this;
            this.EntryInput.BindingContext = this;
            this.ValidationLabel.BindingContext = this;
            this.ValidationUnderneathLabel.BindingContext = this;

            if (PlatformHelper.IsAndroid)
            {
                this.ValidationLabel.TranslationY = 20;
            }
        }       

        #region "Properties"

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        /// <summary>
        /// Forwards the enabled state to the inner entry; the default is true.
        /// </summary>
        static void OnIsEnabledChanged(BindableObject bindable, bool oldValue, bool newValue)
        {
            ((EntryView)bindable).EntryInput.IsEnabled = newValue;
        }

        public static readonly BindableProperty IsEnabledProperty =
            BindableProperty.Create<EntryView, bool>(p => p.IsEnabled, true, BindingMode.OneWay, null, OnIsEnabledChanged);

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create<EntryView, string>(p => p.Title, "");

        public string Title
        {
            get { return (string)this.GetValue(TitleProperty); }
            set { this.SetValue(TitleProperty, value); }
        }

        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create<EntryView, string>(p => p.Value, "", defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnValueChanged);

        public string Value
        {
            get { return (string)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        public static readonly BindableProperty KeyboardProperty =
            BindableProperty.Create<EntryView, Keyboard>(p => p.Keyboard, Keyboard.Text);

        public Keyboard Keyboard
        {
            get { return (Keyboard)this.GetValue(KeyboardProperty); }
            set { this.SetValue(KeyboardProperty, value); }
        }

        public static readonly BindableProperty IsPasswordProperty =
            BindableProperty.Create<EntryView, bool>(p => p.IsPassword, false);

        public bool IsPassword
        {
            get { return (bool)GetValue(IsPasswordProperty); }
            set { SetValue(IsPasswordProperty, value); }
        }

        public static readonly BindableProperty ErrorMessageProperty =
            BindableProperty.Create<EntryView, string>(p => p.ErrorMessage, "", defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnErrorChanged);

        public string ErrorMessage
        {
            get { return (string)this.GetValue(ErrorMessageProperty); }
            set { this.SetValue(ErrorMessageProperty, value); }
        }

        public static readonly BindableProperty ValidMatchProperty =
            BindableProperty.Create<EntryView, string>(p => p.ValidMatch, "");

        public string ValidMatch
        {
            get { return (string)this.GetValue(ValidMatchProperty); }
            set { this.SetValue(ValidMatchProperty, value); }
        }

        #endregion
       
        /// <summary>
        /// Sets the title state without animation. A non-empty value shrinks a title still in the
        /// large position. An empty value enlarges it only while the entry lacks focus, so clearing
        /// the field during editing keeps the title small.
        /// </summary>
        private static void OnValueChanged(BindableObject bindable, string oldValue, string newValue)
        {
            EntryView entryView = (EntryView)bindable;

            if (!String.IsNullOrEmpty(newValue) && entryView.TitleLabel.TranslationY > 10)
            {
                entryView.MinimizeTitle();
            }
            else if (String.IsNullOrEmpty(newValue) && entryView.EntryInput != null && !entryView.EntryInput.IsFocused)
            {
                entryView.MaximizeTitle();
            }
        }

        /// <summary>
        /// With an empty Value the message goes to ValidationLabel and the height is untouched.
        /// With a value it goes to ValidationUnderneathLabel, and HeightRequest grows by that
        /// label's height, but only if a HeightRequest above -1 has been set. Whitespace-only
        /// messages skip this branch.
        /// </summary>
        private static void OnErrorChanged(BindableObject bindable, string oldValue, string newValue)
        {
            EntryView entryView = (EntryView)bindable;

            // Captured once, on the first error change, and not updated afterwards.
            if (entryView.OriginalHeight < 0)
            {
                entryView.OriginalHeight = entryView.Height;
            }

            // Only a change from a message to empty while the underneath label is visible restores
            // the height, e.g. "Required" to "".
            if (entryView.ValidationUnderneathLabel.IsVisible && !String.IsNullOrEmpty(oldValue) && String.IsNullOrEmpty(newValue))
            {
                entryView.HeightRequest = entryView.OriginalHeight;
            }

            if (!String.IsNullOrWhiteSpace(newValue))
            {
                if (String.IsNullOrEmpty(entryView.Value))
                {
                    entryView.ValidationLabel.IsVisible = true;
                    entryView.ValidationUnderneathLabel.IsVisible = false;
                }
                else
                {
                    entryView.ValidationLabel.IsVisible = false;
                    entryView.ValidationUnderneathLabel.IsVisible = true;
                    if(entryView.HeightRequest > -1){
                        // E.g. an original height of 60 and a label height of 18 give 78.
                        entryView.HeightRequest = entryView.OriginalHeight + entryView.ValidationUnderneathLabel.Height;
                    }
                }
                // A shown error also forces the small title, even when the field is empty and
                // unfocused.
                entryView.MinimizeTitle();
            }
        }

        /// <summary>
        /// Same end values as the focus animation, applied at once.
        /// </summary>
        private void MinimizeTitle()
        {
            this.TitleLabel.FontSize = _normalFontSize * 0.7;
            this.TitleLabel.TranslationY = 2;
        }

        /// <summary>
        /// Same end values as the unfocus animation, applied at once; 14 keeps the title above the
        /// 10 threshold tested elsewhere.
        /// </summary>
        private void MaximizeTitle()
        {
            this.TitleLabel.FontSize = _normalFontSize;
            this.TitleLabel.TranslationY = 14;
        }
	}
}
