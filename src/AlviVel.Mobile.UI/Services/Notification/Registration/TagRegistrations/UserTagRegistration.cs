/*
 * Provides the push-notification tag for the signed-in user, built from the user id in application
 * state, or Nothing when no user id is stored.
 */
using AlviVel.Common.Extensions;
using AlviVel.Common.Support.PushNotification;
using AlviVel.Mobile.State;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Services.Notification.Registration.TagRegistrations
{
    public class UserTagRegistration : ITagRegistration
    {
        private readonly IApplicationState _state;
        
        public UserTagRegistration(IApplicationState state)
        {
            _state = state;
        }
        
        public Maybe<string> GetValidTagRegistration()
        {
            return _state.HasUserId ? new UserNotificationTag(_state.UserId.ToId<Common.Domain.User>()).Tag.ToMaybe() : Maybe<string>.Nothing;
        }
    }
}
