using AlviVel.Mobile.Connections.Version;
using AlviVel.Mobile.State;

namespace AlviVel.Mobile.UI.Services.Device
{
    /// <summary>
    /// The id is the one the application state generates once and keeps for this installation.
    /// </summary>
    public class DeviceIdService : IDeviceIdService
    {
        private readonly IApplicationState _applicationState;

        public DeviceIdService(IApplicationState applicationState)
        {
            _applicationState = applicationState;
        }

        public string GetUniqueDeviceId() => _applicationState.DeviceId.ToString();
    }
}
