/*
 * Creates the page from its XAML, then adjusts the email box padding for the platform.
 */
namespace AlviVel.Mobile.Pages.Dogs.Header {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class ShareOwnershipPage : AlviVelBasePage<AlviVel.Mobile.PageModels.Dogs.Header.ShareOwnershipPageModel> {
        
        public ShareOwnershipPage() {
            this.InitializeComponent();

            // Needs InitializeComponent first so EmailWrapperBox exists; iOS gets 10 vertical
            // padding, other platforms 0, both 5 horizontal.
            this.EmailWrapperBox.Padding = AlviVel.Mobile.Utilities.PlatformHelper.IsIOS
                ? new Xamarin.Forms.Thickness(5, 10)
                : new Xamarin.Forms.Thickness(5, 0);
        }
    }
}
