/*
 * Declares a parameterless bool check, UseCompatibilityView.
 */
namespace AlviVel.Mobile.UI.Services.FeatureLock
{
    public interface IFetchViewCompatibilityChecker
    {
        bool UseCompatibilityView();
    }
}
