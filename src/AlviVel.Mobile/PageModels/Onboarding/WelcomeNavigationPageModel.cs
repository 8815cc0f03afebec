/*
 * Declares the welcome navigation page model, which adds nothing to BasePageModel beyond an empty
 * constructor.
 */
using AlviVel.Common.Logging;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Auth;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;
using static AlviVel.Common.Logging.LogEntry;

namespace AlviVel.Mobile.PageModels.Onboarding
{
    public class WelcomeNavigationPageModel : BasePageModel
    {
        public WelcomeNavigationPageModel()
        {
        }
    }
}
