using Android.Content;
using Android.Views.InputMethods;
using AlviVel.Mobile.UI.Services.Device;

namespace AlviVel.Mobile.Droid.Services
{
    /// <summary>
    /// Closes the soft keyboard of the current activity; with no activity in front it does nothing.
    /// </summary>
    public class Keyboard : IKeyboard
    {
        public void HideKeyboard()
        {
            var activity = Xamarin.Essentials.Platform.CurrentActivity;
            if (activity == null)
            {
                return;
            }

            var inputMethodManager = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
            var token = activity.CurrentFocus?.WindowToken ?? activity.Window?.DecorView.WindowToken;
            if (inputMethodManager != null && token != null)
            {
                inputMethodManager.HideSoftInputFromWindow(token, HideSoftInputFlags.None);
            }
        }
    }
}
