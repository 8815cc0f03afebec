/*
 * A page whose content comes from its compiled XAML, with its page-model type supplied through the
 * generic base page.
 */
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.PageModels.Dogs.Header;
using AlviVel.Mobile.Services;
using AlviVel.Mobile.Theme;
using AlviVel.Mobile.Views;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Pages.Dogs.Header
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickProfilePhotoPage : OrangeNavWhiteContentBasePage<PickProfilePhotoPageModel>
    {
        public PickProfilePhotoPage()
        {
            // Builds the controls declared in the XAML; without this call the page shows none of
            // its markup.
            InitializeComponent();
        }
    }
}
