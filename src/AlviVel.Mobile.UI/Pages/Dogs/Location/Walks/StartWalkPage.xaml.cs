/*
 * A Xamarin.Forms page typed to StartWalkPageModel through its generic base page, with its layout
 * compiled from XAML at build time.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Location.Walks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Location.Walks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartWalkPage : AlviVelBasePage<StartWalkPageModel>
    {
        public StartWalkPage() : base()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
