/*
 * Moves a page's background colour into its Background brush and resets BackgroundColor to the
 * default, returning the same page so calls can chain; a null page is returned as is.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Extensions
{
    public static class TemporaryFormsFixExtension
    {
		/// <summary>
		///	Temporary until the Xamarin Forms version is updated
		/// </summary>
        public static Page UseBackgroundColourForSettingBackground(this Page page)
        {
			if (page is null) return page;

            SolidColorBrush backgroundBrush = new SolidColorBrush(page.BackgroundColor);

            page.BackgroundColor = Color.Default;
            page.Background = backgroundBrush;
			
			return page;
        }
    }
}
