/*
 * Hosts the sign-in content, whose controls are built from compiled XAML by InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignInView : ContentView
    {
        public SignInView()
        {
            InitializeComponent();
        }    
    }
}
