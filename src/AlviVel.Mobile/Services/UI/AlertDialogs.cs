/*
 * Wraps a Xamarin.Forms page to show alerts. Init must be called with a non-null page before
 * either DisplayAlert overload. The confirmation prompt goes through the two-button alert using
 * the localized Yes and Cancel labels.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Mobile.Resources;
using Xamarin.Forms;

namespace AlviVel.Mobile.Services.UI
{
    /// <inheritdoc cref="IAlertDialogs"/>
    public class AlertDialogs : IAlertDialogs
    {
        /// <summary>
        /// See interface.
        /// </summary>
        public void Init(Page page)
        {
            // Null is rejected here, so the checks in the alert methods fail only when Init was
            // never run.
            _page = page ?? throw new ArgumentNullException(nameof(page));
        }

        /// <summary>
        /// See interface.
        /// </summary>
        public async Task DisplayAlert(string title, string message, string cancel)
        {
            if (_page == null)
            {
                throw new Exception("Please run Init before calling display alert.");
            }

            await _page.DisplayAlert(title, message, cancel);
        }

        /// <summary>
        /// See interface.
        /// </summary>
        public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            if (_page == null)
            {
                throw new Exception("Please run Init before calling display alert.");
            }

            // True when the user taps accept and false when they tap cancel.
            return await _page.DisplayAlert(title, message, accept, cancel);
        }

        /// <summary>
        /// See interface.
        /// </summary>
        public async Task<bool> DisplayConfirmationPrompt(string title, string message)
        {
            // Inherits the Init requirement of the two-button alert it calls.
            return await DisplayAlert(title, message, CommonResources.DialogYes, CommonResources.DialogCancel);
        }

        /// <summary>
        /// Set only by Init. A later Init replaces it, so alerts appear on the most recently given
        /// page.
        /// </summary>
        Page _page;
    }
}
