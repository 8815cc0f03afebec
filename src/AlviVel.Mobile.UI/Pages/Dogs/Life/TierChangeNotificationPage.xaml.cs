/*
 * Code-behind for a XAML page whose base class is typed to TierChangeNotificationPageModel; the
 * constructor only loads the page's compiled markup.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Life;
using AlviVel.Mobile.UI.Views.Library;
using AlviVel.Xamvvm.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Life;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TierChangeNotificationPage : AlviVelBasePage<TierChangeNotificationPageModel>
{
    public TierChangeNotificationPage()
    {
        // Builds the controls declared in the page's XAML, which XamlCompilation compiles at build
        // time.
        InitializeComponent();
    }
}
