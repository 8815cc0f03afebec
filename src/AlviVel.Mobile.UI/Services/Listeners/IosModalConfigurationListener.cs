/*
 * Forces each modal page pushed on iOS to full-screen presentation while the listener is active.
 * The handler is attached once in the constructor and checks the listening flag on every push, so
 * StartListening and StopListening turn the behaviour on and off.
 */
using AlviVel.Mobile.CurrentApplication;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace AlviVel.Mobile.UI.Services.Listeners
{
    public class IosModalConfigurationListener : Listener, IModalConfigurationListener
    {
        public IosModalConfigurationListener(ICurrentApplication currentApplication)
        {
            currentApplication.ModalPushing += (s, e) =>
            {
                if (!_isListening)
                {
                    return;
                }

                var currentPageModalStyle = e.Modal.On<iOS>().ModalPresentationStyle();
                // The style is written only when it differs, so pages already set to full screen
                // are left untouched.
                if (currentPageModalStyle != UIModalPresentationStyle.FullScreen)
                {
                    e.Modal.On<iOS>().SetModalPresentationStyle(UIModalPresentationStyle.FullScreen);
                }
            };
        }
    }
}
