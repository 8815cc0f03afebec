/*
 * Code-behind for a XAML content view that adds no logic or state beyond loading its markup.
 */
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Activity
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityMonthHeaderView : ContentView
    {
        public ActivityMonthHeaderView()
        {
            // Builds the elements declared in the XAML, so they exist only after this call.
            InitializeComponent();
        }
    }
}
