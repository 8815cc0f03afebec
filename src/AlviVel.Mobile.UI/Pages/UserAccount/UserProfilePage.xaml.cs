/*
 * Gives the profile page a dark grey status bar only while it is on screen: each appearance adds a
 * status-bar colour effect and each disappearance removes it again.
 */
using AlviVel.Mobile.UI.Effects;
using AlviVel.Mobile.UI.PageModels.UserAccount;
using AlviVel.Mobile.UI.Theme;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.UserAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserProfilePage : AlviVelBasePage<UserProfilePageModel>
    {
        public UserProfilePage() => InitializeComponent();

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Effects.Add(new CustomStatusBarColorEffect { StatusBarColor = Colours.DarkGrey });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // SingleOrDefault throws if two such effects are present, so this relies on each
            // appearance being followed by a disappearance.
            var customStatusBarColorEffect = Effects.SingleOrDefault(e => e is CustomStatusBarColorEffect);
            if (customStatusBarColorEffect != null)
            {
                Effects.Remove(customStatusBarColorEffect);
            }
        }
    }
}
