/*
 * Declares Perform, which takes an optional prior charging flag and an optional new BatteryInfo,
 * either of which may be empty.
 */
using AlviVel.Common.Location;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Services.Haptic
{
    public interface IChargingHapticFeedbackService
    {
        void Perform(
            Maybe<bool> priorChargingState, 
            Maybe<BatteryInfo> newBatteryState);
    }
}
