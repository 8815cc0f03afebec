/*
 * Declares no members, so implementing it requires nothing of a class.
 */
namespace AlviVel.Mobile.UI.ViewModels.Insurance.Component
{
    public interface IPriceChangeAlertViewModel
    {
    }
}
