// Stand-in for MR.Gestures (package MR.Gestures): a Xamarin.Forms ContentView with gesture events and commands.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace MR.Gestures
{
    public class ContentView : Xamarin.Forms.ContentView, IGestureAwareControl
    {
        public static readonly BindableProperty DownCommandProperty =
            BindableProperty.Create(nameof(DownCommand), typeof(ICommand), typeof(ContentView), null);

        public static readonly BindableProperty TappingCommandProperty =
            BindableProperty.Create(nameof(TappingCommand), typeof(ICommand), typeof(ContentView), null);

        public static readonly BindableProperty TappedCommandProperty =
            BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(ContentView), null);

        public event EventHandler<TapEventArgs> Tapping;

        public event EventHandler<PanEventArgs> Panning;

        public event EventHandler<PanEventArgs> Panned;

        public ICommand DownCommand
        {
            get => (ICommand)GetValue(DownCommandProperty);
            set => SetValue(DownCommandProperty, value);
        }

        public ICommand TappingCommand
        {
            get => (ICommand)GetValue(TappingCommandProperty);
            set => SetValue(TappingCommandProperty, value);
        }

        public ICommand TappedCommand
        {
            get => (ICommand)GetValue(TappedCommandProperty);
            set => SetValue(TappedCommandProperty, value);
        }

        /// <summary>
        /// In this stub a tap comes only from a call to this method, not from touch input; the
        /// down, tapping and tapped commands all run at once, and no Down, Up or Tapped event is
        /// raised.
        /// </summary>
        public void Tap(Point position)
        {
            var touches = new[] { position };
            GestureCommands.Execute(DownCommand, new DownUpEventArgs(touches));

            var tap = new TapEventArgs(touches);
            Tapping?.Invoke(this, tap);
            GestureCommands.Execute(TappingCommand, tap);
            GestureCommands.Execute(TappedCommand, tap);
        }

        /// <summary>
        /// Reports a pan step: the finger is at position, totalDistance from where the pan began.
        /// The last step of a pan is reported with completed true.
        /// </summary>
        public void Pan(Point position, Point totalDistance, bool completed)
        {
            var pan = new PanEventArgs(new[] { position }, totalDistance);
            Panning?.Invoke(this, pan);
            if (completed)
            {
                Panned?.Invoke(this, pan);
            }
        }
    }
}
