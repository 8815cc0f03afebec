/*
 * Tracks whether a fetch-nudge modal is in progress. Subscribe sets Busy and starts listening for
 * popped modals. The flag clears on Unsubscribe, or when a popped modal is a navigation page whose
 * root page is bound to a FetchNudgePageModel, which also stops the listening.
 */
using AlviVel.Mobile.CurrentApplication;
using AlviVel.Mobile.UI.PageModels.Dogs.Notifications;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.Notification.InApp
{
    public class CurrentNudgeService : ICurrentNudgeService
    {
        private readonly ICurrentApplication _currentApplication;
        
        public CurrentNudgeService(ICurrentApplication currentApplication)
        {
            _currentApplication = currentApplication;
            Busy = false;
        }
        
        public bool Busy { get; private set; }
        
        public void Subscribe()
        {
            _currentApplication.ModalPopped += Unlock;
            Busy = true;
        }
        
        public void Unsubscribe()
        {
            _currentApplication.ModalPopped -= Unlock;
            Busy = false;
        }
        
        private void Unlock(object sender, ModalPoppedEventArgs args)
        {
            // Other modals popping leave Busy set; this navigation-page shape matches what
            // FetchNudgeModalPusher pushes.
            if (args.Modal is NavigationPage navigationPage
                && navigationPage.RootPage.BindingContext is FetchNudgePageModel)
            {
                Busy = false;
                _currentApplication.ModalPopped -= Unlock;
            }
        }
    }
}
