/*
 * A list cell that, when shown, tells both of its badge layouts that their parent cell has
 * appeared.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Badges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BadgeAlbumAwardedViewCell : ViewCell
    {
        public BadgeAlbumAwardedViewCell()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Both flags are set on every appearance, not just the first.
            LeftBadgeStackLayout.HasParentCellAppeared = true;
            RightBadgeStackLayout.HasParentCellAppeared = true;
        }
    }
}
