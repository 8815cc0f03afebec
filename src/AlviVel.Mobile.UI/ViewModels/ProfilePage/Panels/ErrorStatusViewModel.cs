/*
 * Builds an error status view for a membership. A localised fallback message is split around a
 * placeholder into two text pieces, and a command opens the contact-us route.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Time;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels
{
    public class ErrorStatusViewModel : MembershipStatusBaseViewModel
    {
        private readonly IOpenUrlService _openUrlService;

        public ErrorStatusViewModel(string errorCode, IOpenUrlService openUrlService)
        {
            _openUrlService = openUrlService;
            // The resource is formatted with the literal "{0}" as its first argument so the
            // placeholder survives as a marker; the error code goes in as the second argument. For
            // example, "{0} failed ({1})" becomes "{0} failed (E42)".
            var fallback = string.Format(AlviVelLifeResources.StatusViewFallbackText2, "{0}", errorCode);
            // Splitting on the marker gives the text before and after it, so the example yields ""
            // and " failed (E42)". The resource must contain the {0} placeholder, or parts[1] does
            // not exist.
            var parts = fallback.Split(new string[] { "{0}" }, StringSplitOptions.None);
            BottomText1 = parts[0];
            BottomText2 = parts[1];
            ContactUsCommand = new BaseCommand((async (t) => await ContactUs()));
        }

        private async Task ContactUs()
        {
            await _openUrlService.ContactUs();
        }
        
        public string BottomText1 { get; }
        
        public string BottomText2 { get; }
        
        public ICommand ContactUsCommand { get; }
    }
}
