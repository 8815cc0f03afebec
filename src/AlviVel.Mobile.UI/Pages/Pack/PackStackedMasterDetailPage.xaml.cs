/*
 * Code-behind for a stacked master-detail page, paired with PackStackedMasterDetailPageModel
 * through the IBasePage interface and built from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.PageModels.Pack;

namespace AlviVel.Mobile.UI.Pages.Pack
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackStackedMasterDetailPage : StackedMasterDetailPage, AlviVel.Xamvvm.Core.IBasePage<PackStackedMasterDetailPageModel>
    {
        public PackStackedMasterDetailPage()
        {
            InitializeComponent();

            // Hides the bar that an enclosing NavigationPage would otherwise draw above this page.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
