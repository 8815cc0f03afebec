/*
 * Page-bound alert dialog contract: Init takes a Xamarin.Forms Page, and the DisplayAlert
 * overloads mirror its one-button and accept/cancel forms.
 */
using System.Threading.Tasks;

using Xamarin.Forms;


namespace AlviVel.Mobile.Services.UI
{
	public interface IAlertDialogs
	{
		void Init(Page page);

		Task DisplayAlert(string title, string message, string cancel);

		Task<bool> DisplayAlert(string title, string message, string accept, string cancel);

    /// <summary>
    /// Matches Cancel / Modify from actual spec.
    /// </summary>
    Task<bool> DisplayConfirmationPrompt(string title, string message);
	}
}
