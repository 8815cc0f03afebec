/*
 * Code-behind for a page bound to TopSectionPageModel that builds its XAML layout and opens or
 * closes the side menu when the paw button is tapped.
 */
using System.Xml.Serialization;

using MR.Gestures;

using AlviVel.Mobile.PageModels.Dogs;
using AlviVel.Mobile.Views;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Pages.Dogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogSelectorPage : AlviVelBasePage<TopSectionPageModel>
    {
        public DogSelectorPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each tap on the paw button calls ToggleSideMenu from the base page.
        /// </summary>
        private void AlviVelPawButtonTapped(object sender, TapEventArgs e)
        {
            ToggleSideMenu();
        }
    }
}
