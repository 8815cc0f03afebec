/*
 * Keeps the tags already registered for push notifications as a single serialised list string in
 * application state. AddTags merges new tags into the stored list and rewrites the whole string.
 * GetTags deserialises that string and gives an empty sequence when nothing is stored.
 */
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Mobile.State;

namespace AlviVel.Mobile.UI.Services.Notification.Registration.TagRegistrations {
    public class TagRegistrationStore : ITagRegistrationStore{
        private readonly IApplicationState _state;
        private readonly ISerialisation _serialisation;

        public TagRegistrationStore(IApplicationState state, ISerialisation serialisation) {
            _state = state;
            _serialisation = serialisation;
        }

        public void AddTags(List<string> taglist) {
            var tags = GetTags().ToList();
            foreach (var tag in taglist) {
                // Null or empty tags are skipped, and tags already present are not added again;
                // for example, stored [a] plus [a, b] is saved as [a, b].
                if (!string.IsNullOrEmpty(tag) && !tags.Contains(tag)) {
                    tags.Add(tag.Trim());
                }
            }
            _state.RegisteredTags = _serialisation.Serialise(tags);
        }

        public void Clear() {
            // An empty string is what GetTags treats as having no tags.
            _state.RegisteredTags = string.Empty;
        }

        public IEnumerable<string> GetTags() {
            if (!string.IsNullOrEmpty(_state.RegisteredTags)) {
                return _serialisation.Deserialise<List<string>>(_state.RegisteredTags);
            }
            return Enumerable.Empty<string>();
        }
    }
}
