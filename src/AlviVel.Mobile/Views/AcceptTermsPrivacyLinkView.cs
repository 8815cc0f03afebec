/*
 * Shows the terms-of-use and privacy-policy acceptance sentence as a web view whose inline HTML is
 * built once in the constructor.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.Views
{
    public class AcceptTermsPrivacyLinkView : WebView
    {
        public AcceptTermsPrivacyLinkView()
        {
            Source = BuildContent();
        }
        
        private HtmlWebViewSource BuildContent() 
        {
            // Both links point to in-page fragments rather than page addresses.
            return new HtmlWebViewSource
            {
                Html = @"<html><body> 
			I accept AlviVel's <a href='#terms' style='color:orange;'>terms of use</a> and <a href='#privacy' style='color:orange;'>privacy policy</a>.
			</body></html>"
            };
        }
    }
}
