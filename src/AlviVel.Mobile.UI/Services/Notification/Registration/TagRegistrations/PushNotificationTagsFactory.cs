/*
 * Builds the list of tag sources the device should be registered for; on each call the list is
 * created anew and holds only a UserTagRegistration built from application state.
 */
using System.Collections.Generic;
using AlviVel.Mobile.State;

namespace AlviVel.Mobile.UI.Services.Notification.Registration.TagRegistrations {
    public class PushNotificationTagsFactory : IPushNotificationTagsFactory {
        private readonly IApplicationState _state;

        public PushNotificationTagsFactory(IApplicationState state) {
            _state = state;
        }

        public List<ITagRegistration> GetAllTags() {
            return new() {
                new UserTagRegistration(_state)
            };
        }
    }
}
