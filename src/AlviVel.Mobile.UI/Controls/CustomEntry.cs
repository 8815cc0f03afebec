/*
 * An Entry subclass with no members, so it behaves as Entry.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    public class CustomEntry : Entry
    {
    }
}
