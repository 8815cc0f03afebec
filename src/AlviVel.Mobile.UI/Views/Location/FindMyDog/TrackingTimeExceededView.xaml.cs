/*
 * A Xamarin.Forms content view that loads its compiled XAML layout and exposes one bindable
 * command, so a parent can bind the action that hides it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Windows.Input;

using AlviVel.Mobile.UI.Services.Helpers;

namespace AlviVel.Mobile.UI.Views.Location.FindMyDog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrackingTimeExceededView : ContentView
    {
		public static BindableProperty HideCommandProperty = BindablePropertyCreator.Create<TrackingTimeExceededView, ICommand>(self => self.HideCommand);

        public ICommand HideCommand
        {
            // Goes through the bindable-property store, so the command a parent sets or binds is
            // what the XAML sees.
            get => (ICommand)GetValue(HideCommandProperty);
            set => SetValue(HideCommandProperty, value);
        }

		public TrackingTimeExceededView()
        {
            // Builds the compiled XAML child elements.
            InitializeComponent();
        }
    }
}
