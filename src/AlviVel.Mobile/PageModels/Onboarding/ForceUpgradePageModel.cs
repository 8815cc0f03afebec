/*
 * Supplies the force-upgrade page with its instructions text, choosing the Android or iOS resource
 * string by the running platform. The public constructor resolves application state from
 * AlviVelIoC and passes it to the private one, which stores it.
 */
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Utilities;

namespace AlviVel.Mobile.PageModels.Onboarding
{
    public class ForceUpgradePageModel : AlviVelPageModel
    {
        private readonly IApplicationState _state;

        public string ForceUpgradePageInstructionsString =>
            PlatformHelper.IsAndroid
                ? OnboardingResources.ForceUpgradePageInstructionsAndroid
                : OnboardingResources.ForceUpgradePageInstructionsIos;

        public ForceUpgradePageModel()
            : this(
                AlviVelIoC.Resolve<IApplicationState>())
        {
        }

        private ForceUpgradePageModel(
            IApplicationState state)
        {
            _state = state;
        }
    }
}
