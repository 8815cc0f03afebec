/*
 * Maps the result of a dog-monitor lookup to a monitor type. A failed lookup gives Unknown, and a
 * successful lookup with no monitor gives None. An attached monitor gives Cellular for a location
 * monitor, Bluetooth for a Bluetooth monitor, and Unknown for any other monitor type.
 */
using AlviVel.Common.Monitors;
using AlviVel.Common.Shared.Monad;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Services.Monitors {
    public static class AttachedMonitorTypeCheckingService {
        public static PossibleMonitorType Check(Result<Maybe<DogMonitor>> dogMonitorResult) {
            if (dogMonitorResult.Failed) {
                return PossibleMonitorType.Unknown;
            }
            if (dogMonitorResult.Data.Value.IsNothing()) {
                return PossibleMonitorType.None;
            }
            return dogMonitorResult.Data.Value.Value.Monitor switch {
                LocationMonitor _ => PossibleMonitorType.Cellular,
                BluetoothMonitor _ => PossibleMonitorType.Bluetooth,
                _ => PossibleMonitorType.Unknown
            };
        }
    }
}
