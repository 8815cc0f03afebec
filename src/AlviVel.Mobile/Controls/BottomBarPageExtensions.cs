/*
 * Defines an attached TabColor property that any Page can carry, with extension methods to read
 * and write it.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    public static class BottomBarPageExtensions
    {
        #region TabColorProperty

        /// <summary>
        /// A nullable colour that defaults to null, so a page with no colour set reads back null
        /// rather than a default colour.
        /// </summary>
        public static readonly BindableProperty TabColorProperty =
            BindableProperty.CreateAttached("TabColor", typeof(Color?), typeof(Page), null);


        public static void SetTabColor(this Page page, Color? color)
        {
            page.SetValue(TabColorProperty, color);
        }


        public static Color? GetTabColor(this Page page)
        {
            return (Color?)page.GetValue(TabColorProperty);
        }

        #endregion
    }
}
