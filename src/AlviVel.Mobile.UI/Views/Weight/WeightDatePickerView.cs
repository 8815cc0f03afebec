/*
 * Wraps a date picker in a white frame with a light-grey border and forwards each selected date to
 * the bindable DateChangedCommand. DateTime.Today is read once in the constructor, both as the
 * starting date and as the maximum, so the latest date that can be picked is fixed when the view
 * is built. Format "D" is the .NET long date pattern, shown in the current culture.
 */
using System;
using System.Windows.Input;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Weight
{
    /// <summary>
    /// Picks the date to look at in the weight history; a chosen date is passed to
    /// DateChangedCommand. Dates after today cannot be chosen.
    /// </summary>
    public class WeightDatePickerView : ContentView
    {
        public static readonly BindableProperty DateChangedCommandProperty = BindableProperty.Create(
            nameof(DateChangedCommand), typeof(ICommand), typeof(WeightDatePickerView), null);

        public WeightDatePickerView()
        {
            var picker = new DatePicker
            {
                Date = DateTime.Today,
                MaximumDate = DateTime.Today,
                Format = "D",
                FontFamily = Brand.UbuntuRegular,
                TextColor = TextColours.NormalText,
                AutomationId = "WeightDatePicker"
            };
            // The handler reads the command once into a local, then checks CanExecute with the new
            // date before calling Execute. If no command is bound, or CanExecute returns false, a
            // selection does nothing.
            picker.DateSelected += (sender, args) =>
            {
                var command = DateChangedCommand;
                if (command != null && command.CanExecute(args.NewDate))
                {
                    command.Execute(args.NewDate);
                }
            };

            Content = new Frame
            {
                HasShadow = false,
                CornerRadius = 5,
                Padding = new Thickness(10, 0),
                BorderColor = Colours.LightGrey,
                BackgroundColor = Colours.White,
                Content = picker
            };
        }

        public ICommand DateChangedCommand
        {
            get => (ICommand)GetValue(DateChangedCommandProperty);
            set => SetValue(DateChangedCommandProperty, value);
        }
    }
}
