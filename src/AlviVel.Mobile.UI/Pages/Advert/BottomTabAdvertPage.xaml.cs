/*
 * Code-behind for a XAML page whose markup is compiled at build time.
 */
using AlviVel.Mobile.UI.PageModels.Advert;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Advert
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomTabAdvertPage
    {

        public BottomTabAdvertPage()
        {
            // Builds the controls declared in XAML; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
