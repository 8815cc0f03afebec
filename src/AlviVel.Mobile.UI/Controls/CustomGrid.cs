using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// A page grid with a header row of the navigation bar's height and a content row that takes
    /// the rest.
    /// </summary>
    public class CustomGrid : Grid
    {
        public CustomGrid()
        {
            RowSpacing = 0;
            ColumnSpacing = 0;
            BackgroundColor = Colours.White;
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        }
    }
}
