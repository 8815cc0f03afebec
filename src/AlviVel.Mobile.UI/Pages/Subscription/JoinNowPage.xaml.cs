/*
 * Xamarin.Forms code-behind for a page typed to JoinNowPageModel through its generic base class;
 * its only work is building the view declared in XAML.
 */
using AlviVel.Mobile.UI.PageModels.Subscription;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Subscription
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JoinNowPage : AlviVelBasePage<JoinNowPageModel>
    {
        /// <summary>
        /// Initializes a new <see cref="JoinNowPage"/> object.
        /// </summary>
        public JoinNowPage()
        {
            // Creates the controls declared in this page's XAML markup.
            this.InitializeComponent(); 
        }
    }
}
