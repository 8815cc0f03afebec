/*
 * Code-behind for a Xamarin.Forms content view whose layout is declared in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Insurance
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class RatingFactorPanel : ContentView
    {
        public RatingFactorPanel()
        {
            // Builds the XAML-declared content; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
