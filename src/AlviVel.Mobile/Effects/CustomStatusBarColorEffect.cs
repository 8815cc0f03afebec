/*
 * Passes a status bar colour to the platform effect registered under this id.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.Effects
{
    public class CustomStatusBarColorEffect : RoutingEffect
    {
        public Color StatusBarColor { get; set; }

        public CustomStatusBarColorEffect() : base("AlviVel.CustomStatusBarColorEffect")
        {
        }
    }
}
