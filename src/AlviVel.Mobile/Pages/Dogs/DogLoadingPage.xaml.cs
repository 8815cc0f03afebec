/*
 * Code-behind for a Xamarin.Forms page tied to DogLoadingPageModel; its only behaviour is toggling
 * the side menu on a tap.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MR.Gestures;

namespace AlviVel.Mobile.Pages.Dogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogLoadingPage : AlviVelBasePage<AlviVel.Mobile.PageModels.Dogs.DogLoadingPageModel>
    {
        public DogLoadingPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Takes MR.Gestures tap arguments but ignores them.
        /// </summary>
        void AlviVelPawButtonTapped(object sender, TapEventArgs e)
        {
            ToggleSideMenu();
        }
    }
}
