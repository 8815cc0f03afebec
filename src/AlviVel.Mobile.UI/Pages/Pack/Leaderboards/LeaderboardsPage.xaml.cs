/*
 * Code-behind for the leaderboards page, typed on LeaderboardsPageModel through the generic base
 * page, with its XAML compiled at build time.
 */
using AlviVel.Mobile.UI.PageModels.Pack.Leaderboards;

using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Pack.Leaderboards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaderboardsPage : AlviVelBasePage<LeaderboardsPageModel>
    {
        public LeaderboardsPage()
        {
            // Builds the XAML-declared controls, so they can't be used before this call.
            InitializeComponent();
        }
    }
}
