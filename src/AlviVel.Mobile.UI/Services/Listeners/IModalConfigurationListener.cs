/*
 * Adds no members to IListener, giving listeners a distinct type.
 */
namespace AlviVel.Mobile.UI.Services.Listeners
{
    public interface IModalConfigurationListener : IListener
    {
    }
}
