/*
 * Web view that, when constructed, shows a fixed HTML sentence accepting the terms of use and
 * privacy policy, with orange links to the fragments #terms and #privacy.
 */
namespace AlviVel.Mobile.UI.Views
{
    using Xamarin.Forms;

    public class AcceptTermsPrivacyLinkView : WebView
    {
        public AcceptTermsPrivacyLinkView()
        {
            // The source is set during construction, so the caller needs no further setup to show
            // the sentence.
            Source = BuildContent();
        }

        private HtmlWebViewSource BuildContent()
        {
            var htmlContent = new HtmlWebViewSource
            {
                Html = "<html><body>\n\t\t\tI accept AlviVel's <a href='#terms' style='color:orange;'>terms of use</a> and <a href='#privacy' style='color:orange;'>privacy policy</a>.\n\t\t\t</body></html>"
            };

            return htmlContent;
        }
    }
}
