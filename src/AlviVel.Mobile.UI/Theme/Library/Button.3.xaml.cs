using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Theme.Library
{
    public partial class Button : ResourceDictionary
    {
    }
}
