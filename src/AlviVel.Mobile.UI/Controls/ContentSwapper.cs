using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// Lays its children over one another in one cell, so whichever child is visible fills the
    /// same space.
    /// </summary>
    public class ContentSwapper : Grid
    {
        public ContentSwapper()
        {
            RowSpacing = 0;
            ColumnSpacing = 0;
        }
    }
}
