/*
 * Code-behind for a XAML page, compiled at build time, that passes PairSelectionPageModel to its
 * generic base page.
 */
using Xamarin.Forms.Xaml;

using AlviVel.Mobile.UI.PageModels.Monitor.Pair;

namespace AlviVel.Mobile.UI.Pages.Monitor.Pair
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PairSelectionPage : OrangeNavWhiteContentBasePage<PairSelectionPageModel>
    {
        public PairSelectionPage()
        {
            // Builds the page's controls from its XAML markup.
            InitializeComponent();
        }
    }
}
