/*
 * Xamarin.Forms page typed by its generic base to RestoreSubscriptionPageModel; its constructor
 * here loads the XAML layout.
 */
using AlviVel.Mobile.UI.DataTemplateSelectors;
using AlviVel.Mobile.UI.PageModels.Subscription;
using AlviVel.Mobile.UI.Views.Library.Navigation;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Subscription
{
    public partial class RestoreSubscriptionPage : AlviVelBasePage<RestoreSubscriptionPageModel>
    {
        public RestoreSubscriptionPage()
        {
            // Creates the controls declared in XAML, so they exist before use.
            InitializeComponent();
        }
    }
}
