/*
 * A tag source that yields a tag string wrapped in Maybe, so it can yield none.
 */
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Services.Notification.Registration.TagRegistrations
{
    public interface ITagRegistration
    {
         Maybe<string> GetValidTagRegistration();
    }
}
