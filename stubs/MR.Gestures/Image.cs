// Stand-in for MR.Gestures (package MR.Gestures): a Xamarin.Forms Image with a tapped event and command.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace MR.Gestures
{
    public class Image : Xamarin.Forms.Image, IGestureAwareControl
    {
        public static readonly BindableProperty TappedCommandProperty =
            BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(Image), null);

        public event EventHandler<TapEventArgs> Tapped;

        public ICommand TappedCommand
        {
            get => (ICommand)GetValue(TappedCommandProperty);
            set => SetValue(TappedCommandProperty, value);
        }

        public void Tap(Point position)
        {
            var tap = new TapEventArgs(new[] { position });
            Tapped?.Invoke(this, tap);
            GestureCommands.Execute(TappedCommand, tap);
        }
    }
}
