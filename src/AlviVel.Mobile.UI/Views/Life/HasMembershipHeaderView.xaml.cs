/*
 * Code-behind for a XAML-compiled header view; it adds no logic beyond loading its markup when
 * constructed.
 */
using Lottie.Forms;
using AlviVel.Mobile.UI.PageModels.Dogs.Life;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Life
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HasMembershipHeaderView : ContentView
    {
        public HasMembershipHeaderView()
        {
            // Builds the view's controls from its compiled XAML, so anything declared in the
            // markup exists only after this call.
            InitializeComponent();
        }
    }
}
