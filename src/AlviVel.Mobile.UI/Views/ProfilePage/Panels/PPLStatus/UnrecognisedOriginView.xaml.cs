/*
 * Code-behind for a compiled-XAML PPLStatusContentView whose content is defined entirely in
 * markup.
 */
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels.PPLStatus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnrecognisedOriginView : PPLStatusContentView
    {
        public UnrecognisedOriginView()
        {
            // Builds the markup-defined elements, which are unavailable until this call runs.
            InitializeComponent();
        }
    }
}
