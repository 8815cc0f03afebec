/*
 * Code-behind that builds this Xamarin.Forms view from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Activity
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class GoalStarView : ContentView
    {
        public GoalStarView ()
        {
            // Creates the XAML-declared children; named elements are unset before this call.
            InitializeComponent ();
        }
    }
}
