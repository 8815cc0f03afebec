/*
 * Declares a parameterless compatibility check that returns bool.
 */
namespace AlviVel.Mobile.UI.Services.FeatureLock
{
    public interface IFetchHardwareCompatibiltyChecker
    {
        bool IsCompatibile();
    }
}
