/*
 * Tabbed page that sets its bar text colour from the brand palette at construction, but only on
 * Android.
 */
using AlviVel.Mobile.Utilities;
using Brand = AlviVel.Mobile.Theme.Brand;
using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    public class BottomBarPage : TabbedPage
    {
        /// <summary>
        /// Plain auto-property, not bindable, that starts as true.
        /// </summary>
        public bool FixedMode { get; set; } = true;
        public enum BarThemeTypes
        {
            Light,
            DarkWithAlpha,
            DarkWithoutAlpha
        }

        public BottomBarPage()
        {
            if (PlatformHelper.IsAndroid)
            {
                BarTextColor = Brand.BottomBarText;
            }
        }

        /// <summary>
        /// Not initialised, so it starts as Light, the enum's first member with value 0.
        /// </summary>
        public BarThemeTypes BarTheme { get; set; }

        /// <summary>
        /// Exposes the protected OnCurrentPageChanged so that code outside the page can run its
        /// current-page-changed handling on demand.
        /// </summary>
        public void RaiseCurrentPageChanged()
        {
            OnCurrentPageChanged();
        }
    }
}
