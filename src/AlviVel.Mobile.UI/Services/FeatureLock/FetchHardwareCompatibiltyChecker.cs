/*
 * Treats a device as compatible unless its model identifier, fixed at construction, starts with
 * "iPhone9".
 */
namespace AlviVel.Mobile.UI.Services.FeatureLock
{
    public class FetchHardwareCompatibiltyChecker : IFetchHardwareCompatibiltyChecker
    {
        private readonly string _deviceModel;

        public FetchHardwareCompatibiltyChecker(string deviceModel)
        {
            _deviceModel = deviceModel;
        }
        public bool IsCompatibile()
        {
            return !IsIPhone7(_deviceModel);
        }

        private bool IsIPhone7(string deviceModel)
        {
            // A null model throws here.
            return deviceModel.StartsWith("iPhone9");
        }
    }
}
