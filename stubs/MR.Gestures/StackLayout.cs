// Stand-in for MR.Gestures (package MR.Gestures): a Xamarin.Forms StackLayout with gesture events and commands.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace MR.Gestures
{
    public class StackLayout : Xamarin.Forms.StackLayout, IGestureAwareControl
    {
        public static readonly BindableProperty DownCommandProperty =
            BindableProperty.Create(nameof(DownCommand), typeof(ICommand), typeof(StackLayout), null);

        public static readonly BindableProperty TappingCommandProperty =
            BindableProperty.Create(nameof(TappingCommand), typeof(ICommand), typeof(StackLayout), null);

        public static readonly BindableProperty TappedCommandProperty =
            BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(StackLayout), null);

        public event EventHandler<DownUpEventArgs> Down;

        public event EventHandler<DownUpEventArgs> Up;

        public event EventHandler<TapEventArgs> Tapping;

        public event EventHandler<PanEventArgs> Panning;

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
        /// Everything runs at once in this one call; the library raises these from platform touches
        /// as the finger goes down and up.
        /// </summary>
        public void Tap(Point position)
        {
            var touches = new[] { position };
            var down = new DownUpEventArgs(touches);
            Down?.Invoke(this, down);
            GestureCommands.Execute(DownCommand, down);

            var tap = new TapEventArgs(touches);
            Tapping?.Invoke(this, tap);
            GestureCommands.Execute(TappingCommand, tap);
            GestureCommands.Execute(TappedCommand, tap);

            Up?.Invoke(this, new DownUpEventArgs(touches));
        }

        /// <summary>
        /// Reports a pan step: the finger is at position, totalDistance from where the pan began.
        /// </summary>
        public void Pan(Point position, Point totalDistance)
        {
            Panning?.Invoke(this, new PanEventArgs(new[] { position }, totalDistance));
        }
    }
}
