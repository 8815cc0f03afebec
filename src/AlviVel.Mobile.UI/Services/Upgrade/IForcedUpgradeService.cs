/*
 * Returns an upgrade navigation page when one is required, otherwise an empty Maybe.
 */
using Xamarin.Forms;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Services.Upgrade
{
    public interface IForcedUpgradeService
    {
        Maybe<NavigationPage> GetUpgradePageIfRequired();
    }
}
