/*
 * A single check that answers whether a phone number string is acceptable.
 */
namespace AlviVel.Mobile.UI.ViewModels.UserAccount
{
    public interface IInsurancePhoneNumberValidator
    {
        bool IsValid(string phoneNumber);
    }
}
