/*
 * Code-behind for the dogs stacked master-detail page: builds its compiled XAML layout and is tied
 * through IBasePage to DogsStackedMasterDetailPageModel.
 */
using AlviVel.Mobile.UI.PageModels.Dogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.Pages.Dogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogStackedMasterDetailPage : StackedMasterDetailPage, IBasePage<DogsStackedMasterDetailPageModel>
    {
        public DogStackedMasterDetailPage()
            : base()
        {
            InitializeComponent();
            // Keeps any enclosing NavigationPage from showing its bar above this page.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
