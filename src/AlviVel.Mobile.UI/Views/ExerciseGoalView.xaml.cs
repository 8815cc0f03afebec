/*
 * Code-behind for a Xamarin.Forms content view whose layout is XAML, compiled at build time.
 */
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExerciseGoalView : ContentView
    {
        public ExerciseGoalView()
        {
            // Builds the XAML-declared elements, which don't exist until this call returns.
            InitializeComponent();
        }
    }
}
