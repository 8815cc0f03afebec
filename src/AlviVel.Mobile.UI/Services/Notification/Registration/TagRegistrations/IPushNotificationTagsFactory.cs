/*
 * Contract that supplies tag registration sources as a list of ITagRegistration.
 */
using System.Collections.Generic;

namespace AlviVel.Mobile.UI.Services.Notification.Registration.TagRegistrations
{
    public interface IPushNotificationTagsFactory
    {
        List<ITagRegistration> GetAllTags();
    }
}
