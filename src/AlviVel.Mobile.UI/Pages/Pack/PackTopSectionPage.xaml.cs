/*
 * Code-behind for the Pack top section page, typed to PackTopSectionPageModel through its base
 * page; the constructor only loads the compiled XAML.
 */
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.PageModels.Pack;
using AlviVel.Mobile.UI.Views.Library.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static AlviVel.Mobile.UI.Resources.DogsResources;

namespace AlviVel.Mobile.UI.Pages.Pack
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackTopSectionPage : AlviVelBasePage<PackTopSectionPageModel>
    {
        public PackTopSectionPage()
        {
            InitializeComponent();
        }
    }
}
