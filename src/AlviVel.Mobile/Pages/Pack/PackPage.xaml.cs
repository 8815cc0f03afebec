/*
 * Code-behind that builds the pack page from its compiled XAML, with PackPageModel as its page
 * model type.
 */
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.PageModels.Pack;

namespace AlviVel.Mobile.Pages.Pack
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackPage : AlviVelBasePage<PackPageModel>
    {
        public PackPage()
        {
            InitializeComponent();
        }
    }
}
