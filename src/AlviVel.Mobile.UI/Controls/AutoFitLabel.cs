using System.Windows.Input;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// A label whose renderer may shrink the font to fit its bounds, and which runs Command when
    /// tapped.
    /// </summary>
    public class AutoFitLabel : Label
    {
        public static readonly BindableProperty AdjustFontSizeToFitProperty = BindableProperty.Create(
            nameof(AdjustFontSizeToFit),
            typeof(bool),
            typeof(AutoFitLabel),
            false);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            nameof(Command),
            typeof(ICommand),
            typeof(AutoFitLabel),
            null,
            propertyChanged: (bindable, oldValue, newValue) => ((AutoFitLabel)bindable).TapWhenCommanded());

        // Only a label with a Command takes taps; a plain caption leaves them to the view it sits on.
        private void TapWhenCommanded()
        {
            if (GestureRecognizers.Count > 0)
                return;
            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
            GestureRecognizers.Add(tapGesture);
        }

        public bool AdjustFontSizeToFit
        {
            get => (bool)GetValue(AdjustFontSizeToFitProperty);
            set => SetValue(AdjustFontSizeToFitProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
    }
}
