/*
 * Shows alerts on the application's current main page, running each one on the main thread through
 * the injected invoker. Page is read fresh on every use, and the null check runs on the calling
 * thread before marshalling, so calls made before a main page is set throw at once.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.UI.Resources;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.UI.Alerts
{
    public class AlertDialogs : IAlertDialogs
    {
        private readonly IMainThreadInvoker _mainThreadInvoker;

        public AlertDialogs(IMainThreadInvoker mainThreadInvoker)
        {
            _mainThreadInvoker = mainThreadInvoker;
        }

        private Page Page => Application.Current.MainPage;

        public async Task DisplayAlert(string title, string message, string cancel)
        {
            if (Page == null) throw new Exception("Please run Init before calling display alert.");

            await _mainThreadInvoker.InvokeOnMainThreadAsync(async () =>
            {
                await Page.DisplayAlert(title, message, cancel);
            });
        }

        public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            if (Page == null) throw new Exception("Please run Init before calling display alert.");

            return await _mainThreadInvoker.InvokeOnMainThreadAsync(async () => 
                await Page.DisplayAlert(title, message, accept, cancel));
        }

        /// <summary>
        /// Uses the two-button alert with localized Yes and Cancel labels, so the result is true
        /// when Yes is chosen.
        /// </summary>
        public async Task<bool> DisplayConfirmationPrompt(string title, string message)
        {
            return await DisplayAlert(title, message, CommonResources.DialogYes, CommonResources.DialogCancel);
        }
    }
}
