// Stand-in for MR.Gestures (package MR.Gestures): a Xamarin.Forms Grid with gesture commands.
using System.Windows.Input;
using Xamarin.Forms;

namespace MR.Gestures
{
    public class Grid : Xamarin.Forms.Grid, IGestureAwareControl
    {
        public static readonly BindableProperty TappingCommandProperty =
            BindableProperty.Create(nameof(TappingCommand), typeof(ICommand), typeof(Grid), null);

        public static readonly BindableProperty PanningCommandProperty =
            BindableProperty.Create(nameof(PanningCommand), typeof(ICommand), typeof(Grid), null);

        public static readonly BindableProperty PinchingCommandProperty =
            BindableProperty.Create(nameof(PinchingCommand), typeof(ICommand), typeof(Grid), null);

        public ICommand TappingCommand
        {
            get => (ICommand)GetValue(TappingCommandProperty);
            set => SetValue(TappingCommandProperty, value);
        }

        public ICommand PanningCommand
        {
            get => (ICommand)GetValue(PanningCommandProperty);
            set => SetValue(PanningCommandProperty, value);
        }

        public ICommand PinchingCommand
        {
            get => (ICommand)GetValue(PinchingCommandProperty);
            set => SetValue(PinchingCommandProperty, value);
        }

        /// <summary>
        /// Only TappingCommand runs here; the library also raises Down, Tapped and Up for a tap.
        /// </summary>
        public void Tap(Point position) =>
            GestureCommands.Execute(TappingCommand, new TapEventArgs(new[] { position }));

        /// <summary>
        /// Reports a pan step: the finger is at position, totalDistance from where the pan began.
        /// </summary>
        public void Pan(Point position, Point totalDistance) =>
            GestureCommands.Execute(PanningCommand, new PanEventArgs(new[] { position }, totalDistance));
    }
}
