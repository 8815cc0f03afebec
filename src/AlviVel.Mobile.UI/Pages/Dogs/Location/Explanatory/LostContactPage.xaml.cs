/*
 * Code-behind for a build-time compiled XAML page, whose generic base class is typed to
 * LostContactPageModel.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Location.Explanatory;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Location.Explanatory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LostContactPage : AlviVelBasePage<LostContactPageModel>
    {
        public LostContactPage()
        {
            // Builds the controls declared in the XAML; they stay unset until this runs.
            InitializeComponent();
        }
    }
}
