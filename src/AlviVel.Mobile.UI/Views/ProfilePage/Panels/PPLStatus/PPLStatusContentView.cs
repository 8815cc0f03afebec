/*
 * An abstract Xamarin.Forms ContentView with only an empty protected constructor, so only
 * subclasses create instances.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels.PPLStatus
{
    public abstract class PPLStatusContentView :ContentView
    {
        protected PPLStatusContentView()
        {
        }
    }
}
