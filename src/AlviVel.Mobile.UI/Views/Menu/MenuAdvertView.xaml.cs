/*
 * A Xamarin.Forms view with two bindable properties, a flag and a command, each created by
 * BindablePropertyCreator from a lambda that selects its wrapper property.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Input;
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuAdvertView : ContentView
    {
        public MenuAdvertView()
        {
            // Loads the XAML compiled for this view.
            InitializeComponent();
        }

        public static BindableProperty UserHasDogsInPPLProperty =
            BindablePropertyCreator.Create<MenuAdvertView, Boolean>(self => self.UserHasDogsInPPL, false);

        public Boolean UserHasDogsInPPL
        {
            // Reading and writing through the bindable store lets bindings see each change.
            get { return (Boolean) GetValue(UserHasDogsInPPLProperty); }
            set { SetValue(UserHasDogsInPPLProperty, value); }
        }

        public static BindableProperty PPLAdvertTappedCommandProperty =
            BindablePropertyCreator.Create<MenuAdvertView, ICommand>(self => self.PPLAdvertTappedCommand);

        public ICommand PPLAdvertTappedCommand
        {
            get { return (ICommand) GetValue(PPLAdvertTappedCommandProperty); }
            set { SetValue(PPLAdvertTappedCommandProperty, value); }
        }
    }
}
