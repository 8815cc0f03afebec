/*
 * Code-behind for a compiled XAML page tied to PreEditWarningPageModel through the generic base
 * page; it only loads its layout.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Insurance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreEditWarningPage : AlviVelBasePage<PreEditWarningPageModel>
    {
        public PreEditWarningPage()
        {
            // Builds the controls declared in this page's XAML markup.
            InitializeComponent();
        }
    }
}
