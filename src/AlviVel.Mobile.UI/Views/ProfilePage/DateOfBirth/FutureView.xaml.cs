/*
 * Code-behind for a XAML view that is compiled at build time; its constructor only loads the
 * markup.
 */
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.DateOfBirth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FutureView
    {
          
        public FutureView()
        {
            // Builds the controls declared in the paired XAML file.
            InitializeComponent();
        }


        
    }
}
