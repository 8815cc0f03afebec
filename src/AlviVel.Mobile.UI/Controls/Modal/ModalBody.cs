using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls.Modal
{
    /// <summary>
    /// The body block of a modal. Its spacing and margins come from the styles in Theme/Library/Modal.xaml.
    /// </summary>
    public class ModalBody : StackLayout
    {
    }
}
