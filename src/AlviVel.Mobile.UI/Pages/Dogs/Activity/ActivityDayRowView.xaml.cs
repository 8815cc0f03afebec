/*
 * A tappable row view that, when tapped anywhere, runs a bindable command with the row's current
 * binding context as its argument.
 */
using System.Windows.Input;
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Activity
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityDayRowView : ContentView
    {

        public ActivityDayRowView()
        {
            InitializeComponent();

            var itemSelectedGesture = new TapGestureRecognizer();
            // The command is looked up at tap time, so a later rebinding takes effect, and a tap
            // with no command bound does nothing.
            itemSelectedGesture.Tapped += (view, element) => this.ItemSelectedCommand?.Execute(this.BindingContext);

            this.GestureRecognizers.Add(itemSelectedGesture);
        }

        public ICommand ItemSelectedCommand
        {
            get => (ICommand)GetValue(ItemSelectedCommandProperty);
            set => SetValue(ItemSelectedCommandProperty, value);
        }

        /// <summary>
        /// Backing store that the ItemSelectedCommand accessors read and write.
        /// </summary>
        public static BindableProperty ItemSelectedCommandProperty =
            BindablePropertyCreator.Create<ActivityDayRowView, ICommand>(self => self.ItemSelectedCommand);
    }
}
