/*
 * When the cell appears, it runs the base appearing logic and then marks both badge stack layouts
 * as having a parent cell that has appeared.
 */
using AlviVel.Mobile.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Views.Badges
{
    public partial class BadgeAlbumAwardedViewCell : ViewCell
    {
        public BadgeAlbumAwardedViewCell()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            LeftBadgeStackLayout.HasParentCellAppeared = true;
            RightBadgeStackLayout.HasParentCellAppeared = true;
        }
    }
}
