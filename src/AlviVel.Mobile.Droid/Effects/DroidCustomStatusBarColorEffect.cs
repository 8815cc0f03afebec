/*
 * Changes the Android window's status bar color while the effect is attached and sets a stored
 * color back when it is detached.
 */
using System.Linq;
using Android.Graphics;
using Android.OS;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

namespace AlviVel.Mobile.Droid.Effects
{
    public class DroidCustomStatusBarColorEffect : PlatformEffect
    {
        /// <summary>
        /// Filled by each SetStatusBarColor call that reaches the window, holding the window's
        /// color from just before that call changed it.
        /// </summary>
        private Color _oldStatusBarColor;

        protected override void OnAttached()
        {
            var effect = Element.Effects.FirstOrDefault(e => e is UI.Effects.CustomStatusBarColorEffect) as UI.Effects.CustomStatusBarColorEffect;
            if (effect == null)
            {
                return;
            }

            SetStatusBarColor(effect.StatusBarColor.ToAndroid());
        }

        protected override void OnDetached()
        {
            SetStatusBarColor(_oldStatusBarColor);
        }

        private void SetStatusBarColor(Color color)
        {
            var activity = Xamarin.Essentials.Platform.CurrentActivity;
            // With no current activity or below Lollipop nothing is changed, and the stored color
            // keeps its previous value.
            if (activity != null && Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                _oldStatusBarColor = new Color(activity.Window.StatusBarColor);
                activity.Window.SetStatusBarColor(color);
            }
        }
    }
}
