/*
 * Builds an advert panel for the post-fetch monitor screen, bound to the fetch view model, with
 * one label's text filled in from a resource string.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.PageModels.Monitor.Fetch;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;

namespace AlviVel.Mobile.UI.Views.Monitor.PostFetch
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PostFetchAdvertView : PostFetchContentView
    {
        public PostFetchAdvertView(PostFetchViewModel bindingContext)
        {
            BindingContext = bindingContext;
            InitializeComponent();

            // Must follow InitializeComponent, which assigns the named label field this method
            // writes to.
            SetUpHighlightedSpan();
        }

        private void SetUpHighlightedSpan()
        {
            // The resource string's format placeholder receives the fixed product name.
            asAAlviVelLifeMemberLabel.Text = string.Format(MonitorResources.FetchPageAdvertisementText2, "AlviVel Life");
        }
    }
}
