/*
 * Compares the tags the app wants registered with the tags recorded as registered. The wanted tags
 * come from every tag source whose GetValidTagRegistration has a value. GetMissingRegistration
 * returns wanted tags that are not stored, and GetExceededRegistration returns stored tags that
 * are no longer wanted.
 */
using System.Collections.Generic;
using System.Linq;

namespace AlviVel.Mobile.UI.Services.Notification.Registration.TagRegistrations {
    public class TagsRegistrationsProvider : ITagsRegistrationsProvider{
        private readonly ITagRegistrationStore _tagStore;
        private readonly IPushNotificationTagsFactory _tagsFactory;
        
        public TagsRegistrationsProvider(ITagRegistrationStore tagStore, IPushNotificationTagsFactory tagsFactory) {
            _tagStore = tagStore;
            _tagsFactory = tagsFactory;
        }

        public List<string> GetMissingRegistration() {
            var tags = _tagsFactory.GetAllTags().Where(x => x.GetValidTagRegistration().HasValue).Select(x => x.GetValidTagRegistration().Value);
            var storedTags = _tagStore.GetTags();
            // Except also removes duplicates; for example, wanted [u1] against stored [u0] gives
            // missing [u1] and exceeded [u0].
            return tags.Except(storedTags).ToList();
        }
        public List<string> GetExceededRegistration() {
            var tags = _tagsFactory.GetAllTags().Where(x => x.GetValidTagRegistration().HasValue).Select(x => x.GetValidTagRegistration().Value);
            var storedTags = _tagStore.GetTags();
            return storedTags.Except(tags).ToList();
        }
    }
}
