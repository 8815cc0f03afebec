/*
 * Removes the visible selection styling of a native Android ListView by swapping its selector and
 * making its cache color hint transparent.
 */
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AlviVel.Mobile.Droid.Effects
{
    public class DroidNonClickableListViewEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            var listView = Control as Android.Widget.ListView;
            if (listView == null)
            {
                return;
            }
            
            listView.SetSelector(17170445);
            listView.CacheColorHint = Color.Transparent.ToAndroid();
        }

        /// <summary>
        /// Detaching leaves the selector and cache color hint as they were set.
        /// </summary>
        protected override void OnDetached()
        {
        }
    }
}
