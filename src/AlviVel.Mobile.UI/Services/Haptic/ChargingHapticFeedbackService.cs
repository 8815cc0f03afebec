/*
 * Plays a haptic cue when the charging state changes: success when charging starts and a warning
 * when it stops. Either state may be unknown. When one side is unknown, only the known side is
 * considered, and when both are unknown no feedback is given. Any exception from the haptics is
 * logged as a warning and swallowed.
 */
using System;
using AlviVel.Common.Location;
using AlviVel.Common.Logging;
using AlviVel.Maybe;
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.Services.Haptic
{
    public class ChargingHapticFeedbackService : IChargingHapticFeedbackService
    {
        private readonly IHapticFeedback _hapticFeedback;
        private readonly ILogger _logger;

        public ChargingHapticFeedbackService(IHapticFeedback hapticFeedback, ILogger logger)
        {
            _hapticFeedback = hapticFeedback;
            _logger = logger;
        }
        
        public void Perform(Maybe<bool> priorChargingState, Maybe<BatteryInfo> newBatteryState)
        {
            try
            {
                // With both states known, not charging to charging gives success, and charging to
                // not charging gives a warning. No change gives nothing.
                if (priorChargingState.HasValue && newBatteryState.HasValue)
                {
                    if (!priorChargingState.Value && newBatteryState.Value.IsCharging)
                        _hapticFeedback.NotifySuccess();
                    else if (priorChargingState.Value && !newBatteryState.Value.IsCharging)
                        _hapticFeedback.NotifyWarning();
                }
                else if (!priorChargingState.HasValue && newBatteryState.HasValue)
                {
                    if (newBatteryState.Value.IsCharging)
                    {
                        _hapticFeedback.NotifySuccess();
                    }
                }
                else if (priorChargingState.HasValue && !newBatteryState.HasValue)
                {
                    // An unknown new state after charging is treated as unplugging.
                    if (priorChargingState.Value)
                    {
                        _hapticFeedback.NotifyWarning();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogLevel.Warn, this, ex);
            }
         }
    }
}
