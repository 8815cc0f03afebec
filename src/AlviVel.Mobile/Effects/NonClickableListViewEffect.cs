/*
 * A routing effect with no settings, resolved to the platform effect registered under this id.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.Effects
{
    public class NonClickableListViewEffect : RoutingEffect
    {
        public NonClickableListViewEffect() : base("AlviVel.NonClickableListViewEffect")
        {
        }
    }
}
