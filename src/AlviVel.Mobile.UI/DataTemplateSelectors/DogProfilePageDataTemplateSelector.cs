/*
 * Maps each membership status view model on the dog profile page to its own template by runtime
 * type, with one settable template property per status. Any other item, including null, throws
 * InvalidOperationException instead of getting a default view. A template property left unset
 * makes its status select a null template.
 */
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.DataTemplateSelectors
{
    public class DogProfilePageDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ErrorView { get; set; }
        public DataTemplate NoMembershipView { get; set; }
        public DataTemplate WebMembershipView { get; set; }
        public DataTemplate InsuranceMembershipView { get; set; }
        public DataTemplate ThisDeviceSubscriptionView { get; set; }
        public DataTemplate OtherDeviceSubscriptionView { get; set; }
        public DataTemplate LoadingSubscriptionView { get; set; }
        public DataTemplate UnrecognisedOriginView { get; set; }

        /// <summary>
        /// Type patterns are tested from top to bottom, so a view model deriving from a type listed
        /// earlier would get that earlier template. Adding a status means adding both a property
        /// and an arm here, or that status reaches the throwing default.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container) => item switch
        {
            ErrorStatusViewModel _ => ErrorView,
            NoMembershipViewModel _ => NoMembershipView,
            WebMembershipViewModel _ => WebMembershipView,
            InsuranceMembershipViewModel _ => InsuranceMembershipView,
            ThisDeviceSubscriptionViewModel _ => ThisDeviceSubscriptionView,
            OtherDeviceSubscriptionViewModel _ => OtherDeviceSubscriptionView,
            LoadingMembershipViewModel _ => LoadingSubscriptionView,
            UnrecognisedMembershipViewModel _ => UnrecognisedOriginView,
            _ => throw new System.InvalidOperationException("Unmapped membership status ViewModel")
        };
    }
}
