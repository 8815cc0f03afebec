/*
 * Shares a dog's referral code through the platform share sheet. An injected creator builds the
 * Xamarin.Essentials text request from the dog name and the code, and Share.RequestAsync hands
 * that request to the platform.
 */
using AlviVel.Mobile.UI.Services.Sharing;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.ViewModels.Points
{
    public class ShareReferralCode : IShareReferralCode
    {
        readonly IShareRequestCreator _shareRequestCreator;
        
        public ShareReferralCode(IShareRequestCreator shareRequestCreator)
        {
            _shareRequestCreator = shareRequestCreator;
        } 
        
        public async Task Share(string dogName, string referralCode)
        {
            ShareTextRequest request = _shareRequestCreator.ReferralCodeRequest(dogName, referralCode);
            // Awaited, so the returned task completes only after the platform share request call
            // returns.
            await Xamarin.Essentials.Share.RequestAsync(request);
        }
    }

}
