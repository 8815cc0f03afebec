/*
 * Code-behind for a page whose XAML is compiled at build time; its generic base class ties it to
 * DogsTopSectionPageModel, and the constructor only builds the view.
 */
using System.Runtime.CompilerServices;
using AlviVel.Mobile.UI.PageModels.Dogs;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Mobile.Utilities.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Mobile.UI.Views.Library.Navigation;

namespace AlviVel.Mobile.UI.Pages.Dogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogSelectorPage : AlviVelBasePage<DogsTopSectionPageModel>
    {
        public DogSelectorPage()
        {
            // Creates the controls declared in the matching XAML; without this call the page shows
            // nothing.
            InitializeComponent();
        }
    }
}
