/*
 * Enforces a two-day wait after the fetch-nudge modal is dismissed, using the dismissal time
 * stored in application state.
 */
using AlviVel.Common.Time;
using AlviVel.Maybe;
using AlviVel.Mobile.State;

namespace AlviVel.Mobile.UI.Services.Notification.InApp
{
    public class NudgeCooldownService : INudgeCooldownService
    {
        private static readonly TimePeriod Cooldown = TimePeriod.FromDays(2); 
        
        private readonly ITimeNow _timeNow;
        private readonly IApplicationState _applicationState;
        
        public NudgeCooldownService(ITimeNow timeNow,
                                    IApplicationState applicationState)
        {
            _timeNow = timeNow;
            _applicationState = applicationState;
        }
        
        public bool InCooldown()
        {
            Maybe<UtcTime> lastPopDate = _applicationState.FetchNudgeModalLastDismissed;
            // With no recorded dismissal there is no cooldown; a dismissal 47 hours ago gives
            // true, and one exactly 48 hours ago gives false.
            return lastPopDate.HasValue && (_timeNow.UtcNow - lastPopDate.Value) < Cooldown;
        }
        
        public void InitiateCooldown()
        {
            // Overwrites any earlier time, so the two days restart from now.
            _applicationState.FetchNudgeModalLastDismissed = _timeNow.UtcNow.ToMaybe();
        }
    }
}
