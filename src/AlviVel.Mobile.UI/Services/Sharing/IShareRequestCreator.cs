/*
 * Builds a Xamarin.Essentials ShareTextRequest from a dog name and a referral code.
 */
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.Services.Sharing
{
    public interface IShareRequestCreator
    {
        ShareTextRequest ReferralCodeRequest(string dogName, string referralCode);
    }
}
