using AlviVel.Mobile.UI.Views.ProfilePage.Modals;
using AlviVel.Mobile.UI.Views.UserAccount;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Insurance.ComponentViews
{
    /// <summary>
    /// The insurance step where the user checks their contact details, bound to a contact
    /// details view model. When the user's postcode differs from the dog's, the postcode alert
    /// is shown instead of the form.
    /// </summary>
    public class ContactDetailsComponentView : InsuranceComponentContentBaseView
    {
        public ContactDetailsComponentView()
        {
            var personalDetails = new PersonalDetailsView { AutomationId = "InsurancePersonalDetailsView" };
            personalDetails.SetBinding(BindingContextProperty, "PersonalDetailsViewModel");
            personalDetails.SetBinding(IsVisibleProperty, new Binding("IsPostcodeAlertVisible", converter: new Converters.InvertBooleanConverter()));

            var postcodeAlert = new PostcodeAlertView();
            postcodeAlert.SetBinding(PostcodeAlertView.SubtitleProperty, "PostcodeAlertSubTitle");
            postcodeAlert.SetBinding(PostcodeAlertView.DogsPostcodeProperty, "DogsPostcodeDisplayString");
            postcodeAlert.SetBinding(PostcodeAlertView.UserPostcodeProperty, "UserPostcodeDisplayString");
            postcodeAlert.SetBinding(PostcodeAlertView.CorrectMyPostcodeCommandProperty, "CorrectMyPostCodeCommand");
            postcodeAlert.SetBinding(PostcodeAlertView.CancelCommandProperty, "CancelCommand");
            postcodeAlert.SetBinding(IsVisibleProperty, "IsPostcodeAlertVisible");

            Content = new StackLayout { Padding = new Thickness(15, 0), Children = { personalDetails, postcodeAlert } };
        }
    }
}
