/*
 * Code-behind for a compiled XAML page whose generic base class ties it to
 * TierChangeNotificationPageModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Pages.Dogs.Points
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TierChangeNotificationPage : AlviVelBasePage<PageModels.Dogs.Points.TierChangeNotificationPageModel>
    {
        public TierChangeNotificationPage()
        {
            // Builds the controls declared in the page's XAML markup.
            InitializeComponent();
        }
    }
}
