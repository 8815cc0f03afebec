/*
 * Alert dialogs: a one-button alert, a two-button alert that returns the choice as a bool, and a
 * confirmation prompt that returns a bool.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.UI.Alerts
{
    public interface IAlertDialogs
    {
        Task DisplayAlert(string title, string message, string cancel);
        Task<bool> DisplayAlert(string title, string message, string accept, string cancel);
        Task<bool> DisplayConfirmationPrompt(string title, string message);
    }
}
