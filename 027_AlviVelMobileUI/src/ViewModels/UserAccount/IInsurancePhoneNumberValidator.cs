namespace AlviVel.Mobile.UI.ViewModels.UserAccount
{
    public interface IInsurancePhoneNumberValidator
    {
    }
}
