/*
 * Supplies the force-upgrade page with instructions chosen per platform: the Android resource text
 * when PlatformHelper reports Android, the iOS text otherwise.
 */
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Utilities;
using AlviVel.Mobile.UI.Views;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding
{
    public class ForceUpgradePageModel : AlviVelPageModel
    {
        private readonly IApplicationState _state;

        public ForceUpgradePageModel(IApplicationState state)
        {
            _state = state;
        }

        /// <summary>
        /// Evaluated on every read.
        /// </summary>
        public string ForceUpgradePageInstructionsString => PlatformHelper.IsAndroid
                            ? OnboardingResources.ForceUpgradePageInstructionsAndroid
                            : OnboardingResources.ForceUpgradePageInstructionsIos;
    }
}
