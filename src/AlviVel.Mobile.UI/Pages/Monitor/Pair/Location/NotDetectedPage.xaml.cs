/*
 * Code-behind for a XAML page compiled at build time, whose generic base class ties it to
 * NotDetectedPageModel; it only loads its markup.
 */
using AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Monitor.Pair.Location
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotDetectedPage : OrangeNavWhiteContentBasePage<NotDetectedPageModel>
    {
        public NotDetectedPage()
        {
            // Builds the controls declared in the paired XAML file; without this call the page
            // shows no content.
            InitializeComponent();
        }
    }
}
