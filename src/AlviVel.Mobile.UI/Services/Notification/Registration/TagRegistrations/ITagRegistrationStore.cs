/*
 * Contract for a store of tag strings: add a list, clear the store, and enumerate the stored tags.
 */
using System.Collections.Generic;

namespace AlviVel.Mobile.UI.Services.Notification.Registration.TagRegistrations
{
    public interface ITagRegistrationStore
    {
        void AddTags(List<string> taglist);
        void Clear();
        IEnumerable<string> GetTags();
    }
}
