/*
 * A ScrollView subclass that adds no members of its own.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls.Modal
{
    public class ModalContentScrollView : ScrollView
    {
    }
}
