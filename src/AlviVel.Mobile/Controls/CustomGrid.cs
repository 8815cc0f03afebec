/*
 * Builds a page grid with one full-width column, a fixed-height header row and a star row that
 * takes the rest of the height. The three constructors differ only in how the header height is
 * chosen and whether it is passed through AddHeightSafeArea for the top side.
 */
using AlviVel.Mobile.Services.SafeArea;
using AlviVel.Mobile.Utilities;
using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    public class CustomGrid : Grid
    {
        /// <summary>
        /// Only this constructor sets row and column spacing to zero, and its header height comes
        /// from Theme.Brand.NavBarWithStatusBarHeight without a safe-area call.
        /// </summary>
        public CustomGrid() : base()
        {
            RowSpacing = 0;
            ColumnSpacing = 0;
            this.BackgroundColor = Color.White;
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            RowDefinition rd = new RowDefinition()
            {
                Height = Theme.Brand.NavBarWithStatusBarHeight
            };
            
            RowDefinitions.Add(rd);
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        }

        public CustomGrid(double headerHeight) : base()
        {
            this.BackgroundColor = Color.White;
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var height = new RowDefinition() {Height = headerHeight};
            // The caller's height is assigned before the top-side safe-area call, so that call
            // receives a row that already has the requested header height.
            height.AddHeightSafeArea(SafeAreaSideTypeFlags.Top);
            
            RowDefinitions.Add(height);
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        }

        public CustomGrid(double headerHeightIos, double headerHeightAndroid) : base()
        {
            this.BackgroundColor = Color.White;
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var height = new RowDefinition()
                {Height = PlatformHelper.IsIOS ? headerHeightIos : headerHeightAndroid};
            height.AddHeightSafeArea(SafeAreaSideTypeFlags.Top);
            
            RowDefinitions.Add(height);
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        }
    }
}
