/*
 * A XAML-compiled content view that exposes a single bindable command property, so markup or a
 * data binding can supply the command.
 */
using System.Windows.Input;

using AlviVel.Mobile.UI.Services.Helpers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.FindMyDog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CollapsibleInfoSection : ContentView
    {
        /// <summary>
        /// BindablePropertyCreator builds the property from the HideCommand selector, which ties
        /// the registration to the wrapper below.
        /// </summary>
        public static BindableProperty HideCommandProperty = BindablePropertyCreator.Create<CollapsibleInfoSection, ICommand>(self => self.HideCommand);

        public CollapsibleInfoSection()
        {
            InitializeComponent();
        }

        public ICommand HideCommand
        {
            // The value lives in the bindable property store rather than a field, so bindings can
            // set it.
            get => (ICommand)GetValue(HideCommandProperty);
            set => SetValue(HideCommandProperty, value);
        }
    }
}
