/*
 * Contract returning two lists of tag strings, one of missing registrations and one of exceeded
 * ones.
 */
using System.Collections.Generic;

namespace AlviVel.Mobile.UI.Services.Notification.Registration.TagRegistrations
{
    public interface ITagsRegistrationsProvider
    {
        List<string> GetMissingRegistration();
        List<string> GetExceededRegistration();
    }
}
