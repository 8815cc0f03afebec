/*
 * Shows the onboarding welcome page with its upgrade text taken from resources. Each time the page
 * appears it adds a status bar colour effect, and it removes that effect when the page disappears.
 * On the first appearance only, it asks its page model to check whether the user is verifying.
 */
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;
using AlviVel.Mobile.PageModels.Onboarding;
using System.Linq;
using AlviVel.Mobile.Effects;
using AlviVel.Mobile.Theme;

namespace AlviVel.Mobile.Pages.Onboarding
{
    public partial class WelcomePage : AlviVelBasePage<WelcomePageModel>
    {
        /// <summary>
        /// Set on the first appearance so the verification check runs once per page instance.
        /// </summary>
        private bool _hasShown;

        public WelcomePage()
        {
            InitializeComponent();
            WelcomeUpgradeContent.Text = AlviVel.Mobile.Resources.OnboardingResources.WelcomePageUpgradeContent;
        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();

            Effects.Add(new CustomStatusBarColorEffect {
                StatusBarColor = Brand.SplashGradientColourTop
            });
            
            if(!_hasShown)
            {
                _hasShown = true;
                this.ExecuteOnPageModel(async (m) =>
                {
                    m.CheckIfUserVerifying();
                });
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Removes the effect added in OnAppearing, so the next appearance adds a new one
            // instead of stacking them.
            var effect = Effects.SingleOrDefault(e => e is CustomStatusBarColorEffect);

            if (effect != null)
                Effects.Remove(effect);
        }
    }
}
